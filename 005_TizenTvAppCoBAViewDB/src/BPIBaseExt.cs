/*
 * Exposes the view-database extension operations by forwarding each call to shared singletons.
 * ImplViewDB handles entity requests, which are sent with a UID, along with child lists and
 * transactions. IPCProxy handles service commands, readiness checks, updates and resets.
 * CallbackManager and EntityCache hold the handlers the caller registers. The class keeps no state
 * of its own, and most methods wrap their work in a CheckTime scope that is disposed when the call
 * returns.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    public class BPIBaseExt : BPIBaseExtension
    {
        /// <summary>
        /// Logs a debug message and returns a new instance on every call; nothing is cached.
        /// </summary>
        public static BPIBaseExt Alloc()
        {
            FSLogger.DebugC("%s1");
            return new BPIBaseExt();
        }

        public override bool RequestMenu(object obj)
        {
            using (CheckTime checkTime = new CheckTime("RequestMenu"))
            {
                bool ret = Singleton<ImplViewDB>.GetInstance().SendWithUID("RequestMenu", obj);
                // Records an intermediate timing checkpoint after the send, before the scope
                // closes and the result is returned.
                checkTime.Check("STEP");
                return ret;
            }
        }

        public override void RequestLoadPage(object obj)
        {
            using (CheckTime checkTime = new CheckTime("RequestLoadPage"))
            {
                Singleton<ImplViewDB>.GetInstance().SendWithUID("RequestLoadPage", obj);
            }
        }

        public override bool IsServiceReady(string command)
        {
            using (CheckTime checkTime = new CheckTime("IsServiceReady"))
            {
                return Singleton<IPCProxy>.GetInstance().IsServiceReady(command);
            }
        }

        /// <summary>
        /// Builds a bundle holding the command under SERVICE_COMMAND, followed by each key/value
        /// pair, and sends it as InvokeService. When values is null, only the command is sent.
        /// </summary>
        public override bool InvokeService(string command, Dictionary<string, string> values)
        {
            using (CheckTime checkTime = new CheckTime("InvokeService"))
            {
                using (Bundle bundle = new Bundle())
                {
                    try
                    {
                        bundle.AddItem("SERVICE_COMMAND", command);
                        if (values != null)
                        {
                            foreach (var value in values)
                            {
                                FSLogger.DebugC("InvokeService values: %s1, %s2", value.Key, value.Value);
                                bundle.AddItem(value.Key, value.Value);
                            }
                        }
                        Singleton<IPCProxy>.GetInstance().Send("InvokeService", bundle);
                        // True means only that Send returned without throwing, not that the
                        // service acted on the command.
                        return true;
                    }
                    catch (Exception e)
                    {
                        // Any exception, whether from AddItem or Send, is logged and swallowed, so
                        // the caller gets false instead. The using block still disposes the
                        // bundle.
                        FSLogger.Exception(e);
                    }
                }
                return false;
            }
        }

        public override void SetReplyCallback(InvokeReplyCallback handler)
        {
            using (CheckTime checkTime = new CheckTime("SetReplyCallackHandler"))
            {
                // Assigns a single handler, so a later call replaces the earlier one.
                Singleton<CallbackManager>.GetInstance().InvokeReplyCallback = handler;
            }
        }

        public override void UpdateAll()
        {
            using (CheckTime checkTime = new CheckTime("UpdateAll"))
            {
                Singleton<IPCProxy>.GetInstance().UpdateAll();
            }
        }

        public override void OnSelectedDone(object obj)
        {
            using (CheckTime checkTime = new CheckTime("OnSelectedDone"))
            {
                Singleton<ImplViewDB>.GetInstance().SendWithUID("OnSelectedDone", obj);
            }
        }

        public override void SetCommonEventCallback(CommonEventCallback handler)
        {
            using (CheckTime checkTime = new CheckTime("SetReplyCallackHandler"))
            {
                Singleton<CallbackManager>.GetInstance().SetCommonEventCallBack(handler);
            }
        }

        /// <summary>
        /// Stores the handler on EntityCache rather than CallbackManager, with no timing scope; a
        /// later call overwrites it.
        /// </summary>
        public override void SetNotFoundEntityHandler(NotFoundEntityHandler handler)
        {
            FSLogger.DebugC("SetNotFoundEntityHandler");
            Singleton<EntityCache>.GetInstance().NotFoundEntityHandler = handler;
        }

        public override void SetMenuSelectedHandler(MenuSelectedHandler handler)
        {
            FSLogger.DebugC("SetMenuSelectedHandler");
            // Same pattern as the not-found handler: one stored handler, replaced on each call.
            Singleton<EntityCache>.GetInstance().MenuSelectedHandler = handler;
        }

        public override void ClearChild(object curr)
        {
            using (CheckTime checkTime = new CheckTime("ClearChild"))
            {
                Singleton<ImplViewDB>.GetInstance().ClearChild(curr);
            }
        }

        public override void SyncChildList(object curr)
        {
            using (CheckTime checkTime = new CheckTime("SyncChildList"))
            {
                Singleton<ImplViewDB>.GetInstance().SyncChildList(curr);
            }
        }

        public override void TransactionBegin()
        {
            using (CheckTime checkTime = new CheckTime("TransactionBegin"))
            {
                Singleton<ImplViewDB>.GetInstance().TransactionBegin();
            }
        }

        public override void TransactionEnd()
        {
            using (CheckTime checkTime = new CheckTime("TransactionEnd"))
            {
                Singleton<ImplViewDB>.GetInstance().TransactionEnd();
            }
        }

        /// <summary>
        /// Accepts only an ImplEntity. A null or any other type throws before the out parameters
        /// are assigned, so callers must catch the exception rather than read the indexes.
        /// </summary>
        public override void GetPosition(object curr, out int layerIndex, out int itemIndex)
        {
            using (CheckTime checkTime = new CheckTime("GetPosition"))
            {
                var currImplEntity = curr as ImplEntity;
                if (currImplEntity == null)
                {
                    throw new Exception("Failed to GetPosition: currentImplEntity is null");
                }
                // The position is looked up in EntityCache by the entity's UID, not by object
                // identity.
                Singleton<EntityCache>.GetInstance().GetPosInfo(currImplEntity.UID, out layerIndex, out itemIndex);
            }
        }

        public override void GetFocusInfo(object curr, out int layerIndex, out int itemIndex)
        {
            using (CheckTime checkTime = new CheckTime("GetFocusInfo"))
            {
                // Same type rule as GetPosition: anything that is not an ImplEntity throws here.
                var currImplEntity = curr as ImplEntity;
                if (currImplEntity == null)
                {
                    throw new Exception("Failed to GetFocusInfo: currentImplEntity is null");
                }
                // Focus indexes come from EntityCache by UID, separately from the position
                // indexes.
                Singleton<EntityCache>.GetInstance().GetFocusInfo(currImplEntity.UID, out layerIndex, out itemIndex);
            }
        }

        public override void DBReset()
        {
            using (CheckTime checkTime = new CheckTime("DBReset"))
            {
                // The reset is delegated entirely to IPCProxy; nothing is cleared in this class or
                // in EntityCache here.
                Singleton<IPCProxy>.GetInstance().DBReset();
            }
        }

        public override void SendCommonEvent(Bundle bundle)
        {
            using (CheckTime checkTime = new CheckTime("SendCommonEvent"))
            {
                using (var copy = new Bundle(bundle?.SafeBundleHandle))
                {
                    // Sends the caller's bundle to IPCProxy under the message name CommonEvent.
                    Singleton<IPCProxy>.GetInstance().Send("CommonEvent", bundle);
                }
            }
        }
    }
}
