/*
 * Builds the description of a store pop-up as a LitJson object. The contents depend on a
 * MsgBoxType value and, for some types, on a JSON parameter from the caller. GetMsgBoxInfo is the
 * single entry point. It switches on the type and fills a shared set of keys: popupType, title,
 * message, the button texts, buttonNum, defaultFocus and sometimes preset. The values come from
 * localized resources, device and debug info, and the parameter. The provider keeps no state, yet
 * a few cases act outside the payload: one logs a KPI event, and two store a widget name on
 * MsgBoxPluginWrapper.Instance. A type with no case of its own still gets a placeholder payload.
 */
using System;
using static Tizen.TV.Service.CommonStore.CommonDefines;
using static Tizen.TV.Service.CommonStore.AppsLogger;
using static Tizen.TV.Service.CommonStore.CommonStatusFunction;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Shared through Instance, though the public constructor lets callers create more instances.
    /// Every instance behaves the same, because GetMsgBoxInfo reads no instance fields.
    /// </summary>
    public class MsgBoxInfoProvider
    {
        /// <summary>
        /// Carries one pop-up interaction as plain values: the pop-up type, a button index and a
        /// JSON parameter. Being a struct, it is copied on assignment, and its default value has a
        /// null param and a buttonIndex of 0.
        /// </summary>
        public struct MsgBoxEvent
        {
            public MsgBoxType msgBoxType;
            /// <summary>
            /// Nothing here limits the value. The payloads built below number their buttons from 0
            /// (button0Text, button1Text) up to buttonNum minus 1.
            /// </summary>
            public int buttonIndex;
            public JsonData param;
        }

        public MsgBoxInfoProvider()
        {
        }

        /// <summary>
        /// Created by the static initializer, so Instance never returns null.
        /// </summary>
        static MsgBoxInfoProvider msgBoxInfoinstance = new MsgBoxInfoProvider();
        /// <summary>
        /// Read-only accessor with no setter, so the shared provider cannot be replaced through it.
        /// </summary>
        public static MsgBoxInfoProvider Instance
        {
            get { return msgBoxInfoinstance; }
        }

        /// <summary>
        /// Returns a new JsonData on every call, so a caller can change the result without
        /// affecting later calls. Keys button1Text and preset appear only for the types that set
        /// them. A few cases leave message unset when jsonParam or the debug data is null, so
        /// readers of the payload must cope with missing keys. jsonParam defaults to null, and
        /// every case that reads it checks it for null first.
        /// </summary>
        public JsonData GetMsgBoxInfo(MsgBoxType msgBoxType, JsonData jsonParam = null)
        {
            // Logs the requested type on every call; each case then logs its own line, so one call
            // writes two entries.
            Log("msgBoxType " + msgBoxType.ToString(), LogLevel.LOG_ERROR);

            // Starts as an untyped LitJson value; the first assignment through a string key makes
            // it a JSON object.
            JsonData returnMsgBoxInfo = new JsonData();

            switch (msgBoxType)
            {
                // Sign-in prompt built from fixed resource texts; it is the only case that also
                // records a KPI event.
                case MsgBoxType.eMsgBoxTypeNeedSignInSso:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso", LogLevel.LOG_ERROR);
                        // popupType stores the enum's underlying integer value, not its name, so
                        // the receiver has to compare it against the same MsgBoxType numbering.
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeNeedSignInSso);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN");
                        // The confirm button reuses the sign-in text from the title. The second
                        // button carries the cancel text.
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                        returnMsgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        // In every case, buttonNum matches the number of button texts written: 2
                        // when button0Text and button1Text are both set, 1 when only button0Text
                        // is set.
                        returnMsgBoxInfo["buttonNum"] = 2;
                        // defaultFocus is a button index. Every case uses 0 except
                        // eMsgBoxTypeDeleteMyApps, which uses 1.
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        // Layout preset stored as a plain string. Cases that do not write this key
                        // send no preset at all.
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                        // Runs while the payload is being built, so one event is recorded for each
                        // sign-in payload requested, whether or not the pop-up is ever shown.
                        AppsKPILogger.AddEventLog("P10_SSO", null);
                        break;
                    }
                // Produces the same title, message and buttons as eMsgBoxTypeServerErrorNetwork
                // below; only popupType differs. Neither of the two cases sets a preset.
                case MsgBoxType.eMsgBoxTypeNetwork:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeNetwork", LogLevel.LOG_ERROR);

                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeNetwork);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        // Any "{0}" in the guide text is replaced with the device's product name.
                        // The null-conditional call leaves message null instead of throwing if the
                        // text lookup returns null.
                        returnMsgBoxInfo["message"] = StoreResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", DeviceInfo.Instance.ProductName);
                        // The troubleshoot button is button 0 and therefore gets the default
                        // focus.
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_TROUBLESHOOT");
                        returnMsgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        returnMsgBoxInfo["buttonNum"] = 2;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Kept identical to the eMsgBoxTypeNetwork case apart from popupType, so a text
                // change in one case must be repeated in the other if both pop-ups are to keep
                // matching.
                case MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeServerErrorNetwork);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", DeviceInfo.Instance.ProductName);
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_TROUBLESHOOT");
                        returnMsgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        returnMsgBoxInfo["buttonNum"] = 2;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                case MsgBoxType.eMsgBoxTypeBetaTestError:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeBetaTestError", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeBetaTestError);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        // Without jsonParam no message key is written, and the pop-up carries only
                        // a title and an OK button. With a parameter, the message is the
                        // error-code label, " : ", then the errorCode value; errorCode 1234 gives
                        // "<label> : 1234".
                        if (jsonParam != null)
                            returnMsgBoxInfo["message"] = StoreResources.GetText("COM_SID_ERROR_CODE") + " : " + jsonParam["errorCode"]?.ToString();
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                // Same payload shape and same parameter handling as eMsgBoxTypeBetaTestError
                // above; only popupType differs.
                case MsgBoxType.eMsgBoxTypeBetaTestReviewError:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeBetaTestReviewError", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeBetaTestReviewError);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        if (jsonParam != null)
                            returnMsgBoxInfo["message"] = StoreResources.GetText("COM_SID_ERROR_CODE") + " : " + jsonParam["errorCode"]?.ToString();
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                // Exit confirmation. Exit is button 0 and holds the default focus, so confirming
                // without moving focus chooses exit. By contrast, eMsgBoxTypeDeleteMyApps starts
                // on Cancel.
                case MsgBoxType.eMsgBoxTypePressReturnButton:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton", LogLevel.LOG_ERROR);

                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypePressReturnButton);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_EXIT");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("TV_SID_DO_YOU_WANT_TO_EXIT");
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_EXIT");
                        returnMsgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        returnMsgBoxInfo["buttonNum"] = 2;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                // Fixed texts with a single OK button and no preset. No parameter is read.
                case MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_TOO_MANY_ITEMS");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN");
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                case MsgBoxType.eMsgBoxTypeFailAddToHome:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailAddToHome", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeFailAddToHome);

                        // The title is chosen in priority order. The Wall check wins over the LFD
                        // check, and only devices that are neither reach the per-app lookup. Wall
                        // devices also get their own message text, while the other two branches
                        // share one message.
                        if (IsTheWallSupport())
                        {
                            returnMsgBoxInfo["title"] = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
                            returnMsgBoxInfo["message"] = StoreResources.GetText("WALL_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                        }
                        else if (IsLFDModel())
                        {
                            // On LFD models, flip products get the task-bar title and all other
                            // LFD models get the favorites title. The message is the same for
                            // both.
                            if (IsFlipProduct())
                            {
                                returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                            }
                            else
                            {
                                returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                            }
                            returnMsgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                        }
                        else
                        {
                            // The default title stays in place when there is no jsonParam or
                            // appId, when the id string is null, or when the app info lookup
                            // returns null. Otherwise HomeCategoryManager's result replaces it.
                            string title = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                            if(jsonParam != null && jsonParam["appId"] != null)
                            {
                                string id = jsonParam["appId"].ToString();
                                if(id != null)
                                {
                                    // Looks up the app's information by id. Its
                                    // app_widget_category, which may be null through ?., is passed
                                    // with the id to HomeCategoryManager to pick the title string.
                                    JsonData appInfo = WasWrapper.GetAppInfo(id);
                                    if(appInfo != null)
                                    {
                                        string category = appInfo["app_widget_category"]?.ToString();
                                        // Whatever GetTargetCategoryStr returns becomes the title;
                                        // no further check is made on it here.
                                        title = HomeCategoryManager.Instance.GetTargetCategoryStr(category, id);
                                    }
                                }
                            }
                            returnMsgBoxInfo["title"] = title;
                            returnMsgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                        }
                        // All three title branches end with the same single OK button and the
                        // small-bottom preset.
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                case MsgBoxType.eMsgBoxTypeFunctionNotSupport:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeFunctionNotSupport", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeFunctionNotSupport);
                        // Only the title depends on the Wall check. The message, a
                        // mode-not-supported text, is the same on every device.
                        if (IsTheWallSupport())
                            returnMsgBoxInfo["title"] = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
                        else
                            returnMsgBoxInfo["title"] = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("COM_SID_MODE_NOTSUPPORT");
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Fixed texts with a single OK button and the small-bottom preset. No parameter,
                // device check or side effect is involved.
                case MsgBoxType.eMsgBoxTypeAppCanNotDelete:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeAppCanNotDelete", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeAppCanNotDelete);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_DELETE");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_BASIC_SET_APPS_DEVICE_CANNOT_DELETED");
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                case MsgBoxType.eMsgBoxTypeFailToUninstall:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailToUninstall", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeFailToUninstall);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_UNABLE_DELETE_TRY_LATER");
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                        // Besides building the payload, this stores the caller's focusWgtName on
                        // the shared MsgBoxPluginWrapper.Instance, where any code reading
                        // lastFocusWgtName will see it. The stored name persists after this call.
                        // The next uninstall-failure or download-failure request that supplies a
                        // name overwrites it. A request without focusWgtName leaves the previous
                        // name in place.
                        if (jsonParam != null && jsonParam["focusWgtName"] != null)
                        {
                            Log("para.focusWgtName:" + jsonParam["focusWgtName"]?.ToString(), LogLevel.LOG_ERROR);
                            MsgBoxPluginWrapper.Instance.lastFocusWgtName = jsonParam["focusWgtName"].ToString();
                        }
                    }
                    break;
                // Information pop-up whose text comes from the caller. The title is
                // jsonParam.title, falling back to the localized information title. The message is
                // jsonParam.contentText, falling back to an empty string, so this case always
                // writes a message.
                case MsgBoxType.eMsgBoxTypeDim:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeDim", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeDim);

                        string title = StoreResources.GetText("COM_SID_INFORMATION_M_INFO");
                        if (jsonParam != null && jsonParam["title"] != null)
                            title = jsonParam["title"].ToString();

                        string contentText = "";
                        if (jsonParam != null && jsonParam["contentText"] != null)
                            contentText = jsonParam["contentText"].ToString();

                        returnMsgBoxInfo["title"] = title;
                        returnMsgBoxInfo["message"] = contentText;
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                // Message and preset depend on jsonParam. If it is null, neither key is set. For
                // errorCode 1544001 or 1544104, the reset-path message is used without a preset.
                // Any other non-empty code gives the maintenance text with the code filled in,
                // plus the preset. A missing or empty code gives the maintenance text with "({0})"
                // removed, plus the preset.
                case MsgBoxType.eMsgBoxTypeServerErrorGuide:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeServerErrorGuide);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        if (jsonParam != null)
                        {
                            // An errorCode that is present but converts to an empty string is
                            // handled like a missing one and falls through to the else branch
                            // below.
                            if (jsonParam["errorCode"] != null && jsonParam["errorCode"].ToString().Length > 0)
                            {
                                if (jsonParam["errorCode"].ToString() == "1544001" || jsonParam["errorCode"].ToString() == "1544104")
                                {
                                    returnMsgBoxInfo["message"] = StoreResources.GetText("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH");

                                }
                                else
                                {
                                    // Replaces "{0}" with the code itself. For errorCode "500",
                                    // each "{0}" in the text becomes "500", and any parentheses
                                    // around the placeholder stay in the message.
                                    returnMsgBoxInfo["message"] = StoreResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("{0}", jsonParam["errorCode"].ToString());
                                    returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                                }
                            }
                            else
                            {
                                // Removes the placeholder together with its parentheses. A text
                                // "under maintenance ({0})" becomes "under maintenance " with a
                                // trailing space. A bare "{0}" without parentheses would stay in
                                // the text.
                                returnMsgBoxInfo["message"] = StoreResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("({0})", "");
                                returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                            }

                        }
                        // The button keys are written in every branch, including a null jsonParam,
                        // where the payload then has no message.
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Fixed texts with a single OK button and the small-bottom preset.
                case MsgBoxType.eMsgBoxTypeAppNotSupport:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeAppNotSupport);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("TV_SID_APP_CCJUL_NOT_SUPPORT_UR_DEVICE");
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                // The message is the shortage text with the product name in place of "{0}", then
                // two newlines, then "<space required label> : <converted size>". size stays ""
                // when jsonParam or its size entry is missing, and that empty string is still
                // passed to ConvertFunction.ConvertSize.
                case MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE");
                        string size = "";
                        if (jsonParam != null && jsonParam["size"] != null)
                            size = jsonParam["size"].ToString();

                        string productName = DeviceInfo.Instance.ProductName;

                        string message = StoreResources.GetText("PJT_SID_NOT_ENOUGH_SOTRAGE_EXTERNAL").Replace("{0}", productName);
                        returnMsgBoxInfo["message"] = message + "\n\n" + StoreResources.GetText("TV_SID_SPACE_REQUIRED") + " : " + ConvertFunction.ConvertSize(size, "", "", true, false);

                        // Button 0 carries the delete-app text and has the default focus. Button 1
                        // carries the cancel text.
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("TV_SID_DELETE_APP");
                        returnMsgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        returnMsgBoxInfo["buttonNum"] = 2;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Same layout as the internal variant above, except the first paragraph depends on
                // tuner support. A device with a tuner gets a memory-low text with no product-name
                // substitution. Other devices get a text with "{0}" replaced by the product name.
                case MsgBoxType.eMsgBoxTypeInsufficientToDownload:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeInsufficientToDownload);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE");
                        string size = "";
                        if (jsonParam != null && jsonParam["size"] != null)
                            size = jsonParam["size"].ToString();

                        string productName = DeviceInfo.Instance.ProductName;
                        string message = "";
                        // IsTunerSupport is called here for the log line and again for the branch
                        // below.
                        Log("IsTunerSupport : " + IsTunerSupport().ToString(), LogLevel.LOG_ERROR);
                        if (IsTunerSupport())
                        {
                            message = StoreResources.GetText("REP.DEVICE.SCREEN_SID_CCDEC_MEMORY_LOW_TO_INSTALL_MORE_MEMORY_MSG");
                        }
                        else
                        {
                            message = StoreResources.GetText("PJT_TV_SID_TV_MEMORY_LOW_TO_INSTALL_MORE_MEMORY_MSG").Replace("{0}", productName);
                        }
                        returnMsgBoxInfo["message"] = message + "\n\n" + StoreResources.GetText("TV_SID_SPACE_REQUIRED") + " : " + ConvertFunction.ConvertSize(size, "", "", true, false);

                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("TV_SID_DELETE_APP");
                        returnMsgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        returnMsgBoxInfo["buttonNum"] = 2;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Delete confirmation. With an app_title, the question names that app in place of
                // "{0}". Otherwise a generic delete-the-selected-items text is used.
                case MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeDeleteMyApps);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_DELETE");
                        string content = "";
                        // ContainsKey is checked before the indexer is used. The null check that
                        // follows covers a key that is present but holds a null value.
                        if (jsonParam != null && jsonParam.ContainsKey("app_title") && jsonParam["app_title"] != null)
                        {
                            content = StoreResources.GetText("COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM").Replace("{0}", jsonParam["app_title"].ToString());
                        }
                        else
                        {
                            content = StoreResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                        }
                        Log("contentText :" + content, LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["message"] = content;
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_DELETE");
                        returnMsgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        returnMsgBoxInfo["buttonNum"] = 2;
                        // Focus starts on button 1, the cancel text, unlike every other two-button
                        // pop-up in this method. Confirming without moving focus therefore does
                        // not choose delete.
                        returnMsgBoxInfo["defaultFocus"] = 1;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                // The install-failure message is the fixed text, a space, then the caller's
                // errorCode. errorCode "-3" gives "<text> -3". Without a code, the message ends in
                // a trailing space.
                case MsgBoxType.eMsgBoxTypeFailDownload:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailDownload", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeFailDownload);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        string error = "";
                        if (jsonParam != null && jsonParam["errorCode"] != null)
                        {
                            error = jsonParam["errorCode"].ToString();
                        }
                        returnMsgBoxInfo["message"] = StoreResources.GetText("TV_SID_UNABLE_INSTALL_PLZ_AGAIN_LATER") + " " + error;
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                        // Same widget-name side effect as eMsgBoxTypeFailToUninstall: a supplied
                        // focusWgtName overwrites MsgBoxPluginWrapper.Instance.lastFocusWgtName.
                        if (jsonParam != null && jsonParam["focusWgtName"] != null)
                        {
                            Log("para.focusWgtName:" + jsonParam["focusWgtName"]?.ToString(), LogLevel.LOG_ERROR);
                            MsgBoxPluginWrapper.Instance.lastFocusWgtName = jsonParam["focusWgtName"].ToString();
                        }
                    }
                    break;
                case MsgBoxType.eMsgBoxTypeStoreVersion:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeStoreVersion);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        // Debug data comes from WasWrapper. When it is null, no message key is
                        // written, unlike eMsgBoxTypeSmarthubInfoView below, which writes a
                        // fallback text.
                        JsonData data = WasWrapper.GetDebugInfo();
                        if (data != null)
                        {

                            // Six lines joined with "\n": the apps version constant, the plugin
                            // version, then country, server type and model id from the debug data,
                            // and last the build version from system info. A field whose value is
                            // null adds no text, because ?.ToString() yields null and
                            // concatenating null appends nothing.
                            returnMsgBoxInfo["message"] = "Apps: "
                                + CommonDefines.AppsVersion + "\n"
                                + "SafCommonPlugin: " + CommonStatusFunction.GetPluginVersion("com.quavilor.tv.SAFCommonPlugin") + "\n"
                                + "Country: " + data["country"]?.ToString() + "\n"
                                + "Server Type: " + data["server_type"]?.ToString() + "\n"
                                + "Model Id: " + data["model_id"]?.ToString() + "\n"
                                + "SW Version: " + Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TV_SI_BUILD_VERSION);
                        }
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Title and message are literal English strings rather than resource lookups; only
                // the button text is localized.
                case MsgBoxType.eMsgBoxTypeGroupEmpty:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeGroupEmpty);
                        returnMsgBoxInfo["title"] = "Server Error";
                        returnMsgBoxInfo["message"] = "In server response data, there is no category data.";
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                // Diagnostic view made of eighteen numbered "[n] key : value" lines. Most values
                // come from the debug data; duid comes from DeviceInfo, hwduid from a vconf key
                // and sw_version from system info. When the debug data is null, the message is a
                // fixed note instead, so this case always writes a message.
                case MsgBoxType.eMsgBoxTypeSmarthubInfoView:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeSmarthubInfoView);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        string message = "";
                        JsonData data = WasWrapper.GetDebugInfo();
                        if (data != null)
                        {
                            message =
                                "[1] apps_db_status : " + data["apps_db_status"]?.ToString() + "\n" +
                                "[2] category_type : " + data["category_type"]?.ToString() + "\n" +
                                "[3] chip_info : " + data["chip_info"]?.ToString() + "\n" +
                                "[4] country : " + data["country"]?.ToString() + "\n" +
                                "[5] duid : " + DeviceInfo.Instance.Duid + "\n" +
                                "[6] hwduid : " + VconfWrapper.GetString(CommonDefines.DB_COMSS_HWDUID, true) + "\n" +
                                "[7] firmware_version : " + data["firmware_version"]?.ToString() + "\n" +
                                "[8] hubsite_status : " + data["hubsite_status"]?.ToString() + "\n" +
                                "[9] lineup_model : " + data["lineup_model"]?.ToString() + "\n" +
                                "[10] local_set : " + data["local_set"]?.ToString() + "\n" +
                                "[11] local_time : " + data["local_time"]?.ToString() + "\n" +
                                "[12] mac_addr : " + data["mac_addr"]?.ToString() + "\n" +
                                "[13] model_id : " + data["model_id"]?.ToString() + "\n" +
                                "[14] product_type : " + data["product_type"]?.ToString() + "\n" +
                                "[15] server_type : " + data["server_type"]?.ToString() + "\n" +
                                "[16] sync_status : " + data["sync_status"]?.ToString() + "\n" +
                                "[17] webapp_launchfail : " + data["webapp_launchfail"]?.ToString() + "\n" +
                                "[18] sw_version : " + Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TV_SI_BUILD_VERSION);
                        }
                        else
                        {
                            message = "GetDebugInfo exception.";
                        }
                        returnMsgBoxInfo["message"] = message;
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Shows the text saved under "EUUserCountData" in StoreLocalStorage, with a
                // newline added before and after it. The explicit string cast needs the stored
                // item to be a string or null. A null item gives a message of just two newlines.
                case MsgBoxType.eMsgBoxTypeEUUserCount:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeEUUserCount);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        string euData = (string)StoreLocalStorage.Instance.GetItem("EUUserCountData");
                        returnMsgBoxInfo["message"] = "\n" + euData + "\n";
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Unlike the other cases, this one has no braces, since it declares no locals. The
                // message only reports whether develop mode is currently on or off; both texts end
                // with the same instructions.
                case MsgBoxType.eMsgBoxTypeDevelop:
                    Log("CommonDefines.MsgBoxType.eMsgBoxTypeDevelop", LogLevel.LOG_ERROR);
                    returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeDevelop);
                    returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    if (CommonStatusFunction.IsDevelopMode())
                    {
                        returnMsgBoxInfo["message"] = "Develop Mode is in On status.\n To enable developer mode on a TV, turn it off and then restart it.\n You can turn the TV off by holding the power button for 2 seconds.";
                    }
                    else
                    {
                        returnMsgBoxInfo["message"] = "Develop Mode is in Off status.\n To enable developer mode on a TV, turn it off and then restart it.\n You can turn the TV off by holding the power button for 2 seconds.";
                    }
                    // Uses the close text rather than OK, as the default case does.
                    returnMsgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_CLOSE");
                    returnMsgBoxInfo["buttonNum"] = 1;
                    returnMsgBoxInfo["defaultFocus"] = 0;
                    break;
                // The termination text gets the literal "app" in place of "{0}", and the generic
                // delete question is appended after a space. Delete is button 0 and has the
                // default focus.
                case MsgBoxType.eMsgBoxTypeExpiredApp:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp", LogLevel.LOG_ERROR);
                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeExpiredApp);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_MIX_TERMINATED_NO_LONGER_AVAIL").Replace("{0}", "app") + " " + StoreResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_DELETE");
                        returnMsgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL");
                        returnMsgBoxInfo["buttonNum"] = 2;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                        returnMsgBoxInfo["preset"] = "P_PopupSmallBottom_01";
                    }
                    break;
                // Fixed texts with a single OK button and no preset.
                case MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV:
                    {
                        Log("CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV", LogLevel.LOG_ERROR);

                        returnMsgBoxInfo["popupType"] = Convert.ToInt32(MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV);
                        returnMsgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR");
                        returnMsgBoxInfo["message"] = StoreResources.GetText("COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK");
                        returnMsgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                        returnMsgBoxInfo["buttonNum"] = 1;
                        returnMsgBoxInfo["defaultFocus"] = 0;
                    }
                    break;
                // Any type without its own case still returns a complete one-button payload with
                // "Default" as title and message. popupType echoes the requested value, so an
                // unlisted type with value 99 gives popupType 99.
                default:
                    Log("There is not such MsgBoxType: " + msgBoxType.ToString(), LogLevel.LOG_ERROR);
                    returnMsgBoxInfo["popupType"] = Convert.ToInt32(msgBoxType);
                    returnMsgBoxInfo["title"] = "Default";
                    returnMsgBoxInfo["message"] = "Default";
                    returnMsgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_CLOSE");
                    returnMsgBoxInfo["buttonNum"] = 1;
                    returnMsgBoxInfo["defaultFocus"] = 0;
                    break;
            }
            // Never null. The object is built fresh in this call, and the provider keeps no
            // reference to it.
            return returnMsgBoxInfo;
        }
    }
}
