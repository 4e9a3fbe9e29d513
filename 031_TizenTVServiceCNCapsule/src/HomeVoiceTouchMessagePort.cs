/*
 * Relays voice-click UI data between this service and the voice client over Tizen message ports.
 * MessageConnectionStub opens a local port when Instance is created. Each received bundle carrying
 * search or home-media data is forwarded unchanged to the voice client's port, then stored in the
 * matching UI data singleton. HomeUiData and IOTUiData are single-instance subclasses that differ
 * only in the sType they set, and Finish detaches the handler and stops listening.
 */
using System;
using System.Linq;
using Tizen.Applications;

namespace Tizen.TV.Service.CNCapsule
{
    public class HomeUiData : VoiceClickUiData
    {
        private HomeUiData()
        {
            sType = "Home";

        }
        public static readonly HomeUiData Instance = new HomeUiData();

    }

    public class IOTUiData : VoiceClickUiData
    {
        private IOTUiData()
        {
            sType = "IOT";
        }
        public static readonly IOTUiData Instance = new IOTUiData();
    }
    public class MessageConnectionStub
    {
        private string? cmd = null;
        private string? para = null;
        /// <summary>
        /// Attaches OnMessageReceived before calling Listen. Any exception is logged, and in that
        /// case the stub has no listening port.
        /// </summary>
        public MessageConnectionStub()
        {
            try
            {
                messagePort = new Tizen.Applications.Messages.MessagePort("CNVOICE_ASSISTANT_API", false);
                if(messagePort == null)
                {
                    Logger.Log("----- messagePort == null, error !!! return !!! ");
                    return;
                }
                Logger.Log("MessageConnection... ");
                messagePort.MessageReceived += OnMessageReceived;
                messagePort.Listen();
            }
            catch (Exception e)
            {
                Logger.Log("listenMessagePort Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Checks CNSearch_Data first and CNMedia_Data second, and handles only the first key
        /// present. Each value is sent to the voice client under the same key before being stored
        /// in SearchUiData or HomeUiData. Errors are logged and not rethrown.
        /// </summary>
        private void OnMessageReceived(object sender, Tizen.Applications.Messages.MessageReceivedEventArgs e)
        {
            try
            {
                Logger.Log("OnMessageReceived");

                string? message = null;
                e.Message?.TryGetItem("CNSearch_Data", out message);
                if (message != null)
                {
                    Logger.Log("[search items] "+message.ToString());
                    SendVoiceClickDataMessageToVC("CNSearch_Data", message);
                    SearchUiData.Instance.SetUiData(message);
                    return;
                }
                e.Message?.TryGetItem("CNMedia_Data", out message);
                if (message != null)
                {
                    Logger.Log("[home items] "+ message.ToString());
                    SendVoiceClickDataMessageToVC("CNMedia_Data", message);
                    HomeUiData.Instance.SetUiData(message);
                    return;
                }
            }
            catch(Exception ex)
            {
                Logger.Log("[Error]"+ex);
            }
        }

        /// <summary>
        /// Wraps msg under key in a new bundle and sends it to the VOICE_CLIENT_HMP_API port of
        /// org.tizen.voice-client. The bundle is disposed afterwards, and send failures are only
        /// logged.
        /// </summary>
        public void SendVoiceClickDataMessageToVC(string key,string msg)
        {
            Logger.Log("sendMessage " + key + " to voice-client");
            using (Tizen.Applications.Bundle b = new Tizen.Applications.Bundle())
            {
                b.AddItem(key, msg);
                try
                {
                    Logger.Log("send " + msg);
                    messagePort.Send(b, "org.tizen.voice-client", "VOICE_CLIENT_HMP_API");
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message);
                }
            }
        }

        /// <summary>
        /// Same destination as SendVoiceClickDataMessageToVC, but the bundle carries msg under
        /// command, plus fixed data and type strings.
        /// </summary>
        public void SendMessage(string msg)
        {
            Logger.Log("sendMessage to voice-client");
            using (Tizen.Applications.Bundle b = new Tizen.Applications.Bundle())
            {
                b.AddItem("command", msg);
                b.AddItem("data", "data from cnvoice-assistant");
                b.AddItem("type", "type from cnvoice-assistant");
                try
                {
                    Logger.Log("send "+msg);
                    messagePort.Send(b, "org.tizen.voice-client", "VOICE_CLIENT_HMP_API");
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message);
                }
            }
        }

        public void Init()
        {
            Logger.Log("Init...");

        }

        /// <summary>
        /// After this, no further messages reach OnMessageReceived, and no method here reopens the
        /// port.
        /// </summary>
        public void Finish()
        {
            messagePort.MessageReceived -= OnMessageReceived;
            messagePort.StopListening();
            Logger.Log("Finish...");
        }

        private Tizen.Applications.Messages.MessagePort messagePort;
        private Tizen.Applications.Messages.RemotePort _remotePort;
        private static MessageConnectionStub instance;

        /// <summary>
        /// Static initialization runs the constructor, so the port starts listening the first time
        /// the class is used.
        /// </summary>
        public static readonly MessageConnectionStub Instance = new MessageConnectionStub();

    }
}
