/*
 * One app button that shows an icon over a plate image, with an attached description. It switches
 * between three looks by swapping image sources. The focused look uses the focused icon and plate
 * and shows the description. The unfocused look uses the unfocused icon and plate and hides it.
 * The selected look uses the unfocused icon with the selected plate and shows the description.
 * Hover and keyboard focus choose the look, and a selected item keeps its selected look when the
 * pointer or focus leaves. SetItemData must run before any hover or focus callback, because those
 * callbacks read itemData.
 */
using System.Collections.Generic;
using QuickLaunch.Apps.Model;
using QuickLaunch.View.Apps.View;
using QuickLaunch.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace QuickLaunch.Apps.View.Item
{
    class AppsItemView : ButtonBase
    {
        private Layout rootLayout;
        private ImageBox mainImage; 
        private ImageBox focusImage; 
        /// <summary>
        /// Shared with the bridge; the selection and contrast flags are read from it each time the
        /// look changes.
        /// </summary>
        private AppsItem itemData;
        private AppsDescriptionView descriptionView;

        public AppsItemView(string preset = "C_ButtonBasicIcon_01", string name = null) : base(preset, name)
        {
            this.UnitSize = new UnitSize(ViewConstants.ItemSize, ViewConstants.ItemSize);
            CreateUI();
            this.UpdateLayout();
        }

        public void SetItemData(AppsItem itemData, int index)
        {
            this.itemData = itemData;
            mainImage.ResourceUrl = itemData.UnFocusedIcon;
            // Starts from the unfocused plate. SetSelected then switches to the selected or
            // unfocused look, and each of those sets the plate again.
            focusImage.ResourceUrl = GetUnfocusedResourcePath();
            descriptionView.SetText(itemData.TTSText.ToString(), index);
            SetSelected(itemData.Selected);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a second dispose. The hover handler is removed only on explicit
            // disposal, before the base class releases the view.
            if (this.Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                this.HoverEvent -= OnHoverEvent;
            }

            base.Dispose(type);
        }

        private void SetSelected(bool selected)
        {
            Log.E($"{itemData.SelectedIcon} {selected}");
            // Sets the base button's Selected state before the images are chosen.
            this.Selected = selected;
            if(selected)
            {
                SetSelectedUI();
            }
            else
            {
                SetUnFocusedUI();
            }
        }

        public AppsItemName GetAppsItemName()
        {
            return itemData.ItemName;
        }

        public Dictionary<string, string> GetDeeplinks()
        {
            return itemData.Deeplinks;
        }      

        private void CreateUI()
        {
            rootLayout = new Layout(LayoutTypes.Grid);
            rootLayout.UnitSize = new UnitSize(ViewConstants.ItemSize, ViewConstants.ItemSize);
            this.Add(rootLayout);

            // The icon is 2 units smaller and the plate 2 units larger than the cell, and both are
            // centred, so the plate's edges show around the icon.
            mainImage = new ImageBox()
            {
                UnitSize = new UnitSize(ViewConstants.ItemSize - 2, // 1px shadow each side
                                        ViewConstants.ItemSize - 2),
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true            
            };

            rootLayout.Add(mainImage);
            focusImage = new ImageBox() {
                UnitSize = new UnitSize(ViewConstants.ItemSize + 2,
                                        ViewConstants.ItemSize + 2),
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true
            };
            rootLayout.Add(focusImage);
             
            // Focused buttons scale to 110%.
            State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Scale", new Vector3(1.1f, 1.1f, 1.1f));
            if (GetElement("Background") is UIPlate plate)
            {
                // The background plate gets a fixed colour chip, and both of its shadows are
                // hidden in every state.
                plate.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic2100"; 
                plate.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", false);
                plate.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", false);
            }
            // Raised after both images are added, so the icon draws above the plate.
            mainImage.RaiseToTop();

            this.HoverEvent += OnHoverEvent;
            
            descriptionView = new AppsDescriptionView();
            // Attached rather than added to rootLayout; its visibility is switched only through
            // Opacity.
            this.Attach(descriptionView);
        }

        private bool OnHoverEvent(object source, Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            var hoverEvent = e.Hover.GetState(0);
            Log.E($"{itemData.ItemName} : {hoverEvent}");

            // Down shows the focused look, and Leave or Interrupted shows the unfocused one. A
            // selected item shows the selected look in both cases, and other states change
            // nothing.
            switch (hoverEvent)
            {
                case PointStateType.Down:
                {
                    if (itemData.Selected)
                    {
                        SetSelectedUI();
                    }
                    else
                    {
                        SetFocusedUI();
                    }
                    break;
                }
                case PointStateType.Leave:
                case PointStateType.Interrupted:
                {
                    if (itemData.Selected)
                    {
                        SetSelectedUI();
                    }
                    else
                    {
                        SetUnFocusedUI();
                    }
                    break;
                }
                default:
                    break;
            }

            // Returning false leaves the hover event unconsumed.
            return false;
        }

        private void SetFocusedUI()
        {
            Log.E($"{itemData.ItemName}");
            mainImage.ResourceUrl = itemData.FocusedIcon;
            focusImage.ResourceUrl = GetFocusedResourcePath();
            ShowDescription();
        }

        private void SetUnFocusedUI()
        {
            Log.E($"{itemData.ItemName}");
            mainImage.ResourceUrl = itemData.UnFocusedIcon;
            focusImage.ResourceUrl = GetUnfocusedResourcePath();
            HideDescription();
        }

        private void SetSelectedUI()
        {
            Log.E($"{itemData.ItemName}");
            mainImage.ResourceUrl = itemData.UnFocusedIcon;
            focusImage.ResourceUrl = GetSelectedResourcePath();
            ShowDescription();
        }

        // Need for Keyboardfocus event.
        public override void OnFocusGained()
        {
            // Unlike hover, keyboard focus shows the focused look even on a selected item.
            SetFocusedUI();
        }

        // Need for Keyboardfocus event.
        public override void OnFocusLost()
        {
            if (itemData.Selected)
            {
                SetSelectedUI();
            }
            else
            {
                SetUnFocusedUI();
            }
        }

        private string GetFocusedResourcePath()
        {
            // High contrast uses SVG plates. Otherwise the focused plate is WebP and the unfocused
            // and selected plates are PNG.
            if (itemData.IsHighContrast)
            {
                return ResourceUtil.GetResourceRootSvg("quicklaunch_button_plate_acc_focused");
            }

            return ResourceUtil.GetResourceRootWebp("quicklaunch_button_plate_focused");
        }

        private string GetUnfocusedResourcePath()
        {
            if (itemData.IsHighContrast)
            {
                return ResourceUtil.GetResourceRootSvg("quicklaunch_button_plate_acc_unfocused");
            }

            return ResourceUtil.GetResourceRootPng("quicklaunch_button_plate_unfocused");
        }

        private string GetSelectedResourcePath()
        {
            if (itemData.IsHighContrast)
            {
                return ResourceUtil.GetResourceRootSvg("quicklaunch_button_plate_acc_selected");
            }

            return ResourceUtil.GetResourceRootPng("quicklaunch_button_plate_selected");
        } 

        private void ShowDescription()
        {
            descriptionView.Opacity = 1.0f;
        }

        private void HideDescription()
        {
            // Only the opacity changes, so the description keeps its place in the layout.
            descriptionView.Opacity = 0.0f;
        }
    }
}
