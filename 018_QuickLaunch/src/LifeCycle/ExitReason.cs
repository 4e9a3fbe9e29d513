namespace QuickLaunch.LifeCycle
{
    /// <summary>
    /// The reason why App can exit
    /// </summary>
    public enum ExitReason
    {
        /// <summary>
        /// Values are implicit and sequential from 0, so inserting a member shifts the number of
        /// every later reason.
        /// </summary>
        NotDefined,     //enum value 0 is invalid
        Normal,         //press exit key at normal case
        QLToast,        //press key after Toast popup
        SelfPause,      //app paused by self
        RemoteKey,      //input key specified as hide key
        ChannelKey,     //channel key
        ExitTimer,      //exit timer
        Preloading,     //preloading case
        BixbyResult,    //show bixby result case
        Terminate,      //terminated by app-framework
        ClickHint,      //click hint to launch app or gadget
        Rotation,       //rotation to hide
        PowerOff,       //CEC powerOff
    }
}
