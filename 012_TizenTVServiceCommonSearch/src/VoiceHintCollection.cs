/*
 * Keeps one shared instance that supplies voice hint strings. It builds them from a built-in hint
 * list for the current language, loaded into the inherited DataList, and mixes in a
 * comma-separated hint cache from SearchStorage when that cache is recent and saved for the same
 * language. Both getters first check FunctionProvider's showing condition, then return the
 * in-memory preloaded list if it is non-empty; nothing in this class clears that list. After
 * building a result they request a cache update from UtteranceRecommenderController and record the
 * shown hints. isThereAnyMatchedVoiceHint later compares those recorded hints against an
 * utterance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.CommonSearch;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class VoiceHintCollection : DataCollectionBase
    {
        /// <summary>
        /// Created once when the type initializes; the private constructor means every caller
        /// shares this one object and its hint lists.
        /// </summary>
        private static readonly VoiceHintCollection instance = new VoiceHintCollection();

        /// <summary>
        /// Caps the result of GetVoiceHintRandomlyWithCheckingCondition only; GetVoiceHint returns
        /// every cached and local hint without a limit.
        /// </summary>
        private const int NUM_VOICE_HINT_RECOMMEND_PICK = 3;

        /// <summary>
        /// The hints last handed out, which isThereAnyMatchedVoiceHint matches utterances against.
        /// </summary>
        private List<string> printedVoiceHint = new List<string>();

        /// <summary>
        /// Once non-empty, both getters return this directly without rereading storage or redoing
        /// random picks.
        /// </summary>
        private List<string> preloadedVoiceHint = new List<string>();

        private VoiceHintCollection()
        {
            SearchLogger.Log("");
            // Seeded from the launch time, so every random pick in this instance comes from one
            // sequence started at construction.
            RNG = new RandomNumberGenerator(TimeMgr.GetLaunchedTime());
        }

        /// <summary>
        /// VoiceHintCollection instance.
        /// </summary>
        public static VoiceHintCollection Instance
        {
            get
            {
                return instance;
            }
        }

        private RandomNumberGenerator RNG;

        /// <summary>
        /// Set voice hint by lang(contry) value.
        /// </summary>
        /// <param name="lang">Language value. </param>
        public void SetVoiceHintByLanguage(string lang)
        {
            SearchLogger.Log("-----start");
            // Codes not listed leave DataList holding whatever it held before this call.
            switch (lang)
            {
                case "ko_KR":
                    DataList = VoiceConstants.VoiceHint.KR.Select(s => (object)s).ToList();
                    break;
                case "en_US":
                    DataList = VoiceConstants.VoiceHint.US.Select(s => (object)s).ToList();
                    break;
                case "en_GB":
                    DataList = VoiceConstants.VoiceHint.GB.Select(s => (object)s).ToList();
                    break;
                case "de_DE":
                    DataList = VoiceConstants.VoiceHint.DE.Select(s => (object)s).ToList();
                    break;
                case "it_IT":
                    DataList = VoiceConstants.VoiceHint.IT.Select(s => (object)s).ToList();
                    break;
                case "es_ES":
                    DataList = VoiceConstants.VoiceHint.ES.Select(s => (object)s).ToList();
                    break;
                case "fr_FR":
                    DataList = VoiceConstants.VoiceHint.FR.Select(s => (object)s).ToList();
                    break;
                case "pt_BR":
                    DataList = VoiceConstants.VoiceHint.BR.Select(s => (object)s).ToList();
                    break;
                case "en_IN":
                    DataList = VoiceConstants.VoiceHint.IN.Select(s => (object)s).ToList();
                    break;
                default:
                    break;
            }
            SearchLogger.Log("DataList.Count = " + DataList?.Count);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// When input has no more than cnt items, the same list is returned in its original order.
        /// Otherwise it samples without repeats by removing each pick from input, so the caller's
        /// list shrinks. Example: for 5 items and cnt 3, indexes are taken modulo 5, then 4, then
        /// 3, and input is left with 2 items.
        /// </summary>
        public List<string> PickListItemRandomly(List<string> input, int cnt)
        {
            if (input.Count <= cnt) return input;
            List<string> res = new List<string>();
            for (int i = 0; i < cnt; i++)
            {
                int ind = RNG.getNext() % input.Count;
                res.Add(input[ind]);
                input.RemoveAt(ind);
            }
            return res;
        }

        /// <summary>
        /// Only logs; it fills no hints.
        /// </summary>
        public void PreloadVoiceHint()
        {
            SearchLogger.Log("");
        }

        /// <summary>
        /// Get voice hint from data list depending on language.
        /// </summary>
        /// <returns>True if voice hints may be shown.</returns>
        public bool GetVoiceHintRandomlyWithCheckingCondition(out List<string> resultList)
        {
            string lang = "";
            bool ret = FunctionProvider.CheckVoiceHintShowingCondition(out lang);
            if (!ret)
            {
                SearchLogger.Log("Not Hint showing condition, return empty.");
                resultList = new List<string>();
                return false;
            }

            // Priority 2. Check Caching data.
            if (preloadedVoiceHint.Count > 0)
            {
                // Hands back the stored list instance itself, so a caller that changes it changes
                // what later calls return.
                resultList = preloadedVoiceHint;
                SearchLogger.Log("Already made, " + resultList.ToJsonString());
                return true;
            }

            // Reloads DataList for the language; ToList makes a copy, so the removals done by
            // PickListItemRandomly leave DataList intact.
            SetVoiceHintByLanguage(lang);
            List<string> sampleList = DataList?.Select(s => (string)s).ToList();

            string prevData = SearchStorage.Instance.GetItem("voicehint_cache_data");
            string prevTime = SearchStorage.Instance.GetItem("voicehint_cache_time");
            // A missing or empty stored time becomes 0, which fails the cache check below.
            long timeInLong = String.IsNullOrEmpty(prevTime) ? 0 : long.Parse(prevTime, NumberStyles.Any, CultureInfo.InvariantCulture);
            string prevLang = SearchStorage.Instance.GetItem("voicehint_cache_lang");
            long currentTime = TimeMgr.GetLaunchedTime();

            SearchLogger.Log($"CachedTime: {timeInLong}, CurrentTime: {currentTime}, CachedLang: {prevLang}, CurrentLang: {lang}");
            SearchLogger.Log("CachedData: " + prevData);

            // The cache is used only when its data is non-empty, its time is non-zero and less
            // than 604800000 older than the launch time, and its saved language equals the current
            // one.
            if (!String.IsNullOrEmpty(prevData) && timeInLong != 0 && (currentTime - timeInLong) < 604800000L && prevLang == lang)
            {
                SearchLogger.Log("Using cache condition passed! Use cached data...");

                List<String> cacheVal = prevData.Split(",").ToList();
                SearchLogger.Log("Cache value: " + cacheVal.ToJsonString());
                SearchLogger.Log("Local value: " + sampleList.ToJsonString());
                // Cached picks come first, so local hints fill in only when fewer than three
                // distinct cached picks exist. Example: cache "a,b" stays [a,b]; local picks
                // [c,a,d] give [a,b,c,a,d], Distinct gives [a,b,c,d], Take gives [a,b,c].
                cacheVal = PickListItemRandomly(cacheVal, NUM_VOICE_HINT_RECOMMEND_PICK);
                sampleList = PickListItemRandomly(sampleList, NUM_VOICE_HINT_RECOMMEND_PICK);
                cacheVal.AddRange(sampleList);
                cacheVal = cacheVal.Distinct().ToList();
                resultList = cacheVal.Take(NUM_VOICE_HINT_RECOMMEND_PICK).ToList();
            }
            else
            {
                SearchLogger.Log("No Cache or Caching Condition is not satisfied!");
                SearchLogger.Log("Use Local One!");
                resultList = PickListItemRandomly(sampleList, NUM_VOICE_HINT_RECOMMEND_PICK);
            }

            SearchLogger.Log("Final Mixed One: " + resultList.ToJsonString());
            // Called without awaiting, so the storage update it requests runs after this result
            // has already been chosen.
            UtteranceRecommenderController.Instance.UpdateCustomizedVoiceHintCacheAsync(lang);
            // Both fields now refer to the same list that was returned, so the next call takes the
            // cached branch above.
            printedVoiceHint = resultList;
            preloadedVoiceHint = printedVoiceHint;

            return true;
        }

        /// <summary>
        /// Get voice hint from data list depending on language.
        /// </summary>
        /// <returns>List of objects of voice hint.</returns>
        public List<object> GetVoiceHint()
        {
            // Follows the same steps as the random variant, but with no cap and no random picking,
            // returned as objects.
            List<object> resultList = new List<object>();
            string lang = "";
            bool ret = FunctionProvider.CheckVoiceHintShowingCondition(out lang);
            if (!ret)
            {
                SearchLogger.Log("Not Hint showing condition, return empty.");
                return resultList;
            }

            // Priority 2. Check Caching data.
            if (preloadedVoiceHint.Count > 0)
            {
                // Copies into a new list, so callers of this method cannot alter the stored hints.
                resultList.AddRange(preloadedVoiceHint);
                SearchLogger.Log("Already made, " + resultList.ToJsonString());
                return resultList;
            }

            SetVoiceHintByLanguage(lang);
            List<string> sampleList = DataList?.Select(s => (string)s).ToList();

            string prevData = SearchStorage.Instance.GetItem("voicehint_cache_data");
            string prevTime = SearchStorage.Instance.GetItem("voicehint_cache_time");
            long timeInLong = String.IsNullOrEmpty(prevTime) ? 0 : long.Parse(prevTime, NumberStyles.Any, CultureInfo.InvariantCulture);
            string prevLang = SearchStorage.Instance.GetItem("voicehint_cache_lang");
            long currentTime = TimeMgr.GetLaunchedTime();

            SearchLogger.Log($"CachedTime: {timeInLong}, CurrentTime: {currentTime}, CachedLang: {prevLang}, CurrentLang: {lang}");
            SearchLogger.Log("CachedData: " + prevData);

            if (!String.IsNullOrEmpty(prevData) && timeInLong != 0 && (currentTime - timeInLong) < 604800000L && prevLang == lang)
            {
                SearchLogger.Log("Using cache condition passed! Use cached data...");

                List<String> cacheVal = prevData.Split(",").ToList();
                SearchLogger.Log("Cache value: " + cacheVal.ToJsonString());
                SearchLogger.Log("Local value: " + sampleList.ToJsonString());
                // Cached entries stay ahead of local ones; Distinct keeps the first occurrence of
                // each duplicate.
                cacheVal.AddRange(sampleList);
                cacheVal = cacheVal.Distinct().ToList();

                resultList.AddRange(cacheVal);
                printedVoiceHint = cacheVal;
            }
            else
            {
                SearchLogger.Log("No Cache or Caching Condition is not satisfied!");
                SearchLogger.Log("Use Local One!");
                resultList.AddRange(sampleList);
                printedVoiceHint = sampleList;
            }

            SearchLogger.Log("Final Mixed One: " + resultList.ToJsonString());
            UtteranceRecommenderController.Instance.UpdateCustomizedVoiceHintCacheAsync(lang);
            // From here on, both this method and the random variant return this full list until
            // something else empties it.
            preloadedVoiceHint = printedVoiceHint;

            return resultList;
        }

        private string removeSpaces(string v)
        {
            // Splitting with a null separator array splits on whitespace, so all whitespace is
            // removed. Example: "play  some music" becomes "playsomemusic".
            return string.Join("", v.Split(default(char[]), StringSplitOptions.RemoveEmptyEntries));
        }

        public bool isThereAnyMatchedVoiceHint(string utterance)
        {
            if (printedVoiceHint == null) return false;
            for (int i = 0; i < printedVoiceHint.Count; i++)
            {
                // The comparison is exact and case-sensitive once whitespace is removed from both
                // sides.
                if (removeSpaces(printedVoiceHint[i]) == removeSpaces(utterance))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
