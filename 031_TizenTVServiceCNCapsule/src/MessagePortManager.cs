/*
 * Connects the viewer to the voice client app over Tizen message ports. Inbound,
 * CapsuleMessage.Send receives bundles through the Message service, passes the vivResponse text to
 * DataManager.ParseData and calls ViewManager according to the event type returned.
 * OnMessageReceived handles LLM answers and view-state requests that arrive on the local port.
 * Outbound, every Send method puts one key into a Bundle and sends it to the voice client.
 * viewerRequest commands go to VOICE_CLIENT_API and all other keys go to VOICE_CLIENT_HMP_API.
 * Init must run before any send or Release, because it creates both objects they use.
 */
using System;
using LitJson;
using Tizen.Applications;
using Tizen.Applications.Messages;

namespace Tizen.TV.Service.CNCapsule 
{
    /// <summary>
    /// Registered in Init through message.Listen, which receives it as a type rather than an
    /// instance.
    /// </summary>
    class CapsuleMessage : Message.ServiceBase
    {
        public override void OnCreate()
        {
            Logger.Log();
        }

        public override void OnTerminate()
        {
            Logger.Log();
        }

        /// <summary>
        /// Returns 0 without keeping cb, so nothing here ever calls back through it.
        /// </summary>
        public override int Register(string name, Message.NotifyCB cb)
        {
            Logger.Log();

            return 0;
        }

        public override void Send(Bundle msg)
        {
            Logger.Log("Send");
            CommonDefine.MessagePortEventType result;
            // A missing item becomes an empty string, so ParseData always receives a non-null
            // string.
            object res = msg.GetItem("vivResponse");
            string res_s = "";
            if (res != null) res_s = res.ToString();

            result = DataManager.Instance.ParseData(res_s);
            // Event types not handled in this chain are ignored after parsing.
            if (result == CommonDefine.MessagePortEventType.ShowView)
            {
                ViewManager.Instance.ShowView();
            }
            else if (result == CommonDefine.MessagePortEventType.AppLaunched)
            {
                // The program exits only when the window is visible and no toast view is showing;
                // otherwise the launch notice is ignored.
                if (Tizen.NUI.Window.Instance.IsVisible() && ViewManager.Instance.curToastView == null)
                {
                    EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
                }
            }
            else if (result == CommonDefine.MessagePortEventType.TTSFinished)
            {
                // While the LLM QA view is shown, a set isNotStopTTSFlag absorbs one finish
                // notice. The flag is cleared, and TTS is neither marked finished nor stopped. The
                // next notice takes the normal path.
                if(ViewManager.Instance.IsShowLLMQA)
                {
                    if(!LLMQAViewPresenter.Instance.isNotStopTTSFlag)
                    {
                        ViewManager.Instance.SetTTSFinished();
                        EventMediator.TriggerEvent(Events.LLM_QA_STOP_TTS, null);
                    }
                    else
                    {
                        LLMQAViewPresenter.Instance.isNotStopTTSFlag = false;
                    }
                }
                else
                {
                    ViewManager.Instance.SetTTSFinished();
                }
                
            }
            else if (result == CommonDefine.MessagePortEventType.Select)
            {
                ViewManager.Instance.Select();
            }
            else if (result == CommonDefine.MessagePortEventType.PageOperation)
            {
                ViewManager.Instance.OperatePage();
            }
            else if (result == CommonDefine.MessagePortEventType.FarFieldCmd)
            {
                ViewManager.Instance.HandleFarFieldCmd();
            }
        }

        public override void Unregister()
        {
            Logger.Log();
        }
    }
    class MessagePortManager
    {
        public static readonly MessagePortManager Instance = new MessagePortManager();
        private Message.NotifyCB _noti;
        /// <summary>
        /// Both are created in Init and disposed in Release. Before Init, a send hits a null port
        /// inside its try block, and the exception is only logged.
        /// </summary>
        private Message message;
        private MessagePort messagePort;
        public void Init()
        {
            message = new Message();
            messagePort = new MessagePort("BIXBY_VIEWER_API", false);
            // The handler is attached before the port starts listening, so the first incoming
            // message already has a receiver.
            messagePort.MessageReceived += OnMessageReceived;

            message.Listen(typeof(CapsuleMessage));
            messagePort.Listen();
        }
        /// <summary>
        /// Reverses Init: the handler is detached before the port stops and is disposed, so no
        /// callback runs on a disposed port. Valid only after Init.
        /// </summary>
        public void Release()
        {
            Logger.Log();
            messagePort.MessageReceived -= OnMessageReceived;
            messagePort.StopListening();

            message.Dispose();
            messagePort.Dispose();
        }
        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                Logger.Log("OnMessageReceived");
                string llmResponse = null;
                // TryGetItem leaves llmResponse null when the item is absent, which is how each key is
                // tested.
                e.Message?.TryGetItem("LLM_RESPONSE", out llmResponse);
                // An LLM_RESPONSE takes priority. Once it is handled the method returns, so an
                // INIT_LLM_VIEW_STATE in the same message is not processed.
                if (llmResponse != null)
                {
                    Logger.Log("[items] " + llmResponse.ToString());
                    LLMQAViewPresenter.Instance.SetData(llmResponse);
                    // The QA view is shown only when SetData produced a non-empty question;
                    // otherwise the data is stored but nothing is displayed.
                    if(LLMQAViewPresenter.Instance.cur_QA.question != "")
                    {
                        ViewManager.Instance.ShowLLMQAView();
                    }
                    return;
                }
                string initLlmViewState = null;
                e.Message?.TryGetItem("INIT_LLM_VIEW_STATE", out initLlmViewState);
                if (initLlmViewState != null)
                {
                    Logger.Log("[initLLMViewState] " + initLlmViewState.ToString());
                    // The received value is only logged; the reply always carries DataManager's
                    // current LLM view state.
                    SendViewState(DataManager.Instance.strCurrentLLMViewState);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("[Error]" + ex?.ToString());
            }

        }

        /// <summary>
        /// Sends LLM_QA with the text "false", which is a string, not a boolean.
        /// </summary>
        public void SendStopLLMQA()
        {
            Logger.Log("SendStopLLMQA");
            using (var bundle = new Bundle())
            {
                // Put data in Bundle.
                bundle.AddItem("LLM_QA", "false");
                try
                {
                    // Send data
                    messagePort.Send(bundle,
                        "org.tizen.voice-client",  // remote app id
                        "VOICE_CLIENT_HMP_API"); // remote port
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message);
                }
            }
        }
        public void SendViewState(string state)
        {
            Logger.Log("SendViewState");
            using (var bundle = new Bundle())
            {
                // Put data in Bundle.
                bundle.AddItem("ViewState",state);
                try
                {
                    // Send data
                    messagePort.Send(bundle,
                        "org.tizen.voice-client",  // remote app id
                        "VOICE_CLIENT_HMP_API"); // remote port
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message);
                }
            }
        }
        public void SendRegenerateQA(string asr)
        {
            Logger.Log("SendRegenerateQA");
            using (var bundle = new Bundle())
            {
                // Put data in Bundle.
                bundle.AddItem("RegenerateQA", asr);
                try
                {
                    // Send data
                    messagePort.Send(bundle,
                        "org.tizen.voice-client",  // remote app id
                        "VOICE_CLIENT_HMP_API"); // remote port
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message);
                }
            }
        }
        public void SendChangeLLM(string str)
        {
            Logger.Log("SendChangeLLM");
            using (var bundle = new Bundle())
            {
                // Put data in Bundle.
                bundle.AddItem("ChangeLLM", str);
                try
                {
                    // Send data
                    messagePort.Send(bundle,
                        "org.tizen.voice-client",  // remote app id
                        "VOICE_CLIENT_HMP_API"); // remote port
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message);
                }
            }
        }

        /// <summary>
        /// Unlike the other sends, this one goes to VOICE_CLIENT_API under the viewerRequest key;
        /// all the command builders below use it.
        /// </summary>
        public void SendMsgToVCClient(string msg)
        {
            using (var bundle = new Bundle())
            {
                bundle.AddItem("viewerRequest", msg);
                try
                {
                    Logger.Log("send " +msg);
                    // Send data
                    messagePort.Send(bundle,
                        "org.tizen.voice-client",  // remote app id
                        "VOICE_CLIENT_API"); // remote port
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message);
                }
            }
        }

        /// <summary>
        /// Goes to the same port as the view-state messages, but under the command key.
        /// </summary>
        public void SendMsgToVCClientForIoT(string msg)
        {
            using (var bundle = new Bundle())
            {
                bundle.AddItem("command", msg);
                try
                {
                    Logger.Log("send " + msg);
                    // Send data
                    messagePort.Send(bundle,
                        "org.tizen.voice-client",  // remote app id
                        "VOICE_CLIENT_HMP_API"); // remote port
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message);
                }
            }
        }
        public void SendStarTTSCmd(string tts)
        {
            // Null or empty text sends nothing and leaves ttsFinished unchanged.
            if (tts == null || tts.Length == 0)
            {
                Logger.Log("Empty TTS String");
                return;
            }
            JsonData js = new JsonData();
            js["intent_request"] = "";
            js["play_tts"] = true;
            js["text"] = tts;
            // ttsFinished is cleared before the request goes out; the TTSFinished branch in
            // CapsuleMessage.Send later calls SetTTSFinished. For "hello", the viewerRequest is a
            // JSON object with intent_request "", play_tts true and text "hello".
            ViewManager.Instance.ttsFinished = false;
            SendMsgToVCClient(js.ToJson());
        }
        /// <summary>
        /// Same shape as the start command, but with play_tts false and no text.
        /// </summary>
        public void SendStopTTSCmd()
        {
            JsonData js = new JsonData();
            js["intent_request"] = "";
            js["play_tts"] = false;
            SendMsgToVCClient(js.ToJson());
        }
        /// <summary>
        /// index is passed as a string, so it stays a JSON string rather than a number.
        /// </summary>
        public void SendItemSelectedCmd(string actionId, string domain, string index)
        {
            JsonData js = new JsonData();
            js["intent_request"] = "";
            js["respond"] = "item_selected";
            js["actionid"] = actionId;
            js["domain"] = domain;
            js["index"] = index;
            SendMsgToVCClient(js.ToJson());
        }
        /// <summary>
        /// search_failed carries the fixed string "failed".
        /// </summary>
        public void SendSearchFailedCmd()
        {
            JsonData js = new JsonData();
            js["intent_request"] = "";
            js["search_failed"] = "failed";
            SendMsgToVCClient(js.ToJson());
        }
    }
}
