/*
 * Keeps a list of category id strings, seeded from a cache file when the singleton is built and
 * refreshed by a server request that a timer starts and that also runs whenever the stored
 * access-token config string changes to a new non-empty value. The request runs on a background
 * task, awaits an HTTP GET and parses the JSON reply. When the result differs from the current
 * list, it reports removed ids, replaces the list, rewrites the cache file and the config string,
 * and posts a change callback to each listener still alive. When the list is unchanged but the
 * config string reads "none", only the config string is rewritten.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Service.CoBA.Core;

namespace Com.Quavilor.TV.Home.Sidebar
{
    internal partial class CategoryListManager : Singleton<CategoryListManager>, Tizen.TV.Service.CoBA.BPI.Library.ITimer, IConfigStrListener
    {
        internal enum ItemType
        {
            Section, // Represent Category Concept
            Tile // Represent Application Concept
        }
        /// <summary>
        /// Cache file layout is one line with the item count followed by one id per line; SaveItems
        /// writes it and LoadFile reads it back.
        /// </summary>
        internal static readonly string CATEGORY_DB_PATH = DB.PATH_DATA + ".categoryCache";
        /// <summary>
        /// Config key holding the JSON form of the list; ResetManager.DoReset sets it to "none",
        /// and OnComplete republishes the list when it finds that value.
        /// </summary>
        internal static readonly string CATEGORY_VCONF = "db/eden/category/list";
        /// <summary>
        /// Delay handed to the timer created in the constructor, whose expiry triggers the first
        /// server check.
        /// </summary>
        private static readonly uint TIMER_DELAY = 15000;

        /// <summary>
        /// Current category ids in server order; OnComplete swaps in a new list object rather than
        /// editing this one.
        /// </summary>
        private List<string> itemList = null;
        /// <summary>
        /// Weak references, so registering does not keep a listener alive; collected entries are
        /// purged only when UnregisterCategoryListChangedListener runs.
        /// </summary>
        private readonly List<WeakReference<ICategoryChanged>> listListener = new List<WeakReference<ICategoryChanged>>();
        private CSTimer timer = null;
        /// <summary>
        /// Last non-empty token seen, compared in OnChange so a repeated notification with the same
        /// value does not start another request.
        /// </summary>
        private string atoken = "";

        /// <summary>
        /// Loads the cache before starting the timer so GetCategories has data before any server
        /// reply arrives.
        /// </summary>
        public CategoryListManager()
        {
            itemList = new List<string>();
            LoadFile();

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.RM_XCV_ATOKEN, this);

            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
            timer.Start();
        }

        /// <summary>
        /// No duplicate check is made, so a listener registered twice gets two callbacks per
        /// change.
        /// </summary>
        public void RegisterCategoryChangedListener(ICategoryChanged listener)
        {
            lock (listListener)
            {
                listListener.Add(new WeakReference<ICategoryChanged>(listener));
            }
        }

        /// <summary>
        /// The first pass removes every entry pointing at this listener; the second drops entries
        /// whose targets have been collected.
        /// </summary>
        public void UnregisterCategoryListChangedListener(ICategoryChanged listener)
        {
            lock (listListener)
            {
                listListener.RemoveAll(item =>
                {
                    return item.TryGetTarget(out ICategoryChanged getItem) && getItem == listener;
                });

                listListener.RemoveAll(item =>
                {
                    return !item.TryGetTarget(out ICategoryChanged getItem);
                });
            }
        }

        /// <summary>
        /// A missing file leaves the list empty. For a file containing "2", "a", "b" on separate
        /// lines, the list becomes [a, b]. Any read or parse error is logged, and the list keeps
        /// whatever was added before the failure.
        /// </summary>
        private void LoadFile()
        {
            itemList.Clear();

            try
            {
                if (!FSFile.Exists(CATEGORY_DB_PATH))
                {
                    return;
                }

                using (FSStreamReader reader = new FSStreamReader(CATEGORY_DB_PATH))
                {
                    int size = Int32.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);

                    for (int i = 0; i < size; ++i)
                    {
                        itemList.Add(reader.ReadLine());
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Writes the count line and then each id, matching what LoadFile expects; errors are
        /// logged rather than thrown.
        /// </summary>
        internal void SaveItems(List<string> list)
        {
            try
            {
                using (FSStreamWriter writer = new FSStreamWriter(CATEGORY_DB_PATH))
                {
                    int size = list.Count;

                    writer.WriteLine(size.ToString());
                    FSLogger.Debug($"{size}");
                    foreach (string item in list)
                    {
                        writer.WriteLine(item);
                        FSLogger.Debug(item);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the manager's list.
        /// </summary>
        internal List<string> GetCategories()
        {
            return new List<string>(itemList);
        }

        /// <summary>
        /// Starts a background server check when the timer fires.
        /// </summary>
        public bool OnTimer()
        {
            ServerCheck();
            return false;
        }

        /// <summary>
        /// Stops the startup timer first, so the token change drives the next request. An empty
        /// value clears atoken without a request, so the next non-empty value triggers one even if
        /// it equals the earlier token.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            using (new CheckTime("Atoken changed"))
            {
                timer?.Stop(true);

                if (String.IsNullOrEmpty(changedValue))
                {
                    atoken = "";
                    return;
                }

                if (changedValue != atoken)
                {
                    atoken = changedValue;
                    ServerCheck();
                }
            }
        }

        /// <summary>
        /// Runs RequestCategoryInfo on an FSParallelThread task, keeping the HTTP work off the
        /// caller's thread.
        /// </summary>
        private void ServerCheck()
        {
            FSParallelThread.Task(o =>
            {
                RequestCategoryInfo();
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Builds the GET parameters from config values and the current time. SortedDictionary
        /// keeps the keys in alphabetical order. Any exception here is logged, and no request is
        /// sent.
        /// </summary>
        private void RequestCategoryInfo()
        {
            try
            {
                string API = "/home/v1/categories";
                FSLogger.Debug("");
                RequestDataPackage dataPackage = new RequestDataPackage();
                dataPackage.API = API;

                string modelId;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SYS_INDIVIDUAL_REQUEST_MODEL_CODE, out modelId);

                string countryCode;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MODEL_SETTINGS_CHINA_EDITION, out countryCode);

                StringBuilder socPlatformBuilder, firmCodeBuilder;
                CurlManager.GetInfoLinkFirmcodeout(out socPlatformBuilder, out firmCodeBuilder);

                // Current time as Unix milliseconds, in string form.
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();

                // Falls back to 1080 when the vertical display size cannot be read.
                int resolution;
                bool result = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BASE_DISPLAY_VERTICAL, out resolution);
                if (!result)
                {
                    resolution = 1080;
                }
                string height = resolution.ToString();
                dataPackage.Parameter = new SortedDictionary<string, string>
                {
                    ["modelid"] = modelId,
                    ["countrycode"] = countryCode,
                    ["firmcode"] = firmCodeBuilder.ToString(),
                    ["timestamp"] = timestamp,
                    ["resolution"] = height,
                };

                // DoHttpAsync is async void, so this call returns at its first await and the
                // result is handled there.
                DoHttpAsync(dataPackage);
            }
            catch (Exception e)
            {
                FSLogger.Debug($"Exception occur: {e.Message}");
            }
        }

        /// <summary>
        /// Requests API + "/firstscreen/cachekey", that is
        /// "/home/v1/categories/firstscreen/cachekey". Any request exception is logged and leaves
        /// jsonData empty, which ends the method. An empty parse result is also ignored, so a
        /// failed or empty reply never clears the cached list.
        /// </summary>
        private async void DoHttpAsync(RequestDataPackage inputData)
        {
            string jsonData = "";
            FSLogger.Debug("DoHttpAsync");

            try
            {
                HttpRequest httpRequest = new HttpRequest();
                jsonData = await httpRequest.RequestData(inputData, RequestMethodType.Get, inputData.API + "/firstscreen/cachekey");
            }

            catch (System.Net.WebException webException)
            {
                FSLogger.Error($"Status: {FSLogger.GetEnumName(webException.Status)}");
                FSLogger.Error($"Message: {webException.Message}");
                // Closes the response attached to the web exception, if there is one.
                webException?.Response?.Close();
            }
            catch (UriFormatException e)
            {
                FSLogger.Error(e);
            }
            catch (TaskCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (OperationCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error(e);
            }
            catch (HttpRequestException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            FSLogger.Debug("JSON DATA // : " + jsonData);

            if (String.IsNullOrEmpty(jsonData))
                return;

            try
            {
                List<string> newList = ParseJson(jsonData);
                if (newList.Count <= 0)
                {
                    FSLogger.Error("newList has no item");
                    return;
                }
                OnComplete(newList);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// SequenceEqual compares in order, so the same ids in a different order count as a change
        /// and are saved and broadcast.
        /// </summary>
        private void OnComplete(List<string> newList)
        {
            foreach (string item in newList)
            {
                FSLogger.Error(item);
            }

            if (!itemList.SequenceEqual(newList))
            {
                // Must run before itemList is replaced, because it diffs the old list against the
                // new one.
                CheckEOSCategory(newList);
                itemList = newList;
                SaveItems(itemList);
                WriteVconf();

                lock (listListener)
                {
                    foreach (WeakReference<ICategoryChanged> wr in listListener)
                    {
                        wr.TryGetTarget(out ICategoryChanged listener);
                        if (listener != null)
                        {
                            // Each callback is posted through FSEventManager at normal priority
                            // instead of being invoked directly while the lock is held.
                            FSEventManager.Send<FSEventManager.Object>(o =>
                            {
                                listener.OnCategoryChanged();
                            }, null, FSEventManager.Priority.NORMAL);
                        }
                    }
                }
            }
            else
            {
                FSLogger.Debug("SAME");
                // Reads the same key as CATEGORY_VCONF; after a reset has written "none", an
                // unchanged list is published again.
                FSConfigAdapter.GetInstance().GetConfigStr("db/eden/category/list", out string value);
                if (String.Equals(value, "none") && itemList.Count > 0)
                {
                    WriteVconf();
                }
            }
        }

        /// <summary>
        /// Collects ids present in the old list but absent from the new one. Old [a, b, c] and new
        /// [b, c, d] give [a]. The list is passed to LauncherVconfManager.CategoryServiceEnd, and
        /// is empty when nothing was removed.
        /// </summary>
        private void CheckEOSCategory(List<string> newList)
        {
            List<string> termCategoryList = new List<string>();
            foreach (string item in itemList)
            {
                if (!newList.Contains(item))
                {
                    termCategoryList.Add(item);
                }
            }
            Singleton<LauncherVconfManager>.GetInstance().CategoryServiceEnd(termCategoryList);
        }

        /// <summary>
        /// Builds a map whose "categories" key holds one single-entry map per id, e.g. [a, b]
        /// becomes categories → [{id: a}, {id: b}], serializes it and stores it under
        /// CATEGORY_VCONF.
        /// </summary>
        private void WriteVconf()
        {
            Dictionary<string, List<Dictionary<string, string>>> categoryInfo = new Dictionary<string, List<Dictionary<string, string>>>();
            List<Dictionary<string, string>> totalItemList = new List<Dictionary<string, string>>();
            foreach (string item in itemList)
            {
                totalItemList.Add(new Dictionary<string, string>
                    {
                        {"id", item}
                    }
               );
            }
            categoryInfo.Add("categories", totalItemList);
            string vconfStr = JsonMap.Serialize(categoryInfo, null);
            FSConfigAdapter.GetInstance().SetConfigStr(CATEGORY_VCONF, vconfStr);
        }

        /// <summary>
        /// The callback carries no data; listeners call GetCategories to read the new list.
        /// </summary>
        public interface ICategoryChanged
        {
            void OnCategoryChanged();
        }
    }
}
