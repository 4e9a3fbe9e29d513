// Stand-in for the SAF UI plug-in base: the calls a host makes on a plug-in that shows views.
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
    /// <summary>What a plug-in calls to tell its host about itself (events, hide, results).</summary>
    public delegate void UIPlugInEventHandler(object sender = null, object data = null);

    public abstract class UIPlugIn
    {
        public virtual void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
        }

        public virtual void Show(object viewinfo = null)
        {
        }

        public virtual void Hide(object viewinfo = null)
        {
        }

        public virtual void Render(object viewinfo = null)
        {
        }

        public virtual void Pause(object viewinfo = null)
        {
        }

        public virtual void Resume(object viewinfo = null)
        {
        }

        public virtual void Destroy(object viewinfo = null)
        {
        }

        public virtual void Active(object viewinfo = null)
        {
        }

        public virtual void Deactive(object viewinfo = null)
        {
        }

        public virtual void SetData(object data)
        {
        }

        public virtual object GetData() => null;

        public virtual void SetFocus(object viewinfo = null)
        {
        }
    }
}
