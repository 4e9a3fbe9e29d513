using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The business plug-ins' widgets, message boxes and toasts on the home. A message box asked
    /// for while the home is hidden waits until the home shows.
    /// </summary>
    public class WidgetManager
    {
        private readonly List<ExternalWidget> widgets = new List<ExternalWidget>();
        private MessageBox delayedMessageBox = null;
        private bool widgetLoaderReady = false;

        public void InitWidgetLoader()
        {
            if (widgetLoaderReady)
            {
                return;
            }
            widgetLoaderReady = true;
            // The business plug-ins' widgets: each "*.Widget.dll" in the home's folder; in it, each public class
            // with a public Load() is taken by its static GetInstance() (the widget's singleton) and loaded.
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.Widget.dll"))
            {
                try
                {
                    foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
                    {
                        MethodInfo load = type.IsAbstract ? null : type.GetMethod("Load", BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
                        MethodInfo instance = type.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, Type.EmptyTypes);
                        if (load == null || instance == null || !type.IsAssignableFrom(instance.ReturnType))
                        {
                            continue;
                        }
                        load.Invoke(instance.Invoke(null, null), null);
                        FSLogger.InfoC($"InitWidgetLoader loaded {type.FullName}");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"InitWidgetLoader {Path.GetFileName(file)}: {e.InnerException?.Message ?? e.Message}");
                }
            }
            FSLogger.InfoC($"InitWidgetLoader widgets={widgets.Count}");
        }

        public void RegisterWidget(ExternalWidget widget)
        {
            if (widget != null && !widgets.Contains(widget))
            {
                widgets.Add(widget);
            }
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            widgets.Remove(widget);
        }

        public void ShowMessageBox(MessageBox msgBox)
        {
            if (!CurrentState.Shown)
            {
                delayedMessageBox = msgBox;
                return;
            }
            FSLogger.InfoC($"MessageBox {msgBox?.Title()}: {msgBox?.Contents()}");
            if (msgBox == null)
            {
                return;
            }
            // The box: its title, its text and a button a line; Return on a button closes the box
            // and runs that button's handler.
            var popup = new View() { Name = "MessageBox" };
            popup.Add(new TextLabel(msgBox.Title() ?? "") { Name = "title" });
            popup.Add(new TextLabel(msgBox.Contents() ?? "") { Name = "contents" });
            View focus = null;
            var buttons = msgBox.ListButtons();
            for (int i = 0; i < buttons.Count; i++)
            {
                var button = buttons[i];
                var view = new TextLabel(button.Text()) { Name = "button" + i, Focusable = true };
                view.KeyEvent += (s, e) =>
                {
                    if (e.Key.State != Key.StateType.Down || e.Key.KeyPressedName != "Return")
                    {
                        return false;
                    }
                    popup.Unparent();
                    button.Handler()?.Invoke();
                    return true;
                };
                popup.Add(view);
                if (i == msgBox.FocusButtonIndex() || focus == null)
                {
                    focus = view;
                }
            }
            Window.Instance.GetDefaultLayer().Add(popup);
            if (focus != null)
            {
                FocusManager.Instance.SetCurrentFocusView(focus);
            }
        }

        /// <summary>
        /// A DB process's message box (its IPC call ShowMessageBox): a button chosen is sent back to
        /// that process's stub as InvokeMsgBoxButtonCB with the box's id and the button's index.
        /// </summary>
        public void ShowMessageBox(string process, Bundle data)
        {
            data.TryGetItem("MSGTITLE", out string title);
            data.TryGetItem("MSGCONTENTS", out string contents);
            data.TryGetItem("MsgBoxId", out string id);
            data.TryGetItem("MSGBUTTONNUM", out string count);
            var msgBox = new MessageBox(title, contents);
            int.TryParse(count, out int buttonCount);
            for (int i = 0; i < buttonCount; i++)
            {
                data.TryGetItem("BUTTON" + i, out string text);
                string index = i.ToString();
                msgBox.AddButton(new MessageBoxButton(text, () =>
                {
                    var proxy = new Proxy(process, "DGB_STUB");
                    proxy.Connected += (s, e) =>
                    {
                        var bundle = new Bundle();
                        bundle.AddItem(CommonKey.KEY_FIRST_PARAM, id);
                        bundle.AddItem(CommonKey.KEY_SECOND_PARAM, index);
                        proxy.SendAsync("InvokeMsgBoxButtonCB", bundle);
                    };
                    proxy.Connect();
                }));
            }
            ShowMessageBox(msgBox);
        }

        public void CheckDelayedMessageBox()
        {
            var msgBox = delayedMessageBox;
            delayedMessageBox = null;
            if (msgBox != null)
            {
                ShowMessageBox(msgBox);
            }
        }

        /// <summary>The toast over the home for its time: its message in the window (and the log).</summary>
        public void ShowToastPopup(ToastPopup toastPopup)
        {
            BPIFactory.GetInstance().ShowToastPopup(toastPopup);
            if (toastPopup == null)
            {
                return;
            }
            var toast = new TextLabel(toastPopup.Message() ?? "") { Name = "Toast" };
            Window.Instance.GetDefaultLayer().Add(toast);
            var timer = new Tizen.NUI.Timer((uint)Math.Max(toastPopup.Timeout(), 1));
            timer.Tick += (s, e) =>
            {
                toast.Unparent();
                return false;
            };
            timer.Start();
        }

        /// <summary>A DB process's toast (its IPC call ShowToastPopup): its message and time.</summary>
        public void ShowToastPopup(string process, Bundle data)
        {
            data.TryGetItem("TOASTMSG", out string message);
            FSLogger.InfoC($"Toast from {process}");
            ShowToastPopup(new ToastPopup(message));
        }

        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            if (FSSystemProperty.IsDebugMode)
            {
                ShowToastPopup(toastPopup);
            }
        }
    }
}
