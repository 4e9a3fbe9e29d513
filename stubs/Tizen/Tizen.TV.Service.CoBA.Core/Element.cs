// Stand-in for the CoBA core's layout element: the JSON a component gives its view; Update fills it.
namespace Tizen.TV.Service.CoBA.Core
{
    public class Element : Entity
    {
        public string UIJson { get; set; }

        public Element(Entity parent, string json = null) : base(parent)
        {
            UIJson = json;
        }

        public virtual void Update()
        {
        }
    }
}
