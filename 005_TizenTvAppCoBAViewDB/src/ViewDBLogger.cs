/*
 * Keeps the latest 200 timestamped messages in memory as a ring buffer and renders them oldest
 * first. It stays registered with FSLogger as an exception log until disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal class ViewDBLogger : Singleton<ViewDBLogger>, FSLogger.IExceptionLog, IDisposable
    {
        private const int MAX_LOG = 200;
        /// <summary>
        /// Next write slot; before the buffer fills it equals logs.Count, so writes append.
        /// </summary>
        private int current = 0;
        private List<string> logs = new List<string>();

        public ViewDBLogger()
        {
            FSLogger.RegisterException(this);
        }

        public void Dispose()
        {
            FSLogger.UnregisterException(this);
        }

        public string DebugInfo(ref StreamWriter writer)
        {
            string debugInfo = "########## ViewDBLogger ##########\n";
            if (logs.Count == 0)
            {
                return debugInfo;
            }
            // Once the buffer is full, current points at the oldest entry, so the walk starts
            // there, wraps at MAX_LOG and ends just before it.
            int start = logs.Count == MAX_LOG ? current : 0;
            int end = logs.Count == MAX_LOG ? MAX_LOG : logs.Count;

            int i = start;
            while (true)
            {
                debugInfo += logs[i] + "\n";
                i++;
                if (i == end) i %= end;
                if (i == start) break;
            }
            return debugInfo;
        }

        internal void Put(string data)
        {
            data = $"{FSLogger.LogTime()}||{data}";
            if (logs.Count == MAX_LOG)
            {
                // When full, the entry at current is replaced: after 200 writes current is 0, so
                // the 201st overwrites slot 0 and current becomes 1.
                logs.RemoveAt(current);
            }
            logs.Insert(current++, data);
            if (current == MAX_LOG)
            {
                current %= MAX_LOG;
            }
        }

        private void Print()
        {
            if (logs.Count == 0)
            {
                return;
            }
            // Same oldest-first walk as DebugInfo, but each entry goes to the error log with its
            // slot index.
            int start = logs.Count == MAX_LOG ? current : 0;
            int end = logs.Count == MAX_LOG ? MAX_LOG : logs.Count;

            int i = start;
            while (true)
            {
                FSLogger.Error($"[{i}] {logs[i]}");
                i++;
                if (i == end) i %= end;
                if (i == start) break;
            }
        }
    }
}
