// Stand-in for the TV UI framework's image loading states.
namespace Tizen.TV.FLUX.Component
{
    public enum LoadingStatusTypes
    {
        Preparing,
        Ready,
        Error,
    }
}
