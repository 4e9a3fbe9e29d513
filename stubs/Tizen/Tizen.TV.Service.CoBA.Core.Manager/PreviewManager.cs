// Stand-in for the CoBA core's preview store: a group tag's field is the device store's
// "preview/<groupTag>/<field>".
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class PreviewManager
    {
        public bool Get(string groupTag, string field, ref string value)
        {
            string key = "preview/" + groupTag + "/" + field;
            if (!DeviceStore.Contains(key)) return false;
            value = DeviceStore.GetString(key);
            return true;
        }
    }
}
