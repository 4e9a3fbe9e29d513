/*
 * Shows a bottom confirmation popup for clearing recent search selections, with two checkbox tiles
 * (apps and contents) whose checked states are read from and written back to SearchStorage under
 * "clear_popup_selection". ShowPopup builds the popup, tiles and divider, adds them to the given
 * root layout and moves focus to the Cancel button. Return key presses and Execute events on a
 * tile flip its checkbox, and text-to-speech announces states when it is enabled. Clicking Delete
 * clears data by the checkbox combination, fires a view-update event and saves the choice. Any
 * click then calls HidePopup, which tears everything down and invokes the stored callback.
 */
using LitJson;
using SearchTextResources.TextResources;
using System;
using System.Text;
using Tizen.NUI;
using TextResources = SearchTextResources.TextResources;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Base for popups, with empty virtual show and hide methods that subclasses override;
    /// ShowPopup passes in the root layout to draw on and a callback to run once the popup is
    /// hidden.
    /// </summary>
    public class PopupBaseView
    {
        public PopupBaseView()
        {
        }

        /// <summary>
        /// Set by an overriding ShowPopup and invoked at the end of HidePopup, so the caller learns
        /// that the popup is gone.
        /// </summary>
        protected HidePopupcallback hidecallback;

        public delegate void HidePopupcallback();
        public virtual void HidePopup()
        {

        }

        public virtual void ShowPopup(JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {

        }

        public class MsgBoxEvent
        {
            public string msgBoxType;
            public int buttonIndex;
            public JsonData param;
        }
    }

    internal class ClearPopup : PopupBaseView
    {
        /// <summary>
        /// Root layout passed to ShowPopup; the popup is added to it and raised, but HidePopup
        /// never disposes it, so the caller keeps ownership.
        /// </summary>
        private RootLayout bgView;
        private PopupBottom clearPopup;
        private TextTileSingleLine appsTile, contentsTile;
        private Divider dividerH;

        public ClearPopup()
        {
        }

        /// <summary>
        /// Must run only after ShowPopup, since the tiles and popup are dereferenced without null
        /// checks. Handlers are detached before each Dispose so no event reaches a disposed tile;
        /// the callback runs last, after all views are released.
        /// </summary>
        public override void HidePopup()
        {
            contentsTile.KeyEvent -= OnTile_KeyEvent;
            contentsTile.FocusGained -= OnTile_FcousGained;
            contentsTile.Execute -= OnTile_Execute;
            contentsTile.Unparent();
            contentsTile.Dispose();

            dividerH?.Unparent();
            dividerH?.Dispose();

            appsTile.KeyEvent -= OnTile_KeyEvent;
            appsTile.FocusGained -= OnTile_FcousGained;
            appsTile.Execute -= OnTile_Execute;
            appsTile.Unparent();
            appsTile.Dispose();

            clearPopup.ButtonEvent -= ClearPopup_ButtonEvent;
            clearPopup.Unparent();
            clearPopup.Dispose();

            //callback
            hidecallback?.Invoke();
        }

        public override void ShowPopup(JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {
            bgView = rootLayout;
            hidecallback = callback;

            clearPopup = new PopupBottom("P_PopupSmallBottom_01")
            {
                UnitSize = new UnitSize(89, 66),
                Name = "clearPopup",
                TitleText = TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL,
                MessageText = TextResources.Resources.COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS,
                ButtonCount = 2,
                CustomHeight = 25
            };

            clearPopup.ButtonEvent += ClearPopup_ButtonEvent;
            clearPopup.SetButtonText(0, TextResources.Resources.TV_SID_CLEAR_KR_DELETE);
            clearPopup.SetButtonText(1, TextResources.Resources.COM_TV_SID_CANCEL);

            // The "Custom" element is the area that receives the tiles and divider through
            // AddToCustom; centering it aligns them inside the popup.
            var layout = clearPopup.GetElement("Custom") as Layout;
            if (layout != null && layout != null)
            {
                layout.LayoutParam.Align = Aligns.CENTER;
            }

            // Both boxes start checked, and they stay checked when nothing has been saved yet.
            bool bAppschecked = true;
            bool bContentschecked = true;
            try
            {
                string clearpopupData = SearchStorage.Instance.GetItem("clear_popup_selection");
                SearchLogger.Log("clear_popup_selection read out : " + clearpopupData);

                // An empty string means no earlier selection was stored. If a value does not parse
                // as a boolean, TryParse writes false, so that tile starts unchecked instead of
                // keeping the true default. Example: a stored
                // {"clearApps":false,"clearContents":true} opens with apps unchecked and contents
                // checked.
                if (clearpopupData != "")
                {
                    var saveJsondata = SafeJson.Parse(JsonHelper.ParseJson(clearpopupData));
                    bool.TryParse(Convert.ToString(saveJsondata["clearApps"]), out bAppschecked);
                    bool.TryParse(Convert.ToString(saveJsondata["clearContents"]), out bContentschecked);
                }
            }
            catch (Exception e)
            {
                // Any read or parse failure is only logged; the popup still opens with whatever
                // flag values were set before the failure.
                SearchLogger.Log("Catch Exception : " + e);
            }

            appsTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainText = TextResources.Resources.TV_SID_SEARCH_APPS
            };
            appsTile.ImageBoxVisibility = false;
            appsTile.UnitSize = new UnitSize(67, 9);
            appsTile.CheckBoxVisibility = true;
            appsTile.Checked = bAppschecked;

            // Hiding the second text line and relaying out turns the template into a single-line
            // checkbox row.
            appsTile.GetElement("SubText1").Hide();
            appsTile.UpdateLayout();
            appsTile.KeyEvent += OnTile_KeyEvent;
            appsTile.FocusGained += OnTile_FcousGained;
            appsTile.Execute += OnTile_Execute;
            // Tiles fill the custom area in insertion order: apps, then divider, then contents.
            clearPopup.AddToCustom(appsTile);

            dividerH = new Divider("DividerH")
            {
                UnitSizeHeight = 1,
                UnitSizeWidth = 67,
                Focusable = false
            };
            dividerH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            dividerH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_ELEMENT;

            clearPopup.AddToCustom(dividerH);

            contentsTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainText = TextResources.Resources.COM_TV_SID_CONTENT
            };
            contentsTile.ImageBoxVisibility = false;
            contentsTile.UnitSize = new UnitSize(67, 9);
            contentsTile.CheckBoxVisibility = true;
            contentsTile.Checked = bContentschecked;

            contentsTile.GetElement("SubText1").Hide();
            contentsTile.UpdateLayout();
            contentsTile.KeyEvent += OnTile_KeyEvent;
            contentsTile.FocusGained += OnTile_FcousGained;
            contentsTile.Execute += OnTile_Execute;
            clearPopup.AddToCustom(contentsTile);

            // The popup must be attached before the layout updates, and the root is raised so the
            // popup draws above other views.
            bgView.Add(clearPopup);
            FunctionProvider.Instance.UpdateLayout(clearPopup);
            FunctionProvider.Instance.UpdateLayout(bgView);

            bgView.RaiseToTop();
            // Index 1 is Cancel (text set above), so the initial focus is never on the destructive
            // Delete button.
            clearPopup.FocusedButtonIndex = 1;
        }

        /// <summary>
        /// Consumes only a Return key-down: it flips the matching tile and returns true. Every
        /// other key or state returns false so it propagates. A Return press whose source is not a
        /// tile still returns true without changing anything.
        /// </summary>
        private bool OnTile_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("");
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            if (e.Key.KeyPressedName != "Return")
            {
                return false;
            }

            var textTileSingleLine = source as TextTileSingleLine;
            if (textTileSingleLine != null)
            {
                SearchLogger.Log("textTileSingleLine.ID :  " + textTileSingleLine.ID);
                // Tiles are told apart by ID, so one handler serves both tiles.
                if (textTileSingleLine.ID == appsTile.ID)
                {
                    appsTile.Checked = !appsTile.Checked;
                }
                else if (textTileSingleLine.ID == contentsTile.ID)
                {
                    contentsTile.Checked = !contentsTile.Checked;
                }

                // Speaks the state after the flip, for example "unchecked" when a checked tile was
                // toggled.
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    if (textTileSingleLine.Checked)
                    {
                        stringBuilder.Append(TextResources.Resources.COM_TV_SID_CHECKED);
                    }
                    else
                    {
                        stringBuilder.Append(TextResources.Resources.COM_TV_SID_UNCHECKED);

                    }
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// When text-to-speech is on, reads the focused tile as "&lt;checkbox&gt;,
        /// &lt;checked|unchecked&gt;, &lt;main text&gt;." built from resource strings.
        /// </summary>
        private void OnTile_FcousGained(object sender, EventArgs e)
        {
            var textTileSingleLine = sender as TextTileSingleLine;
            if (textTileSingleLine != null)
            {
                SearchLogger.Log("textTileSingleLine.ID :  " + textTileSingleLine.ID);
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(TextResources.Resources.COM_TV_SID_CHECKBOX + ", ");
                    if (textTileSingleLine.Checked)
                    {
                        stringBuilder.Append(TextResources.Resources.COM_TV_SID_CHECKED + ", ");
                    }
                    else
                    {
                        stringBuilder.Append(TextResources.Resources.COM_TV_SID_UNCHECKED + ", ");
                    }
                    stringBuilder.Append(textTileSingleLine.MainText + ".");
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// Toggles a tile on Execute, the same way the Return key path does, and speaks the new
        /// state.
        /// </summary>
        private void OnTile_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SearchLogger.Log(" " + sender);

            var textTileSingleLine = sender as TextTileSingleLine;
            if (textTileSingleLine != null)
            {
                if (textTileSingleLine.ID == appsTile.ID)
                {
                    appsTile.Checked = !appsTile.Checked;
                }
                else if (textTileSingleLine.ID == contentsTile.ID)
                {
                    contentsTile.Checked = !contentsTile.Checked;
                }

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    if (textTileSingleLine.Checked)
                    {
                        stringBuilder.Append(TextResources.Resources.COM_TV_SID_CHECKED);
                    }
                    else
                    {
                        stringBuilder.Append(TextResources.Resources.COM_TV_SID_UNCHECKED);
                    }
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// True until the first FOCUSED button event, which then also reads the title and message;
        /// after that only button names are spoken, for the life of this instance.
        /// </summary>
        private bool bFirstFocused = true;

        private void ClearPopup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            SearchLogger.Log(" " + e.EventType);

            var popupBase = sender as PopupBase;
            if (e.EventType == PopupBase.EventTypes.CLICKED)
            {
                // Button 0 is Delete. Both boxes checked calls ClearAllData, apps only calls
                // ClearAppsData, contents only calls ClearContentsData. With neither checked
                // nothing is cleared and no update event fires.
                if (e.ButtonIndex == 0) //delete
                {
                    if (appsTile.Checked)
                    {
                        if (contentsTile.Checked)
                        {
                            RecentSearchSelectionCollection.Instance.ClearAllData();
                        }
                        else
                        {
                            RecentSearchSelectionCollection.Instance.ClearAppsData();
                        }

                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, CommonDefine.HistoryChangeType.Delete);

                    }
                    else if (contentsTile.Checked)
                    {
                        RecentSearchSelectionCollection.Instance.ClearContentsData();
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, CommonDefine.HistoryChangeType.Delete);
                    }

                    // The checkbox states are saved on every Delete, including both unchecked, so
                    // the next ShowPopup restores them.
                    try
                    {
                        JsonData popupData = new JsonData();
                        popupData["clearApps"] = appsTile.Checked;
                        popupData["clearContents"] = contentsTile.Checked;
                        string jsonStr = JsonHelper.Convert2Json(popupData);

                        SearchLogger.Log("storage set item");
                        SearchStorage.Instance.SetItem("clear_popup_selection", jsonStr);
                    }
                    catch (Exception e1)
                    {
                        SearchLogger.Log("Catch Exception : " + e1);
                    }
                }

                // Both Delete and Cancel clicks close the popup; only Delete changes data.
                HidePopup();
            }
            else if (e.EventType == PopupBase.EventTypes.FOCUSED)
            {
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder stringBuilder = new StringBuilder();

                    if (bFirstFocused)
                    {
                        // Newlines in the message become spaces so the text is spoken as one
                        // sentence.
                        stringBuilder.Append(clearPopup.TitleText).Append(", ").Append(clearPopup.MessageText.Replace("\n", " ")).Append(" ");
                        bFirstFocused = false;
                    }

                    // Appends the focused button's text and the word for "button". If the sender
                    // is not a PopupBase, the null text appends nothing and only ", button" is
                    // spoken.
                    stringBuilder.Append(popupBase?.GetButtonText(e.ButtonIndex))
                    .Append(", ").Append(TextResources.Resources.COM_TV_SID_BUTTON);
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString());
                }
            }
        }
    }
}
