// Stand-in for the CoBA service library's logger: written to the log under the tag the program sets.
// The "C" forms take a format with %d1..%dN (the long/int arguments in order; 9999999 means unused)
// and %s1..%sN (the string arguments in order).
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSLogger
    {
        private const long Unused = 9999999L;
        private static string tag = "COBA";

        public static void SetLogTag(string logTag) => tag = logTag;

        public static long CurrentTime() => Stopwatch.GetTimestamp() * 1000 / Stopwatch.Frequency;

        public static string GetEnumName(Enum value) => value?.ToString() ?? "";

        private static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0 || format == null) return format ?? "";
            var numbers = new List<string>();
            var strings = new List<string>();
            foreach (object arg in args)
            {
                if (arg is long l) { if (l != Unused) numbers.Add(l.ToString()); }
                else if (arg is int i) numbers.Add(i.ToString());
                else strings.Add(arg?.ToString() ?? "null");
            }
            for (int n = numbers.Count; n >= 1; n--) format = format.Replace("%d" + n, numbers[n - 1]);
            for (int n = strings.Count; n >= 1; n--) format = format.Replace("%s" + n, strings[n - 1]);
            return format;
        }

        public static void DebugC(string format, params object[] args) => Log.Write("D", tag, Format(format, args));
        public static void InfoC(string format, params object[] args) => Log.Write("I", tag, Format(format, args));
        public static void ErrorC(string format, params object[] args) => Log.Write("E", tag, Format(format, args));
        public static void CheckTimeC(string format, params object[] args) => Log.Write("D", tag, Format(format, args));
        public static void CheckTime(string format, params object[] args) => Log.Write("D", tag, Format(format, args));

        public static void Debug(string message) => Log.Write("D", tag, message);
        public static void Info(string message) => Log.Write("I", tag, message);
        public static void Error(string message) => Log.Write("E", tag, message);
        public static void Error(Exception e) => Log.Write("E", tag, e?.ToString());
        public static void Exception(Exception e) => Log.Write("E", tag, e?.ToString());
    }
}
