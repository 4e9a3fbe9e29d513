/*
 * Holds one app's detail for the detail page. Fetch subscribes once to EVENT_DETAIL_DATA_READY and
 * asks ServerAPI for the data. OnDetailDataReady copies the response's string members into a
 * DetailModel by reflection, adds privileges and related apps, and drops responses for another app
 * id; it then sets DataValid and triggers EVENT_SHOW_DETAIL. When the app supports in-app
 * purchase, a second request follows and OnIapDataReady fills the IAP fields. The listening flag
 * tracks the subscriptions, and CancelFetch or RemoveEventListener ends them.
 */
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The detail of one app from the store server. Fetch asks for it; when it arrives the model is
    /// filled, DataValid is set and EVENT_SHOW_DETAIL tells the detail page.
    /// </summary>
    public class DetailViewModel
    {
        public string AppID { get; private set; }

        /// <summary>
        /// Null until the first matching response arrives. A new Fetch does not clear it, so it
        /// keeps the previous app's detail until replaced.
        /// </summary>
        public DetailModel model = null;

        public bool DataValid { get; private set; }

        /// <summary>The size line of the detail page ("installed size" or "download size").</summary>
        public string DetailAppSizeText { get; private set; } = "";

        /// <summary>
        /// True while OnDetailDataReady is subscribed, so repeated Fetch calls do not add the
        /// handler twice.
        /// </summary>
        private bool listening = false;

        public DetailViewModel(string appId)
        {
            AppID = appId;
        }

        public void Fetch(string appId)
        {
            AppID = appId;
            // Cleared before the request, so the model of the previous app is not reported as
            // valid for this one while waiting.
            DataValid = false;
            if (!listening)
            {
                EventMediator.On("EVENT_DETAIL_DATA_READY", OnDetailDataReady);
                listening = true;
            }
            ServerAPI.GetInstance().GetDetailData(appId);
        }

        public void CancelFetch()
        {
            ServerAPI.GetInstance().CancelRequest(CommonDefines.ViewType.eDetailView);
            RemoveEventListener();
        }

        public void RemoveEventListener()
        {
            if (listening)
            {
                EventMediator.Remove("EVENT_DETAIL_DATA_READY", OnDetailDataReady);
                // The IAP handler is removed here as well, so a cancel also drops a pending in-app
                // response.
                EventMediator.Remove("EVENT_IAP_DATA_READY", OnIapDataReady);
                listening = false;
            }
        }

        /// <summary>
        /// The size of the installed app when it is installed, else the download size of the detail.
        /// </summary>
        public void UpdateDetailAppSizeText(object obj)
        {
            if (model == null)
            {
                DetailAppSizeText = "";
                return;
            }
            // The installed flag decides which size CalcAppSize reports; the size values come from
            // the model's file fields as text.
            DetailAppSizeText = ConvertFunction.CalcAppSize(model.fileSize, model.fileDecompSize, model.fileExtension, WasWrapper.IsInstalledApp(AppID));
        }

        /// <summary>Takes the user's rating of the app from the web-app service.</summary>
        public void UpdateRating()
        {
            if (model == null)
            {
                return;
            }
            JsonData rating = WasWrapper.GetAppRating(AppID);
            // Only an object with a rating member changes userRating; otherwise the previous value
            // stays.
            if (rating != null && rating.IsObject && rating.Keys.Contains("rating"))
            {
                model.userRating = rating["rating"].ToString();
            }
        }

        private void OnDetailDataReady(object obj)
        {
            JsonData response = obj as JsonData;
            // Find searches nested objects, so the app member is found at any depth of object
            // nesting.
            JsonData app = Find(response, "app");
            if (app == null)
            {
                AppsLogger.Log("no app in the detail response", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            DetailModel detail = new DetailModel();
            // Every public string property whose name matches a JSON member is filled. Missing
            // members and properties that are not strings keep their defaults.
            foreach (var property in typeof(DetailModel).GetProperties())
            {
                if (property.PropertyType == typeof(string) && app.IsObject && app.Keys.Contains(property.Name) && app[property.Name] != null)
                {
                    property.SetValue(detail, app[property.Name].ToString());
                }
            }
            // If the response id differs from the current AppID, for example from an earlier
            // Fetch, it is logged and discarded, leaving model and DataValid unchanged.
            if (detail.id != AppID)
            {
                AppsLogger.Log("detail of " + detail.id + " is not for " + AppID);
                return;
            }
            detail.privileges = new List<Privileges>();
            JsonData privileges = app.Keys.Contains("privileges") ? app["privileges"] : null;
            if (privileges != null && privileges.IsArray)
            {
                foreach (JsonData privilege in privileges)
                {
                    // A privilege may be an object with a name member or a bare value; for a bare
                    // value, its text is used.
                    detail.privileges.Add(new Privileges { name = privilege.IsObject && privilege.Keys.Contains("name") ? privilege["name"].ToString() : privilege.ToString() });
                }
            }
            detail.relatedApps = new List<RelatedApps>();
            JsonData related = app.Keys.Contains("relatedApps") ? app["relatedApps"] : null;
            if (related != null && related.IsArray)
            {
                foreach (JsonData item in related)
                {
                    detail.relatedApps.Add(JsonMapper.ToObject<RelatedApps>(item.ToJson()));
                }
            }
            // model is set before the size and rating updates, because both read it and return
            // early while it is null.
            model = detail;
            UpdateDetailAppSizeText(null);
            UpdateRating();
            DataValid = true;
            // IapSupport is compared to the string "true" because the reflection loop fills it as
            // text.
            if (detail.IapSupport == "true")
            {
                // The in-app items come in their own request; the More popup lists them.
                EventMediator.Remove("EVENT_IAP_DATA_READY", OnIapDataReady);
                EventMediator.On("EVENT_IAP_DATA_READY", OnIapDataReady);
                ServerAPI.GetInstance().GetAppIAP(AppID);
            }
            EventMediator.Trigger("EVENT_SHOW_DETAIL", null);
        }

        /// <summary>Fills the model's in-app items (IapTotalCount, IapProductDetails) from the IAP response.</summary>
        private void OnIapDataReady(object obj)
        {
            // Unsubscribes first, so each IAP request is handled once, even when the response has
            // no products.
            EventMediator.Remove("EVENT_IAP_DATA_READY", OnIapDataReady);
            JsonData products = Find(obj as JsonData, "IapProductDetails");
            if (model == null || products == null || !products.IsArray)
            {
                return;
            }
            JsonData total = Find(obj as JsonData, "IapTotalCount");
            // Without an IapTotalCount member, the count falls back to the number of products, so
            // 3 entries give "3".
            model.IapTotalCount = total != null ? total.ToString() : products.Count.ToString();
            model.IapProductDetails.Clear();
            foreach (JsonData product in products)
            {
                model.IapProductDetails.Add(JsonMapper.ToObject<IapItem>(product.ToJson()));
            }
            AppsLogger.Log("iap items of " + AppID + ": " + model.IapProductDetails.Count);
        }

        /// <summary>The first object named name in the response (the response nests it under data/rsp).</summary>
        internal static JsonData Find(JsonData data, string name)
        {
            // Depth-first search: a direct member wins, then each child is searched in key order.
            // Arrays are not entered, so a name found only inside an array gives null.
            if (data == null || !data.IsObject)
            {
                return null;
            }
            if (data.Keys.Contains(name))
            {
                return data[name];
            }
            foreach (string key in data.Keys)
            {
                JsonData found = Find(data[key], name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
