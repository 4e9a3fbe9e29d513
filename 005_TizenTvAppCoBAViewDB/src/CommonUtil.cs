/*
 * Static helpers shared across the view DB code. They cover a marker file under the shared trusted
 * DB path that signals the DB is ready, and conversion between lists of ints and underscore-joined
 * strings, with a prefix test built on that conversion. They also provide two device performance
 * flags computed on first read and a check that the caller runs on a recorded main thread. The
 * marker and flag members keep their state in static fields, so every caller sees the same values.
 * SetMainThread has to run before CheckMainThread can return true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Tizen.TV.Service.CoBA.Common;
using System.Threading;
using System.Globalization;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal class CommonUtil
    {
        /// <summary>
        /// Marker path. IsDBReadyFileExists reports whether this file is present on disk, not any
        /// in-memory value.
        /// </summary>
        private static string dbReadyPath = DB.PATH_SHARED_TRUSTED + "/db_ready";
        private static bool? isDBReadyFileExists = null;
        private static bool? low_perf_model = null;
        private static bool? mid_perf_model = null;

        /// <summary>
        /// DB ready 파일이 존재하는가?
        /// </summary>
        public static bool IsDBReadyFileExists
        {
            // Each read calls File.Exists again and overwrites the cached field, so a value stored
            // through the setter only lasts until the next read.
            get
            {
                isDBReadyFileExists = File.Exists(dbReadyPath);
                return (bool)isDBReadyFileExists;
            }
            set
            {
                isDBReadyFileExists = value;
            }
        }

        /// <summary>
        /// DB ready 파일을 생성한다
        /// </summary>
        public static void CreateDBReadyFile()
        {
            try
            {
                // Returns early when the marker already exists, so repeated calls create it once;
                // any I/O exception is logged and swallowed.
                if (IsDBReadyFileExists)
                {
                    FSLogger.InfoC("DB Ready File already exists !");
                    return;
                }
                // File.Create returns an open stream; disposing it right away releases the handle
                // and leaves an empty file.
                File.Create(dbReadyPath).Dispose();
                IsDBReadyFileExists = true;
                FSLogger.InfoC("%s1 is created", dbReadyPath);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// DB ready 파일을 삭제한다.
        /// </summary>
        public static void DeleteDBReadyFile()
        {
            try
            {
                // A missing marker just logs and returns, and a failed delete is logged and
                // swallowed, so callers get no error signal.
                if (!IsDBReadyFileExists)
                {
                    FSLogger.InfoC("DB Ready File doesn't exists !");
                    return;
                }
                File.Delete(dbReadyPath);
                IsDBReadyFileExists = false;
                FSLogger.InfoC("%s1 is deleted", dbReadyPath);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// String 형의 childList 값을 List 형으로 변경해준다.
        /// 각 원소들은 "_" 기호로 구분된다.
        /// ex) "0_0_0_1" ----> [0, 0, 0, 1]
        /// </summary>
        /// <param name="childListStr">childList 데이터</param>
        public static List<int> StringToList(string childListStr)
        {
            try
            {
                // Null or empty input yields an empty list rather than a list with one entry.
                if(string.IsNullOrEmpty(childListStr))
                {
                    return new List<int>();
                }
                // Any part that fails to parse aborts the whole conversion: "1_x_3" logs the input
                // and returns an empty list, not [1, 3].
                return childListStr.Split("_").ToList().ConvertAll(x => int.Parse(x, NumberStyles.Any, CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Fail to transfer : [%s1]", childListStr);
                FSLogger.Exception(e);
            }
            return new List<int>();
        }

        /// <summary>
        /// Inverse of StringToList: [1, -1, 2] becomes "1_2" by default, or "1_-1_2" when
        /// ignoreMinusOne is false; null or empty input gives an empty string.
        /// </summary>
        public static string ListToString(List<int> ints, bool ignoreMinusOne = true)
        {
            if (ints == null || ints.Count == 0)
            {
                return string.Empty;
            }
            else
            {
                List<int> intsTmp = new List<int>();
                for (int i = 0; i < ints.Count; i++)
                {
                    if (ints[i] != -1 || !ignoreMinusOne)
                    {
                        intsTmp.Add(ints[i]);
                    }
                }

                return string.Join("_", intsTmp);
            }
        }

        /// <summary>
        /// Prefix test: [0, 2, 5] starts with [0, 2] but not with [0, 3]. An empty listB always
        /// matches, while a null list, or a listB longer than listA, never does.
        /// </summary>
        public static bool IsListAStartWithListB(List<int> listA, List<int> listB)
        {
            if (listA == null || listB == null)
            {
                return false;
            }
            else if(listB.Count > listA.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < listB.Count; i++)
                {
                    if (listA[i] != listB[i])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// StringToList never returns null, so an empty, null or unparsable strListB becomes an
        /// empty list and matches any strListA.
        /// </summary>
        public static bool IsStrListAStartWithStrListB(string strListA, string strListB)
        {
            List<int> listA = StringToList(strListA);
            List<int> listB = StringToList(strListB);

            return CommonUtil.IsListAStartWithListB(listA, listB);
        }

        /// <summary>
        /// Read from the system property once and cached for the process; each read still logs the
        /// value.
        /// </summary>
        public static bool LOW_PERF_MODEL
        {
            get
            {
                if (low_perf_model == null)
                {
                    low_perf_model = FSSystemProperty.IsLightHome;
                }
                FSLogger.InfoC("low perf model : %s1", low_perf_model == true ? "T" : "F");
                return (bool)low_perf_model;
            }
        }

        public static bool MID_PERF_MODEL
        {
            get
            {
                // Computed once: true for the three listed chipsets, otherwise whatever
                // IsTizenLite reports. The chipset is logged at error level only on that first
                // read.
                if (mid_perf_model == null)
                {
                    string chipset = FSSystemProperty.Chipset;
                    FSLogger.ErrorC("chipset : %s1", chipset);
                    if (chipset == "KANTSU2E" || chipset == "OSCARS" || chipset == "X22UD")
                    {
                        mid_perf_model = true;
                    }
                    else
                    {
                        if (FSSystemProperty.IsTizenLite)
                        {
                            mid_perf_model = true;
                        }
                        else
                        {
                            mid_perf_model = false;
                        }
                    }
                }

                FSLogger.InfoC("middle perf model : %s1", mid_perf_model == true ? "T" : "F");
                return (bool)mid_perf_model;
            }
        }

        /// <summary>
        /// Stays 0 until SetMainThread runs.
        /// </summary>
        private static int mainThreadID;
        internal static void SetMainThread(int mainThread)
        {
            mainThreadID = mainThread;
        }

        /// <summary>
        /// Compares the current managed thread ID with the stored one. On a mismatch with
        /// throwException true, it logs both IDs and hands a new exception to the logger without
        /// throwing it; in every mismatch case it returns false.
        /// </summary>
        internal static bool CheckMainThread(bool throwException = true)
        {
            int threadID = Thread.CurrentThread.ManagedThreadId;

            if(mainThreadID != threadID)
            {
                if(throwException)
                {
                    FSLogger.ErrorC("ThreadID (%d1) / MainThreadID (%d2)", threadID, mainThreadID);
                    FSLogger.Exception(new Exception("BPI should be called by main thread"));
                }
                return false;
            }

            return true;
        }
    }
}
