/*
 * Shows a launcher entry for edit mode: an icon tile stacked above a one-line title inside a
 * centred flex layout. Create builds the layout, tile, icon and title with portrait or landscape
 * sizes, then calls UpdateView. UpdateView binds the entity data on both Create and Update: it
 * resolves the icon path, with a fallback to default icons, sets the title text and the icon size,
 * and sizes the view to the layout width. Whether an unfocused image exists decides if the icon is
 * tinted with an overlay colour, which OnFocused then sets.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
	/// @class VPLauncherMovableView
	/// @brief movable launcher view shown in edit mode
	internal class VPLauncherMovableView : VPViewBase
	{
		/// @brief CLASS_ID
		public static readonly string CLASS_ID = "SourceLauncherMovable";
		/// @brief DOXYGEN
		public static readonly string DOXYGEN = "This ViewPlugin is used to display movable launcher Icon in Edit Mode.";
		private ImageTileBasic imageTile = null;
		private ImageBox mainIcon = null;
		private Layout bgLayout = null;
        private TextBox title = null;
        /// <summary>
        /// True when no unfocused icon is available; the icon is then drawn with an overlay colour.
        /// </summary>
        private bool noUnfocusedImage = false;

		public VPLauncherMovableView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
		{
			FSLogger.DebugC("");
		}

		public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
		{
			FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
			return new VPLauncherMovableView(parent, CLASS_ID, instanceId);
		}

        /// @brief create api
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);

            /** @0. base create */
            base.Create(myView, entity);

            // CheckTime wraps the whole build; it is disposed when the using block ends.
            using (var time = new CheckTime("Create LauncherMovableView"))
            {
                /** @0. default properties */
                Focusable = true;

                /** @1. create layout */
                bgLayout = new Layout(LayoutTypes.Flex)
                {
                    Name = "textFlexV",
                    UnitSize = PortraitMode ? new UnitSize(15, 13) : new UnitSize(22, 19),
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center,
                    PositionUsesPivotPoint = true
                };
                // Children are stacked with a gap of one unit and aligned to the bottom centre.
                bgLayout.LayoutParam.ItemGap = 1;
                bgLayout.LayoutParam.Align = Aligns.BottomCenter;
                myView.Add(bgLayout);


                /** @2. imageTile */
                imageTile = new ImageTileBasic("C_ImageTileBasic_03") { Name = "MoveablTile",
                    Focusable = false,
                    UnitSize = PortraitMode ? new UnitSize(8, 8) : new UnitSize(13, 13)};

                // Sets the focused-state Scale to 1, so the tile keeps its size when focused.
                imageTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
                imageTile.InputEnabler["Touch"] = false;    /** Disable TOUCH input */
                imageTile.InputEnabler["Tap"] = false;      /** Disable TAP input */
                bgLayout.Add(imageTile);


                /** @3. mainIcon */
                mainIcon = new ImageBox { Name = "mainIcon",
                UnitSize = PortraitMode ? new UnitSize(7, 7) : new UnitSize(12, 12),
                PivotPoint = PivotPoint.Center,
                ParentOrigin = ParentOrigin.Center,
                PositionUsesPivotPoint = true,
                    DirectImageUpload = true};
                // The icon is attached to the tile rather than added to the layout, so it is drawn
                // centred on the tile.
                imageTile.Attach(mainIcon);

                /** @4. title */
                title = new TextBox("C_TextBoxSingleLine_01") { Name = "title",
                    UnitSize = PortraitMode ? new UnitSize(15, 4) : new UnitSize(22, 5),
                ThemeTextColorChip = "CC_Basic190",
                    PointSize = PortraitMode ? Constant.T16 : Constant.T24,
                    TextWeight = "QuavilorOneUI_600",
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    OverflowOption = 4 };
                title.InputEnabler["Touch"] = false;    /** Disable TOUCH input */
                title.InputEnabler["Tap"] = false;      /** Disable TAP input */
                bgLayout.Add(title);

                /** @5. update view */
                UpdateView(entity);
            }
        }

		/** @brief destroy api */
		public override void Destroy()
		{
			FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);
            // Children are disposed before the layout that holds them, then the base is destroyed.
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref mainIcon);
            EraseUtil.DisposeAndErase(ref imageTile);
            EraseUtil.DisposeAndErase(ref bgLayout);
			base.Destroy();
		}

		/** @brief focused api */
		public override void OnFocused(bool notifyEvent = true)
		{
			FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
			base.OnFocused(notifyEvent);

            // The tint is applied only for icons without an unfocused image.
            if (true == noUnfocusedImage)
            {
                FSLogger.DebugC("OverlayColor");
                mainIcon.ThemeOverlayColorChip = "CC_Basic2100";
            }

            // Focus is passed on to the tile and the title because the tile was made
            // non-focusable.
            imageTile.SetFocus();
            title.SetFocus();
        }

        public void UpdateView(Entity entity)
        {
            using (var time = new CheckTime("BindData LauncherMovableView"))
            {
                UIData jsonData = GetUIData(entity);
                var jsonExtension = GetHomeExtension(entity);

                // The view is as wide as bgLayout (22 units in landscape, 15 in portrait) and as
                // tall as the parent.
                MyFluxView.UnitSize = new UnitSize(bgLayout.UnitSizeWidth, ParentHeight);

                noUnfocusedImage = string.IsNullOrEmpty(jsonData.unfocused_icon);

                string focusIconPath = null;
                string unfocusIconPath = null;

                // Both paths are resolved, but only the focused path is applied to mainIcon below.
                rmInstance.GetLocalPath(entity, jsonData.focused_icon, jsonData.unfocused_icon, out focusIconPath, out unfocusIconPath);
                if (jsonExtension != null && jsonExtension.need_icon_check == true)
                {
                    // When the focused icon file is missing, both paths are resolved again from
                    // the extension's default icons.
                    if (false == global::System.IO.File.Exists(focusIconPath))
                    {
                        rmInstance.GetLocalPath(entity, jsonExtension.default_focused_icon, jsonExtension.default_unfocused_icon, out focusIconPath, out unfocusIconPath);
                    }

                    // With icon checking on, the flag follows the default unfocused icon whether
                    // or not the fallback was used.
                    noUnfocusedImage = string.IsNullOrEmpty(jsonExtension.default_unfocused_icon);

                    FSLogger.InfoC("focused=%s1", jsonData.focused_icon);
                    FSLogger.InfoC("default_focused=%s1", jsonExtension.default_focused_icon);
                }

                // An empty path keeps the current image instead of clearing it.
                if (!string.IsNullOrEmpty(focusIconPath))
                {
                    if (mainIcon.ResourceUrl != focusIconPath)
                    {
                        mainIcon.ResourceUrl = focusIconPath;
                    }
                }

                // A null title is shown as empty text.
                title.Text = jsonData.title ?? string.Empty;

                FSLogger.DebugC("UseOverlayColor=%s1, downscale=%s2", noUnfocusedImage ? "T" : "F", jsonExtension?.icon_downscale == true ? "T" : "F");
                mainIcon.UseOverlayColor = noUnfocusedImage;

                if (jsonExtension?.icon_downscale == true)
                {
                    // Downscaled icons are 8x8 in landscape and 4x4 in portrait; otherwise they
                    // return to the 12x12 or 7x7 size set in Create.
                    mainIcon.UnitSize = PortraitMode ? new UnitSize(4, 4) : new UnitSize(8, 8);
                }
                else
                {
                    mainIcon.UnitSize = PortraitMode ? new UnitSize(7, 7) : new UnitSize(12, 12);
                }

                bgLayout.UpdateLayout();

                // The focus line is turned off again on every update.
                FocusLineVisible = false;
            }
        }
        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }
        public override UnitSize UnfocusedUnitSize()
        {
            // Returns the size that UpdateView last assigned to the view.
            return MyFluxView.UnitSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
