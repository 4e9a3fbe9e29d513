/*
 * Launches a separate update viewer application whenever a watched vconf key changes, passing the
 * key's string value as the launch reason. The vconf subscription lasts from construction until
 * finalization. The first change that contains installprogress while the TV power state is active
 * also registers an auto restart for another application, once per instance.
 */
using System;
using System.Diagnostics;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

/**
 * @brief This class manage HomeUpdateView application launch control.
 * If updating begin,launch update viwer application.
 */
public class HomeUpdateViewControl {
    static HomeUpdateViewControl instance = null;
    static string HOME_UPDATEVIEW_APPID = "com.quavilor.tv.homeupdateview";
    private bool visible = false;
    /// <summary>
    /// Becomes true after SetAutoRestart succeeds and then stays true, so the auto restart is
    /// registered at most once per instance.
    /// </summary>
    private bool setAutoRestart = false;

    static internal HomeUpdateViewControl GetInstance() {
        if(instance == null) {
            instance = new HomeUpdateViewControl();
        }
        return instance;
    }

    public HomeUpdateViewControl() {
        Vconf.NotifyKeyChanged("memory/was/priority_biu_status", OnVConfCurrentWASDownloadProgress, IntPtr.Zero);
    }

    ~HomeUpdateViewControl() {
        Vconf.IgnoreKeyChanged("memory/was/priority_biu_status", OnVConfCurrentWASDownloadProgress);
    }

    private void OnVConfCurrentWASDownloadProgress(IntPtr node, IntPtr userData) {
        // node points to a native VconfKeyNode. Its strValue is read as an ANSI string and
        // prefixed with Vconf| before use.
        VconfKeyNode vconfNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
        string launchReason = "Vconf|" + System.Runtime.InteropServices.Marshal.PtrToStringAnsi(vconfNode.strValue);

        var powerManager = new FSPowerManager();
        if (setAutoRestart == false &&
            launchReason.Contains("installprogress") &&
            powerManager.PowerState() == FSPowerManager.State.PowerStateActive) {
            try {
                FSLogger.ErrorC("SetAutoRestart");
                var appControl = new AppControl();
                appControl.ApplicationId = "com.quavilor.tv.csfs";
                AppControl.SetAutoRestart(appControl);
                setAutoRestart = true;
            } catch (Exception e) {
                FSLogger.ErrorC("Exception %s1", e?.Message);
            }
        }
        // The update viewer launch is requested on every key change, whether the auto restart step
        // ran, was skipped or failed.
        RequestHomeUpdateView(launchReason);
    }

    public void SetUpdateViewVisible(bool visble){
        this.visible = visble;
    }

    public void RequestHomeUpdateView(String launchReason) {
        try {
            AppControlSendLaunchRequest(HOME_UPDATEVIEW_APPID, launchReason);
        } catch (Exception e) {
            FSLogger.ErrorC(e.StackTrace);
        }
    }

    private void AppControlSendLaunchRequest(String appID, String launchReason) {
        FSLogger.ErrorC("appID: %s1, launchReason: %s2", appID, launchReason);
        // A null or empty app id is logged and then ignored.
        if(String.IsNullOrEmpty(appID)) {
            return;
        }

        // Allows up to five attempts. A rejection or a timeout uses up one attempt and retries,
        // while success or any other exception sets life to 0 and leaves the loop. Example: five
        // rejections log life values 4, 3, 2, 1 and 0, and then the loop gives up.
        int life = 5;
        while(life > 0) {
            life--;
            try {
                FSLogger.DebugC("%d1", life);
                AppControl appControl = new AppControl();
                appControl.ApplicationId = appID;
                appControl.ExtraData.Add("LaunchReason", launchReason);
                AppControl.SendLaunchRequestAsync(appControl, null);

                life = 0;   // request succeed, escap
            }
            catch (LaunchRejectedException) {
                FSLogger.ErrorC("%s1 is rejected", appID);
            }
            catch (TimeoutException e) {
                FSLogger.InfoC("AppControl TimeoutException: %s1", e.Message);
            }
            catch (Exception e) {
                FSLogger.Exception(e);
                life = 0; // some other exception, escape
            }
        }
    }
};
