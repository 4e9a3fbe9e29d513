/*
 * Shows a short-lived toast message on its own top-raised layer. It closes when its timer fires,
 * or early after a key release. The constructor picks the window's notification level and builds a
 * transparent full-size background. ShowToastPopup then adds the toast, subscribes to window key
 * events and starts a one-shot timer. The timer tick tears everything down through Dispose. It
 * then lowers the window unless the IoT view or the LLM Q&A is showing. Dispose also clears
 * ViewManager's current-toast reference and re-arms the first-key flag.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using TextResources;
using Tizen.TV.FLUX;
namespace Tizen.TV.Service.CNCapsule
{
    class CommonToastView
    {
        private Layer layer;
        private RootLayout rootLayout;
        private Layout bgView;
        private PopupToast toastPopup;
        private Timer ToastTimer;
        /// <summary>
        /// When true, the next key release is ignored. It is reset to true by Dispose.
        /// </summary>
        private bool FisrtEventFlag = true;

        public CommonToastView()
        {
            Logger.Log();
            // Top notification level when AOV is available, Base otherwise, set before the layer
            // is created.
            if (TVStatusGetter.Instance.IsAOVAvailable() == true)
            {
                Logger.Log("AOV mode");
                Window.Instance.SetNotificationLevel(NotificationLevel.Top);
            }else{
                Window.Instance.SetNotificationLevel(NotificationLevel.Base);
            }

            layer = new Layer();
            layer.RaiseToTop();
            Window.Instance.AddLayer(layer);

            rootLayout = new RootLayout(layer);
            rootLayout.LayoutParam.Align = Aligns.Center;

            bgView = new Layout()
            {
                UnitSize = new UnitSize(rootLayout.UnitSizeWidth, rootLayout.UnitSizeHeight),
                BackgroundColor = Color.Transparent,
            };
            bgView.LayoutParam.Align = Aligns.Center;
            rootLayout.Add(bgView);
            bgView.UpdateLayout();
        }

        /// <summary>
        /// Shows the text currently held by ViewManager, for 3000 ms unless another duration is
        /// given.
        /// </summary>
        public void ShowView(int timer = 3000)
        {
            ShowToastPopup(ViewManager.Instance.StrToastText, timer);
        }

         //气泡提示
        public void ShowToastPopup(string PopupText, int timer = 3000)
        {
            Logger.Log("ShowToastPopup");
            string UIName = "P_PopupToast_01"; //气泡提示一行
            // Texts of 65 characters or more use the two-line template. For example, 64 characters
            // stay one line and 65 switch to two.
            if (PopupText.Length >= 65)
            {
                UIName = "P_PopupToast_02"; //气泡提示2行
            }
            toastPopup = new PopupToast(UIName)
            {
                Name = "PopupToast",
                UnitSize = new UnitSize(100, 10)
            };
            toastPopup.MessageText = PopupText;
            bgView.Add(toastPopup);
            toastPopup.UpdateLayout();
            bgView.UpdateLayout();

            Window.Instance.KeyEvent += Instance_KeyEvent;

            // A timer of 0 starts no timer, so the toast stays until Dispose is called.
            if (0 != timer)
            {
                SetToastPopupTimer(timer);
            }
        }

        private void Instance_KeyEvent(object sender, Window.KeyEventArgs e)
        {
            Logger.Log("Instance_KeyEvent -------------------- state : " + e.Key.State.ToString());
            // Only key releases act. The first release after construction or Dispose is swallowed.
            // Later ones set a running timer's interval to 0 instead of waiting out the full
            // duration.
            if (e.Key.State == Key.StateType.Up)
            {
              if (FisrtEventFlag)
              {
                  FisrtEventFlag = false;
                  return;
              }
              if (ToastTimer != null)
              {
                 ToastTimer.Interval = 0;
              }
            }

        }

        /// <summary>
        /// A timer is created only when none exists. A second show before the first tick keeps the
        /// earlier duration: 3000 then 5000 still fires at 3000.
        /// </summary>
        private void SetToastPopupTimer(int timer)
        {
            if (ToastTimer == null)
            {
                ToastTimer = new Timer((uint)timer); //循环时间设定  
                ToastTimer.Tick += ToastTimer_Tick;

                ToastTimer.Start();
            }
        }

        /// <summary>
        /// Releases the timer itself and nulls the field, so the timer block in Dispose is skipped.
        /// Returning false also ends the timer.
        /// </summary>
        private bool ToastTimer_Tick(object source, Timer.TickEventArgs e)
        {
            if (ToastTimer != null)
            {
                ToastTimer.Stop();
                ToastTimer.Tick -= ToastTimer_Tick;
                ToastTimer.Dispose();
                ToastTimer = null;
            }
            //解决老语音第一次打开TTS气泡，然后点击返回鉴黄没有response问题 start
            Dispose();
            if (!DataManager.Instance.bIsIoTViewExisted && !ViewManager.Instance.IsShowLLMQA){
                ViewManager.Instance.LowerWindow();
            }
            //解决老语音第一次打开TTS气泡，然后点击返回鉴黄没有response问题 end
            return false;
        }

	    public void Dispose()
        {
            Logger.Log("Dispose");
            if (ToastTimer != null)
            {
                ToastTimer.Stop();
                ToastTimer.Tick -= ToastTimer_Tick;
                ToastTimer.Dispose();
                ToastTimer = null;
            }
            // The key handler is unsubscribed only when a toast exists.
            if (toastPopup != null)
            {
                Window.Instance.KeyEvent -= Instance_KeyEvent;
                bgView.Remove(toastPopup);
                rootLayout.Remove(toastPopup);
                toastPopup.Dispose();
                toastPopup = null;
            }
            Window.Instance.Remove(rootLayout);
            ViewManager.Instance.curToastView = null;
            FisrtEventFlag = true;
        }
    }
}
