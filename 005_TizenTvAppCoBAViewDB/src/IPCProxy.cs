/*
 * Keeps one connection to another app's IPC stub and forwards view-DB notifications and commands
 * to it, publishing most of them as an application event as well. Each public sender first
 * publishes the event, then calls CheckAndTryConnect; if that does not report an established
 * connection, the message is kept in the pending queue, a pending flag or the single pending
 * message-box bundle. A connection is attempted only when both vconf keys are non-zero.
 * OnConnected replays the stored items in a fixed order. stateLock guards the connection state and
 * the queue, and proxyLock guards every use of the proxy object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Timers;
using Tizen.Applications;
using Tizen.Applications.EventManager;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.ViewDB
{
public class IPCProxy : Singleton<IPCProxy>
{
    /// <summary>
    /// Built in the constructor as "event." plus DB.PACKAGE_NAME plus ".BPEvent"; SendAppEvent
    /// publishes every event under this one name.
    /// </summary>
    private static string EVENTNAME;
    private static string VCONF_FS_DONE = "memory/eden/share_firstscreen_done";
    private static string VCONF_SMARTHUB_RESET = "memory/volt/smarthub_reset_state";

    private Proxy proxy = null;

    private string port = "DGP_STUB";
    private string stubAppID = "com.quavilor.tv.csfs";

    /// <summary>
    /// Milliseconds; if OnConnected has not stopped connectTimer within this time, CbTimerElapsed
    /// moves a stuck Connecting state back to Disconnected.
    /// </summary>
    private readonly double CONNECT_TIMEOUT = 30000; //30sec

    private global::System.Timers.Timer connectTimer = null;

    private enum State
    {
        Disconnected = 0,
        Connected, Connecting
    }

    private object stateLock = new object();
    private State state = State.Disconnected;

    /// <summary>
    /// A message held back while disconnected, replayed by SendStoredData, which also disposes its
    /// bundle after sending.
    /// </summary>
    private class StoredSendInfo
    {
        public string type = "";
        public Bundle bundle = null;

        public StoredSendInfo(string type, Bundle bundle)
        {
            this.type = type;
            // Builds its own Bundle from the caller's handle, because callers dispose their bundle
            // when their using block ends.
            if (bundle != null) this.bundle = new Bundle(bundle.SafeBundleHandle);
        }
    }

    private List<StoredSendInfo> storedSendInfos = new List<StoredSendInfo>();
    private Bundle msgBoxBundle = null;

    /// <summary>
    /// These flags stand in for a queued UpdateAll or DBReset, so repeated requests while
    /// disconnected are replayed once.
    /// </summary>
    private bool isUpdateAllStored = false;
    private bool isDBReseted = false;

    private object proxyLock = new object();

    public IPCProxy()
    {
        EVENTNAME = "event." + DB.PACKAGE_NAME + ".BPEvent";
        // Lets OnVconfCallBack start a connection once the first-screen key changes to 1.
        Vconf.NotifyKeyChanged(VCONF_FS_DONE, OnVconfCallBack, IntPtr.Zero);
    }

    public void Initialize()
    {
        FSLogger.DebugC("DGB IPCProxy Initialize");
        CheckAndTryConnect();
    }

    private int connectRetry = 3;
    /// <summary>
    /// Returns true only when already Connected. From Disconnected it starts Connect and returns
    /// false, so callers store their message and OnConnected delivers it later. While Connecting it
    /// returns false without starting anything.
    /// </summary>
    private bool CheckAndTryConnect()
    {
        lock (stateLock)
        {
            FSLogger.DebugC("connect state: " + stubAppID + ", " + FSLogger.GetEnumName(state));
            if (state == State.Connecting) return false;
            if (state == State.Connected) return true;
        }

        int valFSDone = 1;
        int valSmartRest = 1;
        Vconf.GetInt(VCONF_FS_DONE, out valFSDone);
        Vconf.GetInt(VCONF_SMARTHUB_RESET, out valSmartRest);
        FSLogger.DebugC(valFSDone + ", " + valSmartRest);
        // A zero in either key means the connection is put off; the vconf callback or a later send
        // retries it.
        if (valFSDone == 0 || valSmartRest == 0) return false;

        // When called on the main thread, the connect runs as a parallel task so the main thread
        // is not blocked.
        if (CommonUtil.CheckMainThread())
        {
            FSParallelThread.Task((object o) => { Connect(); return null; }, null, false, 5000);
        }
        else
        {
            Connect();
        }
        return false;
    }

    /// <summary>
    /// Returns the BinaryFormatter bytes of the whole list. It returns null for a null or empty
    /// list or when serialization throws, and it logs each entity before serializing.
    /// </summary>
    private byte[] SerializeEntityList(List<EntityData> entityDataList)
    {
        try
        {
            using CheckTime check = new CheckTime("Count(" + entityDataList?.Count + ")");
            if (entityDataList == null || entityDataList.Count == 0)
            {
                FSLogger.ErrorC("Entity Data List is empty");
                return null;
            }

            foreach (var data in entityDataList)
            {
                FSLogger.DebugC("[ParentUID(" + data.entityData.parentUID + ")] EntityUID(" + data.entityData.UID + "), ElementCount(" + (data.elementDataList?.Count ?? -1) + "), Visible(" + (data.entityData.visible ? "TRUE" : "FALSE") + ")");
            }

            MemoryStream st = new MemoryStream();
            IFormatter formatter = new BinaryFormatter();
            formatter.Serialize(st, entityDataList);

            byte[] binary = st.ToArray();
            if (binary == null)
            {
                throw new Exception("Failed to get serialized data");
            }

            FSLogger.DebugC("All Entity Datas are serialized: ParentUID(" + entityDataList[0].entityData.parentUID + "), Entity Count(" + entityDataList.Count + ")");
            return binary;
        }
        catch (Exception e)
        {
            FSLogger.ErrorC("[SerializeEntityList Exception] Entity Data List Count(" + (entityDataList?.Count ?? -1) + ")");
            FSLogger.Exception(e);
        }

        return null;
    }

    /// <summary>
    /// Sends the parent UID, the BPI type as its integer, the optional serialized child list and
    /// the update list. If the list is non-empty but fails to serialize, nothing is published or
    /// sent.
    /// </summary>
    internal void NotifyDBChanged(DBBPIType currentBPIType, int parentUID, string updateEntityList, List<EntityData> entityDataList)
    {
        FSLogger.InfoC("[NotifyDBChanged] EventType(" + FSLogger.GetEnumName(currentBPIType) + "), ParentUID(" + parentUID + "), EntityDataCount(" + (entityDataList?.Count ?? -1) + "), UpdateList(" + updateEntityList + ")");

        byte[] binary = null;
        if (entityDataList?.Count > 0)
        {
            binary = SerializeEntityList(entityDataList);
            if (binary == null)
            {
                return;
            }
        }

        using (Bundle bundle = new Bundle())
        {
            bundle.AddItem("UID", parentUID.ToString());
            bundle.AddItem("DBBPITYPE", ((int)currentBPIType).ToString());
            // CHILDLIST is left out when the list is null or empty, so the receiver has to treat a
            // missing key as no children.
            if (binary != null) bundle.AddItem("CHILDLIST", binary);
            bundle.AddItem("UPDATELIST", updateEntityList);

            SendAppEvent("DBChanged", bundle);
            if (!CheckAndTryConnect())
            {
                lock (stateLock)
                {
                    FSLogger.DebugC("Store : " + parentUID);
                    StoredSendInfo sInfo = new StoredSendInfo("DBChanged", bundle);
                    storedSendInfos.Add(sInfo);
                }
                return;
            }

            // Runs only when already Connected; on a failed send, SendData queues the message
            // itself.
            SendData("DBChanged", bundle);
        }
    }

    public void RequestLoadPage(int UID)
    {
        FSLogger.DebugC("RequestLoadPage : " + UID);
        using (Bundle bundle = new Bundle())
        {
            try
            {
                bundle.AddItem("UID", UID.ToString());
                SendAppEvent("RequestLoadPage", bundle);
                if (!CheckAndTryConnect())
                {
                    lock (stateLock)
                    {
                        FSLogger.DebugC("Store : " + UID);
                        StoredSendInfo sInfo = new StoredSendInfo("RequestLoadPage", bundle);
                        storedSendInfos.Add(sInfo);
                    }
                    return;
                }
                SendData("RequestLoadPage", bundle);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /// <summary>
    /// Synchronous query answered through the returned bundle's return-value key: "1" gives true,
    /// and any other number gives false. When not connected it returns false right away and only
    /// starts a connection.
    /// </summary>
    public bool IsServiceReady(string command)
    {
        FSLogger.DebugC("IsServiceReady : " + command);
        using (Bundle sendBundle = new Bundle())
        {
            try
            {
                sendBundle.AddItem("SERVICE_COMMAND", command);
                if (!CheckAndTryConnect()) return false;

                Bundle ret = null;

                lock (proxyLock)
                {
                    ret = proxy.SendSync("IsServiceReady", sendBundle);
                }

                if (ret == null)
                {
                    FSLogger.ErrorC("ret is null");
                    return false;
                }

                ret.TryGetItem(CommonKey.KEY_RETURN_VALUE, out string strRetValue);
                // A missing or non-numeric value throws here and is handled by the catch, which
                // marks the connection as lost.
                int retValue = int.Parse(strRetValue, NumberStyles.Any, CultureInfo.InvariantCulture);
                ret.Dispose();
                return retValue == 1 ? true : false;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                lock (stateLock) {
                    state = State.Disconnected;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Sends the request synchronously. It returns false if there is no connection yet, and after a
    /// failed send it reconnects so later calls can proceed.
    /// </summary>
    public bool ResetAndTerminate()
    {
        FSLogger.DebugC("NotifyAppTerminate");
        using (Bundle bundle = new Bundle())
        {
            try
            {
                if (!CheckAndTryConnect()) return false;

                lock (proxyLock)
                {
                    proxy.SendSync("ResetAndTerminate", bundle);
                }

                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                lock (stateLock) {
                    state = State.Disconnected;
                }
                CheckAndTryConnect();

            }
            return false;
        }
    }

    /// <summary>
    /// A null bundle is replaced by an empty one through a recursive call. While disconnected, only
    /// "RequestMove" is queued and only the latest "ShowMessageBox" bundle is kept. Any other
    /// command then goes out only as the application event.
    /// </summary>
    public void Send(string command, Bundle bundle = null)
    {
        FSLogger.DebugC("command: " + command);
        if (bundle == null)
        {
            using (Bundle emptyBundle = new Bundle())
            {
                Send(command, emptyBundle);
            }
            return;
        }
        try
        {
            SendAppEvent(command, bundle);
            if (!CheckAndTryConnect())
            {
                if (command.Equals("RequestMove"))
                {
                    lock (stateLock)
                    {
                        StoredSendInfo sInfo = new StoredSendInfo("RequestMove", bundle);
                        storedSendInfos.Add(sInfo);
                    }
                }

                if (command.Equals("ShowMessageBox"))
                {
                    // Replacing the earlier message box means only the newest one is shown after
                    // reconnecting.
                    msgBoxBundle?.Dispose();
                    msgBoxBundle = null;
                    msgBoxBundle = new Bundle(bundle?.SafeBundleHandle);
                }
                return;
            }
            SendData(command, bundle);
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }

    /// <summary>
    /// Unlike DBReset, this publishes the application event even while disconnected; the proxy send
    /// is deferred through isUpdateAllStored.
    /// </summary>
    public void UpdateAll()
    {
        FSLogger.ErrorC("");
        using (Bundle bundle = new Bundle())
        {
            try
            {
                bundle.AddItem("UID", "1");

                SendAppEvent("UpdateAll", bundle);
                if (!CheckAndTryConnect())
                {
                    isUpdateAllStored = true;
                    return;
                }
                SendData("UpdateAll", bundle);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /// <summary>
    /// Publishes no application event. When disconnected, it only sets isDBReseted, which
    /// SendStoredData handles first.
    /// </summary>
    public void DBReset()
    {
        FSLogger.ErrorC("");
        using (Bundle bundle = new Bundle())
        {
            try
            {
                if (!CheckAndTryConnect())
                {
                    isDBReseted = true;
                    return;
                }

                bundle.AddItem("UID", "1");

                SendData("DBReset", bundle);

                FSLogger.ErrorC("done");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /// <summary>
    /// Only moves from Disconnected to Connecting, starts or restarts the timeout timer, then
    /// replaces the proxy. A thrown exception resets the state and retries through
    /// CheckAndTryConnect while connectRetry stays above zero. The counter is shared by all calls,
    /// and this method only decrements it.
    /// </summary>
    private void Connect(bool thread = false)
    {
        try
        {
            lock (stateLock)
            {
                if (state != State.Disconnected) return;
                state = State.Connecting;

                if (connectTimer == null)
                {
                    connectTimer = new global::System.Timers.Timer();
                    connectTimer.Interval = CONNECT_TIMEOUT;
                    connectTimer.Elapsed += new ElapsedEventHandler(CbTimerElapsed);
                }

                // Stop then Start restarts the full timeout for this attempt instead of continuing
                // an earlier countdown.
                connectTimer.Stop();
                connectTimer.Start();
            }

            lock (proxyLock)
            {
                // Drops the previous proxy and its handlers first, so events from an old
                // connection cannot change the state of the new one.
                Dispose();

                proxy = new Proxy(stubAppID, port);
                proxy.Connected += OnConnected;
                proxy.Disconnected += OnDisconnected;
                proxy.Rejected += OnRejected;

                proxy.Connect();
            }
        }
        catch (Exception)
        {
            lock (stateLock)
            {
                state = State.Disconnected;
            }

            connectRetry--;

            if (connectRetry > 0) CheckAndTryConnect();

        }
    }

    /// <summary>
    /// Makes at most two async attempts. A failure is retried only when the failed call took at
    /// least 10000000 CurrentTime units. Any quicker failure puts the message at the front of the
    /// queue, marks the connection lost, starts a reconnect and returns false.
    /// </summary>
    private bool SendData(string function, Bundle bundle)
    {
        int sendRetry = 2;
        while (sendRetry > 0)
        {
            long timeBefore = FSLogger.CurrentTime();
            try
            {
                lock (proxyLock)
                {
                    proxy.SendAsync(function, bundle);
                }
                return true;
            }
            catch (Exception)
            {
                if ((FSLogger.CurrentTime() - timeBefore) >= 10000000)
                {
                    FSLogger.ErrorC("Timeout : " + sendRetry);
                    sendRetry--;
                    continue;
                }

                FSLogger.ErrorC("Send Error: " + function);

                lock (stateLock)
                {
                    state = State.Disconnected;
                    StoredSendInfo sInfo = new StoredSendInfo(function, bundle);
                    // Inserting at index 0 keeps the failed message ahead of anything queued
                    // earlier, so replay order is kept.
                    storedSendInfos.Insert(0, sInfo);
                }

                CheckAndTryConnect();

                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Replays in this order: DBReset, UpdateAll, queued messages first-in first-out, then the
    /// stored message box. It stops at the first failed send and leaves the rest for the next
    /// OnConnected.
    /// </summary>
    private void SendStoredData()
    {
        if (isDBReseted)
        {
            FSLogger.ErrorC("Send DBReset");
            using (Bundle bundle = new Bundle())
            {
                bundle.AddItem("UID", "1");
                // The flag stays set only if the send failed, so the reset is tried again on the
                // next connection.
                isDBReseted = !SendData("DBReset", bundle);
                if (isDBReseted) return;
            }
        }

        if (isUpdateAllStored)
        {
            FSLogger.ErrorC("Send UpdateAll");
            using (Bundle bundle = new Bundle())
            {
                bundle.AddItem("UID", "1");
                isUpdateAllStored = !SendData("UpdateAll", bundle);
                if (isUpdateAllStored) return;
            }
        }

        lock (stateLock)
        {
            // Holding stateLock here keeps new sends from adding to the queue while it is being
            // emptied. SendData's failure path takes the same lock again, which the monitor allows
            // on one thread.
            while (storedSendInfos != null && storedSendInfos.Count > 0)
            {
                StoredSendInfo sInfo = storedSendInfos[0];
                storedSendInfos.RemoveAt(0);

                FSLogger.DebugC(sInfo.type);
                bool ret = SendData(sInfo.type, sInfo.bundle);
                sInfo.bundle.Dispose();
                if (!ret) return;
            }
        }

        if (msgBoxBundle != null)
        {
            FSLogger.ErrorC("Send Store ShowMessageBox");
            // The message box is sent last, once all queued messages have gone through.
            SendData("ShowMessageBox", msgBoxBundle);
            msgBoxBundle.Dispose();
            msgBoxBundle = null;
        }
    }

    /// <summary>
    /// Stops the timeout timer and then replays everything stored while disconnected.
    /// </summary>
    private void OnConnected(object sender, EventArgs e)
    {
        FSLogger.ErrorC("DGB IPCProxy OnConnected");
        lock (stateLock)
        {
            state = State.Connected;
            connectTimer.Stop();
        }

        SendStoredData();
    }
    private void OnDisconnected(object sender, EventArgs e)
    {
        FSLogger.ErrorC("DGB IPCProxy OnDisconnected");
        lock (stateLock)
        {
            state = State.Disconnected;
            connectTimer.Stop();
        }
    }
    /// <summary>
    /// Reconnects only if the rejection came before the connection was established; a rejection
    /// after Connected just marks the state as disconnected.
    /// </summary>
    private void OnRejected(object sender, EventArgs e)
    {
        FSLogger.ErrorC("DGB IPCProxy OnRejected");

        bool isConnecting = false;
        lock (stateLock)
        {
            isConnecting = (state != State.Connected);
            state = State.Disconnected;
            connectTimer.Stop();
        }

        if (isConnecting)
        {
            CheckAndTryConnect();
        }
    }

    /// <summary>
    /// Unsubscribes before disposing, so the old proxy's callbacks no longer reach this instance,
    /// then clears the field for Connect to replace.
    /// </summary>
    void Dispose()
    {
        if (proxy != null)
        {
            proxy.Connected -= OnConnected;
            proxy.Disconnected -= OnDisconnected;
            proxy.Rejected -= OnRejected;
            proxy.Dispose();
        }
        proxy = null;
    }

    /// <summary>
    /// Ignored once connected. Otherwise reads the changed key's name and integer value from the
    /// native node, and tries to connect only when the first-screen key has become 1.
    /// </summary>
    void OnVconfCallBack(IntPtr node, IntPtr userData)
    {
        lock (stateLock) {
            if (state == State.Connected) return; 
        }
        VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
        string name = Marshal.PtrToStringAnsi(keyNode.keyname);
        int value = keyNode.intValue;

        FSLogger.ErrorC("keyNode name: " + name + ", value: " + value);
        if (name == VCONF_FS_DONE && value == 1)
        {
            CheckAndTryConnect();
        }
    }

    /// <summary>
    /// Only a Connecting state is reset, so a connection made just before the timer fired is left
    /// as it is.
    /// </summary>
    private void CbTimerElapsed(object source, ElapsedEventArgs e)
    {
        FSLogger.ErrorC("Connection Timeout");

        lock (stateLock) {
            if (state == State.Connecting) {
                state = State.Disconnected;
            }
        }
    }

    /// <summary>
    /// Tags the bundle with the command under "EventName" and publishes it. It tries up to three
    /// times, and any failure after that is only logged, never thrown to the caller.
    /// </summary>
    void SendAppEvent(string command, Bundle bundle)
    {
        int eventRetry = 3;
        while (eventRetry > 0)
        {
            try
            {
                bundle.AddItem("EventName", command);
                ApplicationEventManager.Publish(EVENTNAME, bundle);
                return;
            }
            catch (Exception)
            {
                FSLogger.ErrorC("fail : " + command);
                FSLogger.ErrorC("EVENTNAME : " + EVENTNAME);
                eventRetry--;
                continue;
            }
        }
    }
}
}
