namespace Tizen.TV.Service.ViewPlugin.Data
{
    /// <summary>
    /// The data events that the data layer sends to the views through DataEventHandler.
    /// </summary>
    public enum DataEvent
    {
        RequestMenu,
        RequestMove,
        SetFocus,
        SetRoot,
    }

    /// <summary>
    /// A receiver of data events; returning true consumes the event.
    /// </summary>
    public interface IDataListener
    {
        bool OnDataEvent(DataEvent e, DataEventArgs param);
    }
}
