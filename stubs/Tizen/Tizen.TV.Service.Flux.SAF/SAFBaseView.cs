// Stand-in for the SAF base view of a detail page that a plug-in DLL provides.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class SAFBaseView
    {
        public virtual void RenderView(object viewInfo = null)
        {
        }

        public virtual void ShowView(object viewInfo = null)
        {
        }

        public virtual void HideView(object viewInfo = null)
        {
        }

        public virtual void PauseView(object viewInfo = null)
        {
        }

        public virtual void DestroyView(object viewInfo = null)
        {
        }

        public virtual void WinFocusChange(bool focused)
        {
        }
    }
}
