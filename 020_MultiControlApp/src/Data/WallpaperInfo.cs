/*
 * Describes the wallpaper of one display of a device, made of DEVICE_ID, DISPLAY_NUMBER and
 * WALLPAPER. WallpaperInformation carries a list of these under WALLPAPER_LIST as a request
 * parameter. Both build from JSON text through JsonDataSerializer, and only WallpaperInfo's string
 * constructor catches exceptions.
 */
using MultiControlApp.Common;
using MultiControlApp.Util;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MultiControlApp.Data
{
    [DataContract]
    public class WallpaperInfo
    {
        [DataMember(Name = "DEVICE_ID")]
        public string deviceID { get; set; }

        [DataMember(Name = "DISPLAY_NUMBER")]
        public int displayNumber { get; set; }

        [DataMember(Name = "WALLPAPER")]
        public string wallpaper { get; set; }

        /// <summary>
        /// Leaves every field at its default: null strings and displayNumber 0.
        /// </summary>
        public WallpaperInfo() { }	

        public WallpaperInfo(string DeviceID, int DisplayNumber, string Wallpaper)
        {
            deviceID = DeviceID;
            displayNumber = DisplayNumber;
            wallpaper = Wallpaper;
        }

        public WallpaperInfo(string data)
        {
            // Any exception from deserialization is logged at Info level and swallowed. The object
            // is then left with null strings and displayNumber 0, the same as after a null result.
            try
            {
                WallpaperInfo wallpaperInfo = JsonDataSerializer.Deserialize<WallpaperInfo>(data);
                if (wallpaperInfo != null)
                {
                    deviceID = wallpaperInfo.deviceID;
                    displayNumber = wallpaperInfo.displayNumber;
                    wallpaper = wallpaperInfo.wallpaper;
                }
            }
            catch (System.Exception ex)
            {
                Logger.Info("ex = " + ex.Message);
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }

    [DataContract]
    public class WallpaperInformation : IMCRequestParameter
    {
        [DataMember(Name = "WALLPAPER_LIST")]
        public List<WallpaperInfo> wallpaper_list { get; set; }
        /// <summary>
        /// From has no DataMember attribute and is not copied from parsed text.
        /// </summary>
        public string From { get; set; }

        public WallpaperInformation(List<WallpaperInfo> Wallpaper_list)
        {
            wallpaper_list = Wallpaper_list;
        }

        public WallpaperInformation(string data)
        {
            // Unlike in WallpaperInfo, exceptions here are not caught and reach the caller; a null
            // result leaves wallpaper_list null.
            WallpaperInformation wallpaperInformation = JsonDataSerializer.Deserialize<WallpaperInformation>(data);
            if (wallpaperInformation != null)
            {
                wallpaper_list = wallpaperInformation.wallpaper_list;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
