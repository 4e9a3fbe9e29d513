// Stand-in for the view-plug-in framework's plug-in manager: makes the view plug-in of an entity from the
// plug-ins the factories added, and passes focus, hover, selection and updates to it.
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public class ViewPluginManager
    {
        /// <summary>The one manager, the same that Singleton gives.</summary>
        public static ViewPluginManager GetInstance() => Singleton<ViewPluginManager>.GetInstance();

        /// <summary>The plug-ins the factories added.</summary>
        public ViewPluginVersionManager VersionManager { get; } = new ViewPluginVersionManager();

        /// <summary>True when a plug-in is added for the view type.</summary>
        public bool Verification(string type) => VersionManager.Contains(type);

        /// <summary>
        /// The plug-in drawn into the view for the entity, or null when none is added: the one named by the view type
        /// of its current element ("type" of its UI JSON) where one of that name is added, else the one of its class.
        /// </summary>
        public ViewPluginBase Create(ViewPluginBase parent, Entity entity, FluxView view, int height, bool portrait)
        {
            string type = null;
            try
            {
                type = (string)JObject.Parse(entity?.CurrentElement?.UIJson ?? "{}")["type"];
            }
            catch (Newtonsoft.Json.JsonException)
            {
            }
            var plugin = VersionManager.Create(VersionManager.Contains(type) ? type : entity?.ClassID, parent, entity?.ID);
            if (plugin != null)
            {
                plugin.ParentHeight = height;
                plugin.PortraitMode = portrait;
                plugin.Create(view, entity);
            }
            return plugin;
        }

        public void Update(ViewPluginBase parent, ViewPluginBase plugin, Entity entity, bool portrait)
        {
            if (plugin != null)
            {
                plugin.PortraitMode = portrait;
            }
            plugin?.Update(entity);
        }

        public void Destroy(ViewPluginBase plugin)
        {
            plugin?.Destroy();
        }

        /// <summary>"default" focuses the plug-in, "selected" and "none" take the focus away.</summary>
        public void SetFocus(ViewPluginBase plugin, string state, bool notifyEvent)
        {
            if (plugin == null)
            {
                return;
            }
            if (state == "default")
            {
                plugin.OnFocused(notifyEvent);
            }
            else
            {
                plugin.OnUnfocused(state == "selected", notifyEvent);
            }
        }

        public void SetHover(ViewPluginBase plugin, object source, View.HoverEventArgs e)
        {
            plugin?.OnHovered(source, e);
        }

        public void OnSelected(ViewPluginBase plugin)
        {
            plugin?.OnSelected();
        }
    }
}
