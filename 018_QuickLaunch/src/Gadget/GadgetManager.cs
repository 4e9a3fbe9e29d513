using QuickLaunch.Apps.Model;
using QuickLaunch.Common;
using QuickLaunch.Common.System.Key;
using QuickLaunch.Config;
using static QuickLaunch.Main.MainFactory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.Applications.EventManager;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Gadget
{
    class GadgetManager : Singleton<GadgetManager>
    {
        /// <summary>
        /// Each gadget is described by a resource type and a class type. The resource type is what
        /// NUIGadgetManager.GetGadgets() entries are matched on throughout this class, and the
        /// class type is passed only to NUIGadgetManager.Add.
        /// </summary>
        private const string GADGET_RESOURCE_TYPE_VIRTUALREMOTECONTROL = "org.tizen.appfw.gadget.VirtualRemoteControlNUIGadget";
        private const string GADGET_CLASS_TYPE_VIRTUALREMOTECONTROL = "VirtualRemoteControlNUIGadget.VirtualRemoteControlNUIGadget";

        private const string GADGET_RESOURCE_TYPE_QUICKSETTINGS = "org.tizen.appfw.gadget.QuickSettingsNUIGadget";
        private const string GADGET_CLASS_TYPE_QUICKSETTINGS = "QuickSettingsNUIGadget.QuickSettingsNUIGadget";

        private const string GADGET_RESOURCE_TYPE_CONNECTEDDEVICES = "org.tizen.appfw.gadget.ConnectedDevicesNUIGadget";
        private const string GADGET_CLASS_TYPE_CONNECTEDDEVICES = "ConnectedDevicesNUIGadget.ConnectedDevicesNUIGadget";

        private const string GADGET_RESOURCE_TYPE_SMARTTHINGS = "org.tizen.appfw.gadget.SmartThingsNUIGadget";
        private const string GADGET_CLASS_TYPE_SMARTTHINGS = "SmartThingsNUIGadget.SmartThingsNUIGadget";

        /// <summary>
        /// Gadgets loaded first on a premium TV at creation. SmartThings is left out here and is
        /// only loaded later through GadgetMap by InitializeGadgets.
        /// </summary>
        private readonly List<Tuple<string, string>> LoadingHighPriorityGadgetMap = new List<Tuple<string, string>>()
        {
            new Tuple<string, string>(GADGET_RESOURCE_TYPE_VIRTUALREMOTECONTROL, GADGET_CLASS_TYPE_VIRTUALREMOTECONTROL),
            new Tuple<string, string>(GADGET_RESOURCE_TYPE_QUICKSETTINGS, GADGET_CLASS_TYPE_QUICKSETTINGS),
            new Tuple<string, string>(GADGET_RESOURCE_TYPE_CONNECTEDDEVICES, GADGET_CLASS_TYPE_CONNECTEDDEVICES)
        };

        /// <summary>
        /// Maps a launcher item to its gadget pair. ShowGadget, IsDefinedGadget, IsLoadedGadget,
        /// InitializeGadgets and SendSTNudgeEvent all depend on this table, so an item missing here
        /// is treated as having no gadget.
        /// </summary>
        private readonly Dictionary<AppsItemName, Tuple<string, string>> GadgetMap = new Dictionary<AppsItemName, Tuple<string, string>>()
        {
            { AppsItemName.ControlUI, new Tuple<string, string>(GADGET_RESOURCE_TYPE_VIRTUALREMOTECONTROL, GADGET_CLASS_TYPE_VIRTUALREMOTECONTROL) },
            { AppsItemName.QuickSettings, new Tuple<string, string>(GADGET_RESOURCE_TYPE_QUICKSETTINGS, GADGET_CLASS_TYPE_QUICKSETTINGS) },
            { AppsItemName.SmartThings, new Tuple<string, string>(GADGET_RESOURCE_TYPE_SMARTTHINGS, GADGET_CLASS_TYPE_SMARTTHINGS) },
            { AppsItemName.ConnectedDevice, new Tuple<string, string> (GADGET_RESOURCE_TYPE_CONNECTEDDEVICES, GADGET_CLASS_TYPE_CONNECTEDDEVICES) }
        };

        /// <summary>
        /// Reverse of GadgetMap, used by the lifecycle handler to turn a resource type back into an
        /// item. Both tables must list the same four entries, or lifecycle changes for a gadget are
        /// logged as "Not defined." and ignored.
        /// </summary>
        private readonly Dictionary<string, AppsItemName> GadgetToAppsItemNameMap = new Dictionary<string, AppsItemName>
        {
            { GADGET_RESOURCE_TYPE_VIRTUALREMOTECONTROL, AppsItemName.ControlUI },
            { GADGET_RESOURCE_TYPE_QUICKSETTINGS, AppsItemName.QuickSettings },
            { GADGET_RESOURCE_TYPE_SMARTTHINGS, AppsItemName.SmartThings },
            { GADGET_RESOURCE_TYPE_CONNECTEDDEVICES, AppsItemName.ConnectedDevice }
        };

        /// <summary>
        /// The gadget whose MainView is currently attached to the gadget layout. It is set by
        /// ShowGadget and cleared by HideGadget.
        /// </summary>
        private NUIGadget gadget = null;
        /// <summary>
        /// The item reported as on screen. ShowGadget does not set it directly; it is written by
        /// the lifecycle handler on Resumed and reset on Paused or by HideGadget, and
        /// IsGadgetShowing and IsGadgetResumed read it.
        /// </summary>
        private AppsItemName appsItem = AppsItemName.None;
        private EventReceiver eventReceiver;

        public event DelegateOnGadgetChanged OnGadgetChanged;
        public delegate void DelegateOnGadgetChanged(AppsItemName appsItem);

        public GadgetManager()
        {
            // A no-op subscriber keeps OnGadgetChanged non-null, so the lifecycle handler can
            // invoke it without a null check.
            OnGadgetChanged = (AppsItemName e) => { };
            eventReceiver = new EventReceiver("event.com.quavilor.tv.quicklaunch.UIChangeEvent");
        }
        
        /// <summary>
        /// On a premium TV, the creation call loads only the high-priority gadgets and any later
        /// call loads whatever is still missing. On other TVs, the creation call loads everything
        /// and later calls do nothing.
        /// </summary>
        public void PreInitialize(bool bOnCreate)
        {
            if (SupportConfig.IsPremiumTV)
            {
                if (bOnCreate)
                {
                    InitializeHighPriorityGadgets();
                }
                else
                {
                    InitializeGadgets();
                }
            }
            else
            {
                if (bOnCreate)
                {
                    InitializeGadgets();
                }
            }
        }

        public void Initialize()
        {
            // The event subscription runs on a pool thread and is not awaited, so it may complete
            // after this method returns.
            InitializeAsync();

            gadget = null;
            appsItem = AppsItemName.None;

            // Subscribing here means Initialize must be paired with one Terminate, or repeated
            // calls add the handler more than once.
            NUIGadgetManager.NUIGadgetLifecycleChanged += OnGadgetLifecycleChanged;
        }

        public void Terminate()
        {
            // Hiding first detaches and pauses any shown gadget while the lifecycle handler is
            // still subscribed, so its Paused notification is still handled.
            HideGadget();

            NUIGadgetManager.NUIGadgetLifecycleChanged -= OnGadgetLifecycleChanged;

            eventReceiver.Received -= OnGadgetEventReceived;
        }

        private void InitializeAsync()
        {
            Task task = Task.Run(() =>
            {
                eventReceiver.Received += OnGadgetEventReceived;
            });
        }

        public void InitializeHighPriorityGadgets()
        {
            Log.E("++");
            // The loop variable shadows the gadget field, so the field is not touched here. Each
            // entry has its own try block, so one failing Add does not stop the others.
            foreach (var gadget in LoadingHighPriorityGadgetMap)
            {
                try
                {
                    // Unlike InitializeGadgets, entries are added without first checking
                    // GetGadgets().
                    NUIGadgetManager.Add(gadget.Item1, gadget.Item2, false);

                    // After the virtual remote control is added, it is sent the same AppControl
                    // extras ShowGadget uses for ControlUI, except that auto_focus is fixed to
                    // "false".
                    if (gadget.Item1 == GADGET_RESOURCE_TYPE_VIRTUALREMOTECONTROL)
                    {
                        var vrc = NUIGadgetManager.GetGadgets().FirstOrDefault((Tizen.NUI.NUIGadget gadgettmp) =>
                        {
                            return gadgettmp.NUIGadgetInfo.ResourceType == gadget.Item1;
                        });

                        if (vrc != null)
                        {
                            AppControl appControl = new AppControl();

                            appControl.ExtraData.Add("CallerAppId", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
                            appControl.ExtraData.Add("auto_focus", "false");
                            appControl.ExtraData.Add("type", "NUM_DEFAULT");

                            NUIGadgetManager.SendAppControl(vrc, appControl);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.E(e.Message);
                }
            }
            Log.E("--");
        }

        private void InitializeGadgets()
        {
            // Only resource types not already present in GetGadgets() are added. Calling this
            // after InitializeHighPriorityGadgets therefore adds just the remaining ones, for
            // example SmartThings.
            foreach (var gadget in GadgetMap.Values)
            {
                try
                {
                    var availableGadget = NUIGadgetManager.GetGadgets().FirstOrDefault((Tizen.NUI.NUIGadget gadgettmp) =>
                    {
                        return gadgettmp.NUIGadgetInfo.ResourceType == gadget.Item1;
                    });

                    if (availableGadget == null)
                    {
                        NUIGadgetManager.Add(gadget.Item1, gadget.Item2, false);
                    }
                }
                catch (Exception e)
                {
                    Log.E(e.Message);
                }
            }
        }

        public void ShowGadget(AppsItemName appsItem, bool autoFocus)
        {
            Log.E($"ShowGadget {appsItem}, {autoFocus}");
            // The comparison is against the item set by the lifecycle handler. A second request
            // for the same item is ignored only once its Resumed notification has arrived.
            if (this.appsItem == appsItem)
            {
                Log.E($"{appsItem} is already shown gadget.");
                return;
            }

            try
            {
                // The current gadget is hidden before the lookup, so a request for an item missing
                // from GadgetMap still leaves nothing on screen.
                HideGadget();
                if (!GadgetMap.TryGetValue(appsItem, out var gadgetInfo))
                {
                    Log.E($"{appsItem} is not defined gadget.");
                    return;
                }

                // The gadget must already be loaded. If no instance matches, nothing is resumed or
                // attached, and the earlier hide still stands.
                gadget = NUIGadgetManager.GetGadgets().FirstOrDefault((Tizen.NUI.NUIGadget gadget) =>
                {
                    return gadget.NUIGadgetInfo.ResourceType == gadgetInfo.Item1;
                });

                Log.E($"success to load {gadgetInfo.Item1} : {gadget != null}");

                if (gadget != null)
                {
                    AppControl appControl = new AppControl();

                    appControl.ExtraData.Add("CallerAppId", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
                    // bool.ToString() sends "True" or "False".
                    appControl.ExtraData.Add("auto_focus", autoFocus.ToString());

                    // Only ControlUI receives an AppControl on show, with the extra "type" value.
                    // Other gadgets are only resumed.
                    if (appsItem == AppsItemName.ControlUI)
                    {
                        appControl.ExtraData.Add("type", "NUM_DEFAULT");
                       NUIGadgetManager.SendAppControl(gadget, appControl);
                    }

                    // The gadget is resumed and the mode switched to Gadget before its view is
                    // added to the layout. The mode change also matters to
                    // OnGadgetLifecycleChanged, which grabs main-window keys only outside Gadget
                    // mode.
                    NUIGadgetManager.Resume(gadget);
                    Singleton<QLModeController>.GetInstance().ChangeMode(QLMode.Gadget);
                    MainManager.GetGadgetLayout().Add(gadget.MainView);
                    MainManager.GetGadgetLayout().UpdateLayout();

                    // Showing a gadget stops the exit timer. Nothing in this class restarts it.
                    MainManager.StopExitTimer();
                    Log.E(gadget.NUIGadgetInfo.ResourceType + " is activated.");
                }
            }
            catch(Exception e)
            {
                Log.E(e.Message);
            }
        }

        public void HideGadget()
        {
            Log.E("HideGadget");
            try
            {
                if (gadget != null)
                {
                    // The view is removed from the layout before the gadget is paused, and the
                    // layout is then refreshed to reclaim the space.
                    MainManager.GetGadgetLayout().Remove(gadget.MainView);
                    NUIGadgetManager.Pause(gadget);
                    MainManager.GetGadgetLayout().UpdateLayout();

                    Log.E(gadget.NUIGadgetInfo.ResourceType + " is deactivated.");

                    gadget = null;
                    // This is reset directly as well, so the state is cleared even if no Paused
                    // lifecycle notification follows.
                    appsItem = AppsItemName.None;
                }
            }
            catch(Exception e)
            {
                Log.E(e.Message);
            }
        }

        /// <summary>
        /// The matching instance, if any, is removed first. Unload is called for the resource type
        /// in both branches.
        /// </summary>
        public void Unload(string resource) 
        {
            Log.E("UnLoad  ++ ");
            NUIGadget nUIGadget = NUIGadgetManager.GetGadgets().FirstOrDefault((NUIGadget gadget) =>
            {
                return gadget.NUIGadgetInfo.ResourceType == resource;
            });

            if (nUIGadget != null)
            {
                Log.E("UnLoad  -> remove & unload " + resource);
                NUIGadgetManager.Remove(nUIGadget);
                NUIGadgetManager.Unload(resource);
            }
            else
            {
                Log.E("UnLoad  -> unload " + resource);
                NUIGadgetManager.Unload(resource);
            }
            Log.E("UnLoad  -- ");
        }

        public void SetFocusCurrentGadget()
        {
            if (gadget != null)
            {
                Log.E("Focus to gadget " + gadget.NUIGadgetInfo.ResourceType); 
                // Focus moves to the root view of the shown gadget. When no gadget is shown, the
                // call does nothing.
                FocusManager.Instance.SetCurrentFocusView(gadget.MainView);
            }
        }

        /// <summary>
        /// Checks only whether the item has a mapping; it does not check whether the gadget is
        /// loaded.
        /// </summary>
        public bool IsDefinedGadget(AppsItemName appsItem)
        {
            Log.E($"{appsItem}");
            bool bResult = GadgetMap.TryGetValue(appsItem, out var gadgetInfo);
            return bResult;
        }

        public bool IsLoadedGadget(AppsItemName appsItem)
        {
            if (!GadgetMap.TryGetValue(appsItem, out var gadgetInfo))
            {
                Log.E($"{appsItem} is not defined gadget.");
                return false;
            }
            // Loaded means some entry in GetGadgets() has the mapped resource type, whether or not
            // it is shown.
            var bResult = NUIGadgetManager.GetGadgets().FirstOrDefault((Tizen.NUI.NUIGadget gadget) =>
            {
                return gadget.NUIGadgetInfo.ResourceType == gadgetInfo.Item1;
            }) != null;

            Log.E($"{appsItem} is loaded : {bResult}");

            return bResult;
        }

        public bool IsGadgetResumed(AppsItemName appsItem)
        {
            // Relies on the lifecycle handler, so this stays false between ShowGadget and the
            // gadget's Resumed notification.
            var bResult = this.appsItem == appsItem;

            Log.E($"{appsItem} resumed : {bResult}");

            return bResult;
        }

        private void OnGadgetLifecycleChanged(object sender, NUIGadgetLifecycleChangedEventArgs e)
        {
            Log.E($"{e.Gadget.NUIGadgetInfo.ResourceType} is changed to {e.State}");

            // This runs for every lifecycle change, including those of gadgets not mapped here,
            // before the state is examined.
            if (Singleton<QLModeController>.GetInstance().GetCurrentMode() != QLMode.Gadget)
            {
                Singleton<KeyMonitor>.GetInstance().GrabKeysForMainWindow();
            }

            if (e.State == NUIGadgetLifecycleState.Resumed)
            {
                var bResult = GadgetToAppsItemNameMap.TryGetValue(e.Gadget.NUIGadgetInfo.ResourceType, out var eItemName);
                if (!bResult)
                {
                    Log.E("Not defined.");
                    return;
                }

                // The current item is recorded before subscribers are notified, so an
                // OnGadgetChanged handler that calls IsGadgetShowing or IsGadgetResumed sees the
                // new item.
                this.appsItem = eItemName;

                this.OnGadgetChanged(eItemName);
            }
            else if (e.State == NUIGadgetLifecycleState.Paused)
            {
                var bResult = GadgetToAppsItemNameMap.TryGetValue(e.Gadget.NUIGadgetInfo.ResourceType, out var eItemName);
                if (!bResult)
                {
                    Log.E("Not defined.");
                    return;
                }

                // Any mapped gadget pausing clears the current item, even if it is not the one
                // last resumed.
                this.appsItem = AppsItemName.None;
            }
        }

        public bool IsGadgetShowing()
        {
            return appsItem != AppsItemName.None;
        }

        private void OnGadgetEventReceived(object sender, EventManagerEventArgs e)
        {
            Log.E("OnGadgetEventReceived : " + e.Name);
            // When e.Data is null these stay empty, so neither comparison to "hide" matches, and
            // the AI hint and the apps list are both shown.
            string gadgetName = string.Empty;
            string aiHintStatus = string.Empty;
            string appsItemStatus = string.Empty;
            if (e.Data != null)
            {
                e.Data.TryGetItem("gadget_name", out gadgetName);
                e.Data.TryGetItem("aihint", out aiHintStatus);
                e.Data.TryGetItem("apps", out appsItemStatus);
            }
            Log.E($"caller gadget : {gadgetName}, aihint : {aiHintStatus}, apps : {appsItemStatus}");

            // Four layouts result. With both hidden, left padding and bottom offset are 0 and
            // focus returns to the gadget. With the hint hidden and the apps list shown, both
            // paddings are applied. With the hint shown and the apps list hidden, left padding is
            // applied and the bottom offset is 0. With both shown, both paddings are applied.
            if (aiHintStatus == "hide")
            {
                MainManager.HideAIHintManually();
                if (appsItemStatus == "hide")
                {
                    MainManager.HideAppsList();
                    MainManager.SetGadgetLeftPadding(0);
                    MainManager.UpdateMainContainerLayout(0);
                    SetFocusCurrentGadget();
                }
                else
                {
                    MainManager.ShowAppsList();
                    MainManager.SetGadgetLeftPadding(ViewConstants.PaddingLeft);
                    MainManager.UpdateMainContainerLayout(ViewConstants.PaddingBottom);
                }
            }
            else
            {
                MainManager.ShowAIHintManually();
                // When the AI hint stays visible, the left padding is kept even with the apps list
                // hidden, unlike the branch above.
                if (appsItemStatus == "hide")
                {
                    MainManager.HideAppsList();
                    MainManager.SetGadgetLeftPadding(ViewConstants.PaddingLeft);
                    MainManager.UpdateMainContainerLayout(0);
                }
                else
                {
                    MainManager.ShowAppsList();
                    MainManager.SetGadgetLeftPadding(ViewConstants.PaddingLeft);
                    MainManager.UpdateMainContainerLayout(ViewConstants.PaddingBottom);
                }

            }
        }

        public void SendSTNudgeEvent()
        {
            // SmartThings is always present in GadgetMap, so this lookup only fails if that table
            // changes.
            var bResult = GadgetMap.TryGetValue(AppsItemName.SmartThings, out var info);

            if (!bResult)
            {
                Log.E("Something wrong");
                return;
            }

            var availableGadget = NUIGadgetManager.GetGadgets().FirstOrDefault((Tizen.NUI.NUIGadget gadget) =>
            {
                return gadget.NUIGadgetInfo.ResourceType == info.Item1;
            });

            // The nudge is sent only if SmartThings is already loaded. This method never loads it.
            if (availableGadget == null)
            {
                Log.E("Fail to load ST gadget");
                return;
            }

            AppControl appControl = new AppControl();

            // The gadget receives a single extra, "button" with the value "nudge_popup", and no
            // CallerAppId.
            appControl.ExtraData.Add("button", "nudge_popup");
            NUIGadgetManager.SendAppControl(availableGadget, appControl);
        }
    }
}
