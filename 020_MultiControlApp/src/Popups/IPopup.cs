namespace MultiControlApp.Popups
{
    /// <summary>
    /// A modal pop-up of this app.
    /// </summary>
    public interface IPopup
    {
    }
}
