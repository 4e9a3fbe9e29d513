// Stand-in for the CoBA business-plug-in interface's entity (a view item and its elements): the view database
// calls its On… methods when the view reports a move, showing or hiding, and Select / Focus for a selection or focus.
namespace Tizen.TV.Service.CoBA.BPI
{
    public class Entity
    {
        public string ID { get; set; }
        public string InstanceID { get; set; }
        public Entity Parent { get; protected set; }
        public string ClassID { get; protected set; }
        public bool Visible { get; set; } = true;
        public int ElementIndex { get; set; }
        public Element[] Elements { get; set; } = new Element[0];

        private Element currentElement;

        /// <summary>The element shown now: the one set (ElementIndex becomes its index among Elements), else the element at ElementIndex.</summary>
        public Element CurrentElement
        {
            get => currentElement ?? (ElementIndex >= 0 && ElementIndex < Elements.Length ? Elements[ElementIndex] : null);
            set
            {
                currentElement = value;
                int index = Elements == null ? -1 : global::System.Array.IndexOf(Elements, value);
                if (index >= 0) ElementIndex = index;
            }
        }

        public virtual void OnSelected(Element element) { }
        /// <summary>The view selected the entity with that element: its parent hears of it first (see Component), then the entity.</summary>
        public void Select(Element element)
        {
            ToParent(false);
            OnSelected(element);
        }
        /// <summary>The view focused the entity: its parent hears of it first (see Component), then the entity.</summary>
        public void Focus()
        {
            ToParent(true);
            OnFocused();
        }
        internal virtual void ToParent(bool focused) { }
        /// <summary>The view chose the current element's menu item at that index: the item is selected.</summary>
        public virtual void OnMenuSelected(int menuIndex)
        {
            var menu = CurrentElement?.Menu;
            if (menu != null && menuIndex >= 0 && menuIndex < menu.Count) menu[menuIndex].OnSelected();
        }
        public virtual void OnMove(int from, int to) { }
        public virtual void OnShow() { }
        public virtual void OnHide() { }
        public virtual void OnFocused() { }
        public virtual void OnUnfocused() { }
    }
}
