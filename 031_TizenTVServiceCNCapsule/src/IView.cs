/*
 * Declares the contract each capsule view implements, so a caller can show, hide, lay out, resume
 * and dispose it, read its type and result, and pass it far-field voice commands and response-view
 * button names; it also holds button name constants and a one-argument event handler delegate.
 */
namespace Tizen.TV.Service.CNCapsule
{
    internal interface IView
    {
        void ShowView();
        void HideView();

        void UpdateLayout();

        void Dispose();

        void Exit();

        void Resume();
        string GetViewType();

        CommonDefine.ViewResultType Result();
        void UpdateView();
        void Select();
        void OperatePage();

        void ShowIndicator();
        void HideIndicator();
        /// <summary>
        /// The flag defaults to true, so callers that omit it ask for the tag to be shown.
        /// </summary>
        void UpdateVisibleItemNumTag(bool isShowTag = true);

        //for FF
        bool HandleFarFieldCmd(CommonDefine.FarFieldCmd cmd, string extraParam = "");

        void HandleBtnFromResView(string keyPressedName);

        void HandleFarFieldWakeUp(bool isWakeUp);

    }//end of interface
    /// <summary>
    /// Groups button name strings as constants; the struct carries no instance data and its members
    /// are read through the type name.
    /// </summary>
    public struct QAViewButtonItem
    {
        public const string HotEvent = "appTabButton";
        public const string StopTTS = "stopTTSButton";
        public const string Share = "shareButton";
        public const string Regenerate = "regenerateButton";
    }
    public delegate void _EventHandler(object o);
}//end of namespace
