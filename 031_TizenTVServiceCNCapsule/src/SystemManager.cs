using System;
using LitJson;
using Tizen.TV.System;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Device-wide voice settings.
    /// </summary>
    public static class SystemManager
    {
        /// <summary>
        /// Domains switched off on this TV are listed in vconf db/cnvoice/forbidden_domain as a JSON
        /// array; hints of such a domain are not offered.
        /// </summary>
        public static bool IsForbiddenDomain(string domain)
        {
            try
            {
                if (string.IsNullOrEmpty(domain))
                {
                    return false;
                }
                string list = Vconf.GetString("db/cnvoice/forbidden_domain");
                if (string.IsNullOrEmpty(list))
                {
                    return false;
                }
                JsonData domains = JsonMapper.ToObject(list);
                for (int i = 0; i < domains.Count; i++)
                {
                    if (domains[i].ToString() == domain)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.Message);
            }
            return false;
        }
    }
}
