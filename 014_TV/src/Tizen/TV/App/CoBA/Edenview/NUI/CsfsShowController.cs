using System;
using System.IO;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Decides when the home's window shows: on a launch request, at cold boot with auto start,
    /// and on power changes, and reports the first screen as ready.
    /// </summary>
    public class CsfsShowController
    {
        public enum ShowStatus
        {
            Hide,
            Show,
        }

        public event Action<bool, bool> WindowVisible;
        public event Action OnRenderThreadBoostUpCB;

        /// <summary>
        /// Show at start when Smart Hub starts automatically ("db/menu/smart_hub/ontvsetting/auto_start" is 1).
        /// </summary>
        public ShowStatus CheckShowStatus()
        {
            Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out int autoStart);
            return autoStart == 1 ? ShowStatus.Show : ShowStatus.Hide;
        }

        /// <summary>
        /// Every launch request shows the home.
        /// </summary>
        public bool OnAppControlReceived(AppControlEventArgs args)
        {
            return args != null;
        }

        /// <summary>
        /// A power change leaves the window as it is; the home keeps its show state through standby.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            FSLogger.InfoC($"Power {current} <- {previous}, shown={(CurrentState.Shown ? 'T' : 'F')}");
        }

        public void CreateFirstscreenFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    File.Create(path).Dispose();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Tells the DB processes that the first screen is shown.
        /// </summary>
        public void TriggerFirstScreenReadyDone()
        {
            Vconf.SetInt("memory/eden/share_firstscreen_done", 1);
        }

        public void ShowFinished(bool waitDPIReady)
        {
            FSLogger.InfoC($"ShowFinished waitDPIReady={(waitDPIReady ? 'T' : 'F')}");
            if (!waitDPIReady)
            {
                OnRenderThreadBoostUpCB?.Invoke();
            }
        }
    }
}
