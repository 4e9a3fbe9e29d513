// Stand-in for the CoBA service library's logger: "%s1"/"%d2"… in a message take the arguments in turn; written to the log.
// 9999999, the value of an unused number argument, is left out.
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
        /// "%dN" takes dN and "%sN" takes sN; a marker whose argument was not given takes the
        /// arguments in the order they were given, in the order the markers appear; "{N}" takes the Nth argument.
        /// </summary>
        private const long Unused = 9999999L;

        private static string Format(string format, object d1, object d2, object d3, object d4, object d5, object s1, object s2, object s3, object s4, object s5, object s6)
        {
            string text = format ?? "";
            object[] d = { d1, d2, d3, d4, d5 };
            for (int i = 0; i < d.Length; i++) if (d[i] is long l && l == Unused) d[i] = null;
            object[] s = { s1, s2, s3, s4, s5, s6 };
            var given = new List<object>();
            foreach (object value in d) if (value != null) given.Add(value);
            foreach (object value in s) if (value != null) given.Add(value);
            var seen = new List<string>();
            foreach (global::System.Text.RegularExpressions.Match m in global::System.Text.RegularExpressions.Regex.Matches(text, "%([a-z])([0-9])"))
            {
                if (!seen.Contains(m.Value)) seen.Add(m.Value);
            }
            for (int i = 0; i < seen.Count; i++)
            {
                string marker = seen[i];
                int n = marker[2] - '1';
                object value = marker[1] == 'd' ? (n >= 0 && n < d.Length ? d[n] : null) : (n >= 0 && n < s.Length ? s[n] : null);
                if (value == null && i < given.Count) value = given[i];
                text = text.Replace(marker, value?.ToString() ?? "(null)");
            }
            // A composite format ("{0}") takes the arguments by position (d1…d5, then s1…s6).
            if (seen.Count == 0 && global::System.Text.RegularExpressions.Regex.IsMatch(text, "\\{[0-9]+\\}"))
            {
                try { text = string.Format(text, d[0], d[1], d[2], d[3], d[4], s1, s2, s3, s4, s5, s6); }
                catch (FormatException) { }
            }
            return text;
        }

        public static void Debug(string format = "", object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null) => Log.Write("D", tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, s6));
        public static void DebugC(string format = "", object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null) => Log.Write("D", tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, s6));
        public static void Info(string format = "", object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null) => Log.Write("I", tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, s6));
        public static void InfoC(string format = "", object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null) => Log.Write("I", tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, s6));
        public static void Error(string format = "", object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null) => Log.Write("E", tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, s6));
        public static void ErrorC(string format = "", object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null) => Log.Write("E", tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, s6));
        public static void Error(Exception e, string where) => Log.Write("E", tag, where + ": " + e);
        public static void Error(Exception e) => Log.Write("E", tag, e?.ToString());
        /// <summary>The form with five more values and the caller's name: logged with the first ten.</summary>
        public static void InfoC(string format, object d1, object d2, object d3, object d4, object d5, object s1, object s2, object s3, object s4, object s5, object f1, object f2, object f3, object f4, object f5, string function) => InfoC(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5);
        public static void DebugC(string format, object d1, object d2, object d3, object d4, object d5, object s1, object s2, object s3, object s4, object s5, object f1, object f2, object f3, object f4, object f5, string function) => DebugC(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5);
        public static void Exception(Exception e) => Log.Write("E", tag, e?.ToString());
        public static void CheckTime(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null) => Log.Write("I", tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, s6));
        public static void CheckTimeC(string format, object d1 = null, object d2 = null, object d3 = null, object d4 = null, object d5 = null, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null, object s6 = null) => Log.Write("I", tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, s6));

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
