// Stand-in for the CoBA service library's logger: "%s1"/"%d2"… in a message take the arguments in turn; written to the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSLogger
    {
        /// <summary>A log that is asked for its debug information.</summary>
        public interface IExceptionLog
        {
            string DebugInfo(ref StreamWriter writer);
        }

        private static string tag = "FSLOG";
        private static readonly List<IExceptionLog> exceptionLogs = new List<IExceptionLog>();

        public static void SetLogTag(string logTag) => tag = logTag;

        public static void RegisterException(IExceptionLog log) { lock (exceptionLogs) exceptionLogs.Add(log); }

        public static void UnregisterException(IExceptionLog log) { lock (exceptionLogs) exceptionLogs.Remove(log); }

        /// <summary>
        /// "%s1".."%s6" take s1..s6 and "%d1".."%d4" take d1..d4 when any d is given; otherwise the
        /// arguments fill the markers in the order the markers appear.
        /// </summary>
        private static string Format(string format, object s1, object s2, object s3, object s4, object s5, object s6, object d1, object d2, object d3, object d4)
        {
            string text = format ?? "";
            object[] s = { s1, s2, s3, s4, s5, s6 };
            object[] d = { d1, d2, d3, d4 };
            bool named = d1 != null || d2 != null || d3 != null || d4 != null;
            var matches = global::System.Text.RegularExpressions.Regex.Matches(text, "%([a-z])([0-9])");
            var seen = new List<string>();
            foreach (global::System.Text.RegularExpressions.Match m in matches)
            {
                if (!seen.Contains(m.Value)) seen.Add(m.Value);
            }
            for (int i = 0; i < seen.Count; i++)
            {
                string marker = seen[i];
                int n = marker[2] - '1';
                object value;
                if (named) value = marker[1] == 'd' ? (n >= 0 && n < d.Length ? d[n] : null) : (n >= 0 && n < s.Length ? s[n] : null);
                else value = i < s.Length ? s[i] : null;
                text = text.Replace(marker, value?.ToString() ?? "(null)");
            }
            return text;
        }

        public static void Debug(string format, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null, object d1 = null, object d2 = null, object d3 = null, object d4 = null) => Log.Write("D", tag, Format(format, s1, s2, s3, s4, s5, s6, d1, d2, d3, d4));
        public static void DebugC(string format, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null, object d1 = null, object d2 = null, object d3 = null, object d4 = null) => Log.Write("D", tag, Format(format, s1, s2, s3, s4, s5, s6, d1, d2, d3, d4));
        public static void Info(string format, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null, object d1 = null, object d2 = null, object d3 = null, object d4 = null) => Log.Write("I", tag, Format(format, s1, s2, s3, s4, s5, s6, d1, d2, d3, d4));
        public static void InfoC(string format, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null, object d1 = null, object d2 = null, object d3 = null, object d4 = null) => Log.Write("I", tag, Format(format, s1, s2, s3, s4, s5, s6, d1, d2, d3, d4));
        public static void Error(string format, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null, object d1 = null, object d2 = null, object d3 = null, object d4 = null) => Log.Write("E", tag, Format(format, s1, s2, s3, s4, s5, s6, d1, d2, d3, d4));
        public static void ErrorC(string format, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null, object d1 = null, object d2 = null, object d3 = null, object d4 = null) => Log.Write("E", tag, Format(format, s1, s2, s3, s4, s5, s6, d1, d2, d3, d4));
        public static void Error(Exception e) => Log.Write("E", tag, e?.ToString());
        public static void Exception(Exception e) => Log.Write("E", tag, e?.ToString());
        public static void CheckTime(string format, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null, object d1 = null, object d2 = null, object d3 = null, object d4 = null) => Log.Write("I", tag, Format(format, s1, s2, s3, s4, s5, s6, d1, d2, d3, d4));
        public static void CheckTimeC(string format, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null, object d1 = null, object d2 = null, object d3 = null, object d4 = null) => Log.Write("I", tag, Format(format, s1, s2, s3, s4, s5, s6, d1, d2, d3, d4));

        public static void Assert(bool condition, string message)
        {
            if (!condition) Log.Write("E", tag, "Assert: " + message);
        }

        public static string GetEnumName<T>(T value) => value?.ToString();

        /// <summary>Now, in ticks (10,000,000 a second).</summary>
        public static long CurrentTime() => DateTime.Now.Ticks;

        public static string LogTime() => DateTime.Now.ToString("HH:mm:ss.fff");
    }
}
