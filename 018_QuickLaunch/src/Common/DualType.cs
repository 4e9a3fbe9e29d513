namespace QuickLaunch.Common
{
    /// <summary>
    /// None is 0, so a default DualType means no sound-out type is set.
    /// </summary>
    public enum DualType
    {
        None,           //not defined
        HDMI,           //HDMI -* sound-out
        Wifi,           //WiFi-TV sound-out
        Optical,        //Optical(spdif) sound-out
        SoundFrame,     //Soundbar(108:spdif)
        OpticalBass,    //SpDIF as subwoofer
        HDMIBass        //HDMI as subwoofer (ARC or CEC)
    }
}
