// Stand-in for the CoBA core's add-to-home manager: the add requests waiting (none unless a program
// adds one) and the apps added to home (by CategoryManager).
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    public class AddToHomeManager
    {
        public enum AddType
        {
            FCTILE,
            CUSTOM_CONTENT,
        }

        public enum AddToHomeFrom
        {
            LauncherApi,
            LauncherUI,
            GoogleVoiceAssistant,
        }

        private readonly HashSet<AddType> addInfo = new HashSet<AddType>();
        internal readonly List<string> addedApps = new List<string>();

        public void SetAddInfo(AddType type) => addInfo.Add(type);

        public bool HasAddInfo(AddType type) => addInfo.Contains(type);

        /// <summary>True when the app is already on home.</summary>
        public bool CheckAddApp(string appId) => addedApps.Contains(appId);

        public void SwitchPageAndAddComponent(AddType type)
        {
            addInfo.Remove(type);
            Log.Write("I", "ADDTOHOME", "switch page and add " + type);
        }
    }
}
