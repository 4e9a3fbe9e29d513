/*
 * Watches system settings and vconf keys and answers changes by clearing or requesting server
 * data. Init registers callbacks for country, access token, network status and disclaimer, records
 * the current pnp source, then watches the pnp source and duid keys; DeInit removes the same
 * registrations. Duid and disclaimer changes both end in OnNetworkChanged, which requests the
 * configuration only when the network is enabled and no support setting is stored. preSource and
 * preCountryCode keep the last seen values, so the handlers act on a real change. One shared
 * instance is exposed through Instance.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.System;
using Tizen.TV.System.Information;

using CSServiceProvider.Common;
using Tizen.TV.Broadcast.TVService;

namespace CSServiceProvider.Model;
public class Notify
{
    public void Init()
    {
        SPLog.Info("");

        // A throw from any registration skips every step after it in this block, and the exception
        // is only logged.
        try
        {
            SystemSettings.SetChangedCb(SystemSettingsKey.LocaleCountry, OnCountryCodeChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.ClientAccessToken, OnAtokenChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.NetworkStatus, OnNetworkChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.TvDisclaimer, OnDisClaimerChanged, IntPtr.Zero);

            // Reading the source before the watch is installed makes the first OnPnpSourceChanged
            // compare against the start-up value, not the field default.
            CheckPnpSource();

            Vconf.NotifyKeyChanged("db/wizard/pnp_source", OnPnpSourceChanged, IntPtr.Zero);

            //add Notify OnDuid Changed, for the Freesia API Key.
            Vconf.NotifyKeyChanged("db/comss/duid", OnDuidChanged, IntPtr.Zero);
        }
        catch (Exception e)
        {
            SPLog.Err("error: " + e.Message);
        }
    }

    public void DeInit()
    {
        try
        {
            SPLog.Err("");
            SystemSettings.UnsetChangedCb(SystemSettingsKey.LocaleCountry);
            SystemSettings.UnsetChangedCb(SystemSettingsKey.ClientAccessToken);
            SystemSettings.UnsetChangedCb(SystemSettingsKey.NetworkStatus);
            SystemSettings.UnsetChangedCb(SystemSettingsKey.TvDisclaimer);

            Vconf.IgnoreKeyChanged("db/wizard/pnp_source", OnPnpSourceChanged);
            Vconf.IgnoreKeyChanged("db/comss/duid", OnDuidChanged);
        }
        catch (Exception e)
        {
            SPLog.All(e.ToString());
        }
    }

    private void CheckPnpSource()
    {
        preSource = VconfUtil.GetString("db/wizard/pnp_source");
        // An empty stored value counts as "DISPLAY_ONLY", the same as the field's initial value.
        if (preSource == string.Empty)
        {
            preSource = "DISPLAY_ONLY";
        }
    }
    #region comss uuid OnDuidChanged
    public void OnDuidChanged(IntPtr node, IntPtr userData)
    {
        SPLog.Err("SendRequest called.");

        // The duid node and userData are not inspected; a duid change runs the same configuration
        // check as a network change.
        OnNetworkChanged(SystemSettingsKey.NetworkStatus, userData);
    }
    #endregion

    public void OnPnpSourceChanged(IntPtr node, IntPtr userData)
    {
        try
        {
            var curSrc = VconfUtil.GetString("db/wizard/pnp_source");

            // Clearing runs only on the move into "DISPLAY_ONLY": preSource "X" with curSrc
            // "DISPLAY_ONLY" clears, while a repeated "DISPLAY_ONLY" notification does nothing.
            if (curSrc == "DISPLAY_ONLY")
            {
                if (preSource != curSrc)
                {
                    SPLog.Err("clear freesia data and vconf data, but except zipcode vconf");
                    // A new SettingViewInfo supplies blank lineup and source values for the
                    // current info, and bClrZipCode false keeps the zip code. The result is then
                    // pushed to the provider, to vconf and to the cached config, in that order.
                    SettingViewInfo curInfo = new();
                    SettingViewInfo info = CommonData.curSettingViewInfo;
                    info.SetLineUpInfo(curInfo);
                    info.SetSourceInfo(curInfo);
                    info.bClrZipCode = false;
                    SliveProvider.Instance.SetMsoConfig(info, LiveContentActivity.None);
                    CCommonUtil.SetVconfsConfig(info, CommonData.primarySettingViewInfo);
                    SliveProvider.Instance.UpdateCachMsoConfig();
                }
            }

            // preSource is updated on every notification, whatever the new value is.
            preSource = curSrc;
        }
        catch (Exception e)
        {
            SPLog.All(e.ToString());
        }
    }

    void OnCountryCodeChanged(SystemSettingsKey key, IntPtr userData)
    {
        try
        {
            SPLog.Start("");

            var countryCode = VconfUtil.GetCountryCodeFromTermsPage();

            // A null or empty country stops here and leaves preCountryCode as it was.
            if(string.IsNullOrEmpty(countryCode))
            {
                SPLog.Err("countrycode is empty.");
                return;
            }

            //fix: the Message about 'History has been cleared' was displayed when selecting the same country in the wizard
            if (preCountryCode == countryCode && VconfUtil.CheckSupportSetting())
            {
                SPLog.Err("same country and support zipcode.");
                return;
            }
            // The same country is skipped only when CheckSupportSetting is also true; otherwise it
            // still resets and re-requests.
            preCountryCode = countryCode;

            // Cached configuration and lineup responses and vconfs are cleared, and the status is
            // set to "initialized_value", before the new configuration request goes out with its
            // third argument true.
            ApiRequest.Instance.ResetConfigurationResp();
            ApiRequest.Instance.ResetLineupResp();
            SliveProvider.Instance.ClearVconfs();

            VconfUtil.SetString("db/provider_setup/status", "initialized_value");
            SliveProvider.Instance.ReSetRemoteContentEnv();

            SPLog.Err("SendRequest called.");
            ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB, true);
        }
        catch (Exception e)
        {
            SPLog.All(e.ToString());
        }
    }

    void OnAtokenChanged(SystemSettingsKey key, IntPtr userData)
    {
        SPLog.Start("");

        // Only the region list is requested here, with no callback.
        ApiRequest.Instance.SendRequest(ServerApiType.RegionList);
    }

    void OnNetworkChanged(SystemSettingsKey key, IntPtr userData)
    {
        SPLog.Err("");

        // The request is sent only when the network is enabled and the strProSetting field of the
        // support-setting key is null or empty; otherwise the handler does nothing.
        if (CCommonUtil.IsNetworkEabled())
        {
            var tmpSupportSetting = VconfUtil.GetStringField("db/ontv/support_setting", "strProSetting");

            if (string.IsNullOrEmpty(tmpSupportSetting))
            {
                SPLog.Err("SendRequest called.");
                ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB);
            }
        }
    }

    // if userdefinedOOBE not exist && disclaimer false vconf -> SP send 1st api call after disclaimer aggreed
    void OnDisClaimerChanged(SystemSettingsKey key, IntPtr userData)
    {
        SPLog.Err("");
        // If the disclaimer is not agreed, the change is ignored.
        if (VconfUtil.GetDisclaimerAgree())
        {
            //In addition to onNetworkChanged, after user agreed on disclaimer, check available to send api request.
            OnNetworkChanged(key, userData);
        }
    }

    /// <summary>
    /// preCountryCode starts empty, so the first non-empty country always passes the same-country
    /// check.
    /// </summary>
    private string preCountryCode = string.Empty;
    private string preSource = "DISPLAY_ONLY";

    public static Notify Instance { get; } = new Notify();
}
