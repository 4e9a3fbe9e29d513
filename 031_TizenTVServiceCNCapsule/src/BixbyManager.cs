/*
 * Connects the application to the voice assistant framework's singleton. It registers one state
 * handler and handlers for a fixed set of action keys, and answers each action with a JSON string
 * built with LitJson. Init must run before any handler fires and before Release, since all of them
 * use the bixby field that Init assigns. The match handlers read the recognized text and a session
 * ID from the request parameters. They then ask the home, search or IoT data singleton for a
 * matching item and reply "SUCCESS" with the match, or "FAILED". Every handler replies through
 * CompleteExecutionRequestHandler, keyed by the request's ActionHandlerKey.
 */
using System;
using Tizen.Applications;
using Tizen.Bixby;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Process-wide singleton exposed through Instance. The protected constructor stops other
    /// classes from creating a second set of registrations.
    /// </summary>
    class BixbyManager
    {
        /// <summary>
        /// Null until Init runs. Release and every handler use it without a null check.
        /// </summary>
        private Bixby.Bixby bixby;

        public static readonly BixbyManager Instance = new BixbyManager();

        protected BixbyManager()
        {
        }

        ~BixbyManager()
        { }

        public void Init()
        {
            bixby = Bixby.Bixby.Instance;
            bixby.ApplicationStateRequestedEventHandler = new EventHandler<Tizen.Bixby.StateRequestEventArgs>(BixbyStateRequest);
            // Each entry maps one action name to a handler, and both toast actions share
            // HandleShowToast. Release clears exactly these keys, so a key added here needs a
            // matching line there.
            bixby.ActionExecutionRequestedEventHandler["nluNoResult.CNVoiceCheck"] = new EventHandler<ActionRequestEventArgs>(HandleNLUNoResult);
            bixby.ActionExecutionRequestedEventHandler["homeVoiceTouch.CNVoiceCheck"] = new EventHandler<ActionRequestEventArgs>(HandleHomeVoiceTouch);
            bixby.ActionExecutionRequestedEventHandler["searchVoiceTouch.CNVoiceCheck"] = new EventHandler<ActionRequestEventArgs>(HandleSearchVoiceTouch);
            bixby.ActionExecutionRequestedEventHandler["IOTVoiceTouch.CNVoiceCheck"] = new EventHandler<ActionRequestEventArgs>(HandleIOTVoiceTouch);
            bixby.ActionExecutionRequestedEventHandler["NoWakeupUnSupport.ShowToast"] = new EventHandler<ActionRequestEventArgs>(HandleShowToast);
            bixby.ActionExecutionRequestedEventHandler["News.ShowToast"] = new EventHandler<ActionRequestEventArgs>(HandleShowToast);
        }

        public void Release()
        {
            Logger.Log("");
            // Handlers are detached first and the framework instance is disposed last. The field
            // still refers to that disposed instance afterwards.
            bixby.ApplicationStateRequestedEventHandler = null;
            bixby.ActionExecutionRequestedEventHandler["nluNoResult.CNVoiceCheck"] = null;
            bixby.ActionExecutionRequestedEventHandler["homeVoiceTouch.CNVoiceCheck"] = null;
            bixby.ActionExecutionRequestedEventHandler["searchVoiceTouch.CNVoiceCheck"] = null;
            bixby.ActionExecutionRequestedEventHandler["IOTVoiceTouch.CNVoiceCheck"] = null;
            bixby.ActionExecutionRequestedEventHandler["NoWakeupUnSupport.ShowToast"] = null;
            bixby.ActionExecutionRequestedEventHandler["News.ShowToast"] = null;
            bixby.Dispose();
        }

        /// <summary>
        /// Decides whether an utterance the language model could not resolve should be redirected
        /// to search, using DataManager.IsHandleAsSearch on the text and "session_id". This handler
        /// reads "session_id", while the other handlers read "sid". result_code is always
        /// "SUCCESS"; only "description" tells RedirectToSearch apart from NoneSearch.
        /// </summary>
        private void HandleNLUNoResult(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                string asr = "";
                // When Parameters is null, the ?. skips the call and asr keeps its initial empty
                // string.
                e.Parameters?.TryGetItem("asr", out asr);
                Logger.Log("asr: " + asr);
                string sessionId = "";
                e.Parameters?.TryGetItem("session_id", out sessionId);
                Logger.Log("sessionId: " + sessionId);

                JsonData jsond = new JsonData();
                jsond.Add("result_code", "SUCCESS");
                if (DataManager.Instance.IsHandleAsSearch(asr, sessionId))
                {
                    Logger.Log("Redirect to search");
                    jsond.Add("description", "RedirectToSearch");
                }
                else
                {
                    Logger.Log("NoneSearch");
                    jsond.Add("description", "NoneSearch");
                }
                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsond.ToJson());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// Matches the spoken text against home screen items and echoes the session ID back as
        /// "sid" in every reply.
        /// </summary>
        private void HandleHomeVoiceTouch(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                string asr = "";
                e.Parameters?.TryGetItem("asr", out asr);
                string sessionId = "";
                e.Parameters?.TryGetItem("sid", out sessionId);

                Logger.Log("asr: " + asr);
                string retjsonstring = "";
                string type = "";
                Logger.Log("match begin");
                // Null text, or text shorter than two characters, skips matching. For example, "a"
                // leaves retjsonstring as "", so the reply is FAILED without any search.
                if (asr != null && asr.Length >= 2)
                {
                    HomeUiData.Instance.FindMatchItem(asr, out retjsonstring, out type);
                }
                Logger.Log("match end");

                JsonData jsond = new JsonData();
                jsond.Add("sid", sessionId);
                // A match is signalled only by a non-empty string, and type is sent alongside it
                // as dataType.
                if (retjsonstring != "")
                {
                    jsond.Add("result_code", "SUCCESS");
                    jsond.Add("titleInfo", retjsonstring);
                    jsond.Add("dataType", type);
                }
                else
                {
                    jsond.Add("result_code", "FAILED");
                }
                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsond.ToJson());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// Search-screen variant of the match. A navigation number in the request takes priority
        /// over text matching.
        /// </summary>
        private void HandleSearchVoiceTouch(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                string asr = "";
                string navigationNumber = "";
                e.Parameters?.TryGetItem("asr", out asr);
                e.Parameters?.TryGetItem("NavigationNumber", out navigationNumber);
                string sessionId = "";
                e.Parameters?.TryGetItem("sid", out sessionId);
                Logger.Log("asr: " + asr + "  NavigationNumber =  " + navigationNumber);

                JsonData jsond = new JsonData();
                jsond.Add("sid", sessionId);

                // A non-empty NavigationNumber skips text matching entirely. The navigation info
                // from CheckNavigation is returned with result_code FAILED, and the method returns
                // early.
                if (!string.IsNullOrEmpty(navigationNumber))
                {
                    SearchUiData.Instance.CheckNavigation(navigationNumber, out string retjsonstring);
                    jsond.Add("NavigationMultiCpInfo", retjsonstring);
                    jsond.Add("result_code", "FAILED");
                    bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsond.ToJson());
                    Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
                    return;
                }

                string retjsonString = "";
                string type = "";
                Logger.Log("match begin");
                if (asr != null && asr.Length >= 2)
                {
                    SearchUiData.Instance.FindMatchItem(asr, out retjsonString, out type);
                }
                Logger.Log("match end");
                // isSourcePicker is read from SearchUiData's current state and attached whether or
                // not a match is found.
                jsond.Add("isSourcePicker", SearchUiData.Instance.strIsSourcePicker);
                if (retjsonString != "")
                {

                    jsond.Add("result_code", "SUCCESS");
                    jsond.Add("titleInfo", retjsonString);
                    jsond.Add("dataType", type);
                }
                else
                {
                    if (!string.IsNullOrEmpty(navigationNumber))
                    {
                        SearchUiData.Instance.CheckNavigation(navigationNumber, out string retjsonstring);
                        jsond.Add("NavigationMultiCpInfo", retjsonstring);
                    }
                    jsond.Add("result_code", "FAILED"); ;
                }
                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsond.ToJson());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// IoT variant of the match. It follows the same two-character rule and echoes "sid", but
        /// sends no dataType with a match.
        /// </summary>
        private void HandleIOTVoiceTouch(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                string asr = "";
                e.Parameters?.TryGetItem("asr", out asr);
                string sessionId = "";
                e.Parameters?.TryGetItem("sid", out sessionId);

                Logger.Log("asr: " + asr);
                string retjsonstring = "";
                string type = "";
                Logger.Log("match begin");
                if (asr != null && asr.Length >= 2)
                {
                    IOTUiData.Instance.FindMatchItem(asr, out retjsonstring, out type);
                }
                Logger.Log("match end");

                JsonData jsond = new JsonData();
                jsond.Add("sid", sessionId);
                if (retjsonstring != "")
                {
                    jsond.Add("result_code", "SUCCESS");
                    jsond.Add("titleInfo", retjsonstring);
                }
                else
                {
                    jsond.Add("result_code", "FAILED");
                }
                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsond.ToJson());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// Both toast actions get the same fixed reply, with result_code "ShowToast". No request
        /// parameters are read.
        /// </summary>
        private void HandleShowToast(object sender, ActionRequestEventArgs e)
        {
            if (e != null)
            {
                JsonData jsond = new JsonData();
                jsond.Add("result_code", "ShowToast");
                bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jsond.ToJson());
                Logger.Log("e.ActionHandlerKey: " + e.ActionHandlerKey.ToString());
            }
        }

        /// <summary>
        /// Reports "Running" for every state request, without checking window visibility or any
        /// other state.
        /// </summary>
        private void BixbyStateRequest(object sender, Tizen.Bixby.StateRequestEventArgs e)
        {
            Logger.Log("");
            e.ApplicationState = "Running";
        }
    }
}
