/*
 * Keeps a root layout whose child views can be added, found and removed by a string name, using a
 * name-to-view map that records the children this class added. The indexer sends a non-null
 * assignment to AddView and a null assignment to RemoveView, so assigning null to a name detaches
 * that view.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider.Common {
    public class FluxRootLayout : RootLayout, IFluxObject {
        /// <summary>
        /// Created on first use by AddView or RemoveView and null until then, which is why the
        /// indexer getter checks for null before looking up.
        /// </summary>
        private Dictionary<string, View> name2View;
        public FluxRootLayout(Layer layer, LayoutTypes type = LayoutTypes.FixedLayout) : base(layer, type) {

        }

        /// <summary>
        /// A null view is ignored and the map is left unchanged. Reusing a name points the map at
        /// the new view only; the earlier view is not removed from the layout here.
        /// </summary>
        public void AddView(string name, View value) {
            name2View = name2View ?? new Dictionary<string, View>();
            if (value != null) {
                value.Name = name;
                Add(value);
                UpdateLayout();
                name2View[name] = value;
            }
        }

        public void RemoveView(string name) {
            name2View = name2View ?? new Dictionary<string, View>();
            if (name2View.ContainsKey(name)) {
                Remove(name2View[name]);
                name2View.Remove(name);
                SPLog.Info($"Remove {name}");
            } else {
                SPLog.Err($"Not found {name}");
            }
        }

        public View this[string name] {
            get {
                if (name2View is not null) {
                    if (name2View.ContainsKey(name)) {
                        return name2View[name];
                    }
                }
                return null;
            }

            set {
                if (value is null) {
                    RemoveView(name);
                } else {
                    AddView(name, value);
                }
            }
        }
    }
}
