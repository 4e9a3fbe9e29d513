/*
 * Launches the system alert popup application through an AppControl request, passing the given
 * text, one Cancel button and this app's id as extra data. Any exception is logged and swallowed.
 */
using MultiControlApp.Common;
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Text.Json;

namespace MultiControlApp.Popups
{
    /// <summary>
    /// Has no state. Its only member is static and sends a fire-and-forget launch request.
    /// </summary>
    internal class InsufficientStoragePopup
    {
        /// <summary>
        /// fileSizeInformation is shown as the alert's body text. Nothing is returned to the
        /// caller, so failures are visible only in the log.
        /// </summary>
        public static void LaunchInsufficientStoragePopup(string fileSizeInformation)
        {
            try
            {

                AppControl appControl = new AppControl();
                appControl.Operation = "http://tizen.org/appcontrol/operation/default";
                // The default operation is sent explicitly to the system alert popup app by its
                // application id.
                appControl.ApplicationId = "org.tizen.alert-syspopup";

                // If ExtraData is null, the request is still sent, just without any of these keys.
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("type", "title_message_1button");
                    appControl.ExtraData.Add("text", fileSizeInformation);
                    appControl.ExtraData.Add("btn1_txt", "Cancel");
                    // The timeout value is passed as a string, and the receiving app interprets
                    // it.
                    appControl.ExtraData.Add("timeout", "15");
                    // Identifies this calling app to the alert popup through its own application
                    // id.
                    appControl.ExtraData.Add("app_name", Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
                }

                // Sends the request without a reply callback, so the result of the alert is not
                // observed here.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                // Only the exception message is logged, and the caller gets no error.
                Common.Logger.Info(e.Message);
            }
        }
    }
}
