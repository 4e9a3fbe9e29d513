/*
 * Turns edge-swipe gestures into connection requests to nearby devices. While activated it
 * subscribes to McfProxy events and keeps candidateList, which maps each discovered non-monitor
 * device to a sortable timestamp taken from its layout file. MakeGestureWindow places a listening
 * window on a screen edge that has no connected device. A detected gesture picks the newest
 * unconnected candidate and shows a ConnectingWindow holding the connect action. Connection
 * outcome events or a cancel dispose that window, and Deactivate unsubscribes and tears down every
 * window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using MultiControlApp.MCF;
using MultiControlApp.Common;
using MultiControlApp.Util;

namespace MultiControlApp.MultiControl
{
    internal sealed class GestureConnector
    {
        /// <summary>
        /// Devices with no saved layout file get a timestamp ten years before now, so they rank
        /// below devices whose layout file was accessed within that span.
        /// </summary>
        private readonly int COUNT_OF_YEARS = -10;

        public bool Activated { get; private set; } = false;
        private ConnectingWindow connectingWindow;
        private readonly McfProxy mcfProxy;

        /// <summary>
        /// Holds at most one window per direction; the key check in MakeGestureWindow rejects a
        /// second one.
        /// </summary>
        private readonly Dictionary<GestureDirection, GestureListenWindow> gestureWindows = new Dictionary<GestureDirection, GestureListenWindow>();
        // need this to calculate candidates
        private readonly Dictionary<string, string> candidateList = new Dictionary<string, string>();
        /// <summary>
        /// Address chosen by the last gesture; cancel disconnects it and the deferred connect
        /// action reads it.
        /// </summary>
        private string lastGestureCandidate = string.Empty;

        // you need to deactivate this class before destroying.
        public GestureConnector(bool mcEnable)
        {
            mcfProxy = McfProxy.Instance;
            Logger.Info($"GestureConnector Constructor MC[{mcEnable}]");
            // With mcEnable false the instance stays inactive until Activate is called.
            if (mcEnable)
            {
                Activate();
            }
        }

        public enum GestureDirection
        {
            None,
            Left,
            Right,
            Top,
            Bottom
        };

        public void Activate()
        {
            // to prevent twice subscribing.
            if (Activated) return;

            Activated = true;
            // Be notified when devices has been found.
            mcfProxy.ProxyEvent += Instance_ProxyEvent;
        }

        public void Deactivate()
        {
            // to prevent destroying twice.
            if (!Activated) return;

            Activated = false;
            // unsubscribe device found event
            mcfProxy.ProxyEvent -= Instance_ProxyEvent;
            // destroy gesture windows
            DestroyGestureWindow(GestureDirection.Left);
            DestroyGestureWindow(GestureDirection.Right);
            DestroyGestureWindow(GestureDirection.Top);
            DestroyGestureWindow(GestureDirection.Bottom);
            DisposeConnectingWindow();
        }

        ~GestureConnector()
        {
            Logger.Info("Destoryed");
        }

        public void MakeGestureWindow(AreaDirection direction, AreaDirection landscapePivot)
        {
            GestureDirection gestureDirection = ConvertToGestureDirection(direction);
            // Any AreaDirection other than the four edges maps to None and is rejected.
            if (gestureDirection == GestureDirection.None)
            {
                throw new InvalidOperationException();
            }

            if (gestureWindows.ContainsKey(gestureDirection))
            {
                Logger.Error($"Already created - {gestureDirection}");
                return;
            }

            // An edge that already has a connected device is left free rather than covered by a
            // listening window.
            if (mcfProxy.AnyConnectedDeviceAt(direction))
            {
                Logger.Info($"There are connected devices. Don't block the edge window - {direction}");
                return;
            }

            GestureListenWindow gtWindow = new GestureListenWindow(direction, landscapePivot);
            gtWindow.GestureDetected += GestureConnection_GestureDetected;
            gtWindow.CancelConnecting += GestureConnection_CancelConnecting;

            gtWindow.Show();
            
            // The window is registered only after Show, with its handlers already attached.
            gestureWindows.Add(gestureDirection, gtWindow);
        }

        public void DestroyGestureWindow(GestureDirection direction)
        {
            if (!gestureWindows.TryGetValue(direction, out GestureListenWindow gtWindow))
            {
                Logger.Error($"no GestureWindow {direction}");
                return;
            }

            Logger.Info($"start destroying {gtWindow?.Title}");
            if (gtWindow != null)
            {
                // Removing the entry first makes GetShowingGestureWindowCount drop before hide and
                // dispose run.
                gestureWindows?.Remove(direction);
                gtWindow.Hide();
                gtWindow.GestureDetected -= GestureConnection_GestureDetected;
                gtWindow.CancelConnecting -= GestureConnection_CancelConnecting;
                gtWindow.Dispose();
            }

            Logger.Info($"destroying {gtWindow?.Title} done");
        }

        public int GetShowingGestureWindowCount()
        {
            return gestureWindows.Count;
        }

        private void Instance_ProxyEvent(McfProxyEvent evt, DeviceInfo deviceInfo, ExtraReason reason = ExtraReason.NOT_USED)
        {
            switch (evt)
            {
                case McfProxyEvent.MCF_AVAILABLE:
                    break;
                case McfProxyEvent.DEVICE_FOUND:
                    // Monitors never become candidates.
                    if (deviceInfo.Type == "Monitor") return;

                    var time = GetLastConnectedTime(deviceInfo.DeviceId);
                    // A device found again gets its timestamp refreshed instead of a duplicate
                    // key.
                    if (candidateList.ContainsKey(deviceInfo.Address))
                    {
                        candidateList[deviceInfo.Address] = time;
                    }
                    else
                    {
                        candidateList.Add(deviceInfo.Address, time);
                        Logger.Debug("candidate add " + deviceInfo.Address + " " + time);
                    }

                    break;
                case McfProxyEvent.DEVICE_LOST:
                    if (candidateList.ContainsKey(deviceInfo.Address))
                    {
                        candidateList.Remove(deviceInfo.Address);
                        Logger.Debug("candidate remove " + deviceInfo.Address);
                    }

                    break;
                // Accepted, disconnected/rejected and refused outcomes all close the connecting
                // window; candidateList is left as is.
                case McfProxyEvent.DEVICE_CONNECTED_ACCEPTED:
                    DisposeConnectingWindow();
                    break;
                case McfProxyEvent.DEVICE_DISCONNECTED_REJECTED:
                case McfProxyEvent.REQUEST_REFUSED:
                    DisposeConnectingWindow();
                    break;
            }
        }

        private void GestureConnection_CancelConnecting()
        {
            Logger.Start("try to cancel connect " + lastGestureCandidate);
            // If no gesture has chosen a candidate yet, this passes an empty string.
            mcfProxy.Disconnect(lastGestureCandidate);
            DisposeConnectingWindow();
            Logger.End("END");
        }

        private void GestureConnection_GestureDetected(AreaDirection direction, int x, int y)
        {
            Logger.Info($"try to connect {direction} at the {x}, {y}");

            try
            {
                if (!mcfProxy.IsMcfAvailable()) return;

                // When no scan is running, a scan is started with 180 as its argument and this
                // gesture does nothing more; a later gesture can use the devices found.
                if (!mcfProxy.ScanStatus.Item1)
                {
                    mcfProxy.ScanNearBy(180);
                    return;
                }

                GestureDirection lastGestureDirection = ConvertToGestureDirection(direction);
                lastGestureCandidate = GetFinalCandidate();

                // No unconnected candidate means no window and no request.
                if (string.IsNullOrEmpty(lastGestureCandidate)) return;

                if (gestureWindows.ContainsKey(lastGestureDirection) && mcfProxy.IsConnectable())
                {
                    // A return of 1 means a connecting window is already in use, so this gesture
                    // is dropped.
                    int value = ConnectingWindow.TestAndSetInUse();
                    if (value == 1)
                    {
                        Logger.Info("ConnectingWindow still working");
                        return;
                    }
                    // The request is deferred to the window. The lambda reads the
                    // lastGestureCandidate field when invoked but keeps this call's direction.
                    DisplayConnectingWindow(lastGestureCandidate, x, y, direction,
                        () => mcfProxy.RequestConnection(lastGestureCandidate, lastGestureDirection));
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " " + e.StackTrace);
            }
        }

        private void DisplayConnectingWindow(string macAddr, int x, int y, AreaDirection direction,
            Action connectAction)
        {
            var (deviceType, displayName) = mcfProxy.GetDeviceInfo(macAddr);
            Logger.Info($"Display device {displayName} with icon {deviceType}");

            // Replaces any reference held in connectingWindow.
            connectingWindow = new ConnectingWindow(deviceType, displayName, direction, x, y);
            connectingWindow.connectAction = connectAction;
            connectingWindow.DoCancel += GestureConnection_CancelConnecting;
        }

        public void DisposeConnectingWindow()
        {
            try
            {
                // A local copy is needed because the field is cleared right away while the Hide
                // callback disposes the window later.
                var temp = connectingWindow;
                temp?.Hide(() =>
                {
                    Logger.Debug("Dispose");
                    temp?.Dispose();
                });
                connectingWindow = null;
            }
            catch (Exception e)
            {
                Logger.Error("On Hide: " + e);
            }
        }

        private string GetLastConnectedTime(string deviceID)
        {
            string fileName = deviceID + ".json";
            string lastAccessTime = "";
            // The layout file is expected at LayoutPath plus "<deviceId>.json".
            if (!FileManager.IsFileExist(AppDataSerializer.LayoutPath + fileName))
            {
                lastAccessTime = DateTime.Now.AddYears(COUNT_OF_YEARS).ToString("yyyyMMddHHmmssffff");
            }
            else
            {
                DateTime lastTime = FileManager.GetLastAccessTime(AppDataSerializer.LayoutPath + fileName);
                // Same format as the fallback, so both kinds of value compare consistently in
                // GetFinalCandidate.
                lastAccessTime = lastTime.ToString("yyyyMMddHHmmssffff");
                Logger.Info($"Device ID : {deviceID}, Last Access Time : {lastTime}");
            }
            return lastAccessTime;
        }

        private string GetFinalCandidate()
        {
            foreach (var candiItem in candidateList)
            {
                Logger.Info("Key : " + candiItem.Key + ", Value : " + candiItem.Value);
            }

            var connectedDevices = mcfProxy.GetConnectedDevices();
            foreach (string key in connectedDevices.Keys)
            {
                Logger.Info($"Connected Devices : {key}, {connectedDevices[key]}");
            }

            string finalCandidate = string.Empty;
            try
            {
                // The connected-device map holds addresses as values, so candidates whose address
                // appears there are excluded.
                var notConnectedCandidates = candidateList.Where(kvp => !connectedDevices.ContainsValue(kvp.Key)).ToList();
                if (notConnectedCandidates.Count > 0)
                    finalCandidate = notConnectedCandidates.Aggregate((l, r) => l.Value.CompareTo(r.Value) > 0 ? l : r).Key;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " " + e.StackTrace);
                // Any failure is rethrown as InvalidOperationException, which the gesture handler
                // catches and logs.
                throw new InvalidOperationException();
            }
            Logger.Info("Final Candidate = " + finalCandidate);
            return finalCandidate;
        }

        public GestureDirection ConvertToGestureDirection(AreaDirection direction)
        {
            return direction switch
            {
                AreaDirection.Left => GestureDirection.Left,
                AreaDirection.Top => GestureDirection.Top,
                AreaDirection.Right => GestureDirection.Right,
                AreaDirection.Bottom => GestureDirection.Bottom,
                _ => GestureDirection.None
            };
        }
    }
}
