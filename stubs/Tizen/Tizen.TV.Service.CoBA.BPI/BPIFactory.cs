// Stand-in for the CoBA platform interface: the event listeners (told of each event raised), the
// library (timers), pausing the program, and the database extension (its calls are logged). Widgets
// (pop-ups beside the view) are registered and the view's dim is switched: both are logged. When the
// host has loaded a presentation library (CoBA.Start: 005's ImplDB and BPIBaseExt), the calls go to it.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class BPIFactory
    {
        private static readonly BPIFactory instance = new BPIFactory();
        private static BPIBaseExtension ext = new BPIExtension();
        private readonly List<OnBPIListener> listeners = new List<OnBPIListener>();
        private readonly BPILibrary library = new BPILibrary();

        public static BPIFactory GetInstance() => instance;

        public static BPIBaseExtension GetExtInstance() => ext;

        /// <summary>The presentation library's implementation that the host loaded; null when none is.</summary>
        internal static BPIBase Presentation { get; private set; }

        /// <summary>The TV's remote control: the device store's "bpi/remote_type" (a RemoteType name), else Normal.</summary>
        public RemoteType RemoteType() => global::System.Enum.TryParse(DeviceStore.GetString("bpi/remote_type"), out RemoteType type) ? type : BPI.RemoteType.Normal;

        internal static void SetPresentation(BPIBase presentation, BPIBaseExtension extension)
        {
            Presentation = presentation;
            if (extension != null) ext = extension;
        }

        public LibraryBase GetLibrary() => Presentation?.GetLibrary() ?? library;

        /// <summary>A listener hears the events raised here and, with a presentation, the ones it raises (the home shell's calls).</summary>
        public void RegisterEvent(OnBPIListener listener)
        {
            lock (listeners) { if (!listeners.Contains(listener)) listeners.Add(listener); }
            Presentation?.RegisterEvent(listener);
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            lock (listeners) { listeners.Remove(listener); }
            Presentation?.UnregisterEvent(listener);
        }

        /// <summary>Tells each listener of the event.</summary>
        public void RaiseEvent(BPIEvent e)
        {
            OnBPIListener[] all;
            lock (listeners) { all = listeners.ToArray(); }
            foreach (OnBPIListener listener in all) listener.OnBPIEvent(e);
        }

        /// <summary>A toast on the screen: its message is written to the log.</summary>
        public int MainThreadID() => Presentation?.MainThreadID() ?? Tizen.Applications.MainLoop.LoopThreadId;

        public void ShowToastPopup(ToastPopup popup)
        {
            Log.Write("I", "TOAST", popup?.Message());
            Presentation?.ShowToastPopup(popup);
        }

        public void RegisterWidget(ExternalWidget widget)
        {
            Log.Write("I", "BPI", "RegisterWidget " + widget?.GetType().Name);
            Presentation?.RegisterWidget(widget);
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            Log.Write("I", "BPI", "UnregisterWidget " + widget?.GetType().Name);
            Presentation?.UnregisterWidget(widget);
        }

        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.Full, bool keepVisible = false)
        {
            Log.Write("I", "BPI", "VisibleChange visible=" + visible + " dim=" + type + " keepVisible=" + keepVisible);
            Presentation?.VisibleChange(visible, ani, type, keepVisible);
        }

        /// <summary>Hides the program's window: the program is paused.</summary>
        public void Pause()
        {
            Log.Write("I", "BPI", "Pause");
            if (Presentation != null) Presentation.Pause();
            else CoBA2.Core.CoBA.Pause();
        }
    }

    public class BPIExtension : BPIBaseExtension
    {
        public override void DBReset() => Log.Write("I", "BPI", "DBReset");

        /// <summary>Loads the page of the component's node; when it is loaded the listeners are told READY.</summary>
        public override void RequestLoadPage(object node)
        {
            Log.Write("I", "BPI", "RequestLoadPage " + (node as Core.Component)?.ID);
            Tizen.Applications.MainLoop.Post(() => BPIFactory.GetInstance().RaiseEvent(BPIEvent.READY));
        }
        public override void TransactionBegin() => Log.Write("D", "BPI", "TransactionBegin");
        public override void TransactionEnd() => Log.Write("D", "BPI", "TransactionEnd");
    }
}
