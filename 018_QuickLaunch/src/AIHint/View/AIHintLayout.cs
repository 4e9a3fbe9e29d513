/*
 * Shows a horizontal strip of AI hint buttons for the current apps item and reports hint
 * visibility, focus and KPI data. Initialize starts an asynchronous parse through
 * AIHintRepository. Until that parse finishes, parsingDone stays false, so list updates only
 * refresh the bridge and neither raise OnAIHintShowEvent nor log KPI. Each update fetches the hint
 * list for an apps item, caches it in aiHintItemDataMap and copies it into AIHintListBridge, which
 * feeds the list view a single group of items. Focus changes from the list view are forwarded as
 * OnAIHintListEvent and trigger text-to-speech.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

using QuickLaunch.AIHint.View.Model;
using QuickLaunch.System;
using QuickLaunch.Common.System;
using QuickLaunch.Apps.Model;
using QuickLaunch.Data.AIHint;
using QuickLaunch.Data.KPI;
using QuickLaunch.Kpi;
using QuickLaunch.TTS;
using QuickLaunch.Config;

namespace QuickLaunch.AIHint.View
{
    class AIHintLayout : Layout
    {
        public delegate void DelegateOnAIHintListEvent(int index);
        public delegate void DelegateOnAIHintShowEvent(bool show);

        /// <summary>
        /// Both events start with empty handlers, so they can be raised without a null check.
        /// </summary>
        public event DelegateOnAIHintListEvent OnAIHintListEvent = (index) => { };
        public event DelegateOnAIHintShowEvent OnAIHintShowEvent = (show) => { };

        private AIHintListView recommendListView = null;
        private AIHintListBridge recommendBridge = null;

        private AlphaFunction alphaFunction = null;

        /// <summary>
        /// Holds the last hint list fetched for each apps item, and UpdateHighContrast walks every
        /// list cached here.
        /// </summary>
        private Dictionary<AppsItemName, List<AIHintItem>> aiHintItemDataMap = new Dictionary<AppsItemName, List<AIHintItem>>();

        /// <summary>
        /// Holds the apps item most recently requested through UpdateAIHintListView. The parse
        /// completion and the high-contrast refresh redisplay it, so an item requested before
        /// parsing ends is shown once parsing ends.
        /// </summary>
        private AppsItemName lastAppsItem = AppsItemName.ControlUI;
        /// <summary>
        /// Gates show events and KPI logging. It is set only after the whole parse-and-update pass
        /// in ProcessAIHintAsync and is cleared by Initialize and Terminate.
        /// </summary>
        private bool parsingDone = false;

        public AIHintLayout() : base(LayoutTypes.LINEAR_HORIZONTAL)
        {
            UnitSize = new UnitSize(0, 10);

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.Align = Aligns.BEGIN;
            CreateUI();
            CreateAnimationPlayer();

            UpdateLayout();
            // The layout starts fully transparent, and the code here only ever sets Opacity back
            // to 0.
            Opacity = 0.0f;
        }

        public void Initialize()
        {
            parsingDone = false;
            // The repository flag is reset together with the local one, so both report unparsed
            // while the new parse runs.
            AIHintRepository.GetInstance().SetParsingDone(false);

            recommendListView.Initialize();
            // Terminate removes this handler, so Initialize and Terminate must be paired or the
            // handler would be attached twice.
            recommendListView.OnAIHintListFocusChanged += OnAIHintListFocusChanged;
            // This call is fire-and-forget: Initialize returns before parsing finishes, and the
            // rest runs in the continuation.
            ProcessAIHintAsync();
        }

        private async void ProcessAIHintAsync()
        {
            await AIHintRepository.GetInstance().ProcessAIHintJsonAsync();
            AIHintRepository.GetInstance().SetParsingDone(true);

            // This pass refreshes every apps item while parsingDone is still false, so it fills
            // aiHintItemDataMap and the bridge without firing show events or KPI. With three apps
            // items, the bridge briefly holds the third item's hints.
            foreach (var item in QuickLaunchContext.GetInstance().AppsItemList)
            {
                UpdateAIHintList(item.ItemName);
            }
            parsingDone = true;

            // With parsingDone now true, the remembered item is redisplayed, which raises
            // OnAIHintShowEvent and sends EV003 once for the finished parse.
            UpdateAIHintListView(lastAppsItem);
        }

        public void Terminate()
        {
            recommendListView.OnAIHintListFocusChanged -= OnAIHintListFocusChanged;
            recommendListView.Terminate();
            Opacity = 0.0f;
            parsingDone = false;
        }

        public void Destroy()
        {
            alphaFunction.Dispose();
            EraseUtil.DisposeAndErase(ref recommendListView);
        }

        /// <summary>
        /// When launchCase is true, only the cached items are flagged and the visible list is not
        /// refreshed.
        /// </summary>
        public void UpdateHighContrast(bool isHighContrast, bool launchCase = false)
        {
            Log.E($"UpdateHighContrast {isHighContrast}");
            foreach (var item in aiHintItemDataMap)
            {
                foreach (var value in item.Value)
                {
                    value.IsHighContrast = isHighContrast;
                }
            }

            if (!launchCase)
            {
                UpdateAIHintListView(lastAppsItem);
            }
        }

        public int GetHintCount()
        {
            // Group 0 is the only group the bridge reports.
            return recommendBridge.GetItemCount(0);
        }

        public void SetFocus(int index)
        {
            recommendListView.SetFocusTo(0, index);
        }

        private void CreateAnimationPlayer()
        {
            Log.E();
            alphaFunction = new AlphaFunction(new Vector2(0.30f, 0.0f), new Vector2(0.15f, 1.0f));
        }

        private void CreateUI()
        {
            Log.E();
            CreateAIHintListView();
        }

        private void CreateAIHintListView()
        {
            recommendListView = new AIHintListView();
            recommendBridge = new AIHintListBridge();
            recommendListView.SetBridge(recommendBridge);
            Add(recommendListView);
        }

        public void UpdateAIHintListView(AppsItemName appsItem)
        {
            Log.E($"Update AIHint List View : {appsItem}");
            lastAppsItem = appsItem;

            UpdateAIHintList(appsItem);
        }

        /// <summary>
        /// The list is always re-fetched from the repository and overwrites the cache entry, so the
        /// map keeps only the newest list per item.
        /// </summary>
        private void UpdateAIHintList(AppsItemName appsItem)
        {
            var list = AIHintRepository.GetInstance().GetAIHintList(appsItem);
            aiHintItemDataMap[appsItem] = list;

            if (aiHintItemDataMap.TryGetValue(appsItem, out List<AIHintItem> showList))
            {
                // Before parsing finishes, no show event is raised; afterwards, an empty list
                // raises false and a non-empty list raises true.
                if (parsingDone)
                {
                    if (showList.Count > 0)
                    {
                        OnAIHintShowEvent(true);
                    }
                    else
                    {
                        OnAIHintShowEvent(false);
                    }
                }

                // Any running Appear_A motion is stopped before the data is replaced;
                // ShowAnimation plays it again.
                StopAnimation();
                recommendBridge.UpdateData(showList);
                if (parsingDone)
                {
                    // EV003 receives the hint slots, the count and the focused app and is sent
                    // now; EV004 only has its fields set here and is not sent.
                    SetAIHintKPI(showList);
                    KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV003, "rcmd_cnt", showList.Count);
                    KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV003, "focused_app", appsItem.ToString());
                    KPIDataLogger.GetInstance().SendKPIAsync(KPIDataConstants.KPIDataCategory.EV003);
                    KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV004, "focused_app", appsItem.ToString());
                }
            }
        }

        private void OnAIHintListFocusChanged(ListBase.ListEventArgs e)
        {
            Log.E($"{e.param[0]}, {e.param[1]}, {e.param[2]}, {e.param[3]}");

            // param[3] is used as the focused item index. A negative value is still forwarded but
            // produces no speech.
            int index = e.param[3];
            OnAIHintListEvent(index);

            if (index >= 0)
            {
                // When param[0] and param[1] are both negative, the entrance announcement is
                // spoken with the total hint count; otherwise speech plays only when param[2] is
                // 0.
                if (e.param[0] < 0 && e.param[1] < 0)
                {
                    TTSManager.GetInstance().PlayAIHintEntrance(recommendBridge.GetItemCount(0), recommendBridge.GetItemData(index));
                }
                else if (e.param[2] == 0)
                {
                    TTSManager.GetInstance().PlayAIHintFocused(recommendBridge.GetItemData(index));
                }
            }
        }

        /// <summary>
        /// Fills exactly three EV003 hint slots and leaves unused slots empty. The filled slots are
        /// joined with '|' for EV004. For example, two items with KPIData 5 (default) and 7 (not
        /// default) give hint1 "5"/"default", hint2 "7"/"AI" and hint3 ""/"", and after the leading
        /// '|' is cut, hint_list is "5|7" and hint_type_list is "default|AI".
        /// </summary>
        private void SetAIHintKPI(List<AIHintItem> list)
        {
            string kpiHintData = string.Empty;
            string kpiHintType = string.Empty;

            // Clearing first stops display slots left from a longer earlier list from surviving.
            KPIDataLogger.GetInstance().ClearDisplaySIDData();

            for (int i = 0; i < 3; ++i)
            {
                string kpiData = string.Empty;
                string kpiType = string.Empty;

                if (i < list.Count)
                {
                    kpiData = list[i].KPIData.ToString();
                    kpiHintData += "|" + kpiData;

                    kpiType = list[i].IsDefault ? "default" : "AI";
                    kpiHintType += "|" + kpiType;

                    KPIDataLogger.GetInstance().SetDisplaySIDData(i, list[i].Data);
                }

                KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV003, $"hint{(i + 1)}", kpiData);
                KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV003, $"hint{(i + 1)}_type", kpiType);
            }

            // Both strings are empty only for an empty list, and in that case the EV004 hint
            // fields keep their previous values.
            if (kpiHintData.Length > 0 && kpiHintType.Length > 0)
            {
                KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV004, "hint_list", kpiHintData.Substring(1));
                KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV004, "hint_type_list", kpiHintType.Substring(1));
            }
        }

        public void ShowAnimation()
        {
            recommendListView.PlayMotion("Appear_A");
        }

        private void StopAnimation()
        {
            recommendListView.StopMotion("Appear_A");
        }
    }

    /// <summary>
    /// Adapter between the hints and the list view: it reports one group and creates one button
    /// view per hint, over its own list that UpdateData refills.
    /// </summary>
    class AIHintListBridge : Bridge
    {
        private List<AIHintItem> itemList = new List<AIHintItem>();

        public AIHintListBridge()
        {
            InitData();
        }

        public void UpdateData(List<AIHintItem> itemList)
        {
            InitData();

            if (itemList != null)
            {
                // The entries are copied, so adding or removing items in the caller's list later
                // does not change what is shown; a null argument just empties the view.
                this.itemList.AddRange(itemList);
            }

            // Makes the list view rebind all items from the new contents.
            NotifyDataReset(true);
        }

        private void InitData()
        {
            itemList.Clear();
        }

        public string GetItemData(int index)
        {
            // An out-of-range index returns an empty string; for example, index 3 with three
            // items.
            if (itemList == null || index > (itemList.Count - 1) || index < 0)
            {
                return string.Empty;
            }

            return itemList[index].Data;
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            for (int i = 0; i < itemList.Count; ++i)
            {
                itemList[i].IsHighContrast = isHighContrast;
            }
            NotifyDataReset(true);
        }

        override public int GetGroupCount()
        {
            return 1;
        }

        override public int GetItemCount(int groupIndex)
        {
            return itemList.Count;
        }

        /// <summary>
        /// Items are bound by index, and the view's loading state is cleared before the new data is
        /// applied.
        /// </summary>
        override public void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView is QuickLaunch.AIHint.View.Item.AIHintItemView view)
            {
                if (itemList[itemIndex] == null)
                {
                    Log.E($"itemList[{itemIndex}] == null");
                    return;
                }

                Log.E($"{itemList[itemIndex].ToString()}");
                view.HideLoading();
                view.SetItemData(itemList[itemIndex]);
                view.ResetUnFocusedUI();
            }
            else
            {
                Log.E("something wrong");
            }
        }

        override public Component OnCreateItemView(string viewType)
        {
            // viewType is ignored, so every item view gets this same button style.
            return new QuickLaunch.AIHint.View.Item.AIHintItemView("C_ButtonBasicText_01", null, ButtonBase.CapsuleTypes.ONE_SIDE_FILLED);
        }

        override public void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                itemView.Dispose();
            }
        }
    }
}
