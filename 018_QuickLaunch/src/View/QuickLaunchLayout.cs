/*
 * Builds the quick launch screen from an AI hint layout, a gadget layout and an apps list layout,
 * and tracks which of the three areas holds focus. Initialize picks a starting apps item,
 * subscribes to key and child events and runs the first update; Terminate undoes the
 * subscriptions, and Destroy disposes the children. Focus changes in the apps list flow into
 * UpdateAIHintListView, which shows the gadget for the focused item, sets the window type and
 * refreshes the hint list. UpdateShowingMode stores a ShowMode in the QuickLaunchContext
 * singleton, and key handling and focus moves read it back. Focus changes also drive the main
 * manager's exit timer: it is stopped while the gadget is focused and started otherwise.
 */
namespace QuickLaunch.View
{
    using Tizen.NUI.BaseComponents;
    using QuickLaunch.View.Apps.View;
    using QuickLaunch.AIHint.View;
    using Tizen.TV.FLUX.Component;
    using QuickLaunch.Apps.Model;
    using Tizen.TV.Service.CoBA.Common;
    using global::QuickLaunch.System;
    using global::QuickLaunch.Animation;
    using global::QuickLaunch.Main;
    using global::QuickLaunch.LifeCycle;
    using Tizen.NUI;
    using global::QuickLaunch.Source;
    using global::System;
    using global::QuickLaunch.Config;
    using global::QuickLaunch.Common.System;
    using global::QuickLaunch.Gadget;
    using global::QuickLaunch.TTS;

    class QuickLaunchLayout : Layout
    {
        public delegate void DelegateOnListEvent();

        /// <summary>
        /// The event starts with an empty delegate, so OnListEvent() can be raised without a null
        /// check. It is raised after apps list and AI hint list focus events and after some key
        /// presses.
        /// </summary>
        public event DelegateOnListEvent OnListEvent = delegate { };

        private AppsListLayout appsListLayout = null;
        private GadgetLayout gadgetLayout = null;
        private AIHintLayout aiHintLayout = null;
        private AnimationPlayer aiHintAnimation = null;
        private Timer aiHintTimer = null;

        /// <summary>
        /// Which area owns focus. It is written only through SetCurrentFocus, which also starts or
        /// stops the exit timer.
        /// </summary>
        private CurrentFocus currentFocus;

        /// <summary>
        /// Index of the apps item last focused. SetAppsLastIndex mirrors it into
        /// QuickLaunchContext.AppsLastIndex, but GetNextIndex writes the context value alone.
        /// </summary>
        private int appsLastIndex;
        /// <summary>
        /// Last focused AI hint row, restored by FocusToLastIndex.
        /// </summary>
        private int aiHintLastIndex;
        /// <summary>
        /// Holds the init argument of the most recent UpdateAIHintListView call.
        /// OnGadgetShowChanged reads it to decide whether to give focus to the gadget.
        /// </summary>
        private bool init;
        /// <summary>
        /// Set by UpdateIndex when focus stays on the gadget while the item changes.
        /// UpdateAIHintListView consumes it and clears it on its next call.
        /// </summary>
        private bool byToggle;
        public QuickLaunchLayout() : base(LayoutTypes.Custom)
        {
            Log.E("QuickLaunchLayout Create");

            UnitSize = new Tizen.TV.FLUX.UnitSize(0, 0);
            LayoutParam.WidthResizePolicy = (ResizePolicyTypes)5;
            LayoutParam.HeightResizePolicy = (ResizePolicyTypes)5;
            LayoutParam.ItemGap = 0;
            LayoutParam.Align = (Aligns)4;

            Focusable = true;

            // Only the timer is created here. It starts only from OnAIHintShowChanged, which is
            // subscribed in Initialize.
            CreateAIHintTimer();
            // The children are added in the order AI hint, gadget, apps list. UpdateLayout below
            // runs only after all three exist.
            CreateUI();
            CreateAnimationPlayer();

            UpdateLayout();
        }

        /// <summary>
        /// Each call adds event handlers with +=. Calls must therefore alternate with Terminate, or
        /// every handler would run more than once per event.
        /// </summary>
        public void Initialize()
        {
            Log.E("");
            init = false;
            byToggle = false;

            aiHintLayout.Initialize();
            gadgetLayout.Initialize();
            appsListLayout.Initialize();

            // The default item is chosen before the handlers are attached and before the first
            // UpdateAIHintListView. This way the first gadget and hint update uses it.
            ResetAppsLastIndex();

            KeyEvent += OnKeyEvent;

            appsListLayout.OnAppsListFocusChanged += OnAppsListFocusChanged;
            aiHintLayout.OnAIHintShowEvent += OnAIHintShowChanged;
            aiHintLayout.OnAIHintListEvent += OnAIHintListFocusChanged;
            GadgetManager.GetInstance().OnGadgetChanged += OnGadgetChanged;

            // Clears selection marks that were left on apps items.
            ResetSelectedAllApps();

            SetCurrentFocus(CurrentFocus.Apps);

            // Passing init true shows the gadget with the force flag. If that item has a loaded
            // gadget, the item is marked selected instead of receiving list focus.
            UpdateAIHintListView(appsLastIndex, true);
            MainFactory.MainManager.UpdateFocusDummyView();

            TTSManager.GetInstance().PlayAppsEntrance(appsListLayout.GetAppsBridge().GetItemCount(), appsListLayout.GetAppsBridge().GetTTSText(appsLastIndex));
        }

        /// <summary>
        /// The timer is stopped first, so a pending tick cannot fade the hint in after closing.
        /// Handlers are removed, and focus is reset to Apps, which calls StartExitTimer.
        /// </summary>
        public void Terminate()
        {
            Log.E("");

            StopAIHintTimer();
            ResetSelectedAllApps();

            appsListLayout.Terminate();
            aiHintLayout.Terminate();

            GadgetManager.GetInstance().OnGadgetChanged -= OnGadgetChanged;
            KeyEvent -= OnKeyEvent;

            aiHintLayout.OnAIHintListEvent -= OnAIHintListFocusChanged;
            aiHintLayout.OnAIHintShowEvent -= OnAIHintShowChanged;
            appsListLayout.OnAppsListFocusChanged -= OnAppsListFocusChanged;

            SetCurrentFocus(CurrentFocus.Apps);
        }

        /// <summary>
        /// NotDefined means no gadget, so the gadget layout is hidden. Any other item shows it.
        /// </summary>
        private void OnGadgetChanged(AppsItemName appsItem)
        {
            Log.E($"{appsItem}");

            OnGadgetShowChanged(appsItem != AppsItemName.NotDefined);

            UpdateShowingMode();
        }

        /// <summary>
        /// Keeps the field and the context copy equal. Callers that pass an index to
        /// UpdateAIHintListView call this first, because that method works from appsLastIndex.
        /// </summary>
        private void SetAppsLastIndex(int index)
        {
            Log.E($"{index}, {appsListLayout.GetAppsBridge().GetAppsItemName(index)}");
            appsLastIndex = index;
            QuickLaunchContext.GetInstance().AppsLastIndex = index;
        }

        /// <summary>
        /// The AI hint counts as shown only at an opacity of exactly 1.0. Values in the middle of a
        /// fade count as hidden. For example, a visible apps list, opacity 1 and a gadget showing
        /// give Apps_Gadget_AIHint. With the apps list hidden and no gadget, ShowingMode keeps its
        /// old value and only a log is written.
        /// </summary>
        public void UpdateShowingMode()
        {
            bool aiHint = aiHintLayout.Opacity == 1.0f;
            bool gadget = GadgetManager.GetInstance().IsGadgetShowing();
            bool appsList = appsListLayout.Visibility;

            if (appsList)
            {
                if (aiHint)
                {
                    if (gadget)
                    {
                        QuickLaunchContext.GetInstance().ShowingMode = ShowMode.Apps_Gadget_AIHint;
                    }
                    else
                    {
                        QuickLaunchContext.GetInstance().ShowingMode = ShowMode.Apps_AIHint;
                    }
                }
                else
                {
                    if (gadget)
                    {
                        QuickLaunchContext.GetInstance().ShowingMode = ShowMode.Apps_Gadget;
                    }
                    else
                    {
                        QuickLaunchContext.GetInstance().ShowingMode = ShowMode.Apps;
                    }
                }
            }
            else
            {
                if (gadget)
                {
                    QuickLaunchContext.GetInstance().ShowingMode = ShowMode.Gadget;
                }
                else
                {
                    Log.E("something wrong.. not defined.");
                }
            }

            Log.E($"ShowingMode : {QuickLaunchContext.GetInstance().ShowingMode}, aihint : {aiHint}, gadget : {gadget}, appsList : {appsList}");
        }

        /// <summary>
        /// Compares the item at appsLastIndex with the given name.
        /// </summary>
        private bool IsCurrentAppsFocus(AppsItemName appsItemName)
        {
            bool ret = appsListLayout.GetAppsBridge().GetAppsItemName(appsLastIndex) == appsItemName;
            Log.E($"{ret}");
            return ret;
        }

        /// <summary>
        /// Opacity drops to 0 at once, so UpdateShowingMode treats the hint as hidden until the
        /// timer tick sets it to 1. Hiding stops a pending tick.
        /// </summary>
        public void OnAIHintShowChanged(bool show)
        {
            Log.E($"{show}");

            aiHintLayout.Opacity = 0f;

            if (show)
            {
                StartAIHintTimer();
            }
            else
            {
                StopAIHintTimer();
            }

            UpdateShowingMode();
        }

        private void CreateAIHintTimer()
        {
            // NUI timer intervals are in milliseconds, so the hint appears half a second after a
            // show request.
            aiHintTimer = new Timer(500);
            aiHintTimer.Tick += OnAIHintTimerTick;
        }

        private void StartAIHintTimer()
        {
            if (null != aiHintTimer)
            {
                aiHintTimer.Start();
            }
        }

        private void StopAIHintTimer()
        {
            if (null != aiHintTimer)
            {
                aiHintTimer.Stop();
            }
        }

        /// <summary>
        /// Returning false stops the NUI timer after this tick, so the timer acts as a one-shot
        /// delay.
        /// </summary>
        private bool OnAIHintTimerTick(object source, Timer.TickEventArgs e)
        {
            aiHintLayout.ShowAnimation();
            aiHintLayout.Opacity = 1f;
            UpdateShowingMode();
            return false;
        }

        /// <summary>
        /// Shows or hides the apps list, then recomputes the mode, since apps list visibility is
        /// one of its inputs.
        /// </summary>
        public void OnAppsLIstShowChanged(bool show)
        {
            Log.E($"{show}");

            if (show)
            {
                appsListLayout.Show();
            }
            else
            {
                appsListLayout.Hide();
            }

            UpdateShowingMode();
        }

        /// <summary>
        /// Focuses the list item at appsLastIndex. It then repeats the gadget and hint update with
        /// init true.
        /// </summary>
        private void SetToAppsDefaultFocus()
        {
            SetFocusToApps();
            UpdateAIHintListView(appsLastIndex, true);
        }

        /// <summary>
        /// Fades the hint from 0 to 1 with the player created in the constructor. The main layout
        /// is updated even when the player is null.
        /// </summary>
        private void ShowAIHintAnimation()
        {
            Log.E("");

            if (aiHintAnimation != null)
            {
                aiHintLayout.Show();
                aiHintAnimation.AnimateOpacityTo(aiHintLayout, 0f, 1f, null, ExitReason.NotDefined, false);
            }

            MainFactory.MainManager.UpdateMainLayout();
        }

        private void HideAIHintAnimation()
        {
            Log.E("");

            if (aiHintAnimation != null)
            {
                aiHintAnimation.AnimateOpacityTo(aiHintLayout, 1f, 0f, null, ExitReason.NotDefined, false);
            }
        }

        /// <summary>
        /// Only the AI hint layout receives launchCase.
        /// </summary>
        public void UpdateHighContrast(bool isHighContrast, bool launchCase = false)
        {
            Log.E($"{isHighContrast}");

            appsListLayout.UpdateHighContrast(isHighContrast);
            aiHintLayout.UpdateHighContrast(isHighContrast, launchCase);
        }

        private void ResetAppsLastIndex()
        {
            Log.E($"last index : {appsLastIndex}");
            SetAppsLastIndex(GetDefaultFocusIndex());
        }

        /// <summary>
        /// Looks up the default item in the context's AppsItemList. If the item is absent, it falls
        /// back to index 0.
        /// </summary>
        private int GetDefaultFocusIndex()
        {
            AppsItemName defaultFocus = GetDefaultFocus();

            int ret = QuickLaunchContext.GetInstance().AppsItemList.FindIndex(item => item.ItemName == defaultFocus);

            if (ret != -1)
            {
                Log.E($"There is {defaultFocus}. Index : {ret}");
                return ret;
            }
            else
            {
                Log.E($"There is no {defaultFocus}. Fail to find index");
                return 0;
            }
        }

        /// <summary>
        /// The order of precedence is the return item stored in the context, then the channel key
        /// case, then the connected device button, and finally QuickSettings. For example, with no
        /// return item in the channel key case, separated color keys and a non-DTV type, the result
        /// is Color.
        /// </summary>
        private AppsItemName GetDefaultFocus()
        {
            AppsItemName ret = QuickLaunchContext.GetInstance().ReturnAppsItem;

            if (AppsItemName.NotDefined != ret)
            {
                return ret;
            }

            if (SourceCheckManager.GetInstance().IsChannelKeyCase())
            {
                if (SupportConfig.IsSeperatedColorKeyCase())
                {
                    if (EnvironmentConfig.IsDtvType())
                    {
                        return AppsItemName.ControlUI;
                    }
                    else
                    {
                        return AppsItemName.Color;
                    }
                }
                else
                {
                    return AppsItemName.ControlUI;
                }
            }

            if (SupportConfig.IsConnectedDeviceButtonSupport && !EnvironmentConfig.IsKidsMode())
            {
                return AppsItemName.ConnectedDevice;
            }

            return AppsItemName.QuickSettings;
        }

        /// <summary>
        /// The apps and hint layouts get Destroy before all three children are passed to
        /// EraseUtil.DisposeAndErase.
        /// </summary>
        public void Destroy()
        {
            Log.E("");

            appsListLayout.Destroy();
            aiHintLayout.Destroy();

            aiHintAnimation.DestroyAnimation();

            EraseUtil.DisposeAndErase(ref appsListLayout);
            EraseUtil.DisposeAndErase(ref aiHintLayout);
            EraseUtil.DisposeAndErase(ref gadgetLayout);
        }

        /// <summary>
        /// Moves to the next apps item, wrapping to 0. If the gadget is focused and the next item
        /// has a loaded gadget, focus stays on the gadget: byToggle makes UpdateAIHintListView show
        /// it with the force flag and mark the item selected. Otherwise focus moves to the apps
        /// list.
        /// </summary>
        public void UpdateIndex()
        {
            ResetSelectedAllApps();
            // GetNextIndex has already written the context index. SetAppsLastIndex below brings
            // the field in line with it.
            int index = GetNextIndex();
            Log.E($"{index}");

            if (CurrentFocus.Gadget == GetCurrentFocus() && GadgetManager.GetInstance().IsLoadedGadget(appsListLayout.GetAppsBridge().GetAppsItemName(index)))
            {
                byToggle = true;
                SetAppsLastIndex(index);
                UpdateAIHintListView(index);
            }
            else
            {
                SetCurrentFocus(CurrentFocus.Apps);
                appsListLayout.SetFocus(index);
                SetAppsLastIndex(index);
            }
        }

        /// <summary>
        /// Restores focus to the area recorded in currentFocus. For the AI hint, this uses the last
        /// hint row.
        /// </summary>
        public void FocusToLastIndex()
        {
            Log.E($"{currentFocus}");

            switch (currentFocus)
            {
                case CurrentFocus.Apps:
                    SetFocusToApps();
                    break;
                case CurrentFocus.Gadget:
                    SetFocusToGadget();
                    break;
                case CurrentFocus.AIHint:
                    SetFocusToAIHint(aiHintLastIndex);
                    // Keeps the apps item marked selected while focus is outside the list.
                    SetSelectedApps(false);
                    break;
                default:
                    break;
            }
        }

        private void CreateUI()
        {
            Log.E("CreateUI");
            CreateAIHint();
            CreateGadgetLayout();
            CreateApps();
        }

        private void CreateAnimationPlayer()
        {
            Log.E("CreateAnimationPlayer");
            aiHintAnimation = new AnimationPlayer(200, "aiHint");
        }

        private void CreateApps()
        {
            Log.E("CreateApps");
            appsListLayout = new AppsListLayout();
            Add(appsListLayout);
        }

        private void CreateGadgetLayout()
        {
            gadgetLayout = new GadgetLayout();
            Add(gadgetLayout);
        }

        private void CreateAIHint()
        {
            Log.E("CreateAIHint");
            aiHintLayout = new AIHintLayout();
            Add(aiHintLayout);
        }

        /// <summary>
        /// Two event shapes are handled. The first has param[3] &gt;= 0 with param[2] == 0, and
        /// takes its item index from param[3]. The second has param[3] == -1 with param[2] != 0,
        /// takes the index from param[1], and forces the selected mark. For example, with
        /// appsLastIndex 1, an event with param[2] = 0 and param[3] = 3 stores index 3, updates the
        /// gadget and hint, and speaks item 3.
        /// </summary>
        private void OnAppsListFocusChanged(ListBase.ListEventArgs e)
        {
            Log.E($"{e.param[0]}, {e.param[1]}, {e.param[2]}, {e.param[3]}");

            if (e.param[3] >= 0 && e.param[2] == 0)
            {
                int itemIndex = e.param[3];

                if (appsLastIndex != itemIndex)
                {
                    SetAppsLastIndex(itemIndex);
                    UpdateAIHintListView(itemIndex);
                }
                TTSManager.GetInstance().PlayAppsFocused(appsListLayout.GetAppsBridge().GetTTSText(appsLastIndex));
            }
            else if (e.param[3] == -1 && e.param[2] != 0)
            {
                int itemIndex = e.param[1];

                if (appsLastIndex != itemIndex)
                {
                    SetAppsLastIndex(itemIndex);
                    UpdateAIHintListView(itemIndex);
                }

                // All marks are cleared first, so only the item at appsLastIndex stays selected.
                ResetSelectedAllApps();
                SetSelectedApps(true);
            }

            // Raised for every event, including ones matching neither shape.
            OnListEvent();
        }

        /// <summary>
        /// The gadget is shown with the force flag when byToggle or init is set. Next the window
        /// type is set and the hint list is refreshed. Finally, if the update was forced and the
        /// gadget is loaded, the item is marked selected; otherwise list focus returns to
        /// appsLastIndex. byToggle is cleared on every call, so it applies to one update only.
        /// </summary>
        private void UpdateAIHintListView(int index, bool init = false)
        {
            AppsItemName appsItemName = appsListLayout.GetAppsBridge().GetAppsItemName(index);

            Log.E($"{byToggle}, {init}");

            GadgetManager.GetInstance().ShowGadget(appsItemName, byToggle || init);

            UpdateWindowType(appsItemName);
            aiHintLayout.UpdateAIHintListView(appsItemName);
            this.init = init;

            if ((init || byToggle) && GadgetManager.GetInstance().IsLoadedGadget(appsItemName))
            {
                SetSelectedApps(true);
            }
            else
            {
                appsListLayout.SetFocus(appsLastIndex);
            }
            
            byToggle = false;

            MainFactory.MainManager.UpdateMainLayout();
        }

        /// <summary>
        /// ControlUI raises the window to a base-level notification window. Every other item uses a
        /// normal window.
        /// </summary>
        private void UpdateWindowType(AppsItemName itemName)
        {
            if (itemName == AppsItemName.ControlUI)
            {
                Window.Instance.Type = WindowType.Notification;
                Window.Instance.SetNotificationLevel(NotificationLevel.Base);
            }
            else
            {
                Window.Instance.Type = WindowType.Normal;
            }
        }

        /// <summary>
        /// Gadget focus is taken only when the init flag is set or the gadget already had focus.
        /// Calling SetCurrentFocus again refocuses the current gadget and stops the exit timer.
        /// Hiding the gadget does not move focus away.
        /// </summary>
        private void OnGadgetShowChanged(bool show)
        {
            Log.E($"{show}");

            if (show)
            {
                gadgetLayout.Show();
            }
            else
            {
                gadgetLayout.Hide();
            }

            MainFactory.MainManager.UpdateMainLayout();

            if (init || GetCurrentFocus() == CurrentFocus.Gadget)
            {
                SetCurrentFocus(CurrentFocus.Gadget);
            }

            UpdateShowingMode();
        }

        /// <summary>
        /// True exactly when the gadget has focus, which is also when SetCurrentFocus stops the
        /// exit timer.
        /// </summary>
        public bool IsEnforceStopExitTimerCase()
        {
            return currentFocus == CurrentFocus.Gadget;
        }

        private CurrentFocus GetCurrentFocus()
        {
            Log.E($"{currentFocus}");
            return currentFocus;
        }

        /// <summary>
        /// Gadget focus also calls SetFocusCurrentGadget and stops the exit timer. Every other
        /// focus starts the timer.
        /// </summary>
        public void SetCurrentFocus(CurrentFocus currentFocus)
        {
            Log.E($"currentFocus : {currentFocus}");
            this.currentFocus = currentFocus;

            if (currentFocus == CurrentFocus.Gadget)
            {
                GadgetManager.GetInstance().SetFocusCurrentGadget();
                MainFactory.MainManager.StopExitTimer();
            }
            else
            {
                MainFactory.MainManager.StartExitTimer();
            }
        }

        /// <summary>
        /// The gadget-only mode returns false here, so Up and Down in that mode skip the gadget
        /// branch.
        /// </summary>
        private bool IsGadgetLayoutVisible()
        {
            return QuickLaunchContext.GetInstance().ShowingMode == ShowMode.Apps_Gadget || QuickLaunchContext.GetInstance().ShowingMode == ShowMode.Apps_Gadget_AIHint;
        }

        /// <summary>
        /// Only key-down events are handled. In modes other than AppsList, the areas are stacked
        /// with apps at the bottom, the gadget in the middle and the AI hint on top. Up and Down
        /// are always consumed, even when focus does not move. For example, in Apps_Gadget_AIHint
        /// with apps focused, Up moves to the gadget, Up again moves to hint row 0, and Down moves
        /// back to the gadget. Left is consumed only outside the apps area.
        /// </summary>
        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.E($"OnKeyEvent {e.Key.KeyPressedName} currentFocus : {currentFocus}");

                if (QuickLaunchContext.GetInstance().ShowingMode != ShowMode.AppsList)
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Left":
                            if (CurrentFocus.Apps != currentFocus)
                            {
                                OnListEvent();
                                return true;
                            }
                            break;
                        case "Up":
                            if (CurrentFocus.AIHint != currentFocus)
                            {
                                if (IsGadgetLayoutVisible())
                                {
                                    if (CurrentFocus.Gadget == currentFocus)
                                    {
                                        if (ShowMode.Apps_Gadget_AIHint == QuickLaunchContext.GetInstance().ShowingMode)
                                        {
                                            SetFocusToAIHint(0);
                                        }
                                    }
                                    else
                                    {
                                        SetFocusToGadget();
                                    }
                                }
                                else
                                {
                                    if (CurrentFocus.Apps == currentFocus && ShowMode.Apps_AIHint == QuickLaunchContext.GetInstance().ShowingMode)
                                    {
                                        SetFocusToAIHint(0);
                                    }
                                }
                            }
                            return true;

                        case "Down":
                            if (CurrentFocus.Apps != currentFocus)
                            {
                                if (IsGadgetLayoutVisible())
                                {
                                    if (CurrentFocus.Gadget == currentFocus)
                                    {
                                        SetFocusToApps();
                                    }
                                    else
                                    {
                                        SetFocusToGadget();
                                    }
                                }
                                else
                                {
                                    SetFocusToApps();
                                }
                            }
                            return true;

                        default: break;
                    }
                }
                else
                {
                    // In AppsList mode, Up and Down only raise OnListEvent.
                    switch (e.Key.KeyPressedName)
                    {
                        case "Up":
                        case "Down":
                            OnListEvent();
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing unless the mode includes the AI hint. Otherwise it focuses the given hint
        /// row and keeps the apps item marked selected.
        /// </summary>
        public void SetFocusToAIHint(int index)
        {
            if (QuickLaunchContext.GetInstance().ShowingMode != ShowMode.Apps_AIHint && QuickLaunchContext.GetInstance().ShowingMode != ShowMode.Apps_Gadget_AIHint)
                return;

            Log.E($"{index}");

            aiHintLayout.SetFocus(index);
            SetCurrentFocus(CurrentFocus.AIHint);
            SetSelectedApps(false);
        }

        private void SetFocusToGadget()
        {
            // Focus is set before the mark. SetSelectedApps does nothing while the apps list is
            // focused.
            SetCurrentFocus(CurrentFocus.Gadget);
            SetSelectedApps(false);
        }

        /// <summary>
        /// Clears all marks, focuses the list item, and then sets Apps focus, which starts the exit
        /// timer.
        /// </summary>
        public void SetFocusToApps()
        {
            ResetSelectedAllApps();
            appsListLayout.SetFocus(appsLastIndex);
            SetCurrentFocus(CurrentFocus.Apps);
        }

        /// <summary>
        /// Without enforce, nothing happens while the apps list is focused. Only the item at
        /// appsLastIndex is marked, and enforce is passed through to the bridge.
        /// </summary>
        private void SetSelectedApps(bool enforce = false)
        {
            Log.E($"{currentFocus}");

            if (!enforce && CurrentFocus.Apps == currentFocus)
                return;

            appsListLayout.GetAppsBridge().SetSelected(appsLastIndex, true, enforce);
        }

        private void ResetSelectedAllApps()
        {
            Log.E($"{currentFocus}");

            // The item count is read again on each pass of the loop.
            for (int i = 0; i < appsListLayout.GetAppsBridge().GetItemCount(); i++)
            {
                appsListLayout.GetAppsBridge().SetSelected(i, false, false);
            }
        }

        /// <summary>
        /// Advances the context index with wrap-around. With 5 items, 3 becomes 4, while 4 becomes
        /// 0 and -1 becomes 0. Only the context value is written here.
        /// </summary>
        private int GetNextIndex()
        {
            int ret = -1;

            if (QuickLaunchContext.GetInstance().AppsLastIndex >= 0 && QuickLaunchContext.GetInstance().AppsLastIndex < appsListLayout.GetAppsBridge().GetItemCount() - 1)
            {
                ret = QuickLaunchContext.GetInstance().AppsLastIndex + 1;
            }
            else
            {
                ret = 0;
            }

            QuickLaunchContext.GetInstance().AppsLastIndex = ret;

            return ret;
        }

        /// <summary>
        /// Records the hint row so FocusToLastIndex can return to it.
        /// </summary>
        private void OnAIHintListFocusChanged(int index)
        {
            Log.E($"{index}");

            aiHintLastIndex = index;
            OnListEvent();
        }

        public GadgetLayout GetGadgetLayout()
        {
            return gadgetLayout;
        }

        /// <summary>
        /// Forwards the padding to the gadget layout.
        /// </summary>
        public void SetGadgetLeftPadding(int padding)
        {
            gadgetLayout.SetLeftPadding(padding);
        }
    }
}
