using System;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Sso;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System;
using MultiControlApp.MCF;
using MultiControlApp.Common;
using MultiControlApp.MultiControl;
using MultiControlApp.ExternEvent;
using MultiControlApp.Util;
using MultiControlApp.Popups;

namespace MultiControlApp.View
{
    /// <summary>
    /// This view is responsible for MultiControl 'Guest' Settings UI
    /// Guest is the post-onboarding UI when application was triggered from Settings app.
    /// With NUI - which is FLUX, the UI framework on TV - a simple menu was created with minimal buttons.
    /// Ok, and About MultiControl are included on the main menu
    /// NUI supports the user to control without touch, at distance using only the remote control
    /// Layout Auto updates the dependent components and update the layout based on the focus of the control
    /// TTS was implemented on this menu and the focus changes.
    /// </summary>
    /// 
    internal class GuestView
    {
        #region Variables
        /// <summary>
        /// The tile toggles write 1 or 0 under this key, and CreateMain reads it at creation.
        /// </summary>
        private const string VCONF_KEY_MULTICONTROL_ENABLE = "db/multicontrol/enable";

        /// <summary>
        ///  bodyAreaContent will refer either bodyAreaContentOn or bodyAreaContentOff based on Multicontrol status being On or Off
        /// </summary>
        private string neckComponentContent = "";
        private string bodyAreaContent = "";
        private string bodyAreaContentOff = "";
        private string bodyAreaContentOn = "";
        /// <summary>
        ///  MultiControl status: 1 when enabled, 0 when disabled
        /// </summary>
        private static int isMCEnable = 1;
        /// <summary>
        // current focused page;
        /// </summary>
        public static Guest_Current_Page currentPage = Guest_Current_Page.GUEST;
        /// <summary>
        /// Back, Home and the disconnect handling all depend on which page is current.
        /// </summary>
        public enum Guest_Current_Page
        {
            GUEST,
            GUIDE,
        }
        #region TopArea
        Template template;
        Header header;// title header;
        Layout headerComponentLayout; //layout inside a header;
        public ButtonBasicIcon iconButton; //layout inside a header;
        TextBox TopComponent;
        #endregion // TopArea
        #region NeckArea
        Layout ContainerForNeckComponent;
        TextBox NeckComponent;
        #endregion // NeckArea
        #region BodyArea
        Layout ContainerLayoutForSwitch;
        Layout ContainerLayoutForText;
        TextBox text;
        Layout multiSwitch;
        public TextTileSingleLine textTile;
        Switch switchControl;
        Layout textBodyLayout;

        #endregion // BodyArea
        #region Button
        public ButtonBasicText buttonAbout;
        ButtonBasicText buttonOk;
        #endregion // Button
        Tooltip tooltip;
        bool loginState = false;
        private bool isVoiceGuideForMultiControlButtonEnable = false;
        private UpdatingPopup cancelpopup;
        /// <summary>
        /// This decides the side of the tooltip arrow.
        /// </summary>
        private bool RTL = false;

        private static SynchronizationContext synchronizationContext;
        private readonly TizenSynchronizationContext context;

        #endregion // Variables

        public GuestView()
        {
            CreateMain();
            EventNotifier.Instance.ExternEventIncome += Instance_ExternEventIncome;
            // Proxy events are subscribed only in host mode. DeactivateProxy unsubscribes under
            // the same condition.
            if (DeviceProfile.Instance.IsHostModeActivated) McfProxy.Instance.ProxyEvent += Instance_ProxyEvent;
        }

        private void Instance_ProxyEvent(McfProxyEvent evt, DeviceInfo deviceInfo, ExtraReason reason = ExtraReason.NOT_USED)
        {
            Logger.Info($"{evt.ToString()}");
            switch (evt)
            {
                case McfProxyEvent.DEVICE_DISCONNECTED:
                    Logger.Info("Disconnected event received by external host");
                    // When the guide is on screen it is closed first. Then the state moves to
                    // done, the CONFIGURATION view is shown, and this view is torn down.
                    if (currentPage == Guest_Current_Page.GUIDE)
                    {
                        Guide.GetInstance().Deactivate();
                    }
                    // The state moves to done before the CONFIGURATION view is shown.
                    ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                    AppLauncher.ShowThisAppView("CONFIGURATION");
                    DeactivateProxy();
                    break;
                case McfProxyEvent.MCF_AVAILABLE:
                    HandleMcfAvailable();
                    break;
                case McfProxyEvent.MCF_UNAVAILABLE:
                    HandleMcfUnavailable();
                    break;
                // Other proxy events are ignored.
                default:
                    break;
            }
            
        }

        private void HandleMcfAvailable()
        {
            // If MCF_AVAILABLE arrives before any MCF_UNAVAILABLE, there is no popup to close.
            if (cancelpopup != null)
                cancelpopup.Deactivate();
        }

        private void HandleMcfUnavailable()
        {
            Logger.Error($"Service is unavailable in between. App exit will be called now.");
            // The popup is attached to the currently focused view. It is kept in cancelpopup so
            // that a later MCF_AVAILABLE can close it.
            cancelpopup = new UpdatingPopup(context, FocusManager.Instance.GetCurrentFocusView());
            cancelpopup.Activate();
        }
             

        private void Instance_ExternEventIncome(EventType type, int iValue, string sValue)
        {
            // Executed if there is an event of SSO Login State change
            if (type == EventType.SSOLOGINSTATECHANGE)
            {
                
                Logger.Info($"t:{type.ToString()} i:{iValue} s:{sValue}");
                // 0 resets the tooltip to "Sign in". 1 uses sValue as the tooltip text. Other
                // values leave the tooltip unchanged. A new Tooltip is built each time.
                if (iValue == 0)
                {
                    tooltip = new Tooltip("C_TooltipSingleLine_01", "Sign in");
                    iconButton.AttachTooltip(tooltip, (RTL) ? Tooltip.ArrowImagePosition.LEFT : Tooltip.ArrowImagePosition.RIGHT);
                }
                
                if (iValue == 1)
                {
                    tooltip = new Tooltip("C_TooltipSingleLine_01", sValue);
                    iconButton.AttachTooltip(tooltip, (RTL) ? Tooltip.ArrowImagePosition.LEFT : Tooltip.ArrowImagePosition.RIGHT);
                }

            }

            // Executed if there is an event of MULTICONTROLSTATUS Status Change
            if (type == EventType.MULTICONTROLSTATUS)
            {
                Logger.Info($"t:{type.ToString()} i:{iValue} s:{sValue}");
                // Only a real change of state is acted on: the same value arriving twice does
                // nothing, and any value other than 0 or 1 is ignored. isMCEnable is assigned
                // before EnableOrDisable runs, because EnableOrDisable picks the body text from
                // it.
                if (isMCEnable == 0 && iValue == 1)
                {
                    isMCEnable = iValue;
                    EnableOrDisable();
                    switchControl.Checked = true;
                }
                if (isMCEnable == 1 && iValue == 0)
                {
                    isMCEnable = iValue;
                    EnableOrDisable();
                    switchControl.Checked = false;
                }
            }
        }

        /// <summary>
        ///     This method changes the UI text value for the MultiControl feature in switched ON and OFF mode based on its status
        /// </summary>
        public void EnableOrDisable()
        {
            Logger.Info("EnableOrDisable received to launch/stop advertisement");
            // Only 0 and 1 change the text. Any other value leaves the switch and the body text as
            // they are.
            if (isMCEnable == 1)
            {
                Logger.Info("Emitter true turned on by me");
                if (switchControl != null)
                    switchControl.Checked = true;
                bodyAreaContent = bodyAreaContentOn;
                text.Text = bodyAreaContent;
                // The container is re-laid out because the On and Off texts can differ in length.
                ContainerLayoutForText.UpdateLayout();

            }

            if (isMCEnable == 0)
            {
                Logger.Info("Emitter false turned on by me");
                if (switchControl != null)
                    switchControl.Checked = false;
                bodyAreaContent = bodyAreaContentOff;
                text.Text = bodyAreaContent;
                ContainerLayoutForText.UpdateLayout();
            }
        }



        private void Disable()
        {

            Logger.Error($"Disabling Advertisements");
            DisconnectAllConnection();
            McfAgent.Instance.AdvertisementOFF();
        }

        private void Enable()
        {
            Logger.Info($"Enabling Advertisements");
            McfAgent.Instance.AdvertisementON();
        }

        /// <summary>
        /// Creates the Guest UI Main Page and initialises the menu
        /// </summary>
        public void CreateMain()
        {
            // Component setup must run before any template or component is created in Initialize.
            ComponentEntry.Initialize();
            // The stored value replaces the static default of 1. It must be read before
            // Initialize, because UpdateBodyArea chooses the body text from it.
            int error = Tizen.TV.System.Vconf.GetInt(VCONF_KEY_MULTICONTROL_ENABLE, out isMCEnable);
            Logger.Debug("Create Main Guest View Initialised--" + isMCEnable + " isMCEnable ");
            Initialize();
        }

        /// <summary>
        /// Disconnects all active connections
        /// </summary>
        private void DisconnectAllConnection()
        {
            McfAgent.Instance.DisconnectAll();
        }

        /// <summary>
        /// Initializes auxiliary objects to get Guest UI
        /// </summary>
        private void Initialize()
        {
            /// Determines whether the UI direction  is Right to Left and changes the behaviour of layout accordingly
            Tizen.TV.FLUX.UIDirection uiDirection = SystemProperty.Instance.UIDirection;
            if (uiDirection == Tizen.TV.FLUX.UIDirection.RTL)
                RTL = true;
            Logger.Debug("Is Right to left enabled/disabled RTL variable  " + RTL + " system" + SystemProperty.Instance.UIDirection);

            /// Whole Template Structure
            template = new Template(ConfigurationHandler.Instance.guestLayer, "StackUp1");

            // set RootLayout itemGap as 0 to make a guide line bottom space 0.
            Layout rootLayout = template.GetAreaLayout("RootLayout");
            if (rootLayout != null)
            {
                rootLayout.LayoutParam.ItemGap = 0;
            }
            // Update Layout and Fill in data
            UpdateTopArea();
            UpdateNeckArea();
            UpdateBodyArea();
            UpdateButtonArea();
            /// After creating all components in the template, set and update layout of template
            template.Update();

            /// Register Event Handlers
            Window.Instance.KeyEvent += InstanceKeyEvent;
            // The state machine is told the view is shown only after the template is fully laid
            // out.
            ConfigurationHandler.Instance.MoveNext(StateTrigger.Show);
            /// If MC is ON - Voice shall announce "On" else it shall announce "off"
            if (MultiController.Instance.MultiControlStatus)
                Tts.Play(header.Text + ", " + neckComponentContent + ", " + header.Text + ", " + MultiControlAppResources.TextResources.Resources.SID_ON_KR_VOICE + ", " + bodyAreaContent);
            else
                Tts.Play(header.Text + ", " + neckComponentContent + ", " + header.Text + ", " + MultiControlAppResources.TextResources.Resources.SID_OFF_KR_VOICE + ", " + bodyAreaContent);
            /// Set Initial Focus as Text Tile
            FocusManager.Instance.SetCurrentFocusView(textTile);

        }
        /// <summary>
        /// Handles the Key Event comes with OSP window - specific to Guest Page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InstanceKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                // Back and Home are handled only while currentPage is GUEST. Back either hides the
                // window, or returns to the GUIDE view when the page was opened from the workspace
                // guide. In the second case the view is torn down without hiding the window.
                if (e.Key.KeyPressedName == "XF86Back" && currentPage == Guest_Current_Page.GUEST && MultiController.Instance.isActivatedThroughGuideFromWorkspace == false)
                {
                    Deactivate();
                    ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                }
                if (e.Key.KeyPressedName == "XF86Back" && currentPage == Guest_Current_Page.GUEST && MultiController.Instance.isActivatedThroughGuideFromWorkspace == true)
                {
                    MultiController.Instance.isActivatedThroughGuideFromWorkspace = false;
                    AppLauncher.ShowThisAppView("GUIDE");
                    DeactivateProxy();
                    ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                }
                // Home always clears the workspace-guide flag, so a later Back does not return to
                // the guide.
                if (e.Key.KeyPressedName == "XF86Home" && currentPage == Guest_Current_Page.GUEST)
                {
                    MultiController.Instance.isActivatedThroughGuideFromWorkspace = false;
                    Deactivate();
                    ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                }
            }
        }

        /// <summary>
        /// Deactivates the Guest Page
        /// </summary>
        public void Deactivate()
        {
            // This tears the view down and then hides the window.
            DeactivateProxy();
            Window.Instance.Hide();
        }

        public void DeactivateProxy()
        {
                  // The template is disposed before the individual views.
                  Window.Instance.KeyEvent -= InstanceKeyEvent; // Keyevent is reg in guest constructor, so should be unregistered at deactivation
                  if (NeckComponent != null) NeckComponent.EnlargeChangedEvent -= NeckComponent_EnlargeChangedEvent;
                  template.Dispose();
                  template = null;
                  // Dispose of loaded UI FLUX components
                  DestroyView(ref header);
                  DestroyView(ref headerComponentLayout);
                  DestroyView(ref iconButton);
                  DestroyView(ref TopComponent);
                  DestroyView(ref NeckComponent);
                  DestroyView(ref ContainerLayoutForSwitch);
                  DestroyView(ref ContainerLayoutForText);
                  DestroyView(ref text);
                  DestroyView(ref multiSwitch);
                  DestroyView(ref textTile);
                  DestroyView(ref switchControl);
                  DestroyView(ref textBodyLayout);
                  DestroyView(ref buttonAbout);
                  DestroyView(ref buttonOk);
                  // EventNotifier.Instance outlives this view, and the handler touches iconButton
                  // and switchControl. Both are null after the DestroyView calls above, so the
                  // handler must be detached during teardown.
                  EventNotifier.Instance.ExternEventIncome -= Instance_ExternEventIncome;
                  // This condition must match the one used at subscription in the constructor.
                  // Otherwise the proxy keeps calling into a torn-down view.
                  if (DeviceProfile.Instance.IsHostModeActivated) McfProxy.Instance.ProxyEvent -= Instance_ProxyEvent;
        }

        /// <summary>
        /// Displays the Top Area of the Guest Page
        /// </summary>
        private void UpdateTopArea()
        {
            //LayoutProperty for Header Layout
            Layout headerLayout = template.GetAreaLayout("TOP");
            if (headerLayout != null)
            {
                headerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
                // The header area gets a fixed 240 by 16 unit size, matching the Header component
                // created below.
                headerLayout.UnitSizeHeight = 16;
                headerLayout.UnitSizeWidth = 240;
            }

            // Title Default Page with MultiControl 

            header = new Header()
            {
                UnitSizeHeight = 16,
                ExpandBgWidthToUIArea = true,
                UnitSizeWidth = 240,
                /// Text is updated from the Resource Manager
                Text = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL
            };

            //set ComponentArea size in Header
            if (header.ComponentArea != null)
            {
                // A 9 by 9 component area fits the 9 by 9 icon button placed in it.
                header.ComponentArea.UnitSize = new UnitSize(9, 9);
            }

            //add layout in header
            headerComponentLayout = new Layout(LayoutTypes.LINEAR_HORIZONTAL)
            {
                Name = "headerComponentLayout"             
            };
            headerComponentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
            headerComponentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
            headerComponentLayout.LayoutParam.Align = Aligns.MIDDLE_START;
            if (header.ComponentArea != null)
            {
                header.ComponentArea.Add(headerComponentLayout);
            }

            //use ButtonBasicIcon component for icon button
            iconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
            {
                UnitSize = new UnitSize(9,9),
                // Static Icon for initial load, it will be updated with the latest profile icon path
                IconResourceURL = MCResourceManager.Instance.GetDefaultProfileIconPath(),
                Focusable = true,
                IconSize = new UnitSize(9, 9),
            };
            
            /// Apply Circular Mask for Guest SSO Icon
            ImageBox img = (iconButton.GetElement("Icon") as ImageBox);
            if (img != null)
            {
                img.CropToMask = false;
                img.AlphaMaskUrl = MCResourceManager.Instance.GetProfileMaskImagePath();
                img.UseOverlayColor = false;
            }
            string iconPath_user_custom = SsoManager.Instance.GetSSOProfileIconPath();

            // The default icon set above is kept when SSO reports no custom profile icon.
            if (string.IsNullOrEmpty (iconPath_user_custom) == false)
            {
                Logger.Info(iconPath_user_custom + " iconPath_user_custom");
                iconButton.IconResourceURL = iconPath_user_custom;//get profile icon from sso
            }
            headerComponentLayout.Add(iconButton);
             //using the virtual key event on layout as the ButtonBasicText component not focusable 
             iconButton.KeyEvent += launchSSO;
            iconButton.Execute += IconButton_Execute;
            iconButton.FocusGained += IconButton_FocusGained;
            //if user not logged in set Name for SSO button as SignIn
            loginState = Sso.GetLoginStatus() == 1;
            int res = Sso.GetLoginInfo(out Sso.LoginInfo info);
            if (!loginState)
            {
                iconButton.Name = "Sign in";
            }
            else
            {
                iconButton.Name = info.LoginId;
            }

            // The tooltip arrow points left in right-to-left layouts and right otherwise.
            tooltip = new Tooltip("C_TooltipSingleLine_01", iconButton.Name);
            iconButton.AttachTooltip(tooltip, (RTL) ? Tooltip.ArrowImagePosition.LEFT : Tooltip.ArrowImagePosition.RIGHT);

            TopComponent = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "titleComp1",
                Text = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Extents(2, 0, 0, 0),
                PointSize = Constant.T52  ,
                TextWeight = "QuavilorOneUI_600",
            };
            TopComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
            TopComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
           
            template.AddItem("TOP", header);
            template.UpdateLayout();    
            template.Update();
            Logger.Info("Update Top area -> render complete");

        }

        private void IconButton_FocusGained(object sender, EventArgs e)
        {
            // This speaks either "Sign in" or the login id.
            Tts.Play(iconButton.Name);
        }

        /// <summary>
        /// Invoked when the Sign in button is pressed in Multicontrol Menu, hides the guest layer and launches SignIn SSO, please see the 
        /// callback for more handling 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
                if (template == null) return;
                // Pressing the profile button tears the whole view down before the account view
                // opens. After this point every view field of this instance is null.
                Window.Instance.KeyEvent -= InstanceKeyEvent;
                template.Dispose();
                template = null;

                // Dispose of loaded UI FLUX components
                DestroyView(ref header);
                DestroyView(ref headerComponentLayout);
                DestroyView(ref iconButton);
                DestroyView(ref TopComponent);
                DestroyView(ref NeckComponent);
                DestroyView(ref ContainerLayoutForSwitch);
                DestroyView(ref ContainerLayoutForText);
                DestroyView(ref text);
                DestroyView(ref multiSwitch);
                DestroyView(ref textTile);
                DestroyView(ref switchControl);
                DestroyView(ref textBodyLayout);
                DestroyView(ref buttonAbout);
                DestroyView(ref buttonOk);
                // Unregister Event Handlers
                EventNotifier.Instance.ExternEventIncome -= Instance_ExternEventIncome;
                if (DeviceProfile.Instance.IsHostModeActivated) McfProxy.Instance.ProxyEvent -= Instance_ProxyEvent;
                ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                var cbSSO = new Sso.ShowCallback((IntPtr UserData, int success, int state) =>
                {
                    Logger.Info("Return back to guest-----------------------");
                    
                    //After succesfull Sign In
                    Window.Instance.AddLayer(ConfigurationHandler.Instance.guestLayer);
                    ConfigurationHandler.Instance.MoveNext(StateTrigger.Launch);
                    // Focus goes to the icon button of whatever view ConfigurationHandler holds as
                    // guestConfigurationView. This instance's own iconButton was nulled during
                    // teardown, before the account view opened.
                    Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().SetFocus(ConfigurationHandler.Instance.guestConfigurationView.iconButton);
                });
                int ret = Sso.ShowAccountView("com.example.tv.MultiControlApp", cbSSO);
        }

        /// <summary>
        /// Virtual Key Event is not getting registered with ButtonBasicIcon so have to use Layout
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private bool launchSSO(Object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Debug("LaunchSSO");

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                        // This is the same teardown and account-view launch as IconButton_Execute,
                        // reached here through the Return key on the icon button.
                        Window.Instance.KeyEvent -= InstanceKeyEvent;
                        template.Dispose();
                        template = null;

                        // Dispose of loaded UI FLUX components
                        DestroyView(ref header);
                        DestroyView(ref headerComponentLayout);
                        DestroyView(ref iconButton);
                        DestroyView(ref TopComponent);
                        DestroyView(ref NeckComponent);
                        DestroyView(ref ContainerLayoutForSwitch);
                        DestroyView(ref ContainerLayoutForText);
                        DestroyView(ref text);
                        DestroyView(ref multiSwitch);
                        DestroyView(ref textTile);
                        DestroyView(ref switchControl);
                        DestroyView(ref textBodyLayout);
                        DestroyView(ref buttonAbout);
                        DestroyView(ref buttonOk);
                    // Unregister Event Handlers
                    EventNotifier.Instance.ExternEventIncome -= Instance_ExternEventIncome;
                    if (DeviceProfile.Instance.IsHostModeActivated) McfProxy.Instance.ProxyEvent -= Instance_ProxyEvent;
                        ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                        var cbSSO = new Sso.ShowCallback((IntPtr UserData, int success, int state) =>
                        {
                            Logger.Info("Return back to guest-----------------------");
                         //After succesfull Sign In
                         Window.Instance.AddLayer(ConfigurationHandler.Instance.guestLayer);
                            ConfigurationHandler.Instance.MoveNext(StateTrigger.Launch);
                            Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().SetFocus(ConfigurationHandler.Instance.guestConfigurationView.iconButton);
                        });
                        int ret = Sso.ShowAccountView("com.example.tv.MultiControlApp", cbSSO);
                }
            }

            // The key is never consumed here, so Return still reaches other handlers after the
            // account view is started.
            return false;
        }
        /// <summary>
        // Method to Dispose Components
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="view"></param>
        public static void DestroyView<T>(ref T view) where T: Tizen.NUI.BaseComponents.View
        {
            // The view is unparented before Dispose so no parent keeps a reference to it. The
            // caller's field is set to null through ref, so a repeated teardown skips views that
            // are already destroyed.
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }

        /// <summary>
        /// Update the Neck Area of the Guest Page - Model name and Device Name goes Here
        /// </summary>
        private void UpdateNeckArea()
        {

            neckComponentContent = OSDTextHelper.GuestNeckText();
            Layout neckLayout = template.GetAreaLayout("NECK");
            if (neckLayout != null)
            {
                neckLayout.LayoutParam.Align = Aligns.BOTTOM_CENTER;
                neckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
                neckLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
                neckLayout.UnitSizeHeight = 27;
                // The neck area is 210 units wide, so the 208-wide container below leaves 1 unit
                // on each side.
                neckLayout.UnitSizeWidth = 210;
                neckLayout.LayoutParam.Padding.Bottom = 0;
            }

            ContainerForNeckComponent = new Layout(LayoutTypes.FLEX_BOX)
            {
                UnitSizeWidth = 208,
                UnitSizeHeight = 27,
                CornerRadius = 16.0f
            };
            ContainerForNeckComponent.LayoutParam.Padding.Top = 4;
            ContainerForNeckComponent.LayoutParam.Padding.Bottom = 0;
            ContainerForNeckComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
            ContainerForNeckComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
            NeckComponent = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "titleComp",
                OverflowOption = 3,
                Text = neckComponentContent,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_600",
                UnitPositionY = 0
        };
        NeckComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
            NeckComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WRAP_CONTENT;
           // Subscribe NeckComponent Enlarge ChanreEvent
            NeckComponent.EnlargeChangedEvent += NeckComponent_EnlargeChangedEvent;
            ContainerForNeckComponent.Add(NeckComponent);
            template.AddItem("NECK", ContainerForNeckComponent);
            Logger.Info("Update Neck area -> render complete");
        }

        /// <summary>
        /// Generic event handler for all the ScrollingText (Marquee) Component
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NeckComponent_EnlargeChangedEvent(object sender, EventArgs e)
        {
            Logger.Info("Enlarge Event Invoked");
            // This can fire after teardown has set template to null, so the call is skipped in
            // that case.
            template?.UpdateLayout();
        }

        /// <summary>
        /// Display the body Area of the Guest Page...
        /// </summary>
        private void UpdateBodyArea()
        {
            bodyAreaContentOn = OSDTextHelper.GuestBodyTextOn();
            bodyAreaContentOff = OSDTextHelper.GuestBodyTextOff();
            // Any value other than 1, including a failed read, shows the Off text.
            if (isMCEnable == 1)
                bodyAreaContent = bodyAreaContentOn;
            else
                bodyAreaContent = bodyAreaContentOff;

            /// Body layout that contains two sub layouts
            Layout bodyLayout = template.GetAreaLayout("BODY");
            if (bodyLayout != null)
            {
                bodyLayout.LayoutParam.Align = Aligns.VERTICAL_CENTER;
                bodyLayout.UnitSizeWidth = 160;
                bodyLayout.LayoutParam.ItemGap = 3;
                bodyLayout.LayoutParam.Padding.Left = 11;
                bodyLayout.LayoutParam.Padding.Right = 11;
            }


            ContainerLayoutForSwitch = new Layout(LayoutTypes.FLEX_BOX)
            {
                UnitSizeWidth = 97,
                UnitSizeHeight = 11,
                BackgroundColor = Color.Transparent,
                CornerRadius = 16.0f
            };
            ContainerLayoutForText = new Layout(LayoutTypes.FLEX_BOX)
            {

                UnitSizeWidth = 197,
                UnitSizeHeight = 47,
                BackgroundColor = Color.Transparent,
                CornerRadius = 16.0f
            };
            ContainerLayoutForText.LayoutParam.Padding.Left = 3;
            ContainerLayoutForText.LayoutParam.Padding.Right = 3;
            ContainerLayoutForText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
            text = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "text",
                OverflowOption = 2,
                Text = bodyAreaContent,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_600",
            };
            text.LayoutParam.WidthResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
            text.LayoutParam.HeightResizePolicy = ResizePolicyTypes.KEEP_ASPECT_RATIO;
            ContainerLayoutForText.Add(text);

            multiSwitch = new Layout()
            {
                UnitSizeWidth = 97,
                UnitSizeHeight = 11,
                CornerRadius = 16.0f
            };
            ContainerLayoutForSwitch.Add(multiSwitch);

            // Left 7, right 4 is the padding of the tile's info area.
            var tilePadding = new Padding() { Left = 7, Right = 4 };
            textTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                Name = "SwitchGuest",
                MainText = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL,
                UnitSize = new UnitSize(97, 11),
                InfoAreaPadding = tilePadding
            };

            switchControl = new Switch("C_Switch_01");
            // The initial switch state comes from MultiControlStatus, while the body text comes
            // from isMCEnable.
            switchControl.Checked = MultiController.Instance.MultiControlStatus;

            // Reduce the component area width to accommodate the switch
            textTile.ComponentAreaUnitSize = new UnitSize (5,5);
            //Not required to see Description
            textTile.GetElement("ComponentArea").Add(switchControl);
            textTile.GetElement("SubText1").Hide();
            //Attach Event Handlers for Keyboard and Mouse Events
            textTile.KeyEvent += OnTextTileKeyEvent;
            textTile.Execute += TextTile_Execute;
            textTile.FocusGained += TextTile_FocusGained;
            textTile.FocusLost += TextTile_FocusLost;
            multiSwitch.Add(textTile);
            multiSwitch.ThemeBackgroundColorChip = "CC_BG220";
            textTile.UpdateLayout();
            template.UpdateLayout();
            textBodyLayout = new Layout()
            {
                UnitSizeWidth = 197,
                UnitSizeHeight = 47,
                BackgroundColor = Color.Transparent
            };
            template.UpdateLayout();
            // Just to create some gap between these two layouts as theme BG chip on the second layout is not visible.
            ContainerLayoutForText.Add(textBodyLayout);
            // Theme: Background Color is applied after setting Background color of the textBodyLayout
            ContainerLayoutForText.ThemeBackgroundColorChip = "CC_BG220";
            // Add Selection<br>"Multi Control" to the Body Area
            template.AddItem("BODY", ContainerLayoutForSwitch);
            // Add Text "Multi Control feature Enabled / Disabled" to the Body Area
            template.AddItem("BODY", ContainerLayoutForText);
            template.UpdateLayout();
            // Pressing Down from the profile button in the header moves focus to the switch tile.
            Tizen.TV.Service.Flux.SAF.SAFFocusMgr.GetInstance().SetNextItemRule(iconButton, Tizen.NUI.BaseComponents.View.FocusDirection.Down, textTile, true);
        }

        private void TextTile_FocusLost(object sender, EventArgs e)
        {
            // After the tile has lost focus once, every later focus on it speaks the title and the
            // On/Off state. The first focus, set at the end of Initialize, is already covered by
            // the full announcement there.
            isVoiceGuideForMultiControlButtonEnable = true;
        }

        /// <summary>
        /// Event Handler - Called when TTS finishes playing in onFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextTile_FocusGained(object sender, EventArgs e)
        {
            /// If Multicontrol Toggle goes out of focus then next onFocus we need not play TTS for that toggle again.
            if (isVoiceGuideForMultiControlButtonEnable)
            {
                if (MultiController.Instance.MultiControlStatus)
                    Tts.Play(header.Text + ", " + MultiControlAppResources.TextResources.Resources.SID_ON_KR_VOICE);
                else
                    Tts.Play(header.Text + ", " + MultiControlAppResources.TextResources.Resources.SID_OFF_KR_VOICE);
            }
        }

        /// <summary>
        /// Event Handler - Called When Mouse Click is performed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextTile_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("Mouse Event Received");
            TextTileSingleLine textTile = sender as TextTileSingleLine;
            if (textTile != null)
            {
               // This must match the Name given to the tile in UpdateBodyArea.
               if (textTile.Name == "SwitchGuest")
               {
                   // The switch is flipped first and the stored key is written from its new state.
                   // isMCEnable is not changed here. In this class it is only set at creation and
                   // by MULTICONTROLSTATUS events, which also swap the body text.
                   switchControl.Checked = !switchControl.Checked;
                   if (switchControl.Checked)
                   {
                        Tizen.TV.System.Vconf.SetInt(VCONF_KEY_MULTICONTROL_ENABLE, 1);
                        Tts.Play(header.Text + ", " + MultiControlAppResources.TextResources.Resources.SID_ON_KR_VOICE);
                    }
                   else
                   {
                        Tizen.TV.System.Vconf.SetInt(VCONF_KEY_MULTICONTROL_ENABLE, 0);
                        Tts.Play(header.Text + ", " + MultiControlAppResources.TextResources.Resources.SID_OFF_KR_VOICE);
                    }
               }
            }
        }

        /// <summary>
        /// Update the Button Area of the Guest Page - Buttons are OK and About Multicontrol
        /// </summary>
        private void UpdateButtonArea()
        {

            Layout layout = template.GetAreaLayout("BUTTONS");

            buttonAbout = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Text = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_ABOUT_MULTI_CONTROL,
                UnitSize = new UnitSize(49, 10),
                MaximumUnitSize = new UnitSize(49, 10),
                Focusable = true,
            };

            buttonAbout.KeyEvent += buttonAbout_KeyEvent;
            buttonAbout.Execute += buttonAbout_Execute;
            buttonAbout.FocusGained += ButtonAbout_FocusGained;
            template.AddItem("BUTTONS", buttonAbout);

            buttonOk = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Text = MultiControlAppResources.TextResources.Resources.COM_TV_SID_OK,
                UnitSize = new UnitSize(49, 10),
                MaximumUnitSize = new UnitSize(49, 10)
            };

            buttonOk.KeyEvent += buttonOk_KeyEvent;
            buttonOk.Execute += buttonOk_Execute;
            buttonOk.FocusGained += ButtonOk_FocusGained;
            template.AddItem("BUTTONS", buttonOk);
            Logger.Info("GuestView Update Button area -> render complete");
        }

        private void ButtonOk_FocusGained(object sender, EventArgs e)
        {
            // The button text is followed by the spoken word for "button".
            Tts.Play(buttonOk.Text +", "+MultiControlAppResources.TextResources.Resources.TV_SID_BUTTON);
        }

        private void ButtonAbout_FocusGained(object sender, EventArgs e)
        {
            Tts.Play(buttonAbout.Text + ", " + MultiControlAppResources.TextResources.Resources.TV_SID_BUTTON);
        }

        /// <summary>
        /// Event Trigger - Handle Click on Ok Button, Close Guest Page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("Clicked on OK Button");
            Deactivate();
            ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
        }
        /// <summary>
        /// Event Trigger - Handle Click on About Multicontrol Button, Launch the Guide Page - Check the Enter Key event time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool buttonAbout_KeyEvent(Object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    Guide guide = Guide.GetInstance();
                    guide.CreateMain(2);
                    Logger.Info("Pressed on ABOUT  Button");
                    // Opening the guide pauses the state machine and hides the profile button
                    // while the guide is shown.
                    ConfigurationHandler.Instance.MoveNext(StateTrigger.OnPause);
                    iconButton.Hide();
                }
            }
            return false;
        }

        /// <summary>
        /// Event Trigger - Handle Click on About Multicontrol Button, Launch the Guide Page - Check the Enter Key event time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAbout_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("Clicked on ABOUT Button");
            // The Disabled flag stops a repeated Execute from building the guide twice. This class
            // never sets Disabled back to false.
            if (buttonAbout.Disabled == false)
            {
                buttonAbout.Disabled = true;
                Guide guide = Guide.GetInstance();
                guide.CreateMain(2);
                ConfigurationHandler.Instance.MoveNext(StateTrigger.OnPause);
                iconButton.Hide();
            }
        }
        /// <summary>
        /// Event Trigger - Handle ok Button key event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool buttonOk_KeyEvent(Object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    Logger.Info("OK  Button pressed");
                    // The OK key path moves the state to done and hides the window, the same as a
                    // click on OK.
                    ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                    Deactivate();
                }
            }
            return false;

        }

        /// <summary>
        /// Event Trigger - Handle Key Event for Text Tile
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private bool OnTextTileKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    TextTileSingleLine textTile = source as TextTileSingleLine;
                    if (textTile != null)
                    {
                        if (textTile.Name == "SwitchGuest")
                        {
                            // Same toggle as TextTile_Execute, reached through the Return key on
                            // the tile.
                            switchControl.Checked = !switchControl.Checked;
                            if (switchControl.Checked)
                            {
                                Tizen.TV.System.Vconf.SetInt(VCONF_KEY_MULTICONTROL_ENABLE, 1);
                                Tts.Play(header.Text + ", " + MultiControlAppResources.TextResources.Resources.SID_ON_KR_VOICE);
                            }
                            else
                            {
                                Tizen.TV.System.Vconf.SetInt(VCONF_KEY_MULTICONTROL_ENABLE, 0);
                                Tts.Play(header.Text + ", " + MultiControlAppResources.TextResources.Resources.SID_OFF_KR_VOICE);
                            }
                            // Return on the tile is consumed so it is not handled again. All other
                            // keys fall through to false.
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        ///  Getter method to receive created Template object from main application.
        /// </summary>
        /// <returns></returns>
        public Template GetTemplate()
        {
            // This returns null after any teardown path has run.
            return template;
        }
    }
}
