/*
 * Carries one content string; constructing one logs an empty line.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class SettingModel : BaseModel
    {
        public SettingModel()
        {
            AppsLogger.Log("");
        }
        public string content { get; set; }
    }
}
