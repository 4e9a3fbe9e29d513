/*
 * Request kinds numbered 0 to 2, with Unknown set apart at 99.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    internal enum ActionType
    {
        TunnerRequest,
        MbrRequest,
        HttpRequest,
        Unknown = 99
    }
}
