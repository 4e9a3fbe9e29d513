/*
 * Full-screen loading overlay: the constructor builds its own window layer holding a root layout,
 * a dim layout and a padding layout. PlayLoading then adds the spinner itself to that root and
 * shows it on top. While it is shown, the layer consumes touch and hover and the key handler
 * consumes every key, so input does not reach views beneath. StopLoading tears the overlay down
 * and disposes the object, so each instance is played at most once, and PlayLoading must come
 * before StopLoading.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using CSServiceProvider.Common;

namespace CSServiceProvider.SrcView
{
    public class SPLoading : Loading
    {
        private Tizen.NUI.Layer layer = null;
        private FluxRootLayout  rootLayout = null;
        private Layout          paddingLayout = null;
        private Layout          dimLayout = null;

        public SPLoading(string style = "C_Loading_01") : base(style)
        {

            SPLog.Info("CSSPLoading");

            // A dedicated layer lets the overlay be raised above all other content and removed as
            // a whole.
            layer = new Tizen.NUI.Layer();
            Tizen.NUI.Window.Instance.AddLayer(layer);

            rootLayout = new FluxRootLayout(layer, LayoutTypes.LinearVertical)
            {
                Name = "root-loading",
                ClippingMode = ClippingModeType.ClipChildren,
                LayoutParam =
                {
                    Align = Aligns.Center,
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    HeightResizePolicy = ResizePolicyTypes.Fill,
                    ItemGap = 0,
                }
            };

            // The dim layout starts at the root's unit size, is then resized by UIUtil.SetDimSize,
            // and is centred on its parent.
            dimLayout = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "dimLayout",
                ThemeBackgroundColorChip = "CC_Dim50",
                UnitSize = new UnitSize(rootLayout.UnitSize.Width, rootLayout.UnitSize.Height),
            };
            UIUtil.SetDimSize(ref dimLayout, rootLayout.UnitSize.Width);
            dimLayout.ParentOrigin = ParentOrigin.Center;
            dimLayout.PivotPoint = PivotPoint.Center;
            dimLayout.PositionUsesPivotPoint = true;
            rootLayout.Attach(dimLayout);

            // A fixed 240x85 unit box; PlayLoading recomputes its height for the current
            // orientation.
            paddingLayout = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "paddingLayout",
                UnitSize = new UnitSize(240, 85),
                LayoutParam =
                {
                    Align = Aligns.Center,
                    WidthResizePolicy = ResizePolicyTypes.WrapContent,
                    HeightResizePolicy = ResizePolicyTypes.WrapContent,
                    ItemGap = 0
                }
            };
            paddingLayout.UpdateLayout();
            paddingLayout.Update();
            rootLayout.Add(paddingLayout);

            rootLayout.UpdateLayout();
            rootLayout.Update();
        }

        protected override void Dispose(DisposeTypes type)
        {
            SPLog.Info("");
            // The child layouts and the layer are only released on explicit disposal, and the
            // layer is removed from the window before it is disposed.
            if (type == DisposeTypes.Explicit)
            {
                paddingLayout?.Dispose();
                paddingLayout = null;

                dimLayout?.Dispose();
                dimLayout = null;

                rootLayout?.Dispose();
                rootLayout = null;

                if (layer != null)
                {
                    Tizen.NUI.Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        public void PlayLoading(string showingText)
        {
            SPLog.Info("");

            // update loading size depend on orientation
            var nowOrientation = Window.Instance.GetCurrentOrientation();
            SPLog.Err($"nowOrientation: {nowOrientation}");

            // Landscape keeps 85 units; otherwise the height is scaled by the root height over
            // 135, so a root height of 270 gives 85*270/135 = 170.
            if (nowOrientation == Window.WindowOrientation.Landscape)
            {
                paddingLayout.UnitSizeHeight = 85;

            } else
            {
                paddingLayout.UnitSizeHeight = 85 * rootLayout.UnitSize.Height / 135;
            }
            SPLog.Err($"Width: {paddingLayout.UnitSize.Width},Height: {paddingLayout.UnitSize.Height}");

            dimLayout.UpdateLayout();
            paddingLayout.UpdateLayout();
            rootLayout.UpdateLayout();

            // The loading component is set to 15x15 units and shows only the given text, with the
            // second text empty.
            UnitSize = new UnitSize(15, 15);
            Text1 = showingText;
            Text2 = "";

            Focusable = true;
            // Subscribed here and removed in StopLoading, so each play must be paired with one
            // stop.
            KeyEvent += OnKeyEvent;
            rootLayout.Add(this);

            rootLayout.UpdateLayout();
            rootLayout.Update();

            // Raising the layer and consuming touch and hover keep the overlay above other content
            // and stop pointer input from passing through it.
            layer.RaiseToTop();
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);

            Show();
            RaiseToTop();
        }

        public void StopLoading()
        {
            SPLog.Info("");
            KeyEvent -= OnKeyEvent;
            
            // The root layout is disposed and nulled first, so the Dispose call below skips it and
            // releases only the padding and dim layouts and the layer.
            rootLayout?.Dispose();
            rootLayout = null;
            
            layer.Remove(this);
            Dispose();
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // Returning true marks every key as handled.
            return true;
        }
    }
}
