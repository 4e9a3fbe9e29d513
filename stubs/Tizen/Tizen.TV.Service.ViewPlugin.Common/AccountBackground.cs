// Stand-in for the view-plug-in framework's account page background, drawn into its parent layout.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class AccountBackground : Layout
    {
        public AccountBackground(Layout parent)
        {
        }
    }
}
