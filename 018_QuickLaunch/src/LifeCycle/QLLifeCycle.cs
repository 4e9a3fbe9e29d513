/*
 * Two lifecycle transitions of the launcher: shown or hidden.
 */
namespace QuickLaunch.LifeCycle
{
    public enum QLLifeCycle
    {
        ShowApp,
        HideApp
    }
}
