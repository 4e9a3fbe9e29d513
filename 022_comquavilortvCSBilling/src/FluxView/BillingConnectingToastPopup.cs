/*
 * Shows a single toast on its own window layer, inside a full-screen dimmed root layout, and reads
 * its message through TTS. ShowView does nothing while a toast exists, so DestroyView must run
 * before another toast can be shown. DestroyView takes the toast out of the layout and the layout
 * out of the layer, removes the layer from the window, and disposes each of them.
 */
using com.quavilor.tv.CSBilling.Core;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class BillingConnectingToastPopup
    {
        private Layer layer = null;
        private RootLayout rootLayout = null;
        private PopupToast toastPopup;

        public void ShowView(string text)
        {
            // A second call while the toast is shown is ignored, and its message is not updated.
            if (toastPopup != null)
            {
                return;
            }
            BillingLogger.Info("");

            toastPopup = new PopupToast("P_PopupToast_01");
            toastPopup.MessageText = text;
            // The toast is sized at 30 by 10 units.
            toastPopup.UnitSizeWidth = 30;
            toastPopup.UnitSizeHeight = 10;
            toastPopup.Show();
            toastPopup.RaiseToTop();

            TtsForToastPopup(toastPopup.MessageText);

            AddPopupToLayer(toastPopup);
        }

        public void DestroyView()
        {
            BillingLogger.Info("");
            if (toastPopup != null)
            {
                if (layer != null)
                {
                    if (rootLayout != null)
                    {
                        // The toast is detached from the layout before the layout is disposed. The
                        // toast itself is hidden and disposed separately below.
                        rootLayout.Remove(toastPopup);
                        layer.Remove(rootLayout);
                        rootLayout.Dispose();
                        rootLayout = null;
                    }

                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }

                toastPopup.Hide();
                toastPopup.Dispose();
                toastPopup = null;
            }
        }

        private void AddPopupToLayer(PopupToast toastPopup)
        {
            toastPopup.UpdateLayout();

            // A fresh layer is created for each show. DestroyView removes it from the window and
            // disposes it.
            layer = new Layer();
            Window.Instance.AddLayer(layer);
            rootLayout = new RootLayout(layer);
            {
                // The root layout fills the layer. It gets the CC_Dim50 background, and the toast
                // is centered in it.
                rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToFluxParent;
                rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToFluxParent;
            }
            rootLayout.ThemeBackgroundColorChip = "CC_Dim50";
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.Add(toastPopup);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();
        }

        private void TtsForToastPopup(string ttsText)
        {
            BillingLogger.Info("");
            TtsWrapper.Instance.Play(ttsText);
        }
    }
}
