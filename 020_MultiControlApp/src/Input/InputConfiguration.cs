namespace MultiControlApp.Input
{
    /// <summary>
    /// Class to handle input configuration
    /// </summary>
    public class InputConfiguration
    {
        /// <summary>
        /// Specifies whether to use mouse or keyboard to go back or exit the app.
        /// </summary>
        public static ControlDeviceType ControlDevice { get; set; }
    }
}
