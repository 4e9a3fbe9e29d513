/*
 * Defines the firstscreen component. Its cache names the data items the component subscribes to,
 * and its single element publishes a fixed config UI JSON. The component itself writes an empty
 * db_ready marker file once it runs. The constructor wires the cache into a ComponentControl and
 * makes the element the current one. Run calls the base launch before creating the marker, so the
 * marker appears only after base.Run returns.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System;

namespace Com.Quavilor.TV.Home.Media
{
    /// Component cache for firstscreen component
    [Serializable]
    public class MediaFirstscreenCache: ComponentCache
    {
        public MediaFirstscreenCache(Component component): base(component)
        {
        }

        /// Get item list to cache
        public override bool GetItems(out string[] items)
        {
            // The list is rebuilt on each call and holds two entries, or three on B2B Eden builds
            // where the htv media service item is appended.
            List<string> cacheList = new List<string>();
            cacheList.Add("d/media.category");
            cacheList.Add("d/mobilebff");
            if (FSSystemProperty.IsEdenForB2BTV)
            {
                cacheList.Add("s/htv.media.service");
            }
            items = cacheList.ToArray();
            FSLogger.InfoC("[ClassID: %s1] GetItems is called", s1: MediaFirstscreen.CLASS_ID);
            return true;
        }
    }
    
    /// Element implementation for firstscreen component
    /// NOTE: ElementName has to be "main" fixly
    [Serializable]
    public class FirstScreenElement: Element
    {
        public FirstScreenElement(Entity parent, string json = null): base(parent, json)
        {
            FSLogger.InfoC("[ClassID: %s1] parent=%s2, json: %s3", s1: MediaFirstscreen.CLASS_ID, s2: parent?.ID, s3: json);
        }

        /// Update client
        public override void Update()
        {
            // The map gets three fixed pairs and is disposed right after serialising, so UIJson
            // keeps only the resulting string.
            JsonMapPair jVal = new JsonMapPair();
            jVal.Add("title", "Home Media Business");
            jVal.Add("type", "Config");
            jVal.Add("hide_priority", "window");
            UIJson = jVal.ToJsonString();
            jVal.Dispose();
            FSLogger.InfoC("[ClassID: %s1] UIJson: %s2", s1: MediaFirstscreen.CLASS_ID, s2: UIJson);
        }
    }

    /// Firstscreen component implementation
    [Serializable]
    public class MediaFirstscreen: Component
    {
        public static readonly string CLASS_ID = "s/firstscreen";
        private static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.media/shared/trusted/db_ready";

        /// Constructor
        /// 1. Set ComponentCache object
        /// 2. Create element components
        ///
        /// parent: parent component
        /// instanceId: instance id
        public MediaFirstscreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new MediaFirstscreenCache(this));

            // Elements has exactly one entry and CurrentElement points at it, so index 0 is the
            // only valid index.
            Elements = new Element[]
            {
                new FirstScreenElement(this)
            };
            CurrentElement = Elements[0];
            FSLogger.InfoC("[ClassID: %s1] parent=%s2, instanceId: %s3", s1: CLASS_ID, s2: parent?.ID, s3: instanceId);
        }

        /// Allocate call-back of MediaFirstscreen
        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.InfoC("[ClassID: %s1] parent=%s2, instanceId: %s3", s1: CLASS_ID, s2: parent?.ID, s3: instanceId);
            return new MediaFirstscreen(parent, instanceId);
        }

        /// Launch 
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // The marker is created after base.Run, so anything watching the db_ready path sees it
            // only once the base launch has finished.
            CreateReadyFile(dbReady);
        }

        /// Exit firstscreen
        public override void OnExit()
        {
            base.OnExit();
        }

        /// Firstscreen show call-back
        public override void OnShow()
        {
            base.OnShow();
        }

        /// Firstscreen prepared call-back
        public override void OnPrepare()
        {
            base.OnPrepare();
        }

        private void CreateReadyFile(string filename)
        {
            try
            {
                // An existing marker is left unchanged, so repeated Run calls create the file at
                // most once while it exists.
                if (System.IO.File.Exists(filename))
                {
                    // do nothing
                }
                else
                {
                    FSLogger.CheckTimeC("%s1", s1: filename);
                    System.IO.Stream f = System.IO.File.Open(filename, System.IO.FileMode.Create);
                    // Disposing the writer also disposes the stream f, which closes the new file;
                    // nothing is written, so the marker stays empty.
                    using (var writer = new System.IO.BinaryWriter(f))
                    {
                    }
                    FSLogger.InfoC("%s1 is generated", s1: filename);
                }
            }
            catch (Exception e)
            {
                // Any IO failure, such as the shared/trusted directory being absent, is logged and
                // swallowed, so Run does not throw from this step.
                FSLogger.Error(e, "CreateReadyFile");
            }
        }
    }
};
