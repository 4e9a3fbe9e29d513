// Stand-in for the CoBA service library's Singleton base: one instance of T per program, made on first use
// (by its constructor, public or not).
namespace Tizen.TV.Service.CoBA.Common
{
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
