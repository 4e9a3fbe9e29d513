// Stand-in for the CoBA service library's Singleton base: one instance of T per program, made on first use
// (by its constructor, public or not).
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>Objects registered by their type; Resolve gives the one registered, or null.</summary>
    public static class Singleton
    {
        private static readonly global::System.Collections.Generic.Dictionary<global::System.Type, object> registered = new global::System.Collections.Generic.Dictionary<global::System.Type, object>();

        public static void Register(object instance)
        {
            lock (registered) { registered[instance.GetType()] = instance; }
        }

        public static T Resolve<T>() where T : class
        {
            lock (registered) { return registered.TryGetValue(typeof(T), out object instance) ? (T)instance : null; }
        }
    }

    public class Singleton<T> where T : class
    {
        private static readonly object sync = new object();
        private static T instance;

        public static T GetInstance()
        {
            if (instance == null)
            {
                lock (sync)
                {
                    if (instance == null) instance = (T)global::System.Activator.CreateInstance(typeof(T), true);
                }
            }
            return instance;
        }
    }
}
