/*
 * Declares static AddFocusLostEvent and RemoveFocusLostEvent for IPartialView; both bodies are
 * empty, so calls have no effect.
 */
using CSServiceProvider.SrcView;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace CSServiceProvider.SrcView
{
    public class PartialView
    {
        public static void AddFocusLostEvent(IPartialView view)
        {
        }

        public static void RemoveFocusLostEvent(IPartialView view)
        {
        }
    }


}
