/*
 * Keeps message boxes by integer id plus callback lists for the BPI extension layer; a button
 * press runs one handler and forgets its box.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    class CallbackManager : Singleton<CallbackManager>
    {
        /// <summary>
        /// Pre-incremented in RegisterMsgBox, so the first id is 0 and -1 never names a box.
        /// </summary>
        private int msgBoxID = -1;

        internal BPIBaseExtension.InvokeReplyCallback? InvokeReplyCallback = null;
        internal List<BPIBaseExtension.CommonEventCallback> commonEventCBList = new List<BPIBaseExtension.CommonEventCallback>();
        internal Dictionary<int, MessageBox> msgBoxList = new Dictionary<int, MessageBox>();

        internal int RegisterMsgBox(MessageBox msgBox)
        {
            msgBoxID++;
            msgBoxList.Add(msgBoxID, msgBox);

            return msgBoxID;
        }

        internal void InvokeButtonHandler(int id, int index)
        {
            if (id < 0 || !msgBoxList.ContainsKey(id))
            {
                FSLogger.ErrorC("No registered Msg Box");
                return;
            }

            msgBoxList[id].ListButtons()?[index]?.Handler()?.Invoke();
            // Removal after the handler makes each id single-use: a second call with it takes the
            // 'No registered Msg Box' branch.
            msgBoxList.Remove(id);
            return;
        }

        internal void SetCommonEventCallBack(BPIBaseExtension.CommonEventCallback cb)
        {
            commonEventCBList.Add(cb);
        }

        internal void InvokeCommonEventCallBack(Dictionary<string, string> dic)
        {
            // Run in the order added, each receiving the same dictionary.
            foreach (var entry in commonEventCBList)
            {
                entry(dic);
            }
        }
    }
}
