// Stand-in for the CoBA core's entity: anything with a parent in the component tree.
namespace Tizen.TV.Service.CoBA.Core
{
    public class Entity
    {
        public Entity Parent { get; protected set; }

        /// <summary>The id of a component; an element has none.</summary>
        public string ID { get; protected set; }

        public Entity(Entity parent)
        {
            Parent = parent;
        }
    }
}
