/*
 * Plays one FluxAnimation of a fixed duration at a time for a named group of views. Each Animate
 * call, except the Y move while playing, first tears down the current animation, animates one
 * property, attaches a finish handler and sets the status to Playing. The finish handlers branch
 * on animationName: "aiHint" and "guideMessage" refresh the main showing mode, names containing
 * "[AIHint]" adjust a shared counter in QuickLaunchContext, and a fade-out of "mainLayout" with
 * exitApp set hides the window and ends the life cycle. DestroyAnimation is the shared teardown,
 * and both finish handlers call it.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.LifeCycle;

using static QuickLaunch.Main.MainFactory;
using QuickLaunch.System;
using Tizen.TV.Broadcast.TVService;
using System.Dynamic;

namespace QuickLaunch.Animation
{
    internal class AnimationPlayer
    {
        private enum Status
        {
            Stopped,
            Playing
        }

        private int duration;
        private FluxAnimation animation;
        private Status status;
        /// <summary>
        /// Set only by AnimateOpacityTo and read only by OnHideFinished.
        /// </summary>
        private bool exitApp;
        private ExitReason exitReason;
        private string animationName = string.Empty;

        public AnimationPlayer(int duration, string animationName)
        {
            this.duration = duration;
            this.animationName = animationName;
        }

        public void AnimateOpacityTo(FluxView view, float start, float end, AlphaFunction function = null, ExitReason exitReason = ExitReason.NotDefined, bool exitApp = false)
        {
            Log.E($"[{animationName}] AnimateOpacityTo, exit app : {exitApp}");

            DestroyAnimation();

            this.exitApp = exitApp;
            this.exitReason = exitReason;

            animation = new FluxAnimation(duration);
            animation.AnimateTo(view, "Opacity", end, function);

            // The comparison is exact, so only an end of exactly 0 counts as a hide. For example,
            // "mainLayout" fading to 0 uses OnHideFinished, while fading to 1, or any name
            // containing "[AIHint]", uses OnFinished.
            if (0 == end && false == animationName.Contains("[AIHint]"))
            {
                animation.Finished += this.OnHideFinished;
            }
            else
            {
                animation.Finished += this.OnFinished;
            }
            animation.Play();

            status = Status.Playing;
        }

        public void AnimatePositionTo(FluxView view, UnitPosition position, AlphaFunction function = null)
        {
            Log.E("[" + animationName + "] AnimatePositionTo");

            DestroyAnimation();

            animation = new FluxAnimation(duration);
            animation.AnimateTo(view, "UnitPosition", position, function);
            animation.Finished += this.OnFinished;
            animation.Play();

            status = Status.Playing;
        }

        public void AnimatePositionXTo(FluxView view, int x, AlphaFunction function = null)
        {
            Log.E("[" + animationName + "] AnimatePositionXTo");

            DestroyAnimation();

            animation = new FluxAnimation(duration);
            animation.AnimateTo(view, "UnitPositionX", x, function);
            animation.Finished += this.OnFinished;
            animation.Play();

            status = Status.Playing;
        }

        public void AnimatePositionYTo(FluxView view, int y, AlphaFunction function = null)
        {
            Log.E("[" + animationName + "] AnimatePositionYTo");

            // A Y move that arrives while an animation is playing is dropped instead of restarting
            // it. The status returns to Stopped only through DestroyAnimation.
            if (Status.Playing == status)
                return;

            DestroyAnimation();

            animation = new FluxAnimation(duration);
            animation.AnimateTo(view, "UnitPositionY", y, function);
            animation.Finished += this.OnFinished;
            animation.Play();

            status = Status.Playing;
        }

        public void AnimateSizeTo(FluxView view, UnitSize unitSize, AlphaFunction function = null)
        {
            Log.E("[" + animationName + "] AnimateSizeTo");

            DestroyAnimation();

            animation = new FluxAnimation(duration);
            animation.AnimateTo(view, "UnitSize", unitSize, function);
            animation.Finished += this.OnFinished;
            animation.Play();

            status = Status.Playing;
        }

        public void AnimateScaleTo(FluxView view, Vector3 vector, AlphaFunction function = null)
        {
            Log.E("[" + animationName + "] AnimateSizeTo");

            DestroyAnimation();

            animation = new FluxAnimation(duration);
            animation.AnimateTo(view, "Scale", vector, function);
            animation.Finished += this.OnFinished;
            animation.Play();

            status = Status.Playing;
        }

        /// <summary>
        /// Tears down the current animation, if any; each such teardown passes -1 to the context's
        /// AI hint counter, whatever the animation's name. StopFinal leaves the properties at their
        /// end values. Both handlers are removed because either one may be attached. Exceptions are
        /// only logged.
        /// </summary>
        public void DestroyAnimation()
        {
            try
            {
                if (null != animation)
                {
                    Singleton<QuickLaunchContext>.GetInstance().SetAIHintAnimationCount(-1);
                    animation.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
                    animation.Finished -= this.OnFinished;
                    animation.Finished -= this.OnHideFinished;
                    animation.Dispose();
                    animation = null;
                    status = Status.Stopped;
                }
            }
            catch (Exception e)
            {
                Log.E(e.Message);
            }
        }

        private void OnFinished(object sender, EventArgs e)
        {
            Log.E("[" + animationName + "] Finish Animation");
            // These names are matched exactly, while the AI hint branch matches the "[AIHint]"
            // marker anywhere in the name.
            if (animationName == "aiHint" || animationName == "guideMessage")
            {
                Log.E("[" + animationName + "] changes showing mode to Both");
                MainManager.UpdateShowingMode();
            }
            else if (animationName.Contains("[AIHint]") && Singleton<QuickLaunchContext>.GetInstance().GetAIHintAnimationCount() > 0)
            {
                Singleton<QuickLaunchContext>.GetInstance().SetAIHintAnimationCount(-1);
            }
            DestroyAnimation();
        }

        /// <summary>
        /// Runs when a fade to 0 finishes, except for "[AIHint]" animations.
        /// </summary>
        private void OnHideFinished(object sender, EventArgs e)
        {
            Log.E("[" + animationName + "] Hide Window");
            if (animationName == "mainLayout" || animationName == "aiHint" || animationName == "guideMessage")
            {
                Log.E("[" + animationName + "] changes showing mode to AppsOnly");
                MainManager.UpdateShowingMode();
            }

            // Only the main layout's fade-out can end the app, and only when the caller passed
            // exitApp as true. The window is hidden and lowered before the life cycle is
            // terminated.
            if (animationName == "mainLayout" && this.exitApp)
            {
                Tizen.NUI.Window.Instance.Hide();
                Tizen.NUI.Window.Instance.Lower();
                Singleton<LifeCycleManager>.GetInstance().Terminate();
            }

            DestroyAnimation();
        }
    }
}
