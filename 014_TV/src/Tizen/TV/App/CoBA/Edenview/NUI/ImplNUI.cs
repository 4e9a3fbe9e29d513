/*
 * Presents the NUI side of the BPIBase contract by forwarding widget registration, message boxes
 * and toasts to the WidgetManager resolved from Singleton. Visibility changes become an auto-hide
 * setting plus a HomeDimV2Send view event. Pause asks the GUI to hide itself through the SelfHide
 * callback. GetLibrary lazily creates and caches one LibraryImpl. Most other members have empty
 * bodies or return fixed false, null or -1 values.
 */
using System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.VoiceInteraction;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class ImplNUI : BPIBase
    {
        /// <summary>
        /// Cached library returned by GetLibrary; it stays null until the first call.
        /// </summary>
        LibraryImpl library = null;

        public ImplNUI() {}

        public void RegisterWidget(ExternalWidget widget)
        {
            Singleton.Resolve<WidgetManager>().RegisterWidget(widget);
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            Singleton.Resolve<WidgetManager>().UnregisterWidget(widget);
        }

        /// <summary>
        /// Auto-hide is turned off only when visible and keepVisible are both true; for example
        /// visible=true, keepVisible=false calls SetAutoHide(true). The dim event carries visible
        /// and type, and the ani argument does not reach it.
        /// </summary>
        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.All, bool keepVisible = false)
        {
            GUIDef.SetAutoHide(!(visible && keepVisible));
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HomeDimV2Send, new ViewEventArgs(visible, type));
        }

        public void ShowMessageBox(MessageBox msgBox)
        {
            Singleton.Resolve<WidgetManager>().ShowMessageBox(msgBox);
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            Singleton.Resolve<WidgetManager>().ShowToastPopup(toastPopup);
        }

        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            Singleton.Resolve<WidgetManager>().ShowToastDebugPopup(toastPopup);
        }

        public void Create() { }
        public void Destroy() { }
        public void Start() {}
        public void Stop() {}
        public void Pause()
        {
            // Does nothing when no SelfHide handler is set; otherwise the handler is called with
            // true.
            GUIDef.SelfHide?.Invoke(true);
        }

        public void SetWindowVisible(bool visible, bool keepVisible) { }
        public bool SetFocus(Object curr) { return false; }
        public bool IsOnScreen(Object curr) { return false; }
        public bool IsVisible(Object curr) { return false; }
        public bool ShowMenu() { return false; }
        public Entity FocusedEntity() { return null; }
        public void SetGetURLHandler(GetPathHandler handler) { }
        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler) { }
        public void SetUseDoneImageHandler(UseDoneImageHandler handler) { }
        public void SetResourceRootDir(string dir) { }
        public void NotifyDownloadDone(string url) { ; }
        public void RegisterApp(BPIMain app) { ; }
        public void RunApplication(string[] args) { ; }
        /// <summary>
        /// Always reports the Normal remote type.
        /// </summary>
        public RemoteType RemoteType() { return Tizen.TV.Service.CoBA.BPI.RemoteType.Normal; }
        /// <summary>
        /// The first call creates the LibraryImpl, and every later call returns that same cached
        /// instance.
        /// </summary>
        public LibraryBase GetLibrary() {
            if (library == null)
            {
                library = new LibraryImpl();
            }
            return library;
        }

        public Tizen.Applications.DirectoryInfo DirInfo() { return null; }
        public Tizen.Applications.ApplicationInfo AppInfo() { return null; }
        public bool IsMenuVisible() { return false; }
        public bool IsMessageBoxVisible() { return false; }
        public bool IsMovingMode() { return false; }
        public bool RegisterViewFactory(Object viewFactory) { return false; }
        public bool UnregisterViewFactory(Object viewFactory) { return false; }
        public IDisposable NewBulkOperation() { return null; }
        public void Show(VisibleType type) { }
        public void Hide(VisibleType type) { }
        public int WindowID() { return -1; }
        public void RegisterEvent(OnBPIListener listener) { }
        public void UnregisterEvent(OnBPIListener listener) { }
        public Object AddItem(Object parent, Entity entity) { return null; }
        public Object InsertItem(Object parent, Object previous, Entity entity) { return null; }
        public bool UpdateItem(Object curr, Entity entity) { return false; }
        public bool RemoveItem(Object curr) { return false; }
        public bool MoveItem(Object parentObj, Object previous, Object curr) { return false; }
        public bool RequestMove(Object obj, bool timeout = false) { return false; }
        public int MainThreadID() { return -1; }
    }
}
