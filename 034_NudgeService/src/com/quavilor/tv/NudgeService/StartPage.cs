/*
 * Builds and runs a full-screen sign-in prompt on Tizen NUI. The prompt shows a title, three
 * benefit entries, an optional "do not show again" checkbox, and sign-in, create-account and close
 * buttons. The constructor builds only the outer skeleton and attaches it to the root layout.
 * RenderView then fills the lower area through RenderMainLayout and RenderLayouts, which create
 * the checkbox and the buttons and wire their handlers. For that reason RenderView must run before
 * any handler or SendKpiPG061 reads checkBox. Every button press, and a Back or Exit key, first
 * sends a KPI event carrying a button code and the checkbox state; the app then exits, either at
 * once or after the account app answers its launch request.
 */
using System;
using System.Collections.Generic;
using NudgeService.Common.Widget;
using NudgeService.Common;
using NudgeService.Common.KPI;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.System;
using Tizen.TV.Service.Sso;
using System.Reflection;
using Application = Tizen.Applications.Application;

namespace com.quavilor.tv.NudgeService {
    /// <summary>
    /// Holds the view tree and the handler state for one showing of the prompt; fields set in
    /// RenderLayouts stay null until RenderView has run.
    /// </summary>
    class StartPage {
        /// <summary>
        /// Vconf key that the close handlers set to 2, and only when the checkbox is checked at the
        /// moment Close is pressed.
        /// </summary>
        private readonly string NudgeVconf = "db/login_nudge/state";
        /// <summary>
        /// Separator placed between the pieces of the spoken text and between the entries of
        /// guideMessage.
        /// </summary>
        private readonly string GAP = ", ";
        private readonly string BixbyApp = "org.tizen.voice-app";
        private readonly string AmazonAlexaApp = "com.quavilor.tv.alexa-client";
        private readonly string GoogleApp = "com.quavilor.tv.google-assistant";
        /// <summary>
        /// Root of this page's tree; the constructor assigns it, and DestroyMainLayout sets it to
        /// null after disposing it.
        /// </summary>
        private NudgeLayout mainLayout;
        /// <summary>
        /// The constructor assigns this upper band inside mainLayout's initializer, so later
        /// initializer entries can read its LayoutParam.
        /// </summary>
        private Layout neckLayout;
        /// <summary>
        /// Empty container that RenderMainLayout later fills with the tree returned by
        /// RenderLayouts.
        /// </summary>
        private Layout lowerLayout;
        /// <summary>
        /// Created in RenderLayouts and null before then; RenderView gives it the initial focus.
        /// </summary>
        private ButtonText signInButton = null;
        private ButtonText createButton = null;
        /// <summary>
        /// Created in RenderLayouts even when it is hidden, because the close handlers and
        /// SendKpiPG061 always read its Checked value.
        /// </summary>
        private NudgeCheckBox checkBox;
        private TextBox title;
        /// <summary>
        /// Makes DestroyMainLayout run its teardown once; later calls return right away.
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// Lets TtsReader read the whole page on its first call and only the focused button on
        /// later calls.
        /// </summary>
        private bool firstShow = true;
        /// <summary>
        /// GetDescriptionItem fills this with "header, description, " for each benefit; TtsReader
        /// includes it in the full-page text.
        /// </summary>
        private string guideMessage = string.Empty;
        /// <summary>
        /// Not reassigned in this class, so the subtitle shows empty text and TtsReader leaves it
        /// out of the spoken body.
        /// </summary>
        private string subNoteText = string.Empty;
        private TextBox subtitle1;
        /// <summary>
        /// Records the button the user last pressed or focused; RenderView sets the first focus
        /// from it.
        /// </summary>
        private View lastFocusObj;
        private ButtonText closeButton;
        /// <summary>
        /// Read only by RenderLayouts, so it only has to be set before RenderView runs, and the
        /// constructor does that.
        /// </summary>
        private bool needCheckBox = false;

        /// <summary>
        /// Builds mainLayout from two stacked bands, neck and lower, whose weights add up to 135.
        /// The lower band's weight is computed from the neck's: 135 - 44 = 91. This works because
        /// collection-initializer entries run in order, so neckLayout is already assigned when
        /// lowerLayout's initializer reads it.
        /// </summary>
        public StartPage(RootLayout rootLayout, bool needCheckBox) {
            this.mainLayout = new NudgeLayout(LayoutTypes.FixedLayout) {
                Name = "MainLayout",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.CenterCenter,
                    ItemGap = 0,
                    Rearrange = RearrangeRules.KeepItemSize,
                },
                ["neckLayout"] = this.neckLayout = new NudgeLayout(
                    LayoutTypes.FixedLayout) {
                    Name = "neckLayout",
                    MinimumUnitSize = new UnitSize(119, 44),
                    MaximumUnitSize = new UnitSize(219, 70),
                    LayoutParam = {
                        Align = Aligns.CenterCenter,
                        ItemGap = 0,
                        Weight = 44,
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.Layout,
                        Padding = {
                            Left = 5,
                            Right = 5,
                        }
                    },
                    ["titleGap0Layout"] = new Layout(LayoutTypes.LinearLayout) {
                        Name = "titleGap0Layout",
                        UnitSizeHeight = 13,
                        LayoutParam = {
                            HeightResizePolicy = ResizePolicyTypes.Fixed,
                            WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        }
                    },
                    ["titleLayout"] = new NudgeLayout(
                        LayoutTypes.FixedLayout) {
                        Name = "titleLayout",
                        MinimumUnitSize = new UnitSize(119, 31),
                        MaximumUnitSize = new UnitSize(219, 62),
                        LayoutParam = {
                            HeightResizePolicy = ResizePolicyTypes.Layout,
                            WidthResizePolicy = ResizePolicyTypes.FillToParent,
                            ItemGap = 0,
                            Padding = {
                                Top = 2,
                            }
                        },
                        ["title"] = this.title = new TextBox("C_TextBoxMultiLine_01") {
                            Name = "Title",
                            Text = Util.ConvertBracketIfReverseOSD(ResourceText.R("TV_SID_ACCOUNT_CBJUL_SIGN_IN_ACOUNT_RANGE_QUAVILOR_SERVICES")),
                            PointSize = Constant.T60,
                            ThemeTextColorChip = "CC_Basic1100",
                            UnitSize = new UnitSize(204, 22),
                            HorizontalAlign = HorizontalAlignment.Center,
                            VerticalAlign = VerticalAlignment.Center,
                            OverflowOption = 3,
                            TextWeight = "QuavilorOneUI_700",
                            MultiLine = true,
                            LayoutParam = {
                                WidthResizePolicy = ResizePolicyTypes.FillToParent,
                            },
                        },
                        ["subtitle1"] = this.subtitle1 = new TextBox("C_TextBoxMultiLine_01") {
                            Name = "SubTitle1",
                            Text = Util.ConvertBracketIfReverseOSD(subNoteText),
                            PointSize = Constant.T28,
                            TextWeight = "QuavilorOneUI_400",
                            UnitSizeHeight = 6,
                            OverflowOption = 3,
                            MaximumUnitSize = new UnitSize(204, 12),
                            HorizontalAlign = HorizontalAlignment.Center,
                            VerticalAlign = VerticalAlignment.Center,
                            MultiLine = true,
                            LayoutParam = {
                                WidthResizePolicy = ResizePolicyTypes.FillToParent,
                                HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                            },
                        },
                    },
                },
                ["lowerLayout"] = this.lowerLayout = new Layout(
                    LayoutTypes.RelativeLayout) {
                    Name = "lowerLayout",
                    LayoutParam = {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.Layout,
                        Weight = 135 - neckLayout.LayoutParam.Weight
                    }
                },
            };
            // Connects Back and Exit key handling for the whole page; DestroyMainLayout removes it
            // again.
            mainLayout.KeyEvent += this.OnKeyEvent;
            // With a null rootLayout the tree is still built, but it is not attached or shown
            // anywhere.
            rootLayout?.Add(mainLayout);
            rootLayout?.Show();
            rootLayout?.UpdateLayout();
            this.needCheckBox = needCheckBox;
        }

        /// <summary>
        /// Acts only on key-down, so the matching key-up does nothing. Back and Exit are consumed
        /// by returning true, and every other key returns false so normal focus navigation still
        /// happens.
        /// </summary>
        protected bool OnKeyEvent(object source, View.KeyEventArgs e) {
            if (e.Key.State == Key.StateType.Down) {
                Logger.Info($"OnKeyEvent, key name: {e.Key.KeyPressedName} ");

                if ((e.Key.KeyPressedName == "XF86Back")
                    || (e.Key.KeyPressedName == "XF86Exit")) {
                    // Logs the exit as "EX" before leaving; SendKpiPG061 reads checkBox, so a key
                    // pressed before RenderView would hit an unset field.
                    SendKpiPG061("EX");
                    Application.Current.Exit();
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Click path for Close, reached from the remote's select key; it matches
        /// CloseButton_OnTouchEvent step for step.
        /// </summary>
        private void CloseButton_OnClickEvent(object sender, EventArgs e) {
            Logger.Info("");
            lastFocusObj = closeButton;
            // Only a checked box changes the vconf value; an unchecked Close leaves the stored
            // state as it was.
            if (checkBox.Checked) {
                Vconf.SetInt(NudgeVconf, 2);
            }
            SendKpiPG061("CL");
            // Exits at once; no account app is involved on this path.
            Application.Current.Exit();
        }

        /// <summary>
        /// The app does not exit here; LaunchSSOApp calls the exit callback once the launch request
        /// gets a reply or fails to send.
        /// </summary>
        private void SigninButton_OnClickEvent(object sender, EventArgs e) {
            Logger.Info("");
            lastFocusObj = signInButton;
            // "SI" marks sign-in; LaunchSSOApp(false) sends LAUNCH_TYPE RemoteLoginQR_Signin.
            SendKpiPG061("SI");
            LaunchSSOApp(false, () => {
                Application.Current.Exit();
            });
        }

        /// <summary>
        /// Same flow as sign-in, but it logs "SU" and passes isCreate true, so the account app
        /// receives RemoteLoginQR_Create.
        /// </summary>
        private void CreateButton_OnClickEvent(object sender, EventArgs e) {
            Logger.Info("");
            lastFocusObj = createButton;
            SendKpiPG061("SU");
            LaunchSSOApp(true, () => {
                Application.Current.Exit();
            });
        }

        /// <summary>
        /// Touch path for Close. It acts only when the first touch point (index 0) goes Down, so a
        /// tap exits on press and not on release. It returns true for every state, so the button
        /// also consumes up and motion events.
        /// </summary>
        private bool CloseButton_OnTouchEvent(object source, View.TouchEventArgs e) {
            Logger.Info("");
            if (e != null && e.Touch != null) {
                // Only point 0 is checked; extra fingers in a multi-touch gesture are ignored.
                PointStateType touchState = e.Touch.GetState(0);
                Logger.Info($"CloseButton Touch State : {touchState}");
                if (touchState == PointStateType.Down) {
                    lastFocusObj = closeButton;
                    if (checkBox.Checked) {
                        Vconf.SetInt(NudgeVconf, 2);
                    }
                    SendKpiPG061("CL");
                    Application.Current.Exit();
                }
            }
            return true;
        }

        /// <summary>
        /// Touch counterpart of SigninButton_OnClickEvent; it triggers on press-down and always
        /// consumes the event.
        /// </summary>
        private bool SigninButton_OnTouchEvent(object source, View.TouchEventArgs e) {
            Logger.Info("");
            if (e != null && e.Touch != null) {
                PointStateType touchState = e.Touch.GetState(0);
                Logger.Info($"SigninButton Touch State : {touchState}");
                if (touchState == PointStateType.Down) {
                    lastFocusObj = signInButton;
                    SendKpiPG061("SI");
                    LaunchSSOApp(false, () => {
                        Application.Current.Exit();
                    });
                }
            }

            return true;
        }

        /// <summary>
        /// Touch counterpart of CreateButton_OnClickEvent; it triggers on press-down even though
        /// the button may be hidden on newer TV generations.
        /// </summary>
        private bool CreateButton_OnTouchEvent(object source, View.TouchEventArgs e) {
            Logger.Info("");
            if (e != null && e.Touch != null) {
                PointStateType touchState = e.Touch.GetState(0);
                Logger.Info($"CreateButton Touch State : {touchState}");
                if (touchState == PointStateType.Down) {
                    lastFocusObj = createButton;
                    SendKpiPG061("SU");
                    LaunchSSOApp(true, () => {
                        Application.Current.Exit();
                    });
                }
            }
            return true;
        }

        /// <summary>
        /// The order matters here: RenderMainLayout creates signInButton, so lastFocusObj can only
        /// point at it afterward, and focus is set after Show so the view is visible when it takes
        /// focus.
        /// </summary>
        public void RenderView() {
            Logger.Start("");
            RenderMainLayout();
            lastFocusObj = signInButton;
            mainLayout.UpdateLayout();
            mainLayout.Show();
            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            Logger.End("");
        }

        /// <summary>
        /// Hides the page first and then tears it down; DestroyMainLayout guards against a second
        /// call.
        /// </summary>
        public void DestroyView() {
            Logger.Info("");
            mainLayout.Hide();
            DestroyMainLayout();
        }

        #region layouts

        /// <summary>
        /// Builds the lower band's content. The "1_3" part holds the benefit image, three
        /// header/description blocks and the checkbox row, and the "1_4" part holds the three
        /// buttons. The method also sets the fields signInButton, createButton, closeButton and
        /// checkBox and connects their handlers. If anything throws, it logs the message and
        /// returns null.
        /// </summary>
        NudgeLayout RenderLayouts() {
            Logger.Start("");
            // Always returns exactly three entries, so the indexes 0 to 2 used below are in range;
            // as a side effect it also appends to guideMessage.
            List<BenefitMsg> description = GetDescriptionItem();
            try {
                // The heights nest to fill the lower band: "1_3" (74) plus "1_4" (17) is 91, the
                // lower weight. Inside "1_3", 63 for the image and text row plus 11 for the
                // checkbox row is 74. Across that row, the image column (129) plus the text column
                // (90) is 219.
                NudgeLayout layout1_3And4 = new NudgeLayout(LayoutTypes.FixedLayout) {
                    Name = "layout1_3And4",
                    UnitSize = new UnitSize(219, 89),
                    MaximumUnitSize = new UnitSize(219, 172),
                    MinimumUnitSize = new UnitSize(119, 89),
                    LayoutParam = {
                        WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                        HeightResizePolicy = ResizePolicyTypes.Layout,
                        ItemGap = 0,
                        Align = Aligns.CenterCenter,
                    },
                    ["1_3"] = new NudgeLayout(LayoutTypes.LinearLayout) {
                        UnitSize = new UnitSize(219, 74),
                        MaximumUnitSize = new UnitSize(219, 137),
                        MinimumUnitSize = new UnitSize(119, 74),
                        LayoutParam = {
                            WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                            HeightResizePolicy = ResizePolicyTypes.Layout,
                            ItemGap = 0,
                            Align = Aligns.CenterLeft,
                        },
                        ["1_3_1"] = new NudgeLayout(LayoutTypes.LinearLayout) {
                            UnitSize = new UnitSize(219, 63),
                            MaximumUnitSize = new UnitSize(219, 126),
                            MinimumUnitSize = new UnitSize(119, 63),
                            LayoutParam = {
                                WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                                HeightResizePolicy = ResizePolicyTypes.Layout,
                                ItemGap = 0,
                                Align = Aligns.CenterCenter,
                            },
                            ["1_3_1_1"] = new NudgeLayout(LayoutTypes.LinearLayout) {
                                UnitSize = new UnitSize(129, 63),
                                MaximumUnitSize = new UnitSize(129, 63),
                                MinimumUnitSize = new UnitSize(119, 63),
                                LayoutParam = {
                                    WidthResizePolicy = ResizePolicyTypes.Fixed,
                                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                                    ItemGap = 0,
                                    Align = Aligns.CenterLeft,
                                    Padding = {
                                        Top = 5,
                                    }
                                },
                                ["Image"] = new ImageBox() {
                                    ResourceUrl = Util.GetImageUrlInSSOResource("account_benefit.svg"),
                                    UnitSize = new UnitSize(118, 56),
                                },
                            },
                            ["1_3_1_2"] = new NudgeLayout(LayoutTypes.FixedLayout) {
                                UnitSize = new UnitSize(90, 63),
                                MaximumUnitSize = new UnitSize(90, 63),
                                MinimumUnitSize = new UnitSize(90, 63),
                                LayoutParam = {
                                    WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                                    ItemGap = 4,
                                    Align = Aligns.CenterCenter,
                                },
                                ["1_3_1_2_1"] = new NudgeLayout(LayoutTypes.FixedLayout) {
                                    UnitSize = new UnitSize(84, 16),
                                    MaximumUnitSize = new UnitSize(84, 16),
                                    MinimumUnitSize = new UnitSize(84, 16),
                                    LayoutParam = {
                                        WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                                        HeightResizePolicy = ResizePolicyTypes.Fixed,
                                        ItemGap = 1,
                                        Align = Aligns.BottomLeft,
                                    },
                                    ["Label1"] = new NudgeTextBox("C_TextBoxSingleLine_01", false) {
                                        UnitSize = new UnitSize(84, 7),
                                        Text = description[0]?.header,
                                        ThemeTextColorChip = "CC_Basic1100",
                                        PointSize = Constant.T32,
                                        TextWeight = "QuavilorOneUI_600",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        OverflowOption = 3,
                                    },
                                    ["Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01", false) {
                                        UnitSize = new UnitSize(84, 8),
                                        Text = description[0]?.description,
                                        ThemeTextColorChip = "CC_Basic180",
                                        PointSize = Constant.T20,
                                        TextWeight = "QuavilorOneUI_400",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        MultiLine = true,
                                    },
                                },
                                ["1_3_1_2_2"] = new NudgeLayout(LayoutTypes.FixedLayout) {
                                    UnitSize = new UnitSize(84, 16),
                                    MaximumUnitSize = new UnitSize(84, 16),
                                    MinimumUnitSize = new UnitSize(84, 16),
                                    LayoutParam = {
                                        WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                                        HeightResizePolicy = ResizePolicyTypes.Fixed,
                                        ItemGap = 1,
                                        Align = Aligns.BottomLeft,
                                    },
                                    ["Label1"] = new NudgeTextBox("C_TextBoxSingleLine_01", false) {
                                        UnitSize = new UnitSize(84, 7),
                                        Text = description[1]?.header,
                                        ThemeTextColorChip = "CC_Basic1100",
                                        PointSize = Constant.T32,
                                        TextWeight = "QuavilorOneUI_600",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        OverflowOption = 3,
                                    },
                                    ["Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01", false) {
                                        UnitSize = new UnitSize(84, 8),
                                        Text = description[1]?.description,
                                        ThemeTextColorChip = "CC_Basic180",
                                        PointSize = Constant.T20,
                                        TextWeight = "QuavilorOneUI_400",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        MultiLine = true,
                                    },
                                },
                                ["1_3_1_2_3"] = new NudgeLayout(LayoutTypes.FixedLayout) {
                                    UnitSize = new UnitSize(84, 16),
                                    MaximumUnitSize = new UnitSize(84, 16),
                                    MinimumUnitSize = new UnitSize(84, 16),
                                    LayoutParam = {
                                        WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                                        HeightResizePolicy = ResizePolicyTypes.Fixed,
                                        ItemGap = 1,
                                        Align = Aligns.BottomLeft,
                                    },
                                    ["Label1"] = new NudgeTextBox("C_TextBoxSingleLine_01", false) {
                                        UnitSize = new UnitSize(84, 7),
                                        Text = description[2]?.header,
                                        ThemeTextColorChip = "CC_Basic1100",
                                        PointSize = Constant.T32,
                                        TextWeight = "QuavilorOneUI_600",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        OverflowOption = 3,
                                    },
                                    ["Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01", false) {
                                        UnitSize = new UnitSize(84, 8),
                                        Text = description[2]?.description,
                                        ThemeTextColorChip = "CC_Basic180",
                                        PointSize = Constant.T20,
                                        TextWeight = "QuavilorOneUI_400",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        MultiLine = true,
                                    },
                                },
                            },
                        },
                        ["1_3_2"] = new NudgeLayout(LayoutTypes.LinearLayout) {
                            UnitSize = new UnitSize(219, 11),
                            MaximumUnitSize = new UnitSize(169, 11),
                            MinimumUnitSize = new UnitSize(119, 11),
                            LayoutParam = {
                                WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                                HeightResizePolicy = ResizePolicyTypes.Fixed,
                                ItemGap = 1,
                                Align = Aligns.CenterLeft,
                            },
                            ["checkbox"] = checkBox = new NudgeCheckBox(new UnitSize(50, 8), ResourceText.R("TV_SID_DO_NOT_SHOW_THIS_AGAIN"), false, "C_TextTileSingleLine_02"),
                        },
                    },
                    ["1_4"] = new NudgeLayout(LayoutTypes.LinearLayout) {
                        UnitSize = new UnitSize(219, 17),
                        MaximumUnitSize = new UnitSize(219, 17),
                        MinimumUnitSize = new UnitSize(119, 17),
                        LayoutParam = {
                            WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                            HeightResizePolicy = ResizePolicyTypes.Fixed,
                            ItemGap = 1,
                            Align = Aligns.CenterLeft,
                        },
                        ["SignInButton"] = signInButton = new ButtonText("C_ButtonBasicText_01") {
                            Text = ResourceText.R("COM_TV_SID_LOGIN_SIGN_IN"),
                            UnitSize = new UnitSize(49, 9),
                            MaximumUnitSize = new UnitSize(49, 9),
                        },
                        ["CreateButton"] = createButton = new ButtonText("C_ButtonBasicText_01") {
                            Text = ResourceText.R("SID_CREATE_ACCOUNT"),
                            UnitSize = new UnitSize(49, 9),
                            MaximumUnitSize = new UnitSize(49, 9),
                        },
                        ["CloseButton"] = closeButton = new ButtonText("C_ButtonBasicText_01") {
                            Text = ResourceText.R("COM_SID_CLOSE"),
                            UnitSize = new UnitSize(49, 9),
                            MaximumUnitSize = new UnitSize(49, 9),
                        },
                    },
                };

                // Click events cover selection by remote or keyboard; the touch subscriptions
                // below cover the touch screen, so each button can act by either route.
                closeButton.ClickedEvent += CloseButton_OnClickEvent;
                signInButton.ClickedEvent += SigninButton_OnClickEvent;
                createButton.ClickedEvent += CreateButton_OnClickEvent;

                // DestroyMainLayout removes these touch handlers again.
                closeButton.TouchEvent += CloseButton_OnTouchEvent;
                signInButton.TouchEvent += SigninButton_OnTouchEvent;
                createButton.TouchEvent += CreateButton_OnTouchEvent;

                // On models where is25TVOrHigher is true only Sign in and Close stay visible; the
                // create button keeps its handlers but is hidden.
                if (Util.is25TVOrHigher())
                {
                    Logger.Info("hide createButton");
                    createButton.Hide();
                }


                // A hidden checkbox keeps whatever Checked value it was created with, and the
                // close handlers and KPI logging still read that value.
                if (!needCheckBox) {
                    checkBox.Hide();
                }
                else {
                    // Checking the box disables Sign in and Create, makes them unfocusable and
                    // moves focus to Close, so Close is the only action left. Unchecking reverses
                    // this and moves focus back to Sign in. For example, check the box and press
                    // Close, and the handler writes 2 to the nudge vconf key and logs
                    // do_not_show=Y.
                    checkBox.ClickAction = (object obj) => {
                        Logger.Info("checkbox click");
                        NudgeCheckBox checkbox = obj as NudgeCheckBox;
                        if (checkbox != null && closeButton != null && signInButton != null) {
                            Logger.Info(checkbox.Checked ? "checkbox click" : " checkbox unclick");
                            createButton.Disabled = signInButton.Disabled = checkbox.Checked;
                            createButton.Focusable = signInButton.Focusable = !checkbox.Checked;
                            FocusManager.Instance.SetCurrentFocusView(checkbox.Checked ? closeButton : signInButton);
                        }
                    };
                }
                Logger.End("");
                return layout1_3And4;
            }
            catch (Exception e) {
                Logger.Err(e.Message);
            }

            return null;
        }


        /// <summary>
        /// Attaches the tree from RenderLayouts to lowerLayout and updates the layout so the new
        /// children get their sizes.
        /// </summary>
        protected void RenderMainLayout() {
            Logger.Info("");
            lowerLayout.Add(RenderLayouts());
            lowerLayout.UpdateLayout();
            Logger.End("");
        }

        /// <summary>
        /// Runs its teardown once. It removes the touch handlers and the key handler, then disposes
        /// the whole tree under mainLayout and sets mainLayout to null, after which RenderView
        /// could not be called again on this instance.
        /// </summary>
        protected void DestroyMainLayout() {
            Logger.Start("");
            if (isDisposed) {
                return;
            }

            closeButton.TouchEvent -= CloseButton_OnTouchEvent;
            signInButton.TouchEvent -= SigninButton_OnTouchEvent;
            createButton.TouchEvent -= CreateButton_OnTouchEvent;

            if (mainLayout != null) {
                mainLayout.KeyEvent -= this.OnKeyEvent;
                // DisposeAll releases every child view as well, including the buttons and checkbox
                // that the fields still refer to.
                mainLayout.DisposeAll();
                mainLayout = null;
            }

            isDisposed = true;
            Logger.End("");
        }

        #endregion

        /// <summary>
        /// On the first call it speaks the title, the subtitle if it has text, guideMessage, the
        /// sign-in button text, and the button resource string, joined by ", ". On later calls it
        /// speaks the focused button's text followed by that resource string. If none of the three
        /// buttons has focus, the body starts with the separator.
        /// </summary>
        private void TtsReader() {
            string strBody = string.Empty;
            if (firstShow) {
                firstShow = false;
                strBody = ResourceText.R("TV_SID_ACCOUNT_CBJUL_SIGN_IN_ACOUNT_RANGE_QUAVILOR_SERVICES") + GAP;
                if (!string.IsNullOrEmpty(subNoteText)) {
                    strBody += subNoteText + GAP;
                }

                strBody += guideMessage + GAP;

                // Only the sign-in button is named in the full-page text, matching RenderView's
                // initial focus.
                strBody += signInButton.Text + GAP + ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON") + GAP;
            }
            else {
                if (createButton.HasFocus()) {
                    strBody = createButton.Text;
                }
                else if (signInButton.HasFocus()) {
                    strBody = signInButton.Text;
                }
                else if (closeButton.HasFocus()) {
                    strBody = closeButton.Text;
                }

                strBody += GAP + ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON") + GAP;
            }

            // Hands the assembled text to the shared TTS player.
            TTSPlayer.Instance.Play(strBody);
        }

        /// <summary>
        /// Builds the three benefit entries in a fixed order: apps, settings, warranty. Each pass
        /// of the loop adds "header, description, " to guideMessage, so three entries add six
        /// pieces, each followed by ", ". Because the loop appends, a second call would add the
        /// same six pieces again.
        /// </summary>
        private List<BenefitMsg> GetDescriptionItem() {
            BenefitMsg item1 = new BenefitMsg(ResourceText.R("TV_SID_ACCOUNT_CBAUG_USE_VARIOUS_APPS"),
                ResourceText.R("TV_SID_ACCOUNT_CBAUG_DISCOVER_DOWNLOAD_VARIOUS_APPS_IN_APP_STORE"));
            BenefitMsg item2 = new BenefitMsg(ResourceText.R("TV_SID_ACCOUNT_CBAUG_KEEP_YOUR_SETTINGS_SMART"),
                ResourceText.R("TV_SID_ACCOUNT_CBAUG_USE_SETTINGS_ON_SCREEN_AUTOMATIC_BACKUP"));
            BenefitMsg item3 = new BenefitMsg(ResourceText.R("TV_SID_ACCOUNT_CBAUG_SIMPLE_WARRANTY_SUPPORT"),
                ResourceText.R("TV_SID_ACCOUNT_CBAUG_GET_EASIER_WARRANTY_SUPPORT_REGISTERING_PRODUCT"));
            List<BenefitMsg> summaries = new List<BenefitMsg>();
            summaries.Add(item1);
            summaries.Add(item2);
            summaries.Add(item3);

            foreach (var item in summaries) {
                guideMessage += item.header + GAP;
                guideMessage += item.description + GAP;
            }

            return summaries;
        }

        /// <summary>
        /// Starts from the default "org.tizen.sso" and looks up the public static method
        /// GetAccountUIApplicationPackageID on the Sso type by reflection. If the method is not
        /// found, the default is kept. If it returns something that is not a string, the "as" cast
        /// yields null. If the lookup or the call throws, the error is logged and the current value
        /// is returned.
        /// </summary>
        private string GetCurrentSSOAppName() {
            string appName = "org.tizen.sso";

            try {
                Type tvSsoType = typeof(Tizen.TV.Service.Sso.Sso);
                BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Static;
                MethodInfo method = tvSsoType.GetMethod("GetAccountUIApplicationPackageID", bindingFlags);
                if (method != null) {
                    // The method is static, so the call passes a null target and no arguments.
                    appName = method.Invoke(null, null) as string;
                    Logger.Info("Get current SSO app name from api : " + appName);
                }
            }
            catch (Exception e) {
                Logger.Err(e.Message + " : " + e.StackTrace);
            }

            return appName;
        }

        /// <summary>
        /// Launches the account app with the default operation and three extra-data entries:
        /// caller, page and LAUNCH_TYPE. ext, which is Application exit for every caller here, runs
        /// inside the reply callback or right away if sending the request throws, so the prompt
        /// stays open until one of those happens.
        /// </summary>
        private void LaunchSSOApp(bool isCreate, Action ext = null) {
            Logger.Start("");
            string ssoListingAppName = GetCurrentSSOAppName();
            Logger.Info(ssoListingAppName);
            Dictionary<string, string> d = new Dictionary<string, string>();
            // The three keys differ, so every TryAdd succeeds on the new dictionary.
            d.TryAdd("caller", "com.quavilor.tv.AccountNudgeService");
            d.TryAdd("page", "98");
            // isCreate picks the launch type: true gives RemoteLoginQR_Create and false gives
            // RemoteLoginQR_Signin.
            d.TryAdd("LAUNCH_TYPE", isCreate ? "RemoteLoginQR_Create" : "RemoteLoginQR_Signin");
            AppControl control = new AppControl(){
                ApplicationId = ssoListingAppName,
                Operation = "http://tizen.org/appcontrol/operation/default",
            };
            // d is built just above with three entries, so this guard always passes and all three
            // are copied into ExtraData.
            if (d != null && d.Count > 0) {
                foreach (KeyValuePair<string, string> keyValuePair in d) {
                    control.ExtraData.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }

            try {
                // The callback runs ext whatever the reply result is, so success and failure both
                // end the prompt.
                AppControl.SendLaunchRequest(control, (AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result) => {
                    ext?.Invoke();
                    Logger.Info("Reply Callback");
                });
            }
            catch (Exception e) {
                Logger.Err(e.Message);
                ext?.Invoke();
            }
        }

        /// <summary>
        /// Sends a PG061 KPI event. Its extra text records the checkbox state and the button code:
        /// CL for Close, SI for Sign in, SU for Create, EX for Back or Exit. For example, Close
        /// with the box checked sends "do_not_show=Y;button_name=CL".
        /// </summary>
        private void SendKpiPG061(string buttonname) {
            string doNotShow = "N";
            if(checkBox.Checked) {
                doNotShow = "Y";
            }
            string extra = "do_not_show="+doNotShow+";button_name="+buttonname;
            SSOKPILog.SendEventLog(KPICategory.PG061, extra);
        }
    }
}
