using Tizen.NUI;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using System;
using System.Linq;
using Tizen.TV.UIFW.UIConfig;
using System.Globalization;
using System.Threading.Tasks;
using Tizen.TV.FLUX;
using Component = Tizen.TV.FLUX.Component;


using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// NListAdapter의 callback 함수를 Component와 연결 시켜주는 Bridge
    /// </summary>
    class DataBridge : NListBridge
    {
        private List<List<Object>> mDatas = null;
        private string titleText = " ";
        private RandomNumberGenerator RNG = new RandomNumberGenerator(TimeMgr.GetLaunchedTime());

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="datas"></param>
        public DataBridge(List<List<Object>> datas)
        {
            this.mDatas = datas;
        }

        public DataBridge(List<Object> datas)
        {
            List<Object> newDatas = datas;
            this.mDatas = new List<List<Object>> { newDatas };
        }

        /// <summary>
        /// You have to be override and return view type. (api level 6)
        /// NListViewItem dependes on a item type of NListAdapter.
        /// NListAdapter calls this method to make each view item.
        /// </summary>
        /// <param name="groupIndex">group position</param>
        /// <param name="itemIndex">item position</param>
        /// <returns>view type value</returns>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            if (groupIndex < 0 || itemIndex < 0 || mDatas == null || mDatas.Count <= 0
                 || mDatas[0].Count <= itemIndex)
            {
                SearchLogger.Log("-----error groupIndex:[" + groupIndex + "], itemIndex:[" + itemIndex
                + "], listItemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                // "-1" matches no case in OnCreateItemView, so it falls through to the generic
                // ThumbBaseView.
                return (-1).ToString();
            }


            // The first matching type wins, so option models are checked before the BaseModel
            // cast.
            SearchOptionModel searchOptionModel = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (searchOptionModel != null)
            {
                return searchOptionModel.viewType.ToString();
            }

            BaseModel model = mDatas[groupIndex][itemIndex] as BaseModel;
            if (model != null)
            {
                return model.itemViewType.ToString();
            }

            // Plain strings are hint texts. Type 40000 is the view type OnCreateItemView maps to
            // HintTextButtonBasicText.
            if (mDatas[groupIndex][itemIndex] is string)
            {
                return (40000).ToString();
            }

            return "";
        }

        /// <summary>
        /// You have to be override and return view instance.
        /// The method is called by NListAdapter.
        /// </summary>
        /// <param name="viewType">view type value of each item</param>
        /// <returns>view instance for making view items</returns>
        public override Component.Component OnCreateItemView(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            // View types must be integer strings. Any value not listed falls through to the
            // generic tile below.
            switch (int.Parse(viewType, CultureInfo.InvariantCulture))
            {
                case 1:
                    return new AppsThumbView();

                case 3:
                case 5:
                    return new ChannelThumbView();

                case 2:
                case 6:
                    return new ProgramThumbView();

                case 8:
                case 9:
                    return new UGThumbView();

                case 10006:
                case 10007:
                    return new RecentUGThumbView();

                case 7:
                    return new YoutubeThumbView();

                case 12:
                    return new USBThumbView();

                case 13:
                    return new GameThumbView();

                case 10004:
                    return new RecentGameThumbView();

                case 10001:
                    return new RecentAppsThumbView();

                case 10005:
                    return new RecentProgramThumbView();

                case 10002:
                case 10003:
                    return new RecentThumbView();


                case 20001:
                    return new SearchOptionView();

                case 40000:
                    return new HintTextButtonBasicText("C_ButtonBasicText_01", "hintTextButton");
            }


            Component.Component itemView = new ThumbBaseView("C_ImageTileBasic_01");
            return itemView;
        }

        /// <summary>
        /// You have to be override. The method is called by NListAdapter.
        /// You can be update or start relevant timer(or thread) to updating item view
        /// whenever OnItemViewChnaged is called with the specific position.
        /// </summary>
        /// <param name="itemView">item view instance to update</param>
        /// <param name="groupIndex">group position</param>
        /// <param name="itemIndex">item position</param>
        public override void OnBindItemView(Component.Component itemView, int groupIndex, int itemIndex)
        {
            if (groupIndex < 0 || itemIndex < 0 || mDatas == null || mDatas.Count <= 0 || mDatas[0].Count <= itemIndex)
            {
                SearchLogger.Log("-----error groupIndex:[" + groupIndex + "], itemIndex:[" + itemIndex
                + "], listItemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }

            if (itemView == null)
            {
                SearchLogger.Log("-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }

            SearchOptionModel searchOptionModel = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (searchOptionModel != null)
            {
                SearchOptionView searchOptionView = itemView as SearchOptionView;
                if (searchOptionView != null)
                {
                    searchOptionView.BindData(searchOptionModel);
                    FunctionProvider.Instance.UpdateLayout(searchOptionView, "");
                    SizeChanged?.Invoke(itemView);
                    return;
                }
            }

            string hintString = mDatas[groupIndex][itemIndex] as string;
            if (hintString != null)
            {
                HintTextButtonBasicText hintTextView = itemView as HintTextButtonBasicText;
                if (hintTextView != null)
                {
                    hintTextView.Text = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_BIXBY_CLIENT_QUTOTATION_MIX, hintString);
                    FunctionProvider.Instance.UpdateLayout(hintTextView, "");
                    SizeChanged?.Invoke(itemView);
                    return;
                }
            }


            BaseModel model = mDatas[groupIndex][itemIndex] as BaseModel;
            // Option or hint data bound to a view of another class also ends up here, and is
            // rejected unless the view is a ThumbBaseView.
            ThumbBaseView ti = itemView as ThumbBaseView;
            if (ti == null)
            {
                SearchLogger.Log("-----error itemView is not ThumbBaseView ");
                return;
            }

            // BindItemView runs first, so the image URL it sets can be overridden by the CSF
            // branch or handed to the download manager below.
            ti.BindItemView(model);

            //csf thumbnail는 여기서 처리
            MyContentModel csfModel = mDatas[groupIndex][itemIndex] as MyContentModel;
            if (csfModel != null)
            {
                // A thumbnail that was never requested and has no path shows the default image and
                // gets a delayed request. Once a request is done but the path is still empty, only
                // the default image is shown and nothing is requested again.
                if (!csfModel.csfModel.thumbnailReqDone && string.IsNullOrEmpty(csfModel.csfModel.thumbnailPath))
                {
                    (ti as ImageTileBase).MainImageResourceURL = ResourceManager.GetCSFSDefaultThumbnail();
                    // Stagger the first thumbnail request so tiles bound together don't all ask at
                    // once. When getNext() is non-negative, the delay is 600 to 2700 ms in 300 ms
                    // steps; for example, 13 % 8 = 5, then (5 + 2) * 300 = 2100 ms.
                    doStartLazyUpdateCSF(ti, csfModel.csfModel, ((RNG.getNext() % 8) + 2) * 300);
                }
                else if (string.IsNullOrEmpty(csfModel.csfModel.thumbnailPath))
                {
                    //CSFS thumbnail이 사라진 후 다시 Bixby launching 된 경우
                    (ti as ImageTileBase).MainImageResourceURL = ResourceManager.GetCSFSDefaultThumbnail();
                }
                else
                {
                    (ti as ImageTileBase).MainImageResourceURL = csfModel.csfModel.thumbnailPath;
                }

            }
            else if (mDatas[groupIndex][itemIndex] is UgModel || StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                // Only http URLs set by BindItemView are fetched this way; other URLs stay on the
                // tile as they are.
                if (!string.IsNullOrEmpty((ti as ImageTileBase).MainImageResourceURL) &&
                    (ti as ImageTileBase).MainImageResourceURL.StartsWith("http")
                    )
                {
                    // The download is started from the current URL before that URL is replaced, so
                    // this call must stay ahead of the assignment below. Until then the tile shows
                    // the default thumbnail.
                    ImageDownloadManager.Instance.DownloadOnceOnThumbnailBaseView(ti, (ti as ImageTileBase).MainImageResourceURL);
                    (ti as ImageTileBase).MainImageResourceURL = ResourceManager.GetCSFSDefaultThumbnail();
                }

            }

            // SizeChanged is raised on every successful bind path so listeners can re-measure the
            // item.
            SizeChanged?.Invoke(itemView);
        }

        /// <summary>
        /// This is fire-and-forget: OnBindItemView returns before the request is sent. Nothing
        /// cancels the request if the tile is destroyed or rebound during the delay.
        /// </summary>
        private async void doStartLazyUpdateCSF(ThumbBaseView ti, CSFModel csf, int delay)
        {
            SearchLogger.Log("Do start Lazy Thumbnail Req. delay(ms): " + delay);
            await Task.Delay(delay);
            CSFWrapper.Instance.RequestThumbnail(csf);
        }

        private async void testLazyLoading(ThumbBaseView ti, int delay)
        {
            SearchLogger.Log("Do start Lazy Thumbnail Req. delay(ms): " + delay);
            await Task.Delay(delay);
            ti.MarkAsFailed();
        }

        public override void OnDestroyGroupTitle(Component.Component titleView)
        {
            if (titleView != null)
            {
                // The title is detached from its parent before it is disposed.
                titleView.Unparent();
                titleView.Dispose();
                titleView = null;
            }
        }

        public override void OnDestroyItemView(Component.Component tile)
        {
            if (tile != null)
            {
                (tile as ThumbBaseView)?.DisposeImageItem();

                tile.Dispose();
                tile = null;
            }
        }


        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (mDatas != null && mDatas.Count > 0)
            {
                SearchLogger.Log("--");
                return mDatas[groupIndex].Count;
            }

            return 0;
        }

        /// <summary>
        /// You have to be override and return view instance.
        /// The method is called by NListAdapter.
        /// Before that OnCreateItemView is called, the method is called by NListAdapter.
        /// </summary>
        /// <param name="titleType">title type value</param>
        /// <returns>view instance for making title item views</returns>
        public override Component.Component OnCreateGroupTitle(string titleType)
        {
            var titleView = new TextBox("C_TextBoxSingleLine_01")
            {
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_600",
                UnitSize = new UnitSize(212, 6)
        };
            // Projector models use a different colour chip and a heavier weight than the defaults
            // set above.
            if (TVStatusGetter.Instance.IsProjector())
            {
                titleView.ThemeTextColorChip = "CC_Basic1100";
                titleView.TextWeight = "QuavilorOneUI_700";
            }
            return titleView;
        }

        /// <summary>
        /// You have to be override. The method is called by NListAdapter.
        /// You can be update or start relevant timer(or thread)
        /// to updating title view whenever OnTitleViewChanged is called with the specific position.
        /// </summary>
        /// <param name="titleView">title view instance to update</param>
        /// <param name="groupIndex">Group position</param>
        public override void OnBindGroupTitle(Component.Component titleView, int groupIndex)
        {
            SearchLogger.Log("");

            if (titleView is TextBox tv)
            {
                SearchLogger.Log("width=>" + CommonDefine.SCREEN_W + "height:=>" + CommonDefine.SCREEN_H);
                UnitSize unitSize = new UnitSize(unitWidth: 212, unitHeight: 6);
                //IF Screen is portrait mode
                if (CommonDefine.SCREEN_W < CommonDefine.SCREEN_H)
                {
                    unitSize = new UnitSize(unitWidth: 107, unitHeight: 6);
                }
                // The unit size is assigned only when it differs from the current one.
                if (tv.UnitSize != unitSize)
                {
                    SearchLogger.Log("update!");
                    tv.UnitSize = unitSize;
                }
                // Every group shows the same shared title text.
                tv.Text = titleText;
            }

        }

        /// <summary>
        /// Every item height unit is 1, item view sizeHeight is 2.
        /// You have to be override and return expected item width unit size.
        /// This method is used to check if item count of the viewport visible is enough to fill the viewport width.
        /// Since to do that needs to get all item width before OnBindItemView calls
        /// this method will be called alot.
        /// </summary>
        /// <param name="groupIndex">group's position</param>
        /// <param name="itemIndex">item's position</param>
        /// <returns>expected item width unit</returns>
        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            int itemWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W;
            int itemHeight = CommonDefine.RESULT_ITEM_UNIT_H;
            // The width comes from the model's thumbnail ratio through the lookup table. Option
            // items get a fixed width, and everything else keeps the 16:9 default. The height is
            // RESULT_ITEM_UNIT_H in every branch.
            BaseModel model = mDatas[groupIndex][itemIndex] as BaseModel;
            if (model != null)
            {
                itemWidth = ThumbBaseView.thumbnailWidth[model.thumbnailRatioType];
            }
            else if (mDatas[groupIndex][itemIndex] is SearchOptionModel)
            {
                itemWidth = CommonDefine.SEARCH_OPTION_ITEM_W;
                itemHeight = CommonDefine.RESULT_ITEM_UNIT_H;
            }
            SearchLogger.Log("item[" + itemIndex + "] -- itemWidth=" + itemWidth + ", itemHeight" + itemHeight);
            return new UnitSize(unitWidth: itemWidth, unitHeight: itemHeight);
        }

        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            int itemWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W;

            BaseModel model = mDatas[groupIndex][itemIndex] as BaseModel;
            if (model != null)
            {
                itemWidth = ThumbBaseView.thumbnailWidth[model.thumbnailRatioType];
            }

            // Only BaseModel entries change the width here before it is converted from units to
            // pixels.
            return Tizen.TV.FLUX.DisplayMetrics.Instance.UnitToPixel(itemWidth);

        }

        /// <summary>
        /// groupIndex is ignored; there is a single title.
        /// </summary>
        public string GetTitleText(int groupIndex)
        {
            return titleText;
        }

        public void SetTitleText(String title)
        {
            titleText = title;
            // The title is kept for group 0 only.
            NotifyTitleChanged(0);

        }

        /// <summary>
        /// Only group 0 is readable through this accessor.
        /// </summary>
        public Object GetData(int itemIndex)
        {
            if (mDatas != null && mDatas.Count > 0 && itemIndex >= 0 && mDatas[0].Count > itemIndex)
            {
                SearchLogger.Log("--");
                return mDatas[0][itemIndex];
            }

            return null;
        }

        public void UpdateData()
        {
            SearchLogger.Log("-----");
            // Refreshes every item of group 0, starting at index 0.
            NotifyDataChanged(0, 0, mDatas[0].Count);


        }

        public void ResetData(List<Object> datas)
        {
            // The given list is stored as is, as the only group.
            this.mDatas = new List<List<Object>> { datas };

            NotifyDataReset(focus: true);
        }

        public void UpdateItem(int index)
        {
            SearchLogger.Log("----- start index:" + index);
            // The index is validated against group 0, the only group that gets notified.
            if (index < 0 || mDatas == null || mDatas[0] == null || index >= mDatas[0].Count)
            {
                SearchLogger.Log("----- error , return !!!");
                return;
            }
            NotifyDataChanged(0, index, 1);
            SearchLogger.Log("----- end");
        }


    }
}
