namespace QuickLaunch.Common
{
    using QuickLaunch.Data.ActionMap;

    /// <summary>
    /// Class to pass all info related to one Action
    /// </summary>
    public class RequestData
    {
        /// <summary>
        /// Action Map Data. Has action Id information.
        /// </summary>
        public ActionMapData action;

        /// <summary>
        /// Action value if it has one
        /// </summary>
        public string value;
    }
}
