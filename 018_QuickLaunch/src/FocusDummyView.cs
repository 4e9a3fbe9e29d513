/*
 * A layout that never takes focus itself and consumes every key event delivered to it, logging
 * only the pressed key's name at error level.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Runtime.CompilerServices;
namespace QuickLaunch
{
    internal class FocusDummyView : Layout
    {
        public FocusDummyView()
        {
            Focusable = false;
            KeyEvent += OnKeyEvent;
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.E($"{e.Key.KeyPressedName}");
            // Returning true marks the key as handled, so it is not passed on to other handlers.
            return true;
        }
    }
}
