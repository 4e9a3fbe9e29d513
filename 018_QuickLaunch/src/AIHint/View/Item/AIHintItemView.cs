/*
 * A focusable hint button, built on the Tizen FLUX toolkit, that shows one AIHintItem's text on a
 * plate image, sizes itself to that text and passes the item's fields on to callers. The
 * constructor builds the view tree once: a root VBox holds an absolute layout with the plate
 * image, the text, and a loading indicator that is attached only on demand. SetItemData binds the
 * item and fixes the width, either from the item or from the measured text clamped to a minimum
 * and an orientation-dependent maximum, and writes the result back to AIHintRepository. Focus and
 * hover both route to SetFocusedUI/SetUnFocusedUI, which read itemData, so SetItemData has to run
 * before those events.
 */
using QuickLaunch.Action;
using QuickLaunch.AIHint.View.Model;
using QuickLaunch.Apps.Model;
using QuickLaunch.Data.ActionMap;
using QuickLaunch.Data.AIHint;
using QuickLaunch.System;
using QuickLaunch.System.AutoRotation;
using QuickLaunch.TextResource;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.FLUX.Component.Loading;
using static Tizen.TV.FLUX.Component.StateUtility;

namespace QuickLaunch.AIHint.View.Item
{
    internal class AIHintItemView : ButtonBase
    {
        private Layout rootLayout;
        private TextBox mainText;
        private Layout newLayout;
        private ImageBox focusedImage;
        /// <summary>
        /// Created in CreateUI but only placed in rootLayout between ShowLoading and HideLoading.
        /// </summary>
        private Loading loading;

        /// <summary>
        /// Null until SetItemData is called; the getters, the plate path helpers and the hover log
        /// all read it.
        /// </summary>
        private AIHintItem itemData;

        /// <summary>
        /// Constructor
        /// </summary>
        public AIHintItemView(string preset = "C_ButtonBasicText_01", string name = null, CapsuleTypes capsuleType = CapsuleTypes.Common) : base(preset, name, capsuleType)
        {
            CreateUI();
            UpdateLayout();
        }

        /// <summary>
        /// The guard stops a second Dispose from running again; only explicit disposal unhooks the
        /// hover handler added in CreateUI.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                this.HoverEvent -= OnHoverEvent;
            }

            base.Dispose(type);
        }

        public void SetItemData(AIHintItem itemData)
        {
            this.itemData = itemData;

            // The plate is reset to the unfocused image because the new item's high-contrast flag
            // may select a different image.
            focusedImage.ResourceUrl = GetUnfocusedResourcePath();
            mainText.OverflowOption = FluxView.OverflowOptionType.WrapWord;
            mainText.Text = GetVoiceDataString(itemData.Data);

            int padding = 3;
            int textPaddingMargin = padding * 2;

            // The width is measured from the text just assigned plus 3 units of padding on each
            // side, e.g. a 20-unit text gives 26.
            int textWidth = mainText.UnitSizeWidth + textPaddingMargin;
            // An explicit ButtonWidth wins and skips the repository updates. With Ellipsis set,
            // the text is clipped to the width minus 6, e.g. 30 gives 24.
            if (itemData.ButtonWidth > 0)
            {
                textWidth = itemData.ButtonWidth;

                if (itemData.Ellipsis == true)
                {
                    mainText.OverflowOption = FluxView.OverflowOptionType.Clip;
                    mainText.UnitSizeWidth = textWidth - textPaddingMargin;
                }
                else
                {
                    mainText.OverflowOption = FluxView.OverflowOptionType.WrapWord;
                }
            }
            else
            {
                int itemMax = GetItemMax();
                // Text wider than the orientation limit is clamped. For example, a limit of 40 and
                // a measured 46 gives a 40-unit button with the text clipped to 34.
                if (textWidth > itemMax)
                {
                    textWidth = itemMax;
                    mainText.OverflowOption = FluxView.OverflowOptionType.Clip;
                    mainText.UnitSizeWidth = textWidth - textPaddingMargin;

                    //Text mainText의 calc width를 계산하면 text는 이미 조정된후라서 text 자체의 width를 사용할 수 없게됨.
                    //그래서 여기서 AIHintItemData에서 ellipsis를 수동으로 set해줌
                    AIHintRepository.GetInstance().SetEllipsis(itemData, true);
                }
                else
                {
                    // Short text is widened to the minimum, so small hints keep a common size
                    // while the text stays centered.
                    if (textWidth < ViewConstants.AIHintItemMin)
                    {
                        textWidth = ViewConstants.AIHintItemMin;
                    }
                    mainText.OverflowOption = FluxView.OverflowOptionType.WrapWord;
                }

                // The final width is stored whether it was clamped or not.
                AIHintRepository.GetInstance().SetTextLength(itemData, textWidth);
            }

            // The button and both layouts share the width. The plate is 2 units wider, and the
            // button is 10 units tall against 8-unit layouts, so the plate fills the 10-unit
            // height.
            this.UnitSizeWidth = textWidth;
            rootLayout.UnitSizeWidth = textWidth;
            newLayout.UnitSizeWidth = textWidth;
            focusedImage.UnitSizeWidth = textWidth + 2;
            this.UnitSizeHeight = 10;
            UpdateLayout();
        }

        /// <summary>
        /// The orientation is read only when SetItemData runs, so rotating later does not resize
        /// the item until data is set again.
        /// </summary>
        private int GetItemMax()
        {
            var rotationState = AutoRotationController.GetInstance().GetRotationState();
            if (rotationState == RotationState.Portrait)
            {
                return ViewConstants.AIHintItemPortraitMax;
            }

            return ViewConstants.AIHintItemLandscapeMax;
        }

        /// <summary>
        /// The spinner is centered over the item, and the plate and text are dimmed to 20% opacity
        /// while it shows.
        /// </summary>
        public void ShowLoading()
        {
            rootLayout.Add(loading);
            loading.UpdateLayout();
            newLayout.Opacity = 0.2f;
            mainText.Opacity = 0.2f;
        }

        /// <summary>
        /// This undoes ShowLoading: it detaches the spinner and restores full opacity.
        /// </summary>
        public void HideLoading()
        {
            rootLayout.Remove(loading);
            newLayout.Opacity = 1f;
            mainText.Opacity = 1f;
        }

        /// <summary>
        /// Lets callers clear the hover or focus look without a focus change.
        /// </summary>
        public void ResetUnFocusedUI()
        {
            SetUnFocusedUI();
        }

        /// <summary>
        /// These accessors return the bound item's fields unchanged and require SetItemData first.
        /// </summary>
        public string GetData()
        {
            return itemData.Data;
        }

        public string GetKPIData()
        {
            return itemData.KPIData;
        }

        public ActionMapData GetAction()
        {
            return itemData.Action;
        }

        public AppsItemName GetAppsItem()
        {
            return itemData.AppsItem;
        }

        public bool GetIsDefault()
        {
            return itemData.IsDefault;
        }

        public string GetValue()
        {
            return itemData.Value;
        }

        public string GetSendData()
        {
            return itemData.SendData;
        }

        #region Create UI
        private void CreateUI()
        {
            //base root layout
            rootLayout = new Layout(LayoutTypes.VBox);
            // Fixed 8-unit height so the VBox does not grow with its children.
            rootLayout.UnitSizeHeight = 8;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            this.Add(rootLayout);

            // An absolute layout lets the plate image be centered by origin and pivot instead of
            // stacked.
            newLayout = new Layout(LayoutTypes.AbsoluteLayout);
            newLayout.UnitSizeHeight = 8;
            newLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            rootLayout.Add(newLayout);

            // Add Button Shine
            focusedImage = new ImageBox();
            focusedImage.UnitSizeHeight = 10;
            focusedImage.ParentOrigin = ParentOrigin.Center;
            focusedImage.PivotPoint = PivotPoint.Center;
            focusedImage.PositionUsesPivotPoint = true;

            newLayout.Add(focusedImage);

            // Add Button Text
            mainText = new TextBox("C_TextBoxSingleLine_01");
            // The width starts at 0 and is set in SetItemData.
            mainText.UnitSize = new UnitSize(0, 8);
            mainText.OverflowOption = FluxView.OverflowOptionType.WrapWord;
            mainText.PointSize = Constant.T28;
            mainText.TextWeight = "QuavilorOneUI_500";
            mainText.ThemeColor["TextColor"].ColorPreset = "CP_Info190";
            mainText.HorizontalAlign = HorizontalAlignment.Center;
            mainText.VerticalAlign = VerticalAlignment.Center;

            mainText.ParentOrigin = ParentOrigin.Center;
            mainText.PivotPoint = PivotPoint.Center;
            mainText.PositionUsesPivotPoint = true;

            rootLayout.Add(mainText);

            // Not added to any parent here; ShowLoading adds it.
            loading = new Loading("C_Loading_01");
            loading.IndicatorSize = IndicatorSizeType.MiniSmallMedium;
            loading.UnitSize = new UnitSize(6, 6);

            loading.ParentOrigin = ParentOrigin.Center;
            loading.PivotPoint = PivotPoint.Center;
            loading.PositionUsesPivotPoint = true;

            // In the focused state the button scales up by 10%.
            this.State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Scale", new Vector3(1.1f, 1.1f, 1.1f));

            // The Background element may not exist for the preset, so its recoloring and shadow
            // hiding are skipped when it is missing.
            UIPlate background = this.GetElement("Background") as UIPlate;
            if (background != null)
            {
                background.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic250";
                background.UpdateStateProperty(StateAll, "Shadow1Visible", false);
                background.UpdateStateProperty(StateAll, "Shadow2Visible", false);
            }

            // Keeps the text drawn above the plate image.
            mainText.RaiseToTop();
            this.HoverEvent += OnHoverEvent;
        }

        /// <summary>
        /// Touch hover mirrors focus: a press shows the focused look, and leaving or an
        /// interruption reverts it. Other point states are ignored. Returning false leaves the
        /// event unconsumed.
        /// </summary>
        private bool OnHoverEvent(object source, HoverEventArgs e)
        {
            PointStateType state = e.Hover.GetState(0);
            QDebug.print($"{this.itemData.Data} : {state}");
            switch (state)
            {
                case PointStateType.Down:
                    {
                        SetFocusedUI();
                        break;
                    }
                case PointStateType.Leave:
                case PointStateType.Interrupted:
                    {
                        SetUnFocusedUI();
                        break;
                    }
                default: break;
            }

            return false;
        }

        /// <summary>
        /// Focused and unfocused looks differ only in text color chip and plate image.
        /// </summary>
        private void SetFocusedUI()
        {
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
            focusedImage.ResourceUrl = GetFocusedResourcePath();
        }

        private void SetUnFocusedUI()
        {
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            focusedImage.ResourceUrl = GetUnfocusedResourcePath();
        }
        #endregion

        #region Override Functions
        /// <summary>
        /// Focus is also passed to the text box, and it is taken away again on focus loss.
        /// </summary>
        public override void OnFocusGained()
        {
            SetFocusedUI();
            mainText.SetFocus();
        }

        public override void OnFocusLost()
        {
            SetUnFocusedUI();
            mainText.KillFocus();
        }
        #endregion

        #region Util
        /// <summary>
        /// High-contrast items use the accessibility variant of the plate in both states.
        /// </summary>
        private string GetFocusedResourcePath()
        {
            if (itemData.IsHighContrast == true)
            {
                return ResourceUtil.GetResourceRootPng("quicklaunch_hint_plate_acc_focused.9");
            }

            return ResourceUtil.GetResourceRootPng("quicklaunch_hint_plate_focused.9");
        }

        private string GetUnfocusedResourcePath()
        {
            if (itemData.IsHighContrast == true)
            {
                return ResourceUtil.GetResourceRootPng("quicklaunch_hint_plate_acc_unfocused.9");
            }

            return ResourceUtil.GetResourceRootPng("quicklaunch_hint_plate_unfocused.9");
        }
        #endregion

        #region Get Data
        /// <summary>
        /// Returns the data unchanged.
        /// </summary>
        private string GetVoiceDataString(string data)
        {
            string textSentence = data;
            return textSentence;
        }

        #endregion
    }
}
