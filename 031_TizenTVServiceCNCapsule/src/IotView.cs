/*
 * The IoT variant of the horizontal list: it fills the rows with one IOTModel per presenter item,
 * numbered from 1, and lets voice pick an item or turn pages. The constructor subscribes to two
 * voice events and a vconf key watcher, reports that the view is shown, and sets
 * bIsIoTViewExisted. Dispose reverses each of these before the base teardown. When the voice app
 * status turns to RECORING, the item numbers and titles go to the voice client as JSON and the
 * result index is shown; any other status hides it. A spoken number selects the item carrying that
 * 1-based number.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TextResources;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    internal class IotView : HorizontalListView
    {
        /// <summary>
        /// Compared by numeric value (HIDE 0 through STANDBY 3) with the integer stored under the
        /// vconf key, so reordering the members changes which status matches.
        /// </summary>
        public enum SIVoiceStatus
        {
            HIDE,
            RECORING,
            PROCESSING,
            STANDBY
        }
        public IotView(Tizen.TV.FLUX.Component.Layout parentView) : base(parentView, CommonDefine.ListType.IOT)
        {
            Logger.Log("");
            EventMediator.ListenEvent(Events.IOT_VOICE_SELECTION, VoiceSelection);
            EventMediator.ListenEvent(Events.IOT_VOICE_NAVIGATION, VoiceNavigation);
            // Runs after the base constructor has filled items and created an empty dataList[0].
            SetListData();
            Logger.I("start");
            Vconf.NotifyKeyChanged("db/voice-app/voice_app_status", OnUpDateVoiceAppState, IntPtr.Zero);
            Logger.I("end");
            MessagePortManager.Instance.SendMsgToVCClientForIoT("IOT Device show Finished");
            DataManager.Instance.bIsIoTViewExisted = true;
        }

        protected override void SetListData()
        {
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i] as Dictionary<string, string>;
                // Numbers start at 1 to match the number spoken in VoiceSelection, which subtracts
                // 1, and the "id" sent in the JSON. A missing "text", "text1" or "icon" key
                // throws.
                dataList[0].Add(new IOTModel(item["text"], item["text1"], item["icon"], i + 1));
            }
            base.SetListData();
        }

        private void OnUpDateVoiceAppState(IntPtr node, IntPtr userData)
        {
            Logger.Log($"change vconf start.");
            // Copies the native key node into a managed struct so its intValue can be read.
            VconfKeyNode pNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref pNode);
            Logger.Log("changed name : " + name);
            Logger.Log(pNode.intValue.ToString());
            if (pNode.intValue == (int)SIVoiceStatus.RECORING)
            {
                var tabData = new JsonData();
                // Two items titled A and B produce
                // {"tabData":[{"id":1,"title":"A"},{"id":2,"title":"B"}]}.
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i] as Dictionary<string, string>;
                    var data = new JsonData();
                    data["id"] = i + 1;
                    data["title"] = item["text"];
                    tabData.Add(data);
                }
                var sendData = new JsonData();
                sendData["tabData"] = tabData;

                MessageConnectionStub.Instance.SendVoiceClickDataMessageToVC("CNIoT_Data", sendData.ToJson());
                // Recording restarts the timer so the view stays up while the user speaks.
                ResetTime();
                EventMediator.TriggerEvent(Events.IOT_SHOW_RESULT_INDEX, true);
            }
            else
            {
                EventMediator.TriggerEvent(Events.IOT_SHOW_RESULT_INDEX, false);
            }
            Logger.Log($"change vconf end.");
        }

        public override void Dispose()
        {
            Logger.Log("");
            MessagePortManager.Instance.SendMsgToVCClientForIoT("IOT Device show disposed");
            DataManager.Instance.bIsIoTViewExisted = false;
            EventMediator.UnListenEvent(Events.IOT_VOICE_SELECTION, VoiceSelection);
            EventMediator.UnListenEvent(Events.IOT_VOICE_NAVIGATION, VoiceNavigation);
            // Undoes the watcher registered in the constructor, just as the two UnListenEvent
            // calls above undo the two subscriptions.
            Vconf.IgnoreKeyChanged("db/voice-app/voice_app_status", OnUpDateVoiceAppState);
            base.Dispose();
        }

        public void VoiceSelection(object o)
        {
            Logger.Log("-----start");
            if (o == null)
            {
                return;
            }
            // The flag is set as soon as a payload arrives, even when the number later turns out
            // to be out of range.
            DataManager.Instance.bVIFOff = true;

            string action = o as string;
            Logger.Log("action : " + action);
            int targetItemIndex = -1;
            // A spoken "3" becomes index 2. A payload that is not a string, or not numeric text,
            // makes int.Parse throw, and nothing here catches it.
            targetItemIndex = int.Parse(action, TextResources.TextResources.Resources.Culture) - 1;

            // With 4 items, "5" gives index 4 >= 4, so a toast is shown for 3000 ms and nothing is
            // selected.
            if (targetItemIndex < 0 || listView.GetBridge() == null || targetItemIndex >= listView.GetBridge()?.GetItemCount(0))
            {
                Logger.E("----- error !!! targetItemIndex < 0 || targetItemIndex >= resultsList[curListIndex].GetBridge().GetItemCount(0) !!! return !!!");
                ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_CHI_HOME_CDSEP_NUM_NOT_SELECTION_RANGE, CommonDefine.toastPopupType.IOT, 3000);
                return;
            }
            // Same lookup and exit sequence as a click, but indexed by the spoken number rather
            // than the focused row.
            var targetItem =
                HorizontalListViewPresenter.Instance.ListItems[targetItemIndex] as Dictionary<string, string>;
            MessagePortManager.Instance.SendItemSelectedCmd(HorizontalListViewPresenter.Instance.actionId, HorizontalListViewPresenter.Instance.domain, targetItem["index"]);
            skipEndTTSEvent = true;
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            Logger.Log("-----end");

        }

        public void VoiceNavigation(object o)
        {
            Logger.Log("-----start");
            if (o == null)
            {
                return;
            }
            DataManager.Instance.bVIFOff = true;
            var action = o as string;

            Logger.Log("action : " + action);
            // Only the two paging commands act; any other text falls through to the end log.
            switch (action)
            {
                case "PreviousPageCommand":
                    MovePreviousPage();
                    return;
                case "NextPageCommand":
                    MoveNextPage();
                    return;
                default:
                    break;
            }

            Logger.Log("-----end");
        }
    }
}
