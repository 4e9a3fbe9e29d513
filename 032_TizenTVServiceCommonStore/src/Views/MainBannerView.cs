using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The banner area at the top of the main page, with its advertisement, which shows while the
    /// main page is shown.
    /// </summary>
    public class MainBannerView
    {
        public Layout bgLayout = null;
        private Layout adLayout = null;
        private bool destroyed = false;

        public Layout BgLayout => bgLayout;

        /// <summary>True once the banner has started to be built.</summary>
        public bool BStartCreatedBanner { get; set; }

        public MainBannerView()
        {
        }

        /// <summary>Adds the banner's background to the page's layout.</summary>
        public void RenderBGView(Layout parent)
        {
            if (bgLayout == null)
            {
                bgLayout = new Layout(LayoutTypes.Linear)
                {
                    Name = "MainView.Banner",
                    UnitSize = new Tizen.TV.FLUX.UnitSize(OSDDefines.Multi_SCREEN_W, OSDDefines.MAIN_HEADER_H),
                };
                parent?.Add(bgLayout);
            }
        }

        public void RenderView()
        {
            BStartCreatedBanner = true;
            if (bgLayout != null && adLayout == null && !destroyed)
            {
                adLayout = new Layout(LayoutTypes.Linear) { Name = "MainView.Banner.AD" };
                bgLayout.Add(adLayout);
            }
        }

        public void ShowADView()
        {
            adLayout?.Show();
        }

        public void HideADView()
        {
            adLayout?.Hide();
        }

        public void RotateChangeEvent(object angleData)
        {
            if (bgLayout != null)
            {
                bgLayout.UnitSizeWidth = OSDDefines.Multi_SCREEN_W;
            }
        }

        public void DestroyView()
        {
            CommonFunctions.ComponentDispose(adLayout);
            adLayout = null;
            // The disposed background stays readable: a draw step of the old page that still runs
            // after the page was destroyed (a relaunch) reads its size.
            CommonFunctions.ComponentDispose(bgLayout);
            destroyed = true;
            BStartCreatedBanner = false;
        }
    }
}
