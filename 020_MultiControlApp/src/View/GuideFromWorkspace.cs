/*
 * Builds, shows and tears down a full-screen multi-control guide on the configuration handler's
 * guide layer. It shows a header, a neck text, a looping animated image with body text, and two
 * buttons. The constructor runs ComponentEntry.Initialize and then Initialize, which fills the
 * template's TOP, NECK, BODY and BUTTONS areas in that order, shows and raises the window, hooks
 * window key events, focuses the setup button and speaks the combined header, neck and body text.
 * The setup button sets a MultiController flag and shows the CONFIGURATION view. Close and Back
 * both run Deactivate, which frees every view and clears the ConfigurationHandler reference, and
 * then hide the window.
 */
using MultiControlApp.Common;
using MultiControlApp.MultiControl;
using MultiControlApp.Util;
using MultiControlAppResources.TextResources;
using TextResources = MultiControlAppResources.TextResources;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MultiControlApp.View
{
    /// <summary>
    /// This is the UI Layout for the Guide opened from the workspace.
    /// </summary>
    internal class GuideFromWorkspace
    {
        /// <summary>
        /// Set by the field initializer before the constructor runs; the same string feeds both the
        /// neck TextBox and the opening speech in Initialize.
        /// </summary>
        public string neckComponentContent = OSDTextHelper.AboutNeckText();
        private Template template;
        private StepIndicator stepIndicator;
        private TextBox NeckComponent;
        public ButtonBasicText MultiControlSetupButton, CloseButton;
        private RootLayout popupParent = null;
        private Layer popupBaseLayer = null;
        /// <summary>
        /// Stays empty until UpdateBodyArea sets it; Initialize reads it for speech only after that
        /// call.
        /// </summary>
        string bodytext = "";
        private PopupBottom popupBasicBottom01;
        private TextBox textBox1;
        private TextBox textBox2;
        private TextBox textBox3;
        private Header header01;
        private TextBox bodyText;
        private AnimatedVectorImageView multiControlGuideImage;
        private ImageBox imageBox;
        private ImageBox popupImage;
        public Layout ImageContainer;
        private TextBox popupText;
        private Layout ContainerForNeckComponent;

        /// <summary>
        /// Starts false so the first focus on the setup button, set by Initialize, does not speak
        /// over the opening announcement; it becomes true once the button loses focus, so later
        /// returns to it are announced.
        /// </summary>
        bool isVoiceGuideForMultiControlSetupButtonEnable = false;



        /// <summary>
        /// Default Constructor.
        /// </summary>
        public GuideFromWorkspace()
        {
            // All building and showing happens here, so creating an instance puts the guide on
            // screen straight away.
            CreateMain();
        }

        public void CreateMain()
        {
            // Component setup has to come before any component is created in Activate.
            ComponentEntry.Initialize();
            Activate();
        }

        public void Activate()
        {
            Initialize();

        }

        /// <summary>
        /// The caller hides the window afterwards; this only frees the views and drops the
        /// handler's reference to this instance.
        /// </summary>
        public void Deactivate()
        {
            
            Logger.Info("Guide View Dispose ");
            OnDestroy();
            ConfigurationHandler.Instance.guideFromWorkspace = null;
        }

        /// <summary>
        /// Initialize for Guide UI Layout.
        /// </summary>
        private void Initialize()
        {
            // Reset on every opening so the flag is true only after the setup button is used from
            // this guide.
            MultiController.Instance.isActivatedThroughGuideFromWorkspace = false;
            Logger.Info("Guide View Initialise Start");


            // The areas are looked up by name on the "StackUp1" template, and the size changes
            // below are skipped for any area that comes back null.
            template = new Template(ConfigurationHandler.Instance.guideLayer, "StackUp1");
            Layout rootLayout = template.GetAreaLayout("RootLayout");
            if (rootLayout != null)
            {

                rootLayout.LayoutParam.ItemGap = 0;
            }
            // The window is shown and raised before the areas are filled; template.Update runs
            // after all four areas are added.
            Window.Instance.Show();
            Window.Instance.Raise();


            UpdateTopArea();
            UpdateNeckArea();
            UpdateBodyArea();
            UpdateButtonArea();
            template.Update();
            // Window-level handler for the Back key; OnDestroy removes it.
            Window.Instance.KeyEvent += InstanceKeyEvent2;

            // Because isVoiceGuideForMultiControlSetupButtonEnable is still false here, this focus
            // does not trigger the button's own announcement.
            FocusManager.Instance.SetCurrentFocusView(MultiControlSetupButton);

            Logger.Info("Guide View Initialise Complete");
            // Reads the header, neck and body text as one phrase, in screen order.
            Tts.Play($"{header01.Text}, {neckComponentContent}, {bodytext}");
        }

        /// <summary>
        /// Render Top Title Area.
        /// </summary>
        private void UpdateTopArea()
        {
            Layout areaWorkspaceTitle = template.GetAreaLayout("TOP");
            if (areaWorkspaceTitle != null)
            {
                // The area is sized to 16 by 240 units, and the header below uses the same unit
                // constants and stretches its background to the UI area.
                areaWorkspaceTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToChildMaximum;
                areaWorkspaceTitle.UnitSizeHeight = 16;
                areaWorkspaceTitle.UnitSizeWidth = 240;

            }

            header01 = new Header { UnitSizeHeight = Constant.UnitSize16, ExpandBgWidthToUIArea = true, UnitSizeWidth = Constant.UnitSize240, Text = TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL };
            template.AddItem("TOP", header01);
            template.UpdateLayout();
            template.Update();
            Logger.Info("Top View Render Complete");

        }

        /// <summary>
        /// Render Title in Neck Area of Guide UI.
        /// </summary>
        private void UpdateNeckArea()
        {
            Layout areaWorkspaceTitle = template.GetAreaLayout("NECK");

            if (areaWorkspaceTitle != null)
            {
                areaWorkspaceTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToChildMaximum;
                areaWorkspaceTitle.UnitSizeHeight = 18;
                areaWorkspaceTitle.UnitSizeWidth = 189;

            }

            // The container asks for 187 units of width, but FillToParent lets it follow the neck
            // area's width; the top padding moves the text down inside it.
            ContainerForNeckComponent = new Layout(LayoutTypes.Relative) { UnitSizeWidth = 187, UnitSizeHeight = 18 };
            ContainerForNeckComponent.LayoutParam.Padding.Top = 8;
            ContainerForNeckComponent.LayoutParam.Padding.Bottom = 0;
            ContainerForNeckComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // Text and font size come from the fields and constants, and the box fills the
            // container in both directions so the centering applies across the whole neck area.
            NeckComponent = new TextBox("C_TextBoxMultiLine_01") { Name = "titleComp", OverflowOption = 3, Text = neckComponentContent, HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Center, PointSize = Constant.T44, TextWeight = "QuavilorOneUI_600" };
            NeckComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            NeckComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            ContainerForNeckComponent.Add(NeckComponent);
            template.AddItem("NECK", ContainerForNeckComponent);
            Logger.Info("Neck View Render Complete");
        }

        /// <summary>
        /// Render GuideImage and Guide Text in Body Area of Guide UI.
        /// </summary>
        private void UpdateBodyArea()
        {
            bodytext = OSDTextHelper.AboutBodyText();
            ImageContainer = new Layout(LayoutTypes.Relative) { Name = "table", UnitSizeWidth = 97, UnitSizeHeight = 50, CornerRadius = 16 };
            template.UpdateLayout();
            // The animation file is loaded from the application's resource directory and drawn at
            // a fixed 776 by 400 pixels.
            multiControlGuideImage = new AnimatedVectorImageView() { ResourceURL = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "multicontrol_guide.json", Size2D = new Tizen.NUI.Size2D(776, 400) };

            imageBox = new ImageBox { UnitSize = new UnitSize(97, 50) };

            // Restart mode with int.MaxValue repeats keeps the animation looping while the guide
            // is open; playback waits for ResourcesLoaded.
            multiControlGuideImage.RepeatMode = AnimatedVectorImageView.RepeatModes.Restart;
            multiControlGuideImage.RepeatCount = int.MaxValue;
            multiControlGuideImage.ResourcesLoaded += MultiControlGuideImage_ResourcesLoaded;

            imageBox.Add(multiControlGuideImage);
            imageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToChildMaximum;
            imageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToChildMaximum;
            // The image box goes into BODY before the body text, and both boxes resize to their
            // children's height.
            template.AddItem("BODY", imageBox);
            template.UpdateLayout();

            bodyText = new TextBox("C_TextBoxMultiLine_01") { Name = "bodytext", OverflowOption = 3, Text = bodytext, HorizontalAlign = HorizontalAlignment.Center, VerticalAlign = VerticalAlignment.Center, PointSize = Constant.T28, TextWeight = "QuavilorOneUI_600", UnitSizeHeight = 18, UnitSizeWidth = 190 };
            bodyText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bodyText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToChildMaximum;
            template.AddItem("BODY", bodyText);
            imageBox.UpdateLayout();

            Logger.Info("Body View Render Complete");
        }

        /// <summary>
        /// Starts the animation only once its resources have loaded.
        /// </summary>
        private void MultiControlGuideImage_ResourcesLoaded(object sender, EventArgs e)
        {
            Logger.Info("MultiControlGuideImage_ResourcesLoaded");
            multiControlGuideImage.Play();

        }

        /// <summary>
        /// Render Button Actions Area.
        /// </summary>
        private void UpdateButtonArea()
        {

            Layout areaButtons = template.GetAreaLayout("BUTTONS");

            // Both buttons share the same fixed and maximum size of 49 by 10 units.
            MultiControlSetupButton = new ButtonBasicText("C_ButtonBasicText_01") { UnitSize = new UnitSize(49, 10), MaximumUnitSize = new UnitSize(49, 10), Text = TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL_SETUP };

            MultiControlSetupButton.KeyEvent += MultiControlSetupButton_KeyEvent;
            MultiControlSetupButton.Execute += MultiControlSetupButton_Execute;
            // Focus events drive the spoken button labels; only the setup button tracks focus
            // loss.
            MultiControlSetupButton.FocusGained += MultiControlSetupButton_FocusGained;
            MultiControlSetupButton.FocusLost += MultiControlSetupButton_FocusLost;
            template.AddItem("BUTTONS", MultiControlSetupButton);

            CloseButton = new ButtonBasicText("C_ButtonBasicText_01") { UnitSize = new UnitSize(49, 10), MaximumUnitSize = new UnitSize(49, 10), Text = TextResources.Resources.COM_SID_CLOSE };
            CloseButton.KeyEvent += CloseButton_KeyEvent;
            CloseButton.Execute += CloseButton_Execute;
            CloseButton.FocusGained += CloseButton_FocusGained;

            template.AddItem("BUTTONS", CloseButton);
            Logger.Info("Button View Render Complete");

        }

        private void CloseButton_FocusGained(object sender, EventArgs e)
        {
            // Speaks the button label followed by the localized word for a button each time focus
            // arrives.
            Tts.Play($"{CloseButton.Text}, {TextResources.Resources.TV_SID_BUTTON}");
        }

        private void MultiControlSetupButton_FocusLost(object sender, EventArgs e)
        {
            // After the first focus loss, every later focus on the setup button is announced.
            isVoiceGuideForMultiControlSetupButtonEnable = true;
        }

        private void MultiControlSetupButton_FocusGained(object sender, EventArgs e)
        {
            if(isVoiceGuideForMultiControlSetupButtonEnable)
            Tts.Play($"{MultiControlSetupButton.Text}, {TextResources.Resources.TV_SID_BUTTON}");
        }

        /// <summary>
        /// Closes the guide and hides the window on click of close button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("Clicked on Close Button");
            Deactivate();
            Window.Instance.Hide();
        }

        /// <summary>
        /// Leaves the guide open; it only marks that configuration was reached through this guide
        /// and asks the launcher for the CONFIGURATION view.
        /// </summary>
        private void MultiControlSetupButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Info("Clicked on MultiControlSetup button");
            MultiController.Instance.isActivatedThroughGuideFromWorkspace = true;
            AppLauncher.ShowThisAppView("CONFIGURATION");
        }

        /// <summary>
        /// Opens the configuration view when Return is pressed on the setup button.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private bool MultiControlSetupButton_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Any source that is not a ButtonBasicText is ignored.
            ButtonBasicText button = (source as ButtonBasicText);
            if (button == null)
            {
                // Invalid button passed to us. return.
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {

                // Only the key-down of Return acts, with the same steps as the Execute handler.
                if (e.Key.KeyPressedName == "Return")
                {
                    Logger.Info("Clicked on MultiControlSetup button");
                    MultiController.Instance.isActivatedThroughGuideFromWorkspace = true;
                    AppLauncher.ShowThisAppView("CONFIGURATION");
                }
            }
            // Returns false in every case, so the key is reported as not consumed.
            return false;
        }

        /// <summary>
        /// Closes the guide and hides the window when Return is pressed on the close button.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private bool CloseButton_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Unlike the setup button handler, this does not check the source; a Return key-down
            // closes the guide and hides the window.
            if (e.Key.State == Key.StateType.Down)
            {

                if (e.Key.KeyPressedName == "Return")
                {

                    Deactivate();
                    Window.Instance.Hide();
                }
            }
            return false;
        }

        private void InstanceKeyEvent2(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                // Only the key-down of the remote's Back key is handled here; all other window
                // keys pass through.
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Deactivate();
                    Window.Instance.Hide();
                }
            }

        }

        /// <summary>
        /// Unparents and disposes the view, then nulls the caller's field through ref; a null field
        /// is left as is, so calling it again does nothing.
        /// </summary>
        public static void DestroyView<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }

        #region Free Resources
        private void OnDestroy()
        {

            // Unhooking the window handler first stops a later Back key from reaching a guide that
            // is being torn down.
            Window.Instance.KeyEvent -= InstanceKeyEvent2;
            template?.Dispose();
            template = null;
            DestroyView(ref popupParent);
            if (popupBaseLayer != null)
            {
                // The layer is removed from the window before it is disposed, and the field is
                // cleared so this block runs at most once.
                Window.Instance.RemoveLayer(popupBaseLayer);
                popupBaseLayer.Dispose();
                popupBaseLayer = null;
            }
            // The animation is stopped and cancelled here; the view itself is destroyed last.
            multiControlGuideImage?.Stop(AnimatedVectorImageView.EndActions.Cancel);
            DestroyView(ref stepIndicator);
            DestroyView(ref NeckComponent);
            DestroyView(ref textBox1);
            DestroyView(ref textBox2);
            DestroyView(ref textBox3);
            DestroyView(ref bodyText);
            DestroyView(ref popupText);
            // Handlers are detached while the fields still hold the buttons, because DestroyView
            // sets the fields to null.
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
        #endregion

    }
}
