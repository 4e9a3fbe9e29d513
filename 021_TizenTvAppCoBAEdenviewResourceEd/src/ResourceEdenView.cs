/*
 * Turns a symbolic text kind into a localized string for the TV menu language. Each call to Text
 * reads the current menu locale and has LoadTextResourceByCultureInfo load that language's
 * resource assembly, once per language. Text then maps the enum value to a resource id and looks
 * it up for the matching culture. The resource folder comes from Globals.BASE_PATH, which asks the
 * package manager for the install path the first time it is read and keeps it. All state is static
 * and held for the whole process: the list of loaded languages and the cached base path.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using static Tizen.Tv.App.CoBA.Text.Edenview.Resources;

namespace Tizen.Tv.App.CoBA.Edenview.ResourceEdenView
{
    public sealed class ResourceEdenView
    {
        /// <summary>
        /// Kinds of text a caller can ask for. Text maps each named member to exactly one resource
        /// id, so a new member also needs its own case there, or it falls into the default branch.
        /// </summary>
        public enum TextType {
            Item,
            OneItem,
            MixOf,
            MixItems,
            QuickSetting,
            ConnectedDevices,
            EditMode,
            EnterMoveModeByAddToHome,
            EnterMoveModeByMove,
            MoveStateHead,
            MoveStateEnd,
            MoveState,
            MoveCanceled,
            MoveCompleted,
            DeviceCount,
            OnNow,
            MoreOption,
            Move,
            OnNowPreviewNotSupportedOnRecording,
            AvailableOn,
            Status,
            HDR10Plus,
            IMDbRating,
            Button,
            AndMore,
            UpOrDownButton,
            RightButton,
            LeftButton,
            ACCSIBILITY_IMDB_SCORE,
            ACCSIBILITY_PICTURE_QUALITY,
            CHANGE_SETTING_VIEW,
            CHANGE_SOURCE_VIEW,
            GRIDVIEW_ITEM,
            GRIDVIEW_ORDER,
            MOVEMODE_CANCELED,
            MOVEMODE_ENABLED,
            MOVEMODE_MOVABLELAUNCHER_ENABLE,
            MOVEMODE_NOMOVEBACKWARD,
            MOVEMODE_NOMOVEFORWARD,
            MOVEMODE_SWITCHING,
            MOVEMODE_UPDATED,
            MOVE_TILE_FOR_MORE_INFO1,
            MOVE_TILE_FOR_MORE_INFO2,
            MOVE_TILE_FOR_MORE_INFO3,
            NUM_ITEM,
            PIGAutoPlayNotAvailable,
            PLUS_APP,
            TOOL_BAR_BUTTON_INDEX,
            TTS_BUTTON,
            TTS_CONTENT_MENU_KEY,
            TTS_INCLUDE,
            TTS_NOW,
            TWO_ROW_ITEM_POSITION_INDICATOR_OF,
            TWO_ROW_POSITION_INDICATOR_SELECTED,
            digit,
            digitPosition,
            otherDigitPositionof
        }

        /// <summary>
        /// Languages whose resource assembly has already loaded. A language is added only after a
        /// load succeeds, so a failed language is tried again on the next call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        /// <summary>
        /// Gets the string for the given kind in the current menu language. It returns null if the
        /// resource lookup throws, and it may also return null when the id has no entry for that
        /// culture.
        /// </summary>
        public static string Text(TextType type)
        {
            // The menu language is read again on every call, so a change made at run time takes
            // effect on the next lookup without a restart.
            string menuLanguage = Vconf.GetString("db/menu_widget/language");
            // A null or empty setting falls back to US English, so the locale conversions below
            // never get an empty value.
            if (string.IsNullOrEmpty(menuLanguage))
                menuLanguage = "en_US.utf8";
            global::System.Globalization.CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            // The load runs before the lookup, so the language's assembly is already in the
            // default load context when ResourceManager searches for that culture.
            LoadTextResourceByCultureInfo(menuLanguage);
            FSLogger.DebugC("ETextType : %s1", FSLogger.GetEnumName(type));
            string text_id = null;

            // Every named enum member has its own case here. Only an integer cast to TextType
            // outside the named range reaches the default branch.
            switch (type) {
                case TextType.Item: text_id = "COM_ITEM"; break;
                case TextType.OneItem: text_id = "COM_SID_1_ITEM"; break;
                case TextType.MixOf: text_id = "COM_TV_SID_MIX_OF"; break;
                case TextType.MixItems: text_id = "COM_TV_SID_MIX_ITEMS"; break;
                case TextType.QuickSetting: text_id = "TV_SID_EDEN_QUICK_SETTINGS"; break;
                case TextType.ConnectedDevices: text_id = "TV_SID_HOME_CBSEP_CONNECTED_DEVICES"; break;
                case TextType.EditMode: text_id = "TV_SID_EDIT_MODE_VG"; break;
                case TextType.EnterMoveModeByAddToHome: text_id = "TV_SID_HOME_MIX_CBAUG_ADDED_HOME_SCREEN_PRESS_BUTTON"; break;
                case TextType.EnterMoveModeByMove: text_id = "TV_SID_HOME_MIX_CBAUG_MOVE_USING_LR_BUTTON_MSG"; break;
                case TextType.MoveStateHead: text_id = "TV_SID_HOME_MIX_CBAUG_NOW_BEGINNING_LIST"; break;
                case TextType.MoveStateEnd: text_id = "TV_SID_HOME_MIX_CBAUG_NOW_AT_END_OF_LIST"; break;
                case TextType.MoveState: text_id = "TV_SID_EDEN_MIX_NOW_BETWEEN_MSG"; break;
                case TextType.MoveCanceled: text_id = "TV_SID_EDEN_MOVE_CANCELED"; break;
                case TextType.MoveCompleted: text_id = "TV_SID_EDEN_MOVE_COMPLETED"; break;
                case TextType.DeviceCount: text_id = "TV_SID_MIX_MIX_DEVICES"; break;
                case TextType.OnNow: text_id = "TV_SID_EDEN_ON_NOW"; break;
                case TextType.MoreOption: text_id = "TV_SID_HOME_CBSEP_PRESS_DOWN_FOR_MORE_OPTIONS"; break;
                case TextType.Move: text_id = "COM_SID_MOVE"; break;
                case TextType.OnNowPreviewNotSupportedOnRecording: text_id = "TV_SID_HOME_CBOCT_ON_NOW_CONTENT_PREVIES_NOT_SUPPORTED"; break;
                case TextType.AvailableOn: text_id = "TV_SID_UB_AVAILABLE_ON"; break;
                case TextType.Status: text_id = "COM_SID_STATUS"; break;
                case TextType.HDR10Plus: text_id = "TV_SID_SEARCH_CBJUL_HDR10_PLUS"; break;
                case TextType.IMDbRating: text_id = "TV_SID_HOME_CDJUL_IMDB_RATING"; break;
                case TextType.Button: text_id = "COM_TV_SID_BUTTON"; break;
                case TextType.AndMore: text_id = "COM_SID_HOME_MIX_CEOCT_AND_MORE"; break;
                case TextType.UpOrDownButton: text_id = "COM_SID_HOME_CEOCT_PRESS_THE_UP_OR_DOWN_BUTTON_TO_BROWSE_CONTENT"; break;
                case TextType.RightButton: text_id = "COM_SID_HOME_CEOCT_PRESS_THE_RIGHT_BUTTON_TO_ACCESS_OTHER_TABS"; break;
                case TextType.LeftButton: text_id = "COM_SID_HOME_CEOCT_PRESS_THE_LEFT_BUTTON_TO_MOVE_TO_THE_SIDE_BAR"; break;
                case TextType.ACCSIBILITY_IMDB_SCORE: text_id = "TV_SID_HOME_ACCESSIBILITY_IMDB_SCORE"; break;
                case TextType.ACCSIBILITY_PICTURE_QUALITY: text_id = "TV_SID_HOME_ACCESSIBILITY_PICTURE_QUALITY"; break;
                case TextType.CHANGE_SETTING_VIEW: text_id = "TV_SID_HOME_CHANGE_SETTING_VIEW"; break;
                case TextType.CHANGE_SOURCE_VIEW: text_id = "TV_SID_HOME_CHANGE_SOURCE_VIEW"; break;
                case TextType.GRIDVIEW_ITEM: text_id = "TV_SID_HOME_GRIDVIEW_MIX_ITEMS"; break;
                case TextType.GRIDVIEW_ORDER: text_id = "TV_SID_HOME_GRIDVIEW_MIX_OF_MIX"; break;
                case TextType.MOVEMODE_CANCELED: text_id = "TV_SID_HOME_MOVE_MODE_CANCELED"; break;
                case TextType.MOVEMODE_ENABLED: text_id = "TV_SID_HOME_MOVE_MODE_ENABLED"; break;
                case TextType.MOVEMODE_MOVABLELAUNCHER_ENABLE: text_id = "TV_SID_HOME_MOVE_MODE_MOVABLE_LAUNCHER_ENABLED"; break;
                case TextType.MOVEMODE_NOMOVEBACKWARD: text_id = "TV_SID_HOME_MOVE_MODE_CANNOT_MOVE_BACKWARD"; break;
                case TextType.MOVEMODE_NOMOVEFORWARD: text_id = "TV_SID_HOME_MOVE_MODE_CANNOT_MOVE_FORWARD"; break;
                case TextType.MOVEMODE_SWITCHING: text_id = "TV_SID_HOME_MOVE_MODE_MIX_SWITCHING_MIX_MIX"; break;
                case TextType.MOVEMODE_UPDATED: text_id = "TV_SID_HOME_MOVE_MODE_UPDATED"; break;
                case TextType.MOVE_TILE_FOR_MORE_INFO1: text_id = "TV_SID_HOME_MOVE_TILE_FOR_MORE_INFO_1"; break;
                case TextType.MOVE_TILE_FOR_MORE_INFO2: text_id = "TV_SID_HOME_MOVE_TILE_FOR_MORE_INFO_2"; break;
                case TextType.MOVE_TILE_FOR_MORE_INFO3: text_id = "TV_SID_HOME_MOVE_TILE_FOR_MORE_INFO_3"; break;
                case TextType.NUM_ITEM: text_id = "COM_SID_NUM_ITEM"; break;
                case TextType.PIGAutoPlayNotAvailable: text_id = "TV_SID_HOME_PIG_AUTO_PLAY_NOT_AVAILABLE"; break;
                case TextType.PLUS_APP: text_id = "TV_SID_HOME_PLUS_MIX_APPS"; break;
                case TextType.TOOL_BAR_BUTTON_INDEX: text_id = "TV_SID_HOME_TOOL_BAR_BUTTON_INDEX"; break;
                case TextType.TTS_BUTTON: text_id = "COM_TV_SID_TTS_BUTTON"; break;
                case TextType.TTS_CONTENT_MENU_KEY: text_id = "TV_SID_HOME_TTS_CONTENT_MENU_KEY"; break;
                case TextType.TTS_INCLUDE: text_id = "TV_SID_HOME_TTS_INCLUDE"; break;
                case TextType.TTS_NOW: text_id = "TV_SID_HOME_TTS_NOW"; break;
                case TextType.TWO_ROW_ITEM_POSITION_INDICATOR_OF: text_id = "TV_SID_HOME_TWO_ROW_ITEM_MIX_OF_MIX"; break;
                case TextType.TWO_ROW_POSITION_INDICATOR_SELECTED: text_id = "TV_SID_HOME_TWO_ROW_POSITION_SELECTED"; break;
                case TextType.digit: text_id = "COM_SID_DIGIT"; break;
                case TextType.digitPosition: text_id = "COM_SID_DIGIT_POSITION"; break;
                case TextType.otherDigitPositionof: text_id = "COM_SID_OTHER_DIGIT_POSITION_OF_MIX"; break;
                // An unknown kind still gets a resource id and does not throw, so the lookup below
                // runs as usual.
                default:
                    FSLogger.ErrorC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    text_id = "SID_UNDEFINED_MALEID";
                    break;
            }

            string src = null;
            // Any exception from the lookup is logged here and not passed up to the caller, who
            // then receives null.
            try
            {
                // ResourceManager is the static member brought in by the using static import of
                // the Resources class. The culture argument decides which localized set the string
                // comes from.
                src = ResourceManager.GetString(text_id, cultureInfo);
                FSLogger.DebugC(" %s1 - %s2 : %s3", cultureInfo?.ToString(), text_id, src);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return src;
        }

        /// <summary>
        /// Loads the satellite assembly for the language into the default load context, at most
        /// once per language. It catches and logs every exception, so the caller goes on to the
        /// lookup even if this load fails.
        /// </summary>
        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string language = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // The cache key is the converted .NET locale string, not the raw Tizen locale. So
                // different Tizen locales that convert to the same value share one load.
                if (dllCultures.Contains(language))
                {
                    FSLogger.DebugC("[%s1] resource already loaded", language);
                    return;
                }

                // For a converted language L, the file is
                // <BASE_PATH>/shared/res/L/TextResourceEdenView.resources.dll. Reading BASE_PATH
                // here may set off the one-time package path query.
                string path = Globals.BASE_PATH + "/shared/res/" + language + "/";
                FSLogger.DebugC("Load dll path : %s1", path);
                Assembly asm = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_LOCAL_DLL);
                // This branch returns without caching the language, so the load is tried again on
                // the next call.
                if (asm == null)
                {
                    FSLogger.ErrorC("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.ErrorC(asm.FullName);
                // The language is recorded only after the assembly has loaded and its name has
                // been logged.
                dllCultures.Add(language);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }

    /// <summary>
    /// Holds the package id, the resource file name and the lazily found install path used to build
    /// resource paths.
    /// </summary>
    static class Globals
    {
        /// <summary>
        /// Cached install path. It stays null until the first read of BASE_PATH stores a non-null
        /// value.
        /// </summary>
        private static string basePath = null;
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.edenview";
        /// <summary>
        /// Lazy getter: on first use it asks the package manager for the path of PACKAGE_ID and
        /// keeps the result for later reads.
        /// </summary>
        public static string BASE_PATH 
        {
            get
            {
                // Only null triggers the query. If the package manager returns null, every later
                // read asks again, while an empty string would be cached.
                if (basePath == null)
                {
                    Tizen.TV.Service.CoBA.Common.PackageManagerAgent pkg = Tizen.TV.Service.CoBA.Common.PackageManagerAgent.GetInstance();
                    basePath = pkg.Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }
        /// <summary>
        /// File name of the per-language resource assembly, joined to the language folder in
        /// LoadTextResourceByCultureInfo.
        /// </summary>
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceEdenView.resources.dll";
    }
}
