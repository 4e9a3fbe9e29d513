/*
 * Hosts the billing UI as one FLUX application with a transparent window, and hands each platform
 * lifecycle callback to a single BillingAppLifeCycleManager built around this application. Callers
 * reach it through the lazily created Instance, start it with RunProgram and stop it with
 * ExitProgram.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.CommonView
{
    public sealed class UIProgram : FluxApplication, IUIProgram
    {
        /// <summary>
        /// Created on the first read of Instance; every later read returns that same object.
        /// </summary>
        private static IUIProgram instance = null;
        private readonly BillingAppLifeCycleManager billingAppLifeCycle;

        private UIProgram() : base(NUIApplication.WindowMode.Transparent)
        {
            // Built once here, so every lifecycle callback below reaches the same manager and any
            // state it keeps.
            billingAppLifeCycle = new BillingAppLifeCycleManager(this);
        }

        public static IUIProgram Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UIProgram();
                }
                return instance;
            }
        }

        public void RunProgram(string[] args)
        {
            Run(args);
        }

        /// <summary>
        /// Declared with new, so it hides an inherited ExitProgram rather than overriding it.
        /// </summary>
        public new void ExitProgram()
        {
            this.Exit();
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            ComponentEntry.Initialize();
            UIConfig.SupportPointingMode = UIConfig.PointingMode.Full;
            billingAppLifeCycle.InitEnvironment();

            // If the color chip JSON is missing or cannot be applied, the error is only logged and
            // startup still finishes.
            try
            {
                ColorChipTable.Instance.UpdateColorChipTable(CommonReosurce.GetLocalJsonPath("ime_custom_input_bg.json"));
            }
            catch (Exception e)
            {
                BillingLogger.Err(e.Message);
            }
        }

        protected override void OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e)
        {
            BillingLogger.Start();
            billingAppLifeCycle.OnAppControlReceived(e);
            BillingLogger.Info("OnAppControlReceived end");
        }

        protected override void OnPause()
        {
            BillingLogger.Start();
            billingAppLifeCycle.OnPause();
        }

        protected override void OnResume()
        {
            BillingLogger.Start();
            billingAppLifeCycle.OnResume();
            // The manager handles resume first, and the base FLUX resume runs after it.
            base.OnResume();
        }

        protected override void OnTerminate()
        {
            BillingLogger.Start();
            // FLUX components are cleaned up before the manager runs its own termination step.
            ComponentEntry.CleanUp();
            billingAppLifeCycle.OnTerminate();
        }

        public void ReplyToCPApp(int state, string returnData)
        {
            BillingLogger.Start();
            billingAppLifeCycle.ReplyToCPApp(state, returnData);
        }
    }
}
