/*
 * Why a source is released: an auto-tune, or any other cause.
 */
namespace Tizen.TV.Service.ViewPlugin
{
    internal enum SourceReleaseReason
    {
        AutoTune,
        Others,
    }
}
