/*
 * Keeps a rolling window of recently pressed key names and shows the installed version of a fixed
 * package in a toast when the window matches a fixed key sequence. Call Init on the singleton
 * first to log and empty the window. Each AddKey drops the oldest key if the window is already as
 * long as the sequence, appends the new key, then compares the two lists position by position. A
 * match shows the toast and empties the window, so the next match needs the whole sequence pressed
 * again.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace CSServiceProvider.SrcView
{
    class CSSPMagicKey
    {
        private static CSSPMagicKey instance = new CSSPMagicKey();
        private CSSPMagicKey(){}
        public static CSSPMagicKey Instance { get
            {
                return instance;
            }
        }

        /// <summary>
        /// The sequence to match, in press order; its Count also sets the window length that AddKey
        /// keeps.
        /// </summary>
        private List<string> showVersion = new List<string>() { "0", "0", "1", "1", "4" };

        private List<string> pressedKeyList = new List<string>();

        public void Init()
        {
            CSServiceProvider.Common.SPLog.Start();
            ClearKeyList();
        }

        public void AddKey(string key)
        {
            CSServiceProvider.Common.SPLog.Info(key);

            if (null != pressedKeyList)
            {
                // With five keys held, a sixth press removes index 0 first, so the window always
                // holds the latest five presses in order.
                if (pressedKeyList.Count == showVersion.Count)
                {
                    pressedKeyList.RemoveAt(0);
                }
                pressedKeyList.Add(key);
                if (CheckMagicKey())
                {
                    ClearKeyList();
                }                
            }
        }

        private void ClearKeyList()
        {
            if (null != pressedKeyList)
            {
                pressedKeyList.Clear();
            }
        }
        /// <summary>
        /// Returns false on any length difference, so nothing matches until the window is full.
        /// Otherwise it compares index by index, logs each pair at error level, and stops at the
        /// first mismatch.
        /// </summary>
        private bool MatchedKey(List<string> source, List<string> dest)
        {
            if (source.Count != dest.Count)
            {
                return false;
            }

            for (int i = 0;i < source.Count;i++)
            {
                CSServiceProvider.Common.SPLog.Err($"dest[{i}]={dest[i]},source[{i}] = {source[i]}");
                if (dest[i] != source[i])
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckMagicKey()
        {
            CSServiceProvider.Common.SPLog.Start();

            if (MatchedKey(showVersion,pressedKeyList))
            {
                DisplayVerionInfo();
                return true;
            }
            return false;
        }

        private void DisplayVerionInfo()
        {
            CSServiceProvider.Common.SPLog.Start();
            // The ?. leaves strVer null when no package object comes back, and string
            // concatenation then puts nothing after the colon.
            String strVer = PackageManager.GetPackage("com.quavilor.tv.CSSP")?.Version;
            string strMsg = "com.quavilor.tv.CSSP:" + strVer + "\n";
            CSSPToast.Instance.ShowView(strMsg);
        }
    }
}
