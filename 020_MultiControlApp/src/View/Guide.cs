/*
 * Builds and tears down a guide page for multi control, drawn on the host or the guest
 * configuration layer. CreateMain stores a launch code in the static index. Activate then marks
 * the guide as the current page, and Initialize fills the TOP, NECK, BODY and BUTTONS areas of a
 * "StackUp1" template, hooks window keys, focuses the setup button and reads the page aloud. Every
 * exit ends in Deactivate. This includes both buttons, Return on either, and the Back, Home and
 * Exit keys. Deactivate hands focus or state back to the host view (index 1 with host mode) or the
 * guest view (index 2), then calls OnDestroy to unhook and dispose everything. When
 * MultiController's isActivatedThroughGuideFromWorkspace is set, Close, Back, Home and Exit also
 * lower the window and close the configuration view underneath.
 */
using System;
using System.Linq;
using System.Runtime.Versioning;
using Log = Tizen.Log;

using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using System.Runtime.CompilerServices;
using MultiControlApp.Common;
using MultiControlApp.MultiControl;
using MultiControlAppResources.TextResources;
using static MultiControlApp.MultiControl.MultiController;
using static MultiControlApp.View.GuestView;
using static MultiControlApp.View.HostView;
using Tizen.Applications;
using MultiControlApp.Util;

namespace MultiControlApp.View
{
    /// <summary>
    /// View objects live in instance fields, while the launch code index is static and so shared by
    /// every Guide object.
    /// </summary>
    class Guide
    {

        private static readonly Guide instance = new Guide();
        /// <summary>
        /// Value 1 selects the host layer and page, but only while host mode is active; 2 selects
        /// the guest ones whatever the host mode. Activate, Initialize, Deactivate and OnDestroy
        /// all branch on it, and any other value takes none of those branches.
        /// </summary>
        public static int index;
        public Guide() { }

        Template template;
        StepIndicator stepIndicator;
        TextBox NeckComponent;
        ButtonBasicText MultiControlSetupButton;
        ButtonBasicText CloseButton;
        PopupBottom popupBasicBottom01;
        TextBox textBox1, textBox2, textBox3 , bodyText;
        Header header01;
        AnimatedVectorImageView multiControlGuideImage;
        ImageBox imageBox;
        ImageBox popupImage;
        public Layout ImageContainer;

        private RootLayout popupParent = null;
        private Layer popupBaseLayer = null;
        TextBox popupText;
        Layout ContainerForNeckComponent;
        /// <summary>
        /// Read once when the object is built and used only for the spoken text in Initialize; the
        /// neck TextBox asks OSDTextHelper for its own copy.
        /// </summary>
        public string neckComponentContent = OSDTextHelper.AboutNeckText();
        /// <summary>
        /// Set by UpdateBodyArea, which Initialize runs before it speaks the page, so the spoken
        /// line includes the body text.
        /// </summary>
        private string bodytext = ""; 
        /// <summary>
        /// Starts false, so the focus given to the setup button during Initialize does not speak
        /// over the page reading. It turns true on the first focus loss, and after that each return
        /// of focus speaks the button label.
        /// </summary>
        private bool isVoiceGuideForMultiControlSetupButtonEnable = false;

        public static Guide GetInstance()
        {
            return instance;
        }
        /// <summary>
        /// index must be stored before Activate because every later branch reads it;
        /// ComponentEntry.Initialize runs before any component is created.
        /// </summary>
        public void CreateMain(int para)
        {
            index = para;
            ComponentEntry.Initialize();
            Activate();
        }

        public void Activate()
        {
            Logger.Info("Guide View Render  launched from 0:workspace,1:hostView,2:guestView   - " + index);
            // For example, index 1 with host mode on sets the HostView page to GUIDE, and index 2
            // sets the GuestView page to GUIDE; OnDestroy sets them back to HOST or GUEST.
            if (DeviceProfile.Instance.IsHostModeActivated)
            {
              if(index==1)
                  HostView.currentPage = Host_Current_Page.GUIDE;
            }
            if (index == 2)
                GuestView.currentPage = Guest_Current_Page.GUIDE; 
            
            Initialize();
        }
        /// <summary>
        /// caller and lineNumber are filled in automatically at each call site and only go to the
        /// log, which shows which handler closed the guide.
        /// </summary>
        public void Deactivate([CallerMemberName] string caller = null, [CallerLineNumber] int lineNumber = 0)
        {
            Logger.Info("Guide View Dispose " + "Caller method- " + caller + " Line number- " + lineNumber + " isActivatedThroughGuideFromWorkspace? "+ MultiController.Instance.isActivatedThroughGuideFromWorkspace);
            if (DeviceProfile.Instance.IsHostModeActivated)
            {
                // Restores the host configuration screen: it re-enables its first button, gives it
                // focus, and shows its icon button and its SKIN and BODY areas. The
                // null-conditional skips the area calls when that view has no template.
                if(index==1)
                {
                    ConfigurationHandler.Instance.hostConfigurationView.buttonBasicText1.Disabled = false;
                    FocusManager.Instance.SetCurrentFocusView(ConfigurationHandler.Instance.hostConfigurationView.buttonBasicText1);
                    ConfigurationHandler.Instance.hostConfigurationView.iconButton.Show();
                    ConfigurationHandler.Instance.hostConfigurationView.template?.GetAreaLayout("SKIN").Show();
                    ConfigurationHandler.Instance.hostConfigurationView.template?.GetAreaLayout("BODY").Show();
                }
                      
            }
                // For the guest, the state machine is advanced twice in this order:
                // OnResumeFromGuide, then Show.
                if (index == 2)
                {
                ConfigurationHandler.Instance.MoveNext(StateTrigger.OnResumeFromGuide);
                ConfigurationHandler.Instance.MoveNext(StateTrigger.Show);
                }
            // OnDestroy runs after the hand-back, so focus has moved to the configuration button
            // before the guide's focused button is disposed.
            OnDestroy();
        }
        void Initialize()
        {
            Logger.Info("Guide View Initialise Start");
            // Precondition: index is 1 with host mode active, or index is 2. Otherwise template is
            // not assigned here and keeps its old value, which is null before first use and after
            // OnDestroy.
            if (DeviceProfile.Instance.IsHostModeActivated)
            {
                if (index == 1)
                    template = new Template(ConfigurationHandler.Instance.hostLayer, "StackUp1");
            }
                if (index == 2)
                    template = new Template(ConfigurationHandler.Instance.guestLayer, "StackUp1");
            var rootLayout = template.GetAreaLayout("RootLayout");
            if (rootLayout != null)
            {
                // Removes spacing between the stacked areas of the template.
                rootLayout.LayoutParam.ItemGap = 0;
            }

            // Areas are filled top to bottom. UpdateBodyArea must run before the Tts.Play below
            // because it sets bodytext.
            UpdateTopArea();
            UpdateNeckArea();
            UpdateBodyArea();
            UpdateButtonArea();
            

            template.Update();
            // Catches Back, Home and Exit for the whole window. OnDestroy removes the handler, so
            // each Initialize needs one matching OnDestroy or the handler would be attached twice.
            Tizen.NUI.Window.Instance.KeyEvent += InstanceKeyEvent2;
            // Focus starts on the setup button; isVoiceGuideForMultiControlSetupButtonEnable is
            // still false on the first build, so this focus gain stays silent.
            FocusManager.Instance.SetCurrentFocusView(MultiControlSetupButton);
            Logger.Info("Guide View Initialise Complete");
            Window.Instance.Show();
            Window.Instance.Raise();
            // Speaks header, neck text and body text joined by ", ", for example "<title>, <neck>,
            // <body>".
            Tts.Play(header01.Text + ", " + neckComponentContent + ", " + bodytext);
        }
        private void UpdateTopArea()
        {
            Layout topLayout = template.GetAreaLayout("TOP");

            if (topLayout != null)
            {
                // The TOP area is 240 units wide and 16 high, and the header is given the same
                // unit size.
                topLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
                topLayout.UnitSizeHeight = 16;
                topLayout.UnitSizeWidth = 240;
            }

            header01 = new Header()
            {
                UnitSizeHeight = 16,
                ExpandBgWidthToUIArea = true,
                UnitSizeWidth = 240,
                Text = Resources.COM_SID_MC_CDNOV_MULTI_CONTROL
            };

            template.AddItem("TOP", header01);
            template.UpdateLayout();
            template.Update();
            Logger.Info("Top View Render Complete");
        }
        private void UpdateNeckArea()
        {
            Layout neckLayout = template.GetAreaLayout("NECK");

            if (neckLayout != null)
            {
                neckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
                neckLayout.UnitSizeHeight = 18;
                neckLayout.UnitSizeWidth = 189;
            }

            // A 187-unit container sits inside the 189-unit neck area. Its top padding of 8 moves
            // the text down, and MinResizeToItems lets its width shrink to the text.
            ContainerForNeckComponent = new Layout(LayoutTypes.LayoutLinear)
            {
                UnitSizeWidth = 187,
                UnitSizeHeight = 18
            };
            ContainerForNeckComponent.LayoutParam.Padding.Top = 8;
            ContainerForNeckComponent.LayoutParam.Padding.Bottom = 0;
            ContainerForNeckComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MinResizeToItems;

            // Create TextBox
            NeckComponent = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "titleComp",
                OverflowOption = 3,
                Text = OSDTextHelper.AboutNeckText(),
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T44,
                TextWeight = "QuavilorOneUI_600",
            };

            // Set additional layout parameters
            NeckComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MinResizeToItems;
            NeckComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MinResizeToItems;


            // Add the TextBox to the Layout
            ContainerForNeckComponent.Add(NeckComponent);
            template.AddItem("NECK", ContainerForNeckComponent);
            Logger.Info("Neck View Render Complete");
        }
        private void UpdateBodyArea()
        {
            bodytext = OSDTextHelper.AboutBodyText() ;
            ImageContainer = new Layout(LayoutTypes.LayoutLinear) { Name = "table", UnitSizeWidth = 97, UnitSizeHeight = 50, CornerRadius = 16.0f };
            
            template.UpdateLayout();
            // The animation file is read from the application's resource directory; its size is
            // set in pixels (776x400), while the ImageBox holding it is sized in units (97x50).
            multiControlGuideImage = new AnimatedVectorImageView()
            {
                ResourceURL = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "multicontrol_guide.json",
                Size2D = new Size2D(776, 400)
            };
            imageBox = new ImageBox() { UnitSize = new UnitSize(97, 50) };
            // Restart with RepeatCount int.MaxValue keeps the animation looping for as long as the
            // guide is open; OnDestroy stops it with Cancel.
            multiControlGuideImage.RepeatMode = AnimatedVectorImageView.RepeatModes.Restart;
            multiControlGuideImage.RepeatCount = int.MaxValue;
            imageBox.Add(multiControlGuideImage);
            imageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            imageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContent; 
            template.AddItem("BODY", imageBox);
            template.UpdateLayout();
            // Added to BODY after imageBox, so the description comes after the animation in that
            // area.
            bodyText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "bodytext",
                OverflowOption = 3,
                Text = bodytext,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_600",
                UnitSizeHeight = 18,
                UnitSizeWidth = 190
            };
            bodyText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MinResizeToItems;
            bodyText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            template.AddItem("BODY", bodyText);
            // Start the animation
            multiControlGuideImage.Play();
            imageBox.UpdateLayout();
            Logger.Info("Body View Render Complete");
        }

        private void UpdateButtonArea()
        {           
            Layout buttonLayout = template.GetAreaLayout("BUTTONS");
            //Button 1 creation
            MultiControlSetupButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Text = Resources.COM_SID_MC_CDNOV_MULTI_CONTROL_SETUP,
                UnitSize = new UnitSize(49, 10),
                MaximumUnitSize = new UnitSize(49, 10)
            };
            // The setup button closes the guide both through Execute and through its own
            // Return-key handler.
            MultiControlSetupButton.KeyEvent += MultiControlSetupButton_KeyEvent; ;
            MultiControlSetupButton.Execute += MultiControlSetupButton_Execute; ;
            MultiControlSetupButton.FocusGained += MultiControlSetupButton_FocusGained;
            MultiControlSetupButton.FocusLost += MultiControlSetupButton_FocusLost;
            template.AddItem("BUTTONS", MultiControlSetupButton);

            //Button 2 creation
            CloseButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Text = Resources.COM_SID_CLOSE,
                UnitSize = new UnitSize(49, 10),
                MaximumUnitSize = new UnitSize(49, 10)

            };
            // Close has no FocusLost handler, and its label is spoken on every focus gain.
            CloseButton.KeyEvent += CloseButton_KeyEvent;
            CloseButton.Execute += CloseButton_Execute;
            CloseButton.FocusGained += CloseButton_FocusGained;

            template.AddItem("BUTTONS", CloseButton);
            Logger.Info("Button View Render Complete");
        }

       
        private void CloseButton_FocusGained(object sender, EventArgs e)
        {
            Tts.Play(CloseButton.Text + ", " + Resources.TV_SID_BUTTON);
        }
        private void MultiControlSetupButton_FocusLost(object sender, EventArgs e)
        {
            isVoiceGuideForMultiControlSetupButtonEnable = true;
        }
        private void MultiControlSetupButton_FocusGained(object sender, EventArgs e)
        {
            if(isVoiceGuideForMultiControlSetupButtonEnable)
            Tts.Play(MultiControlSetupButton.Text + ", " + Resources.TV_SID_BUTTON);
        }
        /// <summary>
        /// If the guide was opened from the configuration screen, Deactivate alone returns there.
        /// If it was opened from the workspace, the window is lowered first and Deactivate does its
        /// hand-back; for the guest that includes OnResumeFromGuide and Show. After that the
        /// configuration view itself closes: the host view is destroyed, or the guest view is
        /// deactivated and the state machine moves to SetDone.
        /// </summary>
        private void CloseButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("Clicked on Close Button");
            if (!MultiController.Instance.isActivatedThroughGuideFromWorkspace)
                Deactivate();
            else if(MultiController.Instance.isActivatedThroughGuideFromWorkspace)
            {
                Window.Instance.Lower();

                Deactivate();
                if (DeviceProfile.Instance.IsHostModeActivated)
                {
                    if (index == 1)
                    {
                        ConfigurationHandler.Instance.hostConfigurationView.OnDestroy();
                    }

                }
                    if (index == 2)
                    {
                        ConfigurationHandler.Instance.guestConfigurationView.Deactivate();
                        ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                    }

            }
            
        }

        private void MultiControlSetupButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("Clicked on MultiControlSetup button");
            
            Deactivate();
        }

        /// <summary>
        /// Returns false in every case, so the key is not marked consumed. Return on key-down
        /// closes the guide; other keys and key-up do nothing.
        /// </summary>
        bool MultiControlSetupButton_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Events from any source other than a ButtonBasicText are ignored.
            ButtonBasicText mcsetupbutton = source as ButtonBasicText;
            if (mcsetupbutton == null)
            {
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    Logger.Info("Clicked on MultiControlSetup button");
                    Deactivate();                   
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same Return handling as CloseButton_Execute, split on the workspace flag,
        /// and always returns false.
        /// </summary>
        private bool CloseButton_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return" && !MultiController.Instance.isActivatedThroughGuideFromWorkspace)
                {
                   Deactivate();
                }
                if (e.Key.KeyPressedName == "Return" && MultiController.Instance.isActivatedThroughGuideFromWorkspace)
                {
                    Window.Instance.Lower();
                    Deactivate();
                    if (DeviceProfile.Instance.IsHostModeActivated)
                    {
                        if (index == 1)
                        {
                            ConfigurationHandler.Instance.hostConfigurationView.OnDestroy();
                        }

                    }
                        if (index == 2)
                        {
                            ConfigurationHandler.Instance.guestConfigurationView.Deactivate();
                            ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Each key-down takes at most one branch. Back with the workspace flag clear only closes
        /// the guide. Home or Exit clears the flag and closes both the guide and the configuration
        /// view. Back with the flag set does the same as Home.
        /// </summary>
        void InstanceKeyEvent2(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" && !MultiController.Instance.isActivatedThroughGuideFromWorkspace)
                {
                    Deactivate();
                }
            }
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "XF86Home" || e.Key.KeyPressedName == "XF86Exit") )
            {
                // The flag is cleared before Deactivate, so Deactivate's log reports false.
                MultiController.Instance.isActivatedThroughGuideFromWorkspace = false;
                Logger.Debug("Return/Back Key Pressed " + e.Key.KeyPressedName + " isActivatedThroughGuideFromWorkspace? " + MultiController.Instance.isActivatedThroughGuideFromWorkspace);
                Window.Instance.Lower();
                Deactivate();
                if (DeviceProfile.Instance.IsHostModeActivated)
                {
                    if (index == 1)
                    {
                        ConfigurationHandler.Instance.hostConfigurationView.OnDestroy();
                    }

                }
                    if (index == 2)
                    {
                        ConfigurationHandler.Instance.guestConfigurationView.Deactivate();
                        ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                    }
            }
            // This branch needs the flag still set. The first Back branch only runs with it clear
            // and does not change it, so a Back press reaches only one of the two.
            if (e.Key.State == Key.StateType.Down && MultiController.Instance.isActivatedThroughGuideFromWorkspace && e.Key.KeyPressedName == "XF86Back")
            {
                Logger.Debug("Return/Back Key Pressed" + e.Key.KeyPressedName + " isActivatedThroughGuideFromWorkspace? " + MultiController.Instance.isActivatedThroughGuideFromWorkspace);
                MultiController.Instance.isActivatedThroughGuideFromWorkspace = false;
                Window.Instance.Lower();
                Deactivate();
                if (DeviceProfile.Instance.IsHostModeActivated)
                {
                    if (index == 1)
                    {
                        ConfigurationHandler.Instance.hostConfigurationView.OnDestroy();
                    }

                }
                    if (index == 2)
                    {
                        ConfigurationHandler.Instance.guestConfigurationView.Deactivate();
                        ConfigurationHandler.Instance.MoveNext(StateTrigger.SetDone);
                    }
            }
        }


        /// <summary>
        /// Unparent detaches the view before Dispose. Setting the caller's field to default makes
        /// later calls on the same field do nothing, and null fields are skipped.
        /// </summary>
        public static void DestroyView<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        { 
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = default(T);
            }
        }
        
        public void OnDestroy()
        {
            // Unhooked first, so window keys no longer reach this object while its views are being
            // disposed.
            Window.Instance.KeyEvent -= InstanceKeyEvent2;
            template?.Dispose();
            template = null;
            if (DeviceProfile.Instance.IsHostModeActivated)
            {
               if(index==1)
                    HostView.currentPage = Host_Current_Page.HOST;
            }
                if (index == 2)
                    GuestView.currentPage = Guest_Current_Page.GUEST;
            DestroyView(ref popupParent);
            // The popup layer is removed from the window before it is disposed and cleared.
            if (popupBaseLayer != null)
            {
                Window.Instance.RemoveLayer(popupBaseLayer);
                popupBaseLayer.Dispose();
                popupBaseLayer = null;
            }
            // The animation is stopped with Cancel before its view is destroyed at the end.
            multiControlGuideImage?.Stop(AnimatedVectorImageView.EndActions.Cancel);
            DestroyView(ref stepIndicator);
            DestroyView(ref NeckComponent);
            DestroyView(ref textBox1);
            DestroyView(ref textBox2);
            DestroyView(ref textBox3);
            DestroyView(ref bodyText);
            DestroyView(ref popupText);
            // Execute and KeyEvent handlers are detached before the buttons are disposed below.
            if (MultiControlSetupButton != null)
            {
                MultiControlSetupButton.KeyEvent -= MultiControlSetupButton_KeyEvent;
                MultiControlSetupButton.Execute -= MultiControlSetupButton_Execute;
            }
            if (CloseButton != null)
            {
                CloseButton.KeyEvent -= CloseButton_KeyEvent;
                CloseButton.Execute -= CloseButton_Execute;
            }
            DestroyView(ref MultiControlSetupButton);
            DestroyView(ref CloseButton);
            DestroyView(ref popupBasicBottom01);
            DestroyView(ref header01);
            DestroyView(ref imageBox);
            DestroyView(ref popupImage);
            DestroyView(ref multiControlGuideImage);
        }
    }
}
