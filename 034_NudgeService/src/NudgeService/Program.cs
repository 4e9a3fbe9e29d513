/*
 * Application entry point and lifecycle handlers for a transparent-window app. OnCreate sets up
 * components, the text culture, TTS, the root layout and an Exit key grab. Each app-control
 * request then either shows StartPage when no account is logged in or exits the app. OnTerminate
 * releases components, TTS and the page, and Main runs the main loop and disposes the app after it
 * ends.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Sso;
using com.quavilor.tv.NudgeService;
using NudgeService.Common;
using NudgeService.Common.KPI;

namespace NudgeService
{
    class Program : FluxApplication
    {
        private RootLayout rootLayout;

        private StartPage startPage;

        public Program() : base(WindowMode.Transparent)
        {
        }

        protected override void OnCreate()
        {
            Logger.Start();
            base.OnCreate();

            ComponentEntry.Initialize();

            // The culture is set before TTS and any page are created, so resource strings resolve
            // in the device language.
            Util.InitMenuLanguage();
            TtsWrapper.Instance.Init();
            Window.Instance.SetTransparency(false);
            Window.Instance.BackgroundColor = Color.Transparent;

            Layer layer = new Layer();

            rootLayout = new RootLayout(layer)
            {
                Name = "MyAccount_RootLayout",
                ClippingMode = ClippingModeType.ClipToBoundingBox
            };
            ((FluxLayoutParam)rootLayout.LayoutParam).Align = Aligns.Fill;
            Window.Instance.AddLayer(layer);
            // Grabs the Exit remote key in shared top-position mode so this window receives it.
            TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.SharedTopPosition);           

            Logger.Err("Current App version : " + Util.GetAppVersion());
            Window.Instance.FocusChanged += Instance_FocusChanged;
            Logger.End();
        }

        private void Instance_FocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Logger.Start();
            Logger.Err("[FocusGained] " + e.FocusGained.ToString());
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Start();
            base.OnLocaleChanged(e);
            Logger.End();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Logger.Start();
            if (!Window.Instance.IsFocusAcceptable())
            {
                Window.Instance.SetAcceptFocus(true);
            }

            // DisableZoomFill and EnableZoomFill only write a log entry and change nothing.
            UtilExtend.DisableZoomFill();
            Logger.End();
        }

        protected override void OnPause()
        {
            Logger.Start();

            UtilExtend.EnableZoomFill();

            base.OnPause();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Logger.Start();
            SSOKPILog.Init(e.ReceivedAppControl); //KPI Log collection
            if(e.ReceivedAppControl == null)
            {
                Logger.Err("Received AppControl is NULL");
                return;
            }

            bool isHalfOfMaxDuration = false;
            AppControl.ExtraDataCollection data = e.ReceivedAppControl.ExtraData;
            string valueStr = string.Empty;
            // The extra is optional; only a case-insensitive "true" sets the flag, and any other
            // or missing value leaves it false.
            if (data.TryGet("IsHalfOfMaxDuration", out valueStr))
            {
                isHalfOfMaxDuration =
                    (!string.IsNullOrEmpty(valueStr)
                     && "true".Equals(valueStr.ToLowerInvariant()));
            }
            // Any status other than 1 counts as logged out. The page is built only on the first
            // such request, so later requests keep the first isHalfOfMaxDuration value.
            if (Sso.GetLoginStatus() != 1)
            {
                Logger.Err("no account login");
                if (startPage == null)
                {
                    startPage = new StartPage(rootLayout, isHalfOfMaxDuration);
                    startPage.RenderView();
                }
            }
            else
            {
                Logger.Err("have account login, exit");
                // With an account already logged in, the app quits without showing anything.
                Tizen.Applications.Application.Current.Exit();
            }
            Logger.End();
        }

        protected override void OnTerminate()
        {
            Logger.Start();
            ComponentEntry.CleanUp();
            TtsWrapper.Instance.Deinitialize();
            startPage?.DestroyView(); 
            Window.Instance.FocusChanged -= Instance_FocusChanged;
            base.OnTerminate();
        }

        private static void Main(string[] args)
        {
            Logger.Start();
            var p = new Program();
            // Run blocks until the main loop ends, and Dispose runs only after that.
            p.Run(args);
            Logger.End("Main Func Dispose");
            p.Dispose();
        }
    }
}
