/*
 * Owns the app's external event receivers and its one sender as a lazily created singleton. Each
 * receiver is handed Income, so a system change flows from the receiver's CallBack to Income and
 * then to the ExternEventIncome event, tagged with the receiver's EventType. InjectEventManually
 * feeds the same event from code. Outgoing values go through BroadCast or SendTo, which look up a
 * sender by type. Proxy bundles four of the receivers for state queries by other modules.
 */
namespace MultiControlApp.ExternEvent
{
    internal delegate void EventIncome(EventType type, int iValue, string sValue);

    /// <summary>
    /// MultiControlApp에서 관찰 하고 알려줄 이벤트를 관리 하는 모듈 
    /// </summary>
    internal class EventNotifier
    {
        private static EventNotifier _instance;
        /// <summary>
        /// Created on first access; the constructor runs once and later reads return that same
        /// instance.
        /// </summary>
        public static EventNotifier Instance {
            get
            {
                if (_instance == null)
                    _instance = new EventNotifier();
                return _instance;
            }
        }

        public event EventIncome ExternEventIncome;

        private readonly ExternEventReceiver multiWindow = null;
        private readonly ExternEventReceiver multiControlStatus = null;
        private readonly ExternEventReceiver hdmiStatus = null;
        private readonly ExternEventReceiver usbStatus = null;
        private readonly ExternEventReceiver orientation = null;
        private readonly ExternEventReceiver powerStateStatus = null;
        private readonly ExternEventReceiver ssoLoginStateChangeEventReceiver = null;
        private readonly ExternEventReceiver screenMirroringEventReceiver = null;

        private readonly ExternEventSender connection = null;
        public EventProxy Proxy { get; private set; } = null;

        private EventNotifier()
        {
            // Subscribing an empty handler first keeps ExternEventIncome non-null, so Income and
            // InjectEventManually can raise it without a null check even before outside code
            // subscribes.
            ExternEventIncome += new EventIncome(EventNotifier_ExternEventIncome);
            multiWindow = new MultiWindowEventReceiver(Income);
            connection = new MCConnectionEventSender();
            hdmiStatus = new HDMIEventReceiver(Income);
            usbStatus = new USBEventReceiver(Income);
            multiControlStatus = new MCStatusChangeEventReceiver(Income);
            ssoLoginStateChangeEventReceiver = new SSOLoginStateChangeEventReceiver(Income);
            orientation = new OrientaionEventReceiver(Income);
            powerStateStatus = new PowerStateChangeEventReceiver(Income);
            screenMirroringEventReceiver = new ScreenMirroringEventReceiver(Income);

            // Only these four receivers are exposed through the proxy; the others are reachable
            // only through the events they raise.
            Proxy = new EventProxy(multiWindow, multiControlStatus, orientation, screenMirroringEventReceiver);
        }

        private void EventNotifier_ExternEventIncome(EventType type, int iValue, string sValue)
        {
        }

        private void Income(EventType type, int value, string text)
        {
            ExternEventIncome(type, value, text);
        }

        // SendEventManually
        public void InjectEventManually(EventType type, int value, string text)
        {
            ExternEventIncome(type, value, text);
        }

        public void Dispose()
        {
            multiWindow?.Dispose();
            connection?.Dispose();
            multiControlStatus?.Dispose();
            hdmiStatus?.Dispose();
            usbStatus?.Dispose();
            ssoLoginStateChangeEventReceiver?.Dispose();
            orientation?.Dispose();
            powerStateStatus?.Dispose();
        }

        /// <summary>
        /// Example: BroadCast(EventType.MCCONNCECTION, 1) reaches MCConnectionEventSender, which
        /// writes 1 to its vconf key.
        /// </summary>
        public void BroadCast(EventType type, object data)
        {
            var sender = GetSender(type);
            if (sender == null)
                return;

            sender.BroadCast(data);
        }

        public void SendTo(EventType type, object data)
        {
            var sender = GetSender(type);
            if (sender == null)
                return;

            sender.SendTo(data);
        }

        /// <summary>
        /// Only MCCONNCECTION maps to a sender; any other type yields null, which makes BroadCast
        /// and SendTo return without doing anything.
        /// </summary>
        private ExternEventSender GetSender(EventType type)
        {
            if (type == EventType.MCCONNCECTION)
            {
                return connection;
            }
            return null;
        }

        public ExternEventReceiver GetReceiver(EventType type)
        {
            MCStatusChangeEventReceiver receiver = (MCStatusChangeEventReceiver)multiControlStatus;
            return receiver;
        }
    }
}
