/*
 * Assembles the single sentence read aloud by text-to-speech when a tile gains focus or changes.
 * MakeTtsString appends fragments from private helpers in a fixed reading order, and most helpers
 * return either an empty string or a fragment starting with a comma separator, so a skipped part
 * leaves no gap. The TtsPlayer.Mode in the TTSData decides which fragments apply, and
 * CurrentState.FirstFocus turns on the fuller introductory ones. GetCurrentCategory also clears
 * VPGUIConfig.CategoryChanged, so a category change is announced once.
 */
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Edenview.ResourceEdenView;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal static class MakeTTS
    {
        // ui 의 속성별로 tts 메시지를 생성
        public static string MakeTtsString(TileViewModel tile, TTSData ttsData, bool isPartialUI = false)
        {
            // Any exception is swallowed and the method returns null, the same value used for
            // "nothing to say". This includes a null tile or ttsData failing at its first
            // dereference.
            try
            {
                /*
                    "(앱이름) 변경"
                    "(category)" - category 있으면
                    "(AreaTtle)" - AreaTitle 있으면
                    "(Layer타이틀)"
                    "(Item 총 개수), (Group타이틀)" - GridView
                    "(Tile 타이틀, 부제목 또는 content detail)"
                    "(Tile TooltipMsg)"
                    "(Tile Status)"
                    "(현재 Order/전체 Order)" - GridView
                    "(버튼) 버튼"
                 */
                FSPowerManager fSPowerManager = new();
                // Nothing is spoken while TTS is disabled. It is also silent while the power state
                // is not ON, unless this is the first focus of the view.
                if (!TtsPlayer.FlagEnable() || (fSPowerManager.PowerState() != FSPowerManager.State.ON && !CurrentState.FirstFocus))
                {
                    return null;
                }
                // Returns before any helper runs, so the category flag that GetCurrentCategory
                // clears is left untouched during moves.
                if (CurrentState.MovingState)
                {
                    return null;
                }

                // The append order below is the spoken order, so reordering these calls changes
                // what the listener hears first.
                string tts = "";
                tts += GetTextFirstPlay(ttsData.Mode, tile.Tile, ttsData.IsPartialUI);
                tts += GetCurrentCategory();
                tts += ttsData.FixedAreaTitle == null ? "" : ttsData.FixedAreaTitle;
                tts += GetLayerTitle(ttsData.Mode, ttsData.LayerTitle);
                // Count and group title need TTSItemData. Without it, these fragments and the
                // order fragment further down are skipped.
                if (ttsData.ItemData != null)
                {
                    tts += GetTextTotalItemCount(ttsData.Mode, ttsData.ItemData);
                    tts += GetTextGroupTitle(ttsData.Mode, ttsData.GroupTitle, ttsData.GroupSubtitle);
                }
                tts += GetTextContentOrSubtitle(ttsData.Mode, tile);
                tts += GetTextExtension(tile);
                tts += GetTextStatus(ttsData.Mode, tile);
                if(ttsData.ItemData != null)
                {
                    tts += GetTextOrder(ttsData.Mode, ttsData.ItemData);
                }
                tts += GetTextButton(tile);
                // The menu-key hint is added only for tiles that have a menu item. It is left out
                // during up/down navigation and interaction.
                if (tile?.HasMenuItem() == true && ttsData.Mode != TtsPlayer.Mode.UpDownNavi && ttsData.Mode != TtsPlayer.Mode.Interaction)
                {
                    // The middle interpolation hole only inserts the literal comma-and-space
                    // separator.
                    tts = $"{tts}{", "}{ResourceEdenView.Text(ResourceEdenView.TextType.TTS_CONTENT_MENU_KEY)}";
                }
                // The navigation hint goes last, after the button text and menu hint.
                tts += GetTextFirstPlayForPressButton(ttsData.Mode, tile.Tile, ttsData.IsPartialUI);

                // Removes every NUL character from the assembled text, so none reaches the log or
                // the caller.
                tts = tts.Replace("\0", string.Empty);

                FSLogger.Debug($"make tts : {tts}");
                return tts;
            }
            catch (Exception)
            {
            }
            // Only reached after an exception.
            return null;
        }

        /// <summary>
        /// Opening fragment, chosen by the ancestor two levels above the tile. Under the setting or
        /// source parent in SwitchTileType mode, it announces a view change. In every other case it
        /// is the app title, and only on first focus outside partial UI. It has no leading comma
        /// because it is spoken first.
        /// </summary>
        static private string GetTextFirstPlay(TtsPlayer.Mode mode, Tile currentTile, bool isPartialUI = false)
        {
            string str = "";
            Tile parentTile = NewPageModel.GetInstance().GetParent(currentTile, 2);
            if (parentTile?.ID == "s/setting" && mode == TtsPlayer.Mode.SwitchTileType)
            {
                str += ResourceEdenView.Text(ResourceEdenView.TextType.CHANGE_SETTING_VIEW);
            }
            else if (parentTile?.ID == "s/source" && mode == TtsPlayer.Mode.SwitchTileType)
            {
                str += ResourceEdenView.Text(ResourceEdenView.TextType.CHANGE_SOURCE_VIEW);
            }
            else
            {
                if (CurrentState.FirstFocus && !isPartialUI)
                {
                    str += CurrentState.APP_TITLE;
                }
            }


            return str;
        }

        /// <summary>
        /// Closing hint telling the user to move for more information. It is never added under the
        /// setting or source parent, whatever the mode; otherwise it needs first focus and
        /// non-partial UI. A bare comma precedes it, and the three resource parts are joined with
        /// no separator.
        /// </summary>
        static private string GetTextFirstPlayForPressButton(TtsPlayer.Mode mode, Tile currentTile, bool isPartialUI = false)
        {
            string str = "";
            Tile parentTile = NewPageModel.GetInstance().GetParent(currentTile, 2);

            if (parentTile?.ID == "s/setting" || parentTile?.ID == "s/source")
            {
                return str;
            }
            else
            {
                if (CurrentState.FirstFocus && !isPartialUI)
                {
                    str += ",";
                    str += ResourceEdenView.Text(ResourceEdenView.TextType.MOVE_TILE_FOR_MORE_INFO1);
                    str += ResourceEdenView.Text(ResourceEdenView.TextType.MOVE_TILE_FOR_MORE_INFO2);
                    str += ResourceEdenView.Text(ResourceEdenView.TextType.MOVE_TILE_FOR_MORE_INFO3);
                }
            }


            return str;
        }

        /// <summary>
        /// Speaks the selected page tile's current element title when the category changed or on
        /// first focus. The flag is cleared only when a page tile is selected, so with none
        /// selected it stays set for a later call. A null current element still yields a lone comma
        /// and space.
        /// </summary>
        static private string GetCurrentCategory()
        {
            string str = "";
            if (VPGUIConfig.CategoryChanged || CurrentState.FirstFocus)
            {
                if (CurrentStateManager.SelectedPageTile != null)
                {
                    str +=$", {CurrentStateManager.SelectedPageTile.CurrentElement?.Title}";
                    VPGUIConfig.CategoryChanged = false;
                }
            }
            return str;
        }

        /// <summary>
        /// The layer title is spoken on first focus or when the tile type switches, and only if it
        /// is non-empty.
        /// </summary>
        static private string GetLayerTitle(TtsPlayer.Mode mode, string layerTitle)
        {
            string str = "";
            if (CurrentState.FirstFocus || mode == TtsPlayer.Mode.SwitchTileType)
            {
                if (!string.IsNullOrEmpty(layerTitle))
                {
                    str += $", {layerTitle}";
                }
            }
            return str;
        }

        /// <summary>
        /// A count below 1 means there is no count to speak. Otherwise, for example, totalCount 12
        /// on first focus is formatted into the GRIDVIEW_ITEM text as "12".
        /// </summary>
        static private string GetTextTotalItemCount(TtsPlayer.Mode mode, TTSItemData item)
        {
            string str = "";
            if (item.totalCount < 1)
            {
                return str;
            }

            if (CurrentState.FirstFocus || mode == TtsPlayer.Mode.UpDownNavi || mode == TtsPlayer.Mode.SwitchTileType || mode == TtsPlayer.Mode.FocusingGroup)
            {
                str += ", " + string.Format(ResourceEdenView.Text(ResourceEdenView.TextType.GRIDVIEW_ITEM), item.totalCount.ToString());
            }
            return str;
        }

        /// <summary>
        /// Title and subtitle are each checked for whitespace-only values. The subtitle is appended
        /// even when the title was skipped.
        /// </summary>
        static private string GetTextGroupTitle(TtsPlayer.Mode mode, string groupTitle, string groupSubtitle)
        {
            string str = "";
            if (CurrentState.FirstFocus || mode == TtsPlayer.Mode.UpDownNavi || mode == TtsPlayer.Mode.SwitchTileType || mode == TtsPlayer.Mode.UnFocusing || mode == TtsPlayer.Mode.FocusingGroup)
            {
                if (!string.IsNullOrWhiteSpace(groupTitle))
                {
                    str = ", " + groupTitle;
                }
                if (!string.IsNullOrWhiteSpace(groupSubtitle))
                {
                    str += ", " + groupSubtitle;
                }
            }
            return str;
        }

        /// <summary>
        /// Builds the content text for the tile. In left/right navigation and tile-type switching,
        /// it reads the whole content-detail JSON: title, included apps, price, discount, season,
        /// rating, year, HDR and IMDb score. In group or item focusing, it reads only the title. If
        /// neither produced text, it falls back to the plain title, subtitle and second subtitle.
        /// The JsonMap stays null when no mode matched, hence the null-conditional Dispose.
        /// </summary>
        static private string GetTextContentOrSubtitle(TtsPlayer.Mode mode, TileViewModel tile)
        {
            string str = "";
            JsonMap jsonMap = null;

            if (mode == TtsPlayer.Mode.LeftRightNavi || mode == TtsPlayer.Mode.SwitchTileType)
            {
                jsonMap ??= new JsonMap();
                // A missing content detail or a failed parse skips every JSON field and leads to
                // the plain-text fallback below.
                if (tile?.CurrentElement?.ContentDetailObject is not null && jsonMap.Parse(tile.CurrentElement.ContentDetailObject))
                {
                    var titleNode = jsonMap.GetNode("content_title");
                    string title = jsonMap.GetValueStr((JsonMapNode)titleNode);
                    if (!string.IsNullOrWhiteSpace(title))
                    {
                        str += $", {title}";
                    }


                    var appNameList = jsonMap.GetNode("app_name_list");
                    int count = jsonMap.GetChildNodeCount(appNameList);
                    // The "includes" phrase is added only if the first app name is non-empty.
                    // After that, every entry is appended, empty or not.
                    if (count > 0)
                    {
                        var node = jsonMap.GetChildNode(appNameList, 0);
                        var value = jsonMap.GetValueStr(node);
                        if (!string.IsNullOrEmpty(value))
                        {
                            str += $", {ResourceEdenView.Text(ResourceEdenView.TextType.TTS_INCLUDE)}";

                            for (int i = 0; i < count; i++)
                            {
                                var appNameNode = jsonMap.GetChildNode(appNameList, i);
                                str += $", {jsonMap.GetValueStr(appNameNode)}";
                            }

                            // A missing count gives null, and null > 0 is false, so nothing is
                            // added. A count of 3 is formatted into PLUS_APP as "3".
                            int? extraLogoCount = jsonMap.GetValueInt(jsonMap.GetNode("extra_logo_count"));
                            if (extraLogoCount > 0)
                            {
                                str += ", " + string.Format(ResourceEdenView.Text(ResourceEdenView.TextType.PLUS_APP), extraLogoCount.ToString());
                            }
                        }
                    }

                    string price = jsonMap.GetValueStr(jsonMap.GetNode("price"));
                    if (!string.IsNullOrWhiteSpace(price))
                    {
                        str += $", {price}";
                    }

                    string discountInfo = jsonMap.GetValueStr(jsonMap.GetNode("discount_info"));
                    if (!string.IsNullOrWhiteSpace(discountInfo))
                    {
                        str += $", {discountInfo}";
                    }

                    string seasonInfo = jsonMap.GetValueStr(jsonMap.GetNode("season_info"));
                    if (!string.IsNullOrWhiteSpace(seasonInfo))
                    {
                        str += $", {seasonInfo}";
                    }

                    string parentalRating = jsonMap.GetValueStr(jsonMap.GetNode("parental_rating"));
                    if (!string.IsNullOrWhiteSpace(parentalRating))
                    {
                        str += $", {parentalRating}";
                    }

                    string year = jsonMap.GetValueStr(jsonMap.GetNode("year"));
                    if (!string.IsNullOrWhiteSpace(year))
                    {
                        str += $", {year}";
                    }

                    string hdr = jsonMap.GetValueStr(jsonMap.GetNode("hdr"));
                    if (!string.IsNullOrWhiteSpace(hdr))
                    {
                        str += $", {hdr}";
                    }

                    // The HDR logo value itself is not spoken; its presence only adds a fixed
                    // picture-quality phrase.
                    string hdrLogo = jsonMap.GetValueStr(jsonMap.GetNode("hdr_logo"));
                    if (!string.IsNullOrWhiteSpace(hdrLogo))
                    {
                        str += $", {ResourceEdenView.Text(ResourceEdenView.TextType.ACCSIBILITY_PICTURE_QUALITY)}";
                    }

                    string imdbScore = jsonMap.GetValueStr(jsonMap.GetNode("imdb_score"));
                    if (!string.IsNullOrWhiteSpace(imdbScore))
                    {
                        // The label and the score are joined with no separator.
                        str += $", {ResourceEdenView.Text(ResourceEdenView.TextType.ACCSIBILITY_IMDB_SCORE)}{imdbScore}";
                    }
                    FSLogger.Debug($"tts= {str}");
                }
            }

            // The two mode sets do not overlap, so at most one of these JSON branches runs.
            if (mode == TtsPlayer.Mode.FocusingGroup || mode == TtsPlayer.Mode.FocusingItem)
            {
                jsonMap ??= new JsonMap();

                if (tile?.CurrentElement?.ContentDetailObject is not null && jsonMap.Parse(tile.CurrentElement.ContentDetailObject))
                {
                    var titleNode = jsonMap.GetNode("content_title");
                    string title = jsonMap.GetValueStr((JsonMapNode)titleNode);

                    if (!string.IsNullOrWhiteSpace(title))
                    {
                        str += $", {title}";
                    }
                }
            }

            // The fallback also runs when the JSON parsed but every field was blank, because only
            // the accumulated text is checked.
            if (string.IsNullOrEmpty(str))
            {
                if (!string.IsNullOrEmpty(tile?.CurrentElement?.Title))
                {
                    str += $", {tile.CurrentElement.Title}";
                }
                str += GetSubtitleText(tile);
                if (!string.IsNullOrEmpty(tile?.CurrentElement?.Subtitle2))
                {
                    str += $", {tile.CurrentElement.Subtitle2}";
                }
            }
            jsonMap?.Dispose();
            return str;
        }

        /// <summary>
        /// Parses leniently with NumberStyles.Any and the invariant culture, so "1,234" gives 1234.
        /// A null input becomes an empty string through interpolation; like any unparsable text, it
        /// is logged and yields 0.
        /// </summary>
        static private int StringToInt(string str)
        {
            try
            {
                int result = int.Parse($"{str}", global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                return result;
            }
            catch (Exception)
            {
                FSLogger.Error($"{str} is not in the correct format");
            }
            return 0;
        }

        /// <summary>
        /// Position within the list, skipped for status changes, unfocusing and focus on/off, and
        /// when the count is below 1. The index is zero-based, so staticItemIndex 4 with totalCount
        /// 10 is formatted as "5" and "10".
        /// </summary>
        static private string GetTextOrder(TtsPlayer.Mode mode, TTSItemData item)
        {
            string str = "";


            if (mode == TtsPlayer.Mode.StatusChange || mode == TtsPlayer.Mode.UnFocusing || mode == TtsPlayer.Mode.FocusOnOff)
            {
                return str;
            }

            if (item.totalCount < 1)
            {
                return str;
            }

            str += ", ";
            str += ResourceEdenView.Text(ResourceEdenView.TextType.NUM_ITEM);
            str += " ";
            str += string.Format(ResourceEdenView.Text(ResourceEdenView.TextType.GRIDVIEW_ORDER), (item.staticItemIndex + 1).ToString(), item.totalCount.ToString());
            return str;
        }

        static private string GetTextExtension(TileViewModel tile)
        {
            string str = "";
            if (!string.IsNullOrEmpty(tile?.CurrentElement?.TooltipMsg))
            {
                str += $", {tile?.CurrentElement?.TooltipMsg}";
            }
            return str;
        }

        /// <summary>
        /// Position among all elements of the tile, read from IndexInAllElements as (zero-based
        /// index, count). It is spoken only when there is more than one element, and never while
        /// unfocusing. For example, (0, 3) formats as "1" and "3".
        /// </summary>
        static private string GetTextStatus(TtsPlayer.Mode mode, TileViewModel tile)
        {
            string str = "";
            if (mode == TtsPlayer.Mode.UnFocusing)
            {
                return str;
            }
            if (tile?.CurrentElement?.IndexInAllElements != null)
            {
                int size = tile.CurrentElement.IndexInAllElements.Item2;
                if (size > 1)
                {
                    str += $", {ResourceEdenView.Text(ResourceEdenView.TextType.TTS_NOW)}";
                    str += ", " + ResourceEdenView.Text(ResourceEdenView.TextType.NUM_ITEM);
                    int index = tile.CurrentElement.IndexInAllElements.Item1 + 1;
                    str += " " + string.Format(ResourceEdenView.Text(ResourceEdenView.TextType.GRIDVIEW_ORDER), index.ToString(), size.ToString());
                }
            }

            return str;
        }

        /// <summary>
        /// Reads btn_text from the UI extension JSON and speaks it followed by the localized word
        /// for button.
        /// </summary>
        static private string GetTextButton(TileViewModel tile)
        {
            string str = "";
            if (tile?.CurrentElement?.UiExtensionObject is not null)
            {
                var button = JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "btn_text");
                if (!string.IsNullOrEmpty(button))
                {
                    str = $", {button} {ResourceEdenView.Text(ResourceEdenView.TextType.TTS_BUTTON)}";
                }
            }
            return str;
        }

        /// <summary>
        /// Subtitle for the fallback text. A non-empty subtitle_tts in the UI extension JSON wins;
        /// otherwise the element's Subtitle is used. The JsonMap is disposed on both the early
        /// return and the normal path.
        /// </summary>
        static private string GetSubtitleText(TileViewModel tile)
        {
            string str = "";
            if (tile?.CurrentElement?.UiExtensionObject is not null)
            {
                var jsonMap = new JsonMap();
                if (jsonMap.Parse(tile.CurrentElement.UiExtensionObject))
                {
                    var node = jsonMap.GetNode("subtitle_tts");
                    var subtitle = jsonMap.GetValueStr((JsonMapNode)node);
                    if (!string.IsNullOrEmpty(subtitle))
                    {
                        str = $", {subtitle}";
                        jsonMap.Dispose();
                        return str;
                    }
                }
                jsonMap.Dispose();
            }

            if (!string.IsNullOrEmpty(tile?.CurrentElement?.Subtitle))
            {
                str = $", {tile.CurrentElement.Subtitle}";
            }
            return str;
        }
    }
}
