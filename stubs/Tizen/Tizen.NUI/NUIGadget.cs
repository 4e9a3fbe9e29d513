// Stand-in for NUI's gadget (a UI component loaded from another package): its main view is a
// focusable view named by the gadget's class, shown in the tree where the program adds it.
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum NUIGadgetLifecycleState
    {
        Initialized,
        Created,
        Resumed,
        Paused,
        Destroyed,
    }

    public class NUIGadgetInfo
    {
        internal NUIGadgetInfo(string resourceType)
        {
            ResourceType = resourceType;
        }

        public string ResourceType { get; }
    }

    public class NUIGadget
    {
        internal NUIGadget(string resourceType, string className)
        {
            NUIGadgetInfo = new NUIGadgetInfo(resourceType);
            ClassName = className;
            MainView = new View { Name = className, Focusable = true };
            State = NUIGadgetLifecycleState.Created;
        }

        public NUIGadgetInfo NUIGadgetInfo { get; }
        public string ClassName { get; }
        public View MainView { get; }
        public NUIGadgetLifecycleState State { get; internal set; }
    }
}
