// Stand-in for the SAF view contract: the steps the router takes a view through.
namespace Tizen.TV.Service.Flux.SAF
{
    public interface IView
    {
        void RenderView(ViewInfo viewInfo = null);
        void ShowView(ViewInfo viewInfo = null);
        void HideView(ViewInfo viewInfo = null);
        void PauseView(ViewInfo viewInfo = null);
        void ResumeView(ViewInfo viewInfo = null);
        void DestroyView(ViewInfo viewInfo = null);
    }

    public enum ViewType
    {
        NORMAL,
        POPUP,
    }
}
