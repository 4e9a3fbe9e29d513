// Stand-in for the platform's application event publisher: a published event is logged and handed
// to the receivers of its name on the main loop.
namespace Tizen.Applications.EventManager
{
    public static class ApplicationEventManager
    {
        public static void Publish(string eventName, Bundle eventData)
        {
            Log.Write("I", "EVENT", "publish " + eventName + " {" + eventData + "}");
            foreach (var receiver in EventReceiver.For(eventName))
            {
                MainLoop.Post(() => receiver.Raise(eventData));
            }
        }
    }
}
