/*
 * Returns the signed-in account's icon path as a string. It returns "" when the login status is
 * not 1, when the icon field is empty, or when that field does not parse as a JSON array.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.Applications;

namespace Tizen.TV.CNCapsule
{
    class SSOUtil
    {
        public static string GetSSOIcon()
        {
            int status = TV.Service.Sso.Sso.GetLoginStatus();
            if (status == 1)
            {
                TV.Service.Sso.Sso.LoginInfo info ;
                TV.Service.Sso.Sso.GetLoginInfo(out info);
                if (string.IsNullOrEmpty(info.UserIcon) == false)
                {
                    string iconInfo = info.UserIcon;
                    JArray jo;
                    try
                    {
                        jo = JArray.Parse(iconInfo);   
                    }
                    catch (global::System.Exception e)
                    {
                        return "";
                    }
                    
                    string iconPath = "";
                    // Items are scanned in order. A non-empty "iconPath_user_custom" wins at once,
                    // and otherwise the last "iconPath_svg" seen is kept. For example,
                    // [{svg:"a"},{custom:"c"},{svg:"b"}] returns "c", while [{svg:"a"},{svg:"b"}]
                    // returns "b".
                    foreach (JObject item in jo)
                    {
                        if (item.ContainsKey("iconPath_user_custom") && item["iconPath_user_custom"] != null && !string.IsNullOrEmpty(item["iconPath_user_custom"].ToString()))
                        {
                            iconPath = item.GetValue("iconPath_user_custom").ToString();
                            break;
                        }
                        else if (item.ContainsKey("iconPath_svg") && item["iconPath_svg"] != null)
                        {
                            iconPath = item.GetValue("iconPath_svg").ToString();
                        }
                    }
                    return iconPath;
                }
            }
            return "";
        }
    }
}
