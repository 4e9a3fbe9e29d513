/*
 * Disposes a NUI view tree depth-first, each child subtree before its parent; a null view is
 * ignored, so null children are skipped too.
 */
using Tizen.NUI.BaseComponents;

namespace MultiControlApp.Util
{
    internal static class UtilHelper
    {
        public static void DisposeViewChain(Tizen.NUI.BaseComponents.View view)
        {
            if (view != null)
            {
                for (int i = 0; i < view.Children.Count; i++)
                {
                    Tizen.NUI.BaseComponents.View child = view.Children[i];
                    DisposeViewChain(child);
                }
                view.Dispose();
            }
        }
    }
}
