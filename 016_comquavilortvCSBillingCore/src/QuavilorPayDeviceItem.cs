/*
 * Plain data holder that pairs a device's name with its nickname.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class QuavilorPayDeviceItem
    {
        public string DeviceName;
        public string DeviceNickName;
    }
}
