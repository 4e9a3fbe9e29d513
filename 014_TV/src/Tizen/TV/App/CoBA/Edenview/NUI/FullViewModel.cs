using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The home's whole-screen model: its root tile (the first screen) and the view that shows it.
    /// </summary>
    public class FullViewModel
    {
        private readonly View view;

        public Tile Root { get; private set; }

        public FullViewModel(View view)
        {
            this.view = view;
        }

        public void SetRoot(Tile root)
        {
            FSLogger.InfoC($"SetRoot {root?.ID}");
            Tile before = Root;
            Root = root;
            // A root read anew (a reset) gets its pages made again.
            if (before != null && root != before)
            {
                Singleton.Resolve<ViewController>()?.ResetPages();
            }
        }
    }
}
