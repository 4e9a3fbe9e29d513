/*
 * Shows a popup with two side-by-side vertical lists, regions on the left and the cities of one
 * region on the right, and reports the user's choice through popupKeyEvent. The constructor
 * creates a dedicated layer on the window. Create then builds the lists, loads the regions from
 * ApiRequest, preselects the region and city that match the stored city name and zipcode, sets
 * focus and speaks a summary. The list and key handlers keep the focused and selected indices in
 * step with the tiles' highlight, reload the city list when the region changes, and announce focus
 * moves through TtsUtil. Clicking a city raises a DoneEvent, and Back or the first button raises a
 * CancelEvent; HidePopup detaches the handlers and disposes the lists and the popup.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.NUI.BaseComponents.View;
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using CSSPTextResources;

namespace CSServiceProvider.SrcView
{
    public class LocationSelectPopup : PopupBottom
    {
        /// <summary>
        /// Raised with the shared inputFieldData instance, either as a CancelEvent with empty
        /// zipcode and city name, or as a DoneEvent carrying the composed city name and the
        /// selected city's zipcode.
        /// </summary>
        public event EventHandler<InputFieldData> popupKeyEvent = null;
        /// <summary>
        /// Created and added to the window in the constructor, it holds rootLayout and so the whole
        /// popup; only explicit disposal removes it from the window again.
        /// </summary>
        Layer layer = null;
        FluxRootLayout rootLayout = null;
        CSSPList listVLeft = null;
        CSSPList listVRight = null;
        FluxLayout listLayout = null;
        ButtonBasicText rightBtn;
        /// <summary>
        /// Bridge for the left list, rebuilt from regionList each time UpdateRegionListItem runs.
        /// </summary>
        ListVBridge<SingleLineTextItemData, LocationPopupListTile> regionListBridge = null;
        /// <summary>
        /// Bridge for the right list, created once on the first city load and afterwards reused
        /// through ResetData.
        /// </summary>
        ListVBridge<SingleLineTextItemData, LocationPopupListTile> cityListBridge = null;
        private List<RegionInfor> regionList = null;
        /// <summary>
        /// Focused indices are where keyboard focus sits or should return to; selected indices are
        /// the highlighted items, and -1 means nothing is selected.
        /// </summary>
        private int regionListFocusedIdx = 0;
        private int cityListFocusedIdx = 0;
        private int regionListSelectedIdx = 0;
        private int cityListSelectedIdx = 0;
        /// <summary>
        /// Index of the region whose cities are currently loaded in the right list, or -1 before
        /// any load; UpdateCityListItem skips the reload when it equals regionListFocusedIdx.
        /// </summary>
        private int regionListRealizedIdx = -1;
        /// <summary>
        /// Stays true until the first focus arriving at the left list from its edge loads the city
        /// list once.
        /// </summary>
        private bool isFirstShow = true;
        /// <summary>
        /// While true, focus moves inside the city list are not announced; TtsPlay clears it after
        /// the opening announcement.
        /// </summary>
        private bool isFirstTTS = true;
        /// <summary>
        /// City tile text captured by SetCityListSelectedStatus and joined with the region name
        /// when a city is clicked.
        /// </summary>
        private string tmpSelCityName = string.Empty;
        /// <summary>
        /// A single instance is reused for every event, so each raise overwrites the fields seen by
        /// earlier subscribers.
        /// </summary>
        private InputFieldData inputFieldData = new InputFieldData();
        public LocationSelectPopup(string style = "P_PopupExtraLargeRight_01") : base(style)
        {
            this.KeyEvent += new EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(this.OnKeyEvent);
            this.ButtonEvent += new EventHandler<PopupBase.ButtonEventArgs>(this.OnBtnClickedEvent);

            layer = new Layer();
            Window.Instance.AddLayer(layer);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SPLog.Info($"type = {type}");
            // Only explicit disposal detaches and disposes the layer; disposal with any other type
            // leaves it on the window and goes straight to the base class.
            if (type == DisposeTypes.Explicit)
            {
                if (layer != null)
                {
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Tears the popup down in order: it first unsubscribes the popup and list handlers so no
        /// event reaches disposed lists, then disposes both lists, removes the popup from the
        /// layer, and disposes the popup, whose Dispose override removes the layer. Any exception
        /// is logged and swallowed.
        /// </summary>
        public void HidePopup()
        {
            try
            {
                SPLog.Info("Hide Popup");
                this.KeyEvent -= this.OnKeyEvent;
                this.ButtonEvent -= this.OnBtnClickedEvent;

                if (listVLeft != null)
                {
                    listVLeft.ListEvent -= this.OnListEventLeft;
                    listVLeft.KeyEvent -= this.OnKeyEventLeft;
                    listVLeft.ItemClickEvent -= this.OnItemClickLeft;
                    listVLeft.Dispose();
                    listVLeft = null;
                }
                if (listVRight != null)
                {
                    listVRight.ListEvent -= this.OnListEventRight;
                    listVRight.KeyEvent -= this.OnKeyEventRight;
                    listVRight.ItemClickEvent -= this.OnItemClickRight;
                    listVRight.Dispose();
                    listVRight = null;
                }

                layer?.Remove(this);
                this.Dispose();
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Popup-level key handler; it acts only on key-down. Back raises a CancelEvent with
        /// cleared fields and consumes the key. Left puts focus back on the city list at
        /// cityListFocusedIdx, which also resets a negative index to 0. All other keys return
        /// false.
        /// </summary>
        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            try
            {
                SPLog.Err($"{source}: {e.Key.KeyPressedName} -> {e.Key.State}");
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        inputFieldData.type = InputFieldEventType.CancelEvent;
                        inputFieldData.zipcode = "";
                        inputFieldData.cityname = "";
                        popupKeyEvent?.Invoke(this, inputFieldData);
                        return true;
                    }
                    else if (e.Key.KeyPressedName.Equals("Left"))
                    {
                        SetListFocus(ref listVRight, ref cityListFocusedIdx);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Handles button events; the element name is built from the one-based index, so
        /// ButtonIndex 0 looks up "Button1". The found button is also stored in rightBtn. Its left
        /// neighbour is first set to the city tile at RegionAndCityList.Instance.nCitySelectIndex,
        /// and on focus it is set again to the tile at cityListSelectedIdx if that tile is loaded.
        /// A click on button 0 cancels like the Back key, and gaining focus speaks the button text
        /// followed by a button suffix.
        /// </summary>
        private void OnBtnClickedEvent(object o, PopupBase.ButtonEventArgs e)
        {
            SPLog.Info($"OnClickedEvent, button index: {e.ButtonIndex}, event type: {e.EventType.ToString()}");
            var clickedButton = rightBtn = this.GetElement("Button" + (e.ButtonIndex + 1).ToString()) as ButtonBasicText;

            if (clickedButton == null)
            {
                SPLog.Info($"clickedButton is null");
            }
            else
            {
                clickedButton.LeftFocusableView = listVRight.GetLoadedItemView(0, RegionAndCityList.Instance.nCitySelectIndex);

                if (e.EventType == PopupBase.EventTypes.Clicked)
                {
                    SPLog.Info($"ButtonClicked");
                    if (e.ButtonIndex == 0)
                    {
                        inputFieldData.type = InputFieldEventType.CancelEvent;
                        inputFieldData.zipcode = "";
                        inputFieldData.cityname = "";
                        popupKeyEvent?.Invoke(this, inputFieldData);
                    }
                }
                else if (e.EventType == PopupBase.EventTypes.Focused)
                {
                    var city = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                    if(city != null)
                    {
                        rightBtn.LeftFocusableView = city;
                    }
                    SPLog.Info($"ButtonFocusChanged");
                    string tts = this.GetButtonText(this.FocusedButtonIndex);
                    tts = TtsUtil.Instance.ConcatTtsText(tts, TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                    TtsUtil.Instance.Play(tts);
                }
            }
        }

        /// <summary>
        /// Speaks the opening summary: title, message, then a guide string whose "{0}" is replaced
        /// by a count. With no city selected it counts regions and names the focused region;
        /// otherwise it counts the selected region's cities, names the selected city and adds the
        /// selected suffix. For example, twelve regions with nothing selected give "12" in place of
        /// "{0}". Clearing isFirstTTS here enables later per-item announcements in the city list.
        /// </summary>
        void TtsPlay()
        {
            SPLog.Start();
            isFirstTTS = false;
            string tts = this.TitleText;
            tts = TtsUtil.Instance.ConcatTtsText(tts, MessageText);
            if (regionList == null)
            {
                SPLog.Err($"regionList is null.");
            }
            else if (cityListSelectedIdx == -1)
            {
                tts = TtsUtil.Instance.ConcatTtsText(tts, TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE);
                tts = tts?.Replace("{0}", regionList.Count.ToString());
                tts = TtsUtil.Instance.ConcatTtsText(tts, regionList[regionListFocusedIdx].name);
            }
            else
            {
                tts = TtsUtil.Instance.ConcatTtsText(tts, TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE);
                tts = tts?.Replace("{0}", regionList[regionListSelectedIdx].cityList.Count.ToString());
                tts = TtsUtil.Instance.ConcatTtsText(tts, regionList[regionListSelectedIdx].cityList[cityListSelectedIdx].name);
                tts = TtsUtil.Instance.ConcatTtsText(tts, TextResources.Resources.COM_TV_SID_SELECTED_KR_SELECT);
            }
            TtsUtil.Instance.Play(tts);
        }

        /// <summary>
        /// Builds and shows the popup, and must run after the constructor has created the layer.
        /// The lists are created before the data is prepared because PrepareListData attaches the
        /// region bridge to listVLeft. Once the root layout is on the raised layer, focus goes to
        /// the region list. If the stored city was found, focus moves on to the city list and that
        /// city is highlighted. isFirstTTS stays true through these focus changes so they are not
        /// announced, and TtsPlay then speaks the summary.
        /// </summary>
        public void Create(PopupInfor popupInfor)
        {
            UnitSize = new UnitSize(10, 10);
            TitleText = popupInfor.titleText;
            MessageText = popupInfor.message;
            SPLog.Info($"MessageText: {MessageText}");

            ButtonCount = 1;
            this.SetButtonText(0, popupInfor.btnText1);

            // Markup is enabled on the message box only when the popup style provides a "Message"
            // TextBox element.
            if (this.GetElement("Message") as TextBox != null)
            {
                SPLog.Start();
                var message = this.GetElement("Message") as TextBox;
                if (message != null)
                {
                    message.EnableMarkup = true;
                }
            }

            // The root layout fills the layer and holds the popup under the key "popup", so the
            // popup is centred inside a transparent full-size container.
            FluxRootLayout container = rootLayout = new FluxRootLayout(layer)
            {
                BackgroundColor = Color.Transparent
            };
            container.LayoutParam.Align = Aligns.Center | Aligns.Middle; 
            container.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            container.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            container.LayoutParam.ItemGap = 0;
            container["popup"] = this;

            CreateList();
            PrepareListData();

            // The two-list layout is placed in the popup's custom area before the root layout is
            // added to the layer.
            AddToCustom(listLayout);
            this.UpdateLayout();
            layer.Add(rootLayout);
            layer.RaiseToTop();
            // The layer consumes touch and hover, so these events go no further than the popup.
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);

            rootLayout.UpdateLayout();
            this.Focusable = true;

            isFirstTTS = true;
            SetListFocus(ref listVLeft, ref regionListFocusedIdx);
            if (cityListSelectedIdx >= 0)
            {
                SetListFocus(ref listVRight, ref cityListFocusedIdx);
                SetCityListSelectedStatus(true);
            }
            TtsPlay();
        }

        /// <summary>
        /// Moves focus to item nFocusedIdx of group 0 in the given list. A negative index is
        /// written back as 0 through the ref parameter, so the caller's field is changed too; for
        /// example, cityListFocusedIdx -1 becomes 0 and the first city gets focus.
        /// </summary>
        private void SetListFocus(ref CSSPList list, ref int nFocusedIdx)
        {
            SPLog.Err($"nFocusedIdx = {nFocusedIdx}");
            if (nFocusedIdx >= 0)
            {
                list.SetFocusTo(0, nFocusedIdx);
            }
            else
            {
                nFocusedIdx = 0;
                list.SetFocusTo(0, 0);
            }
        }

        /// <summary>
        /// Creates a horizontal layout of 104 by 52 units with a gap of 6, holding two identically
        /// configured lists of 49 by 52 units, regions on the left and cities on the right. It
        /// stores that layout in listLayout and subscribes the list, key and item-click handlers
        /// that HidePopup later removes.
        /// </summary>
        private void CreateList()
        {
            SPLog.Start();

            FluxLayout taskLayout = new FluxLayout(LayoutTypes.LinearHorizontal)
            {
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                UnitSize = new UnitSize(104, 52),
                LayoutParam = {
                    Rearrange = RearrangeRules.FillToParent,
                    Align = Aligns.Left
                }
            };
            taskLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            taskLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ShrinkToContents;
            taskLayout.LayoutParam.ItemGap = 6;

            taskLayout["list-left"] = listVLeft = new CSSPList(new UnitSize(49, 52), new UnitSize(28, 52), "P_ListV_01")
            {
                Name = "ListV_Left",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                PressFeedbackEnabled = true,
                BounceBackWithFocusMovementEnabled = true,
                ItemDividerGap = 0,
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.ShrinkToContents,
                    HeightResizePolicy = ResizePolicyTypes.ShrinkToContents
                },
                ExpandingClippingArea = new ListBase.ClippingArea()
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Extents(2, 2, 0, 0)
                }
            };

            taskLayout["list-Right"] = listVRight = new CSSPList(new UnitSize(49, 52), new UnitSize(28, 52), "P_ListV_01")
            {
                Name = "ListV_Right",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                PressFeedbackEnabled = true,
                BounceBackWithFocusMovementEnabled = true,
                ItemDividerGap = 0,
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.ShrinkToContents,
                    HeightResizePolicy = ResizePolicyTypes.ShrinkToContents
                },
                ExpandingClippingArea = new ListBase.ClippingArea()
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Extents(2, 2, 0, 0)
                }
            };
            listLayout = taskLayout;

            listVLeft.ListEvent += this.OnListEventLeft;
            listVLeft.KeyEvent += this.OnKeyEventLeft;
            listVLeft.ItemClickEvent += this.OnItemClickLeft;

            listVRight.ListEvent += this.OnListEventRight;
            listVRight.KeyEvent += this.OnKeyEventRight;
            listVRight.ItemClickEvent += this.OnItemClickRight;

            listLayout.UpdateLayout();
        }

        /// <summary>
        /// Loads the regions from the API response; if the response or its list is null, it logs
        /// and leaves both lists empty. Otherwise the preselection indices are computed before the
        /// left list is filled. The city list is not filled here; it is loaded later from the
        /// left-list focus and click handlers.
        /// </summary>
        private void PrepareListData()
        {
            SPLog.Start();
            regionList = ApiRequest.Instance.GetRegionListResp()?.regionList;
            if (regionList == null)
            {
                SPLog.Err($"regionList is null.");
                return;
            }
            GetPreSelectedItemIndex();
            UpdateRegionListItem();
        }

        /// <summary>
        /// Returns the name or zipcode of a city in the currently selected region. An index outside
        /// the city list gives "", as does any other parameter type; for example, index 3 in a list
        /// of three cities returns "".
        /// </summary>
        private string GetCityItemByIndex(int index, CityParamter type)
        {
            var cityList = regionList[regionListSelectedIdx].cityList;
            if (index < 0 || index >= cityList.Count)
            {
                return "";
            }
            if (type == CityParamter.CITY_NAME)
            {
                return cityList[index].name;
            }
            else if (type == CityParamter.CITY_CODE)
            {
                return cityList[index].zipcode;
            }

            return "";
        }

        /// <summary>
        /// Works out which region and city to preselect from the cached settings. The city name is
        /// expected as the region name, a space, then the city, for example "North Hill". If the
        /// cached name has no space, the name is read again through VconfUtil, and a non-empty
        /// entered zipcode replaces the cached one.
        /// </summary>
        private void GetPreSelectedItemIndex()
        {
            string nowZipcode = "";
            string tempCityName = "";
            bool isDefaultCityName = false;
            SettingViewInfo settingInfo = CommonData.GetCacheMsoConfig();
            tempCityName = settingInfo.strCityName;
            nowZipcode = settingInfo.strCityZipCode;
            // Both selections start at -1 and stay there unless a match is found below.
            regionListSelectedIdx = -1;
            cityListSelectedIdx = -1;
            int nPos = tempCityName.IndexOf(' ');
            if (nPos == -1)
            {
                VconfUtil.GetCityName(ref isDefaultCityName, ref tempCityName);
                string zipcode = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                if (zipcode != string.Empty)
                {
                    nowZipcode = zipcode;
                }
                nPos = tempCityName.IndexOf(' ');
            }
            SPLog.Err($"nPos ={nPos},strCityName ={tempCityName},strCityZipCode ={nowZipcode}");
            if (nPos != -1)
            {
                // The text before the first space must compare equal to a region name; the first
                // matching region becomes both selected and focused. If none matches,
                // regionListSelectedIdx stays -1 and regionListFocusedIdx keeps its previous
                // value.
                string regionName = tempCityName.Substring(0, nPos);
                for (int i = 0; i < regionList.Count; i++)
                {
                    SPLog.Err($"regionList[{i}]={regionList[i].name}");
                    if (regionName.CompareTo(regionList[i].name) == 0)
                    {
                        regionListSelectedIdx = i;
                        regionListFocusedIdx = i;
                        break;
                    }
                }
            }
            else
            {
                //get regionIndex failed,(when first choose city if not select region and back to app notlive worked)
                regionListSelectedIdx = -1;
                // With no space in either name, nothing is selected and focus falls back to the
                // first item of each list.
                cityListSelectedIdx = -1;
                regionListFocusedIdx = 0;
                cityListFocusedIdx = 0;
            }

            // Within the found region, the city is matched by a non-empty zipcode equal to the
            // current one. If the loop ends without a match, i equals the count, so
            // cityListSelectedIdx stays -1 and cityListFocusedIdx keeps its previous value.
            if (regionListSelectedIdx >= 0)
            {
                var cityList = regionList[regionListSelectedIdx].cityList;
                int i = 0;
                for (i = 0; i < cityList.Count; i++)
                {
                    SPLog.Err("zipcode=" + cityList[i].zipcode);
                    if (cityList[i].zipcode != string.Empty && cityList[i].zipcode == nowZipcode)
                    {
                        break;
                    }
                }

                if (i < cityList.Count)
                {
                    cityListSelectedIdx = i;
                    cityListFocusedIdx = i;
                }
            }
            SPLog.Err($"regionListFocusedIdx={regionListFocusedIdx},cityListFocusedIdx={cityListFocusedIdx}");
            SPLog.Err($"regionListSelectedIdx={regionListSelectedIdx},cityListSelectedIdx={cityListSelectedIdx}");
        }

        /// <summary>
        /// Builds one unselected single-line item per region name and attaches a new bridge to the
        /// left list, then relayouts the list and its container. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        private void UpdateRegionListItem()
        {
            SPLog.Start();
            try
            {
                List<SingleLineTextItemData> tempList = new List<SingleLineTextItemData>();
                for (int i = 0; i < regionList.Count; i++)
                {
                    tempList.Add(new SingleLineTextItemData(regionList[i].name, false));
                }
                regionListBridge = new ListVBridge<SingleLineTextItemData, LocationPopupListTile>(tempList);
                listVLeft.SetBridge(regionListBridge);
                listVLeft.UpdateLayout();
                listLayout.UpdateLayout();
            }
            catch (Exception e)
            {
                SPLog.Err(e.ToString());
            }
            SPLog.End();
        }

        /// <summary>
        /// Loads the cities of the focused region, not the selected one, into the right list. It
        /// returns early when that region is already loaded, so repeated calls for the same region
        /// do nothing; regionListRealizedIdx starting at -1 means the first call always loads.
        /// After the old data is cleared, the first load creates and attaches the bridge and later
        /// loads reset its data.
        /// </summary>
        private void UpdateCityListItem()
        {
            SPLog.Start();
            try
            {
                if (regionListRealizedIdx == regionListFocusedIdx)
                {
                    SPLog.Err($"citylist already updated.");
                    return;
                }
                regionListRealizedIdx = regionListFocusedIdx;
                cityListBridge?.ClearData();
                List<SingleLineTextItemData> tempList = new List<SingleLineTextItemData>();
                List<CityInfor> cityList = regionList[regionListFocusedIdx].cityList;
                for (int i = 0; i < cityList.Count; i++)
                {
                    //add to list.
                    SPLog.Info($"add city" + cityList[i].name.ToString());
                    tempList.Add(new SingleLineTextItemData(cityList[i].name, false));
                }
                if (cityListBridge == null)
                {
                    cityListBridge = new ListVBridge<SingleLineTextItemData, LocationPopupListTile>(tempList);
                    listVRight.SetBridge(cityListBridge);
                }
                else
                {
                    cityListBridge.ResetData(tempList);
                }
                listVRight.UpdateLayout();
            }
            catch (Exception e)
            {
                SPLog.Err(e.ToString());
            }
            SPLog.End();
        }

        private void ClearList(ref ListVBridge<SingleLineTextItemData, LocationPopupListTile> tempList)
        {
            SPLog.Start();
            tempList?.ClearData();
        }

        /// <summary>
        /// Right-list events. When focus moves to an item after the opening announcement, the
        /// handler speaks the city count of the selected region and the city at param[1]. When
        /// focus enters the list from its edge, param[1] is the previous and param[3] the current
        /// item index. The focused index takes the current index unless it is -1, a valid current
        /// item is spoken, and the highlight is reapplied when both indices are valid in the
        /// bridge.
        /// </summary>
        private void OnListEventRight(object sender, ListBase.ListEventArgs e)
        {
            try
            {
                SPLog.Start("Right-List");
                ListV listV = sender as ListV;
                if(listV == null)
                {
                    return;
                }
                SPLog.Err($"EventType: {e.EventType}");
                if (e.EventType == ListBase.ListEventType.FocusMovedToItem)
                {
                    SPLog.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    if (!isFirstTTS)
                    {
                        string tts = TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE;
                        tts = tts?.Replace("{0}", regionList[regionListSelectedIdx].cityList.Count.ToString());
                        tts = TtsUtil.Instance.ConcatTtsText(tts, regionList[regionListSelectedIdx].cityList[e.param[1]].name);
                        TtsUtil.Instance.Play(tts);
                    }
                }
                else if (e.EventType == ListBase.ListEventType.FocusMovedToEmptyItem)
                {
                    SPLog.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                }
                else if (e.EventType == ListBase.ListEventType.FocusGotFromListEdgePost)
                {
                    SPLog.Err($"Right-List:pre itemIndex: {e.param[1]}, current itemIndex: {e.param[3]}");
                    cityListFocusedIdx = e.param[3] == -1 ? e.param[1] : e.param[3];
                    if (e.param[3] != -1)
                    {
                        string cityName = regionList[regionListSelectedIdx].cityList[cityListFocusedIdx].name;
                        TtsUtil.Instance.Play(cityName);
                    }
                    if (cityListBridge.IsValidItemIndex(0, e.param[3]) && cityListBridge.IsValidItemIndex(0, e.param[1]))
                    {
                        SPLog.Err("move focus at cityList.");
                        SetCityListSelectedStatus(true);
                    }
                }
            }
            catch (Exception se)
            {
                SPLog.Err(se.ToString());
            }
        }

        /// <summary>
        /// Left-list events. Focus moving to an empty item moves the region selection to param[1];
        /// the deselect call must come first because it clears the old highlight and sets
        /// regionListSelectedIdx to -1. For focus entering from the edge, the focused region
        /// becomes param[3], or param[1] when param[3] is -1, and is spoken.
        /// </summary>
        private void OnListEventLeft(object sender, ListBase.ListEventArgs e)
        {
            try
            {
                SPLog.Start("Left-List");
                ListV listV = sender as ListV;
                if (listV == null)
                {
                    return;
                }
                SPLog.Err($"EventType: {e.EventType}");
                if (e.EventType == ListBase.ListEventType.FocusMovedToItem)
                {
                    SPLog.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                }
                else if (e.EventType == ListBase.ListEventType.FocusMovedToEmptyItem)
                {
                    SPLog.Err($"Move focus to citylist,groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    SetRegionListSelectedStatus(false);
                    regionListSelectedIdx = e.param[1];
                    SetRegionListSelectedStatus(true);
                }
                else if (e.EventType == ListBase.ListEventType.FocusGotFromListEdgePost)
                {//bottom
                    SPLog.Err($"Left-List:pre itemIndex: {e.param[1]}, current itemIndex: {e.param[3]}");
                    regionListFocusedIdx = e.param[3] == -1 ? e.param[1] : e.param[3];
                    string regionName = regionList[regionListFocusedIdx].name;
                    TtsUtil.Instance.Play(regionName);
                    // When both indices are valid, the region is highlighted and the city
                    // selection cleared, with focus reset to the first city and the cities
                    // reloaded. When only the current index is valid, the cities are loaded and
                    // highlighted just once, guarded by isFirstShow.
                    if (regionListBridge.IsValidItemIndex(0, e.param[3]))
                    {
                        if (regionListBridge.IsValidItemIndex(0, e.param[1]))
                        {
                            SPLog.Err("move focus at regionList.");
                            SetRegionListSelectedStatus(true);
                            SetCityListSelectedStatus(false);
                            cityListFocusedIdx = 0;
                            cityListSelectedIdx = -1;
                            UpdateCityListItem();
                        }
                        else  //first show and press enter, to set focus for regionList
                        {
                            SPLog.Err("first show and set focus to regionList.");
                            if (isFirstShow)
                            {
                                UpdateCityListItem();
                                SetCityListSelectedStatus(true);
                                isFirstShow = false;
                            }
                        }
                    }
                    else
                    {
                        if (regionListBridge.IsValidItemIndex(0, e.param[1]))  //top - move focus to cityList
                        {
                            SPLog.Err("move focus to citylist,handled in OnKeyEventLeft.");
                        }
                        else
                        {
                            SPLog.Err("do nothing.");
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                SPLog.Err(e1.ToString());
            }
        }

        /// <summary>
        /// City-list keys, checked after the key name passes through UIUtil.ReverseKey and only on
        /// key-down. Left sends focus back to the region list at regionListFocusedIdx. Up or Down
        /// reapplies the highlight on cityListSelectedIdx. Both return true; other keys, or a list
        /// without the expected bridge type, return false.
        /// </summary>
        private bool OnKeyEventRight(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            SPLog.Err($"keyName = {e.Key.KeyPressedName}, keyState = {e.Key.State}");
            ListV listV = source as ListV;
            if (listV != null)
            {
                ListVBridge<SingleLineTextItemData, LocationPopupListTile> tempBridge = listV.GetBridge() as ListVBridge<SingleLineTextItemData, LocationPopupListTile>;
                if (tempBridge != null)
                {
                    SPLog.Start();
                    try
                    {
                        string keyString = e?.Key?.KeyPressedName;
                        keyString = UIUtil.ReverseKey(keyString);
                        if (e.Key.State == Key.StateType.Down)
                        {
                            if(keyString == "Left")
                            {// right -> left
                                SPLog.Info($"goto Left List");
                                SetListFocus(ref listVLeft, ref regionListFocusedIdx);
                                return true;
                            }
                            else if(keyString == "Up" || keyString == "Down")
                            {
                                SetCityListSelectedStatus(true);
                                return true;
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        SPLog.Err(e1.ToString());
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Region-list keys on key-down. Right moves the region selection to the focused region,
        /// deselecting the old one first because deselection resets the index, then focuses the
        /// city list at cityListFocusedIdx without reloading it. Up or Down resets the city focus
        /// to 0 and the city selection to -1, without touching any tile's highlight.
        /// </summary>
        private bool OnKeyEventLeft(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            SPLog.Start();
            ListV listV = source as ListV;
            if (listV != null)
            {
                ListVBridge<SingleLineTextItemData, LocationPopupListTile> tempBridge = listV.GetBridge() as ListVBridge<SingleLineTextItemData, LocationPopupListTile>;
                if (tempBridge != null)
                {
                    string keyString = e.Key.KeyPressedName;
                    SPLog.Err($"keyName = {keyString}, keyState = {e.Key.State.ToString()}");
                    if (e.Key.State == Key.StateType.Down)
                    {
                        if (keyString == "Right") //left -> right
                        {
                            SetRegionListSelectedStatus(false);
                            regionListSelectedIdx = regionListFocusedIdx;
                            SetRegionListSelectedStatus(true);
                            SetListFocus(ref listVRight, ref cityListFocusedIdx);
                            return true;
                        }
                        else if (keyString == "Up" || keyString == "Down")
                        {
                            cityListFocusedIdx = 0;
                            cityListSelectedIdx = -1;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A city click selects and highlights the clicked item, which also refreshes
        /// tmpSelCityName and the zipcode in inputFieldData when the tile is loaded, then raises a
        /// DoneEvent. Any exception, for example with no region selected, is logged and no event is
        /// raised.
        /// </summary>
        private void OnItemClickRight(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e == null)
            {
                SPLog.Err($"e is null");
                return;
            }

            try
            {
                SPLog.Err($"selectedIdx = {e.ItemIndex}");
                ListV listV = sender as ListV;
                if (listV != null)
                {
                    SPLog.Info($"goto next page");
                    cityListSelectedIdx = e.ItemIndex;
                    SetCityListSelectedStatus(true);
                    // The emitted city name is the name of the selected region, then a space,
                    // then the city tile text.
                    // For example, region "North" and city "Hill" give "North Hill".
                    // GetPreSelectedItemIndex later splits that value at the first space to find
                    // the region again.
                    inputFieldData.cityname = regionList[regionListSelectedIdx].name + " " + tmpSelCityName;
                    inputFieldData.type = InputFieldEventType.DoneEvent;
                    popupKeyEvent?.Invoke(this, inputFieldData);
                }
            }
            catch (Exception e1)
            {
                SPLog.All(e1.ToString());
            }
        }

        /// <summary>
        /// A region click moves the selection to the clicked region. The cities are reloaded, with
        /// focus reset to 0 and the selection cleared, only when the loaded region differs from the
        /// focused one. Focus then moves to the city list.
        /// </summary>
        private void OnItemClickLeft(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e == null)
            {
                SPLog.Err($"e is null");
                return;
            }

            try
            {
                SPLog.Err($"selectedIdx = {e.ItemIndex}");
                ListV listV = sender as ListV;
                if (listV != null)
                {
                    SetRegionListSelectedStatus(false);
                    regionListSelectedIdx = e.ItemIndex;
                    SetRegionListSelectedStatus(true);
                    if (regionListRealizedIdx != regionListFocusedIdx)
                    {
                        cityListFocusedIdx = 0;
                        cityListSelectedIdx = -1;
                        UpdateCityListItem();
                    }
                    SetListFocus(ref listVRight, ref cityListFocusedIdx);
                }
            }
            catch (Exception e1)
            {
                SPLog.All(e1.ToString());
            }
        }

        /// <summary>
        /// Sets or clears the highlight of the region at regionListSelectedIdx, on the loaded tile
        /// if there is one and on the bridge data either way. Selecting sets Selected to false
        /// before true, so the property changes on every call, and copies the tile text into
        /// inputFieldData.cityname. Deselecting a valid index also sets regionListSelectedIdx to
        /// -1, so callers must assign the new index after this call. An index that is not valid for
        /// the bridge changes nothing.
        /// </summary>
        private void SetRegionListSelectedStatus(bool bIsSelected)
        {
            try
            {
                SPLog.Err($"bIsSelected = {bIsSelected},regionListFocusedIdx={regionListFocusedIdx},regionListSelectedIdx={regionListSelectedIdx}");
                if (bIsSelected)
                {
                    if (regionListBridge.IsValidItemIndex(0, regionListSelectedIdx))
                    {
                        var itemView = listVLeft.GetLoadedItemView(0, regionListSelectedIdx) as TextTileSingleLine;
                        if (itemView != null)
                        {
                            SPLog.Err($"using textTile.");
                            itemView.Selected = false;
                            itemView.Selected = true;
                            inputFieldData.cityname = itemView.MainText;
                        }
                        var itemData = regionListBridge.GetData(0, regionListSelectedIdx);
                        if (itemData != null)
                        {
                            SPLog.Err($"using data.");
                            itemData.isSelected = false;
                            itemData.isSelected = true;
                        }
                    }
                }
                else
                {
                    if (regionListBridge.IsValidItemIndex(0, regionListSelectedIdx))
                    {
                        var itemView = listVLeft.GetLoadedItemView(0, regionListSelectedIdx) as TextTileSingleLine;
                        if (itemView != null)
                        {
                            SPLog.Err($"using textTile.");
                            itemView.Selected = false;
                        }
                        var itemData = regionListBridge.GetData(0, regionListSelectedIdx);
                        if (itemData != null)
                        {
                            SPLog.Err($"using data.");
                            itemData.isSelected = false;
                        }
                        regionListSelectedIdx = -1;
                    }
                }
            }
            catch (Exception e1)
            {
                SPLog.All(e1.ToString());
            }
        }

        /// <summary>
        /// The same pattern for the city at cityListSelectedIdx. Selecting a loaded tile also
        /// records its text in tmpSelCityName and its zipcode in inputFieldData, which
        /// OnItemClickRight sends on. If the tile is not loaded, only the data flag changes and the
        /// previous name and zipcode remain. Deselecting a valid index sets cityListSelectedIdx to
        /// -1.
        /// </summary>
        private void SetCityListSelectedStatus(bool bIsSelected)
        {
            try
            {
                SPLog.Err($"bIsSelected = {bIsSelected},cityListFocusedIdx={cityListFocusedIdx},cityListSelectedIdx={cityListSelectedIdx}");
                if (bIsSelected)
                {
                    if (cityListBridge.IsValidItemIndex(0, cityListSelectedIdx))
                    {
                        var itemView = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                        if (itemView != null)
                        {
                            SPLog.Err($"using textTile.");
                            itemView.Selected = false;
                            itemView.Selected = true;
                            tmpSelCityName = itemView.MainText;
                            inputFieldData.zipcode = GetCityItemByIndex(cityListSelectedIdx, CityParamter.CITY_CODE);
                        }
                        var itemData = cityListBridge.GetData(0, cityListSelectedIdx);
                        if (itemData != null)
                        {
                            SPLog.Err($"using data.");
                            itemData.isSelected = false;
                            itemData.isSelected = true;
                        }
                    }
                }
                else
                {
                    if (cityListBridge.IsValidItemIndex(0, cityListSelectedIdx))
                    {
                        var itemView = listVRight.GetLoadedItemView(0, cityListSelectedIdx) as TextTileSingleLine;
                        if (itemView != null)
                        {
                            SPLog.Err($"using textTile.");
                            itemView.Selected = false;
                        }
                        var itemData = cityListBridge.GetData(0, cityListSelectedIdx);
                        if (itemData != null)
                        {
                            SPLog.Err($"using data.");
                            itemData.isSelected = false;
                        }
                        cityListSelectedIdx = -1;
                    }
                }
            }
            catch (Exception e1)
            {
                SPLog.All(e1.ToString());
            }
        }
    }
}
