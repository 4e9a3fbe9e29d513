/*
 * Forwards loading show and hide requests, through one shared instance, to a single registered AI
 * hint item view, then raises OnAIHintLoading with true or false. SetTargetView replaces the
 * previous target. Until a target is set, both calls do nothing and raise no event.
 */
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.View.AIHint.View
{
    class AIHintLoadingViewManager : Singleton<AIHintLoadingViewManager>
    {
        public delegate void DelegateOnAIHintLoading(bool isShowing);
        public event DelegateOnAIHintLoading OnAIHintLoading = (isShowing) => { };

        private QuickLaunch.AIHint.View.Item.AIHintItemView targetView = null;

        public void SetTargetView(QuickLaunch.AIHint.View.Item.AIHintItemView itemView)
        {
            targetView = itemView;
        }

        public void ShowLoading()
        {
            if (targetView != null)
            {
                Log.E(targetView.GetData());

                targetView.ShowLoading();
                OnAIHintLoading(true);
            }
        }

        public void HideLoading()
        {
            if (targetView != null)
            {
                Log.E(targetView.GetData());

                targetView.HideLoading();
                OnAIHintLoading(false);
            }
        }
    }
}
