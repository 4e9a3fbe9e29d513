using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Adds views to their parents and remembers them, so a view can release everything it built.
    /// </summary>
    class WidgetManager
    {
        private readonly List<View> added = new List<View>();

        public void AddView(View parent, View child)
        {
            if (parent == null || child == null) return;
            parent.Add(child);
            added.Add(child);
        }

        /// <summary>
        /// Children go before the parents they were added to.
        /// </summary>
        public void Clear()
        {
            for (int i = added.Count - 1; i >= 0; i--)
            {
                CommonFunctions.DisposeView(added[i]);
            }
            added.Clear();
        }
    }

    /// <summary>
    /// Base of the answer panels: the response bar under the panel and the exit timer. When the
    /// timer runs out the panel closes at once if the speech has ended, otherwise
    /// ViewManager.SetTTSFinished closes it 5 s after the speech ends.
    /// </summary>
    class BaseView : IView
    {
        public const uint EXIT_TIME = 10000;

        protected ResponseView responseView;
        protected Timer exitTimer;
        protected WidgetManager wm = new WidgetManager();
        protected CommonDefine.ViewResultType result = CommonDefine.ViewResultType.Success;

        /// <summary>
        /// Set when the panel closes because of the user's own choice (a hint or an item), so no
        /// stop-speech request is sent on closing.
        /// </summary>
        protected bool skipEndTTSEvent = false;

        public BaseView()
        {
            exitTimer = new Timer(EXIT_TIME);
            exitTimer.Tick += ExitTimer_Tick;
        }

        private bool ExitTimer_Tick(object source, Timer.TickEventArgs e)
        {
            Logger.Log("ttsFinished: " + ViewManager.Instance.ttsFinished);
            ViewManager.Instance.timeOut = true;
            if (ViewManager.Instance.ttsFinished)
            {
                EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            }
            return false;
        }

        /// <summary>
        /// Restarts the exit countdown.
        /// </summary>
        public void ResetTime()
        {
            if (exitTimer == null)
            {
                return;
            }
            ViewManager.Instance.timeOut = false;
            exitTimer.Stop();
            exitTimer.Interval = EXIT_TIME;
            exitTimer.Start();
        }

        /// <summary>
        /// Shows the reply in the response bar; playTTS asks the voice client to speak it.
        /// </summary>
        protected void SetResponse(string response, bool playTTS)
        {
            responseView?.ShowView(response);
            if (playTTS)
            {
                MessagePortManager.Instance.SendStarTTSCmd(response);
            }
        }

        /// <summary>
        /// Given to the response bar: a hint click stops the speech and keeps it from being
        /// stopped again when the panel closes.
        /// </summary>
        public void StopSendEndTTSEvent()
        {
            Logger.Log("");
            skipEndTTSEvent = true;
            MessagePortManager.Instance.SendStopTTSCmd();
        }

        public virtual void ShowView()
        {
            Logger.Log("");
            responseView?.Show();
            ResetTime();
        }

        public virtual void HideView()
        {
            Logger.Log("");
            exitTimer.Stop();
            responseView?.HideView();
            if (!skipEndTTSEvent && !ViewManager.Instance.ttsFinished)
            {
                MessagePortManager.Instance.SendStopTTSCmd();
            }
        }

        public virtual void UpdateLayout()
        {
            responseView?.UpdateLayout();
        }

        public virtual void Dispose()
        {
            Logger.Log("");
            CommonFunctions.DisposeTimer(exitTimer, ExitTimer_Tick);
            exitTimer = null;
            responseView?.Dispose();
            responseView = null;
            wm.Clear();
        }

        public virtual void Exit()
        {
            Logger.Log("");
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
        }

        public virtual void Resume()
        {
            Logger.Log("");
            ShowView();
        }

        public virtual string GetViewType()
        {
            return "";
        }

        public CommonDefine.ViewResultType Result()
        {
            return result;
        }

        public virtual void UpdateView()
        {
        }

        public virtual void Select()
        {
            Logger.Log("No item to select in " + GetViewType());
        }

        public virtual void OperatePage()
        {
            Logger.Log("No page to operate in " + GetViewType());
        }

        public virtual void ShowIndicator()
        {
        }

        public virtual void HideIndicator()
        {
        }

        public virtual void UpdateVisibleItemNumTag(bool isShowTag = true)
        {
        }

        public virtual bool HandleFarFieldCmd(CommonDefine.FarFieldCmd cmd, string extraParam = "")
        {
            if (cmd == CommonDefine.FarFieldCmd.Exit)
            {
                Exit();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Up from the panel goes to the hints of the response bar.
        /// </summary>
        public virtual void HandleBtnFromResView(string keyPressedName)
        {
            Logger.Log(keyPressedName);
            if (keyPressedName == "Up")
            {
                responseView?.SetFocus();
            }
        }

        /// <summary>
        /// While the far-field voice listens the panel stays; when it stops the countdown starts
        /// again.
        /// </summary>
        public virtual void HandleFarFieldWakeUp(bool isWakeUp)
        {
            Logger.Log("isWakeUp: " + isWakeUp);
            if (exitTimer == null) return;
            if (isWakeUp)
            {
                exitTimer.Stop();
            }
            else
            {
                ResetTime();
            }
        }
    }
}
