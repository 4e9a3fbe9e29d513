/*
 * Runs the app list layer on top of the edit-mode list base, with long-press handling and a
 * LauncherMenu for the focused app. A long press always sends a RequestMenu event. When the
 * position is not fixed and select mode is active, it then shows the movable menu and requests a
 * move of the tile. ShowMenu replaces any earlier menu with one built from the tile's menu items.
 * The menu's return callback sends Up, Left and Right back into the list and cancels the menu,
 * move and select modes for any other type. Outside touch is enabled after the menu is shown and
 * disabled by its Destroyed callback.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class AppEditNListLayerView : EditModeNListLayerView
    {
        public static readonly string TYPE = "applist";

        public AppEditNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            // Serial makes the tag unique per instance.
            tag = "applist_" + Serial;
        }

        public static new LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC();
            return new AppEditNListLayerView(vm);
        }

        public override void CreateViews(Object parent)
        {
            base.CreateViews(parent);
            // Focused item gap of 12 units while the list is in edit mode.
            baseList.EditModeFocusedItemUnitGap = 12;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public bool IsSelectedMode()
        {
            return bSelectModeActivated;
        }

        protected override bool LongPressAction(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC();
            var data = vm.GetTileViewModel(groupIndex, itemIndex);
            ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.RequestMenu, new ScrollViewEventArgs(GetRootTile(), data?.Tile)); // #Public API argument is functioning with only Tile type

            // Set before the checks below, so it is set even when the method returns false.
            bIsLongPressed = true;
            if (!FixedPosition())
            {
                if (bSelectModeActivated)
                {
                    // StartMenuMode runs only if a menu was actually shown, but the move request
                    // below is made either way.
                    if (ShowFocusedItemMenu(true))
                    {
                        StartMenuMode();
                    }

                    Tile curr = vm.GetTileViewModel(groupIndex, itemIndex)?.Tile;
                    RequestMove(curr, false);

                    // True only when the position is not fixed and select mode is active; every
                    // other path returns false.
                    return true;
                }                
            }
            return false;
            
        }

        protected override FocusType GetMenuFocusType()
        {
            return FocusType.LongPress;
        }

        protected override FocusType GetPageFocusType()
        {
            return FocusType.Click;
        }

        protected override bool ShowMenu(int groupIndex, int itemIndex, bool isMovableMenu, bool withAni = true)
        {
            FSLogger.InfoC("Enter {0}, {1}", groupIndex, itemIndex);
            // The base result is ignored; whether a menu appears depends on HasMenu and the loaded
            // tile view below.
            base.ShowMenu(groupIndex, itemIndex, isMovableMenu, withAni);
            Tile itemTile = bridge.GetDataItem(groupIndex, itemIndex)?.Tile;
            if (!HasMenu(itemTile, out List<MenuItemData> menuItems, true))
            {
                return false;
            }
            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }
            TileView itemView = null;
            itemView = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            // With no loaded tile view, false is returned after the old menu has already been
            // disposed.
            if (itemView == null)
            {
                FSLogger.ErrorC("itemView is null by GetLoadedItemView");
                return false;
            }

            menu = new LauncherMenu(menuItems, baseList, StyleData.ContentHeight, true)
            {
                Destroyed = DisableOutsideTouchEvent,
                CurrentType = MenuFocusState.Type,
                OnItemClicked = () =>
                {
                    FinishMoveMode();
                },
                MenuReturned = (string type) =>
                {
                    FSLogger.InfoC($"type: {type}");
                    // Up, Right and Left only hide the menu when menu mode is off. Right and Left
                    // bring focus back to the list and call AppsKeyProcessing. Up returns focus
                    // only if CheckNextItemMenu allows it, and deselects the tile first. Every
                    // other type ends the menu, move and select modes.
                    switch (type)
                    {
                        case "Up":
                        case "Right":
                        case "Left":
                            {
                                if (!bMenuModeActivated)
                                {
                                    HideMenu();
                                    break;
                                }
                                if (type == "Right")
                                {
                                    TrySetFocus(SetFocusType.AutoFocus);
                                    // The flag is true for Right in left-to-right layouts and
                                    // false in right-to-left ones. Left below is the mirror case,
                                    // so in right-to-left layouts Left passes true.
                                    AppsKeyProcessing(type, !(SystemProperty.Instance.UIDirection == UIDirection.RTL));
                                }
                                else if (type == "Left")
                                {
                                    TrySetFocus(SetFocusType.AutoFocus);
                                    AppsKeyProcessing(type, SystemProperty.Instance.UIDirection == UIDirection.RTL);
                                }
                                else
                                {
                                    if (CheckNextItemMenu(type))
                                    {
                                        if (itemView?.Selected ?? false)
                                        {
                                            itemView.Selected = false;
                                        }
                                        TrySetFocus(SetFocusType.AutoFocus);
                                    }
                                }
                                break;
                            }
                        default:
                            {
                                CancelMenuMode(true);
                                CancelMoveMode();
                                FinishSelectMode(true);
                                break;
                            }
                    }
                }
            };
            menu.ShowMenu(withAni);
            // Outside touch stays enabled until the menu's Destroyed callback disables it.
            EnableOutsideTouchEvent();

            return true;
        }

        #region UpTo Cooperation
        internal override string GetLayerType()
        {
            return TYPE;
        }
        #endregion
    }
}
