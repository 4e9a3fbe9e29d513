/*
 * Reads parental lock settings from vconf and turns them into lists of blocked rating codes, one
 * list per family: US TV ratings, MPAA movie ratings and the two Canadian scales. Each list is
 * rebuilt from vconf and logged on every call. The US call joins the TV and movie lists in that
 * order. Codes hold only upper-case letters and digits, so a caller must reduce a program's rating
 * the same way, with RemoveSpecialCharacters and then ToUpperInvariant, before looking it up.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.ParentLockPlugin
{
    /// <summary>
    /// Reads the country, the model year and the rating lock settings. The restricted lists hold
    /// ratings in the form RemoveSpecialCharacters(rating).ToUpperInvariant() gives, for example
    /// "TVMA" for "TV-MA" and "13ANS" for "13 ans+".
    /// </summary>
    public static class CommonFunction
    {
        /// <summary>
        /// Each row holds a vconf key followed by every code that key blocks. A key with a non-zero
        /// value adds all of its codes, so TV_14 adds both TV14 and 14.
        /// </summary>
        private static readonly string[][] tvRatings =
        {
            new[] { ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y, "TVY", "Y" },
            new[] { ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7, "TVY7", "Y7" },
            new[] { ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G, "TVG" },
            new[] { ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG, "TVPG" },
            new[] { ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14, "TV14", "14" },
            new[] { ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA, "TVMA", "MA" },
        };
        /// <summary>
        /// The scales run from mildest to strictest, because RatingsFrom blocks a position and
        /// everything after it.
        /// </summary>
        private static readonly string[] mpaaRatings = { "G", "PG", "PG13", "R", "NC17", "X" };
        private static readonly string[] caEnglishRatings = { "C", "C8", "G", "PG", "14", "18" };
        private static readonly string[] caFrenchRatings = { "G", "8ANS", "13ANS", "16ANS", "18ANS" };

        public static string GetCountryCode()
        {
            // A missing value becomes an empty string, so the result is never null. For example,
            // us gives US.
            string countryCode = Vconf.GetString(ParentLockCommonDefines.VCONF_DB_COMSS_COUNTRYCODE) ?? "";
            PluginLogger.I("countryCode = " + countryCode);
            return countryCode.ToUpperInvariant();
        }

        public static int GetTVModelYear()
        {
            SystemInfo.TryGetValue(ParentLockCommonDefines.SYSTEM_INFO_MODEL_YEAR, out int year);
            PluginLogger.I("TVModelYear = " + year);
            return year;
        }

        /// <summary>
        /// US: the blocked TV ratings, the blocked MPAA ratings, and NR when it is blocked.
        /// </summary>
        public static List<string> GetCurrentUSRestrictedRatingsList()
        {
            List<string> list = GetCurrentRestrictedTVRatingsList();
            // The MPAA codes follow the TV codes. With TV-MA and NR blocked and no movie level
            // set, the result is TVMA, MA, NR.
            list.AddRange(GetCurrentRestrictedMPAAList());
            return list;
        }

        public static List<string> GetCurrentRestrictedTVRatingsList()
        {
            var list = new List<string>();
            foreach (string[] rating in tvRatings)
            {
                // Any non-zero value counts as blocked, and each key is read separately.
                if (Vconf.GetInt(rating[0]) != 0)
                {
                    for (int i = 1; i < rating.Length; i++)
                    {
                        list.Add(rating[i]);
                    }
                }
            }
            PluginLogger.I("TV: " + string.Join(",", list));
            return list;
        }

        public static List<string> GetCurrentRestrictedMPAAList()
        {
            List<string> list = RatingsFrom(mpaaRatings, Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE));
            // NR is added after the scale codes, whatever level the scale is set to.
            if (Vconf.GetBool(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR))
            {
                list.Add("NR");
            }
            PluginLogger.I("MPAA: " + string.Join(",", list));
            return list;
        }

        public static List<string> GetCurrentCAEnglishRestrictedRatingsList()
        {
            return RatingsFrom(caEnglishRatings, Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing));
        }

        public static List<string> GetCurrentCAFrenchRestrictedRatingsList()
        {
            return RatingsFrom(caFrenchRatings, Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing));
        }

        /// <summary>
        /// The ratings from the lowest blocked one (position 1 is the first) to the end.
        /// </summary>
        private static List<string> RatingsFrom(string[] ratings, int lowestBlocked)
        {
            var list = new List<string>();
            // The loop condition also checks lowestBlocked, so 0, a negative value or a value
            // above the length gives an empty list. With the MPAA scale and 3, the loop runs i
            // from 2 to 5 and yields PG13, R, NC17, X.
            for (int i = lowestBlocked - 1; lowestBlocked > 0 && i < ratings.Length; i++)
            {
                list.Add(ratings[i]);
            }
            return list;
        }

        /// <summary>
        /// Each lock getter reads vconf on every call and returns the stored value as it is.
        /// </summary>
        public static bool GetProgramLock()
        {
            return Vconf.GetBool(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK);
        }

        public static bool GetCHLock()
        {
            return Vconf.GetBool(ParentLockCommonDefines.VCONF_DB_BROADCASTING_CHANNEL_LOCK);
        }

        public static int GetProgramLockDVB()
        {
            return Vconf.GetInt(ParentLockCommonDefines.VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_DVB);
        }

        public static string RemoveSpecialCharacters(string str)
        {
            // Keeps ASCII letters and digits only, for example "TV-14" becomes "TV14".
            return Regex.Replace(str ?? "", "[^a-zA-Z0-9]+", "");
        }
    }
}
