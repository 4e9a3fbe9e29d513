// Stand-in for the UI kit's card preset: a tree of elements named by their path ("1-2-1").
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.UIKit.ComponentEx
{
    public class CardPresetBase : Layout
    {
        public CardPresetBase()
        {
        }

        protected void AddToElementTree(string path, ComponentBase element)
        {
            element.Name = path;
            Add(element);
        }
    }
}
