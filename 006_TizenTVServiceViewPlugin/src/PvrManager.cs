/*
 * Singleton that, when the PVR config flag is on, registers with the broadcast PVR service and
 * passes scheduled-recording-start events on to subscribed callbacks. Subscribers are held through
 * weak references in a list guarded by a lock. Notify copies the live targets while holding the
 * lock and sends each one through FSEventManager outside it. A static helper asks ControlAPI
 * whether a channel change is allowed during recording and answers true when it cannot find out.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.Pvr;
using System.Globalization;

namespace Tizen.TV.Service.ViewPlugin
{
    public class PvrManager : Singleton<PvrManager>
    {
        public delegate void PvrRecordingEvent(Types.PvrResultThirdPart result);
        /// <summary>
        /// Set only after the constructor has registered, so the finalizer unregisters only what
        /// was registered.
        /// </summary>
        private bool registered = false;
        /// <summary>
        /// The list does not keep subscribers alive; entries whose target was collected are removed
        /// only by UnregisterRecordingEvent and are skipped by Notify.
        /// </summary>
        private List<WeakReference<PvrRecordingEvent>> registeredCallbacks = new List<WeakReference<PvrRecordingEvent>>();

        private PvrManager()
        {
            // With PVR turned off nothing is registered, so subscribed callbacks never run.
            if (!IsPVRSupported())
            {
                return;
            }
            PvrService.GetRegisterAPIInstance();
            RegisterAPI.RegisterToOtherAppCb(OnPvrRecordingEvent, IntPtr.Zero);
            registered = true;
        }

        ~PvrManager()
        {
            if (registered)
            {
                RegisterAPI.UnRegisterToOtherAppCb(OnPvrRecordingEvent);
            }
        }

        /// <summary>
        /// Delegates are compared by equality, so subscribing an equal delegate again is ignored.
        /// </summary>
        public void RegisterRecordingEvent(PvrRecordingEvent callback)
        {
            lock (registeredCallbacks)
            {
                foreach (var item in registeredCallbacks)
                {
                    if(item.TryGetTarget(out PvrRecordingEvent target) && target == callback)
                    {
                        FSLogger.DebugC("Already Added");
                        return;
                    }
                }
                registeredCallbacks.Add(new WeakReference<PvrRecordingEvent>(callback));

                FSLogger.DebugC("registeredCallbacks %s1 Total : %d1", callback?.ToString(), registeredCallbacks.Count);
            }
        }

        public void UnregisterRecordingEvent(PvrRecordingEvent callback)
        {
            lock (registeredCallbacks)
            {
                // Also removes entries whose targets were collected, so a call with an unknown
                // callback still trims the list.
                registeredCallbacks.RemoveAll(item =>
                {
                    item.TryGetTarget(out PvrRecordingEvent target);
                    if ((target == null) || (target == callback))
                    {
                        return true;
                    }
                    return false;
                });

                FSLogger.DebugC("UnregisterEventHandler %s1 Total : %d1", callback?.ToString(), registeredCallbacks.Count);
            }
        }

        /// <summary>
        /// Returns true for an empty id, with PVR off, or without a ControlAPI. The id must be
        /// numeric: ulong.Parse throws on other text, and the exception reaches the caller.
        /// </summary>
        public static bool IsChChangeAvailableOnRecording(string serviceId)
        {
            if (string.IsNullOrEmpty(serviceId))
            {
                return true;
            }

            if (!IsPVRSupported())
            {
                return true;
            }

            var controlAPI = ControlAPI.GetInstance();

            if (controlAPI == null)
            {
                FSLogger.ErrorC("Failed to create ControlAPI");
                return true;
            }

            bool isAvailable = true;
            // isAvailable starts as true and the return code is only logged, so the result is
            // whatever value the API leaves in the ref.
            var ret = controlAPI.IsChChangeAvailableOnRecording(ulong.Parse(serviceId, NumberStyles.Any, CultureInfo.InvariantCulture), ref isAvailable);
            FSLogger.DebugC("result: %s1, api ret: %d1", isAvailable ? "T" : "F", (int)ret);
            return isAvailable;
        }

        private void OnPvrRecordingEvent(Types.PvrResultThirdPart result, nint userData)
        {
            FSLogger.DebugC("-----------------------------------------");
            FSLogger.DebugC(" - method:     %s1", FSLogger.GetEnumName(result.method));
            FSLogger.DebugC(" - cmd:        %s1", FSLogger.GetEnumName(result.cmd));
            FSLogger.DebugC(" - serviceId:  %d1", result.serviceId);
            FSLogger.DebugC(" - result:     %s1", FSLogger.GetEnumName(result.result));
            FSLogger.DebugC("-----------------------------------------");

            // Only the Record method together with the REC command counts as a recording start;
            // every other event is only logged.
            if ((result.method == Types.PsMethodThird.PsMethodTypeRecord) && (result.cmd == Types.PsCMD.PsCMD_REC))
            {
                FSLogger.InfoC("Scheduled recording is started");
                Notify(result);
            }
        }

        private void Notify(Types.PvrResultThirdPart result)
        {
            // copy delegates.
            var callbackList = new List<PvrRecordingEvent>();
            lock (registeredCallbacks)
            {
                foreach(var item in registeredCallbacks)
                {
                    item.TryGetTarget(out PvrRecordingEvent callback);
                    if(callback != null)
                    {
                        callbackList.Add(callback);
                    }
                }
            }

            foreach (var callback in callbackList)
            {
                // Each callback is sent as its own event with a null argument, which the lambda
                // ignores.
                FSEventManager.Send<FSEventManager.Object>(_ =>
                {
                    callback.Invoke(result);
                }, null);
            }
        }

        private static bool IsPVRSupported()
        {
            // Any nonzero value of CHM_PVR_ENABLE means PVR is supported.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CHM_PVR_ENABLE, out int isSupported);
            return (isSupported != 0);
        }
    }
}
