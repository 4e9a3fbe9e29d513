/*
 * Wraps a dropdown button that lists either coupons or payment cards, and tracks which entry is
 * picked. Prepare/Update methods fill the list and the shared datas field; the button's Execute
 * handler or the Return key opens the list, and a list click hides it and maps the clicked entry
 * to a selection. In coupon mode, entry 0 is a fixed text entry and coupons follow, so coupon
 * indexes are list indexes minus one. In card mode, list indexes match the card list directly.
 * Focus changes and list opening are spoken through text-to-speech, and hiding the list is
 * reported through separate events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;

/*▲BillingDropdown▲*/
namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingDropdown : ButtonDropDown
    {

        /// <summary>
        /// Coupon index that callers treat as already applied; -1 matches the fixed first entry. It
        /// is only set from outside, through PreSelectedIndex.
        /// </summary>
        private int preSelectedIndex = -1; //Initial value -1
        /// <summary>
        /// Coupon index of the current pick, one less than its list index; -1 means the fixed first
        /// entry or no coupon.
        /// </summary>
        private int realListIndex = -1; //Initial value -1

        /// <summary>
        /// Index into the shown list, so it counts the fixed first entry in coupon mode;
        /// ListOptionShow skips selection and speech when it is negative.
        /// </summary>
        private int selectedListItemIndex; //Initial value 0
        /// <summary>
        /// When non-empty, spoken on focus instead of the button Text.
        /// </summary>
        private string playText = "";
        /// <summary>
        /// Mirrors the items handed to the list, so SelectedListItemIndex and TtsPrepareText can
        /// read an item's text by index; null until a Prepare/Update call fills it.
        /// </summary>
        private List<ListOption.ItemData> datas;
        private ListOption listOption;
        /// <summary>
        /// Chooses card mode (true) or coupon mode (false) for clicks and for
        /// SelectedListItemIndex.
        /// </summary>
        private bool isChangeCardList = false;
        /// <summary>
        /// Set just before this class hides the list itself, so the next Self visibility change is
        /// not reported as an outside hide.
        /// </summary>
        private bool isBlockMouseClickListOptionHideEvent = false;
        public event EventHandler<ListBase.ItemClickEventArgs> ItemClickEvent;
        public event EventHandler ListOptionHideEvent;
        public event EventHandler ClickedEvent;
        public event EventHandler<View.VisibilityChangedEventArgs> MouseClickListOptionHideEvent;
        /// <summary>
        /// True when the picked coupon differs from the applied one, e.g. preSelectedIndex 0 and
        /// realListIndex 2.
        /// </summary>
        public bool IsCouponIndexChanged { get { return preSelectedIndex != realListIndex; } }
        public string PlayText { set { playText = value; } }
        public bool IsChangeCardList { set { isChangeCardList = value; } }

        public bool IsListOptionShow()
        {
            return listOption.Visibility;
        }

        /// <summary>
        /// Sets up a right-pointing indicator and a wrap-type list whose item height and visible
        /// item count come from OSDDefines, then hooks the button and list events. The list view
        /// may be null, so its handlers and markup are only set when it exists; markup is enabled
        /// on the list and on the button label so item and button text can carry markup.
        /// </summary>
        public BillingDropdown(string style = "C_ButtonDropdown_01")
            : base(style)
        {
            BillingLogger.Info(" ");
            FocusGained += OnFocusGained;
            Focusable = true;
            IndicatorDirection = IndicatorDirectionType.Right;
            ListOptionType = ListOptionTypes.Wrap;
            ListOptionItemHeight = OSDDefines.PURCHASE_DROPDOWN_LIST_ITEM_H;
            ListOptionMaxWrapItemNum = OSDDefines.PURCHASE_DROPDOWN_LIST_ITEM_COUNT;
            ListOptionItemClickEvent += OnListOptionItemClickEvent;
            Execute += OnButtonDropDownExecute;

            listOption = GetListOption() as ListOption;
            if (listOption != null)
            {
                listOption.KeyEvent += OnListOptionKeyEvent;
                listOption.ListEvent += OnListEvent;
                listOption.VisibilityChanged += OnListOptionVisibilityChanged;
                listOption.TextMarkupEnabled = true;

            }
            TextBox btnLabel = GetElement("Label") as TextBox;

            if (btnLabel != null)
            {
                btnLabel.EnableMarkup = true;
            }


        }

        /// <summary>
        /// Only FocusChange events are spoken, and only when the focus index is non-negative. The
        /// focused tile's text is read, "checked" is added if it is the current selection, and the
        /// button role text is appended.
        /// </summary>
        private void OnListEvent(object source, ListBase.ListEventArgs e)
        {
            BillingLogger.Info($"e.EventType: {e.EventType}");
            string listEventText = "";
            if (e.EventType == ListBase.ListEventType.FocusChange)
            {
                BillingLogger.Info("FocusIndex = " + e.param[(int)ListBase.ListEventParam.FocusIndex] + ", selectedListItemIndex = " + selectedListItemIndex);
                if (e.param[(int)ListBase.ListEventParam.FocusIndex] > -1)
                {
                    // The event data is an object array, and the tile view sits at the slot named
                    // by ViewIndex.
                    TextTileSingleLine tileSingle = ((object[])e.data)[(int)ListBase.ListEventParam.ViewIndex] as TextTileSingleLine;
                    if (tileSingle != null)
                    {
                        listEventText = TtsUtil.ConcatTtsText(listEventText, tileSingle.MainText);
                    }
                    if (e.param[(int)ListBase.ListEventParam.FocusIndex] == selectedListItemIndex)
                    {
                        listEventText = TtsUtil.ConcatTtsText(listEventText, CommonReosurce.GetTextResource("COM_TV_SID_CHECKED"));
                    }
                    listEventText = listEventText + CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_BTN");
                    TtsWrapper.Instance.Play(listEventText);
                }
            }
        }

        /// <summary>
        /// Returning true consumes the key. Back hides the list and restores focus to the button;
        /// Return is consumed without further action, so item picks arrive through the list's click
        /// event.
        /// </summary>
        private bool OnListOptionKeyEvent(object sender, View.KeyEventArgs e)
        {
            BillingLogger.Info($"e.Key.State= {e.Key.State}, e.Key.KeyPressedName= {e.Key.KeyPressedName}");

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    HideList();
                    return true;
                }
                if (e.Key.KeyPressedName == "Return")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The block flag must be set before HideListOption so the visibility handler swallows the
        /// change this hide causes; focus then returns to the button and ListOptionHideEvent fires.
        /// </summary>
        private void HideList()
        {
            BillingLogger.Start();
            isBlockMouseClickListOptionHideEvent = true;
            HideListOption();
            FocusManager.Instance.SetCurrentFocusView(this);
            ListOptionHideEvent?.Invoke(this, null);

        }

        /// <summary>
        /// The list is hidden first in both modes. In card mode the original click args go straight
        /// to listeners; in coupon mode the pick is stored and ItemClickEvent fires only when it
        /// differs from the applied coupon.
        /// </summary>
        private void OnListOptionItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            BillingLogger.Info("e.ItemIndex = " + e.ItemIndex);
            HideList();

            if (isChangeCardList)
            {
                ItemClickEvent?.Invoke(this, e);
                return;
            }
            /*▼Selected Index Process▼*/
            selectedListItemIndex = e.ItemIndex;
            // Drops the fixed first entry: clicking list item 3 gives coupon index 2, and clicking
            // item 0 gives -1.
            realListIndex = e.ItemIndex - 1;
            TextTileSingleLine tileSingle = e.ItemView as TextTileSingleLine;

            /// Update Button Text ///
            if (tileSingle != null)
            {
                Text = tileSingle.MainText;
            }
            BillingLogger.Info("ItemSelect -- preSelectedIndex = " + preSelectedIndex
                + ", realListIndex = " + realListIndex);

            /*▼Judgment for Update▼*/
            if (preSelectedIndex == realListIndex) //No Update (Do Nothing)
            {
                return;
            }
            else // Do Update
            {
                // Coupon mode sends fresh, empty args, so listeners read the pick from this
                // control's properties, not from the args.
                ItemClickEvent?.Invoke(this, new ListBase.ItemClickEventArgs());
            }
        }

        public int PreSelectedIndex
        {
            get
            {
                return preSelectedIndex;
            }
            set
            {
                preSelectedIndex = value;
                BillingLogger.Info("Set Value --preSelectedIndex = " + preSelectedIndex);
            }
        }
        public int RealListIndex
        {
            get
            {
                return realListIndex;
            }
            set
            {
                realListIndex = value;
                BillingLogger.Info("Set Value --realListIndex = " + realListIndex);
            }
        }
        /// <summary>
        /// In card mode the setter marks the entry in the list. In coupon mode it copies that
        /// entry's text to the button, so datas must already hold an entry at that index.
        /// </summary>
        public int SelectedListItemIndex
        {
            get
            {
                return selectedListItemIndex;
            }
            set
            {
                selectedListItemIndex = value;
                if (isChangeCardList)
                {
                    listOption.SelectItemIndex = selectedListItemIndex;
                }
                else
                {
                    Text = datas[selectedListItemIndex].MainText;
                }
            }
        }
        /// <summary>
        /// With at least one coupon the button is enabled and gets the fixed first entry's text,
        /// and the list is rebuilt as that entry followed by one formatted name per coupon. With
        /// CouponCount zero or a null view model the button is disabled with a different text, and
        /// the list and datas keep their old contents.
        /// </summary>
        public void PrepareCouponData(BillingPurchaseViewModel viewModel)
        {
            if (viewModel?.CouponCount > 0)
            {
                Text = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_4");
                Disabled = false;

                List<ListOption.ItemData> dataItem = new List<ListOption.ItemData>();
                ListOption.ItemData itemData = new ListOption.ItemData();
                itemData.MainText = Text;
                dataItem.Add(itemData);

                // A null CouponList makes the lifted comparison false, so the loop adds no
                // coupons.
                for (int i = 0; (i < viewModel?.CouponList?.Count); i++)
                {
                    itemData = new ListOption.ItemData();
                    itemData.MainText = UIUtil.FormatCouponName(viewModel?.CouponList?[i], viewModel?.CurrSmbl, viewModel?.CurrSmblPst);
                    dataItem.Add(itemData);
                }
                UpdateListOptionData(dataItem);
                datas = dataItem;
            }
            else
            {
                Text = CommonReosurce.GetTextResource("TV_SID_BILLING_NO_COUPON");
                Disabled = true;
            }
            UpdateLayout();
        }
        /// <summary>
        /// Builds one entry per card: cards for which IsAlive() returns true show main and sub
        /// title, and others show only the main title. The card whose PaymethodID equals CardId
        /// becomes the selection, and FindIndex gives -1 when there is none. An empty list only
        /// disables the button; cardList itself must not be null.
        /// </summary>
        public void PrepareChangeCardData(List<BillingPayMethodInfo> cardList, string CardId, string FocusedCard = null)
        {
            BillingLogger.Start();
            if (cardList.Count > 0)
            {
                Disabled = false;

                List<ListOption.ItemData> dataItem = new List<ListOption.ItemData>();
                ListOption.ItemData itemData = new ListOption.ItemData();

                for (int i = 0; i < cardList.Count; i++)
                {
                    itemData = new ListOption.ItemData();
                    if (cardList[i].IsAlive())
                    {
                        itemData.MainText = cardList[i].GetMainTitle() + " " + cardList[i].GetSubTitle();
                    }
                    else
                    {
                        itemData.MainText = cardList[i].GetMainTitle();
                    }

                    dataItem.Add(itemData);
                }
                selectedListItemIndex = cardList.FindIndex(x => x.PaymethodID.Equals(CardId));

                listOption.ResetData(dataItem);

                datas = dataItem;
                // Given a card to focus, the new selection is marked and that card is focused, and
                // if the button is visible the list is opened and spoken so the user sees the
                // refreshed list at once.
                if (FocusedCard != null)
                {
                    BillingLogger.Info("FocusedItemIndex: " + cardList.FindIndex(x => x.PaymethodID == FocusedCard));

                    listOption.SelectItemIndex = selectedListItemIndex;
                    int focusedItemIndex = cardList.FindIndex(x => x.PaymethodID == FocusedCard);
                    ListOptionFocusedItemIndex = focusedItemIndex;

                    BillingLogger.Info($"ButtonDropDown Visibility: {Visibility}");

                    if (Visibility == true)
                    {
                        ShowListOption();
                        TtsPrepareText(focusedItemIndex);
                    }

                }

            }
            else
            {
                Disabled = true;
            }
            UpdateLayout();
        }

        /// <summary>
        /// Always rebuilds the list, starting with the fixed text entry, and enables the button
        /// only when the view model has a non-empty CouponList. Unlike PrepareCouponData, it checks
        /// CouponList rather than CouponCount, always replaces datas and uses ResetData.
        /// </summary>
        public void UpdateCouponListData(BillingPurchaseViewModel viewModel)
        {
            List<ListOption.ItemData> dataItem = new List<ListOption.ItemData>();
            ListOption.ItemData itemData = new ListOption.ItemData();
            itemData.MainText = CommonReosurce.GetTextResource("TV_SID_BILLING_42682_MSG_4");
            dataItem.Add(itemData);

            if (viewModel != null)
            {
                if (viewModel.CouponList?.Count > 0)
                {
                    for (int i = 0; (i < viewModel?.CouponList?.Count); i++)
                    {
                        itemData = new ListOption.ItemData();
                        itemData.MainText = UIUtil.FormatCouponName(viewModel?.CouponList?[i], viewModel?.CurrSmbl, viewModel?.CurrSmblPst);
                        dataItem.Add(itemData);
                    }
                    Disabled = false;
                    
                }
                else
                {
                    Disabled = true;
                }
            } else
            {
                Disabled = true;
            }
            datas = dataItem;
            listOption?.ResetData(dataItem);
            UpdateLayout();
        }

        /// <summary>
        /// Maps the view model's marked coupon to a coupon index in realListIndex;
        /// selectedListItemIndex and the button text stay as they are.
        /// </summary>
        public void SetCouponIndexViaMarkingCoupon(BillingPurchaseViewModel viewModel)
        {
            BillingLogger.Start();
            string focusCouponId = viewModel?.MarkingCouponId;
            int couponCount = 0;
            if (viewModel != null) 
            { 
                couponCount = viewModel.CouponCount; 
            }

            if (focusCouponId != "" && couponCount > 0)
            {
                int focusCouponListIndex = 0;
                // When several coupons match, the last one wins; when none match, the index stays
                // 0, the first coupon. The loop runs CouponCount times, so CouponList must hold at
                // least that many items.
                for (int i = 0; (i < couponCount); i++)
                {
                    if (viewModel?.CouponList?[i]?.CouponId == focusCouponId)
                    {
                        focusCouponListIndex = i;
                    }
                }
                // The found index is already below couponCount, so the modulo keeps it unchanged:
                // index 2 of 3 coupons gives 2 % 3 = 2.
                realListIndex = focusCouponListIndex % (couponCount);
            }
            else
            {
                realListIndex = -1;
            }
            BillingLogger.Info("realCouponListIndex = " + realListIndex);
        }
        /// <summary>
        /// Runs only once, because of the Disposed check. An explicit dispose unhooks this class's
        /// handlers, resets the indexes to their starting values, drops datas and the
        /// ItemClickEvent listeners, and disposes the list view before the base class cleans up.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Start();
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                FocusGained -= OnFocusGained;
                realListIndex = -1;
                preSelectedIndex = -1;
                selectedListItemIndex = 0;
                datas = null;
                ItemClickEvent = null;
                ListOptionItemClickEvent -= OnListOptionItemClickEvent;
                Execute -= OnButtonDropDownExecute;

                if (listOption != null)
                {
                    listOption.KeyEvent -= OnListOptionKeyEvent;
                    listOption.ListEvent -= OnListEvent;
                    listOption.VisibilityChanged -= OnListOptionVisibilityChanged;
                    listOption?.Dispose();
                    listOption = null;
                }

            }
            base.Dispose(type);
        }

        /// <summary>
        /// Raises the button above its siblings and speaks its label: playText when set, otherwise
        /// Text, then the button role, then a disabled note if it is disabled.
        /// </summary>
        private void OnFocusGained(object sender, System.EventArgs e)
        {
            RaiseToTop();
            string ttsText = "";

            if (playText == "")
            {
                ttsText = TtsUtil.ConcatTtsText(ttsText, Text);
            } else
            {
                ttsText = TtsUtil.ConcatTtsText(ttsText, playText);
            }
            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_BTN"));

            if (Disabled) { 
                ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_TV_SID_DISABLED"));
            }
            TtsWrapper.Instance.Play(ttsText);
        }

        /// <summary>
        /// Return opens the list only when the button is enabled; other keys and key-up events
        /// return false and go on to default handling.
        /// </summary>
        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                BillingLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                if ((e.Key.KeyPressedName == "Return") && (!Disabled))
                {
                    ListOptionShow();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ClickedEvent fires before the list opens, and neither happens while disabled.
        /// </summary>
        private void OnButtonDropDownExecute(object sender, Component.ExecuteEventArgs e)
        {
            BillingLogger.Start();
            if (!Disabled)
            {
                ClickedEvent?.Invoke(this, null);
                ListOptionShow();
            }
        }

        /// <summary>
        /// Reacts only to the list's own visibility changes. A change right after HideList clears
        /// the flag and is swallowed; any other change is passed on as
        /// MouseClickListOptionHideEvent.
        /// </summary>
        private void OnListOptionVisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            if (e.Type == VisibilityChangeType.Self)
            {
                BillingLogger.Info($"Visibility = {e.Visibility}, isBlockMouseClickListOptionHideEvent= {isBlockMouseClickListOptionHideEvent}");
                if (isBlockMouseClickListOptionHideEvent)
                {
                    isBlockMouseClickListOptionHideEvent = false;
                    BillingLogger.Err("Not trigger Mouse Click ListOption Hide Event");
                    return;
                }
                MouseClickListOptionHideEvent?.Invoke(this, e);
            }
        }
        /// <summary>
        /// After showing the list, a non-negative selection is marked, focused and spoken; with -1,
        /// e.g. from an unmatched CardId, the list just opens.
        /// </summary>
        private void ListOptionShow()
        {
            ShowListOption();
            BillingLogger.Info("selectedListItemIndex = " + selectedListItemIndex);
            if (selectedListItemIndex >= 0)
            {
                BillingLogger.Info("listOption = " + listOption?.ToString());
                if (listOption != null)
                {
                    listOption.SelectItemIndex = selectedListItemIndex;
                }

                ListOptionFocusedItemIndex = selectedListItemIndex;
                TtsPrepareText(selectedListItemIndex);
            }
        }

        /// <summary>
        /// Speaks the item count, the item-count label, the item text and, for the current
        /// selection, a checked note. With 4 entries and index 1 selected it reads 4, the label,
        /// entry 1's text and the note. The index must be valid in datas.
        /// </summary>
        private void TtsPrepareText(int ttsItemIndex)
        {
            if (datas == null) return;
            string ttsText = "";
            ttsText = TtsUtil.ConcatTtsText(ttsText, datas.Count.ToString());
            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_ITEMS"));
            ttsText = TtsUtil.ConcatTtsText(ttsText, datas[ttsItemIndex].MainText);
            if (ttsItemIndex == selectedListItemIndex)
            {
                ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_TV_SID_CHECKED"));
            }
            // The role text is joined with plain string concatenation here, not through
            // ConcatTtsText.
            ttsText = ttsText + CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_BTN");
            TtsWrapper.Instance.Play(ttsText);
        }
    }
}
