/*
 * Enumerations of external event kinds and of screen orientation, each numbered from 0 in
 * declaration order.
 */
namespace MultiControlApp.ExternEvent
{
    public enum EventType
    {
        UNKNOWN,
        HDMISTATUS,
        MULTICONTROLSTATUS,
        MULTIWINDOW,
        ORIENTATION,
        POWERSTATUS,
        RECALL,
        SCREENMIRRORINGSTATUS,
        SSOLOGINSTATECHANGE,
        USBSTATUS,
        CLIPBOARDINSERT,
        MCCONNCECTION,
    }

    public enum OrientationState
    {
        Landscape,
        Portrait,
    }

    public enum OrientationDegree
    {
        /// <summary>
        /// The names are not the values: Degree_90 is 1 and Degree_270 is 3.
        /// </summary>
        Degree_0,
        Degree_90,
        Degree_180,
        Degree_270,
    }
}
