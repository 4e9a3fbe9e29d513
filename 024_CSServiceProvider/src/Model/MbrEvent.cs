/*
 * Listens for MBR events during MBR setting or provider recommendation setup and applies an on-TV
 * source change to the current settings. Init stores the wizard entry mode and registers
 * HandleMbrEvent only for those two modes. DeInit appends the source ID into the activity ID in
 * every mode and unregisters under the same test, so wizardEntryMode must not change between the
 * two calls. For an on-TV event, HandleMbrEvent either writes an HDMI source into
 * curSettingViewInfo and pushes it out, or clears lineup and source info and pushes that, then
 * runs a backup.
 */
using CSServiceProvider.Common;
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Unicode;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.System.Mbr;

namespace CSServiceProvider.Model
{
    public class MbrEvent
    {
        public static void Init()
        {
            SPLog.Info();
            CCommonUtil.wizardEntryMode = CCommonUtil.GetWizardEntryType();

            if (CCommonUtil.wizardEntryMode == SettingActiveData.MBR_SETTING || CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
            {
                RegisterMbrEvent();
            }
        }

        public static void DeInit()
        {
            try
            {
                SliveProvider.Instance.AppendSourceIDIntoActivityID();

                if (CCommonUtil.wizardEntryMode == SettingActiveData.MBR_SETTING || CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
                {
                    UnRegisterMbrEvent();
                }
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }
        }

        public static void RegisterMbrEvent()
        {
            try
            {
                SPLog.Start();
                // IntPtr.Zero is the user data here, and the same callback and user data are
                // passed when unregistering.
                Mbr.RegisterEventCallback(HandleMbrEvent, IntPtr.Zero, ReceiveType.ReceiveForAll);
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }
        }

        public static void UnRegisterMbrEvent()
        {
            try
            {
                SPLog.Start();
                Mbr.UnregisterEventCallback(HandleMbrEvent, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }
        }

        private static void HandleMbrEvent(IntPtr userData, string eventData)
        {
            if (string.IsNullOrEmpty(eventData))
            {
                SPLog.Err("paramter error.");
                return;
            }

            SPLog.Err("eventData = " + eventData);

            try
            {
                // A payload that is not a JSON object, or whose EventType is missing or not an
                // integer, throws and is only logged.
                JsonObject obj = JsonNode.Parse(eventData)?.AsObject();
                MbrEventMessage eEventType = (MbrEventMessage)Int32.Parse(obj["EventType"].ToString(), CultureInfo.InvariantCulture);

                if (eEventType == MbrEventMessage.MSG_ON_TV_TO_ALL)
                {
                    int onTvValue = Int32.Parse(obj["OnTVValue"]?.ToString(), CultureInfo.InvariantCulture);

                    // Only OnTVValue 1 is acted on; any other value falls through without change,
                    // and a missing OnTVValue makes Int32.Parse throw.
                    if (onTvValue == 1)
                    {
                        string? strSourceType = obj["SourceType"]?.ToString();

                        // Refer to current setting Info
                        SettingViewInfo curSettingViewInfo = CommonData.curSettingViewInfo;
                        SettingViewInfo primarySettingViewInfo = CommonData.primarySettingViewInfo;

                        // SourceType carries the numeric Source value; if it is absent, this parse
                        // throws before any setting is touched.
                        Source eSourceType = (Source)Int32.Parse(strSourceType, CultureInfo.InvariantCulture);

                        if (CCommonUtil.CheciIfHdmiSource(eSourceType))
                        {
                            curSettingViewInfo.eTvSource = eSourceType;
                            SliveProvider.Instance.SetMBRNetworkChannel();
                            SliveProvider.Instance.SetMsoConfig(curSettingViewInfo);
                            CCommonUtil.SetVconfsConfig(curSettingViewInfo, primarySettingViewInfo);
                            MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, curSettingViewInfo);
                        }
                        else
                        {
                            SPLog.Err("not HDMI source,clear providervconf & sliveprovider");
                            SettingViewInfo empty = new SettingViewInfo();
                            // For a non-HDMI source, the zip code is kept while lineup and source
                            // info are overwritten from a new SettingViewInfo; SliveProvider, the
                            // provider, lineup and guide vconf entries and MBR are then updated.
                            curSettingViewInfo.bClrZipCode = false;
                            curSettingViewInfo.SetLineUpInfo(empty);
                            curSettingViewInfo.SetSourceInfo(empty);
                            SliveProvider.Instance.SetMsoConfig(curSettingViewInfo);
                            CCommonUtil.SetProviderVconf(curSettingViewInfo);
                            CCommonUtil.SetLineUpVconf(curSettingViewInfo, primarySettingViewInfo);
                            CCommonUtil.SetGuideActVconf(curSettingViewInfo);
                            MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, curSettingViewInfo);
                        }

                        // The backup runs after either branch, but only for OnTVValue 1.
                        BnrUtil.Instance.Backup();
                    }
                }
                else
                {
                    SPLog.Err("dont need to handle.");
                    return;
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
                return;
            }
        }
    }
}
