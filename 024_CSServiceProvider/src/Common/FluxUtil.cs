/*
 * Gives FLUX layout code a plain holder for layout settings, plus a Layout subclass that tracks
 * its child views by name. FluxLayout keeps a name-to-view dictionary alongside its real children.
 * AddView and RemoveView change both together, and the string indexer reads the dictionary or
 * routes writes to those two methods. The dictionary is created on the first add or remove.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Layout = Tizen.TV.FLUX.Component.Layout;
using Padding = Tizen.TV.FLUX.Component.Padding;
using View = Tizen.NUI.BaseComponents.View;

namespace CSServiceProvider.Common
{
    /// <summary>
    /// Field holder. The first constructor fills every field except weight. The second fills only
    /// the resize policies, padding, alignment, gap and weight, and leaves the rest at their type
    /// defaults.
    /// </summary>
    public class LayoutStyle
    {
        public LayoutTypes layoutTypes;
        public Aligns aligns;
        public int itemGap;
        public RearrangeRules rearrangeRules;
        public int weight;
        public UnitSize unitSize;
        public UnitSize maxUnitSize;
        public UnitSize minUnitSize;
        public ResizePolicyTypes widthResizePolicyTypes;
        public ResizePolicyTypes heightResizePolicyTypes;
        public Padding padding;
        public LayoutStyle(LayoutTypes _layoutTypes, Aligns _aligns, int _itemGap, RearrangeRules _rearrangeRules, UnitSize _unitSize,
                           UnitSize _maxUnitSize, UnitSize _minUnitSize, ResizePolicyTypes _widthResizePolicyTypes,
                          ResizePolicyTypes _heightResizePolicyTypes, Padding _padding)
        {
            layoutTypes = _layoutTypes;
            aligns = _aligns;
            itemGap = _itemGap;
            rearrangeRules = _rearrangeRules;
            unitSize = _unitSize;
            maxUnitSize = _maxUnitSize;
            minUnitSize = _minUnitSize;
            widthResizePolicyTypes = _widthResizePolicyTypes;
            heightResizePolicyTypes = _heightResizePolicyTypes;
            padding = _padding;
        }

        public LayoutStyle(ResizePolicyTypes _widthResizePolicyTypes, ResizePolicyTypes _heightResizePolicyTypes, Padding _padding,
                          Aligns _aligns = Aligns.MIDDLE, int _itemGap = 0, int _weight = 0)
        {
            itemGap = _itemGap;
            widthResizePolicyTypes = _widthResizePolicyTypes;
            heightResizePolicyTypes = _heightResizePolicyTypes;
            padding = _padding;
            weight = _weight;
            aligns = _aligns;
        }

        /// <summary>
        /// Builds a Padding from four separate sides; for example, PaddingOnly(10, 10, 0, 0) pads
        /// only the left and right.
        /// </summary>
        public static Padding PaddingOnly(int left, int right, int top, int bottom)
        {
            return new Padding() { Left = left, Right = right, Top = top, Bottom = bottom };
        }
    }

    /// <summary>
    /// Add Name and get view by name
    /// </summary>
    public class FluxLayout : Layout, IFluxObject
    {
        //Add view to get by name
        private Dictionary<string, View> name2View = null;

        public FluxLayout()
        {

        }

        public FluxLayout(LayoutTypes value)
            : base(value)
        {

        }

        /// <summary>
        /// A call to new FluxLayout() with no arguments binds to the parameterless constructor, not
        /// to this one with its optional name.
        /// </summary>
        public FluxLayout(string name = null)
            : base(name)
        {

        }

        /// <summary>
        /// Add view into layout
        /// </summary>
        public void AddView(string name, View value)
        {
            // A null value adds nothing. Reusing a name overwrites the dictionary entry, but the
            // earlier view stays a child of the layout and can no longer be reached by name.
            name2View = name2View ?? new Dictionary<string, View>();
            if (value != null)
            {
                value.Name = name;
                this.Add(value);
                UpdateLayout();
                name2View[name] = value;
            }
        }

        /// <summary>
        /// Remove view from layout
        /// </summary>
        public void RemoveView(string name)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            // Only views added through AddView or the indexer can be removed here. An unknown name
            // is logged and nothing changes.
            if (name2View.ContainsKey(name))
            {
                this.Remove(name2View[name]);
                name2View.Remove(name);
                SPLog.Info("Remove " + name);
            }
            else
            {
                SPLog.Err("Not found " + name);
            }
        }


        /// <summary>
        /// Set and Get view by name (can be used to add and remove view)
        /// </summary>
        public View this[string name]
        {
            get
            {
                // Returns null both before any view has been added and for an unknown name, so
                // callers cannot tell the two cases apart.
                if (name2View != null)
                {
                    if (name2View.ContainsKey(name))
                    {
                        return name2View[name];
                    }
                }
                return null;
            }
            set
            {
                // Assigning null removes the named view and any other value adds it; for example,
                // layout["title"] = label adds label under the name title.
                if (value == null)
                {
                    this.RemoveView(name);

                }
                else
                {
                    this.AddView(name, value);
                }
            }
        }


    }
}
