using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The background of a content page: a frame over the whole window that holds the coloured
    /// background and, above it, the layers of the page (the scroll view is built on the frame).
    /// </summary>
    public class BackgroundView : Layout
    {
        /// <summary>
        /// The background part of a page's extension JSON.
        /// </summary>
        public class BackgroundExtension
        {
            public string bg_colorchip { get; set; }
            public string bg_dim_colorchip { get; set; }
            public string gradient_bottom_url { get; set; }
        }

        public static readonly string DEFAULT_BG_COLORCHIP = "CC_BG1298";

        private Layout bgColorLayout = null;
        private Layout bgFrame = null;
        private string bgColorChip = DEFAULT_BG_COLORCHIP;

        public BackgroundView(View parent, BackgroundExtension extension) : base(LayoutTypes.AbsoluteLayout)
        {
            Name = "backgroundView";
            UnitSize = new UnitSize(VPGUIConfig.WINDOW_UNIT_WIDTH, VPGUIConfig.WINDOW_UNIT_HEIGHT);

            bgColorLayout = new Layout(LayoutTypes.AbsoluteLayout)
            {
                Name = "bgColorLayout",
                UnitSize = new UnitSize(VPGUIConfig.WINDOW_UNIT_WIDTH, VPGUIConfig.WINDOW_UNIT_HEIGHT),
            };
            Add(bgColorLayout);

            bgFrame = new Layout(LayoutTypes.AbsoluteLayout)
            {
                Name = "bgFrame",
                UnitSize = new UnitSize(VPGUIConfig.WINDOW_UNIT_WIDTH, VPGUIConfig.WINDOW_UNIT_HEIGHT),
            };
            Add(bgFrame);

            UpdateBackgroundColor(extension);
            parent?.Add(this);
        }

        /// <summary> The frame the page's layers are built on </summary>
        public Layout GetBGFrame()
        {
            return bgFrame;
        }

        /// <summary>
        /// Takes the page's colour: the dim chip wins over the plain one; with neither the default stays.
        /// </summary>
        public void UpdateBackgroundColor(BackgroundExtension extension)
        {
            if (!string.IsNullOrWhiteSpace(extension?.bg_dim_colorchip))
            {
                bgColorChip = extension.bg_dim_colorchip;
            }
            else if (!string.IsNullOrWhiteSpace(extension?.bg_colorchip))
            {
                bgColorChip = extension.bg_colorchip;
            }
            else
            {
                bgColorChip = DEFAULT_BG_COLORCHIP;
            }
            bgColorLayout.ThemeBackgroundColorChip = bgColorChip;
        }

        public void SetBGOpacity(float opacity)
        {
            bgColorLayout.Opacity = opacity;
        }

        /// <summary> A transparent background lets the partial UI below show through </summary>
        public void SetTransparent(bool transparent)
        {
            bgColorLayout.ThemeBackgroundColorChip = transparent ? null : bgColorChip;
        }

        /// <summary>
        /// Hides the background; with clearColor the colour goes too (the page is not the one shown).
        /// </summary>
        public void Hide(bool clearColor)
        {
            if (clearColor)
            {
                bgColorLayout.ThemeBackgroundColorChip = null;
            }
            Hide();
        }

        public new void Show()
        {
            bgColorLayout.ThemeBackgroundColorChip = bgColorChip;
            base.Show();
        }

        /// <summary> Takes the new window size </summary>
        public void OnAngleChanged(bool onShow)
        {
            UnitSize windowSize = new UnitSize(VPGUIConfig.WINDOW_UNIT_WIDTH, VPGUIConfig.WINDOW_UNIT_HEIGHT);
            UnitSize = windowSize;
            bgColorLayout.UnitSize = new UnitSize(windowSize.Width, windowSize.Height);
            bgFrame.UnitSize = new UnitSize(windowSize.Width, windowSize.Height);
        }

        public void Destroy()
        {
            EraseUtil.DisposeAndEraseLayout(ref bgFrame);
            EraseUtil.DisposeAndEraseLayout(ref bgColorLayout);
            Unparent();
            Dispose();
        }
    }

    /// <summary>
    /// Reads the background of a page from its root tile's extension JSON ("background": {…}).
    /// </summary>
    public static class BackgroundUtil
    {
        public static void GetBackgroundResource(Tile root, out BackgroundView.BackgroundExtension extension)
        {
            extension = null;
            string json = root?.CurrentElement?.UiExtensionObject;
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }

            try
            {
                using (global::System.Text.Json.JsonDocument document = global::System.Text.Json.JsonDocument.Parse(json))
                {
                    if (document.RootElement.ValueKind == global::System.Text.Json.JsonValueKind.Object
                        && document.RootElement.TryGetProperty("background", out var background))
                    {
                        extension = global::System.Text.Json.JsonSerializer.Deserialize<BackgroundView.BackgroundExtension>(background.GetRawText());
                    }
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("background of %s1: %s2", s1: root.ID, s2: e.Message);
            }
        }
    }

    /// <summary>
    /// The background of a system page (menu, setting, account): a frame over the window with
    /// the page colour (VPGUIConfig.MENU_COLORCHIP) and one layout for each layer of the page.
    /// The background layout takes the page's keys.
    /// </summary>
    public class SystemPageBackground : Layout
    {
        protected Layout bgLayout = null;
        private readonly Dictionary<string, Layout> layerLayouts = new Dictionary<string, Layout>();
        private int windowWidth;
        private int windowHeight;

        protected SystemPageBackground(View parent, string name, params string[] layers) : base(LayoutTypes.AbsoluteLayout)
        {
            Name = name;
            windowWidth = VPGUIConfig.WINDOW_UNIT_WIDTH;
            windowHeight = VPGUIConfig.WINDOW_UNIT_HEIGHT;
            UnitSize = new UnitSize(windowWidth, windowHeight);

            bgLayout = new Layout(LayoutTypes.VBox)
            {
                Name = name + ".bgLayout",
                ThemeBackgroundColorChip = VPGUIConfig.MENU_COLORCHIP,
                UnitSize = new UnitSize(windowWidth, windowHeight),
                Focusable = true,
            };
            Add(bgLayout);

            foreach (string layer in layers)
            {
                Layout layerLayout = new Layout(LayoutTypes.AbsoluteLayout)
                {
                    Name = layer + "Layout",
                };
                layerLayouts[layer] = layerLayout;
                bgLayout.Add(layerLayout);
            }

            parent?.Add(this);
        }

        /// <summary> The layout that takes the page's keys and holds its layers </summary>
        public Layout GetBgLayout()
        {
            return bgLayout;
        }

        public Layout GetLayout(string layer)
        {
            return layer != null && layerLayouts.TryGetValue(layer, out Layout layout) ? layout : null;
        }

        public Layout GetLayout(SystemLayerType layer)
        {
            return GetLayout(layer.ToString());
        }

        /// <summary> The window was resized since the background took its size </summary>
        public bool NeedToUpdateSize()
        {
            return windowWidth != VPGUIConfig.WINDOW_UNIT_WIDTH || windowHeight != VPGUIConfig.WINDOW_UNIT_HEIGHT;
        }

        public void OnShow()
        {
            bgLayout.ThemeBackgroundColorChip = VPGUIConfig.MENU_COLORCHIP;
            Show();
        }

        public void OnHide()
        {
            Hide();
        }

        public void SetTransparent(bool transparent)
        {
            bgLayout.ThemeBackgroundColorChip = transparent ? null : VPGUIConfig.MENU_COLORCHIP;
        }

        public void OnAngleChanged(bool onShow = true)
        {
            windowWidth = VPGUIConfig.WINDOW_UNIT_WIDTH;
            windowHeight = VPGUIConfig.WINDOW_UNIT_HEIGHT;
            UnitSize = new UnitSize(windowWidth, windowHeight);
            bgLayout.UnitSize = new UnitSize(windowWidth, windowHeight);
            UpdateLayout();
        }

        public void OnDestroy()
        {
            foreach (Layout layout in layerLayouts.Values)
            {
                layout.Unparent();
                layout.Dispose();
            }
            layerLayouts.Clear();
            EraseUtil.DisposeAndEraseLayout(ref bgLayout);
            Unparent();
            Dispose();
        }
    }

    /// <summary> The background of the menu page: its top menu and its preview list </summary>
    public class PartialBackground : SystemPageBackground
    {
        public PartialBackground(View parent)
            : base(parent, "partialBackground", SystemLayerType.topmenu.ToString(), SystemLayerType.preview.ToString())
        {
        }
    }

    /// <summary> The background of the setting (partial UI) page: its preview list </summary>
    public class PartialUIBackground : SystemPageBackground
    {
        public PartialUIBackground(View parent)
            : base(parent, "partialUIBackground", SystemLayerType.preview.ToString())
        {
        }
    }

    /// <summary> The background of the account page: its layer of account tiles </summary>
    public class AccountBackground : SystemPageBackground
    {
        public AccountBackground(Layout parent)
            : base(parent, "accountBackground", "layer")
        {
        }
    }

    /// <summary> A step of move mode, told with ViewEvent.ON_CHANGE_MOVE_MODE and to FinishMoving </summary>
    public enum MoveMode
    {
        ENABLE_MOVE,
        UPDATE_MOVE,
        CANCEL_MOVE,
    }
}
