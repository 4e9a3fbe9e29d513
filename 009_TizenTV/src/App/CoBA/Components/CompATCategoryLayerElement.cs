using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// The one element of an apps tab row: the row's JSON from the preview data.
    /// </summary>
    internal class CompATCategoryLayerElement : Element
    {
        public CompATCategoryLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            string data = PreviewManager.GetInstance().Data(Parent?.InstanceID);
            if (!string.IsNullOrWhiteSpace(data))
            {
                UIJson = data;
            }
        }
    }
}
