// Stand-in for the CoBA core's add-to-home manager: the add requests waiting (none until the home shell's
// common event {type=AddToHome, addType=FCTILE|CUSTOM_CONTENT} brings one, see CoBA) and the apps added to
// home (by CategoryManager).
using System;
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

        /// <summary>A common event from the home shell: an add-to-home request of that type waits for the program.</summary>
        internal void OnCommonEvent(Dictionary<string, string> values)
        {
            if (values.TryGetValue("type", out string type) && type == "AddToHome"
                && values.TryGetValue("addType", out string add) && Enum.TryParse(add, out AddType addType))
            {
                SetAddInfo(addType);
                Log.Write("I", "ADDTOHOME", "add info " + addType);
            }
        }

        /// <summary>True when the app is already on home.</summary>
        public bool CheckAddApp(string appId) => addedApps.Contains(appId);

        public void SwitchPageAndAddComponent(AddType type)
        {
            addInfo.Remove(type);
            Log.Write("I", "ADDTOHOME", "switch page and add " + type);
        }
    }
}
