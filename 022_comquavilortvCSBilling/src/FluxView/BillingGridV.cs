/*
 * Shows billing items from group 0 of its bridge in a FLUX grid and sizes itself from how many
 * there are. It also remembers which item had focus between focus changes. The key handler records
 * the focused index in focusItemIndex, and OnFocusGained restores focus there, falling back to 0
 * when the index is past the item count. TtsForFirstEnterGridV also reads focusItemIndex to choose
 * the tile to announce. Width and height compare the item count with a column limit that depends
 * on orientation. Computing the width also updates the base ScrollbarGap as a side effect.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class BillingGridV : GridV
    {
        /// <summary>
        /// Index within group 0 of the item that last had focus. It is written by the key handler
        /// and the FocusItemIndex setter, and read when focus returns and when speaking.
        /// </summary>
        private int focusItemIndex = 0;

        private int GetBridgeItemCount()
        {
            // Returns 0 when no bridge is attached.
            return GetBridge()?.GetItemCount(0) ?? 0;
        }

        private int MaxColoum
        {
            get
            {
                return SystemInfoGetter.Instance.IsPortrait
                    ? OSDDefines.PAYMENT_INFO_GRIDV_MAX_COLOUM_PORTRAIT
                    : OSDDefines.PAYMENT_INFO_GRIDV_MAX_COLOUM;
            }
        }

        private bool IsItemCountBiggerThanMaxColoum
        {
            get
            {
                int? itemCount = GetBridge()?.GetItemCount(0);
                int maxCol = MaxColoum;

                // With no bridge the count is null, and the lifted comparison null > maxCol is
                // false, so a missing bridge counts as a single row.
                return itemCount > maxCol;
            }
        }
        private bool IsShowScrollBar
        {
            get
            {
                int? itemCount = GetBridge()?.GetItemCount(0);
                // The scroll bar is needed only beyond two full rows. With a limit of 4 columns, 9
                // items show it and 8 do not.
                int maxItemCount = MaxColoum * 2;

                return itemCount > maxItemCount;
            }
        }

        private string playText = "";
        public string PlayText
        {
            set
            {
                playText = value;
            }
        }

        public int FocusItemIndex
        {
            set
            {
                focusItemIndex = value;
            }
        }

        public void SetScrollBarEnable()
        {
            // The value is computed at call time, so this must be called again whenever the item
            // count changes.
            ScrollBarEnable = IsShowScrollBar;
        }

        public BillingGridV(string preset = "P_GridV_01")
          : base(preset)
        {
            KeyEvent += new EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(GridV_OnKeyEvent);

            MinimumUnitSize = new UnitSize(OSDDefines.PAYMENT_METHOD_GRIDV_MIN_W, OSDDefines.PAYMENT_METHOD_GRIDV_MIN_H);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.MinMaxFixed;
            Name = "BillingGridV";
            Focusable = true;

            Padding = new Extents
            (
                OSDDefines.PAYMENT_INFO_GRIDV_LEFT_PADDING,
                OSDDefines.PAYMENT_INFO_GRIDV_RIGHT_PADDING,
                OSDDefines.PAYMENT_INFO_GRIDV_TOP_PADDING,
                OSDDefines.PAYMENT_INFO_GRIDV_BOTTOM_PADDING
            );
            ColumnGap = OSDDefines.PAYMENT_INFO_GRIDV_COLOUM_GAP;
            RowGap = OSDDefines.PAYMENT_INFO_GRIDV_ROW_GAP;
        }

        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Start();

            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= new EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(GridV_OnKeyEvent);
            }

            base.Dispose(type);
        }

        private bool GridV_OnKeyEvent(object source, KeyEventArgs e)
        {
            BillingLogger.Info("key state: " + e.Key.State + ", key name: " + e.Key.KeyPressedName);
            // Key-down events from this device are consumed here, before any focus tracking, so
            // the grid never handles them.
            if (e.Key.State == Key.StateType.Down && e.Key.DeviceName == "detent_key_device")
            {
                return true;
            }

            int itemCount = GetBridgeItemCount();
            if (itemCount <= 0)
            {
                return false;
            }

            // An index outside 0..itemCount-1 (for example -1 when nothing is focused) keeps the
            // previously stored value.
            GetFocusedItemIndex(out _, out int index);
            focusItemIndex = (index >= 0 && index < itemCount) ? index : focusItemIndex;
            BillingLogger.Info($"Current focusItemIndex: {focusItemIndex}");

            // Returns false so the base grid still handles the key.
            return false;
        }

        public override void OnFocusGained()
        {
            BillingLogger.Info($"FocusItemIndex: {focusItemIndex}");
            // Stored indices past the end restart at the first item. With 3 items and a stored 5,
            // 2 < 5 gives 0. With no items, -1 < 0 also gives 0.
            if (GetBridgeItemCount() - 1 < focusItemIndex)
            {
                BillingLogger.Err($"focusItemIndex({focusItemIndex}) is bigger than GetBridgeItemCount -1 ({GetBridgeItemCount() - 1}. so, reset focusItemIndex to 0");
                focusItemIndex = 0;
            }
            SetFocusTo(0, focusItemIndex);
        }

        int GetScrollBarGap
        {
            get
            {
                // This getter has a side effect: reading it also assigns the chosen gap to the
                // base ScrollbarGap.
                var scrollbarGap = IsShowScrollBar ? OSDDefines.PAYMENT_METHOD_GRIDV_SCROLL_BAR_BILLING_GAP : OSDDefines.PAYMENT_METHOD_GRIDV_SCROLL_BAR_FLUX_DEFAULT_GAP;
                ScrollbarGap = scrollbarGap;

                return scrollbarGap;
            }
        }

        public int GetGridVWidth()
        {
            BillingLogger.Start();
            // At most MaxColoum columns are counted. With a limit of 4, 3 items give 3 columns and
            // 6 items give 4.
            int itemCount = !IsItemCountBiggerThanMaxColoum
                ? (GetBridge()?.GetItemCount(0) ?? 0)
                : MaxColoum;
            
            // The width is items times item width, plus one column gap between each pair, plus
            // both paddings, the scroll bar width (always included) and the current scroll bar
            // gap.
            var width = OSDDefines.PAYMENT_INFO_GRIDV_ITEM_W * itemCount +
                OSDDefines.PAYMENT_INFO_GRIDV_COLOUM_GAP * (itemCount - 1) +
                OSDDefines.PAYMENT_INFO_GRIDV_LEFT_PADDING + OSDDefines.PAYMENT_INFO_GRIDV_RIGHT_PADDING +
                OSDDefines.PAYMENT_INFO_GRIDV_SCROLL_BAR_WIDTH + GetScrollBarGap;

            BillingLogger.Info("GridV width = " + width.ToString());
            return width;
        }

        public int GetGridVHeight()
        {
            BillingLogger.Start();

            // The taller height is used only when the items wrap past one row.
            var height = IsItemCountBiggerThanMaxColoum ? OSDDefines.PAYMENT_METHOD_GRIDV_H : OSDDefines.PAYMENT_METHOD_GRIDV_MIN_H;
            BillingLogger.Info($"GridV height: {height}");

            return height;
        }

        public void TtsForFirstEnterGridV()
        {
            BillingLogger.Start();
            string totalText = "";
            // Nothing is spoken unless PlayText was set. It is cleared after playing, so each
            // value is announced once.
            if (playText != "")
            {
                totalText = TtsUtil.ConcatTtsText(totalText, playText);
                totalText = TtsUtil.ConcatTtsText(totalText, GetBridge()?.GetItemCount(0).ToString());
                totalText = TtsUtil.ConcatTtsText(totalText, CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_ITEMS"));

                // The focused tile's own text is added only if its view is loaded and is one of
                // these two tile types.
                if (GetLoadedItemView(0, focusItemIndex) is PayMethodTile tile)
                {
                    totalText = TtsUtil.ConcatTtsText(totalText, tile.Tile_Tts());
                }
                else if (GetLoadedItemView(0, focusItemIndex) is ManagementTile tile1)
                {
                    totalText = TtsUtil.ConcatTtsText(totalText, tile1.Tile_Tts());
                }

                TtsWrapper.Instance.Play(totalText);

                playText = "";
            }
        }
    }
}
