using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A view of the store that the router takes through render, show, hide, pause, resume and destroy.
    /// </summary>
    public interface IBaseView : IView
    {
    }
}
