/*
 * A focusable capsule button that shows one hint phrase over the try-saying background, with a
 * small light image placed near its top-left corner. The label is set to size itself to its text,
 * and UpdateLayout then copies the label's width onto the button before the base layout runs, so
 * each button grows to fit its phrase.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonSearch
{
    internal class HintTextButtonBasicText : Tizen.TV.FLUX.Component.ButtonBasicText
    {
        /// <summary>
        /// ITEM_W and ITEM_H are the unit size that ListHBridge reports for every hint item. The
        /// button's own width is later replaced by its label width in UpdateLayout.
        /// </summary>
        public static int ITEM_W = 35;
        public static int ITEM_H = 8;
        private FLUX.Component.ImageBox light;

        public HintTextButtonBasicText(string presetName = "C_ButtonBasicText_01", string name = "hintTextButton") : base(presetName, name, FLUX.Component.ButtonBase.CapsuleTypes.PAIR)
        {
            UnitSizeHeight = ITEM_H;
            UnitSizeWidth = ITEM_W;
            LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.FIT_TO_RESOURCE;
            LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.FIT_TO_PARENT;
            Focusable = true;
            ThemeTextColorPreset = "CP_Info180";

            BackgroundImage = ResourceManager.GetTrySayingBg();

            light = new FLUX.Component.ImageBox
            {
                UnitSizeHeight = 9,
                UnitSizeWidth = 14,
                ResourceUrl = ResourceManager.GetTrySayingLight(),
                UnitPositionX = 0,
                UnitPositionY = -1
            };
            Add(light);

            var textBox = GetElement("ButtonLabel") as FLUX.Component.TextBox;
            if (textBox != null && textBox != null)
            {
                textBox.OverflowOption = 3;
                textBox.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.RESIZE_TO_CONTENT;
            }
        }

        public override void UpdateLayout()
        {
            var textBox = GetElement("ButtonLabel") as FLUX.Component.TextBox;
            if (textBox != null && textBox != null)
            {
                UnitSizeWidth = textBox.UnitSizeWidth;
            }
            base.UpdateLayout();
        }

        protected override void Dispose(DisposeTypes type)
        {
            // If the button is already disposed, this returns at once, so light is not unparented
            // and disposed a second time.
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                light.Unparent();
                light.Dispose();
            }

            base.Dispose(type);
        }
    }
}
