// Stand-in for the platform's event publisher: delivers the event to this program's receivers.
namespace Tizen.Applications.EventManager
{
    public static class CustomEventPublisher
    {
        public static void Publish(string eventName, Bundle eventData)
        {
            Log.Write("I", "EVENT", "publish " + eventName);
            EventReceiver.Deliver(eventName, eventData);
        }
    }
}
