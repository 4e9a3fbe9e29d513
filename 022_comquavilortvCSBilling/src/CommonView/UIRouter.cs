/*
 * Keeps a stack of billing views and moves between them. Each view is found by reflection from its
 * ID, shown inside a new full-screen root layout, and logged to KPI as it enters and leaves.
 * Navigate either clears stack levels first or trims a back-and-forth between the QR and
 * payment-method views, then creates and pushes the target view. Back destroys the top view and
 * shows the one below it; with a single view left, it exits billing or asks the view for an exit
 * popup. The queries read the top entry or search the whole stack.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using com.quavilor.tv.CSBilling.Core;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.CSBilling.CommonView
{
    // Implement Router
    internal class UIRouter : IUIRouter
    {
        // Root layout of all view
        private RootLayout rootLayout = null;
        // The namespace of View
        private readonly string namespaceOfView = "com.quavilor.tv.CSBilling.FluxView";
        // The router stack
        private readonly List<RouterStackInfo> routerStack = new List<RouterStackInfo>();

        public UIRouter()
        {
        }

        /// <summary>
        /// Builds a fresh root layout on each call and subscribes its rotation handlers. The
        /// rootLayout field always points at the newest layout, which the rotation handlers then
        /// change. The margins start at 17 in portrait and 0 in landscape, matching what the
        /// handlers set later.
        /// </summary>
        private void InitRootLayout(String toViewID)
        {
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.FullScreen, true);
            rootLayout.Name = toViewID + "RootLayout";
            rootLayout.BackgroundEnabled = false;
            rootLayout.PortraitHandler += OnChangeToPortrait;
            rootLayout.LandscapeHandler += OnChangeToLandscape;
            rootLayout.LayoutParam.Margin.TopMargin = SystemInfoGetter.Instance.IsPortrait ? 17 : 0;
            rootLayout.LayoutParam.Margin.BottomMargin = SystemInfoGetter.Instance.IsPortrait ? 17 : 0;

            rootLayout.UpdateLayout();
        }

        public void Navigate(NavigateInfo navigateInfo)
        {
            BillingLogger.Info($"Navigate info, StackLevel: {navigateInfo.StackLevel}, ClearLevel: {navigateInfo.ClearLevel}, " +
                $"FromViewID: {navigateInfo.FromViewID}, ToViewID: {navigateInfo.ToViewID} ");
            // A positive ClearLevel removes matching top levels first, and the ping-pong check
            // below is skipped for that call.
            if (navigateInfo.ClearLevel > 0)
            {
                BillingLogger.Info($"Clear router stack ");
                ClearStack(navigateInfo.ClearLevel);
            }
            else if (routerStack.Count >= 2)
            {
                string currentViewID = (routerStack[routerStack.Count - 1]).viewID;
                RouterStackInfo routerStackInfo = routerStack[routerStack.Count - 2];
                string previousViewID = routerStackInfo.viewID;
                // This breaks an alternating loop between the two views. For example, a stack of
                // [..., QR, PaymentMethod] navigating to QR destroys the older QR entry, leaving
                // [..., PaymentMethod]. CreateView then pushes a new QR, so the stack ends as
                // [..., PaymentMethod, QR] and does not grow.
                if ((navigateInfo.ToViewID == ".BillingQRForPaymentView" && currentViewID == ".BillingPaymentMethodView" && previousViewID == ".BillingQRForPaymentView") ||
                    (navigateInfo.ToViewID == ".BillingPaymentMethodView" && currentViewID == ".BillingQRForPaymentView" && previousViewID == ".BillingPaymentMethodView"))
                {
                    BillingLogger.Info($"Remove [routerStack.Count - 2]");
                    NavigateInfo previousViewNavigateInfo = routerStackInfo.navigateInfo;
                    IBaseView previousViewInstance = routerStackInfo.viewInstance;
                    KPILogExitPage();
                    previousViewInstance.HideView(previousViewNavigateInfo);
                    previousViewInstance.DestroyView(previousViewNavigateInfo);
                    routerStack.RemoveAt(routerStack.Count - 2);
                }
            }

            // The circle end view is not created or pushed. The current top view is shown again
            // with the new navigate info, and nothing happens if the stack is empty.
            if (navigateInfo.ToViewID == ".BillingCircleEndView")
            {
                IBaseView view = GetCurrentView();
                view?.ShowView(navigateInfo);
            }
            else
            {
                CreateView(navigateInfo);
            }
        }

        /// <summary>
        /// Pops one view and shows the view below it. A single remaining view is never popped: a
        /// network-error back or a deep link ends billing instead, and any other case asks that
        /// view to show its exit popup.
        /// </summary>
        public void Back(bool networkErrBack = false)
        {
            BillingLogger.Info($"Router Back ");
            if (routerStack.Count > 0)
            {
                // Remove the view of current client.
                RouterStackInfo lastChildViewInfo = routerStack[routerStack.Count - 1];
                NavigateInfo lastChildNavigateInfo = lastChildViewInfo.navigateInfo;
                IBaseView lastView = lastChildViewInfo.viewInstance;

                if (routerStack.Count == 1)
                {
                    if (networkErrBack)
                    {
                        BillingProcessManager.Instance.BillingExit();
                        return;
                    }
                    if (BillingReturnDataManager.Instance.IsDeepLink)
                    {
                        // A deep-link exit while a payment is under way marks the payment as
                        // cancelled by the client before billing exits.
                        if (PaymentManager.Instance.PayState != PaymentState.NONE)
                        {
                            PaymentManager.Instance.PayState = PaymentState.CLIENT_CACNEL;
                        }
                        BillingProcessManager.Instance.BillingExit();
                        return;
                    }
                    BillingLogger.Err($"stack count is 1, show exit billing popup ");
                    lastView.ShowExitPopup();
                    return;
                }
                // The order matters: the KPI exit is logged, then the top view is hidden and
                // destroyed. Its entry is removed only after the previous entry has been read at
                // Count - 2.
                KPILogExitPage();
                lastView.HideView(lastChildNavigateInfo);
                lastView.DestroyView(lastChildNavigateInfo);

                // Show the previous view of client.
                RouterStackInfo previousRouterInfo = routerStack[routerStack.Count - 2];
                routerStack.RemoveAt(routerStack.Count - 1);
                BillingLogger.Info("Back viewID : " + previousRouterInfo.viewID);
                NavigateInfo previousNavigateInfo = previousRouterInfo.navigateInfo;
                IBaseView previousView = previousRouterInfo.viewInstance;
                KPILogEnterPage(previousNavigateInfo);
                previousView.ShowView(previousNavigateInfo);
            }
            else
            {
                BillingLogger.Err($"stack count is :{routerStack.Count}");
            }
        }

        public IBaseView GetCurrentView()
        {
            int lastIndex = routerStack.Count;

            if (lastIndex > 0)
            {
                RouterStackInfo lastChildViewInfo = routerStack[lastIndex - 1];

                BillingLogger.Info($"Current viewID: {lastChildViewInfo.viewID}, " +
                    $"stack count: {lastIndex}");

                return lastChildViewInfo.viewInstance;
            }
            else
            {
                BillingLogger.Err($"stack count is :{routerStack.Count}");
                return null;
            }
        }

        /// <summary>
        /// Returns the FromViewID stored in the top entry's navigate info, not the ID of the entry
        /// below it. Returns null when the stack is empty.
        /// </summary>
        public string GetPreviousView()
        {
            string viewID = null;
            int lastIndex = routerStack.Count;
            if (lastIndex > 0)
            {
                viewID = (routerStack[lastIndex - 1]).navigateInfo.FromViewID;
            }
            return viewID;
        }

        public int GetStackCount()
        {
            return routerStack.Count;
        }

        // Check if current view is in circle, which has stack gt 10.
        public bool IsInCircle()
        {
            // A top stack level of 11 or more counts as being in the circle. An empty stack gives
            // level 0, so it is never in the circle.
            return GetCurrentStackLevel() > 10;
        }

        public int GetCurrentStackLevel()
        {
            int lastIndex = routerStack.Count;

            if (lastIndex > 0)
            {
                RouterStackInfo lastChildViewInfo = routerStack[lastIndex - 1];

                BillingLogger.Info($"Current viewID: {lastChildViewInfo.viewID}, " +
                    $"stack count: {lastIndex}" +
                    $" , stack level: {lastChildViewInfo.stackLevel}");

                return lastChildViewInfo.stackLevel;
            }
            else
            {
                BillingLogger.Err($"stack count is :{lastIndex}");
                return 0; // 0 means BillingCircleStartView
            }
        }

        public bool IsManagementViewInStack()
        {
            // Find returns default(RouterStackInfo) when no entry matches, so comparing with
            // default tells whether a management view is anywhere in the stack.
            RouterStackInfo stackInfo = routerStack.Find(x => x.viewID == ".BillingManagementView");
            return !stackInfo.Equals(default(RouterStackInfo));
        }

        public bool IsPurchaseViewInStack()
        {
            RouterStackInfo stackInfo = routerStack.Find(x => x.viewID == ".BillingPurchaseView");
            return !stackInfo.Equals(default(RouterStackInfo));
        }

        /// <summary>
        /// Returns null if the type resolved from the ID does not implement IBaseView. In that case
        /// nothing is pushed and the current view stays visible.
        /// </summary>
        private IBaseView CreateView(NavigateInfo navigateInfo)
        {
            InitRootLayout(navigateInfo.ToViewID);

            BillingLogger.Info($"ToViewID:{navigateInfo.ToViewID}, rootLayout.BackgroundEnabled:{rootLayout.BackgroundEnabled}");
            // Every view except the pre-launch view turns the new layout's background on.
            if (!rootLayout.BackgroundEnabled && navigateInfo.ToViewID != ".BillingPreLaunchView")
            {
                rootLayout.BackgroundEnabled = true;
            }

            IBaseView obj = null;

            Type viewObj;
            
            // ".Billing" is 8 characters, and the match is case-sensitive. For example,
            // ".BillingPaymentMethodView" resolves to
            // "com.quavilor.tv.CSBilling.FluxView.PaymentMethodView". Other IDs keep their leading
            // dot and are appended as they are.
            if (navigateInfo.ToViewID.StartsWith(".Billing", false, CultureInfo.InvariantCulture))
            {
                BillingLogger.Info("GetType: " + namespaceOfView + "." + navigateInfo.ToViewID.Substring(8));
                viewObj = Type.GetType(namespaceOfView + "." + navigateInfo.ToViewID.Substring(8));
            }
            else
            {
                BillingLogger.Info("GetType: " + navigateInfo.ToViewID);
                viewObj = Type.GetType(namespaceOfView + navigateInfo.ToViewID);
            }

            BillingLogger.Info("Create Instance with no parameter contructor");
            // Needs a public parameterless constructor on the view type.
            obj = Activator.CreateInstance(viewObj) as IBaseView;

            int lastIndex = routerStack.Count;
            if (obj != null)
            {
                BillingLogger.Info($"Router stack count: {lastIndex}");
                // The previous top view is only hidden, not destroyed, so Back can show it again
                // later.
                if (lastIndex > 0)
                {
                    // hide last child view
                    IBaseView lastView = (routerStack[lastIndex - 1]).viewInstance;
                    BillingLogger.Info("HideView lastView");
                    KPILogExitPage();
                    lastView.HideView(navigateInfo);
                }
                // The order matters: push, then render into the new root layout, then log the KPI
                // entry, then show. So GetCurrentView already returns the new view while it
                // renders.
                PushView(navigateInfo, obj);
                obj.RenderView(rootLayout, navigateInfo);
                KPILogEnterPage(navigateInfo);
                obj.ShowView(navigateInfo);
            }
            else
            {
                BillingLogger.Err("CreateView failed: " + navigateInfo.ToViewID);
                return null;
            }
            return obj;
        }

        private void PushView(NavigateInfo navigateInfo, IBaseView obj)
        {
            BillingLogger.Info("Push view into stack: " + navigateInfo.ToViewID);

            if (routerStack.Count > 0)
            {
                RouterStackInfo stackInfo = routerStack[routerStack.Count - 1];
                // A lower StackLevel than the current top is only logged; the view is still
                // pushed.
                if (navigateInfo.StackLevel < stackInfo.stackLevel)
                {
                    BillingLogger.Err($"Push stack level is less than latest stack level: {stackInfo.stackLevel}, {stackInfo.viewID} ");
                }
            }
            RouterStackInfo newStackInfo = new RouterStackInfo();
            newStackInfo.navigateInfo = navigateInfo;
            newStackInfo.viewID = navigateInfo.ToViewID;
            newStackInfo.stackLevel = navigateInfo.StackLevel;
            newStackInfo.viewInstance = obj;

            routerStack.Add(newStackInfo);
        }

        /// <summary>
        /// Walks from the top down and removes each entry whose stackLevel equals clearLevel,
        /// stopping at the first entry that does not match. For example, levels [1, 2, 2] cleared
        /// at 2 leave [1]. A clearLevel of 999 skips the level check, so every entry is removed.
        /// </summary>
        private void ClearStack(int clearLevel)
        {
            for (int i = routerStack.Count; i > 0; i--)
            {
                RouterStackInfo stackInfo = routerStack[i - 1];
                if (stackInfo.stackLevel != clearLevel && clearLevel != 999)
                {
                    break;
                }

                BillingLogger.Info("Destroy viewID: " + stackInfo.viewID);
                NavigateInfo navigateInfo = stackInfo.navigateInfo;
                IBaseView view = stackInfo.viewInstance;
                KPILogExitPage();
                view.HideView(navigateInfo);
                view.DestroyView(navigateInfo);
                routerStack.RemoveAt(i - 1);
            }
        }

        private void KPILogEnterPage(NavigateInfo navigateInfo)
        {
            BillingLogger.Info("KPILogEnterPage : " + navigateInfo.ToViewID);
            // The pre-launch view is never logged as a page entry.
            if (navigateInfo.ToViewID != ".BillingPreLaunchView")
            {
                if (navigateInfo.ToViewID == ".BillingAddCardKoreaView")
                {
                    bool appendParam = false;
                    // For the Korean add-card view, the extra flag sent to EnterPage is Parameter1
                    // when that is a bool, and false otherwise.
                    if (navigateInfo.Parameter1 is bool autoPayMethod)
                    {
                        appendParam = autoPayMethod;
                    }

                    BillingKPILog.Instance.EnterPage(navigateInfo.ToViewID, appendParam, navigateInfo.Parameter1, navigateInfo.Parameter2);
                }
                else
                {
                    BillingKPILog.Instance.EnterPage(navigateInfo.ToViewID, false, navigateInfo.Parameter1, navigateInfo.Parameter2);
                }
            }
        }

        private void KPILogExitPage()
        {
            BillingLogger.Info("KPILogExitPage");
            BillingKPILog.Instance.OnExitPage(false);
        }

        private void OnChangeToPortrait(object sender, Window.ResizedEventArgs e)
        {
            BillingLogger.Info("Portrait Mode");
            // Portrait adds 17 to the top and bottom margins; landscape sets both to 0 in the
            // handler below.
            rootLayout.LayoutParam.Margin.TopMargin = 17;
            rootLayout.LayoutParam.Margin.BottomMargin = 17;
            RotationChanged();
        }

        private void OnChangeToLandscape(object sender, Window.ResizedEventArgs e)
        {
            BillingLogger.Info("Landscape Mode");
            rootLayout.LayoutParam.Margin.TopMargin = 0;
            rootLayout.LayoutParam.Margin.BottomMargin = 0;
            RotationChanged();
        }

        /// <summary>
        /// The current view reacts to the rotation first, and only then is the root layout updated
        /// with the new margins.
        /// </summary>
        private void RotationChanged()
        {
            var view = GetCurrentView();
            view?.OnRotationChanged();
            rootLayout.UpdateLayout();
        }
    }
}
