// Stand-in for the platform's tracing library: a traced value goes to the log.
namespace Tracing_CS
{
    public static class Tracer
    {
        public static void TraceValue(int value, string name)
        {
            Tizen.Log.Write("D", "TRACE", name + "=" + value);
        }
    }
}
