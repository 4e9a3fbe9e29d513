/*
 * A banner component with a horizontal root layout that BindData fills with either a VoiceHint or
 * a Promotion. A VoiceHint is used when IsSupportUMD holds and hints exist; otherwise a Promotion
 * with the no-hint banner image is used. Each child is created at most once per banner, and
 * UpdateLayout copies the banner's size to the root layout and reapplies the background of the
 * child in use.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    class VoiceHintBanner: Component
    {
        Layout rootLayout;
        VoiceHint voiceHint;
        Promotion promotion;

        public VoiceHintBanner():base()
        {
            SearchLogger.Log("");

            this.Name = "VoiceHintBanner";

            // Holds the single child view so that UpdateLayout can size it as a unit.
            rootLayout = new Layout(LayoutTypes.LAYOUT_H);

            this.Add(rootLayout);
        }

        /// <summary>
        /// Calls after the first do not replace an existing child. A later call with hints can
        /// still add a VoiceHint next to a Promotion made by an earlier call without hints. The two
        /// PerformanceCheck markers frame the whole rendering step.
        /// </summary>
        public void BindData(List<string> hintList)
        {
            FunctionProvider.Instance.PerformanceCheck("VOICE_HINT_RENDER_VIEW_START");
            if (FunctionProvider.Instance.IsSupportUMD() && hintList.Count > 0)
            {
                if(voiceHint==null)
                {
                    voiceHint = new VoiceHint(hintList);
                    this.rootLayout.Add(voiceHint);
                    this.voiceHint.BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
                }
            }
            else if(promotion==null)
            {
                promotion = new Promotion();
                this.rootLayout.Add(promotion);

                SearchLogger.Log("Use default background image.");
                this.promotion.BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
            }          

            SearchLogger.Log("-----end");
            FunctionProvider.Instance.PerformanceCheck("VOICE_HINT_RENDER_VIEW_END");
        }

        protected override void Dispose(DisposeTypes type)
        {
            if(Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");
            // On explicit disposal, whichever children exist are disposed before the root layout
            // that holds them.
            if(type == DisposeTypes.Explicit)
            {
                if(voiceHint != null)
                {
                    voiceHint.Unparent();
                    voiceHint.Dispose();
                }
                if (promotion != null)
                {
                    promotion.Unparent();
                    promotion.Dispose();
                }

                this.rootLayout.Unparent();
                this.rootLayout.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        public override void UpdateLayout()
        {
            SearchLogger.Log("StateMachine.EnterPointState.isSeroTV = " + StateMachine.EnterPointState.isSeroTV);
            // The root takes the banner's UnitSize before its own layout, so its children are
            // measured against the current banner size.
            this.rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();
            // The existence of voiceHint decides which background image is reapplied.
            if(voiceHint == null)
            {
                this.promotion.BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
            }
            else
            {
                this.voiceHint.BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
            }
            FunctionProvider.Instance.UpdateLayout(voiceHint, "");
        }
    }
}
