/*
 * Builds one edit icon button that sits on a tile view, and drives it entirely from the first
 * entry of a menu data list. CreateEditIcon creates the layout and button that the other methods
 * act on, so it must run before UpdateData, ShowMenu or TrySetFocus. Key, touch and focus events
 * on the button lead either to ItemClicked, which raises the account-click view event, runs the
 * item's Selected callback and hides the menu, or to MenuReturned for leaving the menu. Dispose
 * detaches the layout and unhooks every handler it attached.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using View = Tizen.NUI.BaseComponents.View;
using FslLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using ResourceEdenView = Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    class AccountMenu
    {
        /// <summary>
        /// Called with "none" when Back or Up is pressed, and from Dispose when the button still
        /// holds focus while the focus state is NONE.
        /// </summary>
        public Action<string> MenuReturned { set; get; }
        public Tile SelectedTile { set; get; } = null;
        /// <summary>
        /// Returns a fresh DEFAULT focus state on every read.
        /// </summary>
        protected FocusState MenuFocusState { get { return new FocusState(FocusType.DEFAULT); } }
        /// <summary>
        /// Only element 0 is read: it supplies the icon, the spoken title, the Enable flag and the
        /// Selected, Show and Hide callbacks.
        /// </summary>
        protected List<MenuItemData> dataList = null;
        protected object parent = null;
        protected Layout iconLayout = null;
        protected ButtonBasicIcon buttonBasicIcon = null;

        public AccountMenu(List<MenuItemData> datas, object parent)
        {
            FslLogger.DebugC();
            // With a null parent the data list is not stored either, so dataList stays null and
            // later reads fall back to no icon and empty text.
            if (parent == null)
                return;

            this.parent = parent;
            dataList = datas;
        }

        public void UpdateData(List<MenuItemData> datas, Tile selectedTile, object parent)
        {
            FslLogger.DebugC();
            // A new list with the same parent still counts as a change; only identical references
            // for both are skipped.
            if (parent == null || ( this.parent == parent && dataList == datas))
            {
                FslLogger.DebugC("Same Parent");
                return;
            }
            else
            {
                FslLogger.DebugC("Diff Parent");

                this.parent = parent;
                dataList = datas;

                // For a non-TileView parent the fields are replaced, but the layout stays where it
                // was and SelectedTile is unchanged.
                if (parent is TileView tileView)
                {
                    // Unparent first so the layout moves to the new tile view rather than staying
                    // attached to the old one.
                    iconLayout.Unparent();
                    tileView.Add(iconLayout);
                    iconLayout.UpdateLayout();
                    SelectedTile = selectedTile;
                }
            }
        }

        public void CreateEditIcon()
        {
            FslLogger.DebugC();
            // The layout hangs below the parent's bottom centre and the button sits above the
            // layout's top centre, so the icon lines up with the parent's bottom edge.
            iconLayout = new Layout(LayoutTypes.LINEARLAYOUT)
            {
                UnitSize = new UnitSize(6, 1),
                ParentOrigin = ParentOrigin.BottomCenter,
                PivotPoint = PivotPoint.TopCenter,
                PositionUsesPivotPoint = true,
            };
            iconLayout.LayoutParam.ItemGap = 0;

            buttonBasicIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = "AccountEditButton",
                UnitSize = new UnitSize(6, 6),
                IconResourceURL = dataList?.Count > 0 ? dataList[0]?.TitleImage : null,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = PivotPoint.BottomCenter,
                PositionUsesPivotPoint = true,
            };

            buttonBasicIcon.FocusGained += OnEditButtonFocusGained;
            buttonBasicIcon.KeyEvent += OnKeyEvent;
            buttonBasicIcon.TouchEvent += ButtonBasicIcon_TouchEvent;

            iconLayout.Add(buttonBasicIcon);

            if (parent is TileView tileView)
            {
                tileView.Add(iconLayout);
                iconLayout.UpdateLayout();
            }
        }

        private bool ButtonBasicIcon_TouchEvent(object source, View.TouchEventArgs e)
        {
            // Only a primary-button press-down activates; other touch states return false so the
            // event propagates.
            if ((e.Touch.GetMouseButton(0) == MouseButton.Primary) && (e.Touch.GetState(0) == PointStateType.Down))
            {
                ItemClicked();
                return true;
            }

            return false;
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs keyEventArgs)
        {
            try
            {
                if (keyEventArgs.Key.State == Key.StateType.Down)
                {
                    FslLogger.DebugC("On %s1 key pressed, key name is %s2", source.GetType().Name, keyEventArgs.Key.KeyPressedName);
                    switch (keyEventArgs.Key.KeyPressedName)
                    {
                        // Left, Right and Down are swallowed so focus stays on the only button;
                        // key releases and other keys return false.
                        case DALIKeyDefaultMapper.XF86Back:
                        case DALIKeyDefaultMapper.Up:
                            MenuReturned?.Invoke("none");
                            return true;
                        case DALIKeyDefaultMapper.Left:
                        case DALIKeyDefaultMapper.Right:
                        case DALIKeyDefaultMapper.Down:
                            // Don't go next. We don't have other component.
                            return true;
                        case DALIKeyDefaultMapper.Return:
                            ItemClicked();
                            return true;
                    }
                }
            }
            catch
            {
                // An exception is only logged, and the key is reported as unhandled.
                FslLogger.ErrorC("Error OnKeyEvent");
            }

            return false;
        }

        private void OnEditButtonFocusGained(object sender, EventArgs eventArgs)
        {
            FslLogger.InfoC("AccountEditButton  OnFocusGained");
            // With no data the title is empty, so the spoken text becomes ", " followed by the
            // toolbar-button text.
            string ttsMsg = dataList?.Count > 0 ? dataList[0]?.Title : string.Empty;
            ttsMsg = ttsMsg + ", " + ResourceEdenView.Text(ResourceEdenView.TextType.TOOL_BAR_BUTTON_INDEX);
            TtsPlayer.Play(ttsMsg, TtsPlayer.ContentPosition.BACK);
        }

        private void ItemClicked()
        {
            FslLogger.DebugC();
            if (dataList?.Count > 0)
            {
                // A disabled item or maintenance mode suppresses only the view event; Selected
                // still runs and the menu still hides.
                if (dataList[0]?.Enable == true && !VPGUIConfig.MAINTENANCE_MODE)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HOME_ACCOUNT_CLICKED, new ViewEventArgs(SelectedTile, ViewEvent.HOME_SIGN_IN));
                }
                dataList[0]?.Selected?.Invoke();
            }

            HideMenu();
        }

        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FslLogger.DebugC("oldFocus %s1, newFocus %s2", FslLogger.GetEnumName(oldFocus.Type), FslLogger.GetEnumName(newFocus.Type));

            // Any focus type other than NONE hides the menu.
            if (newFocus.Type != FocusType.NONE)
            {
                HideMenu();
            }
        }

        public void ShowMenu()
        {
            if (dataList?.Count > 0)
            {
                dataList[0]?.Show?.Invoke();
            }
            iconLayout?.Show();
        }

        public void HideMenu()
        {
            if (dataList?.Count > 0)
            {
                dataList[0]?.Hide?.Invoke();
            }
            iconLayout?.Hide();
        }

        public void Dispose()
        {
            FslLogger.DebugC();
            // Owners are told the menu returned when the focused button is torn down while the
            // shared state is NONE.
            if (buttonBasicIcon?.HasFocus() == true && CurrentState.IsFocused(FocusType.NONE))
            {
                MenuReturned?.Invoke("none");
            }

            if (parent is TileView tileView)
            {
                tileView.Remove(iconLayout);
            }
            EraseUtil.DisposeAndEraseLayout(ref iconLayout);

            // Handlers are removed before Dispose so the button keeps no references to this
            // instance.
            if (buttonBasicIcon != null)
            {
                buttonBasicIcon.FocusGained -= OnEditButtonFocusGained;
                buttonBasicIcon.KeyEvent -= OnKeyEvent;
                buttonBasicIcon.TouchEvent -= ButtonBasicIcon_TouchEvent;
                buttonBasicIcon.Dispose();
                buttonBasicIcon = null;
            }
        }

        public void TrySetFocus()
        {
            FslLogger.DebugC();
            if (buttonBasicIcon != null)
            {
                FocusManager.Instance.SetCurrentFocusView(buttonBasicIcon);
            }
        }
    }
}
