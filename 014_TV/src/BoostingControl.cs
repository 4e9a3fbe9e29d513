/*
 * Asks the platform boost service to raise this process's scheduling priority. A boost can last a
 * set time, tied to an app launch, a key press or a generic event, or it can last until it is
 * stopped. Callers use the lazily created shared instance, and one Boost client is made on first
 * use and reused by every request. The timed requests can be skipped when the touch_boost file
 * exists or when the UI is not shown. Every request catches and logs its own exceptions, so
 * callers never learn whether a boost failed.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Boost;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Edenview.NUI;
using System.Diagnostics;

public class BoostingControl
{
    private readonly string TouchBoostFilePath = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.touch-interactive-service/shared/trusted/touch_boost";
    private Boost boost = null;
    /// <summary>
    /// Caches the result of the file check. It stays null until ExistTouchBoost is first read and
    /// is then fixed for the life of the instance, so a touch_boost file created or removed later
    /// is not noticed.
    /// </summary>
    private bool? existTouchBoost = null;
    private bool ExistTouchBoost {
        get {
            if (existTouchBoost == null) {
                existTouchBoost = false;
                if(System.IO.File.Exists(TouchBoostFilePath)) {
                    existTouchBoost = true;
                }
            }

            return existTouchBoost.Value;
        }
    }

    /// <summary>
    /// Tracks whether a KEEP request is outstanding, so that start and stop requests alternate.
    /// Repeated starts, or repeated stops, after the first one return early.
    /// </summary>
    private bool isInfiniteBoosted = false;

    static private BoostingControl instance = null;

    /// <summary>
    /// Creates the instance on the first call and returns that same instance on every later call.
    /// </summary>
    static internal BoostingControl GetInstance()
    {
        if (instance == null)
        {
            instance = new BoostingControl();
        }

        return instance;
    }

    /**
     * @brief Request boosting by AppId.
     */
    public void BoostingRequestByAppId(String appId,
                                       bool longTimeBoost = false,
                                       bool isCheckTouchBoost = false)
    {
        try
        {
            // The touch_boost file suppresses the request only when the caller opts in with
            // isCheckTouchBoost.
            if(isCheckTouchBoost && ExistTouchBoost)
            {
                FSLogger.InfoC("Skip by touch_boost exist");
                return;
            }

            // Requests made while not shown are dropped, except during a cold boot. A launch while
            // hidden still boosts if CurrentState.IsColdBoot is true.
            if (!CurrentState.IsColdBoot &&
                !CurrentState.Shown)
            {
                FSLogger.InfoC("Skip boost when bg state");
                return;
            }

            FSLogger.InfoC("BootBoostingRequestByAppId: %s1", appId);
            if(boost == null) {
                boost = new Boost();
            }
            using (var process = Process.GetCurrentProcess())
            {
                int pid = process.Id;
                BoostCsfsInfo boostInfo = new BoostCsfsInfo();
                boostInfo.parent.frameworkType = BoostTypeFramework.Csfs;
                boostInfo.csfsEvent = BoostCsfsEvent.LaunchRequest;
                // Example: a normal launch with longTimeBoost false sets boostingTimeMs to 5000.
                // Setting longTimeBoost to true, or a true ANDROID_TV_FLAG, sets it to 10000
                // instead.
                if (GUIDef.ANDROID_TV_FLAG || longTimeBoost)
                {
                    FSLogger.InfoC("Boost 10 seconds");
                    boostInfo.boostingTimeMs = 10000;
                }
                else
                {
                    boostInfo.boostingTimeMs = 5000;
                }
                boost.BoostRequestByAppId(appId, pid, out boostInfo);
            }
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }

    public void BoostRequestbyPid(uint boostingTime = 0,
                                  bool force = false,
                                  bool isCheckTouchBoost = false)
    {
        try
        {
            if(isCheckTouchBoost && ExistTouchBoost)
            {
                FSLogger.InfoC("Skip by touch_boost exist");
                return;
            }

            // Unlike the app launch path, there is no cold boot exception here. Only force lets a
            // request through while not shown.
            if (!force && !CurrentState.Shown)
            {
                FSLogger.InfoC("Skip boost when bg state");
                return;
            }

            if(boost == null) {
                boost = new Boost();
            }
            using (var process = Process.GetCurrentProcess())
            {
                int pid = process.Id;
                FSLogger.InfoC("Request boosting for Pid(%d1)", pid);
                BoostGenericInfo boostInfo = new BoostGenericInfo();
                boostInfo.parent.frameworkType = BoostTypeFramework.Generic;
                boostInfo.genericEvent = BoostGenericEvent.ANY;
                boostInfo.group = BoostCgorup.Top;
                boostInfo.sched = BoostSchedLevel.Ultra;
                FSLogger.InfoC("Boost %d1 seconds", boostingTime);
                // boostingTime is copied unchanged into boostingTimeMs, and its default is 0.
                boostInfo.boostingTimeMs = boostingTime;
                boost.BoostRequestByPid(pid, out boostInfo);
            }
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }

    public void BoostRequestByKey(uint boostingTime = 0,
                                  bool force = false,
                                  bool isCheckTouchBoost = false)
    {
        try
        {
            if(isCheckTouchBoost && ExistTouchBoost)
            {
                FSLogger.InfoC("Skip by touch_boost exist");
                return;
            }

            if (!force && !CurrentState.Shown)
            {
                FSLogger.InfoC("Skip boost when bg state");
                return;
            }

            if(boost == null)
            {
                boost = new Boost();
            }
            using (Process process = Process.GetCurrentProcess())
            {
                int pid = process.Id;
                FSLogger.InfoC("Request boosting for Pid(%d1)", pid);
                BoostCsfsInfo boostInfo = new BoostCsfsInfo();
                boostInfo.parent.frameworkType = BoostTypeFramework.Csfs;
                // Uses the same gating as BoostRequestbyPid, but the request is tagged as a Csfs
                // key input event instead of a generic Top group request at Ultra level.
                boostInfo.csfsEvent = BoostCsfsEvent.KeyInput;
                FSLogger.InfoC("Boost %d1 seconds", boostingTime);
                boostInfo.boostingTimeMs = boostingTime;
                boost.BoostRequestByPid(pid, out boostInfo);
            }
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }

    public void InfiniteBoostRequestStart()
    {
        try
        {
            if (isInfiniteBoosted == true)
            {
                return;
            }
            // The flag is set before the request is made. If the request throws, the instance
            // still counts as boosted, and further starts return early until
            // InfiniteBoostRequestStop runs.
            isInfiniteBoosted = true;
            if (boost == null)
            {
                boost = new Boost();
            }
            using (var process = Process.GetCurrentProcess())
            {
                int pid = process.Id;
                FSLogger.InfoC("Request infinite boosting START for Pid(%d1)", pid);
                BoostGenericInfo boostInfo = new BoostGenericInfo();
                boostInfo.parent.frameworkType = BoostTypeFramework.Generic;
                // KEEP with a zero duration is undone only by the CLEAR request in
                // InfiniteBoostRequestStop. This path checks neither the touch_boost file nor the
                // shown state.
                boostInfo.genericEvent = BoostGenericEvent.KEEP;
                boostInfo.group = BoostCgorup.Fg;
                boostInfo.sched = BoostSchedLevel.Ultra;
                boostInfo.boostingTimeMs = 0;
                boost.BoostRequestByPid(pid, out boostInfo);
            }
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }

    public void InfiniteBoostRequestStop()
    {
        try
        {
            if (isInfiniteBoosted == false)
            {
                FSLogger.InfoC("Infinite boost has already stop");
                return;
            }
            isInfiniteBoosted = false;
            if (boost == null)
            {
                boost = new Boost();
            }
            using (var process = Process.GetCurrentProcess())
            {
                int pid = process.Id;
                FSLogger.InfoC("Request infinite boosting STOP for Pid(%d1)", pid);
                BoostGenericInfo boostInfo = new BoostGenericInfo();
                boostInfo.parent.frameworkType = BoostTypeFramework.Generic;
                // CLEAR on the same Fg group, with the scheduling level set back to Normal, pairs
                // with the KEEP request from InfiniteBoostRequestStart.
                boostInfo.genericEvent = BoostGenericEvent.CLEAR;
                boostInfo.group = BoostCgorup.Fg;
                boostInfo.sched = BoostSchedLevel.Normal;
                boostInfo.boostingTimeMs = 0;
                boost.BoostRequestByPid(pid, out boostInfo);
            }
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }
};
