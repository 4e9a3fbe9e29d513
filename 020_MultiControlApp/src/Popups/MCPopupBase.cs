/*
 * Defines the shared base for full-screen popups that sit on their own NUI layer above the window.
 * The constructor builds the layer, a root layout on it and a centered inner layout, then asks the
 * subclass to fill that layout through CreatePopupComponent. Activate adds the layer to the window
 * and hands focus to the subclass through SetFocus. Deactivate removes and disposes the layer and
 * can return focus to the view captured at construction. A static flag shared with other popup
 * classes lets only one popup show at a time.
 */
using Component = Tizen.TV.FLUX.Component;
using NUI = Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.Applications;
using System.Numerics;
using Tizen.NUI.BaseComponents;
using MultiControlApp.Common;

namespace MultiControlApp.Popups
{
    /// <summary>
    /// Subclasses must add their content to popupLayout in CreatePopupComponent and pick the
    /// initially focused element in SetFocus.
    /// </summary>
    public abstract class MCPopupBase : IPopup
    {
        private Tizen.NUI.Layer popupLayer;

        private Component.RootLayout popupRootLayout;

        protected Component.Layout popupLayout;

        protected Tizen.NUI.BaseComponents.View previousFocusedView;

        /// <summary>
        /// Static, so every MCPopupBase subclass and WifiSwitchPopup read and write the same flag;
        /// while it is true, further Activate calls do nothing.
        /// </summary>
        public static bool popupIsShowing = false;

        public MCPopupBase(Tizen.NUI.BaseComponents.View currentFocusedView)
        {
            // The order matters: the root layout needs the layer, the base layout needs the root
            // layout, and the subclass hook adds content to popupLayout. The abstract hook runs
            // inside this base constructor, before the subclass constructor body.
            Logger.Start();
            SetReturnFocusView(currentFocusedView);
            CreatePopupLayer();
            CreateRootLayout();
            CreateBaseLayout();
            CreatePopupComponent();
            popupRootLayout.UpdateLayout();
        }

        private void SetReturnFocusView(Tizen.NUI.BaseComponents.View currentFocusedView)
        {
            // Set the current focused view to return focus to it when done
            previousFocusedView = currentFocusedView;
        }

        private void CreatePopupLayer()
        {
            Logger.Start();

            popupLayer = new Tizen.NUI.Layer();
            popupLayer.Name = "popupBaseLayout";
            // Consuming touch and hover keeps pointer input from reaching layers underneath the
            // popup.
            popupLayer.SetTouchConsumed(true);
            popupLayer.SetHoverConsumed(true);
        }

        private void CreateRootLayout()
        {
            Logger.Start();

            popupRootLayout = new Component.RootLayout(popupLayer, Component.LayoutTypes.UplusLayout)
                { Name = "popupRootLayout"};
        }

        public void CreateBaseLayout()
        {
            Logger.Start();

            popupLayout = new Component.Layout(Component.LayoutTypes.FluxLayout)
                { Name = "popupLayout" };

            popupLayout.LayoutParam = new Component.FluxLayoutParam()
            {
                type = Component.LayoutTypes.FluxLayout,
                Align = Aligns.Center,
                ExpandWidthToUIArea = true
            };
            // OnKeyEvent only logs key presses and does not consume them.
            popupLayout.KeyEvent += OnKeyEvent;
            popupRootLayout.Add(popupLayout);
            popupRootLayout.UpdateLayout();
        }

        public void Activate()
        {
            Logger.Start($"popupIsShowing : {popupIsShowing}");
            if (popupIsShowing)
            {
                return;
            }
            popupIsShowing = true;
            popupLayer.RaiseToTop();
            Tizen.NUI.Window.Instance.AddLayer(popupLayer);
            SetFocus();
        }

        public virtual void Deactivate()
        {
            Deactivate(true);
        }

        public void Deactivate(bool focusOnNext)
        {
            Logger.Start($"popupIsShowing : {popupIsShowing}");

            // Once the layer has been disposed and set to null, a second Deactivate call does
            // nothing, including the focus restore.
            if (popupLayer != null)
            {
                popupIsShowing = false;
                Tizen.NUI.Window.Instance.RemoveLayer(popupLayer);

                popupLayer.Dispose();
                popupLayer = null;

                if (focusOnNext == true)
                {
                    // Focus back on previously focused ViewComponent
                    if (previousFocusedView != null) FocusManager.Instance.SetCurrentFocusView(previousFocusedView);
                }
            }
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Start();

            if (e.Key.State == Key.StateType.Down)
            {
                KeyCommand keyCommand = Common.EnumExtension.GetKeyCommand(e.Key.KeyPressedName);
                Logger.Info("KEY PRESSED - " + keyCommand.ToString());
            }
            // Returning false leaves the key event unconsumed, so it keeps propagating.
            return false;
        }

        protected abstract void CreatePopupComponent();
        protected abstract void SetFocus();
    }
}
