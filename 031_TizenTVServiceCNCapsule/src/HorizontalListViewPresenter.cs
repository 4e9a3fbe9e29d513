/*
 * Turns the "viv" section of DataManager's current JSON into one string dictionary per item for a
 * horizontal list, and sends the chosen item back through MessagePortManager. Init must run before
 * SelectItem. Init fills actionId and domain from "viv", parses the nested "vivdata" string and
 * builds ListItems from its "items" array. SelectItem looks up a stored item by position and
 * forwards that item's index value together with actionId and domain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Container data for HorizontalListView.
    /// </summary>
    internal class HorizontalListViewPresenter
    {
        /// <summary>
        /// Single shared instance. The private constructor sets nothing, so every field stays empty
        /// until Init is called.
        /// </summary>
        public static readonly HorizontalListViewPresenter Instance = new HorizontalListViewPresenter();

        public string response { get; set; }

        public string actionId { get; set; }
        public string domain { get; set; }
        /// <summary>
        /// A collection of image filepath and text contents required for items.
        /// <para> Detail data scheme: [{ "text" : "...", "text1" : "...", "icon" : "path-to-image-file", "index" : 0... }...]</para>
        /// </summary>
        public ArrayList ListItems { get; set; }

        /// <summary>
        /// A variable to hold the count of total items.
        /// </summary>
        public int ItemsCount { get; set; }

        private HorizontalListViewPresenter()
        {
        }

        /// <summary>
        /// This method parses json encoded string into ListItems.
        /// </summary>
        public void Init()
        {
            try
            {
                Logger.Log("start ");
                response = DataManager.Instance.GetMessage();
                JsonData viv = DataManager.Instance.JData["viv"];
                actionId = viv["actionid"].ToString();
                domain = viv["domain"].ToString();

                // vivdata holds JSON as a string, so it is parsed a second time. When that parse
                // gives null, Init returns before ListItems and ItemsCount are replaced.
                JsonData metadata = JsonMapper.ToObject(viv["vivdata"].ToString());
                if (metadata == null)
                {
                    return;
                }

                JsonData cardItems = metadata["items"];

                Logger.Log("Items " + cardItems.ToString());

                // ListItems is rebuilt on each call, so items from an earlier Init never mix with
                // new ones. ItemsCount equals the array length, for example 3 for three items.
                ListItems = new ArrayList();
                ItemsCount = cardItems.Count;

                for (int i = 0; i < ItemsCount; ++i)
                {
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    // A present but null icon becomes an empty string. A missing icon key leaves
                    // no icon entry at all.
                    if (cardItems[i].ContainsKey("icon"))
                    {
                        dict["icon"] = cardItems[i]["icon"] == null ? "" : cardItems[i]["icon"].ToString();
                    }

                    // Each display key prefers its own field and falls back to a second one: text
                    // or title, text1 or subtitle, index or extradata. If neither field exists,
                    // the key is absent from the dictionary.
                    if (cardItems[i].ContainsKey(Strings.STR_KEY_TEXT))
                    {
                        dict[Strings.STR_KEY_TEXT] = cardItems[i][Strings.STR_KEY_TEXT].ToString();
                    }
                    else if (cardItems[i].ContainsKey(Strings.STR_KEY_TITLE))
                    {
                        dict[Strings.STR_KEY_TEXT] = cardItems[i][Strings.STR_KEY_TITLE].ToString();
                    }

                    if (cardItems[i].ContainsKey(Strings.STR_KEY_TEXT1))
                    {
                        dict[Strings.STR_KEY_TEXT1] = cardItems[i][Strings.STR_KEY_TEXT1].ToString();
                    }
                    else if (cardItems[i].ContainsKey(Strings.STR_KEY_SUBTITLE))
                    {
                        dict[Strings.STR_KEY_TEXT1] = cardItems[i][Strings.STR_KEY_SUBTITLE].ToString();
                    }

                    if (cardItems[i].ContainsKey(Strings.STR_KEY_INDEX))
                    {
                        dict[Strings.STR_KEY_INDEX] = cardItems[i][Strings.STR_KEY_INDEX].ToString();
                    }
                    else if (cardItems[i].ContainsKey(Strings.STR_KEY_EXTRADATA))
                    {
                        dict[Strings.STR_KEY_INDEX] = cardItems[i][Strings.STR_KEY_EXTRADATA].ToString();
                    }

                    // Unlike the other keys, selected has no fallback field.
                    if (cardItems[i].ContainsKey(Strings.STR_KEY_SELECTED))
                    {
                        dict[Strings.STR_KEY_SELECTED] = cardItems[i][Strings.STR_KEY_SELECTED].ToString();
                    }

                    ListItems.Add(dict);
                }
                Logger.Log("end ");
            }
            catch (Exception e)
            {
                // A parse or key error is only logged. Fields then keep whatever values were set
                // before the failure.
                Logger.Log(e.ToString());
            }
        }

        //HorizontalListView.Button or HorizontalListView.TextBox Selected.
        private void SelectItem(int index)
        {
            // index is a position in ListItems. The value sent is the item's index entry, taken
            // from its index or extradata field, not the position itself.
            Dictionary<string, string> dict = (Dictionary<string, string>)ListItems[index];
            MessagePortManager.Instance.SendItemSelectedCmd(actionId, domain, dict[Strings.STR_KEY_INDEX]);
        }
    }
}
