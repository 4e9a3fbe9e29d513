/*
 * Decides which provider lineups to offer for the TV source that setup found. GetTvSource must run
 * first: it resets the shared filterData and works out the source type from MBR detection values
 * in vconf or from the wizard entry mode. It records that type and the antenna mode in filterData
 * and on CommonData.curSettingViewInfo, then clears the cached result. GetFilterResult then
 * prefers a saved recommendation list. Otherwise it walks the server lineup response, loading each
 * entry into filterData so FilterServerLineups and FilterDetectLineups can judge it, and keeps the
 * detection-matched entries when any exist.
 */
using CSServiceProvider.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Config;
using Source = Tizen.TV.Broadcast.Hybridcast.Types.Source;

namespace CSServiceProvider.Model
{
    public class Filter
    {
        /// <summary>
        /// get the singleton instance
        /// </summary>
        public static Filter Instance { get; } = new Filter();

        /// <summary>
        /// Result of the last GetFilterResult build. A list with more than two entries is returned
        /// unchanged by the next call, and GetTvSource clears it so the following call rebuilds it.
        /// </summary>
        private List<LineupInfo> filteredLineupList;

        /// <summary>
        /// refer to the original filter data
        /// </summary>
        public readonly FilterPara filterData;

        /// <summary>
        /// do the base intilization
        /// </summary>
        public Filter()
        {
            this.filterData = new FilterPara();
            this.filterData.Reset();
        }

        /// <summary>
        /// filter the lineup list by its source type
        /// </summary>
        /// <returns></returns>
        public bool FilterServerLineups()
        {
            if(null == this.filterData)
            {
                SPLog.Err("filterData == null");
                return false;
            }

            try
            {
                // Judges the entry currently loaded into filterData, whose device GetFilterResult
                // sets, against the source type that GetTvSource set. Each accepted combination
                // returns true; anything else, including an unknown source type, returns false.
                switch (this.filterData.eSourceType)
                {
                    // for STB rules
                    case TvSourceType.eTvSourceStb:
                        if (this.filterData.device == "X")
                        {
                            return true;
                        }

                        return false;

                    // for TvMode:2.0 rules
                    case TvSourceType.eTvSourceAntenna:
                        // Air pairs with device "Y" and cable with "P", and both also need a
                        // non-zero tuner count; satellite accepts "N" or "S". Example: cable mode
                        // with device "Y" matches neither branch and is rejected.
                        if ((AntennaMode.Air == this.filterData.antennaMode && this.filterData.device == "Y") ||
                            (AntennaMode.Cable == this.filterData.antennaMode && this.filterData.device == "P"))
                        {
                            if (0 == system_info.GetInt(SystemInfoKeye.TunerCount))
                            {
                                SPLog.Err("No tuner.");
                                return false;
                            }

                            return true;
                        }
                        else if (AntennaMode.Satellite == this.filterData.antennaMode && (this.filterData.device == "N" || this.filterData.device == "S"))
                        {
                            return true;
                        }
                        
                        return false;

                    // for RVU rules
                    case TvSourceType.eTvSourceRVU:
                        if (this.filterData.device == "R")
                        {
                            return true;
                        }

                        SPLog.Err("error tvsource");
                        return false;

                    default:
                        SPLog.Err("error tvsource");
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as one from the tuner count query, rejects the entry instead
                // of escaping into GetFilterResult's loop.
                SPLog.All(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// filter for the detect lineup list 
        /// </summary>
        /// <returns> false:    do nothing,use the current lineup list  
        ///           true :    use the filter lineup list and refresh the lineup 
        ///                     list 
        ///</returns>
        public bool FilterDetectLineups()
        {
            SPLog.Err("mbrname: " + filterData.mbrname);

            bool ret = false;

            try
            {
                // Matching happens only when GetTvSource took its detection branch, which sets
                // bIsUsingDetectPrd and adds the detected MSO name to detectedLineupList;
                // otherwise every entry counts as unmatched.
                if (filterData.bIsUsingDetectPrd && filterData.detectedLineupList.Count > 0)
                {
                    CompareInfo myComp = CultureInfo.InvariantCulture.CompareInfo;

                    foreach (var strDetecedPrd in filterData.detectedLineupList)
                    {
                        // Looks for each detected name anywhere inside the entry's MBR name,
                        // ignoring case under invariant culture rules. Example: mbrname "Metro
                        // Cable HD" and detected "metro cable" give index 0, a match. The first
                        // match ends the loop.
                        if (-1 != myComp.IndexOf(filterData.mbrname, strDetecedPrd, CompareOptions.IgnoreCase))
                        {
                            SPLog.Err("filiter one provider");
                            ret = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception leaves ret false, so the entry counts as unmatched.
                SPLog.All(ex.ToString());
            }
        
            return ret;
        }

        /// <summary>
        /// refiltler the lineup list on the previous lineup list
        /// </summary>
        /// <returns></returns>
        public List<LineupInfo> GetFilterResult()
        {
            try
            {
                SPLog.Start();

                //use the saved recommendation list first
                List<LineupInfo> vRecommendationList = RecommenderUtil.Instance.GetRecommendationList();
                // A non-empty saved recommendation list wins outright: it becomes the cache and
                // skips the server data and both filters.
                if (vRecommendationList?.Count > 0)
                {
                    filteredLineupList = vRecommendationList;
                    SPLog.Err((String.Format("vRecommendationList.Count= {0}", filteredLineupList.Count)));
                    return filteredLineupList;
                }
                
                //no saved provider list,get provider list form server
                LineupResponse lineupData = ApiRequest.Instance.GetLineupResp();
                // A null response, a null list or an empty list all return null and leave the
                // cache untouched.
                if (lineupData == null || lineupData.lineupList == null || !(lineupData.lineupList.Count > 0))
                {
                    SPLog.Err("no lineuplist.");
                    return null;
                }

                //some zip code,such as 79401 have more than 3 providers
                if (filteredLineupList?.Count > 2)
                {
                    SPLog.Err(String.Format("ListCount = {0}", filteredLineupList.Count));
                    return filteredLineupList;
                }
                
                // save normal providers, save the one which mbr is STB to default
                List<LineupInfo> vLineupList = new List<LineupInfo>();
                List<LineupInfo> vMbrLineupList = new List<LineupInfo>();

                foreach (LineupInfor lineup in lineupData.lineupList)
                {
                    LineupInfo info = new LineupInfo();
                    // The filters read filterData instead of taking parameters, so device and MBR
                    // name must be copied in before FilterServerLineups and FilterDetectLineups
                    // run. After the loop, filterData keeps the last entry's values.
                    filterData.device = lineup.str_device_type ?? string.Empty;
                    filterData.provider = lineup.str_lineup_name ?? string.Empty;
                    filterData.mbrname = lineup.str_mbr_name ?? string.Empty;

                    // Missing text fields become empty strings; deviceName and deviceDisplayName
                    // both come from the lineup name.
                    info.msoID = (null == lineup.str_mso_id) ? string.Empty : lineup.str_mso_id;
                    info.msoName = (null == lineup.str_mso_name) ? string.Empty : lineup.str_mso_name;
                    info.msoMbrName = (null == lineup.str_mbr_name) ? string.Empty : lineup.str_mbr_name;

                    info.lineupID = (null == lineup.lineup_id.ToString()) ? string.Empty : lineup.lineup_id.ToString();
                    info.deviceName = (null == lineup.str_lineup_name) ? string.Empty : lineup.str_lineup_name;
                    info.deviceDisplayName = (null == lineup.str_lineup_name) ? string.Empty : lineup.str_lineup_name;
                    info.deviceType = (null == lineup.str_device_type) ? string.Empty : lineup.str_device_type;

                    SPLog.Err((String.Format("lineupID = {0},deviceDisplayName = {1},deviceType = {2}", info.lineupID, info.deviceDisplayName, info.deviceType)));

                    // filter the lineup list by the lineup type
                    if(!this.FilterServerLineups())
                    {
                        continue;
                    }

                    vLineupList.Add(info);

                    if (!this.FilterDetectLineups())
                    {
                        continue;
                    }

                    vMbrLineupList.Add(info);
                }

                // for TV Connect using detetcted server type
                if (vMbrLineupList.Count > 0)
                {
                    // Example: three entries pass the source rules and one also matches the
                    // detected MSO name, so the result is that single entry; with no match, all
                    // three are kept.
                    filteredLineupList = vMbrLineupList;
                }
                else
                {
                    filteredLineupList = vLineupList;
                }

                SPLog.Err(String.Format("after filter, there're {0} valid provider.", filteredLineupList?.Count));
                // An empty result returns null, but the empty list stays cached.
                if (filteredLineupList?.Count <= 0)
                {
                    SPLog.Err("after filter, no valid provider.");
                    return null;
                }

                // Extra items are appended only to a non-empty result, by reference, so the cached
                // field itself grows.
                CCommonUtil.AppendAdditionalItems(ref filteredLineupList);
            }
            catch (Exception ex)
            {
                // After an exception, the method returns whatever filteredLineupList holds at that
                // moment.
                SPLog.Err(ex.ToString());
            }

            return filteredLineupList;
        }

        /// <summary>
        /// set the tv source by the MBR detection result
        /// </summary>
        /// <returns></returns>
        public bool GetTvSource()
        {
            try
            {
                this.filterData.Reset();

                TvSourceType eTvSourceType = TvSourceType.eTvSourceNone;
                SettingViewInfo temp = new SettingViewInfo();
                
                string strTVSid = CSSPTextResources.TextResources.Resources.TV_SID_CABLE_OR_SATELLITE_BOX;
                string strMsoName = VconfUtil.GetString("db/mbr/pnpmsoname");
                int mbrPnpSource = VconfUtil.GetInt("db/mbr/pnpsource");

                SPLog.Err($"mbrPnpSource: {mbrPnpSource}, strMsoName: {strMsoName}");

                SettingViewInfo info = CommonData.curSettingViewInfo;
                TvMode tvMode = this.GetTvMode();
                // The activity ID is zeroed and the modes from the tuner service are stored before
                // the source is chosen, so they stay set even when the method later returns false.
                info.liveActivityID = 0;
                info.antennaMode = tvMode.antennaMode;
                info.serviceMode = tvMode.serviceMode;
                this.filterData.bIsUsingDetectPrd = false;

                SettingActiveData eWizardEntryType = CCommonUtil.wizardEntryMode;
                TvSourceType detectedSource = this.MapSourceType((Source)mbrPnpSource);

                // get the detected source type and provider
                if (0 == (int)detectedSource && string.Empty != strMsoName && (SettingActiveData.PNP_SETTING == eWizardEntryType
                    || SettingActiveData.HOT_PLUG_SETTING == eWizardEntryType || SettingActiveData.PROVIDER_RECOMMEND_SETUP == eWizardEntryType))
                {
                    SPLog.Err("detection result is sucessful");
                    this.filterData.detectedLineupList.Add(strMsoName);
                    this.filterData.bIsUsingDetectPrd = true;

                    eTvSourceType = detectedSource;
                    info.eTvSourceType = detectedSource;
                    info.eTvSource = (Source)mbrPnpSource;
                }
                else
                {
                    string strSource = string.Empty;

                    // In MBR setting mode the choice is always HDMI. Otherwise an STB detection
                    // gives HDMI and a DTV detection gives TV, pnpsource values 1 to 3 and 7 to 9
                    // end the method with false, and any other value falls back to the wizard's
                    // pnp_source vconf string.
                    if (SettingActiveData.MBR_SETTING == CCommonUtil.wizardEntryMode)
                    {
                        strSource = "HDMI";
                    }
                    else
                    {
                        if (detectedSource == TvSourceType.eTvSourceStb)
                        {
                            strSource = "HDMI";
                        }
                        else if (detectedSource == TvSourceType.eTvSourceAntenna)
                        {
                            strSource = "TV";
                        }
                        else if ((1 <= mbrPnpSource && 3 >= mbrPnpSource)
                            || (7 <= mbrPnpSource && 9 >= mbrPnpSource))
                        {
                            SPLog.Err("dont support this source type: " + mbrPnpSource);
                            return false;
                        }
                        else
                        {
                            strSource = VconfUtil.GetString("db/wizard/pnp_source");
                        }
                    }

                    SPLog.Err("strSource:" + strSource);

                    if ("TV" == strSource)
                    {
                        eTvSourceType = TvSourceType.eTvSourceAntenna;
                        strTVSid = CSSPTextResources.TextResources.Resources.SID_ANTENNA;
                        info.eTvSource = Source.DTV;
                    }
                    else if ("HDMI" == strSource)
                    {
                        eTvSourceType = TvSourceType.eTvSourceStb;
                        strTVSid = CSSPTextResources.TextResources.Resources.TV_SID_CABLE_OR_SATELLITE_BOX;

                        // HDMI keeps the detected input only when detection saw an STB input; in
                        // MBR setting mode the source becomes Source.End, and in any other case
                        // the method fails.
                        if (TvSourceType.eTvSourceStb == detectedSource)
                        {
                            info.eTvSource = (Source)mbrPnpSource;
                        }
                        else if (SettingActiveData.MBR_SETTING == CCommonUtil.wizardEntryMode)
                        {
                            info.eTvSource = Source.End;
                        }
                        else
                        {
                            SPLog.Err("source infor mismatch.");
                            // Both mismatch failures pass a freshly constructed SettingViewInfo to
                            // SetSourceInfo before returning false; the earlier pnpsource
                            // rejection does not.
                            info.SetSourceInfo(temp);
                            return false;
                        }
                    }
                    else if ("RVU" == strSource)
                    {
                        eTvSourceType = TvSourceType.eTvSourceRVU;
                        strTVSid = CSSPTextResources.TextResources.Resources.TV_SID_RVU;
                        info.eTvSource = Source.End;
                    }
                    else
                    {
                        SPLog.Err("dont support this source type, skip the page(strSourceTmp:" + strSource + ")");

                        info.SetSourceInfo(temp);
                        return false;
                    }
                }

                info.eTvSourceType = eTvSourceType;
                // strTvSource is derived from the final source and source type, so it must follow
                // the assignments above.
                info.strTvSource = CCommonUtil.GetSourceStr(info.eTvSource, info.eTvSourceType);

                // FilterServerLineups reads these two values, so GetFilterResult must run after a
                // successful GetTvSource.
                this.filterData.eSourceType = eTvSourceType;
                this.filterData.antennaMode = tvMode.antennaMode;

                // Clearing the cache makes the next GetFilterResult rebuild from the server
                // response unless a recommendation list exists.
                filteredLineupList?.Clear();

                return true;
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
                return false;
            }
        }
        
        /// <summary>
        /// map the lineup source type to the corresponding team source type
        /// </summary>
        /// <param name="sourcetype"></param>
        /// <returns></returns>
        public TvSourceType MapSourceType(Source sourcetype)
        {
            // Any input outside the listed cases stays eTvSourceNoTV. Example: HDMI3 gives
            // eTvSourceStb and DTV gives eTvSourceAntenna.
            TvSourceType ret = TvSourceType.eTvSourceNoTV;
            switch (sourcetype)
            {
                case Source.Component1:
                case Source.Component2:
                case Source.HDMI1:
                case Source.HDMI2:
                case Source.HDMI3:
                case Source.HDMI4:
                case Source.DVI:
                case Source.DVI2:
                    ret = TvSourceType.eTvSourceStb;
                    break;
                case Source.DTV:
                    ret = TvSourceType.eTvSourceAntenna;
                    break;
                default:
                    break;
            }

            SPLog.Err($"esource:{ret}");

            return ret;
        }

        /// <summary>
        /// get tv mode
        /// </summary>
        /// <returns></returns>
        public TvMode GetTvMode()
        {
            SPLog.Err("");

            TvMode tvMode = new TvMode();

            try
            {
                // A Live-profile service navigation is opened just for this query and disposed by
                // using. If creation or the query throws, the error is logged and the TvMode is
                // returned as it stands.
                using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Live))
                {
                    serviceNavigation.GetTvMode(tvMode);
                }

                SPLog.Err($"tvMode is: [antenna = {tvMode.antennaMode}, service = {tvMode.serviceMode}]");
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }

            return tvMode;
        }

    }
}
