/*
 * Tracks the left mouse button across this device and other connected devices, and keeps a
 * synthesized left press paired with its release so a drag can cross between them. Local button
 * events and events forwarded through McfAgent update two shared fields: which side is using the
 * mouse, and the virtual button state. HandleIncomingDrag and HandleOutgoingDrag read those fields
 * and may emit a synthetic Down or Up through generateSelfMouseButtonEvent. Drag-and-drop
 * callbacks set a flag so that a drag ending after an enter event runs the outgoing handling. All
 * state lives in one lazily created instance.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.MCF;
using System;
using System.Linq;

namespace MultiControlApp.Input.Cursor
{
    internal sealed class MouseButtonAdjuster
    {
        /// <summary>
        /// Last left-button state sent by SetVirtualEventForDrag or reported by a forwarded event;
        /// Down means a press is still waiting for its Up.
        /// </summary>
        private MouseButtonState virtualMouseButtonState;
        private MouseButtonState realMouseButtonState;
        /// <summary>
        /// Mine after a local Down, Other after a forwarded Down or an incoming drag that found
        /// NotSure, and NotSure after either kind of Up.
        /// </summary>
        private MouseBeingUsed mouseBeingUsed;
        private DragType dragType;

        public enum MouseButtonState
        {
            Down = 0,
            Up = 1
        }

        private enum DragType
        {
            Incoming = 0,
            OutGoing = 1,
            Noting = 2,
        }

        private enum MouseBeingUsed
        {
            Mine = 0,
            Other = 1,
            NotSure = 2
        }

        /// <summary>
        /// Set only by MouseOnEnterEvent; MouseOnDragEnded runs outgoing handling only while it is
        /// true, and HandleIncomingDrag clears it.
        /// </summary>
        private bool isCancelledByKVM = false;

        private static MouseButtonAdjuster _instance = null;
        private McfAgent mcfAgent;
        /// <summary>
        /// The instance is created on first access; the private constructor allows no other
        /// instance.
        /// </summary>
        public static MouseButtonAdjuster Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new MouseButtonAdjuster();
                return _instance;
            }
        }

        private MouseButtonAdjuster()
        {
            virtualMouseButtonState = MouseButtonState.Up;
            realMouseButtonState = MouseButtonState.Up;
            mouseBeingUsed = MouseBeingUsed.NotSure;
            dragType = DragType.Noting;
            mcfAgent = McfAgent.Instance;
        }

        /// <summary>
        /// Injects a button event on this device; it is called only from SetMouseEventDrag, and
        /// nothing happens while it is null.
        /// </summary>
        public Action<MouseMotion, MouseButtonType> generateSelfMouseButtonEvent;

        /// <summary>
        /// Always uses the LEFT button.
        /// </summary>
        private void SetVirtualEventForDrag(MouseButtonState state)
        {
            Logger.Info($"Generating Virtual Event : {state}");
            if (state == MouseButtonState.Down)
            {
                SetMouseEventDrag(MouseMotion.Down, MouseButtonType.LEFT);
            }
            else
            {
                SetMouseEventDrag(MouseMotion.Up, MouseButtonType.LEFT);
            }
        }

        /// <summary>
        /// No event is sent when McfAgent has no connected devices. An exception from the callback
        /// is logged and swallowed. Callers set virtualMouseButtonState after this call whether or
        /// not an event went out.
        /// </summary>
        public void SetMouseEventDrag(MouseMotion motion, MouseButtonType buttonType)
        {
            try
            {
                if (mcfAgent.connectedDevices.Count != 0)
                {
                    generateSelfMouseButtonEvent?.Invoke(motion, buttonType);
                }
                return;
            }
            catch (Exception ex)
            {
                Logger.Error("ex = " + ex.Message + "stacktrace" + ex.StackTrace);
            }
        }

        /// <summary>
        /// UpdateMouseBeingUsed runs first, so NotSure becomes Other here. Example: after a local
        /// Up the state is NotSure, which becomes Other, so the else branch runs. A virtual Up then
        /// becomes Down.
        /// </summary>
        public void HandleIncomingDrag()
        {
            dragType = DragType.Incoming;
            UpdateMouseBeingUsed();
            Logger.Info($"HandleIncomingDrag => VMouse State - [{virtualMouseButtonState}], Mouse Being Used - [{mouseBeingUsed}] ");
            // Node : RealMouseButtonState may not be updated at right time
            isCancelledByKVM = false;
            // When the local mouse owns the button, a pending virtual Down is released so the drag
            // does not stay pressed here.
            if (mouseBeingUsed == MouseBeingUsed.Mine)
            {
                // Mouse is being used on TV
                if (virtualMouseButtonState == MouseButtonState.Down)
                {   // UP - DOWN - UP, FastClick: this will serve in both case 1 and 2
                    SetVirtualEventForDrag(MouseButtonState.Up);
                    virtualMouseButtonState = MouseButtonState.Up;
                }
            }
            else
            {
                // Mouse is Not being used on TV
                if (virtualMouseButtonState == MouseButtonState.Down)
                {
                    Logger.Info($"UnExpected ---------");
                }
                else
                {
                    // The virtual state is recorded as Down even when the version is not 1 and no
                    // Down is sent.
                    if (DeviceProfile.Instance.DragAndDropVersion == 1) SetVirtualEventForDrag(MouseButtonState.Down);
                    virtualMouseButtonState = MouseButtonState.Down;
                }
            }
            Logger.Info($"HandleIncomingDrag => VMouse State - [{virtualMouseButtonState}], Mouse Being Used - [{mouseBeingUsed}] ");
            isCancelledByKVM = false;
        }

        /// <summary>
        /// UpdateMouseBeingUsed is not called here, so a NotSure state goes to the else branch, the
        /// same as Other.
        /// </summary>
        public void HandleOutgoingDrag()
        {
            dragType = DragType.OutGoing;
            Logger.Info($"Outgoing Drag  VMouse State - [{virtualMouseButtonState}], Mouse Being Used - [{mouseBeingUsed}] ");
            // Node : RealMouseButtonState may not be updated at right time

            if (mouseBeingUsed == MouseBeingUsed.Mine)
            {
                // Mouse is being used on TV
                if (virtualMouseButtonState == MouseButtonState.Down)
                {
                    Logger.Info($"UnExpected ---------");
                }
                else
                {   // Drag ->> From TV to Laptop
                    // Real Mouse Up, Virtual UP state,  Need to generate DOWN for KVM 
                    if (DeviceProfile.Instance.DragAndDropVersion == 1)
                    {
                        // Only version 1 sends the Down and records it; other versions leave the
                        // virtual state Up.
                        SetVirtualEventForDrag(MouseButtonState.Down);
                        virtualMouseButtonState = MouseButtonState.Down;
                    }
                    Logger.Info($"Outgoing Drag  VMouse State - [{virtualMouseButtonState}], Mouse Being Used - [{mouseBeingUsed}] ");
                }
            }
            else
            {
                // Mouse is Not being used on TV
                if (virtualMouseButtonState == MouseButtonState.Down)
                {
                    // Releases a virtual press held for the other side, so every synthesized Down
                    // gets its Up.
                    SetVirtualEventForDrag(MouseButtonState.Up);
                    virtualMouseButtonState = MouseButtonState.Up;
                    Logger.Info($"Outgoing Drag  VMouse State - [{virtualMouseButtonState}], Mouse Being Used - [{mouseBeingUsed}] ");
                }
            }
        }

        public void MouseOnEnterEvent()
        {
            Logger.Info("DND:Enter - Morgan");
            // Marks that the next drag end must be treated as an outgoing drag.
            isCancelledByKVM = true;
        }

        public void MouseOnDropEvent()
        {
            Logger.Info("DND:Drop - Morgan");
            // A drop while ownership is unknown is credited to this device; Mine and Other are
            // left as they are.
            if (mouseBeingUsed == MouseBeingUsed.NotSure)
            {
                // TV Being used - Drag Drop 
                mouseBeingUsed = MouseBeingUsed.Mine;
            }
            Logger.Info($"VMouse State - [{virtualMouseButtonState}], Mouse Being Used - [{mouseBeingUsed}] ");
        }

        public void MouseOnDragEnded()
        {
            Logger.Info("OnDragEnded - Morgan");
            // The flag is cleared after HandleOutgoingDrag so a second drag end with no new enter
            // event does nothing.
            if (isCancelledByKVM)
            {
                HandleOutgoingDrag();
                isCancelledByKVM = false;
            }
        }

        private void UpdateMouseBeingUsed()
        {

            Logger.Info("UpdateMouseBeingUsed");
            // Only NotSure is changed; an ownership set by a real or forwarded Down is kept.
            if (mouseBeingUsed != MouseBeingUsed.NotSure)
            {
                return;
            }
            // Case where mouse is out of our view but used
            // Confirmed by other device
            // Will be overriden TV is used or Drag and Drop event
            mouseBeingUsed = MouseBeingUsed.Other;
            Logger.Info($"UpdateMouseBeingUsed, Mouse Assumed - {mouseBeingUsed}");

        }

        private void MaintainUpDownPair()
        {
            Logger.Info($"MaintainUpDownPair  VMouse State - [{virtualMouseButtonState}], Mouse Being Used - [{mouseBeingUsed}] ");
            // An Up is sent only if a virtual Down is pending, so no extra Up is emitted.
            if (virtualMouseButtonState == MouseButtonState.Down)
            {   // UP - DOWN - UP, FastClick: this will serve in both case 1 and 2
                SetVirtualEventForDrag(MouseButtonState.Up);
                virtualMouseButtonState = MouseButtonState.Up;
                Logger.Info($"MaintainUpDownPair  VMouse State - [{virtualMouseButtonState}], Mouse Being Used - [{mouseBeingUsed}] ");
            }
        }

        public void HandleRealMouseButtonEvent(MouseMotion motion, MouseButtonType buttonType)
        {
            Logger.Info($"virtual Mouse State - {virtualMouseButtonState}, Mouse Key Pressed {motion}");
            // Events for other buttons are ignored.
            if (buttonType == MouseButtonType.LEFT)
            {
                if (motion == MouseMotion.Down)
                {
                    realMouseButtonState = MouseButtonState.Down;
                    mouseBeingUsed = MouseBeingUsed.Mine;
                }
                else
                {
                    // A local release resets ownership to NotSure and releases any pending virtual
                    // press.
                    mouseBeingUsed = MouseBeingUsed.NotSure;
                    realMouseButtonState = MouseButtonState.Up;
                    MaintainUpDownPair();
                }
            }
        }

        public void HandleMCFMouseButtonEvent(MouseMotion motion, MouseButtonType buttonType)
        {
            // Forwarded events set the virtual state directly and generate no local event.
            if (buttonType == MouseButtonType.LEFT)
            {
                Logger.Info($"Mouse motion - {motion},MouseButtonType {buttonType}");
                // Mouse event from KVM, used to check Drag and Virtual State
                if (motion == MouseMotion.Down)
                {
                    mouseBeingUsed = MouseBeingUsed.Other;
                    virtualMouseButtonState = MouseButtonState.Down;
                }
                else
                {
                    mouseBeingUsed = MouseBeingUsed.NotSure;
                    virtualMouseButtonState = MouseButtonState.Up;
                }
                Logger.Info($" Mouse Being Used - [{mouseBeingUsed}] ");
            }
        }
    }
}
