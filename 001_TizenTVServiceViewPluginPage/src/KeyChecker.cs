using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Keeps what kind of remote gave the last input, and tells whether key events are still on
    /// their way (so heavy work can wait).
    /// </summary>
    public class KeyChecker
    {
        private static readonly KeyChecker instance = new KeyChecker();

        public static KeyChecker GetInstance()
        {
            return instance;
        }

        public RemoteType LastInputRemoteType { get; set; }

        /// <summary>
        /// Whether a key was pressed that has not reached the window yet. Keys reach the window as
        /// soon as they are pressed, so none is pending.
        /// </summary>
        public bool CheckNotArrivedKeyEvent()
        {
            return false;
        }
    }
}
