// Stand-in for the TV UI framework's single-line text tile, with its optional check box.
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class TextTileSingleLine : TextTileBase
    {
        public TextTileSingleLine(string preset = "C_TextTileSingleLine_01", bool checkBox = false)
        {
            Preset = preset;
            Focusable = true;
            CheckBoxVisibility = checkBox;
        }

        private string mainText = "";
        private string subText1 = "";

        public string MainText
        {
            get => mainText;
            set
            {
                mainText = value;
                if (FindChildByName("MainText") is TextBox box) box.Text = value;
            }
        }

        public string SubText1
        {
            get => subText1;
            set
            {
                subText1 = value;
                if (FindChildByName("SubText1") is TextBox box) box.Text = value;
            }
        }
        public string MainImageResourceURL { get; set; } = "";
        public UnitSize ComponentAreaUnitSize { get; set; }
        public Padding InfoAreaPadding { get; set; }
        public HorizontalAlignment MainTextHorizontalAlignment { get; set; }
        public bool CheckBoxVisibility { get; set; }
        public bool Checked { get; set; }
        public int ID { get; set; }
        public bool ImageBoxVisibility { get; set; } = true;

        /// <summary>The tile's area for a component (a switch): what is put there is part of the tile,
        /// which keeps the focus.</summary>
        private sealed class ComponentArea : Layout
        {
            public override void Add(View child)
            {
                if (child != null) child.Focusable = false;
                base.Add(child);
            }
        }

        /// <summary>The tile's parts (MainText, SubText1, MainImage, ComponentArea), made when first asked for.</summary>
        public override ComponentBase GetElement(string name)
        {
            ComponentBase part = FindChildByName(name) as ComponentBase;
            if (part != null) return part;
            switch (name)
            {
                case "MainText": part = new TextBox { Name = name, Text = MainText }; break;
                case "SubText1": part = new TextBox { Name = name, Text = SubText1 }; break;
                case "MainImage": part = new ImageBox { Name = name, ResourceUrl = MainImageResourceURL }; break;
                case "ComponentArea": part = new ComponentArea { Name = name }; break;
                default: return null;
            }
            Add(part);
            return part;
        }

        internal override string TreeText => MainText + (CheckBoxVisibility ? (Checked ? " [x]" : " [ ]") : "");
    }
}
