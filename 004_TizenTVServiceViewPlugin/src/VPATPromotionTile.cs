/*
 * Shows a promotion card as a tile, built from a preset whose element tree is addressed by string
 * keys such as "1-2-2-1". The constructor registers the "C_AppsTab_Promotion_Card" preset as
 * HorizontalCardPreset. Create then builds a RoundedCard from that preset, caches its elements in
 * fields by key, adds it to the view and fills it through UpdateView. UpdateView parses the
 * entity's UI JSON and picks either a big-image layout or a thumbnail-plus-text layout, then
 * applies corner rounding and the image resource. Destroy disposes the cached child elements
 * first, then the card, then the base.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.UIFW.UIConfig;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.UIKit.ComponentEx;
using System.Globalization;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPATPromotionTile : VPATTileView
    {
        /// <summary>
        /// Alloc passes this as the class id of each tile it creates.
        /// </summary>
        public static readonly string CLASS_ID = "VPATPromotionTile";

        /// <summary>
        /// Doxygen returns this text unchanged.
        /// </summary>
        public static readonly string DOXYGEN =
            "This ViewPlugin is used to display VPATGenreContentTile in GameApp.\n" +
            "@Required Item : focused_icon. title\n";

        /// <summary>
        /// The card owns the element tree. The fields below only point into it: Create fills them
        /// by key, and a field stays null if its key is missing or holds another element type.
        /// </summary>
        protected RoundedCard imageCard;
        private Layout cardBg;
        private Layout textBg;

        protected ImageBox cardImage;
        protected TextBox appTitle;
        protected TextBox appDescription;
        protected TextBox promotionTimePeriod;
        /// <summary>
        /// Filled by rmInstance.GetLocalPath in UpdateView, then copied into mainImageResource.
        /// </summary>
        private string imageURL;

        /// <summary>
        /// The same size is used for the card, for the full-tile big image and for MyFluxView.
        /// </summary>
        protected override UnitSize TileSize => new UnitSize(VPATCommonDefine.BenefitForYou_CATEGORY_TILE_W,
                                                            VPATCommonDefine.BenefitForYou_CATEGORY_TILE_H);

        public VPATPromotionTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            VPATLogger.Error("");
            // Registering in the constructor puts the preset name in place before Create builds a
            // RoundedCard with it on this instance.
            PresetManager.RegisterPreset("C_AppsTab_Promotion_Card", typeof(HorizontalCardPreset));
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            imageCard = new RoundedCard("C_AppsTab_Promotion_Card", 2)
            {
                Name = "AppsTab_Promotion_Card",
                UnitSize = this.TileSize
            };

            // Rounds the card's "Background" element and gives it the plane theme colour preset.
            UIPlate title = imageCard.GetElement("Background") as UIPlate;
            if (title != null)
            {
                VPATLogger.Error("");
                title.RoundCornerEnabled = true;
                title.ThemeBackgroundColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_PLANE_230;
            }

            // Each lookup uses "as", so a missing or mistyped element leaves its field untouched.
            // Later code reaches textBg, appTitle and appDescription through "?.", but UpdateView
            // uses cardImage directly, so if cardImage is null UpdateView ends in its catch block.
            Layout layoutCardBg = imageCard.GetElement("1-2") as Layout;
            if (layoutCardBg != null)
            {
                this.cardBg = layoutCardBg;
            }

            ImageBox imageBoxCard = imageCard.GetElement("1-2-1") as ImageBox;
            if (imageBoxCard != null)
            {
                this.cardImage = imageBoxCard;
            }

            Layout layout = imageCard.GetElement("1-2-2") as Layout;
            if (layout != null)
            {
                this.textBg = layout;
            }

            TextBox textBoxTitle = imageCard.GetElement("1-2-2-1") as TextBox;
            if (textBoxTitle != null)
            {
                this.appTitle = textBoxTitle;
            }

            TextBox textBoxDescription = imageCard.GetElement("1-2-2-2") as TextBox;
            if (textBoxDescription != null)
            {
                this.appDescription = textBoxDescription;
            }

            TextBox textBoxPromotionTimePeriod = imageCard.GetElement("1-2-2-3") as TextBox;
            if (textBoxPromotionTimePeriod != null)
            {
                this.promotionTimePeriod = textBoxPromotionTimePeriod;
            }

            // Fixed policies on both axes keep the card at the TileSize given above.
            imageCard.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            imageCard.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            // Touch and Tap input are switched off on the card itself.
            imageCard.InputEnabler["Touch"] = false;
            imageCard.InputEnabler["Tap"] = false;

            // The card is laid out and added to the view before UpdateView fills it, and
            // UpdateView lays it out again when it finishes.
            imageCard.UpdateLayout();
            myView.Add(imageCard);

            UpdateView(entity);
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            VPATLogger.Error("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATPromotionTile(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            VPATLogger.Error("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            VPATLogger.Error($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Runs the base update first, then rebuilds this tile's content from the same entity.
        /// </summary>
        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// An exception inside the try, such as a null UIJson (JsonNode.Parse throws on null) or
        /// JSON that is not an object, is only logged. The UpdateLayout call after the try still
        /// runs.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            try
            {
                JsonObject json = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();

                // A missing "bigImage" key yields null, which IsNullOrWhiteSpace treats as blank,
                // so the tile falls back to thumbnail mode.
                if (!string.IsNullOrWhiteSpace(json["bigImage"]?.ToFullString()))
                {
                    VPATLogger.Error("promotion type is big image");
                    // In big-image mode the text column, title and description are hidden, and the
                    // image takes the whole tile with every corner rounded.
                    rmInstance.GetLocalPath(entity, json["bigImage"]?.ToFullString(), out imageURL);

                    textBg?.Hide();
                    appTitle?.Hide();
                    appDescription?.Hide();

                    cardImage.UnitSize = new UnitSize(VPATCommonDefine.BenefitForYou_CATEGORY_TILE_W,VPATCommonDefine.BenefitForYou_CATEGORY_TILE_H);
                    cardImage.RoundCornerEnabled = true;
                    cardImage.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.All;
                }
                else
                {
                    VPATLogger.Error("promotion type is Thumbnail + text");
                    rmInstance.GetLocalPath(entity, json["thumbnail"]?.ToFullString(), out imageURL);

                    // These Show calls must come before UpdateText, which hides the description
                    // again when it is blank.
                    textBg?.Show();
                    appTitle?.Show();
                    appDescription?.Show();

                    // In thumbnail mode the image shrinks to thumbnail size and the text column
                    // fills the rest of the horizontal card.
                    cardImage.UnitSize = new UnitSize(VPATCommonDefine.BenefitForYou_CATEGORY_Thumbnail_W, VPATCommonDefine.BenefitForYou_CATEGORY_Thumbnail_H);
                    UpdateText(json);

                    // The two branches round opposite pairs of corners, so the thumbnail's rounded
                    // side follows the layout direction when the OSD is reversed.
                    if (AppsPPUtils.Instance.IsOSDReversed())
                    {
                        VPATLogger.Error("RTL style");
                        cardImage.UnitCornerRadius = new Vector4(0, 3, 3, 0);
                    }
                    else
                    {
                        VPATLogger.Error("LTR style");
                        cardImage.UnitCornerRadius = new Vector4(3, 0, 0, 3);
                    }

                }

                // This runs after both branches on purpose. On a device without round-corner
                // support it turns rounding off on both the card and the image, overriding what
                // the branches set.
                if (AppsPPUtils.Instance.IsRoundCornerSupport())
                {
                    imageCard.RoundCornerEnabled = true;
                    imageCard.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.All;
                }
                else
                {
                    VPATLogger.Error("device dont't support RoundCorner");
                    imageCard.RoundCornerEnabled = false;
                    cardImage.RoundCornerEnabled = false;
                }

                VPATLogger.Error("imageURL : " + imageURL);
                // mainImageResource must be set before UpdateImageBasedOnDummy, which reads it.
                mainImageResource = imageURL;
                this.MyFluxView.UnitSize = TileSize;

                UpdateImageBasedOnDummy();
                VPATLogger.Error("UpdateView over");
            }
            catch (global::System.Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }

            // It sits outside the try, so the card is laid out again even when the update failed.
            imageCard.UpdateLayout();

        }

        /// <summary>
        /// Each text element is written only when its value differs from the current text. A
        /// missing "title" becomes an empty string.
        /// </summary>
        private void UpdateText(JsonObject uiJson)
        {
            VPATLogger.Error("");
            try
            {
                if (appTitle != null)
                {
                    string title = uiJson?["title"]?.ToFullString() ?? "";
                    if (appTitle.Text != title)
                    {
                        appTitle.Text = title;
                    }
                    VPATLogger.Error("title = " + appTitle.Text);
                }
                if (appDescription != null)
                {
                    string description = uiJson?["description"]?.ToFullString() ?? "";
                    // A blank description hides the element and keeps its old text. A non-blank
                    // one does not call Show here; it relies on the Show done earlier in
                    // UpdateView.
                    if (string.IsNullOrWhiteSpace(description))
                    {
                        appDescription.Hide();
                    }
                    else
                    {
                        if (appDescription.Text != description)
                        {
                            appDescription.Text = description;
                        }
                    }
                    VPATLogger.Error("description = " + appDescription.Text);
                }
                if (promotionTimePeriod != null)
                {
                    // The period text is empty when the JSON has no start or end date (see
                    // GetTimePeriodText).
                    var timePeriodText = GetTimePeriodText(uiJson);
                    if (promotionTimePeriod.Text != timePeriodText)
                    {
                        promotionTimePeriod.Text = timePeriodText;
                    }
                    VPATLogger.Error("timePeriod = " + promotionTimePeriod.Text);
                }
            }
            catch (global::System.Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Returns an empty string only when both "startDate" and "endDate" are blank. Otherwise
        /// each value is parsed in the invariant-culture form "yyyy-MM-dd HH:mm:ss", cut to its
        /// "yyyy-MM-dd" date part and formatted by GetDateWithSIDType.
        /// </summary>
        private string GetTimePeriodText(JsonObject uiJson)
        {
            VPATLogger.Error("");
            string timePeriodText = "";
            string startDateText = "";
            string endDateText = "";
            if (string.IsNullOrWhiteSpace(uiJson["startDate"]?.ToFullString())
                && string.IsNullOrWhiteSpace(uiJson["endDate"]?.ToFullString()))
            {
                return timePeriodText;
            }
            // Both parses share one try. If the start date fails, both parts stay empty; if only
            // the end date fails, the start part is kept. In every case the label and separators
            // are still returned, for example "<label> :  ~ " when both are empty.
            try
            {
                DateTime startDate = DateTime.ParseExact(uiJson?["startDate"]?.ToFullString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                startDateText = AppsPPUtils.Instance.GetDateWithSIDType(startDate.Date.ToString("yyyy-MM-dd"));

                DateTime endDate = DateTime.ParseExact(uiJson?["endDate"]?.ToFullString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                endDateText = AppsPPUtils.Instance.GetDateWithSIDType(endDate.Date.ToString("yyyy-MM-dd"));
            }
            catch (global::System.Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }
            // The result has the form "<label> : <start> ~ <end>", with the label taken from the
            // language resources.
            timePeriodText = AppsLanguageResources.GetText("TV_SID_PROMOTION_AVAIALBE_FOR") + " : " + startDateText + " ~ " + endDateText;
            VPATLogger.Error("timePeriodText: " + timePeriodText);
            return timePeriodText;
        }

        /// <summary>
        /// Disposes the cached child elements through EraseUtil. Each field is passed by ref.
        /// </summary>
        private void OnDestroy()
        {
            EraseUtil.DisposeAndEraseComponent<ImageBox>(ref cardImage);
            EraseUtil.DisposeAndEraseComponent<TextBox>(ref appTitle);
            EraseUtil.DisposeAndEraseComponent<TextBox>(ref appDescription);
            EraseUtil.DisposeAndEraseLayout(ref textBg);
            EraseUtil.DisposeAndEraseLayout(ref cardBg);
        }

        /// <summary>
        /// Children are disposed before the card that contains them, and the base is destroyed
        /// last.
        /// </summary>
        public override void Destroy()
        {
            OnDestroy();
            EraseUtil.DisposeAndEraseComponent<RoundedCard>(ref imageCard);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
        /// <summary>
        /// Runs the base logic first. Then a dummy tile gets an empty ResourceUrl, and a real tile
        /// gets mainImageResource as set by UpdateView.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            base.UpdateImageBasedOnDummy();
            if (cardImage != null)
            {
                if (isDummy)
                {
                    VPATLogger.Error("set resource null");
                    cardImage.ResourceUrl = "";
                }
                else
                {
                    VPATLogger.Error("set resource URL");
                    cardImage.ResourceUrl = this.mainImageResource;
                }
            }
        }
        /// <summary>
        /// Builds the child elements under the same keys that Create looks up: the image at
        /// "1-2-1", the text column at "1-2-2", and title, description and period at "1-2-2-1" to
        /// "1-2-2-3".
        /// </summary>
        public class CardCustomPresetBase : CardPresetBase
        {
            public CardCustomPresetBase()
            {
                VPATLogger.Error("");
                ImageBox imageBoxCard = new ImageBox()
                {
                    ScaleType = ImageBox.ScaleTypes.ScaleCrop,
                };
                // The image drops to 0.3 opacity while pressed and returns to full opacity in the
                // basic state.
                imageBoxCard.UpdateStateProperty(StateUtility.Pressed, "Opacity", 0.3f);
                imageBoxCard.UpdateStateProperty(StateUtility.Basic, "Opacity", 1f);
                imageBoxCard.ScaleType = ImageBox.ScaleTypes.ScaleCrop;
                this.AddToElementTree("1-2-1", imageBoxCard);

                // A vertical column that holds the three text elements, aligned to the middle left
                // with no gap between items.
                Layout rectBackgroundBox = new Layout(LayoutTypes.LinearVertical)
                {
                    UnitSize = new UnitSize(96, 35),
                };
                rectBackgroundBox.LayoutParam.ItemGap = 0;
                rectBackgroundBox.LayoutParam.Align = Aligns.MiddleLeft;
                this.AddToElementTree("1-2-2", rectBackgroundBox);

                // The title wraps as multi-line text and ends in an ellipsis when it overflows.
                TextBox textBoxTitle = new TextBox("C_TextBoxMultiLine_01")
                {
                    Text = "",
                    UnitSize = new UnitSize(84, 14),
                    OverflowOption = TextBox.OverflowOptions.Ellipsis,
                    PointSize = 38,
                    ThemeColor = { ["TextColor"] = { ColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_INFO_190 } },
                    TextWeight = VPATCommonDefine.FONT_TYPE_700,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Bottom
                };
                this.AddToElementTree("1-2-2-1", textBoxTitle);

                // The description is a single line that scrolls as a marquee when it overflows.
                TextBox textBoxDescription = new TextBox("C_TextBoxSingleLine_01")
                {
                    Text = "",
                    UnitSize = new UnitSize(84, 5),
                    OverflowOption = TextBox.OverflowOptions.Marquee,
                    PointSize = Constant.T24,
                    ThemeColor = { ["TextColor"] = { ColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_INFO_190 } },
                    TextWeight = VPATCommonDefine.FONT_TYPE_500,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center
               };

                this.AddToElementTree("1-2-2-2", textBoxDescription);


                // The promotion period uses a colour chip rather than a colour preset, and ends in
                // an ellipsis when it overflows.
                TextBox textBoxPromotionTimePeriod = new TextBox("C_TextBoxMultiLine_01")
                {
                    Text = "",
                    UnitSize = new UnitSize(84, 12),
                    OverflowOption = TextBox.OverflowOptions.Ellipsis,
                    PointSize = Constant.T28,
                    ThemeColor = { ["TextColor"] = { ColorChip = VPATCommonDefine.TEXT_COLOR_CHIP_POINT_290 } },
                    TextWeight = VPATCommonDefine.FONT_TYPE_600,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Top
                };

                this.AddToElementTree("1-2-2-3", textBoxPromotionTimePeriod);

            }
        }

        /// <summary>
        /// C# runs the base constructor first, so the "1-2-x" children are added to the element
        /// tree before this "1-2" container.
        /// </summary>
        public class HorizontalCardPreset : CardCustomPresetBase
        {
            public HorizontalCardPreset()
            {
                Layout layout = new Layout(LayoutTypes.LinearHorizontal)
                {
                    UnitSize = new UnitSize(VPATCommonDefine.BenefitForYou_CATEGORY_TILE_W, VPATCommonDefine.BenefitForYou_CATEGORY_TILE_H)
                };
                layout.RoundCornerEnabled = true;
                // The pivot point is assigned only when PivotPointCenter is non-null; the parent
                // origin is always set to centre.
                if(Position.PivotPointCenter != null)
                    layout.PivotPoint = Position.PivotPointCenter;
                layout.ParentOrigin = Position.ParentOriginCenter;
                layout.PositionUsesPivotPoint = true;
                layout.LayoutParam.Align = Aligns.MiddleCenter;
                layout.LayoutParam.Padding.Left = 0;
                layout.LayoutParam.Padding.Right = 0;
                layout.LayoutParam.ItemGap = 0;
                layout.RoundCornerEnabled = true;

                this.AddToElementTree("1-2", layout);

            }
        }
    }
}
