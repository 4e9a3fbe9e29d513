/*
 * Shows a full-screen modal loading indicator on its own window layer. The constructor adds a
 * layer that consumes touch and hover, holding a dimmed root layout that fills it. PlayLoading
 * sizes and attaches the indicator, raises it, takes focus and speaks a loading text. StopLoading
 * detaches it and disposes it, which also removes the layer from the window.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;


namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingLoading : Loading
    {
        private Layer layer;
        private RootLayout rootLayout;
        public BillingLoading(string style = "C_Loading_01") : base(style)
        {
            layer = new Layer();
            // Consuming touch and hover stops pointer input from reaching views under the dim
            // layer while loading runs.
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);

            Tizen.NUI.Window.Instance.AddLayer(layer);

            rootLayout = new RootLayout(layer);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.ThemeBackgroundColorChip = "CC_Dim50";
            rootLayout.LayoutParam.Align = Aligns.Center;
        }
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info();
            if (Disposed)
            {
                return;
            }
            
            // Explicit disposal takes the layout off the layer and the layer off the window, so
            // the dim overlay disappears.
            if (type == DisposeTypes.Explicit)
            {
                if (layer != null)
                {
                    if (rootLayout != null)
                    {
                        layer.Remove(rootLayout);
                        rootLayout?.Dispose();
                        rootLayout = null;
                    }
                    Tizen.NUI.Window.Instance.RemoveLayer(layer);
                    layer?.Dispose();
                    layer = null;
                }
            }
            base.Dispose(type);
        }

        public void PlayLoading()
        {
            BillingLogger.Info();
            this.UnitSize = new UnitSize(OSDDefines.COMMON_LOADING_W, OSDDefines.COMMON_LOADING_H);
            Text1 = "";
            Text2 = "";

            // The view must be focusable and hold focus, set below, or its key handler never runs.
            Focusable = true;//to receive key event.
            KeyEvent += OnKeyEvent; 

            this.rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();
            FocusManager.Instance.SetCurrentFocusView(this);
            TtsWrapper.Instance.Play(CommonReosurce.GetTextResource("COM_SID_LOADING_DOT"));
        }

        /// <summary>
        /// Ends with Dispose, so this instance cannot be shown again; a new BillingLoading is
        /// needed each time.
        /// </summary>
        public void StopLoading()
        {
            BillingLogger.Info();
            KeyEvent -= OnKeyEvent;
            rootLayout.Remove(this);
            Dispose();
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Returns true for every key, not only Back, so no key reaches other views while
            // loading.
            return true;//Consume back key event
        }
    }
}
