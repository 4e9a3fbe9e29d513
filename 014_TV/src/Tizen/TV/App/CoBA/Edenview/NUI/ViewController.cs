using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Owns the home's view in the window: shows and hides it with the app, keeps the page state
    /// (focus, menu, move mode) that the data layer and the window events ask for, and tells the
    /// pages through view events.
    /// </summary>
    public class ViewController
    {
        private CsfsShowController showController = null;
        private View homeView = null;
        private bool callByResume = false;
        private bool waitDPIReady = false;

        public void SetShowController(CsfsShowController controller)
        {
            showController = controller;
        }

        public void Start()
        {
            if (homeView != null)
            {
                return;
            }
            homeView = new View() { Name = "Home", WidthResizePolicy = ResizePolicyType.FillToParent, HeightResizePolicy = ResizePolicyType.FillToParent };
            homeView.Hide();
            Window.Instance.GetDefaultLayer().Add(homeView);
            Singleton.Register(new FullViewModel(homeView));
        }

        public void Stop()
        {
            homeView?.Unparent();
            homeView = null;
        }

        public void OnShow()
        {
            homeView?.Show();
            CurrentState.Shown = true;
        }

        public void Hide()
        {
            HideMenu();
            homeView?.Hide();
            CurrentState.Shown = false;
        }

        public void OnPause()
        {
            CurrentState.MovingState = false;
        }

        public void OnPreResume()
        {
            FSLogger.DebugC($"OnPreResume callByResume={(callByResume ? 'T' : 'F')}");
        }

        public void OnAppControlReceived()
        {
            FSLogger.DebugC($"entry_point={GUIDef.ArgsAppControl?.control?.GetValueOrDefault("entry_point")}");
        }

        /// <summary>
        /// Puts the page back at its start: no focused tile, no menu, no move mode.
        /// </summary>
        public void PageInitState(bool init)
        {
            if (!init)
            {
                return;
            }
            HideMenu();
            CurrentState.MovingState = false;
            CurrentState.FocusedTile = null;
        }

        public void SetCallByResume(bool byResume)
        {
            callByResume = byResume;
        }

        public void ShowSystemPage()
        {
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocusToHome, null);
        }

        public void FocusTo(FocusType type)
        {
            CurrentState.SetFocused(type);
        }

        public void SetFocus(Tile tile)
        {
            CurrentState.FocusedTile = tile;
        }

        public void RequestMenu(Entity entity)
        {
            FSLogger.InfoC($"RequestMenu {entity?.ID}");
            CurrentState.MenuDisplayed = true;
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MenuShown, entity);
        }

        public void HideMenu()
        {
            CurrentState.MenuDisplayed = false;
        }

        public void RequestMove(Entity entity, bool moving)
        {
            FSLogger.InfoC($"RequestMove {entity?.ID} {(moving ? 'T' : 'F')}");
            CurrentState.MovingState = moving;
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MoveRequest, new ViewEventArgs(entity, moving));
        }

        /// <summary>
        /// A show arms the wait for the display's DPI06 ready; the first question after it consumes it.
        /// </summary>
        public void SetWaitDPI06Ready()
        {
            waitDPIReady = true;
        }

        public void StartWaitDPI06Ready()
        {
            waitDPIReady = true;
        }

        public bool NeedToWaitDPIReady()
        {
            bool wait = waitDPIReady;
            waitDPIReady = false;
            return wait;
        }
    }
}
