/*
 * Turns results of the platform ServiceProvider recommendation calls into LineupInfo entries and
 * setting values for provider and zip-code setup. Each platform call goes through a private
 * wrapper that logs and swallows exceptions, leaving -1, REQUEST_FAILURE, null or false. The
 * provider and zip-code checks read the selected TV source port, query the recommender and fill
 * recommendationList through SetRecommendationData. With no selected port, the zip-code check may
 * only prefill a zip code and set bPrefillCase, which GetRecommendZipCode reads later to find the
 * city name. recommendationList and bPrefillCase live in the single instance, and Init resets
 * both.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

using Tizen.TV.Broadcast.ServiceProvider;

using CSServiceProvider.Common;

namespace CSServiceProvider.Model;

/// <summary>
/// Collection of recommendation util methods. This is a singleton class
/// </summary>
public class RecommenderUtil
{
    /// <summary>
    /// -1 marks "no selected port"; GetSPSelectedPort starts from it, and the comparisons cast the
    /// IntPtr back to int.
    /// </summary>
    private const int invalidPortNumber = -1;

    private static readonly RecommenderUtil instance = new RecommenderUtil();
    /// <summary>
    /// Null until the first SetRecommendationData or after Init; ResetRecommendationList empties it
    /// but does not set it to null.
    /// </summary>
    private List<LineupInfo>? recommendationList;
    /// <summary>
    /// Set true only by the zip-code check when it prefills a recommended zip code. It is cleared
    /// in Init and at the start of CheckAIRecommendableForZipCode.
    /// </summary>
    public bool bPrefillCase;

    /// <summary>
    /// Private constructor
    /// </summary>
    private RecommenderUtil()
    {
        SPLog.Start("");
    }

    /// <summary>
    /// Initialize recommendation state
    /// </summary>
    public void Init()
    {
        SPLog.Info("");
        recommendationList = null;
        bPrefillCase = false;
    }

    /// Get recommendation info and return recommended provider/service/device info.         
    public ServiceProviderCommonDefines.SPACSRecoStatus CheckAIRecommendableForProvider(ref bool bIsSelectedPortSucc)
    {
        IntPtr TvsSource = IntPtr.Zero;
        ServiceProviderCommonDefines.SPACSRecoStatus nRecoStatus = ServiceProviderCommonDefines.SPACSRecoStatus.REQUEST_FAILURE;

        try
        {
            GetSPSelectedPort(out TvsSource);

            bIsSelectedPortSucc = true;
            // When the platform gives no port, the source is read from the "db/mbr/pnpsource" int,
            // and the flag is cleared.
            if (invalidPortNumber == (int)TvsSource)
            {
                TvsSource = new IntPtr(VconfUtil.GetInt("db/mbr/pnpsource"));
                SPLog.Err("Get TVsource from MBR.");
                bIsSelectedPortSucc = false;
            }

            nRecoStatus = GetSPRecoStatus((int)TvsSource);

            // A status other than REQUEST_FAILURE is returned unchanged unless the list cannot be
            // built. A null entered zip code, a null provider list or zero matches turns it into
            // REQUEST_FAILURE. With REQUEST_FAILURE nothing is built, and recommendationList keeps
            // its earlier contents.
            if (nRecoStatus != ServiceProviderCommonDefines.SPACSRecoStatus.REQUEST_FAILURE)
            {
                SPLog.Err("Recommendation is avaliable.");
                var recomMsoInfo = GetServiceProviderList((int)TvsSource);

                var zipcode = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                if (zipcode == null)
                {
                    return ServiceProviderCommonDefines.SPACSRecoStatus.REQUEST_FAILURE;
                }

                // The list is filtered by the entered zip code; an empty entered zip code keeps
                // every entry.
                var count = (recomMsoInfo != null) ? SetRecommendationData(recomMsoInfo, zipcode) : 0;
                if (count == 0)
                {
                    return ServiceProviderCommonDefines.SPACSRecoStatus.REQUEST_FAILURE;
                }
            }
            else
            {
                SPLog.Err("Recommendation is NOT avaliable,just show server data.");
            }

        }
        catch (Exception e)
        {
            SPLog.All(e.ToString());
            nRecoStatus = ServiceProviderCommonDefines.SPACSRecoStatus.REQUEST_FAILURE;
            bIsSelectedPortSucc = false;
        }

        return nRecoStatus;
    }

    /// <summary>
    /// Returns true only when the platform reported a selected port; SettingInfo is updated in
    /// place in both branches.
    /// </summary>
    public bool CheckAIRecommendableForZipCode(ref SettingViewInfo SettingInfo)
    {
        try
        {
            IntPtr TvsSource = IntPtr.Zero;
            GetSPSelectedPort(out TvsSource);

            //init Action Case Flag
            bPrefillCase = false;

            // With a port, the list is built from the first entry's own zip code, and lineups are
            // requested for that zip with no callback. City and zip are then copied into
            // SettingInfo, followed by the cache config, entered zip, provider vconfs and the
            // status "user_only_set_zipcode".
            if (invalidPortNumber != (int)TvsSource)
            {
                SPLog.Err("Recommendation success,return single zipcode & provider.");
                var recomMsoInfo = GetServiceProviderList((int)TvsSource);

                if(recomMsoInfo != null)
                {
                    // Filtering by entry 0's zip code keeps only the entries that share it.
                    SetRecommendationData(recomMsoInfo, recomMsoInfo[0].zip_code);

                    //case1: Get CSST Data Directly with Zipcode
                    SPLog.Err("SendRequest called.");
                    ApiRequest.Instance.SendRequest(ServerApiType.Lineups_Zipcode, null, false, recomMsoInfo[0].zip_code);

                    SettingInfo.strCityName = recomMsoInfo[0].zip_city_name;
                    SettingInfo.strCityZipCode = recomMsoInfo[0].zip_code;
                }
                else
                {
                    // A null provider list still returns true, with the city and zip set to empty.
                    SettingInfo.strCityName = string.Empty;
                    SettingInfo.strCityZipCode = string.Empty;
                }
                SettingInfo.bAllLocSelected = false;
                SettingInfo.bClrZipCode = false;

                SPLog.Err("SetMSOCacheConfig");
                CommonData.SetCacheMsoConfig(SettingInfo);
                CCommonUtil.SetEnteredZipCodeVconf(SettingInfo);
                CCommonUtil.SetProviderVconf(SettingInfo);
                VconfUtil.SetString("db/provider_setup/status", "user_only_set_zipcode");

                return true;
            }
            else
            {
                // Without a port this path always returns false. It prefills the zip code only
                // when the platform reports one, and then sets bPrefillCase so GetRecommendZipCode
                // can fill the city.
                string zipcode = string.Empty;
                bool bRet = IsZipRecommendable(out zipcode);
                if (bRet && !string.IsNullOrEmpty(zipcode))
                {
                    SPLog.Err("Recommendation success,prefill with recomendation zipcode.");
                    SettingInfo.strCityZipCode = zipcode;
                    SettingInfo.strCityName = "";
                    CCommonUtil.SetEnteredZipCodeVconf(SettingInfo);

                    bPrefillCase = true;
                }
                else
                {
                    SPLog.Err("Recommendation failed, act as normal case to get data from server.");
                }
                return false;
            }
        }
        catch (Exception e)
        {
            SPLog.Err(e.ToString());
        }
        return false;
    }

    public void GetRecommendZipCode(ref SettingViewInfo SettingInfo)
    {
        try
        {
            SPLog.Err($"bPrefillCase:{bPrefillCase}");

            // Acts only after a prefill. The entered zip code goes into SettingInfo. For "KR" with
            // an OK region list, a city whose zipcode matches sets the city name to region name,
            // space, city name, so region "A" and city "B" give "A B". The provider vconf is
            // written only on a match.
            if (bPrefillCase)
            {
                bool bRet = false;
                var CountryCode = VconfUtil.GetCountryCodeFromTermsPage();
                var zipcode = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                SettingInfo.strCityZipCode = zipcode;

                //it's only for KR now.
                if (CountryCode == "KR")
                {
                    var pRegionResp = ApiRequest.Instance.GetRegionListResp();
                    // Casting both sides to int? makes a null response or null httpResult compare
                    // unequal, which skips the search.
                    if ((int)HttpStatus.eHttp_OK == (int?)pRegionResp?.httpResult?.httpStatus)
                    {
                        foreach (var region in pRegionResp.regionList)
                        {
                            foreach (var city in region.cityList)
                            {
                                if (zipcode == city.zipcode)
                                {
                                    SPLog.Err("find the recommend zipcode & city.");
                                    SettingInfo.strCityName = region.name;
                                    SettingInfo.strCityName += " ";
                                    SettingInfo.strCityName += city.name;
                                    bRet = true;

                                    CCommonUtil.SetProviderVconf(SettingInfo);
                                    break;
                                }
                            }
                            // The inner break leaves only the city loop; this check stops the
                            // region loop at the first match.
                            if (bRet)
                            {
                                SPLog.Err("find the recommend zipcode & city.");
                                break;
                            }
                        }
                    }
                }

                if (!bRet)
                {
                    SPLog.Err("get recommend zipcode & city failed.");
                }
            }
        }
        catch (Exception e)
        {
            SPLog.Err(e.ToString());
        }
    }

    public void ResetRecommendationList()
    {
        SPLog.Start("");
        // Empties the list in place; a null list stays null.
        recommendationList?.Clear();
    }

    public List<LineupInfo>? GetRecommendationList()
    {
        // Returns the live list reference, so callers see later rebuilds and clears.
        return recommendationList;
    }

    /*
     * Build provider info by Recommender output.
     */
    private int SetRecommendationData(List<ServiceProviderCommonDefines.GeneralMsoInfo> RecomMsoInfo, string strZipcode)
    {
        try
        {
            recommendationList ??= new List<LineupInfo>();
            recommendationList.Clear();
            SPLog.Err("strZipcode:" + strZipcode);

            for (int index = 0; index < RecomMsoInfo.Count; index++)
            {
                var lineupInfo = new LineupInfo();

                lineupInfo.msoID = RecomMsoInfo[index].mso_id.ToString();
                lineupInfo.msoName = RecomMsoInfo[index].mso_name;
                // Fields the recommender does not supply are set to empty strings. lineupID comes
                // from headend_id, and both device names come from headend_name.
                lineupInfo.msoServiceType = "";
                lineupInfo.headendID = "";
                lineupInfo.headendCity = "";
                lineupInfo.msoMbrName = RecomMsoInfo[index].headend_mbr_name;
                lineupInfo.lineupID = RecomMsoInfo[index].headend_id.ToString();
                lineupInfo.deviceName = RecomMsoInfo[index].headend_name;
                lineupInfo.deviceDisplayName = RecomMsoInfo[index].headend_name;
                lineupInfo.deviceType = RecomMsoInfo[index].headend_device_type;

                var jInfo = JsonSerializer.Serialize(lineupInfo);
                SPLog.All(JsonNode.Parse(jInfo)?.ToString());

                //compare the recommend zip-code with entered ZIP-Code, get provider detail info by zipcode.
                if (strZipcode == string.Empty || (strZipcode != string.Empty && strZipcode == RecomMsoInfo[index].zip_code))
                {
                    recommendationList.Add(lineupInfo);
                }
            }
            // Additional items are appended only when at least one entry matched, so a zero count
            // stays zero and callers treat it as failure.
            if (recommendationList.Count > 0)
            {
                CCommonUtil.AppendAdditionalItems(ref recommendationList);
            }

            SPLog.Err($"m_vProviderList.size()= {recommendationList.Count}");
            return recommendationList.Count;
        }
        catch (Exception e)
        {
            SPLog.Err(e.ToString());
        }
        return recommendationList?.Count ?? 0;
    }

    // Public API list.
    private void GetSPSelectedPort(out IntPtr TvsSource)
    {
        // Preset to -1 so a failed or throwing platform call leaves the "no port" value; bRet is
        // only logged.
        TvsSource = (IntPtr)invalidPortNumber;
        try
        {
            SPLog.Start("");
            var bRet = ServiceProvider.GetServiceProviderSelectedPort(ref TvsSource);
            SPLog.Err($"bRet = {bRet},TvsSource = {TvsSource}");
        }
        catch (Exception e)
        {
            SPLog.All(e.ToString());
        }
    }

    private ServiceProviderCommonDefines.SPACSRecoStatus GetSPRecoStatus(int TvsSource)
    {
        // REQUEST_FAILURE stays the result when the platform call throws.
        var status = ServiceProviderCommonDefines.SPACSRecoStatus.REQUEST_FAILURE;
        try
        {
            SPLog.Err($"TvsSource: {TvsSource}");
            status = ServiceProvider.GetServiceProviderRecoStatus(ref TvsSource);
            SPLog.Err($"status: {status}");
        }
        catch (Exception e)
        {
            SPLog.All(e.ToString());
        }
        return status;
    }

    private List<ServiceProviderCommonDefines.GeneralMsoInfo>? GetServiceProviderList(int TvsSource)
    {
        List<ServiceProviderCommonDefines.GeneralMsoInfo>? MsoInfoList;

        try
        {
            SPLog.Err($"TvsSource: {TvsSource}");
            // An exception returns null, which callers handle the same as having no list.
            MsoInfoList = ServiceProvider.GetServiceProviderList(ref TvsSource);
        }
        catch (Exception e)
        {
            SPLog.All(e.ToString());
            return null;
        }

        return MsoInfoList;
    }    

    private bool IsZipRecommendable(out string zipcode)
    {
        bool bRet = false;
        // zipcode stays empty and the result stays false if the platform call throws.
        zipcode = string.Empty;
        try
        {
            SPLog.Err("");
            bRet = ServiceProvider.IsZipRecommendable(ref zipcode);
            SPLog.Err($"zipcode: {zipcode},bRet: {bRet}");
        }
        catch (Exception e)
        {
            SPLog.All(e.ToString());
        }
        return bRet;
    }
    /// <summary>
    /// The instance is created once when the type is first used, and the private constructor
    /// prevents any other instance.
    /// </summary>
    public static RecommenderUtil Instance
    {
        get
        {
            return instance;
        }
    }
}
