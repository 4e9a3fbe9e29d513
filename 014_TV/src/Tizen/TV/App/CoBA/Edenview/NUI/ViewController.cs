using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Public.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Data;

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
        private readonly Dictionary<string, ViewPluginPageBase> pages = new Dictionary<string, ViewPluginPageBase>();
        private ViewPluginPageBase currentPage = null;
        private readonly Dictionary<ViewPluginPageBase, View> frames = new Dictionary<ViewPluginPageBase, View>();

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
            ViewEventHandler.GetInstance().ViewEventReceived += OnViewEvent;
            Window.Instance.KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// Back or Exit that no page took: an open menu closes, else the home hides itself.
        /// </summary>
        private void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || !CurrentState.Shown || (e.Key.KeyPressedName != "XF86Back" && e.Key.KeyPressedName != "XF86Exit"))
            {
                return;
            }
            if (CurrentState.MenuDisplayed && e.Key.KeyPressedName == "XF86Back")
            {
                HideMenu();
                return;
            }
            FSLogger.InfoC($"{e.Key.KeyPressedName}: hide");
            GUIDef.SelfHide?.Invoke(true);
        }

        public void Stop()
        {
            ViewEventHandler.GetInstance().ViewEventReceived -= OnViewEvent;
            Window.Instance.KeyEvent -= OnKeyEvent;
            foreach (var page in pages.Values)
            {
                page.Stop(false);
                page.Destroy();
            }
            pages.Clear();
            frames.Clear();
            currentPage = null;
            homeView?.Unparent();
            homeView = null;
        }

        /// <summary>
        /// The view events the home acts on: WindowActive names the category whose page is shown,
        /// SetFocusToHome gives that page the focus.
        /// </summary>
        private void OnViewEvent(ViewEvent e, object param)
        {
            switch (e)
            {
                case ViewEvent.WindowActive:
                    // A DB process's RequestLoadPage names the category (ViewEventArgs: id, show).
                    if ((param as ViewEventArgs)?.param1 is string categoryId || param is string)
                    {
                        SwitchPage((param as string) ?? (string)((ViewEventArgs)param).param1);
                    }
                    break;
                case ViewEvent.MenuShown:
                    // A page opened a tile's menu (LauncherMenu or SystemMenu).
                    CurrentState.MenuDisplayed = true;
                    break;
                case ViewEvent.CloseSettingMenu:
                case ViewEvent.ClosePartialUIMenu:
                case ViewEvent.SettingMenuReturned:
                    CurrentState.MenuDisplayed = false;
                    break;
                case ViewEvent.ON_CHANGE_MOVE_MODE:
                    // The row's move mode: enabled or updated while moving, else ended.
                    CurrentState.MovingState = param is MoveMode mode && (mode == MoveMode.ENABLE_MOVE || mode == MoveMode.UPDATE_MOVE);
                    FSLogger.InfoC($"MoveMode {param} moving={(CurrentState.MovingState ? 'T' : 'F')}");
                    break;
                case ViewEvent.SetFocusToHome:
                    // A home shown before any page was chosen opens on the sidebar's default category.
                    if (currentPage == null)
                    {
                        SwitchPage(Singleton<ViewPluginDataController>.GetInstance().GetSidebarDefaultFocus());
                    }
                    // A show by resume gives the key focus (cleared by the pause) back to the shown page's focused tile.
                    else if (callByResume)
                    {
                        currentPage.MainView?.SetFocus(false, CurrentState.FocusedTile, false);
                    }
                    // The page's rows take the focus as theirs (001's layers read it, with the window's focus, to keep the focused tile across a rebuild).
                    CurrentState.SetFocused(FocusTypeOf(currentPage));
                    currentPage?.OnFocused();
                    break;
            }
        }

        /// <summary>
        /// The page class of a category tile: the type its UI JSON names when a page of that class is
        /// registered, else the system menu page for the menu category, the floating page for the
        /// account layer and the media page (tab media in category tab mode) for the others.
        /// </summary>
        private static string PageClassOf(Tile tile)
        {
            string type = tile.CurrentElement?.Type;
            if (ViewPluginPage.VersionManager.Contains(type))
            {
                return type;
            }
            if (tile.ID == DataDef.SYSTEM_TILE_ID)
            {
                return "SysMultiLayer";
            }
            if (tile.ID == "s/home.layer.account")
            {
                return "FloatingPage";
            }
            if (tile.ID == DataDef.PARTIAL_UI_LAUNCHER_ID)
            {
                return "SysSingleLayer";
            }
            return DataDef.CATEGORY_TAB_MODE ? "TabMediaLayer" : "MultiMediaLayer";
        }

        /// <summary>
        /// The kind of focus a page's rows hold: the system menu's jump, the settings' partial, the others' sidebar.
        /// </summary>
        private static FocusType FocusTypeOf(ViewPluginPageBase page)
        {
            return page?.ClassID == "SysMultiLayer" ? FocusType.jump : page?.ClassID == "SysSingleLayer" ? FocusType.partial : FocusType.sidebar;
        }

        /// <summary>
        /// Shows the page of the root's category tile of that id, made the first time through the
        /// page registry in its own frame; the page shown before is hidden.
        /// </summary>
        public void SwitchPage(string categoryId)
        {
            Tile root = Singleton.Resolve<FullViewModel>()?.Root;
            Tile tile = null;
            if (root != null)
            {
                foreach (var child in NewPageModel.GetInstance().GetChildren(root))
                {
                    if (child.ID == categoryId)
                    {
                        tile = child;
                        break;
                    }
                }
            }
            if (tile == null || homeView == null)
            {
                FSLogger.ErrorC($"SwitchPage {categoryId}: no such category");
                return;
            }
            if (!pages.TryGetValue(categoryId, out var page))
            {
                string classId = PageClassOf(tile);
                page = ViewPluginPage.VersionManager.Create(classId, categoryId);
                if (page == null)
                {
                    FSLogger.ErrorC($"SwitchPage {categoryId}: no page {classId}");
                    return;
                }
                var frame = new Tizen.TV.FLUX.Component.Layout() { Name = categoryId, WidthResizePolicy = ResizePolicyType.FillToParent, HeightResizePolicy = ResizePolicyType.FillToParent };
                homeView.Add(frame);
                page.Create(frame, tile);
                pages[categoryId] = page;
                frames[page] = frame;
            }
            if (page != currentPage)
            {
                HideMenu();
                currentPage?.Hide();
                currentPage?.Stop(true);
                if (currentPage != null && frames.TryGetValue(currentPage, out var shownFrame))
                {
                    shownFrame.Hide();
                }
                currentPage = page;
                // The category's database (once its process made it) is read again, so that its changes are drawn here.
                var data = Singleton<ViewPluginDataController>.GetInstance();
                if (data.CheckDBValidity(data.GetAppID(tile)))
                {
                    data.DBChanged(data.GetAppID(tile), data.GetRootID(tile));
                }
                if (CurrentState.FocusedViewType() != FocusType.NONE)
                {
                    CurrentState.SetFocused(FocusTypeOf(page));
                }
                frames[page].Show();
                CurrentStateManager.SelectedPageTile = tile;
                page.Start();
                page.Show(false);
                FSLogger.InfoC($"SwitchPage {categoryId} {page.ClassID}");
            }
        }

        /// <summary>
        /// The pages made for an old root are destroyed; the category shown gets its page again.
        /// </summary>
        public void ResetPages()
        {
            string shown = currentPage?.InstanceID;
            HideMenu();
            foreach (var page in pages.Values)
            {
                page.Stop(false);
                page.Destroy();
                frames[page].Unparent();
            }
            pages.Clear();
            frames.Clear();
            currentPage = null;
            FSLogger.InfoC($"ResetPages {shown}");
            if (shown != null)
            {
                SwitchPage(shown);
            }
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
            if (CurrentState.MovingState)
            {
                currentPage?.MainView?.CancelMoveMode();
            }
            CurrentState.MovingState = false;
            CurrentState.FocusedTile = null;
            currentPage?.MainView?.OnStateChanged("InitState", null);
        }

        public void SetCallByResume(bool byResume)
        {
            callByResume = byResume;
        }

        /// <summary>
        /// A show by resume: the page shown (else the sidebar's default category) takes the focus again.
        /// </summary>
        public void ShowSystemPage()
        {
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocusToHome, null);
        }

        /// <summary>
        /// The focus goes back where it was: the page's focused tile (or its default focus).
        /// </summary>
        public void FocusTo(FocusType type)
        {
            CurrentState.SetFocused(type);
            FSLogger.InfoC($"FocusTo {type} {currentPage?.ClassID}");
            currentPage?.MainView?.SetFocus(type == FocusType.DefaultFocus, CurrentState.FocusedTile, false);
        }

        /// <summary>
        /// A DB process puts the focus on a tile: the page holding it (its category's) takes it.
        /// </summary>
        public void SetFocus(Tile tile)
        {
            CurrentState.FocusedTile = tile;
            bool done = PageOf(tile)?.MainView?.SetFocus(false, tile, false) ?? false;
            FSLogger.InfoC($"SetFocus {tile?.ID} {(done ? 'T' : 'F')}");
        }

        /// <summary>
        /// The page shown, when it holds the tile (the tile's ancestor below the root is its category).
        /// </summary>
        private ViewPluginPageBase PageOf(Tile tile)
        {
            Tile category = NewPageModel.GetInstance().GetParent(tile, 1);
            return category != null && category.ID == currentPage?.InstanceID ? currentPage : null;
        }

        /// <summary>
        /// A DB process asks for a tile's menu: the page shown opens it on the tile (the launcher
        /// row's LauncherMenu, a setting tile's SystemMenu); it tells MenuShown once it is shown.
        /// </summary>
        public void RequestMenu(Entity entity)
        {
            Tile tile = NewPageModel.GetInstance().GetTile(entity);
            bool done = PageOf(tile)?.MainView?.RequestMenu(tile) ?? false;
            FSLogger.InfoC($"RequestMenu {entity?.ID} {(done ? 'T' : 'F')}");
        }

        public void HideMenu()
        {
            if (CurrentState.MenuDisplayed)
            {
                currentPage?.MainView?.OnStateChanged("InitState", null);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.CloseSettingMenu);
            }
            CurrentState.MenuDisplayed = false;
        }

        /// <summary>
        /// A DB process asks to move a tile: the page shown puts its row in move mode on it (with the
        /// time-out the call gave); moving=false ends a move mode.
        /// </summary>
        public void RequestMove(Entity entity, bool timeout)
        {
            Tile tile = NewPageModel.GetInstance().GetTile(entity);
            var view = PageOf(tile)?.MainView;
            bool done = view?.RequestMove(tile, timeout) ?? false;
            FSLogger.InfoC($"RequestMove {entity?.ID} {(done ? 'T' : 'F')}");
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
