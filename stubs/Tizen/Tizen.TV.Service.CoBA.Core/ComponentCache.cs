// Stand-in for the CoBA core's component cache: the ids of a component's children.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentCache
    {
        protected Component component;

        public ComponentCache()
        {
        }

        public ComponentCache(Component component)
        {
            this.component = component;
        }

        public virtual bool GetItems(out string[] items)
        {
            items = new string[0];
            return false;
        }
    }

    public class ComponentControl
    {
        public Component Component { get; }
        public ComponentCache Cache { get; }
        /// <summary>The component's children, in order.</summary>
        public List<Component> listComponent => Component.ChildAll();

        public ComponentControl(Component component, ComponentCache cache)
        {
            Component = component;
            Cache = cache;
        }
    }
}
