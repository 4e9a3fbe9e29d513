/*
 * Looks up display texts through a ResourceManager over the assembly's
 * "Tizen.TV.Service.CommonStore.StoreResources" resources, in the culture last set. STR_ID lets
 * callers pass an enum whose name is the id, while StringIDDefine and SIDConstants give ids as
 * strings; both routes end in GetText(string). Until LoadResourceAssemblies runs, Culture is null,
 * and ResourceManager then uses the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's texts, looked up by id in StoreResources.resx for the menu language that
    /// LoadResourceAssemblies sets. An id with no text reads as the id itself.
    /// </summary>
    public static class StoreResources
    {
        /// <summary>
        /// The names must match resource keys exactly, since GetText looks up the enum's ToString.
        /// Renaming an entry changes the key that is read.
        /// </summary>
        public enum STR_ID
        {
            COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR,
            COM_SID_BCW_CCOCT_LEAVE,
            COM_SID_DELETE,
            COM_SID_HELP_ADDTOFAVORITES_KR_FAV,
            COM_SID_UNLOCK_M_UNLOCK,
            COM_TV_SID_ADD_TO_HOME,
            COM_TV_SID_APP_CANNOT_REINSTALLED,
            COM_TV_SID_APP_HAS_NOT_DETAILS,
            DREAM_SAPPS_BUTTON_REVIEWS_7,
            SID_LOCK_KR_HOTEL,
            SID_LOCK_UNLOCK_KR_LOCK,
            TV_SID_BUTTON,
            TV_SID_DISABLED,
            TV_SID_REINSTALL,
            TV_SID_THIS_APP_CANNOT_LOCKED,
            TV_SID_VIEW_DETAILS,
            WALL_SID_ADDED_HOME,
            WALL_SID_ADD_TO_HOME,
        }

        private static global::System.Resources.ResourceManager resourceManager;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and cached for every later lookup.
                if (resourceManager == null)
                {
                    resourceManager = new global::System.Resources.ResourceManager("Tizen.TV.Service.CommonStore.StoreResources", typeof(StoreResources).Assembly);
                }
                return resourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static void LoadResourceAssemblies(string locale)
        {
            try
            {
                // Null or "" selects the invariant culture, which reads the neutral resources. A
                // name the runtime rejects with CultureNotFoundException falls back the same way
                // instead of failing.
                Culture = string.IsNullOrEmpty(locale) ? CultureInfo.InvariantCulture : new CultureInfo(locale);
            }
            catch (CultureNotFoundException)
            {
                Culture = CultureInfo.InvariantCulture;
            }
        }

        public static string GetText(string id)
        {
            // A null or empty id returns "" without a lookup.
            if (string.IsNullOrEmpty(id))
            {
                return "";
            }
            // The id fallback covers only a missing key. ResourceManager throws rather than
            // returning null when no resources exist at all. For example, GetText("TV_SID_BUTTON")
            // with no such text returns "TV_SID_BUTTON".
            return ResourceManager.GetString(id, Culture) ?? id;
        }

        public static string GetText(STR_ID id)
        {
            return GetText(id.ToString());
        }
    }

    /// <summary>
    /// Text ids used by the long-press menu and the message boxes.
    /// </summary>
    public static class StringIDDefine
    {
        /// <summary>
        /// COM_SID_CANCEL exists only here; the other ids also appear in STR_ID.
        /// </summary>
        public const string COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR = "COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR";
        public const string COM_SID_BCW_CCOCT_LEAVE = "COM_SID_BCW_CCOCT_LEAVE";
        public const string COM_SID_CANCEL = "COM_SID_CANCEL";
        public const string COM_SID_DELETE = "COM_SID_DELETE";
        public const string COM_SID_HELP_ADDTOFAVORITES_KR_FAV = "COM_SID_HELP_ADDTOFAVORITES_KR_FAV";
        public const string COM_TV_SID_APP_CANNOT_REINSTALLED = "COM_TV_SID_APP_CANNOT_REINSTALLED";
        public const string COM_TV_SID_APP_HAS_NOT_DETAILS = "COM_TV_SID_APP_HAS_NOT_DETAILS";
        public const string TV_SID_BUTTON = "TV_SID_BUTTON";
        public const string TV_SID_DISABLED = "TV_SID_DISABLED";
        public const string TV_SID_REINSTALL = "TV_SID_REINSTALL";
        public const string TV_SID_VIEW_DETAILS = "TV_SID_VIEW_DETAILS";
    }

    /// <summary>
    /// Text ids of the update toasts.
    /// </summary>
    public static class SIDConstants
    {
        /// <summary>
        /// The constant names add a SID_ prefix that the values lack, so SID_COM_SID_START is
        /// "COM_SID_START". SID_TV_SID_REINSTALL is the same text as
        /// StringIDDefine.TV_SID_REINSTALL.
        /// </summary>
        public const string SID_COM_SID_START = "COM_SID_START";
        public const string SID_COM_SID_UPDATING_MSG = "COM_SID_UPDATING_MSG";
        public const string SID_TV_SID_APPS_CAAUG_UPDATE_FAILED_PLZ_TRY_AGAIN_LATER = "TV_SID_APPS_CAAUG_UPDATE_FAILED_PLZ_TRY_AGAIN_LATER";
        public const string SID_TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME = "TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME";
        public const string SID_TV_SID_MIX_COMPLETE = "TV_SID_MIX_COMPLETE";
        public const string SID_TV_SID_REINSTALL = "TV_SID_REINSTALL";
        public const string SID_TV_UPDATE_COMPLETED = "TV_UPDATE_COMPLETED";
    }
}
