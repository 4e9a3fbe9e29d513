using System;
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// The children of an apps tab row or section (layer): the sections or tiles the preview data
    /// lists under its instance id.
    /// </summary>
    internal class CompATCategoryLayerList : ComponentCache, IDisposable
    {
        public string InstanceID { get; set; }

        public CompATCategoryLayerList(Component component, string instanceId) : base(component)
        {
            InstanceID = instanceId;
        }

        public override bool GetItems(out string[] items)
        {
            string[] childs = PreviewManager.GetInstance().Childs(InstanceID);
            if (childs == null)
            {
                AppsCommonLogger.Error("no tiles for " + InstanceID);
                items = new string[0];
                return false;
            }

            List<string> ids = new List<string>();
            foreach (string child in childs)
            {
                // A row's children are its sections (data of type "ContentLayer"), a section's its tiles.
                string data = PreviewManager.GetInstance().Data(child);
                bool section = !string.IsNullOrEmpty(data) && (string)global::System.Text.Json.Nodes.JsonNode.Parse(data)?["type"] == "ContentLayer";
                ids.Add(Component.ComponentID(section ? CompATCategoryLayer.CLASS_ID : CompATCategoryTile.CLASS_ID, child));
            }
            items = ids.ToArray();
            return true;
        }

        public void Dispose()
        {
            component = null;
        }
    }
}
