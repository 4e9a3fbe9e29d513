/*
 * Receives named IPC calls from a remote sender and passes them on to the view database's entity
 * cache, callback manager, BPI state manager and component event handler. The constructor fills
 * the inherited functionList with name-to-handler pairs. Each handler reads string items from the
 * incoming Bundle and returns null. Selection, menu selection and component events are handled on
 * the calling thread. Move, BPI event, reply callback, message-box button and common events are
 * posted through FSEventManager with POST priority and unpacked by a matching MainThread method.
 * Each handler body catches and logs its own exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using Tizen.TV.Service.CoBA.Core;

using BPIEvent = Tizen.TV.Service.CoBA.BPI.BPIEvent;
using RemoteType = Tizen.TV.Service.CoBA.BPI.RemoteType;


namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Sender and functionList are used here but not declared in this class; they come from
    /// ServiceBase.
    /// </summary>
    public class IPCService : ServiceBase
    {
        public IPCService()
        {
            FSLogger.DebugC("%s", "");
            // The function table is filled in the constructor, so a new instance can dispatch
            // calls without a separate setup step.
            RegisterFunction();
        }

        ~IPCService()
        {
        }

        public override void OnConnected()
        {
            FSLogger.DebugC("%s", "DGB IPCService OnConnected");
        }

        public override void OnTerminate()
        {
            FSLogger.ErrorC("%s", "DGB IPCService OnTerminate");
            // Terminating the service also disposes it through the base class.
            base.Dispose();
        }

        public override void RegisterListener(IPCListener listener)
        {
        }

        public override void UnregisterListener(IPCListener listener)
        {
        }

        protected override void RegisterFunction()
        {
            FSLogger.DebugC("%s", "DGB IPCService RegisterFunction");
            // Each key is the function name the remote side sends, and each value is the handler
            // that runs for it.
            functionList.Add("OnSelected", DelegateOnSelected);
            functionList.Add("OnMenuSelected", DelegateOnMenuSelected);
            functionList.Add("OnMove", DelegateOnMove);
            functionList.Add("OnBPIEvent", DelegateBPIEvent);
            functionList.Add("InvokeReplyCB", DelegateInvokeReplyCB);
            functionList.Add("InvokeMsgBoxButtonCB", DelegateInvokeMsgBoxButtonCB);
            functionList.Add("OnCompEvents", DelegateOnCompEvents);
            functionList.Add("CommonEvent", DelegateCommonEvent);

        }

        /// <summary>
        /// Stores the caller's Sender under the Vdb custom key "SelectedBy", sets
        /// RemoteUtil.remoteType and parses the element index. It then asks EntityCache.OnSelected
        /// to handle the UID. A false result means the cache did not handle it, so the component ID
        /// from the second parameter goes to NotFoundEntityHandler and OnSelectedDone is sent back
        /// with the UID.
        /// </summary>
        private global::Tizen.Applications.Bundle DelegateOnSelected(Bundle bundle) // OnSelected(uid, remoteType, entitypath, index) : void
        {
            try
            {
                FSLogger.DebugC("%s", Sender);

                Singleton<Vdb>.GetInstance().SetCustomKey("SelectedBy", Sender);

                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);
                FSLogger.DebugC("Receive Selected param1: %s", param1);

                bundle.TryGetItem("RemoteType", out string remoteTypeString);
                FSLogger.DebugC("RemoteType: %s", remoteTypeString);

                bundle.TryGetItem("ParentID", out string parentID);
                FSLogger.DebugC("ParentID: %s", parentID);

                // A missing or non-numeric RemoteType throws here, and the outer catch then skips
                // the whole selection, including the cache call below.
                RemoteUtil.remoteType = (RemoteType)int.Parse(remoteTypeString, NumberStyles.Any, CultureInfo.InvariantCulture);

                bundle.TryGetItem(CommonKey.KEY_THIRD_PARAM, out string elementIndexStr);
                FSLogger.DebugC("elementIndex: %s", elementIndexStr);
                int elementIndex = 0;

                // The index has its own try, so only a bad index falls back to 0. For example, "2"
                // gives 2, while "abc" or a missing item gives 0.
                try
                {
                    elementIndex = int.Parse(elementIndexStr, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Fail to parse elementIndex");
                    elementIndex = 0;
                }

                if (Singleton<EntityCache>.GetInstance().OnSelected(param1, elementIndex) == false)
                {
                    
                    bundle.TryGetItem(CommonKey.KEY_SECOND_PARAM, out string param2);
                    if (!string.IsNullOrEmpty(param2))    // NotFoundEntityHandler
                    {
                        // With component "C1" and parent "P7" this gives "C1,P7". With a blank or
                        // whitespace parent it gives just "C1".
                        var componentIDandParentID = !string.IsNullOrWhiteSpace(parentID) ? (param2 + "," + parentID) : (param2);
                        FSLogger.InfoC("UID (%s) / ComponentID,ParentID (%s)", param1, componentIDandParentID);
                        Singleton<EntityCache>.GetInstance().NotFoundEntityHandler?.Invoke(componentIDandParentID);
                        // The reply bundle is disposed when the using block ends, after Send.
                        // OnSelectedDone is sent only on this not-handled path.
                        using (var bundle2 = new global::Tizen.Applications.Bundle())
                        {
                            bundle2.AddItem("UID", param1.ToString());
                            Singleton<IPCProxy>.GetInstance().Send("OnSelectedDone", bundle2);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return null;
        }

        /// <summary>
        /// The menu index must parse, otherwise nothing is dispatched. When EntityCache does not
        /// handle the UID, the component ID and index go to MenuSelectedHandler instead.
        /// </summary>
        private global::Tizen.Applications.Bundle DelegateOnMenuSelected(Bundle bundle) // OnMenuSelected(uid, menuIndex) : void
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);
                bundle.TryGetItem("menuIndex", out string param2);
                int menuIdx = int.Parse(param2, NumberStyles.Any, CultureInfo.InvariantCulture);
                FSLogger.DebugC("Receive MenuSelected param1: %s, param2: %s, %d", param1, param2, menuIdx);

                if (Singleton<EntityCache>.GetInstance().OnMenuSelected(param1, menuIdx) == false)
                {
                    bundle.TryGetItem(CommonKey.KEY_SECOND_PARAM, out string enttiy);
                    if (!string.IsNullOrEmpty(enttiy)) // NotFoundEntityHandler
                    {
                        FSLogger.InfoC("UID (%s) / Component ID (%s) / index (%d)", param1, enttiy, menuIdx);
                        Singleton<EntityCache>.GetInstance().MenuSelectedHandler?.Invoke(enttiy, menuIdx);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return null;
        }

        private global::Tizen.Applications.Bundle DelegateOnMove(Bundle bundle) // OnMove(uid, from, to) : void
        {
            // The bundle is wrapped in a one-element object array as the event context, and
            // OnMoveMainThread casts it back out.
            FSEventManager.Send(OnMoveMainThread, new FSEventManager.Object(this, new[] { bundle }), FSEventManager.Priority.POST);
            return null;
        }
        private void OnMoveMainThread(FSEventManager.Object context)
        {
            try
            {
                Bundle bundle = (Bundle)(((object[])context.param)[0]);
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);
                bundle.TryGetItem(CommonKey.KEY_SECOND_PARAM, out string param2);
                // Here the UID comes from the "UID" item, while the first and second parameters
                // carry the from and to positions.
                bundle.TryGetItem("UID", out string param3);

                int from = int.Parse(param1, NumberStyles.Any, CultureInfo.InvariantCulture);
                int to = int.Parse(param2, NumberStyles.Any, CultureInfo.InvariantCulture);
                FSLogger.DebugC("Receive OnMove UID: %s, from: %d, to: %d", param3, from, to);

                // Unlike selection, the fallback looks up the component ID in the cache by UID
                // rather than reading it from the bundle, and no parent ID is appended.
                if (Singleton<EntityCache>.GetInstance().OnMove(param3, from, to) == false)
                {
                    var component = Singleton<EntityCache>.GetInstance().GetEntityComponentID(param3);
                    if (!string.IsNullOrEmpty(component))
                    {
                        FSLogger.InfoC("UID (%s) / Component ID (%s)", param3, component);
                        Singleton<EntityCache>.GetInstance().NotFoundEntityHandler?.Invoke(component);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private global::Tizen.Applications.Bundle DelegateBPIEvent(Bundle bundle)  // OnBpiEvent(UbpiEvent) : void
        {
            FSEventManager.Send(BPIEventMainThread, new FSEventManager.Object(this, new[] { bundle }), FSEventManager.Priority.POST);
            return null;
        }

        private void BPIEventMainThread(FSEventManager.Object context)
        {
            try
            {
                Bundle bundle = (Bundle)(((object[])context.param)[0]);
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string stateStr);
                FSLogger.DebugC("Receive BPIEvent param: %s", stateStr);

                // The parse ignores case and also accepts numeric strings. An unknown name still
                // forwards an event, using the enum's zero value.
                if (Enum.TryParse(stateStr, true, out BPIEvent state) == false)
                {
                    FSLogger.ErrorC("Failed to TryParse BPIEvent %s", stateStr);
                    state = (BPIEvent)0;
                }

                Singleton<BPIStateManager>.GetInstance().SendBpiEvent(state);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

     

        /// <summary>
        /// Returns at once. The reply is delivered when FSEventManager runs
        /// InvokeReplyCBMainThread.
        /// </summary>
        private Bundle DelegateInvokeReplyCB(Bundle bundle)    // InvokeCallback()
        {
            FSEventManager.Send(InvokeReplyCBMainThread, new FSEventManager.Object(this, new[] { bundle }), FSEventManager.Priority.POST);
            return null;
        }


        private void InvokeReplyCBMainThread(FSEventManager.Object context)
        {
            try
            {
                Bundle bundle = (Bundle)(((object[])context.param)[0]);
                bundle.TryGetItem("callbackId", out string key);
                FSLogger.DebugC("Receive InvokeReplyCB callbackId: %s", key);

                // callbackId is removed before the copy, so the map holds only the reply payload.
                // For example, {callbackId:"12", result:"ok"} becomes key "12" with map
                // {result:"ok"}.
                bundle.RemoveItem("callbackId");
                var map = new Dictionary<string, string>();
                foreach (var replyKey in bundle.Keys)
                {
                    bundle.TryGetItem(replyKey, out string value);
                    map.Add(replyKey, value);
                }
                // If no reply callback is registered, the reply is dropped without error.
                Singleton<CallbackManager>.GetInstance().InvokeReplyCallback?.Invoke(key, map);

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }



        private Bundle DelegateInvokeMsgBoxButtonCB(Bundle bundle)
        {
            FSEventManager.Send(InvokeMsgBoxButtonCBMainThread, new FSEventManager.Object(this, new[] { bundle }), FSEventManager.Priority.POST);
            return null;
        }

        private void InvokeMsgBoxButtonCBMainThread(FSEventManager.Object context)
        {
            try
            {
                Bundle bundle = (Bundle)(((object[])context.param)[0]);
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string idStr);
                // Both the message-box ID and the button index must parse. If either fails, the
                // button handler is not called.
                int id = int.Parse(idStr, NumberStyles.Any, CultureInfo.InvariantCulture);

                bundle.TryGetItem(CommonKey.KEY_SECOND_PARAM, out string indexStr);
                int buttonIndex = int.Parse(indexStr, NumberStyles.Any, CultureInfo.InvariantCulture);
                FSLogger.DebugC("Receive DelegateInvokeMsgBoxButtonCB id: %d, buttonIndex: %d", id, buttonIndex);

                Singleton<CallbackManager>.GetInstance().InvokeButtonHandler(id, buttonIndex);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread and passes the raw first-parameter string to
        /// CompEventHandler unparsed.
        /// </summary>
        private Bundle DelegateOnCompEvents(Bundle bundle)
        {
           
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string compString);
                Singleton<CompEventHandler>.GetInstance().SetCompEvent(compString);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return null;
        }

        private Bundle DelegateCommonEvent(Bundle bundle)
        {
            FSEventManager.Send(CommonEventMainThread, new FSEventManager.Object(this, new[] { bundle }), FSEventManager.Priority.POST);
            return null;
        }

        private void CommonEventMainThread(FSEventManager.Object context)
        {
            try
            {
                Bundle bundle = (Bundle)(((object[])context.param)[0]);
                // Every bundle item is logged and copied into the map, and the whole map goes to
                // the common-event callback.
                var info = new Dictionary<string, string>();
                foreach (var key in bundle.Keys)
                {
                    bundle.TryGetItem(key, out string value);
                    FSLogger.DebugC("%s, %s", key, value);
                    info.Add(key, value);
                }
                Singleton<CallbackManager>.GetInstance().InvokeCommonEventCallBack(info);

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

    }
}
