// Stand-in for the UI kit's card preset: a tree of elements named by their path ("1-2-1") or by the name given.
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.UIKit.ComponentEx
{
    public class CardPresetBase : Layout
    {
        public CardPresetBase()
        {
        }

        private readonly Dictionary<string, ComponentBase> elements = new Dictionary<string, ComponentBase>();

        protected void AddToElementTree(string path, ComponentBase element)
        {
            AddToElementTree(path, element, path);
        }

        /// <summary>The element goes under the one at the parent path ("1-2" for "1-2-1") when the card is built,
        /// so a subclass may add a parent after its children.</summary>
        protected void AddToElementTree(string path, ComponentBase element, string name)
        {
            element.Name = name;
            elements[path] = element;
        }

        /// <summary>Puts each element under its parent path's element, or under the preset at the top.</summary>
        internal void BuildTree()
        {
            foreach (var pair in elements.OrderBy(e => e.Key.Split('-').Length))
            {
                int cut = pair.Key.LastIndexOf('-');
                ComponentBase parent = cut > 0 && elements.TryGetValue(pair.Key.Substring(0, cut), out var p) ? p : this;
                parent.Add(pair.Value);
            }
        }
    }
}
