/*
 * Assembles streamed question-and-answer chunks for the LLM QA view and keeps a history of
 * finished pairs. SetData parses each chunk. When a new answer starts, it first archives the
 * previous pair through SaveHistoryData, then appends the chunk's text to cur_QA. On a START chunk
 * it also records the regenerate flag and the answer image URL, and sets tab data on
 * AppTabPresenter. ClearData resets all of this state and tells the other side over the message
 * port to stop and hide the view. GetDataforfile is a separate helper that reads a whole file as
 * text.
 */
using LitJson;
using System;
using System.IO;
using System.Collections.Generic;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// One question with its answer. answer joins the accumulated text with a suffix, which SetData
    /// sets to "..." while more chunks are expected.
    /// </summary>
    internal class QAPair
    {
        public string answer
        {
            get
            {
                return _answer + answerSuffix;
            }
        }
        public string _answer;
        public string answerSuffix;
        public string question;
        public bool isRegenerate;

        public string answerImgUrl;

    }
    /// <summary>
    // LLM QA
    /// </summary>
    internal class LLMQAViewPresenter
    {
        public static readonly LLMQAViewPresenter Instance = new LLMQAViewPresenter();
        public QAPair cur_QA { get; set; }
        public QAPair Last_QA { get; set; }

        /// <summary>
        /// Copied into cur_QA.isRegenerate when a START chunk arrives, and cleared by ClearData.
        /// </summary>
        public bool isRegenerateFlag;

        public bool isNotStopTTSFlag;

        /// <summary>
        /// Status values of an answer's chunks: START opens a new answer (SaveHistoryData archives
        /// the previous one), HALFWAY continues it, END completes it.
        /// </summary>
        public static class QA_STATUS
        {
            public const int START = 0;
            public const int HALFWAY = 1;
            public const int END = 2;
        }

        /// <summary>
        /// Status of the last chunk. -1 means nothing has arrived since Init or ClearData, so the
        /// next START archives nothing.
        /// </summary>
        public int Status { get; set; }
         /// <summary>
         /// True only after the message that archived a pair into QAHistoryMap. Each later valid
         /// message resets it to false.
         /// </summary>
         public bool isAdditem { get; set; }

        /// <summary>
        /// Next key for QAHistoryMap, incremented on each archive.
        /// </summary>
        public int index { get; set; }
        
        public Dictionary<int, QAPair> QAHistoryMap { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        private LLMQAViewPresenter()
        {
            Init();
        }

        /// <summary>
        /// Initial method for Presenter.
        /// </summary>
        public void Init()
        {
            index = 0;
            Status = -1;
            isAdditem = false;
            cur_QA = new QAPair();
            Last_QA = new QAPair();
            QAHistoryMap = new Dictionary<int, QAPair>();
        }

        public void SetData(string strData)
        {
            try{
                Logger.E("");
                JsonData JData = JsonMapper.ToObject(strData);
                if(JData != null && JData.ContainsKey(Strings.STR_KEY_ASR) && JData[Strings.STR_KEY_RESPONSE] != null){
                    isAdditem = false;
                    // SaveHistoryData must see the old status and run before the new text is
                    // appended. Otherwise the first chunk of the new answer would be archived with
                    // the old pair. Example: statuses 0,1,2,0 archive nothing at the first 0
                    // (previous status -1), then archive the completed pair under key 0 at the
                    // second 0.
                    int last_status = Status;
                    Status = (int)JData[Strings.STR_KEY_STATUS];
                    SaveHistoryData(Status, last_status);
                    cur_QA.question = JData[Strings.STR_KEY_ASR].ToString();
                    string data = JData[Strings.STR_KEY_RESPONSE].ToString();
                    // Chunks accumulate. Double newlines shrink to single ones, and a null _answer
                    // concatenates as empty.
                    cur_QA._answer += data.Replace("\n\n", "\n");
                    // The suffix is cleared on every chunk and set to "..." only for status 1 or
                    // 7. END and other statuses show the answer without it.
                    cur_QA.answerSuffix = "";
                    switch(Status)
                    {
                        case 0:
                            GetRegenerateFlag();
                            GetAnswerImgUrl(JData);
                            GetAppTabData(JData);
                            break;
                        case 1:
                        case 7:
                            cur_QA.answerSuffix = "...";
                            break;
                        default:
                            break;
                    }
                }
            }
            catch(Exception e)
            {
                Logger.Log(e.ToString());
            }
            
        }

        /// <summary>
        // IsRegenerateFlag Flag
        /// </summary>
        private void GetRegenerateFlag()
        {
            if(isRegenerateFlag == true)
            {
                cur_QA.isRegenerate = true;
            } else {
                cur_QA.isRegenerate = false;
            }
        }

        /// <summary>
        // Get URL of server image
        /// </summary>
        private void GetAnswerImgUrl(JsonData JData)
        {
            if(JData.ContainsKey("answerImgUrl"))
            {
                cur_QA.answerImgUrl = JData["answerImgUrl"].ToString();
            } else {
                cur_QA.answerImgUrl = "";
            }
        }

        /// <summary>
        /// Sets AppTabPresenter's tab data from the chunk's category. A matching app gets O_Uri
        /// plus slotValue as its Uri; with no match, the temporary tab is used if enabled. isNeed
        /// ends false when neither applies or no category is given.
        /// </summary>
        private void GetAppTabData(JsonData JData)
        {
            if(JData.ContainsKey(Strings.STR_KEY_CATEGORY))
            {
                // the contentID of App to be switched is selected according to category and slotvalue.
                string category = JData[Strings.STR_KEY_CATEGORY].ToString();

                AppTabPresenter.Instance.appTabData = AppTabPresenter.Instance.GetAppDataFromCategory(category);
                if(AppTabPresenter.Instance.appTabData != null)
                {
                    if(JData.ContainsKey("slotValue"))
                    {
                        AppTabPresenter.Instance.appTabData.Uri = AppTabPresenter.Instance.appTabData.O_Uri + JData["slotValue"].ToString();
                    }
                    Logger.E("Uri is " + AppTabPresenter.Instance.appTabData.Uri);
                    AppTabPresenter.Instance.isNeed = true;
                    return;
                } else {
                    if(AppTabPresenter.Instance.isNeedTemporaryTab)
                    {
                        AppTabPresenter.Instance.appTabData = AppTabPresenter.Instance.temporaryTabData;
                        AppTabPresenter.Instance.isNeed = true;
                        return;
                    }
                }
            }
            AppTabPresenter.Instance.isNeed = false;
        }

        /// <summary>
        /// Returns the file's whole text, or an empty string when the file does not exist or
        /// reading throws.
        /// </summary>
        public static string GetDataforfile(string path)
        {
            Logger.E("path is " + path);
            string strInfo = "";
            try
            {
                Logger.E("In Func");
                if (File.Exists(path))
                {
                    Logger.E("File Exists");
                    StreamReader sr = new StreamReader(path);
                    strInfo = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.E("Exception:" + ex.Message);
            }
            return strInfo;
        }

        public void SaveHistoryData(int cur_status, int last_status)
        {
            Logger.E("cur_status is " + cur_status.ToString() + ", last_status is " + last_status.ToString());
            // Archives only when a new answer starts (status 0) after at least one earlier chunk.
            // The fields are copied into a new pair, so later changes to cur_QA do not alter the
            // history entry. The question is left for the caller to overwrite.
            if(last_status != -1 && cur_status == 0)
            {
                Last_QA = new QAPair();
                Last_QA._answer = cur_QA._answer;
                Last_QA.question = cur_QA.question;
                Last_QA.answerSuffix = cur_QA.answerSuffix;
                Last_QA.isRegenerate = cur_QA.isRegenerate;
                Last_QA.answerImgUrl = cur_QA.answerImgUrl;
                cur_QA._answer = cur_QA.answerSuffix = "";
                cur_QA.isRegenerate = false;
                isAdditem = true;
                QAHistoryMap.Add(index++, Last_QA);
            }
        }

        public void ClearData()
        {
            Logger.E("");
            // Does nothing unless the LLM QA view is showing.
            if(ViewManager.Instance.IsShowLLMQA)
            {
                // Status returns to -1 so the next START chunk does not archive the cleared pair.
                // index restarts at 0 because the map is emptied.
                Status = -1;
                cur_QA.question = cur_QA._answer = cur_QA.answerSuffix = "";
                Last_QA.question = Last_QA._answer = Last_QA.answerSuffix = "";
                cur_QA.isRegenerate = Last_QA.isRegenerate = false;
                cur_QA.answerImgUrl = Last_QA.answerImgUrl = "";
                QAHistoryMap.Clear();
                index = 0;
                isAdditem = false;
                ViewManager.Instance.ttsFinished = false;
                MessagePortManager.Instance.SendStopLLMQA();
                MessagePortManager.Instance.SendViewState("hide");
                DataManager.Instance.strCurrentLLMViewState = "hide";
                ViewManager.Instance.IsShowLLMQA = false;
                isRegenerateFlag = isNotStopTTSFlag = false;
            } else {
                //do nothing
            }
        }
    }
}
