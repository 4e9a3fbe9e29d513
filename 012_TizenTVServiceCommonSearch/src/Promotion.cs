/*
 * Shows a centered promotion block of two fixed-size multi-line text boxes stacked vertically: a
 * localized title, and a message fetched from TVStatusGetter. The constructor builds both boxes
 * and subscribes to the language-change event. The handler re-reads both strings and requests a
 * relayout. Dispose unsubscribes before disposing the boxes, so the handler cannot run against
 * freed views. A high-contrast change swaps the background image only when one is already set.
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
    class Promotion : Layout
    {
        private TextBox title;
        private TextBox message;
        private string allText;

        /// <summary>
        /// Sizes are in layout units; title and message share the 133-unit width, so both center in
        /// the same column.
        /// </summary>
        private static readonly int TITLE_H = 7;
        private static readonly int TITLE_W = 133;
        private static readonly int MESSAGE_H = 10;
        private static readonly int MESSAGE_W = 133;

        public Promotion():base(LayoutTypes.VLayout)
        {
            SearchLogger.Log("---start---");

            this.Name = "Promotion";
            // Both resize policies fit the children, so the block takes the size of the two boxes
            // stacked with no gap.
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            this.LayoutParam.Align = Aligns.CENTER_VERTICAL;
            this.LayoutParam.ItemGap = 0;

            CreateText();

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);

            SearchLogger.Log("---end---");
        }

        protected override void Dispose(DisposeTypes type)
        {
            SearchLogger.Log("---start---");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);

            // Each box is detached from this layout before it is disposed, and only then does the
            // base class dispose the layout itself.
            title.Unparent();
            title.Dispose();

            message.Unparent();
            message.Dispose();

            base.Dispose(type);

            SearchLogger.Log("---end---");
        }

        void CreateText()
        {
            SearchLogger.Log("---start---");
            title = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "PromotionTitle",
                UnitSizeHeight = TITLE_H,
                UnitSizeWidth = TITLE_W,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = 2,
                PointSize = Constant.T36,
                TextWeight = "QuavilorOneUI_400",
                Text = TextResources.Resources.TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT
            };
            title.ThemeColor["TextColor"].ColorChip = "CC_Point380";
            this.Add(title);

            message = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "PromotionMessage",
                UnitSizeHeight = MESSAGE_H,
                UnitSizeWidth = MESSAGE_W,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                OverflowOption = 2,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                Text = TVStatusGetter.Instance.GetPromtionMessage()
            };
            message.ThemeColor["TextColor"].ColorChip = "CC_SearchPoint60";
            this.Add(message);

            SearchLogger.Log("---end---");
        }

        void OnLanguageChangeCB(object para)
        {
            SearchLogger.Log("---start---");
            // Both strings are fetched again for the new language, and UpdateLayout then
            // re-measures the block because the text lengths may change.
            title.Text = TextResources.Resources.TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT;
            message.Text = TVStatusGetter.Instance.GetPromtionMessage();
            FunctionProvider.Instance.UpdateLayout(this, "");
            SearchLogger.Log("---end---");
        }

        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            base.OnHighContrastChanged(sender, e);

            // A null or empty background is left alone; only a block that already has a background
            // gets the high-contrast banner from ResourceManager.
            if (!string.IsNullOrEmpty(BackgroundImage)) {
                BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
            }
        }
    }
}
