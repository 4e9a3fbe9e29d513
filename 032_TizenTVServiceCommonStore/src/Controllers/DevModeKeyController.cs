namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The key sequence 1 2 3 4 5 typed on the main page opens the developer mode popup
    /// (DevModeSettingPopupView); any other key starts the sequence over.
    /// </summary>
    public class DevModeKeyController
    {
        public static DevModeKeyController Instance { get; } = new DevModeKeyController();

        private const string Sequence = "12345";

        private string typed = "";

        /// <summary>True when the key completed the sequence and the popup was opened.</summary>
        public bool ProcessKey(string keyName)
        {
            typed = (keyName.Length == 1 && Sequence.StartsWith(typed + keyName)) ? typed + keyName : (keyName == "1" ? "1" : "");
            if (typed != Sequence)
            {
                return false;
            }
            typed = "";
            PopupController.ShowPopup(CommonDefines.PopupType.DeveloperPopup);
            return true;
        }
    }
}
