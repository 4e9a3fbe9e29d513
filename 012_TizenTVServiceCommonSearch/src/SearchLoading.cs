/*
 * Shows a centered loading indicator inside a background layout whose width is the screen width
 * minus the current IME area width. It listens for COMMONSEARCH_IME_EARA_WIDTH_CHANGED to
 * recompute that width and relayout, and removes that listener on explicit disposal.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchLoading : Tizen.TV.FLUX.Component.Component
    {
        private Layout rootLayout;
        private Layout bgLayout;
        private Loading loading;

        public SearchLoading()
        {
            SearchLogger.Log("---start---");
            rootLayout = new Layout(LayoutTypes.VLayout)
            {
                Name = "loadingLayout"
            };
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.PreferValue;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.PreferValue;

            Add(rootLayout);
            {
                bgLayout = new Layout(LayoutTypes.HLayout)
                {
                    Name = "loadingBgLayout",
                    UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_LOADING_H,
                    UnitSizeWidth = CommonDefine.SCREEN_W - StateMachine.EntryViewState.currentIMEAreaWidth
                };
                bgLayout.LayoutParam.Align = Aligns.HCenter;
                bgLayout.LayoutParam.Padding.Top = CommonDefine.RESULT_VIEW_NO_RESULT_UNIT_TOP_PADDING;
                rootLayout.Add(bgLayout);
                {
                    loading = new Loading("C_Loading_01")
                    {
                        Name = "bestMatchLoading",
                        UnitSizeWidth = 10,
                        UnitSizeHeight = 10
                    };
                    bgLayout.Add(loading);
                }
            }
            // The same Resize method reference is passed to Remove in Dispose to unregister it.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, Resize);

            SearchLogger.Log("---end---");
        }

        private void Resize(object para)
        {
            // para must be a boxed int; null is ignored. For example, if SCREEN_W is 1920 and para
            // is 600, the background becomes 1320 wide.
            if (para == null) return;

            int IMEAreaWidth = (int)para;
            SearchLogger.Log("ime area width = " + IMEAreaWidth);
            bgLayout.UnitSizeWidth = CommonDefine.SCREEN_W - IMEAreaWidth;
            // The inner layout is updated before the root so the root lays out with the new width.
            FunctionProvider.Instance.UpdateLayout(bgLayout, "");
            FunctionProvider.Instance.UpdateLayout(rootLayout, "");
        }

        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");

            // The root is laid out at this component's size, and the component then takes back the
            // root's resulting size.
            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
            UnitSize = rootLayout.UnitSize;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed == true)
            {
                return;
            }

            SearchLogger.Log("---start---");
            if (type == DisposeTypes.Explicit)
            {
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, Resize);

                // The loading view is unparented and disposed before the root layout that holds
                // it.
                loading.Unparent();
                loading.Dispose();
                rootLayout.Unparent();
                rootLayout.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("---end---");
        }
    }
}
