/*
 * Builds the description of a message box popup for the apps tab widget as a JsonObject, chosen by
 * a MsgBoxType value. One shared instance is exposed through Instance, and GetMsgBoxInfo holds all
 * the logic: each switch case fills the same family of keys (popupType, title, message, button
 * texts, buttonNum, defaultFocus and sometimes preset), mostly from localized strings looked up
 * with AppsLanguageResources.GetText. Several cases read extra values such as errorCode, title,
 * contentText, app_title or appId from the optional param object to shape the text. The class
 * keeps no state between calls, so each call returns a fresh object and calls may come in any
 * order.
 */
using System;
using Tizen.TV.UIFW;

using Tizen.NUI;
using System.Runtime.InteropServices;
using Tizen.TV.Service.ViewPlugin.Page;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// Holds no fields besides the shared instance, so it only turns a popup type plus optional
    /// parameters into a JsonObject and leaves showing the popup to the caller.
    /// </summary>
    public class AppsTabMsgBoxInfoProvider
    {
        /// <summary>
        /// Created once when the type is initialized, so Instance never returns null and needs no
        /// lazy creation or locking.
        /// </summary>
        private static AppsTabMsgBoxInfoProvider msgBoxInfoProviderInstance = new AppsTabMsgBoxInfoProvider();

        /// <summary>
        /// The constructor is public and empty, so code may also create its own instances; since
        /// the class has no per-instance state they behave the same as the shared one.
        /// </summary>
        public AppsTabMsgBoxInfoProvider()
        {
        }

        /// <summary>
        /// Shared access point used in place of constructing the provider each time.
        /// </summary>
        public static AppsTabMsgBoxInfoProvider Instance
        {
            get { return msgBoxInfoProviderInstance; }
        }

        /// <summary>
        /// Returns a new JsonObject describing the popup for msgBoxType; param is only read by the
        /// cases that need extra data and may be null for every other type. Keys are set only where
        /// a case assigns them, so a consumer must cope with missing title, message, button1Text or
        /// preset: for example the terms agreement popup has no title, and a beta test error with
        /// null param has no message. An unknown type falls through to the default case rather than
        /// throwing.
        /// </summary>
        public JsonObject GetMsgBoxInfo(ATWidgetCommonDefine.MsgBoxType msgBoxType, JsonObject param = null)
        {
            // Every call logs the requested type first, and most cases log their own name again,
            // so the log shows both the request and the branch taken.
            ATWidgetLogger.Error("GetMsgBoxInfo : " + msgBoxType.ToString());
            // A new object per call, so callers may change the returned popup data without
            // affecting later calls.
            JsonObject item = new JsonObject();

            // Each case ends in break, so exactly one branch fills the object; cases never fall
            // through into each other.
            switch (msgBoxType)
            {
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeTermsAgreement:
                    {
                        // popupType echoes the enum's underlying integer value back to the
                        // consumer, so the answer to a button press can be matched to the popup
                        // that produced it.
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeTermsAgreement);
                        // This popup sets a message and one button but no title key at all.
                        item["message"] = AppsLanguageResources.GetText("COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN_KR_EDEN");

                        item["button0Text"] = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");

                        // buttonNum is the count of buttonNText keys set in this case; every case
                        // shown keeps the two in step (one button uses button0Text only, two use
                        // button0Text and button1Text).
                        item["buttonNum"] = 1;
                        // defaultFocus is a zero-based index into the buttons, so 0 puts the
                        // initial focus on button0Text.
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Two-button sign-in prompt: button0 starts sign-in and button1 cancels, with
                // focus on sign-in.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNeedSignInSso");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNeedSignInSso);

                        item["title"] = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                        item["message"] = AppsLanguageResources.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN");

                        item["button0Text"] = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");

                        item["buttonNum"] = 2;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Offers update now or later; focus starts on the update button.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_M_INFO");
                        item["message"] = AppsLanguageResources.GetText("COM_TV_SID_NEW_VERSION_APP_AVIAL_UPDATE");

                        item["button0Text"] = AppsLanguageResources.GetText("COM_SID_UPDATE");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_UPDATE_LATER");

                        item["buttonNum"] = 2;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // The network guide text contains a {0} slot that is filled with the literal text
                // ProductName; ?.Replace keeps a null lookup from throwing and leaves the message
                // null instead.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNetwork:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNetwork");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNetwork);
                        item["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");

                        // Example: a looked-up text "Check {0} network" becomes "Check ProductName
                        // network"; a text without {0} is left unchanged.
                        item["message"] = AppsLanguageResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", "ProductName");


                        item["button0Text"] = AppsLanguageResources.GetText("COM_TV_SID_TROUBLESHOOT");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");

                        item["buttonNum"] = 2;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Produces the same title, message, buttons and focus as the network popup above;
                // only popupType differs, so the consumer can tell the two apart.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorNetwork");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorNetwork);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");

                        item["message"] = AppsLanguageResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", "ProductName");


                        item["button0Text"] = AppsLanguageResources.GetText("COM_TV_SID_TROUBLESHOOT");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");

                        item["buttonNum"] = 2;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // The error code, when given, is appended to the localized error code label.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeBetaTestError:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeBetaTestError");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeBetaTestError);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                        // With null param no message key is set at all, so the popup has only a
                        // title and an OK button.
                        if (param != null)
                        {
                            
                            // String concatenation treats null as empty, so a param without
                            // errorCode gives "label : " with nothing after the colon; with
                            // errorCode 42 the result is the label, " : ", then the text
                            // ToFullString returns for 42.
                            item["message"] = AppsLanguageResources.GetText("COM_SID_ERROR_CODE") + " : " + param["errorCode"]?.ToFullString();
                        }

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Exit confirmation shown for the return key: button0 exits, button1 cancels, and
                // focus starts on exit.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypePressReturnButton:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypePressReturnButton");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypePressReturnButton);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_EXIT");
                        item["message"] = AppsLanguageResources.GetText("TV_SID_DO_YOU_WANT_TO_EXIT");

                        item["button0Text"] = AppsLanguageResources.GetText("COM_SID_EXIT");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");

                        item["buttonNum"] = 2;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Shown when no more items can be added; a single OK button closes it.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_TOO_MANY_ITEMS");
                        item["message"] = AppsLanguageResources.GetText("TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN");

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Uses the add-to-home title with a not-supported message and one OK button.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFunctionNotSupport:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFunctionNotSupport");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFunctionNotSupport);

                        item["title"] = AppsLanguageResources.GetText("COM_TV_SID_ADD_TO_HOME");
                        item["message"] = AppsLanguageResources.GetText("COM_SID_MODE_NOTSUPPORT");

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Informs that a built-in app cannot be deleted; only acknowledgment is possible.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeAppCanNotDelete:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeAppCanNotDelete");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeAppCanNotDelete);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                        item["message"] = (AppsLanguageResources.GetText("COM_TV_SID_BASIC_SET_APPS_DEVICE_CANNOT_DELETED"));

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;
                        // preset is set only by some cases; where it is absent the consumer's own
                        // default layout applies.
                        item["preset"] = "P_PopupSmallBottom_01";

                        break;
                    }
                // Uninstall failure: error title, try-later message and one OK button.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailToUninstall:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailToUninstall");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailToUninstall);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                        item["message"] = AppsLanguageResources.GetText("COM_TV_SID_UNABLE_DELETE_TRY_LATER");
                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }

                // Generic information popup whose title and body both come from the caller.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDim:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDim");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDim);

                        // The localized information title is the fallback, used when param is null
                        // or has no title key.
                        string title = AppsLanguageResources.GetText("COM_SID_INFORMATION_M_INFO");
                        // The null test on param runs first, so the indexer is never called on a
                        // null object; a missing key or a JSON null value both read as null and
                        // keep the fallback.
                        if (param != null && param["title"] != null)
                        {
                            title = param["title"].ToFullString();
                        }

                        // Without contentText the message is set to an empty string, so the key is
                        // always present in this case, unlike the beta test error case.
                        string message = "";
                        if (param != null && param["contentText"] != null)
                        {
                            message = param["contentText"].ToFullString();
                        }
                        item["title"] = title;
                        item["message"] = message;                        

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;
                        item["preset"] = "P_PopupSmallBottom_01";

                        break;
                    }
                // Server error guide whose message depends on the error code in param; with null
                // param only title and OK button are set and no message or preset.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorGuide:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorGuide");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeServerErrorGuide);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                        if (param != null)
                        {
                            // An error code counts only if present and its text is non-empty;
                            // otherwise the maintenance text is used without a code.
                            if (param["errorCode"] != null && param["errorCode"].ToFullString().Length > 0)
                            {
                                // Two specific code texts select a different message; the
                                // comparison is on the exact text, so the same numbers in any
                                // other text form take the maintenance branch.
                                if (param["errorCode"].ToFullString() == "1544001" || param["errorCode"].ToFullString() == "1544104")
                                {
                                    // This branch sets no preset, unlike both other message
                                    // branches in this case.
                                    item["message"] = (AppsLanguageResources.GetText("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH"));

                                }
                                else
                                {
                                    // Other codes fill the maintenance text's {0} slot; for a code
                                    // text "503" the message shows 503 where {0} stood, and the
                                    // small bottom preset is used.
                                    item["message"] = AppsLanguageResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("{0}", param["errorCode"].ToFullString());
                                    item["preset"] = "P_PopupSmallBottom_01";
                                }
                            }
                            else
                            {
                                // With no usable code the whole "({0})" group, parentheses
                                // included, is removed, so no empty brackets appear; a text that
                                // writes the slot without parentheses keeps its {0}.
                                item["message"] = AppsLanguageResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("({0})", "");
                                item["preset"] = "P_PopupSmallBottom_01";
                            }
                        }

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // App not supported on this device: error title and one OK button.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeAppNotSupport:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeAppNotSupport");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeAppNotSupport);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                        item["message"] = AppsLanguageResources.GetText("TV_SID_APP_CCJUL_NOT_SUPPORT_UR_DEVICE");
                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Storage warning that offers to delete an app or cancel, with focus on delete.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE");
                        if (param != null && param["size"] != null)
                        {
                            var size = param["size"].ToFullString();
                        }
                        var testData = "test code";
                        var contentText = AppsLanguageResources.GetText("PJT_SID_NOT_ENOUGH_SOTRAGE_EXTERNAL").Replace("{0}", testData);

                        // Two texts joined with a blank line between them, so the space-required
                        // line shows as its own paragraph.
                        item["message"] = contentText + "\n\n" + AppsLanguageResources.GetText("TV_SID_SPACE_REQUIRED");
                        item["button0Text"] = AppsLanguageResources.GetText("TV_SID_DELETE_APP");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");

                        item["buttonNum"] = 2;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Same buttons and focus as the case above; the message is built from fixed text
                // and the space-required text.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownload:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownload");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeInsufficientToDownload);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE");
                        if (param != null && param["size"] != null)
                        {
                            _ = param["size"].ToFullString();
                        }
                        string testData = "test code";

                        item["message"] = testData + "\n\n" + AppsLanguageResources.GetText("TV_SID_SPACE_REQUIRED");
                        item["button0Text"] = AppsLanguageResources.GetText("TV_SID_DELETE_APP");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");

                        item["buttonNum"] = 2;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Delete confirmation; when the caller passes app_title the message names that
                // app, otherwise it asks about the selected items in general.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                        string contentText = "";

                        if (param != null && param["app_title"] != null)
                        {
                            // The app title text replaces {0} in the localized question, so for
                            // app_title News the slot shows News.
                            contentText = AppsLanguageResources.GetText("COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM").Replace("{0}", param["app_title"].ToFullString());
                        }
                        else
                        {
                            contentText = AppsLanguageResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                        }


                        // Logs the final question so the chosen text branch can be checked.
                        ATWidgetLogger.Error("contentText :" + contentText);
                        item["message"] = contentText;
                        item["button0Text"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");

                        item["buttonNum"] = 2;
                        // Focus starts on button1, the cancel button, so a single confirm press
                        // does not delete; this is the only case here whose defaultFocus is not 0.
                        item["defaultFocus"] = 1;
                        item["preset"] = "P_PopupSmallBottom_01";

                        break;
                    }
                // Install failure message with the error code, if any, appended after a space.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailDownload:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailDownload");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailDownload);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                        // Stays empty when no errorCode is given, which leaves the message ending
                        // in a trailing space.
                        string contentText = "";
                        if (param != null && param["errorCode"] != null)
                        {
                            contentText = param["errorCode"].ToFullString();
                        }
                        item["message"] = AppsLanguageResources.GetText("TV_SID_UNABLE_INSTALL_PLZ_AGAIN_LATER") + " " + contentText;

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;
                        // focusWgtName is only written to the log; it does not change any key of
                        // the returned object.
                        if (param != null && param["focusWgtName"] != null)
                        {
                            ATWidgetLogger.Error("para.focusWgtName:" + param["focusWgtName"]?.ToString());
                        }
                    }
                    // The break sits after the case block rather than inside it; the effect is the
                    // same as in the other cases.
                    break;
                // Shows the apps version from ATWidgetCommonDefine as "Apps: " followed by that
                // value.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeStoreVersion:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeStoreVersion");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeStoreVersion);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        item["message"] = "Apps: " + ATWidgetCommonDefine.AppsVersion;

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Title and message here are fixed English text, not looked up through GetText, so
                // they are not localized.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeGroupEmpty:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeGroupEmpty");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeGroupEmpty);

                        item["title"] = ("Server Error");
                        item["message"] = ("In server response data, there is no category data.");

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // The message is the fixed text DeviceInfo rather than a localized string.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeSmarthubInfoView:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeSmarthubInfoView");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeSmarthubInfoView);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        string contentText = "DeviceInfo";
                        item["message"] = contentText;

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // The message is wrapped in a newline on each side, putting blank lines above and
                // below it.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeEUUserCount:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeEUUserCount");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeEUUserCount);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        string contentText = "test code";
                        item["message"] = ("\n" + contentText + "\n");

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Information popup closed with a close button rather than OK.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDevelop:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDevelop");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeDevelop);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        item["message"] = ("test code");

                        item["button0Text"] = AppsLanguageResources.GetText("COM_SID_CLOSE");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // Tells that the app has ended and asks to delete it; the second text is the same
                // question used when no app title is known in the delete popup.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeExpiredApp:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeExpiredApp");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeExpiredApp);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        // {0} in the ended-service text is filled with the literal app, and a
                        // space joins it to the delete question.
                        item["message"] = (AppsLanguageResources.GetText("COM_TV_SID_MIX_TERMINATED_NO_LONGER_AVAIL").Replace("{0}", "app")
                                           + " " + AppsLanguageResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS"));

                        item["button0Text"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                        item["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");

                        item["buttonNum"] = 2;
                        item["defaultFocus"] = 0;
                        item["preset"] = "P_PopupSmallBottom_01";

                        break;
                    }
                // Network error variant with one OK button, where the other network popups offer
                // troubleshoot and cancel.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV);

                        item["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                        item["message"] = AppsLanguageResources.GetText("COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK");

                        item["button0Text"] = AppsLanguageResources.GetText("SID_OK");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
                // The title depends on the device type checked below, while the button, focus and
                // preset stay the same in every branch.
                case ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailAddToHome:
                    {
                        ATWidgetLogger.Error("ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailAddToHome");
                        item["popupType"] = Convert.ToInt32(ATWidgetCommonDefine.MsgBoxType.eMsgBoxTypeFailAddToHome);

                        // The IsTheWall check comes first, so those devices always get the WALL
                        // texts whatever the other checks would say.
                        if (Tizen.TV.Service.CoBA.Common.FSSystemProperty.IsTheWall)
                        {
                            item["title"] = AppsLanguageResources.GetText("WALL_SID_ADD_TO_HOME");
                            item["message"] = AppsLanguageResources.GetText("WALL_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                        }
                        else
                        {
                            // For devices IsLFDModel reports, the title comes from the flip check
                            // below and the message is the same already-added text used in the
                            // last branch.
                            if (AppsPPUtils.Instance.IsLFDModel())
                            {
                                // Flip products get the task bar title; other devices of this kind
                                // get the favorites title.
                                if (AppsPPUtils.Instance.IsFlipProduct())
                                {
                                    item["title"] = AppsLanguageResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                                }
                                else
                                {
                                    item["title"] = AppsLanguageResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                                }
                                item["message"] = AppsLanguageResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                            }
                            else
                            {
                                var title = AppsLanguageResources.GetText("COM_TV_SID_ADD_TO_HOME"); //For dynamic category. If default, return 'add' string.
                                // The app's category can change the title only when the caller
                                // passes appId; otherwise the add-to-home text stays.
                                if (param != null && param["appId"] != null)
                                {
                                    var appId = param["appId"].ToFullString();

                                    // If no app info is found the fallback title is kept and
                                    // category is never used.
                                    if (appId != null)
                                    {
                                        var category = "";

                                        var appInfo = ATHomeCategoryManager.Instance.GetAppInfo(appId);
                                        if (appInfo != null)
                                        {
                                            // ?.ToString() leaves category null when the app info
                                            // has no app_widget_category key, and that null is
                                            // passed on as is.
                                            category = appInfo["app_widget_category"]?.ToString();
                                            // ATHomeCategoryManager decides the title from the
                                            // category and app id, replacing the fallback.
                                            title = ATHomeCategoryManager.Instance.GetTargetCategory(category, appId);
                                        }
                                    }
                                }

                                item["title"] = title;

                                item["message"] = AppsLanguageResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                            }
                        }

                        item["button0Text"] = (AppsLanguageResources.GetText("SID_OK"));

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;
                        item["preset"] = "P_PopupSmallBottom_01";

                        break;
                    }
                
                // Any type without its own case still returns a usable one-button popup, with
                // popupType set to the given value so the consumer can match it.
                default:
                    {
                        ATWidgetLogger.Error("There is not such MsgBoxType: " + msgBoxType.ToString());
                        item["popupType"] = Convert.ToInt32(msgBoxType);

                        // Title and message are the fixed text Default, which makes an unhandled
                        // type visible on screen.
                        item["title"] = "Default";
                        item["message"] = "Default";

                        item["button0Text"] = AppsLanguageResources.GetText("COM_SID_CLOSE");

                        item["buttonNum"] = 1;
                        item["defaultFocus"] = 0;

                        break;
                    }
            }

            // Returned to the caller as built; no key is checked or filled in after the switch.
            return item;
        }
    }
}
