// Stand-in for the CoBA business-plug-in interface's toast request: its message, images, kind, place and time.
namespace Tizen.TV.Service.CoBA.BPI
{
    public enum ToastType
    {
        Normal,
    }

    public enum ToastPosition
    {
        Bottom,
    }

    public class ToastPopup
    {
        private readonly string message;

        public ToastPopup(string message)
        {
            this.message = message;
        }

        public enum Type
        {
            Normal,
            SystemModal,
            TIMEOUT_3SEC,
        }

        private readonly Type type = Type.Normal;

        public ToastPopup(string message, Type type)
        {
            this.message = message;
            this.type = type;
        }

        /// <summary>Shows the toast (its message goes to the log).</summary>
        public void Show() => BPIFactory.GetInstance().ShowToastPopup(this);

        public string Message() => message;
        public string ImageUrl() => null;
        public string BGImageUrl() => null;
        public ToastType ToastType() => BPI.ToastType.Normal;
        public ToastPosition ToastPosition() => BPI.ToastPosition.Bottom;
        public int Timeout() => 3000;
    }
}
