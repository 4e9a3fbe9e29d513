/*
 * Decides whether the zip code wizard page is shown, and supplies its input field text, titles and
 * final configuration. CheckToSkip runs an ordered chain of checks. Most checks that decide the
 * result first write a reason string under db/provider_setup/status, then return true to skip or
 * false to show. In the recommendation path, a skip calls SetRemoteContentConfig, which pushes
 * CommonData.curSettingViewInfo to the provider, the cache and vconf. The text helpers read the
 * same shared setting info, configuration response and country state to pick resource strings.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.Application;

using System;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Text.Json;

using CSServiceProvider;
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using CSSPTextResources;
using Tizen.TV.Service.Wizard;

#pragma warning disable CS1591

namespace CSServiceProvider.SrcView
{
    static internal class ZipCodePageUtil
    {
        /// <summary>
        /// Returns true to skip the page and false to show it. The first check that matches
        /// decides, so order matters: the EWBS branch decides before the China, MBR and disclaimer
        /// checks, and each early false return stops the network and recommendation checks below
        /// it. pageDirection is only used to choose which KPI page log is sent when a
        /// recommendation skips the page.
        /// </summary>
        public static bool CheckToSkip(PageMovingDirections pageDirection)
        {
            if (EwbsUtil.CheckIfEWBSCountry())
            {
                // For EWBS countries the result depends only on tuner support, and no later check
                // runs.
                if (false == FmsUtil.CheckIfSupportTuner())
                {
                    SPLog.Err("EWBS Scene,but don't support tuner,skip the page.");
                    VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                    return true;
                }
                else
                {
                    SPLog.Err("EWBS Scene, show the ZipCodePage");
                    VconfUtil.SetString("db/provider_setup/status", "only_support_zipcode");
                    return false;
                }
            }

            if (FmsUtil.IsChinaModel())
            {
                SPLog.Err("China model, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                return true;
            }

            // Both calls must return false to skip, so a model without MBR is still shown when
            // IsBELREZOModel is true.
            if (FmsUtil.CheckIfSupportMBR() == false && FmsUtil.IsBELREZOModel() == false)
            {
                SPLog.Err("don't support MBR, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                return true;
            }
            if (false == VconfUtil.GetDisclaimerAgree())
            {
                SPLog.Err("dont agree with T&C, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "disclaimer_disagree");
                // Declining the terms also clears the provider's vconfs before the skip.
                SliveProvider.Instance.ClearVconfs();
                return true;
            }
            // When the support-setting check fails, an empty db/ontv/support_setting value sends a
            // Configuration request and returns false instead of skipping.
            if (!VconfUtil.CheckSupportSetting())
            {
                string vconf = VconfUtil.GetString("db/ontv/support_setting");

                if (string.IsNullOrEmpty(vconf))
                {
                    SPLog.Err("Vconf is empty,need to check delay.");
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB);
                    return false;
                }
                else
                {
                    string strProSetting = VconfUtil.GetStringField("db/ontv/support_setting", "strProSetting");
                    // The page is kept only when it is the wizard's first page and strProSetting
                    // is anything other than "No", including an empty value. Every other case is
                    // skipped with zipcode_not_support.
                    if (CCommonUtil.WizardFirstShowingPageName == "ZipCodePage" && strProSetting != "No")
                    {
                        SPLog.Err("FirstPage case,need to check delay.");
                        return false;
                    }
                    else
                    {
                        SPLog.Err("support setting vconf is No,skip the page");
                        VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                        return true;
                    }
                }
            }
            // The restart flag is cleared here, so this branch runs once per restart. A missing
            // configuration or sp_config is requested again; otherwise the region list is
            // requested. The page is shown in both cases.
            if (CCommonUtil.isOOBERestarted)
            {
                SPLog.Err("OOBErestart at ZipCodePage.");
                CCommonUtil.isOOBERestarted = false;
                ConfigurationResponse config = ApiRequest.Instance.GetConfigurationResp();
                if (config == null || config?.sp_config == null)
                {
                    SPLog.Err("Configuration is invalid.");
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB);
                }
                else
                {
                    ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null);
                }
                return false;
            }
            // During OOBE without a network the page is skipped. Outside OOBE, the next check
            // still shows it when it is the first page.
            if (CCommonUtil.isDuringOOBE && (false == CCommonUtil.IsNetworkEabled()))
            {
                SPLog.Err("oobe case,network disconnect, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "network_disconnect");
                return true;
            }
            if (CCommonUtil.WizardFirstShowingPageName == "ZipCodePage" && (false == CCommonUtil.IsNetworkEabled()))
            {
                SPLog.Err("ZipCodePage is firstpage,need to check delay.");
                return false;
            }
            // Auto setup mode always shows the page at this point; the recommendation check below
            // is not reached.
            if (BnrUtil.Instance.isAutoSetupMode)
            {
                SPLog.Err("Show ZipCodePage.");
                return false;
            }
            // In recommend-setup entry mode the recommendation list is reset before checking
            // whether the zip code can be filled automatically. On success the page is skipped
            // with user_only_set_zipcode, and the KPI logs and configuration are sent.
            if (CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
            {
                try
                {
                    RecommenderUtil.Instance.ResetRecommendationList();
                    SettingViewInfo SettingInfo = CommonData.curSettingViewInfo;
                    if (RecommenderUtil.Instance.CheckAIRecommendableForZipCode(ref SettingInfo))
                    {
                        SPLog.Err("recommendation case,store & skip directly.");
                        VconfUtil.SetString("db/provider_setup/status", "user_only_set_zipcode");
                        if (pageDirection == PageMovingDirections.Forward)
                        {
                            CSSPKPILog.Instance.SendKpiPG024PageLog(NextStepType.NEXT_STEP_SUCESS, KpiData.Instance);
                        }
                        else
                        {
                            CSSPKPILog.Instance.SendKpiPG024PageLog(NextStepType.NEXT_STEP_BACK, KpiData.Instance);
                        }
                        // The KPI event logs the current zip code with the "auto" source.
                        CSSPKPILog.Instance.SendKpiEvent082Log(CommonData.curSettingViewInfo.strCityZipCode, "auto");
                        // Passing false keeps the current setting values and clears bClrZipCode
                        // before persisting.
                        SetRemoteContentConfig(false);

                        return true;
                    }
                }
                catch (Exception e)
                {
                    // An exception here is only logged; control falls through, and the page is
                    // shown.
                    SPLog.All(e.ToString());
                }
            }
            SPLog.Err("will show zipcode page.");
            return false;
        }

        /// <summary>
        /// A null view leaves the current focus unchanged.
        /// </summary>
        public static void SetFocus(View view)
        {
            SPLog.Err("");
            if (view != null)
            {    
                FocusManager.Instance.SetCurrentFocusView(view);       
            }
        }

        /// <summary>
        /// Always clears the text. The hint is empty, except in quick setting mode, where it tells
        /// the user to press the select button.
        /// </summary>
        public static void SetSampleZipcode(ref CSSPInputFieldS inputField)
        {
            if (inputField != null)
            {
                SPLog.Err($"showingOSDStyle = {inputField.showingOSDStyle}");
                if (inputField.showingOSDStyle != FUNCTIONOSD_STATUS.QUICKSETTING_MODE)
                {
                    SetInputFieldText(ref inputField, string.Empty, string.Empty);
                }
                else
                {
                    SetInputFieldText(ref inputField, string.Empty, CSSPTextResources.TextResources.Resources.TV_SID_PRESS_SELECT_BUTTON);
                }
            }
        }

        /// <summary>
        /// A null argument leaves that property unchanged, and a property is assigned only when the
        /// value differs. For example, SetInputFieldText(ref f, "", null) clears the text and keeps
        /// the hint.
        /// </summary>
        public static void SetInputFieldText(ref CSSPInputFieldS inputField, string text = null, string hintText = null)
        {
            SPLog.Err("text: " + text + ",hintText: " + hintText);
            if (inputField != null)
            {
                if (text != null && inputField.Text != text)
                {
                    inputField.Text = text;
                }
                if (hintText != null && inputField.HintText != hintText)
                {
                    inputField.HintText = hintText;
                }
            }
        }

        /// <summary>
        /// Both out values are copied before the check, so callers receive them even when the
        /// result is false. Returns true only if neither value equals string.Empty.
        /// </summary>
        public static bool GetSourceAndProvider(SettingViewInfo SettingInfo, out string strTvSource, out string strProvider)
        {
            strTvSource = SettingInfo.strTvSource;
            strProvider = SettingInfo.strProviderName;
            SPLog.Err("strTvSource:" + strTvSource + ",strProvider:" + strProvider);
            if (strTvSource == string.Empty || strProvider == string.Empty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Outside auto setup the vconf entered-zipcode flag decides. In auto setup a non-empty
        /// strCityZipCode in the shared setting info decides. Either case yields
        /// CHECK_PRE_CONFIGURE; otherwise the result is CHECK_NONE.
        /// </summary>
        public static CHECK_DATA_SEQUENCE GetCheckSequence()
        {
            CHECK_DATA_SEQUENCE sequence = CHECK_DATA_SEQUENCE.CHECK_NONE;
            if (!BnrUtil.Instance.GetAutoSetupFlag())
            {
                if (VconfUtil.CheckEnteredZipcode())
                {
                    sequence = CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE;
                }
                else
                {
                    sequence = CHECK_DATA_SEQUENCE.CHECK_NONE;
                }
            }
            else
            {
                if (CommonData.curSettingViewInfo.strCityZipCode != string.Empty)
                {
                    sequence = CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE;
                }
                else
                {
                    sequence = CHECK_DATA_SEQUENCE.CHECK_NONE;
                }
            }
            SPLog.Err($"sequence:{sequence}");
            return sequence;
        }

        public static bool ShowNumberDirect()
        {
            bool isShowKey = false;
            bool bVoiceEnable = CSServiceProvider.Common.TtsUtil.Instance.IsTtsOn();
            SPLog.Err($"bVoiceEnable:{bVoiceEnable}");
            CSServiceProvider.Model.DisplayState pvdDisplayState = CSServiceProvider.Model.SettingDataProvider.GetProviderDisPlayState();
            // All four must hold: TTS off, display state ALL_LOC or NO_LOC, a numeric zip code,
            // and not an EWBS country. For example, with TTS on the result is false whatever the
            // other values are.
            if (!bVoiceEnable && (pvdDisplayState == CSServiceProvider.Model.DisplayState.PROVIDER_DISPLAY_ALL_LOC 
                || pvdDisplayState == CSServiceProvider.Model.DisplayState.PROVIDER_DISPLAY_NO_LOC)
                && CSServiceProvider.Model.SettingDataProvider.IsNumZipCode()
                && !CSServiceProvider.Common.EwbsUtil.CheckIfEWBSCountry())
            {
                isShowKey = true;
            }
            else
            {
                isShowKey = false;
            }
            SPLog.Err($"ret:{isShowKey}");
            return isShowKey;
        }

        public static string GetTitleText()
        {
            // EWBS countries get an "enter" title until a zip code has been entered and a
            // "confirm" title after that. All other countries get one fixed title.
            if (CSServiceProvider.Common.EwbsUtil.CheckIfEWBSCountry())
            {
                if (!CSServiceProvider.Common.VconfUtil.CheckEnteredZipcode())
                {
                    return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_ENTER_YOUR_ZIP_CODE;
                }
                else
                {
                    return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CONFIRM_YOUR_ZIP_CODE;
                }
            }
            else
            {
                return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_FYSP;
            }
        }

        /// <summary>
        /// Get the subtitle text.
        /// </summary>
        public static string GetSubTitleText(CSSPInputFieldS inputFieldS, ButtonBasicText basicButton)
        {
            // EWBS countries always get the emergency-alert subtitle, and the support-setting
            // check is not reached.
            if (CSServiceProvider.Common.EwbsUtil.CheckIfEWBSCountry())
            {
                return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_ENTER_ZIP_CODE_EMERENCY_ALERTS_EWBS;
            }
            if (CSServiceProvider.Common.VconfUtil.CheckSupportSetting())
            {
                SettingViewInfo SettingInfo = CommonData.curSettingViewInfo;
                SPLog.Err($"showingOSDStyle = {inputFieldS?.showingOSDStyle}");
                SPLog.Err("strCityZipCode: " + SettingInfo?.strCityZipCode + ",bAllLocSelected : " + SettingInfo?.bAllLocSelected);
                // A null inputFieldS makes the int? comparison false, so the confirmation text
                // needs quick setting mode, a chosen location or zip code, and a button whose text
                // is not SID_LATER.
                if ((int)FUNCTIONOSD_STATUS.QUICKSETTING_MODE == (int?)inputFieldS?.showingOSDStyle &&
                    (SettingInfo?.bAllLocSelected == true || SettingInfo?.strCityZipCode != string.Empty) &&
                    basicButton?.Text != CSSPTextResources.TextResources.Resources.SID_LATER)
                {
                    SPLog.Start("");
                    return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_IS_AREA_ENTR_CORRECT;
                }
                else
                {
                    SPLog.Start("");
                    ConfigurationResponse config = ApiRequest.Instance.GetConfigurationResp();
                    // An sp_type of "list" selects the location wording. Any other value, or a
                    // missing configuration, selects the postcode wording.
                    if (config?.sp_config?.sp_type == "list")
                    {
                        return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_LOCATION_FIND_FASTER;
                    }
                    else
                    {
                        return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_POST_FIND_FASTER;
                    }
                }
            }
            else
            {
                // Returns an empty subtitle when the support-setting check fails.
                return "";
            }
        }

        /// <summary>
        /// With isSkip true the setting info is reset and marked to clear the zip code. With false
        /// the values are kept, and only the clear flag is reset.
        /// </summary>
        public static void SetRemoteContentConfig(bool isSkip)
        {
            SPLog.Err($"isSkip = {isSkip}");
            SettingViewInfo SettingInfo = CommonData.curSettingViewInfo;

            if (isSkip)
            {
                SettingInfo.Reset();
                SettingInfo.bClrZipCode = true;
            }
            else
            {
                SPLog.Err("strCityName is " + SettingInfo.strCityName + ",strCityZipCode is " + SettingInfo.strCityZipCode);
                SettingInfo.bClrZipCode = false;
            }

            // The same setting info is then written, in this order, to the provider's MSO config,
            // the cache, the entered-zipcode vconf and the provider vconf.
            SliveProvider.Instance.SetMsoConfig(SettingInfo);
            CommonData.SetCacheMsoConfig(SettingInfo);

            CCommonUtil.SetEnteredZipCodeVconf(SettingInfo);
            CCommonUtil.SetProviderVconf(SettingInfo);
        }

        public static bool IsSupportLocationCity()
        {
            string strCountryCode = VconfUtil.GetCountryCode();
            SPLog.Err("strCountryCode : " + strCountryCode);

            // Exact, case-sensitive match, so only "PH" and "KR" return true.
            if ("PH" == strCountryCode || "KR" == strCountryCode)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
