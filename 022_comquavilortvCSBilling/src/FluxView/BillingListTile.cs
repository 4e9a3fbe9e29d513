/*
 * Abstract base for list tiles bound to a view model of type VM. Subclasses bind data with a
 * line-visibility flag, handle focus gain and loss, and supply their spoken text.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.CSBilling.FluxView
{
    abstract class BillingListTile<VM>: Component
    {
        public abstract void OnBindItemView(VM viewModel, bool lineVisible);

        public abstract void Tile_FocusGained(object sender, EventArgs e);

        public abstract void Tile_FocusLost(object sender, EventArgs e);

        public abstract string Tile_Tts();
    }
}
