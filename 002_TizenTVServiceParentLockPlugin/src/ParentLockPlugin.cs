/*
 * Decides whether a broadcast program should be locked by parental controls, using the TV's
 * country code, model year and lock settings read through vconf and CommonFunction. The
 * constructor reads the country and model year once, loads the US/CA restricted-rating lists and
 * builds a per-country list of recognized rating strings. A vconf callback reloads the restricted
 * lists whenever one of the US/CA rating lock keys changes. CheckAdultLock turns one rating string
 * into a numeric value through a per-country Transfer function, then compares it with a fixed 18
 * or with the DVB menu age. CheckAdultLockUsingMultiJsonString handles Canada only, matching
 * several rating systems from one JSON object against the loaded restricted lists.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Globalization;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System;

namespace Tizen.TV.Service.ParentLockPlugin
{
    /// @brief this class is ParentLock Plugin.
    public class ParentLockPlugin : UtilityPlugIn
    {
        /// <summary>
        /// Restricted-rating lists refreshed by InitEnvUSCARestric. The legacy list is filled only
        /// when the country is US, and the other four only when it is CA, so the lists for the
        /// other country stay null. Entries are compared with ratings after RemoveSpecialCharacters
        /// and upper-casing.
        /// </summary>
        private List<string>? LegacyRestrictedRatingsList = null;
        private List<string>? TVRatingRestrictedRatingsList = null;
        private List<string>? MPAARestrictedRatingsList = null;
        private List<string>? CanadianEnglishRestrictedRatingsList = null;
        private List<string>? CanadianFrenchRestrictedRatingsList = null;

        /// <summary>
        /// Two-letter country code read once in the constructor. Every country branch in this class
        /// compares against it, and an unmatched code falls into the default paths.
        /// </summary>
        private string countryCode = "";
        /// <summary>
        /// Model year read once in the constructor. For 2022 and later, the parental lock vconf
        /// must be on before any rating is evaluated.
        /// </summary>
        private int TVModelYear = 0;

        /// <summary>
        /// Recognized rating strings for the current country, built by MakeValidRatingList. In
        /// CheckAdultLock, a rating found here goes through the country's Transfer function, and
        /// anything else is parsed as a plain number. In the CA JSON check, a value must appear
        /// here before its restricted list is consulted.
        /// </summary>
        private List<string>? validRatingList = null;

        /// @brief Constructor of ParentLockPlugin Class
        public ParentLockPlugin() : base()
        {
            PluginLogger.I("SAFCommonPlugin version: 5.24.10290");
            AddListener();
            countryCode = CommonFunction.GetCountryCode();
            TVModelYear = CommonFunction.GetTVModelYear();
            // InitEnvUSCARestric and MakeValidRatingList both branch on countryCode, so they have
            // to run after it is read. Run before that, they would load no restricted lists and
            // would build an empty valid list.
            InitEnvUSCARestric();
            MakeValidRatingList();
        }

        ///@brief add listener while ParentLockPlugin Class
        private void AddListener()
        {
            // Registers OnRatingLockUSCAChange for all ten rating lock keys. A change to any one
            // key reloads every restricted list for the country, not just the list tied to that
            // key.
            PluginLogger.I("");
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing, OnRatingLockUSCAChange);
            Vconf.NotifyKeyChanged(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing, OnRatingLockUSCAChange);
        }

        ///@brief initialize restricted rating list
        ///When US, CA, Rating value are changed, vconfs are changed, so it need to Update
        public void InitEnvUSCARestric()
        {
            // Replaces the lists for the current country with freshly read ones. For a country
            // other than US or CA, nothing is loaded and all five lists keep their current values,
            // which are null after construction. Called from the constructor and from the vconf
            // callback.
            PluginLogger.I("");

            if (countryCode == "US")
            {
                PluginLogger.I("%%InitEnvUSRestirc -> US");
                LegacyRestrictedRatingsList = CommonFunction.GetCurrentUSRestrictedRatingsList();
            }
            else if (countryCode == "CA")
            {
                PluginLogger.I("%%InitEnvUSRestirc -> CA");
                TVRatingRestrictedRatingsList = CommonFunction.GetCurrentRestrictedTVRatingsList();
                MPAARestrictedRatingsList = CommonFunction.GetCurrentRestrictedMPAAList();
                CanadianEnglishRestrictedRatingsList = CommonFunction.GetCurrentCAEnglishRestrictedRatingsList();
                CanadianFrenchRestrictedRatingsList = CommonFunction.GetCurrentCAFrenchRestrictedRatingsList();
            }
        }

        /// <summary>
        /// Builds validRatingList from a fixed table per country. US and CA share one list, and a
        /// country without a table gets an empty list, so validRatingList is never null once this
        /// returns.
        /// </summary>
        private void MakeValidRatingList()
        {
            // The old list is dropped only when this runs again; a new one is then built for the
            // current countryCode.
            if (validRatingList != null)
            {
                validRatingList.Clear();
                validRatingList = null;
            }

            if (countryCode == "US" || countryCode == "CA")
            {
                validRatingList = new List<string>() {
                    "Y", "Y7", "G", "PG", "14", "MA", // from ContentRatings.h
                    "TV-Y", "TV-G", "TV-MA", "TV-PG", "PG-13", "TV-Y7", "R", "TV-14", "NC-17", "C", "C8", // from peginfo.c (constm_USA_TVE_Parental_Lock_Rating_Data[]])
                    "14+", "18+", "8+", "13+", "16+", "STC", "8 ans+", "13 ans+", "16 ans+", "18 ans+", "NR", "X" //from peginfo.c (constm_DVB_Parental_Lock_Rating_Data[]])
                };
            }
            else if (countryCode == "KR")
            {
                validRatingList = new List<string>() {
                    "7+", "12+", "15+", "19+", "ALL"
                    //from peginfo.c (constm_DVB_Parental_Lock_Rating_Data[]])
                };
            }
            else if (countryCode == "DE")
            {
                validRatingList = new List<string>() {
                    "FSK: 12", "FSK: 6", "FSK: 16", "FSK: 18", "FSK: 0"
                    //from peginfo.c (constm_DVB_Parental_Lock_Rating_Data[]])
                };
            }
            else if (countryCode == "FR")
            {
                validRatingList = new List<string>() {
                    "10", "12", "18", "Tous", "16"
                    //from peginfo.c (constm_DVB_Parental_Lock_Rating_Data[]])
                };
            }
            else if (countryCode == "IT")
            {
                validRatingList = new List<string>() {
                    "16", "14", "12", "10", "T", "18"
                    //from peginfo.c (constm_DVB_Parental_Lock_Rating_Data[]])
                };
            }
            else if (countryCode == "GB")
            {
                validRatingList = new List<string>() {
                    "R18", "15", "NR", "12A", "PG", "18", "12", "U"
                    //from peginfo.c (constm_DVB_Parental_Lock_Rating_Data[]])
                };
            }
            else if (countryCode == "ES")
            {
                validRatingList = new List<string>() {
                    "12", "16", "13", "A", "7", "iA", "18"
                    //from peginfo.c (constm_DVB_Parental_Lock_Rating_Data[]])
                };
            }
            else if (countryCode == "IN")
            {
                validRatingList = new List<string>() {
                    "U/A", "U", "A"
                    //from peginfo.c (constm_DVB_Parental_Lock_Rating_Data[]])
                };
            }
            else
            {
                // With an empty list, CheckAdultLock sends only null or empty ratings to
                // TransferRatingValue, which returns -1 for such a country. Every other rating is
                // treated as a plain number.
                validRatingList = new List<string>();
            }

            if (validRatingList != null)
            {
                foreach (var rate in validRatingList)
                {
                    PluginLogger.I(" rate === " + rate);
                }
            }
        }

        /// @brief
        /// this function is  adult rating check function.
        /// @par strRating : program rating
        public bool CheckAdultLock(string strRating = "")
        {
            PluginLogger.I(strRating ?? "");
            int nChannelRatingValue;
            bool bLock;

            // The early returns can only turn the lock off. From 2022, the parental lock must be
            // on for every country; KR then also needs the adult content lock and US the program
            // lock. Before 2022, KR checks the channel lock and US the program lock.
            if (TVModelYear >= 2022)
            {
                if (!VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_SECURITY_PARENTAL_LOCK))
                {
                    PluginLogger.I("Parental Lock is disabled, return false!");
                    PluginLogger.I("TVModelYear >= 2022 & PARENTAL_LOCK: UNLOCK");
                    return false;
                }

                bool isAdultContentLock = VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_SYSTEM_ADULT_CONTENT_LOCK);

                if (Equals(countryCode, "KR") && !isAdultContentLock)
                {
                    PluginLogger.I("Country Code is KR and Adult Content Lock is disabled, return false!");
                    return false;
                }
                if (Equals(countryCode, "US") && !CommonFunction.GetProgramLock())
                {
                    PluginLogger.I("Country Code is US and Program Rating Lock is disabled, return false!");
                    PluginLogger.I("TVModelYear >= 2022 & PROGRAM_LOCK: UNLOCK & PARENTAL_LOCK: LOCK");
                    return false;
                }
            }
            else
            {
                if (Equals(countryCode, "KR") && !CommonFunction.GetCHLock())
                {
                    PluginLogger.I("Country Code is KR and Channel Lock is disabled, return false!");
                    return false;
                }
                if (Equals(countryCode, "US") && !CommonFunction.GetProgramLock())
                {
                    PluginLogger.I("Country Code is US and Program Rating Lock is disabled, return false!");
                    PluginLogger.I("TVModelYear < 2022 & PROGRAM_LOCK: UNLOCK & PARENTAL_LOCK: LOCK");
                    return false;
                }
            }

            // Null or empty ratings and recognized strings go through the country's Transfer
            // function. That function gives an empty rating a default: 18 for US, IN, DE, GB and
            // ES, and -1 for KR, IT, FR and unlisted countries. Other strings are parsed as
            // numbers: with NumberStyles.Any, "21" gives 21 and "abc" gives -1, which never locks.
            if (validRatingList.Contains(strRating) || string.IsNullOrEmpty(strRating))
            {
                nChannelRatingValue = TransferRatingValue(strRating);
            }
            else
            {
                if (int.TryParse(strRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int number))
                {
                    nChannelRatingValue = number;
                }
                else
                {
                    nChannelRatingValue = -1;
                }
            }

            bLock = false;

            // Negative values mean the rating is unknown or not restricted, and they leave the
            // lock off. For KR, "19+" maps to 19 and locks, while "15+" parses to 15, since
            // NumberStyles.Any accepts a trailing sign, and stays unlocked.
            if (nChannelRatingValue > -1)
            {
                // KR and US use a fixed threshold of 18. For US, the Transfer function already
                // encodes the user's choice: it returns 19 for a restricted rating, 18 for an
                // empty one and -1 otherwise.
                if (Equals(countryCode, "KR"))
                {
                    if (nChannelRatingValue >= 18)
                        bLock = true;
                }
                else if (Equals(countryCode, "US"))
                {
                    if (nChannelRatingValue >= 18)
                        bLock = true;
                }
                else
                {
                    // Every other country, including CA when its rating reaches this point,
                    // compares against the age chosen in the DVB menu.
                    int nVconfRating = CommonFunction.GetProgramLockDVB();
                    // The stored DVB value is offset by 3 from the menu age. A stored 9 means menu
                    // age 12, so a content value of 12 or more locks.
                    int nMenuRating = nVconfRating + 3; // Multiple CountryCode + 3 = MenuRating
                    PluginLogger.I("vconfRating = [" + nVconfRating.ToString() + "], menuRating = [" + nMenuRating.ToString() + "], contentRating = [" + nChannelRatingValue.ToString() + "]");

                    // A stored 255 disables this comparison, so the lock stays off whatever the
                    // content value is.
                    if (nVconfRating != 255 //TPK_Only: vconfRating = 255 is 'NOT SET'
                    && nChannelRatingValue >= nMenuRating)
                    {
                        bLock = true;
                    }
                    else
                    {
                        bLock = false;
                    }
                }

            }
            PluginLogger.I("return lock flag = " + bLock.ToString());
            return bLock;
        }

        /// @brief
        /// this function is  adult rating check function.
        /// @par jsonMultiString : program rating (json_multi)
        public bool CheckAdultLockUsingMultiJsonString(string jsonMultiString)
        {
            // Only CA uses this check. For any other country it returns false without parsing.
            if (!Equals(countryCode, "CA"))
            {
                PluginLogger.I("Country != CA, return false");
                return false;
            }
            // Each disabled switch returns false (no lock). Once the locks are on, an absent,
            // unparsable or empty JSON returns true, so missing data locks the program.
            if (TVModelYear >= 2022 && !VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.VCONF_DB_MENU_SECURITY_PARENTAL_LOCK))
            {
                PluginLogger.I("Parental Lock is disabled, return false!");
                PluginLogger.I("TVModelYear >= 2022 & PARENTAL_LOCK: UNLOCK");
                return false;
            }
            if (!CommonFunction.GetProgramLock())
            {
                PluginLogger.I("Program Rating Lock is disabled, return false!");
                return false;
            }
            if (string.IsNullOrWhiteSpace(jsonMultiString))
            {
                PluginLogger.I("JSON Object String is not received, return true!");
                return true;
            }
            PluginLogger.I(jsonMultiString);

            // parsing jsonMultiString
            JsonObject? jsonObject = null;
            try
            {
                // Input that is not a JSON object, such as an array or the literal null, throws
                // here and reaches the catch, which locks.
                jsonObject = JsonObject.Parse(jsonMultiString).AsObject();
                if (jsonObject == null)
                {
                    PluginLogger.E("JSON Parsing Failed, return lock true!");
                    return true;
                }
                else if (jsonObject.Count == 0)
                {
                    PluginLogger.E("JSON has no data, return lock true!");
                    return true;
                }
            }
            catch (Exception ex)
            {
                PluginLogger.E("exception : " + ex.Message);
                PluginLogger.E("JSON Parsing Failed, return lock true!");
                return true;
            }

            // bLock is never set to true below. Each rating system that matches returns true at
            // once, so reaching the end means none matched and the result is false.
            bool bLock = false;
            // TVRating
            string? ratingTV = jsonObject["TVRating"]?.ToString();
            // A missing key gives null, which is not in validRatingList, so that system is
            // skipped. Both tests are needed: the raw value must be a recognized string, and its
            // normalized form must be in that system's restricted list.
            if (validRatingList.Contains(ratingTV) && TVRatingRestrictedRatingsList.Contains(TransferRatingValueForCA(ratingTV)))
            {
                return true; // lock
            }
            // MPAA
            string? ratingMPAA = jsonObject["MPAA"]?.ToString();
            if (validRatingList.Contains(ratingMPAA) && MPAARestrictedRatingsList.Contains(TransferRatingValueForCA(ratingMPAA)))
            {
                return true; // lock
            }
            // TVPLUS (meaning CA)
            string? ratingTVPLUS = jsonObject["TVPLUS_CA"]?.ToString();
            // A TVPLUS_CA value is checked against both the TV rating and the MPAA restricted
            // lists, so it locks if either list restricts it.
            if (validRatingList.Contains(ratingTVPLUS) && TVRatingRestrictedRatingsList.Contains(TransferRatingValueForCA(ratingTVPLUS)))
            {
                return true; // lock : Canadian TV rating as same as the rating for the US TV system
            }
            if (validRatingList.Contains(ratingTVPLUS) && MPAARestrictedRatingsList.Contains(TransferRatingValueForCA(ratingTVPLUS)))
            {
                return true; // lock : Canadian TV rating as same as the rating for the US MPAA system
            }
            // CPR
            string? ratingCPR = jsonObject["CPR"]?.ToString();
            // CPR values use the English-Canadian list and CQC values the French-Canadian list.
            if (validRatingList.Contains(ratingCPR) && CanadianEnglishRestrictedRatingsList.Contains(TransferRatingValueForCA(ratingCPR)))
            {
                return true; // lock
            }
            // CQC
            string? ratingCQC = jsonObject["CQC"]?.ToString();
            if (validRatingList.Contains(ratingCQC) && CanadianFrenchRestrictedRatingsList.Contains(TransferRatingValueForCA(ratingCQC)))
            {
                return true; // lock
            }

            PluginLogger.I("return lock flag = " + bLock.ToString());
            return bLock;
        }

        /// @brief
        /// this function is ParentLock rating transfer rating value function.
        /// @par key : program rating
        public int TransferRatingValue(string strRating = "")
        {
            // Dispatches on countryCode. CA and any country without a case keep -1, and FR shares
            // IT's mapping.
            int nRatingValue = -1;
            
            PluginLogger.I("strRating = " + strRating + "  countryCode = " + countryCode);
           
            switch (countryCode)
            {
                case "US":
                    nRatingValue = TransferRatingValueForUS(strRating);
                    break;

                case "KR":
                    nRatingValue = TransferRatingValueForKR(strRating);
                    break;

                case "IN":
                    nRatingValue = TransferRatingValueForIN(strRating);
                    break;

                case "DE":
                    nRatingValue = TransferRatingValueForDE(strRating);
                    break;

                case "GB":
                    nRatingValue = TransferRatingValueForGB(strRating);
                    break;

                case "ES":
                    nRatingValue = TransferRatingValueForES(strRating);
                    break;

                case "IT":
                    nRatingValue = TransferRatingValueForIT(strRating);
                    break;

                case "FR":
                    nRatingValue = TransferRatingValueForFR(strRating);
                    break;

                default:
                    PluginLogger.I("invalid countrycode = " + countryCode);
                    break;
            }
            PluginLogger.I("ratingValue = " + nRatingValue.ToString());
            return nRatingValue;
        }

        /// @brief
        /// this function is ParentLock CA -> TVRating(e.g. TV-PG), MPAA(e.g. PG13), TelevisionClassificationSytemStatement(e.g. TVPlus_CA(includes TV-Y, TV-G, and TV-MA)), CPR etc.
        /// @par key : program rating
        private string TransferRatingValueForCA(string strRating = "")
        {
            // Removes special characters and upper-cases the value so it matches the form stored
            // in the CA restricted lists. Every CA lookup in CheckAdultLockUsingMultiJsonString
            // goes through this.
            return CommonFunction.RemoveSpecialCharacters(strRating).ToUpperInvariant();
        }

        /// @brief
        /// this function is ParentLock US rating transfer rating value function.
        /// @par key : program rating
        private int TransferRatingValueForUS(string strRating = "")
        {
            // The US result is a code rather than an age: 18 for a missing rating, 19 for a rating
            // whose normalized form is in LegacyRestrictedRatingsList, and -1 otherwise. Both 18
            // and 19 lock in CheckAdultLock. LegacyRestrictedRatingsList is loaded only when the
            // country is US.
            int nRatingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                nRatingValue = 18;
            }
            else if (LegacyRestrictedRatingsList.Contains(CommonFunction.RemoveSpecialCharacters(strRating).ToUpperInvariant()))
            {
                nRatingValue = 19;
            }
            return nRatingValue;
        }

        /// @brief
        /// this function is ParentLock Dvb rating transfer rating value function.
        /// @par key : program rating
        private int TransferRatingValueForKR(string strRating = "")
        {
            // KR: any string containing "19" becomes 19, so "19+" locks. Other strings are parsed
            // as numbers, which leaves -1 for "ALL" or empty input, and -1 never locks.
            int nRatingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                nRatingValue = -1;
            }
            else if (strRating.Contains("19"))
            {
                nRatingValue = 19;
            }
            else
            {
                if (int.TryParse(strRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int number))
                {
                    nRatingValue = number;
                }
            }
            return nRatingValue;
        }

        /// @brief
        /// this function is ParentLock Dvb rating transfer rating value function.
        /// @par key : program rating
        private int TransferRatingValueForIN(string strRating = "")
        {
            // IN: the fixed ratings map to ages (U to 3, U/A to 12, A to 18). Empty or unparsable
            // input gives 18, so an unknown IN rating locks unless the menu age is above 18 or the
            // stored DVB value is 255.
            int nRatingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                nRatingValue = 18;
            }
            else if (Equals(strRating, "U"))
            {
                nRatingValue = 3;
            }
            else if (Equals(strRating, "U/A"))
            {
                nRatingValue = 12;
            }
            else if (Equals(strRating, "A"))
            {
                nRatingValue = 18;
            }
            else
            {
                if (int.TryParse(strRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int number))
                {
                    nRatingValue = number;
                }
                else
                {
                    return 18; // lock
                }
            }

            return nRatingValue;
        }

        /// @brief
        /// this function is ParentLock Dvb rating transfer rating value function.
        /// @par key : program rating
        private int TransferRatingValueForDE(string strRating = "")
        {
            // DE: substrings are tested from the highest age down, because "16" contains "6" and
            // would be read as 6 if "6" were tested first. "FSK: 0" and any string containing "3"
            // map to 3, and empty or unparsable input gives 18.
            int nRatingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                nRatingValue = 18;
            }
            else if (strRating.Contains("18"))
            {
                nRatingValue = 18;
            }
            else if (strRating.Contains("16"))
            {
                nRatingValue = 16;
            }
            else if (strRating.Contains("12"))
            {
                nRatingValue = 12;
            }
            else if (strRating.Contains("6"))
            {
                nRatingValue = 6;
            }
            else if (strRating.Contains("0") || strRating.Contains("3"))
            {
                nRatingValue = 3;
            }
            else
            {
                if (int.TryParse(strRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int number))
                {
                    nRatingValue = number;
                }
                else
                {
                    return 18; // lock
                }
            }

            return nRatingValue;
        }

        /// @brief
        /// this function is ParentLock Dvb rating transfer rating value function.
        /// @par key : program rating
        private int TransferRatingValueForGB(string strRating = "")
        {
            // GB: "PG" and "U" are tested first and give 8, so any rating containing either maps
            // to 8 before the age checks run. "12A" maps to 12 and "R18" to 18, while "NR" and
            // other unparsable strings give 18.
            int nRatingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                nRatingValue = 18;
            }
            else if (strRating.Contains("PG") || strRating.Contains("U"))
            {
                nRatingValue = 8;
            }
            else if (strRating.Contains("18"))
            {
                nRatingValue = 18;
            }
            else if (strRating.Contains("15"))
            {
                nRatingValue = 15;
            }
            else if (strRating.Contains("12"))
            {
                nRatingValue = 12;
            }
            else
            {
                if (int.TryParse(strRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int number))
                {
                    nRatingValue = number;
                }
                else
                {
                    nRatingValue = 18;
                }
            }
            return nRatingValue;
        }

        /// @brief
        /// this function is ParentLock Dvb rating transfer rating value function.
        /// @par key : program rating
        private int TransferRatingValueForES(string strRating = "")
        {
            // ES: "X" is tested before "A" and gives 31, and any remaining string with "A", such
            // as "A" or "iA", gives 7. Numeric strings such as "12" parse to their value, and
            // empty or unparsable input gives 18.
            int nRatingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                nRatingValue = 18;
            }
            else if (strRating.Contains("X"))
            {
                nRatingValue = 31;
            }
            else if (strRating.Contains("A"))
            {
                nRatingValue = 7;
            }
            else
            {
                if (int.TryParse(strRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int number))
                {
                    nRatingValue = number;
                }
                else
                {
                    return 18; // lock
                }
            }
            return nRatingValue;
        }

        /// @brief
        /// this function is ParentLock Dvb rating transfer rating value function.
        /// @par key : program rating
        private int TransferRatingValueForIT(string strRating = "")
        {
            // IT: any string containing "T" gives 10. Empty or unparsable input gives -1 and never
            // locks, unlike DE, GB, ES and IN.
            int nRatingValue = -1;
            if (string.IsNullOrEmpty(strRating))
            {
                nRatingValue = -1;
            }
            else if (strRating.Contains("T"))
            {
                nRatingValue = 10;
            }
            else
            {
                if (int.TryParse(strRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int number))
                {
                    nRatingValue = number;
                }
            }
            return nRatingValue;
        }

        /// @brief
        /// this function is ParentLock Dvb rating transfer rating value function.
        /// @par key : program rating
        private int TransferRatingValueForFR(string strRating = "")
        {
            // FR reuses IT's mapping: "Tous" contains "T" and gives 10, and numbers such as "16"
            // parse directly.
            return TransferRatingValueForIT(strRating);
        }

        /// @brief
        /// this function is Rating Lock US,CA change callback function.
        /// @par pVconfKey : Vconf handler
        private void OnRatingLockUSCAChange(IntPtr node, IntPtr userData)
        {
            // The callback arguments are unused. Any registered key change reloads all restricted
            // lists for the current country, and validRatingList is not rebuilt.
            PluginLogger.I("OnRatingLockUSChange");
            InitEnvUSCARestric();
        }
    }
}
