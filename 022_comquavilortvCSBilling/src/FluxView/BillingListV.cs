/*
 * Provides a vertical FLUX list that remembers a focus index, blocks the Down key on the last item
 * and builds a spoken announcement when the list is first entered. focusItemIndex is refreshed
 * from the framework on every key event and on focus queries, and is reused by OnFocusGained and
 * TtsForFirstEnterListV. PlayText and GuideText are write-only inputs that only the announcement
 * method reads. Item counts always come from group 0 of the attached bridge.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;
namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class BillingListV : ListV
    {
        public string PlayText
        {
            set
            {
                this.playText = value;
            }
        }

        public string GuideText
        {
            set
            {
                this.guideText = value;
            }
        }

        /// <summary>
        /// playText is used once and then cleared, while ttsText holds the text built for the last
        /// announcement.
        /// </summary>
        private string playText = "";
        private string guideText = "";
        private string ttsText = "";
        private int focusItemIndex;

        public int FocusItemIndex
        {
            set => focusItemIndex = value;
        }
        public BillingListV()
            : base("P_ListV_01")
        {
            KeyEvent += ListV_OnKeyEvent;
            // A 1x1 minimum unit lets the bridge's item sizes decide the layout.
            MinimumUnitSize = new UnitSize(1, 1);
        }

        public int GetFocusedItemIndex()
        {
            BillingLogger.Info();
            GetFocusedItemIndex(out _, out int itemIndex);
            BillingLogger.Info($"itemIndex : {itemIndex}, pre focusItemIndex : {focusItemIndex}");
            // Keeps the previous index when the framework reports one out of range: with 5 items,
            // -1 or 5 keep the old value, while 2 replaces it.
            this.focusItemIndex = (itemIndex < 0) || (itemIndex >= (GetBridge()?.GetItemCount(0) ?? 0)) ? focusItemIndex : itemIndex;
            BillingLogger.Info($"cur focusItemIndex : {focusItemIndex}");
            return focusItemIndex;
        }

        public Component GetLoadedItemView(int itemIndex)
        {
            return GetLoadedItemView(0, itemIndex);
        }
        public Component GetFocusedItemComponent()
        {
            // Uses the refreshed focus index, so the component matches what GetFocusedItemIndex
            // just stored.
            return GetLoadedItemView(0, GetFocusedItemIndex());
        }
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info();
            if (Disposed)
            {
                return;
            }
            // Only explicit disposal unsubscribes and resets state, and the base class is disposed
            // in either case.
            if(type == DisposeTypes.Explicit)
            {
                // Called by User
                // Release your own managed resources here.
                KeyEvent -= ListV_OnKeyEvent;
                this.focusItemIndex = 0;
                this.playText = "";
                this.guideText = "";
                this.ttsText = "";
            }
            base.Dispose(type);
        }
        private bool IsLastItem()
        {
            // With no bridge, the right side is null and the comparison is false, so the list is
            // never treated as at its last item.
            return focusItemIndex == (GetBridge()?.GetItemCount(0) - 1);
        }
        /// <summary>
        /// Consumes Down on the last item so focus cannot leave the list downward. Every other key
        /// returns false for normal handling, and an empty list returns false before the focus
        /// index is refreshed.
        /// </summary>
        private bool ListV_OnKeyEvent(object source, KeyEventArgs e)
        {
            BillingLogger.Info($"KeyPressedName: {e.Key.KeyPressedName}, KeyState: {e.Key.State}");
            if ((GetBridge()?.GetItemCount(0) ?? 0) <= 0)
            {
                return false;
            }
            GetFocusedItemIndex();

            if(e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Down" && IsLastItem())
            {
                return true;
            }
            return false;
        }

        public override void OnFocusGained()
        {
            BillingLogger.Info(" ");
            // A saved index that is now out of range falls back to the first item. With no bridge,
            // only a negative index triggers the fallback.
            if (focusItemIndex <0 || focusItemIndex >= GetBridge()?.GetItemCount(0))
            {
                focusItemIndex = 0;
            }
            SetFocusTo(0, focusItemIndex);
        }

        /// <summary>
        /// Builds the text in this order: play text once (otherwise the earlier text is dropped),
        /// guide text, item count, the localized items word, then the focused tile's own text. When
        /// the focused tile is one of the three checked kinds and its last focus was on its button
        /// layout, nothing is played. Any other tile kind is announced without tile text.
        /// </summary>
        public void TtsForFirstEnterListV()
        {
            BillingLogger.Info("playText= " + playText + ", ttsText=" + ttsText);
            if (playText != "")
            {
                ttsText = TtsUtil.ConcatTtsText(ttsText, playText);
                playText = "";
            }
            else
            {
                ttsText = ""; //clear previous TTS item count if same popup open
            }
            if (guideText != "")
            {
                ttsText = TtsUtil.ConcatTtsText(ttsText, guideText);
            }
            ttsText = TtsUtil.ConcatTtsText(ttsText, GetBridge()?.GetItemCount(0).ToString());
            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_ITEMS"));
            if (GetLoadedItemView(0, focusItemIndex) is PromotionCodesTile promoCodesTile)
            {
                BillingLogger.Info($"IsLastFocusOnButtonLayout:{promoCodesTile.IsLastFocusOnButtonLayout}");
                if(promoCodesTile.IsLastFocusOnButtonLayout)
                {
                    return;
                }
                ttsText = TtsUtil.ConcatTtsText(ttsText, promoCodesTile.Tile_Tts());
            }
            else if (GetLoadedItemView(0, focusItemIndex) is CardManagementListTile CMLTile)
            {
                BillingLogger.Info($"IsLastFocusOnButtonLayout:{CMLTile.IsLastFocusOnButtonLayout}");
                if (CMLTile.IsLastFocusOnButtonLayout)
                {
                    return;
                }
                ttsText = TtsUtil.ConcatTtsText(ttsText, CMLTile.Tile_Tts());
            }
            else if(GetLoadedItemView(0, focusItemIndex) is HistoryListTile HLTile)
            {
                BillingLogger.Info($"IsLastFocusOnButtonLayout:{HLTile.IsLastFocusOnButtonLayout}");
                if (HLTile.IsLastFocusOnButtonLayout) 
                {
                    return;
                }
                ttsText = TtsUtil.ConcatTtsText(ttsText, HLTile.Tile_Tts());
            }
            TtsWrapper.Instance.Play(ttsText, false);
        }
    }
}
