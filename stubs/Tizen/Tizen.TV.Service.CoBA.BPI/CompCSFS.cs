// Stand-in for the CoBA home's component entity: an entity made from the presentation data of a view
// database row, whose elements it takes on each update.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class CompCSFS : Entity
    {
        public int UID { get; set; }
        public string BPID { get; set; }
        public bool NeedToUpdate { get; set; } = true;

        public CompCSFS(Entity parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            ID = string.IsNullOrEmpty(instanceId) ? classId : classId + "@" + instanceId;
        }

        /// <summary>The component leaves the page: nothing to release here.</summary>
        public virtual void OnExit()
        {
        }

        /// <summary>Takes the data's visibility and elements; the current element is the one marked so.</summary>
        public void Update(PresentationDataBase data)
        {
            if (data == null)
            {
                return;
            }
            UID = data.UID;
            Visible = data.Visible;
            var elements = new List<Element>();
            int index = 0;
            foreach (var element in data.Elements ?? new List<PresentationElement>())
            {
                if (element.IsCurrentElement)
                {
                    index = elements.Count;
                }
                elements.Add(new Element { UIJson = element.UIJson, Menu = element.Menu?.ConvertAll(m => new MenuItem { ID = m.ID }) });
            }
            Elements = elements.ToArray();
            ElementIndex = index;
            CurrentElement = null;
        }
    }
}
