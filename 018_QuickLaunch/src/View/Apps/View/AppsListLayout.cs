/*
 * Builds the row of quick launch buttons and filters it for the current environment each time the
 * layout is initialized. CreateUI assembles the full candidate list once from support flags, in
 * the order Color, ControlUI, ConnectedDevice, QuickSettings, SmartThings, and adds the optional
 * entries only when they are supported. Initialize filters a copy of that list, publishes it as
 * QuickLaunchContext.AppsItemList and hands it to the bridge before the list view initializes.
 * Focus changes from the list view are re-raised as OnAppsListFocusChanged.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.System;
using QuickLaunch.Common.System;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Data.KPI;

namespace QuickLaunch.View.Apps.View
{
    class AppsListLayout : Layout
    {
        public delegate void DelegateOnAppsListEvent(ListBase.ListEventArgs e);
        public event DelegateOnAppsListEvent OnAppsListFocusChanged = (e) => { };

        /// <summary>
        /// When the partial app ID matches this value, UpdateAppsList cuts the row down to Color
        /// and ControlUI.
        /// </summary>
        static string connectTimeAppID = "IoUE7W2Qpd.VideoCall";

        private AppsListView appsListView = null;
        private AppsBridge appsBridge = null;

        /// <summary>
        /// The full, unfiltered candidate list. UpdateAppsList copies it, so filtering in one
        /// session does not lose items for the next.
        /// </summary>
        private List<AppsItem> appsItemList = new List<AppsItem>();

        public AppsListLayout() : base(LayoutTypes.LINEAR_HORIZONTAL)
        {
            Name = "AppsListLayout";

            UnitSize = new UnitSize(0, ViewConstants.AppsListHeight);

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.Align = Aligns.CENTER;

            CreateUI();

            UpdateLayout();
        }

        public void Initialize()
        {
            // Filtering runs first so that the view initializes with the list for the current
            // mode.
            UpdateAppsList();
            appsListView.Initialize();

            // Terminate removes this handler, so initializing twice without terminating in between
            // would attach it twice.
            appsListView.OnAppsListFocusChanged += OnAppsListFocusChangeEvent;
        }

        public void Terminate()
        {
            appsListView.Terminate();

            appsListView.OnAppsListFocusChanged -= OnAppsListFocusChangeEvent;
            appsBridge.Terminate();
        }

        public void Destroy()
        {
            EraseUtil.DisposeAndErase(ref appsListView);
        }

        public void SetFocus(int index)
        {
            appsListView.SetFocus(index);
        }

        public AppsBridge GetAppsBridge()
        {
            return appsBridge;
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            appsBridge.UpdateHighContrast(isHighContrast);
        }

        private void CreateUI()
        {
            Log.E();

            appsListView = new AppsListView();
            appsBridge = new AppsBridge();
            appsListView.SetBridge(appsBridge);

            appsItemList = new List<AppsItem>();
            // When the color key is separated, Color comes first, which shifts every later
            // button's index by one.
            if (Config.SupportConfig.IsSeperatedColorKeyCase())
            {
                appsItemList.Add(new AppsItem(AppsItemName.Color,
                                            ResourceUtil.GetResourceMenuIcon("quicklaunch_button_color_unfocused"),
                                            ResourceUtil.GetResourceMenuIcon("quicklaunch_button_color_focused"),
                                            ResourceUtil.GetResourceMenuIcon("quicklaunch_button_color_seleted"),
                                            TextResource.TextResource.Resources.TV_SID_VIRTUALKEY_COLOR_PAD));
            }
            appsItemList.Add(new AppsItem(AppsItemName.ControlUI,
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_123_unfocused"),
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_123_focused"),
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_123_selected"),
                                        TextResource.TextResource.Resources.TV_SID_CONTROL_CBSEP_NUMBER_PAD));

            if (Config.SupportConfig.IsConnectedDeviceButtonSupport)
            {
                appsItemList.Add(new AppsItem(AppsItemName.ConnectedDevice,
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_connecteddevices_unfocused"),
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_connecteddevices_focused"),
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_connecteddevices_selected"),
                                        TextResource.TextResource.Resources.TV_SID_HOME_CBSEP_CONNECTED_DEVICES));
            }
            appsItemList.Add(new AppsItem(AppsItemName.QuickSettings,
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_settings_unfocused"),
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_settings_focused"),
                                        ResourceUtil.GetResourceMenuIcon("quicklaunch_button_settings_selected"),
                                        TextResource.TextResource.Resources.COM_SID_SETTINGS));
            // SmartThings is added only when both flags are set.
            if (Config.SupportConfig.IsDigitalButlerSupport && Config.SupportConfig.IsSmartThingsSupport)
            {
                appsItemList.Add(new AppsItem(AppsItemName.SmartThings,
                                            ResourceUtil.GetResourceMenuIcon("quicklaunch_button_smartthings_unfocused"),
                                            ResourceUtil.GetResourceMenuIcon("quicklaunch_button_smartthings_focused"),
                                            ResourceUtil.GetResourceMenuIcon("quicklaunch_button_smartthings_selected"),
                                            TextResource.TextResource.Resources.TV_SID_SMARTTHINGS));
            }
            // The bridge first receives the unfiltered list, and Initialize later replaces it with
            // the filtered one.
            appsBridge.UpdateData(appsItemList);
            Add(appsListView);
        }

        private void OnAppsListFocusChangeEvent(ListBase.ListEventArgs e)
        {
            OnAppsListFocusChanged(e);
        }

        private void UpdateAppsList()
        {
            Log.E();

            var list = new List<AppsItem>();
            list.AddRange(appsItemList);

            // Maintenance or kids mode removes SmartThings, and kids mode also removes
            // ConnectedDevice when that button is supported. An entry that is not in the list is
            // simply skipped.
            if (Config.EnvironmentConfig.IsMaintenanceMode()
                || Config.EnvironmentConfig.IsKidsMode())
            {
                var appsItemSt = list.Find(item => item.ItemName == AppsItemName.SmartThings);

                if (appsItemSt != null)
                {
                    list.Remove(appsItemSt);
                    Log.E("Remove ST Preview because it's maintenance mode");
                }
            }
            if (Config.SupportConfig.IsConnectedDeviceButtonSupport && Config.EnvironmentConfig.IsKidsMode())
            {
                var appsItemButton = list.Find(item => item.ItemName == AppsItemName.ConnectedDevice);

                if (appsItemButton != null)
                {
                    list.Remove(appsItemButton);
                    Log.E("Remove ConnectedDevice because it's kids mode");
                }
            }
            // For this partial app, every name except None, Color and ControlUI is removed, so the
            // row holds at most Color and ControlUI whatever the config added.
            if (QuickLaunchContext.GetInstance().PartialAppId.Equals(connectTimeAppID))
            {
                foreach (AppsItemName itemName in Enum.GetValues(typeof(AppsItemName)))
                {
                    if (itemName != AppsItemName.None
                            && itemName != AppsItemName.Color
                            && itemName != AppsItemName.ControlUI
                            )
                    {
                        var item = list.Find(item => item.ItemName == itemName);

                        if (item != null)
                        {
                            Log.E($"Remove {item.ItemName} because Partial app is connectTime");
                            list.Remove(item);
                        }
                    }
                }
            }
            // AIHintLayout's parse completion walks this published list to prepare hints for each
            // apps item.
            QuickLaunchContext.GetInstance().AppsItemList = list;
            appsBridge.UpdateData(list);
        }
    }
}
