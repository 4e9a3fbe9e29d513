// Stand-in for NUI's gadget manager: Add creates a gadget (see NUIGadget); Resume and Pause change
// its state and raise NUIGadgetLifecycleChanged on the main loop; app controls sent to a gadget and
// unloads are written to the log.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.NUI
{
    public class NUIGadgetLifecycleChangedEventArgs : EventArgs
    {
        public NUIGadget Gadget { get; internal set; }
        public NUIGadgetLifecycleState State { get; internal set; }
    }

    public static class NUIGadgetManager
    {
        private static readonly List<NUIGadget> gadgets = new List<NUIGadget>();

        public static event EventHandler<NUIGadgetLifecycleChangedEventArgs> NUIGadgetLifecycleChanged;

        /// <summary>
        /// Nothing is loaded here and useDefaultLang is ignored: each call gives a new gadget that
        /// is already Created, whereas NUI loads the gadget from its package.
        /// </summary>
        public static NUIGadget Add(string resourceType, string className, bool useDefaultLang)
        {
            var gadget = new NUIGadget(resourceType, className);
            lock (gadgets) { gadgets.Add(gadget); }
            Log.Write("I", "GADGET", "add " + resourceType + " " + className);
            return gadget;
        }

        public static IEnumerable<NUIGadget> GetGadgets()
        {
            lock (gadgets) { return new List<NUIGadget>(gadgets); }
        }

        public static void Remove(NUIGadget gadget)
        {
            if (gadget == null) return;
            lock (gadgets) { gadgets.Remove(gadget); }
            Change(gadget, NUIGadgetLifecycleState.Destroyed);
        }

        public static void Unload(string resourceType)
        {
            Log.Write("I", "GADGET", "unload " + resourceType);
        }

        public static void Resume(NUIGadget gadget) => Change(gadget, NUIGadgetLifecycleState.Resumed);

        public static void Pause(NUIGadget gadget) => Change(gadget, NUIGadgetLifecycleState.Paused);

        public static void SendAppControl(NUIGadget gadget, AppControl appControl)
        {
            Log.Write("I", "GADGET", "appcontrol " + gadget?.NUIGadgetInfo.ResourceType + " extra={" + appControl?.ExtraData + "}");
        }

        private static void Change(NUIGadget gadget, NUIGadgetLifecycleState state)
        {
            if (gadget == null || gadget.State == state) return;
            gadget.State = state;
            Log.Write("I", "GADGET", state + " " + gadget.NUIGadgetInfo.ResourceType);
            MainLoop.Post(() => NUIGadgetLifecycleChanged?.Invoke(null, new NUIGadgetLifecycleChangedEventArgs { Gadget = gadget, State = state }));
        }
    }
}
