using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Com.Quavilor.TV.Home.Media
{
    /// Component cache for system layer component
    public class MediaSystemLayerCache : ComponentCache
    {
        /// Get configuration items to be controlled for subscribing
        public override bool GetItems(out string[] items)
        {
            // No configuration items are subscribed. Returning true with an empty array reports
            // success with nothing to watch.
            items = new string[0];
            return true;
        }
    }
    
    /// Element implementation for system layer component
    /// NOTE: ElementName has to be "main" fixly
    public class SystemLayerElement: Element
    {
        public SystemLayerElement(Entity parent, string json = null): base(parent, json)
        {
            FSLogger.ErrorC("UpdateItem: parent=%s1, json: %s2", s1: parent?.ID, s2: json);
        }

        /// Update client
        public override void Update()
        {
            // The JSON string is taken into UIJson before Dispose releases the map.
            JsonMapPair jVal = new JsonMapPair();
            jVal.Add("title", "Home Media Business");
            jVal.Add("type", "Config");
            jVal.Add("hide_priority", "window");
            UIJson = jVal.ToJsonString();
            jVal.Dispose();
        }
    }

    /// System layer component implementation
    public class MediaSystemLayer : Component
    {
        /// <summary>
        /// Passed to the base constructor as this component's class id.
        /// </summary>
        public static readonly string CLASS_ID = "s/system.layer";

        /// Constructor
        /// 1. Set ComponentCache object
        /// 2. Create element components
        ///
        /// parent: parent component
        /// instanceId: instance id
        public MediaSystemLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new MediaSystemLayerCache());

            // Exactly one element is created, so Elements[0] below always exists and becomes the
            // current element.
            Elements = new Element[]
            {
                new SystemLayerElement(this)
            };
            CurrentElement = Elements[0];
        }

        /// Allocate call-back of MediaSystemLayer
        public static Component Alloc(Component parent, string instanceId)
        {
            return new MediaSystemLayer(parent, instanceId);
        }
    }
};
