// Stand-in for the view-plug-in framework's view model base: observes the page model and tells its views.
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class PageViewModelBase
    {
        private readonly List<PageViewBase> observers = new List<PageViewBase>();

        protected string LogTag { get; set; }

        public PageViewModelBase()
        {
            LogTag = GetType().Name;
        }

        public void AddObserver(PageViewBase view)
        {
            if (view != null && !observers.Contains(view))
            {
                observers.Add(view);
            }
        }

        public void RemoveObserver(PageViewBase view)
        {
            observers.Remove(view);
        }

        /// <summary>Tells every view that observes this view model.</summary>
        protected void Notify(PageViewModelEventArgs args)
        {
            foreach (var view in observers.ToArray())
            {
                view.OnNotify(args);
            }
        }

        /// <summary>The page model changed.</summary>
        public virtual void OnNotify(PageModelEventArgs args)
        {
        }
    }
}
