using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Turns a received launch request into the home's request arguments (its extra data as text
    /// pairs) and records how the home was last entered.
    /// </summary>
    public static class AppControlConverter
    {
        /// <summary>
        /// How the home was last entered: "booting" or "resume".
        /// </summary>
        public static string InReference { get; private set; } = "";

        public static AppControlEventArgs OnAppControlReceived(AppControlReceivedEventArgs e, out bool sendReply, bool beforeFirstResume)
        {
            sendReply = false;
            ReceivedAppControl received = e?.ReceivedAppControl;
            if (received == null)
            {
                return null;
            }

            var control = new Dictionary<string, string>();
            foreach (var pair in received.ExtraData)
            {
                if (pair.Value is string value)
                {
                    control[pair.Key] = value;
                }
            }
            sendReply = received.IsReplyRequest;
            FSLogger.InfoC($"caller={received.CallerApplicationId}, extra={control.Count}, beforeFirstResume={(beforeFirstResume ? 'T' : 'F')}");

            return new AppControlEventArgs()
            {
                receivedApp = received,
                CallerAppId = received.CallerApplicationId,
                control = control,
            };
        }

        public static void SetInReference(string reference)
        {
            FSLogger.InfoC($"InReference={reference}");
            InReference = reference;
        }
    }
}
