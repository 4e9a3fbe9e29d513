/*
 * Defines the history list models, two fixed-size item components and a Bridge adapter that
 * exposes the models as a single group. Each model's viewType string drives the adapter's steps.
 * GetItemViewType reads it, OnCreateItemView builds a KButtonBasicText or TipIconButton for it,
 * OnBindItemView copies the model fields onto that view and GetItemSize returns the matching fixed
 * size. Unrecognised types get no view and a zero size. ResetData and SetTitleText notify the
 * list, while Clear does not.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using TextResources = SearchTextResources.TextResources;


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// viewType must be "KEYWORD" or "DELETE_BUTTON" for the bridge to create, bind and size an
    /// item; any other value yields no view and size 0×0.
    /// </summary>
    public class HistoryItemBaseModel
    {
        public string viewType;
    }

    public class KeywordItemModel : HistoryItemBaseModel
    {
        public string Text;
        public int index;
        public bool isVoiceQuery;
        public string rawData;
    }

    /// <summary>
    /// name, iconResourceURL, tipText and disable are copied onto a TipIconButton in
    /// OnBindItemView.
    /// </summary>
    public class TipIconButtonItemModel : HistoryItemBaseModel
    {
        public string name;
        public string iconResourceURL;
        public string tipText;
        public bool disable;
    }

    /// <summary>
    /// A square icon button of ICON_SIZE units, with a multi-line tooltip attached at the bottom
    /// arrow position; the button owns the tooltip and disposes it.
    /// </summary>
    internal class TipIconButton : ButtonBasicIcon
    {
        /// <summary>
        /// These statics are mutable. Changing them affects buttons built afterwards and the sizes
        /// GetItemSize reports, because it reads the same fields.
        /// </summary>
        public static int TOOLTIP_MAX_WIDTH = 50;
        public static int ICON_SIZE = 8;
        public Tooltip tooltip;

        public TipIconButton(string presetName = "C_ButtonBasicIcon_01", string name = null) : base(presetName, name)
        {
            UnitSizeHeight = ICON_SIZE;
            UnitSizeWidth = ICON_SIZE;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.SET_AS_FIXED;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.SET_AS_FIXED;
            tooltip = new Tooltip("C_TooltipMultiLine_02", "C_TooltipMultiLine_02");
            AttachTooltip(tooltip, Tooltip.ArrowImagePosition.BOTTOM);
            // The width cap is set after attaching and before the layout update, so the tooltip is
            // measured with the limit applied.
            tooltip.MultiLineMaxWidth = TOOLTIP_MAX_WIDTH;
            FunctionProvider.Instance.UpdateLayout(tooltip);
        }

        public void SetTipText(string tip)
        {
            tooltip.Label = tip;
        }

        public string GetTipText()
        {
            return tooltip.Label;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
                return;

            SearchLogger.Log("-----start");
            if (type == DisposeTypes.Explicit)
            {
                tooltip.Unparent();
                tooltip.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("-----end");
        }
    }

    // keyword item
    internal class KButtonBasicText : ButtonBasicText
    {
        /// <summary>
        /// GetItemSize returns these same fields, so item views and reported sizes stay equal (35×8
        /// units by default).
        /// </summary>
        public static int ITEM_W = 35;
        public static int ITEM_H = 8;

        public KButtonBasicText(string presetName = "C_ButtonBasicText_01", string name = "keyword_item") : base(presetName, name, CapsuleTypes.BOTH)
        {
            UnitSizeHeight = ITEM_H;
            UnitSizeWidth = ITEM_W;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.SET_AS_FIXED;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.SET_AS_FIXED;
            Focusable = true;
        }

    }

    internal class HistoryBridge : Bridge
    {
        /// <summary>
        /// Holds one group after construction or ResetData, and zero groups after Clear. The inner
        /// list is the caller's own list, not a copy.
        /// </summary>
        private List<List<Object>> mDatas;
        /// <summary>
        /// A single space is the title until SetTitleText replaces it.
        /// </summary>
        private string titleText = " ";

        public HistoryBridge(List<Object> datas)
        {
            mDatas = new List<List<Object>>() { datas };
        }

        /// <summary>
        /// An entry that is not a HistoryItemBaseModel, including null, logs and returns "", which
        /// OnCreateItemView maps to a null view.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            HistoryItemBaseModel model = mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;
            if (model == null)
            {
                SearchLogger.Log("-----error mDatas[" + groupIndex + "][" + itemIndex + "] == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return "";
            }
            return model.viewType;
        }

        /// <summary>
        /// Returns null for any type other than the two handled cases.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            Component tileView = null;
            switch (viewType)
            {
                case "KEYWORD":
                    tileView = new KButtonBasicText();
                    break;
                case "DELETE_BUTTON":
                    tileView = new TipIconButton();
                    break;
                default:
                    break;
            }

            return tileView;
        }

        /// <summary>
        /// When the view's type does not match the model's viewType, the item is left unbound
        /// without an error.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView == null)
            {
                SearchLogger.Log("-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }

            HistoryItemBaseModel model = mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;

            if (model != null)
            {
                switch (model.viewType)
                {
                    case "KEYWORD":
                        KButtonBasicText kbutton = itemView as KButtonBasicText;
                        if (kbutton != null)
                        {
                            // If a "KEYWORD" model is not a KeywordItemModel, the null-conditional
                            // sets the text to null instead of throwing.
                            kbutton.Text = (model as KeywordItemModel)?.Text;
                        }
                        break;

                    case "DELETE_BUTTON":
                        TipIconButton button = itemView as TipIconButton;
                        if (button != null)
                        {
                            TipIconButtonItemModel tileModel = model as TipIconButtonItemModel;
                            if (tileModel != null)
                            {
                                button.IconResourceURL = tileModel.iconResourceURL;
                                button.SetTipText(tileModel.tipText);
                                button.Disabled = tileModel.disable;
                                button.Name = tileModel.name;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            if(tile != null)
            {
                tile.Dispose();
                tile = null;
            }
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        /// <summary>
        /// Throws for any group index other than 0, and for index 0 too once Clear has emptied the
        /// outer list.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        public override string GetTitleText(int groupIndex)
        {
            return titleText;
        }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            // Dictionary.Add throws if the map already contains "Text", so callers must pass a map
            // without that key.
            propertyMap.Add("Text", titleText);
        }

        /// <summary>
        /// For example, a keyword item gives 35×8 and a delete button gives 8×8. A null model or
        /// unknown type gives 0×0.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            HistoryItemBaseModel model = mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;
            if (model != null)
            {
                switch (model.viewType)
                {
                    case "KEYWORD":
                        return new UnitSize(KButtonBasicText.ITEM_W, KButtonBasicText.ITEM_H);
                    case "DELETE_BUTTON":
                        return new UnitSize(TipIconButton.ICON_SIZE, TipIconButton.ICON_SIZE);
                    default:
                        break;
                }
            }
            return new UnitSize(0, 0);
        }

        public void SetTitleText(string title)
        {
            titleText = title;
            // Group 0 is the only group, so it is the only title that can change.
            NotifyTitleChanged(0);
        }

        /// <summary>
        /// Reads group 0 only; returns null when there is no group or itemIndex is at or past the
        /// item count.
        /// </summary>
        public Object GetData(int itemIndex)
        {
            if(mDatas != null && mDatas.Count > 0 && mDatas[0].Count > itemIndex)
            {
                SearchLogger.Log("--");
                return mDatas[0][itemIndex];
            }
            return null;
        }

        /// <summary>
        /// Replaces the data with the given list itself, then asks the list to rebuild through
        /// NotifyDataReset.
        /// </summary>
        public void ResetData(List<Object> datas)
        {
            SearchLogger.Log("----- start");
            mDatas = new List<List<Object>>() { datas };
            NotifyDataReset(true);
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Empties the inner lists, which are the caller's own lists, then drops the group. No
        /// notification is sent, so the list is not told the data changed.
        /// </summary>
        public void Clear()
        {
            if (mDatas == null)
                return;

            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }
            mDatas.Clear();
        }

    }

}
