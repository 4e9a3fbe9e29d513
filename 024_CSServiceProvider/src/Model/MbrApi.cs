/*
 * Static wrappers over the Mbr system API: two queries fetch activity info through out parameters,
 * and SetMbrNameToMbr writes the head end, device type and MBR name from a SettingViewInfo. Each
 * call logs and swallows exceptions, so callers see no failure.
 */
using System;
using Tizen.TV.System.Mbr;
using CSServiceProvider.Common;

namespace CSServiceProvider.Model
{
    public class MbrApi
    {
        public static ActivityInfoUnit GetActivityInfoBySourceForStb(int sourceType)
        {
            ActivityInfoUnit activityInfoUnit = new ActivityInfoUnit();

            try
            {
                // If the call throws, the error is logged and whatever the local then holds is
                // returned.
                Mbr.GetActivityInfoBySourceForStb(sourceType, out activityInfoUnit);
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            return activityInfoUnit;
        }

        public static ActivityInfo GetActivityInfo()
        {
            ActivityInfo activityInfo = new ActivityInfo();

            try
            {
                Mbr.GetActivityInfo(out activityInfo);
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            return activityInfo;
        }


        public static void SetMbrNameToMbr(SettingActiveData eActivateType, SettingViewInfo settingInfo)
        {
            SPLog.Err($"eActivateType:{eActivateType}");

            // Provider setup never writes to MBR. The six listed entry modes all use activate type
            // 4, and any other mode returns without writing.
            if (SettingActiveData.PROVIDER_SETUP_SETTING == eActivateType) //skip the write to mbr
            {
                return;
            }
            
            int activateType = -1;
           
            switch (eActivateType)
            {
                case SettingActiveData.ONTV_SETTING:
                case SettingActiveData.PNP_SETTING:
                case SettingActiveData.MBR_SETTING:
                case SettingActiveData.HOT_PLUG_SETTING:
                case SettingActiveData.TV_SETUP_SETTING:
                case SettingActiveData.PROVIDER_RECOMMEND_SETUP:
                    activateType = 4;
                    break;
                default:
                    return;
            }

            SetMbrActivateData(activateType, settingInfo);
        }

        private static void SetMbrActivateData(int nFromType, SettingViewInfo settingInfo)
        {
            try
            {
                // Exceptions from the write are logged and swallowed, so SetMbrNameToMbr gives no
                // sign of failure.
                Mbr.SetMbrActivateData(nFromType, settingInfo.strHeadEnd, settingInfo.strDeviceType, settingInfo.strMbrName);
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }
    }
}
