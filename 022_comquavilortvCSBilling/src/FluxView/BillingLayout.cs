/*
 * A layout that can dispose its children from this app's namespace, emptying nested BillingLayouts
 * first.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Globalization;

using Tizen.NUI.BaseComponents;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingLayout : Layout
    {
        public BillingLayout(LayoutTypes value = LayoutTypes.Horizontal)
          : base(value)
    {
            MinimumUnitSize = new UnitSize(1, 1);
        }

        public void DisposeAll()
        {
            BillingLogger.Info();
            uint childCount = ChildCount;
            // Walks from the last child to the first, so removing a child does not shift the ones
            // still to visit. With 3 children the order is 2, 1, 0.
            while (childCount > 0)
            {
                --childCount;
                View child = GetChildAt(childCount);
                if (null != child)
                {
                    BillingLogger.Info($"Child Type: {child.GetType()} / Name: {child.Name}");
                    // Children from other namespaces are left attached and are not disposed.
                    if (child.GetType().Namespace.StartsWith("com.quavilor.tv.CSBilling", false, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        // Nested layouts are emptied before they are removed and disposed.
                        if (child is BillingLayout || child.GetType().IsSubclassOf(typeof(BillingLayout)))
                        {
                            (child as BillingLayout)?.DisposeAll();
                        }
                        Remove(child);
                        child.Dispose();
                        child = null;
                    }
                }
            }
        }
    }
}
