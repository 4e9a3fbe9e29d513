/*
 * Builds the localized on-screen messages of the multi-control feature from TextResources strings.
 * Most device-dependent texts choose their wording with the same order of checks on
 * DeviceProfile.Instance: host mode activated first, then the projector device type, then
 * removable RF tuner support (the screen variant), and otherwise the TV variant. Variant sentences
 * are joined with single spaces. Templates with placeholders are filled through string.Format with
 * device names or sizes. A null or empty template usually makes the method return an empty string
 * instead of formatting.
 */
using System;
using MultiControlApp.Common;
using TextResources = MultiControlAppResources.TextResources;
using Tizen.Applications;

namespace MultiControlApp.Util
{
    internal class OSDTextHelper
    {
        /// <summary>
        /// Returns the about-screen header sentence, turning a null resource into an empty string.
        /// </summary>
        public static string AboutNeckText()
        {
            string text = TextResources.Resources.COM_SID_MC_CDNOV_CONTROL_VARIOUS_CONNECTED_DEVICES_WITH_YOUR_KEYBOARD_AND_MOUSE;
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text;
        }
        /// <summary>
        /// Header for the guest screen. Host mode takes priority over device type, so an activated
        /// host mode on a projector still gets the smart-monitor wording. The host-mode and TV
        /// branches use four sentences, while the projector and screen branches use only two.
        /// </summary>
        public static string GuestNeckText()
        {
            string resourceText = string.Empty;

            if (DeviceProfile.Instance.IsHostModeActivated)
            {
                // If any of these resources is null, concatenation treats it as empty, which
                // leaves the separating spaces in the result.
                resourceText = TextResources.Resources.REP_DEVICE_SMART_MONITOR_SID_MC_CEAUG_YOU_CAN_CONTROL_NEARBY_QUAVILOR_SCREENS_AND_GALAXY_MOBILES_AND_TABLETS_WITH_S_MOUSE_AND_KEYBOARD + " " +
                               TextResources.Resources.COM_SID_MC_CDNOV_ALL_DEVICES_MUST_BE_CONNECTED_TO_THE_SAME_NETWORK_WITH_MULTI_CONTROL_AND_WI_FI_TURNED_ON_AND_LO + " " +
                               TextResources.Resources.TV_SID_MC_CEJUN_YOU_CAN_ALSO_CONNECT_OTHER_DEVICES_BY_USING_WI_FI_DIRECT_OR_BY_MOVING_THE_CURSOR_TO_THE_LEFT_OR_ + " " +
                               TextResources.Resources.TV_SID_MC_CEJUN_FIND_OUT_MORE_IN_ABOUT_MULTI_CONTROL;
            }
            else
            {
                if (DeviceProfile.Instance.MyDeviceType == DeviceType.DEVICE_TYPE_PROJECTOR)
                {
                    resourceText = TextResources.Resources.REP_DEVICE_PROJECTOR_SID_MC_CDNOV_YOU_CAN_CONTROL_NEARBY_QUAVILOR_TV_AND_GALAXY_DEVICES_WITH_S_MOUSE_AND_KEYBOARD + " " +
                                   TextResources.Resources.COM_SID_MC_CDNOV_ALL_DEVICES_MUST_BE_CONNECTED_TO_THE_SAME_NETWORK_WITH_MULTI_CONTROL_AND_WI_FI_TURNED_ON_AND_LO;
                }
                else
                {
                    // When the device is neither in host mode nor a projector, the removable RF
                    // tuner flag is what separates the screen variant from the TV variant.
                    if (DeviceProfile.Instance.IsRemovableRfTunerSupported) //screen
                    {
                        resourceText = TextResources.Resources.REP_DEVICE_SCREEN_SID_MC_CDNOV_YOU_CAN_CONTROL_NEARBY_GALAXY_DEVICES_WITH_S_MOUSE_AND_KEYBOARD + " " +
                                       TextResources.Resources.COM_SID_MC_CDNOV_ALL_DEVICES_MUST_BE_CONNECTED_TO_THE_SAME_NETWORK_WITH_MULTI_CONTROL_AND_WI_FI_TURNED_ON_AND_LO;
                    }
                    else
                    {
                        resourceText = TextResources.Resources.REP_DEVICE_TV_SID_MC_CEAUG_YOU_CAN_CONTROL_NEARBY_QUAVILOR_SCREENS_AND_GALAXY_MOBILES_AND_TABLETS_WITH_S_MOUSE_AND_KEYBOARD + " " +
                                       TextResources.Resources.COM_SID_MC_CDNOV_ALL_DEVICES_MUST_BE_CONNECTED_TO_THE_SAME_NETWORK_WITH_MULTI_CONTROL_AND_WI_FI_TURNED_ON_AND_LO + " " +
                                       TextResources.Resources.TV_SID_MC_CEJUN_YOU_CAN_ALSO_CONNECT_OTHER_DEVICES_BY_USING_WI_FI_DIRECT_OR_BY_MOVING_THE_CURSOR_TO_THE_LEFT_OR_ + " " +
                                       TextResources.Resources.TV_SID_MC_CEJUN_FIND_OUT_MORE_IN_ABOUT_MULTI_CONTROL;
                    }
                }
            }
            return resourceText;
        }
        /// <summary>
        /// Host screen header; it uses the same four sentences as the host-mode branch of
        /// GuestNeckText, without checking DeviceProfile.
        /// </summary>
        public static string HostNeckText()
        {
            string resourceText = TextResources.Resources.REP_DEVICE_SMART_MONITOR_SID_MC_CEAUG_YOU_CAN_CONTROL_NEARBY_QUAVILOR_SCREENS_AND_GALAXY_MOBILES_AND_TABLETS_WITH_S_MOUSE_AND_KEYBOARD + " " +
                                  TextResources.Resources.COM_SID_MC_CDNOV_ALL_DEVICES_MUST_BE_CONNECTED_TO_THE_SAME_NETWORK_WITH_MULTI_CONTROL_AND_WI_FI_TURNED_ON_AND_LO + " " +
                                  TextResources.Resources.TV_SID_MC_CEJUN_YOU_CAN_ALSO_CONNECT_OTHER_DEVICES_BY_USING_WI_FI_DIRECT_OR_BY_MOVING_THE_CURSOR_TO_THE_LEFT_OR_ + " " +
                                  TextResources.Resources.TV_SID_MC_CEJUN_FIND_OUT_MORE_IN_ABOUT_MULTI_CONTROL;
            return resourceText;
        }
        /// <summary>
        /// About-screen body, chosen by the same host, projector, screen, TV order. The TV branch
        /// uses the text-or-images copy sentence, while host mode and the projector use the files
        /// variant. The screen branch has only two sentences and states the same-network
        /// requirement instead of the drag-and-drop notes.
        /// </summary>
        public static string AboutBodyText()
        {
            string resourceText = string.Empty;
            if (DeviceProfile.Instance.IsHostModeActivated)
            {
                resourceText = TextResources.Resources.REP_DEVICE_SMART_MONITOR_SID_MC_CEJUN_CONTROL_NEARBY_QUAVILOR_SCREENS_AND_GALAXY_DEVICES_WITH_S_MOUSE_AND_KEYBOARD + " " +
                                   TextResources.Resources.TV_SID_MC_CEJUN_USE_COPY_AND_PASTE_OR_DRAG_AND_DROP_TO_MOVE_TEXT_IMAGES_OR_FILES_TO_ANOTHER_CONNECTED_QUAVILOR_SC + " " +
                                   TextResources.Resources.TV_SID_MC_CEJUN_SIMPLY_PUSH_YOUR_CURSOR_TO_THE_EDGE_OF_THE_SCREEN_TO_START_CONTROLLING_YOUR_NEARBY_QUAVILOR_SCREE + " " +
                                   TextResources.Resources.COM_SID_MC_CDNOV_DRAG_AND_DROP_MAY_BE_LIMITED_ON_SOME_FEATURES;
            }
            else
            {
                if (DeviceProfile.Instance.MyDeviceType == DeviceType.DEVICE_TYPE_PROJECTOR) //projector
                {
                    resourceText = TextResources.Resources.REP_DEVICE_PROJECTOR_SID_MC_CEJUN_CONTROL_NEARBY_QUAVILOR_SCREENS_AND_GALAXY_DEVICES_WITH_S_MOUSE_AND_KEYBOARD + " " +
                                   TextResources.Resources.TV_SID_MC_CEJUN_USE_COPY_AND_PASTE_OR_DRAG_AND_DROP_TO_MOVE_TEXT_IMAGES_OR_FILES_TO_ANOTHER_CONNECTED_QUAVILOR_SC + " " +
                                   TextResources.Resources.TV_SID_MC_CEJUN_SIMPLY_PUSH_YOUR_CURSOR_TO_THE_EDGE_OF_THE_SCREEN_TO_START_CONTROLLING_YOUR_NEARBY_QUAVILOR_SCREE + " " +
                                   TextResources.Resources.COM_SID_MC_CDNOV_DRAG_AND_DROP_MAY_BE_LIMITED_ON_SOME_FEATURES;
                }
                else
                {
                    if (DeviceProfile.Instance.IsRemovableRfTunerSupported) //screen
                    {
                        resourceText = TextResources.Resources.REP_DEVICE_SCREEN_SID_MC_CDNOV_CONTROL_NEARBY_GALAXY_DEVICES_BY_MOVING_THE_CURSOR_OF_S_MOUSE_AND_KEYBOARD + " " +
                                       TextResources.Resources.COM_SID_MC_CDNOV_ALL_DEVICES_MUST_BE_CONNECTED_TO_THE_SAME_NETWORK_WITH_MULTI_CONTROL_AND_WI_FI_TURNED_ON_AND_LO;
                    }
                    else
                    {
                        resourceText = TextResources.Resources.REP_DEVICE_TV_SID_MC_CEJUN_CONTROL_NEARBY_QUAVILOR_SCREENS_AND_GALAXY_DEVICES_WITH_S_MOUSE_AND_KEYBOARD + " " +
                                       TextResources.Resources.TV_SID_MC_CEJUN_USE_COPY_AND_PASTE_OR_DRAG_AND_DROP_TO_MOVE_TEXT_OR_IMAGES_TO_ANOTHER_CONNECTED_QUAVILOR_SCREEN_O + " " +
                                       TextResources.Resources.TV_SID_MC_CEJUN_SIMPLY_PUSH_YOUR_CURSOR_TO_THE_EDGE_OF_THE_SCREEN_TO_START_CONTROLLING_YOUR_NEARBY_QUAVILOR_SCREE + " " +
                                       TextResources.Resources.COM_SID_MC_CDNOV_DRAG_AND_DROP_MAY_BE_LIMITED_ON_SOME_FEATURES;
                    }
                }
            }
            return resourceText;
        }
        /// <summary>
        /// Body shown while the guest feature is off; a null resource becomes an empty string.
        /// </summary>
        public static string GuestBodyTextOff()
        {
            string text = TextResources.Resources.COM_SID_MC_CDNOV_AFTER_TURNING_ON_THE_FEATURE_YOU_CAN_USE_MULTI_CONTROL_WHEN_CONNECTED_BY_OTHER_DEVICES;
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text;
        }
        /// <summary>
        /// Body shown while the guest feature is on. In host mode it is a fixed four-sentence
        /// PC-connection text. Otherwise a device-specific lead sentence from the projector, screen
        /// or TV check is followed by two shared sentences about arranging devices and turning the
        /// feature off.
        /// </summary>
        public static string GuestBodyTextOn()
        {
            string resourceText = string.Empty;

            if (DeviceProfile.Instance.IsHostModeActivated)
            {
                resourceText = TextResources.Resources.REP_DEVICE_SMART_MONITOR_SID_MC_CDNOV_IS_CONNECTED_TO_THE_PC_BY_MULTI_CONTROL + " " +
                               TextResources.Resources.COM_SID_MC_CDNOV_YOU_CAN_CONNECT_AND_REARRANGE_DEVICES_FROM_A_PC + " " +
                               TextResources.Resources.COM_SID_MC_CDNOV_IF_YOU_DO_NOT_WANT_TO_CONNECT_TO_THE_PC_SET_TO_OFF + " " +
                               TextResources.Resources.REP_DEVICE_SMART_MONITOR_SID_MC_CDNOV_TO_CONNECT_WITH_SET_TO_OFF_ON_THE_PC;
            }
            else
            {
                // The projector is checked before RF tuner support, so a projector that reports
                // tuner support still gets the projector lead sentence.
                if (DeviceProfile.Instance.MyDeviceType == DeviceType.DEVICE_TYPE_PROJECTOR)
                {
                    resourceText = TextResources.Resources.REP_DEVICE_PROJECTOR_SID_MC_CDNOV_IS_CONNECTED_OR_CONNECTABLE_BY_MULTI_CONTROL;
                }
                else if (DeviceProfile.Instance.IsRemovableRfTunerSupported)
                {
                    resourceText = TextResources.Resources.REP_DEVICE_SCREEN_SID_MC_CDNOV_IS_CONNECTED_OR_CONNECTABLE_BY_MULTI_CONTROL;
                }
                else
                {
                    resourceText = TextResources.Resources.REP_DEVICE_TV_SID_MC_CDNOV_IS_CONNECTED_OR_CONNECTABLE_BY_MULTI_CONTROL;
                }

                // Appended for every non-host device type, so the lead sentence is the only part
                // that varies.
                resourceText = resourceText + " " +
                               TextResources.Resources.COM_SID_MC_CDNOV_CONNECTION_AND_ARRANGEMENT_ARE_AVAILABLE_ON_THE_DEVICE_CONNECTED_TO_THIS_DEVICE + " " +
                               TextResources.Resources.COM_SID_MC_CDNOV_IF_YOU_DO_NOT_WANT_TO_CONNECT_TO_MULTI_CONTROL_SET_TO_OFF;
            }

            return resourceText;
        }
        /// <summary>
        /// The two sentences are joined directly with no space between them, unlike the other
        /// composite texts here.
        /// </summary>
        public static string SourceChangedDisconnectText()
        {
            string sourceText = TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL_IS_NOT_AVAILABLE_ON_THE_CURRENT_SOURCE;
            string disconnectedText = TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL_IS_DISCONNECTED;
            return sourceText + disconnectedText;
        }
        /// <summary>
        /// Inserts the multi-control feature name as format argument 0; an empty template returns
        /// empty rather than the bare name.
        /// </summary>
        public static string SESUpdatingMessageText()
        {
            string updateText = TextResources.Resources.COM_SID_MC_MIX_CDDEC_IS_UPDATING_PLEASE_WAIT_UNTIL_THE_UPDATE_IS_COMPLETE;
            string koTTS = TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL;
            if (string.IsNullOrEmpty(updateText))
            {
                return string.Empty;
            }
            return string.Format(updateText, koTTS);
        }
        /// <summary>
        /// Passes deviceGuest as format argument 0 and deviceHost as argument 1, then appends the
        /// switch label after a space. An empty template returns empty even if the label exists.
        /// </summary>
        public static string WifiTypeSwitchText(string deviceGuest, string deviceHost)
        {
            string wifiTypeText = TextResources.Resources.TV_SID_MC_CEAUG_MIX_TO_CONNECT_WITH_MULTI_CONTROL_SWITCH_GUEST_DEVICE_S_WI_FI_TO_THE_SAME_NETWORK_AS_HOST_DEVICE;
            string networkText = TextResources.Resources.TV_SID_MC_CEAUG_SWITCH_WI_FI;

            if (string.IsNullOrEmpty(wifiTypeText))
            {
                return string.Empty;
            }
            wifiTypeText = string.Format(wifiTypeText, deviceGuest, deviceHost);
            return wifiTypeText + " " + networkText;
        }
        /// <summary>
        /// Uses the same argument order as WifiTypeSwitchText and appends the same-Wi-Fi advice for
        /// mirroring devices after a space.
        /// </summary>
        public static string WifiTypeSelectText(string deviceGuest, string deviceHost)
        {
            string selectContentText = TextResources.Resources.TV_SID_MC_CEJUN_MIX_SWITCH_YOUR_DEVICE_NAME_TO_THE_SAME_WI_FI_AS_YOUR_DEVICE_NAME_FOR_A_FASTER_CONNECTION;
            string wifiText = TextResources.Resources.TV_SID_MC_CEAUG_DEVICES_USING_MIRRORING_SHOULD_CONNECT_TO_THE_SAME_WI_FI_FOR_MULTI_CONTROL;

            if (string.IsNullOrEmpty(selectContentText))
            {
                return string.Empty;
            }
            selectContentText = string.Format(selectContentText, deviceGuest, deviceHost);
            return selectContentText + " " + wifiText;
        }
        /// <summary>
        /// Formats the connecting message with deviceName as argument 0; a template that references
        /// a higher index would make string.Format throw FormatException.
        /// </summary>
        public static string ConnectingToMouseAndKeyboardText(string deviceName)
        {
            string konnectingText = TextResources.Resources.TV_SID_MC_MIX_CEJUL_CONNECTING_TO_MOUSE_AND_KEYBOARD;
            if (string.IsNullOrEmpty(konnectingText))
            {
                return string.Empty;
            }
            return string.Format(konnectingText, deviceName);
        }
        /// <summary>
        /// The connected and disconnected notices follow the same pattern: an empty template gives
        /// empty, otherwise deviceName fills argument 0.
        /// </summary>
        public static string DeviceIsConnectedText(string deviceName)
        {
            string VGText = TextResources.Resources.TV_SID_VG_MIX_IS_CONNECTED;
            if (string.IsNullOrEmpty(VGText))
            {
                return string.Empty;
            }
            return string.Format(VGText, deviceName);
        }
        public static string DeviceIsDisconnectedText(string deviceName)
        {
            string VGText = TextResources.Resources.COM_TV_SID_MIX_IS_DISCONNECTED_KR_S;
            if (string.IsNullOrEmpty(VGText))
            {
                return string.Empty;
            }
            return string.Format(VGText, deviceName);
        }
        /// <summary>
        /// Returns one sentence per device variant, chosen in the usual host, projector, screen, TV
        /// order. No string.Format is applied here, so any placeholder stays in the returned text.
        /// </summary>
        public static string FileWillNotBeCopied()
        {


            string resourceText = string.Empty;

            if (DeviceProfile.Instance.IsHostModeActivated)
            {
                resourceText = TextResources.Resources.REP_DEVICE_SMART_MONITOR_SID_MC_CEJUN_WHEN_YOU_DRAG_AND_DROP_A_FILE_ONTO_DEVICE_NAME_IT_WILL_NOT_BE_MOVED_OR_SAVED;
            }
            else
            {
                if (DeviceProfile.Instance.MyDeviceType == DeviceType.DEVICE_TYPE_PROJECTOR) //projector
                {
                    resourceText = TextResources.Resources.REP_DEVICE_PROJECTOR_SID_MC_CEJUN_WHEN_YOU_DRAG_AND_DROP_A_FILE_ONTO_DEVICE_NAME_IT_WILL_NOT_BE_MOVED_OR_SAVED;
                }
                else
                {
                    if (DeviceProfile.Instance.IsRemovableRfTunerSupported) //screen
                    {
                        resourceText = TextResources.Resources.REP_DEVICE_SCREEN_SID_MC_CEJUN_WHEN_YOU_DRAG_AND_DROP_A_FILE_ONTO_DEVICE_NAME_IT_WILL_NOT_BE_MOVED_OR_SAVED;
                    }
                    else
                    {
                        resourceText = TextResources.Resources.REP_DEVICE_TV_SID_MC_CEJUN_WHEN_YOU_DRAG_AND_DROP_A_FILE_ONTO_DEVICE_NAME_IT_WILL_NOT_BE_MOVED_OR_SAVED;
                    }
                }
            }

            return resourceText;
        }
        /// <summary>
        /// Builds three lines separated by HTML-style &lt;br&gt; tags: the not-enough-space
        /// heading, then the dragged size, then the available size. For example, 300 MB dragged and
        /// 120.5 MB free give a content line formatted with 300 and a storage line formatted with
        /// 120.5, both in the current culture's default number format. An empty size template is
        /// kept unformatted rather than its line being dropped.
        /// </summary>
        public static string InufficientStorageMessageText(double availableSizeInMB, double draggedSizeInMB)
        {
            string availableText = TextResources.Resources.TV_SID_MC_MIX_CEJUN_AVAILABLE_STORAGE_MB;
            if (!string.IsNullOrEmpty(availableText))
            {
                availableText = string.Format(availableText, availableSizeInMB);
            }
            string contentText = TextResources.Resources.TV_SID_MC_MIX_CEJUN_CURRENT_CONTENT_MB;
            if (!string.IsNullOrEmpty(contentText))
            {
                contentText = string.Format(contentText, draggedSizeInMB);
            }
            string messageText = TextResources.Resources.TV_SID_MC_CEJUN_NOT_ENOUGH_SPACE_TO_TRANSFER_FILE + "<br>" +
                                 contentText + "<br>" +
                                 availableText;
            return messageText;
        }
        public static string InstallPopupText(string appId)
        {
            string messageText = TextResources.Resources.TV_SID_MC_MIX_CEJUN_TO_RUN_THE_TRANSFERRED_FILE_INSTALL_AND_TRANSFER_THE_FILE_AGAIN_INSTALL;
            string openPlayerAppName = string.Empty;
            // A failed installed-app lookup is only logged at Info level and does not stop the
            // message from being built.
            try
            {
                openPlayerAppName = ApplicationManager.GetInstalledApplication(appId).Label;
            }
            catch (Exception ex)
            {
                Logger.Info(ex.Message);
            }
            // The message's argument 0 is the office viewer resource text, or an empty string when
            // that resource is empty; an empty template returns empty.
            if (!string.IsNullOrEmpty(messageText))
            {
                if (!string.IsNullOrEmpty(TextResources.Resources.COM_SID_APP_CEAUG_OFFICE_VIEWER))
                {
                    return string.Format(messageText, TextResources.Resources.COM_SID_APP_CEAUG_OFFICE_VIEWER);
                }
                else
                {
                    return string.Format(messageText, string.Empty);
                }
            }
            return string.Empty;
        }
    }
}
