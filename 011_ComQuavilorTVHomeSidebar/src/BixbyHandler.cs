/*
 * Turns voice-assistant requests, each naming an item and an action, into home-launch requests
 * through LaunchUtil and reports a result code back to BixbyManager. Init must run before any
 * request arrives: it registers the action ids, one handler per supported item and action pair, a
 * home-tab config listener and a BPI event listener, and it creates the power manager. Open
 * requests that arrive while power is not ON are remembered in bixbyOpenCSFS or bixbyCategoryId
 * and replayed from OnPowerChange. Tab requests look up a tab id in a JSON mapping kept in config.
 * If the media page must first be switched to, that id waits in bixbyTabId until a BPI
 * focus-change event delivers it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

using Tizen.TV.Service.CoBA.BPI;

namespace Com.Quavilor.TV.Home.Sidebar
{
  /// <summary>
  /// Singleton that receives Bixby actions, power changes, config string changes and BPI events.
  /// All of these callbacks share the pending-request fields below.
  /// </summary>
  internal class BixbyHandler : Singleton<BixbyHandler>, IBixbyHandler, FSPowerManager.IListener, IConfigStrListener, OnBPIListener
  {
    /// <summary>
    /// Item names are matched in OnBixbyAction and used as handler keys in Init and Finish.
    /// </summary>
    private const string bixbyItemCSFS = "com.quavilor.tv.csfs";
    private const string bixbyItemContents = "ContentsBrowser";
    private const string bixbyItemSettings = "QuickSettings";
    /// <summary>
    /// Also sent as the entry_point value in OpenQuickSetting when the sidebar is not showing.
    /// </summary>
    private const string bixbyItemQS = "settings";
    private const string bixbyItemSource = "ConnectedDevices";
    private const string bixbyItemRecent = "Recent";
    private const string bixbyItemForYou = "Foryou";
    private const string bixbyItemDiscover = "Discover";
    private const string bixbyItemLive = "Live";
    private const string bixbyItemApps = "Apps";

    /// <summary>
    /// Page id passed to LaunchSwitchPage and compared with ConfigStrCurrentPage. It is also the
    /// value stored as the pending category.
    /// </summary>
    private string mediaId = "d/media.category";
    /// <summary>
    /// Init registers all five ids with SetAction. The open-category and close-category ids are
    /// never paired with an item through RegisterHandler here.
    /// </summary>
    private string bixbyActionIdOpen = "tvLauncher.Open";
    private string bixbyActionIdClose = "tvLauncher.Close";
    private string bixbyActionIdOpenCategory = "tvLauncher.OpenHomeCategory";
    private string bixbyActionIdCloseCategory = "tvLauncher.CloseHomeCategory";
    private string bixbyActionIdOpenTab = "tvLauncher.OpenHomeTab";
    //This value store the category id of contents to open later
    private string bixbyCategoryId = null;
    private bool bixbyOpenCSFS = false;//If bixbyOpenCSFS == true, csfs should be launched when screen turn on.

    /// <summary>
    /// Tab id waiting to be focused. OpenTab sets it, and SetFocusTab sends it and clears it, so
    /// each id is delivered at most once.
    /// </summary>
    private string bixbyTabId = null;

    /// <summary>
    /// Created in Init and null before that. OpenCSFS and OpenContentsBrowser call PowerState on
    /// it.
    /// </summary>
    private FSPowerManager pm = null;

    /// <summary>
    /// Maps tab id (key) to item name (value), parsed from ConfigStrHomeTab. It stays null until
    /// first loaded or after a parse failure, so the next OpenTab tries again.
    /// </summary>
    private Dictionary<string, string> tabMappingTable = null;

    public void OnBixbyAction(BixbyActionRequestEventArgs param)
    {
      // An unknown item or action is only logged at debug level and no result code is sent, so
      // that request is never completed here.
      string item = param.Parameters.GetItem<string>("item");
      string action = param.Parameters.GetItem<string>("action");

      FSLogger.InfoC("item:%s1 action:%s2", item, action);
      switch (item)
      {
        case bixbyItemCSFS:
          switch (action)
          {
            case "open":
              OpenCSFS();
              SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
              break;
            case "close":
              // Close drops any csfs launch deferred until power-on, yet still reports
              // UNSUPPORTED.
              bixbyOpenCSFS = false;
              SendBixbyResultCode(param.ActionHandlerKey, "UNSUPPORTED");
              break;
            default:
              FSLogger.Debug("invalid bixby parameters action:" + action);
              break;
          }
          break;
        // Recent takes the same path as the contents browser; its close is also UNSUPPORTED.
        case bixbyItemRecent:
        case bixbyItemContents:
          switch (action)
          {
            case "open":
              OpenContentsBrowser();
              SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
              break;
            case "close":
              SendBixbyResultCode(param.ActionHandlerKey, "UNSUPPORTED");
              break;
            default:
              FSLogger.Debug("invalid bixby parameters action:" + action);
              break;
          }
          break;
        case bixbyItemSettings:
        case bixbyItemQS:
          switch (action)
          {
            case "open":
              OpenQuickSetting();
              SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
              break;
            case "close":
              // Reports SUCCESS even when HideCSFS found nothing shown and returned early.
              HideCSFS();
              SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
              break;
            default:
              FSLogger.Debug("invalid bixby parameters action:" + action);
              break;
          }
          break;
        case bixbyItemSource:
          switch (action)
          {
            case "open":
              OpenConnectedDevices();
              SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
              break;
            case "close":
              HideCSFS();
              SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
              break;
            default:
              FSLogger.Debug("invalid bixby parameters action:" + action);
              break;
          }
          break;
        case bixbyItemForYou:
        case bixbyItemDiscover:
        case bixbyItemLive:
        case bixbyItemApps:
          // Tab items ignore the action value, and SUCCESS is sent even if OpenTab found no
          // matching tab.
          OpenTab(item);
          SendBixbyResultCode(param.ActionHandlerKey, "SUCCESS");
          break;
        default:
          FSLogger.Debug("invalid bixby parameters item:" + item);
          break;
      }
    }

    /// <summary>
    /// Both states are ignored, so pending requests replay on every power change. Each Open method
    /// checks the power state again itself.
    /// </summary>
    public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
    {
      if (!String.IsNullOrEmpty(bixbyCategoryId))
      {
        // Cleared before OpenContentsBrowser runs, as for csfs below, so a power state that is
        // still not ON stores it again.
        bixbyCategoryId = null;
        OpenContentsBrowser();
      }

      // Both pending requests can replay in one power change, contents browser first.
      if (bixbyOpenCSFS)
      {
        FSLogger.Info("Request to launch csfs");
        bixbyOpenCSFS = false;
        OpenCSFS();
      }
    }

    /// <summary>
    /// Only the home-tab key forces a reparse, so later tab requests do not use a stale mapping.
    /// </summary>
    public void OnChange(StrKey key, string changedValue)
    {
      switch (key)
      {
        case StrKey.ConfigStrHomeTab:
          SetTabMappingTable(true);
          break;
      }
    }

    public void OnBPIEvent(BPIEvent e)
    {
      switch (e)
      {
        // The focus change that follows the page switch started in OpenTab is when the waiting tab
        // id is applied.
        case BPIEvent.BPIEventFocusChanged:
          SetFocusTab();
          break;
      }
    }

    internal void Init()
    {
      FSConfigAdapter.GetInstance().RegisterConfigStrChanged(StrKey.ConfigStrHomeTab, this);
      BPIFactory.GetInstance().RegisterEvent(this);
      // Action ids are declared before any handler is registered against them.
      BixbyManager.GetInstance().SetAction(bixbyActionIdOpen);
      BixbyManager.GetInstance().SetAction(bixbyActionIdClose);
      BixbyManager.GetInstance().SetAction(bixbyActionIdOpenCategory);
      BixbyManager.GetInstance().SetAction(bixbyActionIdCloseCategory);
      BixbyManager.GetInstance().SetAction(bixbyActionIdOpenTab);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemCSFS, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemCSFS, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemContents, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemContents, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemSettings, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemSettings, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemQS, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemQS, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemSource, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemSource, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemRecent, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemRecent, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpenTab, bixbyItemForYou, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpenTab, bixbyItemDiscover, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpenTab, bixbyItemLive, this);
      BixbyManager.GetInstance().RegisterHandler(bixbyActionIdOpenTab, bixbyItemApps, this);
      // The power manager is created last. Any open request that reaches OpenCSFS or
      // OpenContentsBrowser needs it to exist.
      pm = new FSPowerManager();
      pm.SetListener(this);
    }

    /// <summary>
    /// Removes every handler pair and listener that Init added. SetAction registrations are not
    /// undone, and pm itself is kept.
    /// </summary>
    internal void Finish()
    {
      BPIFactory.GetInstance().UnregisterEvent(this);
      FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(StrKey.ConfigStrHomeTab, this);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemCSFS);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemCSFS);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemContents);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemContents);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemSettings);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemSettings);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemQS);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemQS);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemSource);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemSource);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemRecent);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemRecent);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpenTab, bixbyItemForYou);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpenTab, bixbyItemDiscover);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpenTab, bixbyItemLive);
      BixbyManager.GetInstance().UnregisterHandler(bixbyActionIdOpenTab, bixbyItemApps);
      pm.RemoveListener(this);
    }

    private void OpenCSFS()
    {
      using (new CheckTime("OpenCSFS"))
      {
        // When power is not ON, the launch is deferred by setting bixbyOpenCSFS rather than
        // dropped.
        if (pm.PowerState() == FSPowerManager.State.ON)
        {
          if (IsCSFSOnScreen())
          {
            FSLogger.Error("CSFS is aleady shown.");
          }
          else
          {
            // A null bundle launches home with no entry point.
            LaunchUtil.LaunchHome(null);
          }
        }
        else
        {
          FSLogger.Error("current power state is not On.");
          bixbyOpenCSFS = true;
        }
      }
    }

    private void HideCSFS()
    {
      using (new CheckTime("HideCSFS"))
      {
        // The shown state is read from ConfigIntCSFSShow, and BPI is paused only when it is
        // nonzero.
        if (!IsCSFSOnScreen())
        {
          FSLogger.Error("CSFS is NOT shown.");
          return;
        }
        FSLogger.Info("Hide CSFS");
        BPIFactory.GetInstance().Pause();
      }
    }

    private void OpenQuickSetting()
    {
      // Only the value 1 selects "quick_setting". Any other value, 0 included, sends "settings"
      // with __NO_RAISE_WINDOW. A value of 2 would count as shown for IsCSFSOnScreen but still
      // take the else branch here.
      FSConfigAdapter.GetInstance().GetConfigInt(IntKey.ConfigIntCSFSShow, out int entryPoint);
      Dictionary<string, string> bundle = new Dictionary<string, string>();
      if (entryPoint == 1)
      {
        bundle.Add("entry_point", "quick_setting");
      }
      else
      {
        bundle.Add("entry_point", bixbyItemQS);
        bundle.Add("__NO_RAISE_WINDOW", "enable");
      }
      LaunchUtil.LaunchHome(bundle);
    }

    private void OpenConnectedDevices()
    {
      // Same split as OpenQuickSetting: 1 gives "quick_source", and any other value gives
      // "source_key" with __NO_RAISE_WINDOW.
      FSConfigAdapter.GetInstance().GetConfigInt(IntKey.ConfigIntCSFSShow, out int entryPoint);
      Dictionary<string, string> bundle = new Dictionary<string, string>();
      if (entryPoint == 1)
      {
        bundle.Add("entry_point", "quick_source");
      }
      else
      {
        bundle.Add("entry_point", "source_key");
        bundle.Add("__NO_RAISE_WINDOW", "enable");
      }
      LaunchUtil.LaunchHome(bundle);
    }

    private void SendBixbyResultCode(int ActionHandlerKey, string code)
    {
      // Builds a one-field JSON object such as {"result_code":"SUCCESS"} and disposes it after the
      // completion call.
      JsonMapPair bixbyResult = new JsonMapPair();
      bixbyResult.Add("result_code", code);
      BixbyManager.GetInstance().CompleteExecutionRequestHandler(ActionHandlerKey, bixbyResult.ToJsonString());
      bixbyResult.Dispose();
    }

    private void OpenContentsBrowser()
    {
      using (new CheckTime("OpenContentsBrowser"))
      {
        if (pm.PowerState() == FSPowerManager.State.ON)
        {
          // The page is switched to the media page before home is launched with the contentbrowser
          // flag.
          LaunchUtil.LaunchSwitchPage(mediaId, true);
          Dictionary<string, string> bundle = new Dictionary<string, string>();
          bundle.Add("contentbrowser", "1");
          LaunchUtil.LaunchHome(bundle);
        }
        else
        {
          // Stores the fixed mediaId, since the request carries no category. OnPowerChange only
          // tests it for being non-empty.
          bixbyCategoryId = mediaId;
        }
      }
    }

    private void OpenTab(string item)
    {
      // Loads the mapping only if it is not already cached.
      SetTabMappingTable();
      if (tabMappingTable == null)
      {
        FSLogger.ErrorC("%s1, No tab", item);
        return;
      }
      // Reverse lookup. With {"t1":"Apps"} and item "Apps" it yields "t1". With no match,
      // FirstOrDefault returns a default pair whose Key is null, which the check below rejects. If
      // several keys share one value, the first in enumeration order wins.
      bixbyTabId = tabMappingTable.FirstOrDefault(x => x.Value == item).Key;
      FSLogger.ErrorC("%s1", bixbyTabId);
      if (String.IsNullOrWhiteSpace(bixbyTabId))
      {
        FSLogger.ErrorC("%s1 is not supported", item);
        return;
      }
      FSConfigAdapter.GetInstance().GetConfigStr(StrKey.ConfigStrCurrentPage, out string currentPage);
      // Off the media page, the switch is requested and focusing waits for BPIEventFocusChanged.
      // On the media page, focus is set immediately.
      if (!String.Equals(currentPage, mediaId))
      {
        LaunchUtil.LaunchSwitchPage(mediaId, true);
      }
      else
      {
        SetFocusTab();
      }
    }

    private void SetFocusTab()
    {
      // Also returns for focus events when no tab request is pending.
      if (bixbyTabId == null)
      {
        return;
      }
      Dictionary<string, string> bundle = new Dictionary<string, string>();
      FSLogger.ErrorC("%s1", bixbyTabId);
      bundle.Add("setfocusto", bixbyTabId);
      // Cleared before launching, so a second focus event does not resend the same tab.
      bixbyTabId = null;

      LaunchUtil.LaunchHome(bundle);
    }

    private bool IsCSFSOnScreen()
    {
      FSConfigAdapter.GetInstance().GetConfigInt(IntKey.ConfigIntCSFSShow, out int show);
      // Any nonzero value counts as shown.
      return show != 0;
    }

    private void SetTabMappingTable(bool force = false)
    {
      // OnChange passes force=true to reparse even when a table is cached.
      if (tabMappingTable != null && !force)
      {
        return;
      }
      string tabInfo = null;
      try
      {
        FSConfigAdapter.GetInstance().GetConfigStr(StrKey.ConfigStrHomeTab, out tabInfo);
        tabMappingTable = JsonMap.Deserialize<Dictionary<string, string>>(tabInfo, null);
      }
      catch (Exception e)
      {
        FSLogger.ErrorC("%s1, %s2:", tabInfo, e.Message);
        // A failed read or parse leaves the table null, and OpenTab then logs "No tab".
        tabMappingTable = null;
      }
    }
  }
}
