/*
 * Shared static helpers for the search app. They cover text substitution for translated strings,
 * conversion of platform locale codes to .NET culture names, fixed app ids, a debug JSON snapshot
 * of the query state, caller tracking, and the gate that reveals the main window once the landing
 * page images are counted. The landing-page helpers share one static counter. CheckMainPageReady
 * raises it on every call and compares it with GetLandingPageImageCount, so
 * ResetLandingPageImageloadedCount must run before a new landing page starts, or the equality
 * check cannot match. callerID is likewise static and shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.RegularExpressions;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    internal static class CommonFunction
    {
        /// <summary>
        /// Replaces every {0} with data0 and every {1} with data1, so "{0} of {1}" with "3" and
        /// "10" gives "3 of 10". If data0 is null the result is the empty string whatever data1 is,
        /// because the {1} step then runs on the initial empty text.
        /// </summary>
        public static string TransferMultiLanguage(string multiText, string? data0, string? data1 = null)
        {
            var transferedText = "";

            if (data0 != null)
            {
                transferedText = multiText.Replace("{0}", data0);
                SearchLogger.Log("data0 = " + transferedText);
            }

            if (data1 != null)
            {
                transferedText = transferedText.Replace("{1}", data1);
                SearchLogger.Log("data1 = " + transferedText);
            }

            return transferedText;
        }

        /// <summary>
        /// Converts a platform menu language to a .NET culture name in three steps: drop everything
        /// from the first dot, map the codes that differ, then turn underscores into hyphens. For
        /// example ko_KR.UTF-8 becomes ko-KR, uz_UZ@cyrillic becomes uz-Cyrl-UZ, and ckb_I becomes
        /// ckb-IQ.
        /// </summary>
        public static string TizenToDotnetLocale(string locale)
        {
            SearchLogger.Log("menu language : " + locale);
            // Tizen Menu language can have .PCID, but should be ignored
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            SearchLogger.Log("locale before change : " + locale);
            switch (locale)
            {
                // az : Tizen and Dotnet language code is different
                case "az_AZ":
                    locale = "az";
                    break;

                // bs : Tizen language code has Cyrillic
                case "bs_BA":
                    locale = "bs";
                    break;

                // ha : Tizen language code is hb_NG
                case "ha_NG":
                    locale = "ha";
                    break;

                // ks : Tizen and Dotnet language code is different
                case "ks_IN":
                    locale = "ks";
                    break;

                // ku : Tizen language code is kmr_TR
                case "ku_TR":
                    locale = "ku";
                    break;

                // pa : Tizen language code is pa_PK and pa_IN
                case "pa_PK":
                case "pa_IN":
                    locale = "pa";
                    break;

                // sr : Tizen language code has Cyrillic
                case "sr_RS":
                    locale = "sr";
                    break;

                // uz : Tizen language code has Cyrillic and Latin in principle and default
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;

                // ckb_I : is not applicable
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;

                // kok_I : is not applicable
                case "kok_I":
                    locale = "kok_IN";
                    break;

                // mai_I : is not applicable
                case "mai_I":
                    locale = "mai_IN";
                    break;

                // mni_I : is not applicable
                case "mni_I":
                    locale = "mni_IN";
                    break;

                // sat_I : is not applicable
                case "sat_I":
                    locale = "sat_IN";
                    break;

                default:
                    break;
            }

            // Runs after the switch, so mapped values such as kok_IN also come out hyphenated. A
            // value with no underscore passes through unchanged.
            locale = locale.Replace('_', '-');
            SearchLogger.Log("locale after change : " + locale);
            return locale;
        }

        /// <summary>
        /// Maps a two-letter country code to a default locale written with an underscore. The match
        /// is case-sensitive: only the nine listed uppercase codes have an entry, and any other
        /// code, including lowercase "kr", returns the empty string.
        /// </summary>
        public static string GetTypicalLanguage(string countryCode)
        {
            string typicalLanguage = "";
            switch (countryCode)
            {
                case "KR": typicalLanguage = "ko_KR"; break;
                case "US": typicalLanguage = "en_US"; break;
                case "GB": typicalLanguage = "en_GB"; break;
                case "DE": typicalLanguage = "de_DE"; break;
                case "IT": typicalLanguage = "it_IT"; break;
                case "ES": typicalLanguage = "es_ES"; break;
                case "FR": typicalLanguage = "fr_FR"; break;
                case "BR": typicalLanguage = "pt_BR"; break;
                case "IN": typicalLanguage = "en_IN"; break;
                default: break;
            }

            SearchLogger.Log("typicalLanguage = " + typicalLanguage);
            return typicalLanguage;
        }

        /// <summary>
        /// Keeps only ASCII letters and digits. Spaces, punctuation and accented or non-Latin
        /// letters are all removed, so "Café 2!" becomes "Caf2".
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            return Regex.Replace(str, "[^a-zA-Z0-9]+", "", RegexOptions.Compiled);
        }

        /// AppName
        public static string GetStoreAppName()
        {
            // Returns a fixed application id string; the three getters that follow work the same
            // way.
            return "com.quavilor.tv.store";
        }

        public static string GetEdenAppName()
        {
            return "com.quavilor.tv.csfs";
        }

        public static string GetVoiceAppName()
        {
            return "org.tizen.voice-app";
        }

        public static string GetSearchAllAppName()
        {
            return "com.quavilor.tv.searchall";
        }

        /// <summary>
        /// Builds a flat key/value snapshot of the query state for debugging and wraps it as a JSON
        /// element, with all seven keys always present. rawData is filled only for a voice query
        /// with non-empty raw data, voiceKeywords is comma-joined, and missing values become empty
        /// strings. The explanatory body text is used only when currentBody is exactly the empty
        /// string.
        /// </summary>
        public static SafeJsonElement GetVIFDebugInfo()
        {
            IDictionary<string, object> dicDataForJson = new Dictionary<string, object>();

            if (StateMachine.SearchQueryState.isVoiceQuery == true && string.IsNullOrEmpty(StateMachine.VIFState.rawData) == false)
            {
                dicDataForJson.Add("rawData", StateMachine.VIFState.rawData);
            }
            else
            {
                dicDataForJson.Add("rawData", "");
            }
            dicDataForJson.Add("isDeepMediaSearchResult", StateMachine.SearchQueryState.isDeepMediaSearchResult);
            dicDataForJson.Add("isVoiceQuery", StateMachine.SearchQueryState.isVoiceQuery);

            if (StateMachine.SearchQueryState.voiceKeywords != null)
            {
                dicDataForJson.Add("voiceKeywords", String.Join(",", StateMachine.SearchQueryState.voiceKeywords));
            }
            else
            {
                dicDataForJson.Add("voiceKeywords", "");
            }
            dicDataForJson.Add("numOfVoiceKeywords", StateMachine.SearchQueryState.numOfVoiceKeywords);

            if (!String.IsNullOrEmpty(StateMachine.SearchQueryState.currentQuery))
            {
                dicDataForJson.Add("queryParams", StateMachine.SearchQueryState.currentQuery);
            } else
            {
                dicDataForJson.Add("queryParams", "");
            }

            if (StateMachine.SearchQueryState.currentBody != "")
            {
                dicDataForJson.Add("body", StateMachine.SearchQueryState.currentBody);
            }
            else
            {
                dicDataForJson.Add("body", "[INFO] It is GET query, so there is no body data.");
            }

            return dicDataForJson.ToSafeJsonElement();
        }

        /// <summary>
        /// Static, so every later GetCallerID returns the last value set. It is the empty string
        /// until SetCallerID first runs.
        /// </summary>
        private static string callerID = "";
        public static void SetCallerID(string caller)
        {
            SearchLogger.Log("CallerID = " + caller);
            callerID = caller;
        }
        public static string GetCallerID()
        {
            return callerID;
        }

        /// <summary>
        /// Counts CheckMainPageReady calls since the last reset.
        /// </summary>
        private static int landingPageImageloadedCount = 0;
        /// <summary>
        /// When true, CheckMainPageReady still counts each call but no longer shows the window
        /// itself.
        /// </summary>
        public static bool CheckMainPageReadyEarlyReturnFlag { get; set; } = false;

        public static void IncreaseLandingPageImageloadedCount()
        {
            landingPageImageloadedCount++;
        }

        public static int GetLandingPageImageloadedCount()
        {
            SearchLogger.Log("landingPageImageloadedCount = " + landingPageImageloadedCount);
            return landingPageImageloadedCount;
        }

        /// <summary>
        /// Computes how many CheckMainPageReady calls should arrive before the window is shown.
        /// With UMD support and at least one recent search, it adds the recent-search count and the
        /// size of recommendation row 0, each capped at FIRST_SHOW_THUMB_COUNT. Without recent
        /// searches it uses rows 0 and 1 the same way, and without UMD support it starts from 0. A
        /// raw total of 9 ends as 5; a raw 3 ends as 0.
        /// </summary>
        public static int GetLandingPageImageCount()
        {
            int expectedCount = 0;
            if (FunctionProvider.Instance.IsSupportUMD() == true)
            {
                if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() > 0)
                {
                    expectedCount = (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() >= CommonDefine.FIRST_SHOW_THUMB_COUNT) ? CommonDefine.FIRST_SHOW_THUMB_COUNT : RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount();
                    expectedCount += (RecommendationRowsCollection.Instance.GetRecommendationDataCount(0) >= CommonDefine.FIRST_SHOW_THUMB_COUNT) ? CommonDefine.FIRST_SHOW_THUMB_COUNT : RecommendationRowsCollection.Instance.GetRecommendationDataCount(0);
                }
                else
                {
                    int row0Count = RecommendationRowsCollection.Instance.GetRecommendationDataCount(0);
                    int row1Count = RecommendationRowsCollection.Instance.GetRecommendationDataCount(1);
                    expectedCount = row0Count >= CommonDefine.FIRST_SHOW_THUMB_COUNT ? CommonDefine.FIRST_SHOW_THUMB_COUNT : row0Count;
                    expectedCount += row1Count >= CommonDefine.FIRST_SHOW_THUMB_COUNT ? CommonDefine.FIRST_SHOW_THUMB_COUNT : row1Count;
                }
            }

            // If expectedCount >= 4, subtract information icon image load count(4)
            if (expectedCount >= 4)
            {
                expectedCount -= 4;
            }
            else
            {
                expectedCount = 0;
            }

            SearchLogger.Log("expectedCount = " + expectedCount);
            return expectedCount;
        }

        /// <summary>
        /// Must run before a new landing page loads so the equality check in CheckMainPageReady can
        /// match again.
        /// </summary>
        public static void ResetLandingPageImageloadedCount()
        {
            SearchLogger.Log("Reset landingPageImageloadedCount = 0");
            landingPageImageloadedCount = 0;
        }

        /// <summary>
        /// Counts this call first, so it is counted even when one of the checks below returns
        /// early.
        /// </summary>
        public static void CheckMainPageReady()
        {
            IncreaseLandingPageImageloadedCount();

            // Sometimes, Buxby replace bixby action type during image load in landing page.
            // In this case, return
            if (StateMachine.EnterPointState.launchFromBixby == true && StateMachine.BixbyActionType.isNeedShowSearchResultView == false)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, don't show root view");
                return;
            }

            // If the conditions for early return of root view are met, proceed with early return of root view.
            if (CheckMainPageReadyEarlyReturnFlag == true)
            {
                return;
            }
            
            // Only the call where both counts are exactly equal can reveal the window; later calls
            // find the loaded count larger and do nothing. An expected count of 0 never matches,
            // because the loaded count is already at least 1 here.
            if (GetLandingPageImageloadedCount() == GetLandingPageImageCount())
            {
                SearchLogger.Log("Window.Instance.IsOpaqueState() = " + Window.Instance.IsOpaqueState());

                // Show root view
                if (Window.Instance.IsOpaqueState() == false && StateMachine.EnterPointState.preloading == false)
                {
                    SearchLogger.Log("call Window.Instance.SetTransparency(false);");
                    Window.Instance.SetTransparency(false);
                    Window.Instance.Show();
                    Window.Instance.Activate();
                }

                SearchLogger.Log("");
            }

            return;
        }

        /// <summary>
        /// Answers with the input manager's FocusEffectEnabled flag alone; no other device state is
        /// checked.
        /// </summary>
        public static bool IsLastInputDeviceRemoteControl()
        {
            SearchLogger.Log("InputDeviceManager.Instance.FocusEffectEnabled = " + InputDeviceManager.Instance.FocusEffectEnabled);
            return InputDeviceManager.Instance.FocusEffectEnabled;
        }
    }
}
