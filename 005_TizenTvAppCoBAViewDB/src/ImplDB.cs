/*
 * Implements BPIBase by passing list edits to the ImplViewDB singleton and sending UI requests
 * (pause, message boxes, toasts) to IPCProxy as named messages. The constructor loads
 * GLibSharp.dll from the package's shared resources. It then starts a thread running a GLib main
 * loop, where IPCProxy and IPCStub are initialized, and hands ImplViewDB creation to
 * FSParallelThread. Finally it records the constructing thread as the main thread and creates the
 * ServiceApp. AddItem, InsertItem, RemoveItem and MoveItem check that they run on that recorded
 * thread, while UpdateItem routes itself there through FSEventManager. Many other members only log
 * and return fixed values.
 */
using System;
using System.Runtime.Loader;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    public class ImplDB : BPIBase
    {
        /// <summary>
        /// Created in the constructor; RegisterApp and RunApplication forward to it.
        /// </summary>
        private ServiceApp serviceApp = null;
        /// <summary>
        /// Set once, in the constructor, to the managed ID of the thread that built this object. It
        /// is not the ID of the GLib loop thread.
        /// </summary>
        public int mainThreadID { get; private set; }

        /*
         * BPI
         */
        public void RegisterEvent(OnBPIListener listener)
        {
            // Listeners live in the BPIStateManager singleton, not in this instance.
            Singleton<BPIStateManager>.GetInstance().RegisterEvent(listener);
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            Singleton<BPIStateManager>.GetInstance().UnregisterEvent(listener);
        }

        /// <summary>
        /// Created lazily on the first GetLibrary call and reused after that.
        /// </summary>
        private LibraryImpl library = null;

        /*************************************************************************
         * Constructor
         *************************************************************************/
        public ImplDB()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: DGB_DB");
            /* Init thread */
            using (new CheckTime("CT:DGB_DB()"))
            {
                try {
                    // If the package path lookup or the load throws, the exception is logged and
                    // construction goes on. The load comes before RunMainLoop, which uses GLib
                    // types, is started.
                    string path = PackageManagerAgent.GetInstance().Path("com.quavilor.tv.coba.viewdb") + "/shared/res/GLibSharp.dll";
                    FSLogger.ErrorC("%s1", path);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
                }
                catch (Exception e) { FSLogger.Exception(e); }


                /* Init Main Loop */
                Thread runMainLoopThread = new Thread(RunMainLoop);
                // Not joined or awaited. IPCProxy and IPCStub are initialized on this thread
                // inside RunMainLoop, not in the constructor.
                runMainLoopThread.Start();

                /* Create ImplViewDB */
                FSParallelThread.Task((object o) =>
                {
                    FSLogger.InfoC("Create ImplViewDB Instance with DB Tables");
                    Singleton<ImplViewDB>.GetInstance();
                    return null;
                }, null, false, 5000);

                /* Save Thread ID */
                mainThreadID = Thread.CurrentThread.ManagedThreadId;
                CommonUtil.SetMainThread(mainThreadID);
                FSLogger.DebugC("MainThread ID: %d1", mainThreadID);

                serviceApp = new ServiceApp();
                // The ServiceApp is handed its own field by reference.
                serviceApp.SetServiceAppHander(ref serviceApp);
            }
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: DGB_DB END");
        }

        public int MainThreadID()
        {
            return mainThreadID;
        }

        public void Create()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Create");
        }

        public void Destroy()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Destroy");
        }

        public void Start()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Start");
            FSLogger.CheckTimeC("%s1", "GUI Start - END");
        }

        public void Stop()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Stop");
        }

        public void Pause()
        {
            
            // Must be called on the main thread; the "Pause" message carries no bundle.
            CommonUtil.CheckMainThread(true);
             
            Singleton<IPCProxy>.GetInstance().Send("Pause", null);
        }

        /// <summary>
        /// Only the thread check runs; both arguments are unused.
        /// </summary>
        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            CommonUtil.CheckMainThread(true);
        }

        /*************************************************************************
         * CRUD
         *************************************************************************/
        public object AddItem(object parent, Entity entity)
        {
            CommonUtil.CheckMainThread(true);

            // CheckTime is disposed when the block exits, including by the return inside it, so
            // the timing covers the ImplViewDB call.
            using (new CheckTime())
            {
                object ret = Singleton<ImplViewDB>.GetInstance().AddItem(parent, entity);
                return ret;
            }
        }

        public object InsertItem(object parent, object previous, Entity entity)
        {
            CommonUtil.CheckMainThread(true);

            using (CheckTime check = new CheckTime("DGB_DB_InsertItem"))
            {
                object ret = Singleton<ImplViewDB>.GetInstance().InsertItem(parent, previous, entity);
                // Records an intermediate timing mark after the ImplViewDB call and before the
                // scope is disposed.
                check.Check("STEP");
                return ret;
    }
        }

        /// <summary>
        /// Off the main thread, the update is handed to FSEventManager with curr and entity packed
        /// into an object array. On the main thread it runs directly. Either way the caller gets
        /// true, whatever ImplViewDB.UpdateItem returns.
        /// </summary>
        public bool UpdateItem(object curr, Entity entity)
        {
            if (!CommonUtil.CheckMainThread(false))
            {
                FSEventManager.Send(UpdateItemMainThread, new FSEventManager.Object(this, new object[] { curr, entity }));
            }
            else
            {
                UpdateItemMainThread(new FSEventManager.Object(this, new object[] { curr, entity }));
            }

            return true;
        }

        /// <summary>
        /// The param must be the two-element array built by UpdateItem, with curr at index 0 and
        /// the Entity at index 1.
        /// </summary>
        private void UpdateItemMainThread(FSEventManager.Object context)
        {
            object curr = ((object[])context.param)[0];
            Entity entity = (Entity)((object[])context.param)[1];

            using (new CheckTime())
            {
                // The result is not passed back to UpdateItem's caller.
                bool ret = Singleton<ImplViewDB>.GetInstance().UpdateItem(curr, entity);
            }
        }

        public bool RemoveItem(object curr)
        {
            CommonUtil.CheckMainThread(true);

            using (CheckTime check = new CheckTime("DGB_DB_RemoveItem"))
            {
                bool ret = Singleton<ImplViewDB>.GetInstance().RemoveItem(curr);
                check.Check("STEP");
                return ret;
            }
        }

        public bool MoveItem(object parent, object previous, object curr)
        {
            CommonUtil.CheckMainThread(true);

            using (CheckTime check = new CheckTime("DGB_DB_MoveItem"))
            {
                bool ret = Singleton<ImplViewDB>.GetInstance().MoveItem(parent, previous, curr);
                check.Check("STEP");
                return ret;
            }
        }

        /// <summary>
        /// Unlike MoveItem, this has no main-thread check; timeout is passed through unchanged.
        /// </summary>
        public bool RequestMove(object obj, bool timeout = false)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RequestMove");
            using (CheckTime check = new CheckTime("DGB_RequestMove"))
            {
                bool ret = Singleton<ImplViewDB>.GetInstance().RequestMove(obj,timeout);
                check.Check("STEP");
                return ret;
            }
        }

        public bool SetFocus(object curr)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: SetFocus");
            using (CheckTime check = new CheckTime("DGB_SetFocus"))
            {
                // Focus is sent through ImplViewDB.SendWithUID under the command name "SetFocus",
                // with the item as its argument.
                bool ret = Singleton<ImplViewDB>.GetInstance().SendWithUID("SetFocus", curr);
                check.Check("STEP");
                return ret;
            }
        }

        /// <summary>
        /// Returns true for every argument.
        /// </summary>
        public bool IsOnScreen(object curr)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: IsOnScreen");
            return true;
        }

        /// <summary>
        /// Returns true for every argument.
        /// </summary>
        public bool IsVisible(object curr)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: IsVisible");
            return true;
        }

        public bool ShowMenu()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: ShowMenu");

            return true;
        }

        /// <summary>
        /// The focused entity comes from the EntityCache singleton, not from ImplViewDB.
        /// </summary>
        public Entity FocusedEntity()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: FocusedEntity");

            return Singleton<EntityCache>.GetInstance().FocusEntity();
        }

        /// <summary>
        /// The handler is not stored.
        /// </summary>
        public void SetGetURLHandler(GetPathHandler handler)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: SetGetURLHandler");
        }

        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: SetCheckShowStatusHandler");
            // Only the thread check runs; the handler is not stored.
            CommonUtil.CheckMainThread(true);
        }

        public void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: SetUseDoneImageHandler");
        }

        public void SetResourceRootDir(string dir)
        {
            /* Ignore this command from application */
            FSLogger.ErrorC("[PERFORMANCE_TEST]: SetResourceRootDir: %s1", dir);
        }

        /// <summary>
        /// Each call runs the full constructor again. That means another assembly load, another
        /// RunMainLoop thread and another ServiceApp.
        /// </summary>
        public static ImplDB Alloc()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Alloc");
            return new ImplDB();
        }

        public void NotifyDownloadDone(string url)
        {
            FSLogger.ErrorC("[PERFORMANCE_TEST]: NotifyDownloadDone %s1", url);
        }

        /// <summary>
        /// Forwards to the ServiceApp made in the constructor.
        /// </summary>
        public void RegisterApp(BPIMain app)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterApp");
            serviceApp.RegisterApp(app);
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterApp END");
        }

        public void RunApplication(string[] args)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RunApplication");
            // The end log line is written only after serviceApp.Run returns.
            serviceApp.Run(args);
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RunApplication End");
        }

        /// <summary>
        /// Returns true on every call.
        /// </summary>
        public bool IsMovingMode()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: IsMovingMode");
            return true;
        }

        /// <summary>
        /// Reports failure on every call; the factory is not kept.
        /// </summary>
        public bool RegisterViewFactory(Object viewFactory)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterViewFactory");
            return false;
        }

        public bool UnregisterViewFactory(Object viewFactory)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: UnregisterViewFactory");
            return false;
        }

        /// <summary>
        /// Returns null. A caller's using statement accepts null and simply skips disposal.
        /// </summary>
        public IDisposable NewBulkOperation()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: NewBulkOperation");
            return null;
        }

        internal void SetUiUpdateEnabled(bool enabled)
        {
            FSLogger.ErrorC("[PERFORMANCE_TEST]: SetUiUpdateEnabled %s1", enabled ? "TRUE" : "FALSE");
        }

        private static void LoadResources()
        {
            /* This function is deprecated */
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: not support this api");
        }

        public void Show(VisibleType type)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: not support this api");
        }

        public void Hide(VisibleType type)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: not support this api");
        }

        public void RegisterWidget(ExternalWidget widget)
        {
           FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterWidget");
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
           FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: UnregisterWidget");
        }

        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.Full, bool keepVisible = false)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: VisibleChange");
        }

        /// <summary>
        /// Returns null, as AppInfo does.
        /// </summary>
        public Tizen.Applications.DirectoryInfo DirInfo()
        {
            return null;
        }

        public Tizen.Applications.ApplicationInfo AppInfo()
        {
            return null;
        }


        /// <summary>
        /// The message box is registered with CallbackManager first, and the returned ID goes out
        /// as MsgBoxId. All values are sent as strings, with enums as their integer values. Image
        /// and icon keys appear only when non-empty. Buttons go out as BUTTON0 up to BUTTON(n-1),
        /// with the count n in MSGBUTTONNUM; two buttons, for example, give MSGBUTTONNUM "2",
        /// BUTTON0 and BUTTON1. Any exception is logged, not rethrown, and the bundle is still
        /// disposed.
        /// </summary>
        public void ShowMessageBox(Tizen.TV.Service.CoBA.BPI.MessageBox msgBox)
        {
            using (var bundle = new Tizen.Applications.Bundle())
            {
                try
                {
                    int messageBoxReqID = Singleton<CallbackManager>.GetInstance().RegisterMsgBox(msgBox);
                    // A null title is sent as an empty string, so MSGTITLE is always present.
                    string title = msgBox.Title() != null ? msgBox.Title() : string.Empty;
                    bundle.AddItem("MSGTITLE", title);
                    bundle.AddItem("MSGCONTENTS", msgBox.Contents());
                    bundle.AddItem("MSGFOCUSINDEX", msgBox.FocusButtonIndex().ToString());
                    if (!string.IsNullOrEmpty(msgBox.Image()))
                        bundle.AddItem("MSGIMG", msgBox.Image());
                    if (!string.IsNullOrEmpty(msgBox.Icon()))
                        bundle.AddItem("MSGICON", msgBox.Icon());
                    bundle.AddItem("MSGDIMTYPE", ((int)msgBox.GetDimType()).ToString());

                    var buttonList = msgBox.ListButtons();
                    bundle.AddItem("MSGBUTTONNUM", buttonList.Count.ToString());
                    for (int i = 0; i < buttonList.Count; i++)
                    {
                        var buttonKey = "BUTTON" + i.ToString();
                        bundle.AddItem(buttonKey, buttonList[i].Text());
                    }

                    bundle.AddItem("MsgBoxId", messageBoxReqID.ToString());
                    bundle.AddItem("MsgBoxType", ((int)msgBox.Type()).ToString());

                    // MsgExtraNum and the MsgExtraContent entries are added only when the list is
                    // non-null and non-empty. A missing MsgExtraNum therefore means there are no
                    // extras.
                    var extraList = msgBox.ExtraContents();
                    if (extraList != null && extraList.Count > 0)
                    {
                        bundle.AddItem("MsgExtraNum", extraList.Count.ToString());
                        for (int i = 0; i < extraList.Count; i++)
                        {
                            var extraId = "MsgExtraContent" + i.ToString();
                            bundle.AddItem(extraId, extraList[i]);
                        }
                    }

                    Singleton<IPCProxy>.GetInstance().Send("ShowMessageBox", bundle);
                }
                catch (Exception e) { FSLogger.Exception(e); }
            }
        }

        /// <summary>
        /// Builds a bundle in the same style as ShowMessageBox and sends "ShowToastPopup". Image
        /// keys are added only when non-empty, enums go out as integers, and the timeout as its
        /// string form.
        /// </summary>
        public void ShowToastPopup(ToastPopup toastPopup)
        {
            using (var bundle = new Tizen.Applications.Bundle())
            {
                try
                {
                    bundle.AddItem("TOASTMSG", toastPopup.Message());
                    if (!string.IsNullOrEmpty(toastPopup.ImageUrl()))
                        bundle.AddItem("TOASTIMG", toastPopup.ImageUrl());
                    if (!string.IsNullOrEmpty(toastPopup.BGImageUrl()))
                        bundle.AddItem("TOASTBGIMG", toastPopup.BGImageUrl());
                    bundle.AddItem("TOASTTYPE", ((int)toastPopup.ToastType()).ToString());
                    bundle.AddItem("TOASTPOS", ((int)toastPopup.ToastPosition()).ToString());
                    bundle.AddItem("TOASTTIME", toastPopup.Timeout().ToString());

                    // Any exception before or during the send is logged, and nothing is sent after
                    // a failure.
                    Singleton<IPCProxy>.GetInstance().Send("ShowToastPopup", bundle);
                }
                catch (Exception e) { FSLogger.Exception(e); }
            }
        }

        /// <summary>
        /// No request is sent.
        /// </summary>
        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {

        }

        /// <summary>
        /// Returns false whether or not a menu is showing; IsMessageBoxVisible does the same.
        /// </summary>
        public bool IsMenuVisible()
        {
            return false;
        }

        public bool IsMessageBoxVisible()
        {
            return false;
        }

        /// <summary>
        /// Reads the static value held by RemoteUtil.
        /// </summary>
        public RemoteType RemoteType()
        {
            return RemoteUtil.remoteType;
        }

        public LibraryBase GetLibrary()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: GetLibrary");
         
            if (library == null)
                library = new LibraryImpl();

            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: GetLibrary END");
            return library;
        }

        /// <summary>
        /// Returns 0 for every instance.
        /// </summary>
        public int WindowID()
        {
            return 0;
        }

        /// <summary>
        /// Makes a new GLib context the thread default before IPC initialization, so that
        /// initialization runs with this context current. loop.Run then blocks until the loop
        /// quits, after which the context is popped.
        /// </summary>
        private void RunMainLoop()
        {
            var mainCon = new GLib.MainContext();
            var loop = new GLib.MainLoop(mainCon);
            mainCon.PushThreadDefault();

            FSLogger.ErrorC("");

            // IPCProxy is initialized once, without checking a result; only IPCStub is retried.
            Singleton<IPCProxy>.GetInstance().Initialize();
            while (!Singleton<IPCStub>.GetInstance().Initialize())
            {
                FSLogger.ErrorC("");
                // There is no retry limit. Each failure waits 500 ms, so for example 10 failures
                // delay the loop by about 5 seconds.
                Thread.Sleep(500);
            }

            loop.Run();
            mainCon.PopThreadDefault();
        }
    }
}
