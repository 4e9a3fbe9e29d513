using LitJson;
using System;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Container data for TextView.
    /// </summary>
    internal class TextViewPresenter
    {
        public static readonly TextViewPresenter Instance = new TextViewPresenter();

        public string title { get; set; }
        public string content { get; set; }
        public string label { get; set; }
        public string response { get; set; }

        public string titleIconUrl { get; set; }


        private TextViewPresenter()
        {
        }
        /// <summary>
        /// Inittialize TextView data.
        /// </summary>
        public bool InitData()
        {
            // Returns true only when content ends up non-empty. title, label and content are set
            // before the checks, so a false result leaves them updated.
            try
            {
                //set title
                title = DataManager.Instance.GetIflyTekChatTitle();
                label = Strings.CP_NAME_IFLYTEK;
                content = "";

                JsonData jsonData = DataManager.Instance.JIflytekData;

                /* A. Extracting answer from the JSON structure. */
                // If domain is qa > iflytek chatting
                if(DataManager.Instance.strDomainName == Strings.DOMAIN_NAME_QNA)
                {
                    content = DataManager.Instance.GetIflyTekChatMessage();
                }
                // else
                else if(jsonData[Strings.STR_KEY_ANSWER].ContainsKey(Strings.STR_KEY_TEXT))
                {
                    // Case I: "answer":{"text":"You can get high definition pictures from the Internet.","type":"T","category":"L01","wsite":"http://www.baidu.com/"}
                    content = jsonData[Strings.STR_KEY_ANSWER][Strings.STR_KEY_TEXT].ToString();
                }
                else if(jsonData[Strings.STR_KEY_ANSWER].ContainsKey("result"))
                {
                    if (jsonData[Strings.STR_KEY_ANSWER]["result"].Count > 0)
                    {
                        // For case III and Case IV
                        int index = 0;
                        foreach (JsonData entity in jsonData[Strings.STR_KEY_ANSWER]["result"])
                        {
                            if (entity.ContainsKey(Strings.STR_KEY_BRIEFDESCR))
                            {
                                // Case III: "results":[{"briefDescr":"By the first-found time or the publishing time of the related new web pages, sorts the relevant time-shared hotspot contents, and then displays the results with combined pictures and texts."}]
                                // Case IV: "results":[{"pic":"http://p1.so.qhimgs1.com/lg/calc_1079_e89d4421.png","title":"计算器","web":"<p>100000035	计算器	页面文本信息：计算</p>\n<p>    <img src=\"http://p1.so.qhimgs1.com/lg/calc_1079_e89d4421.png\" /><p>\n<p>                                        包括四则运算、乘方/开方、百分比运算、函数运算、二倍角运算、科学计数法、圆周率等功能以及自然函数计算。            </p>"}]},"type":"text"
                                content = content + entity[Strings.STR_KEY_BRIEFDESCR].ToString() + (index < jsonData[Strings.STR_KEY_ANSWER]["result"].Count-1 ? "\n" : "");
                            }
                            else
                            {
                                // One entry without briefDescr rejects the whole answer, even
                                // after earlier entries were appended.
                                return false;
                            }
                            index++;
                        }
                    }
                    else
                    {
                        return false;
                        // Case V: "answer":{"results":[]}
                    }
                }
                else
                {
                    return false;
                    // Not support
                }

                titleIconUrl = DataManager.Instance.strTextViewDomainIcon;
                // In no-screen mode, response is the content itself; otherwise it is the fixed
                // success string.
                response = TVStatusGetter.Instance.IsNoScreenMode() ? content : Strings.RESPONSE_QA_SUCCESS;
                
                if(content.Length>0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return false;
            }
        }
    }
}
