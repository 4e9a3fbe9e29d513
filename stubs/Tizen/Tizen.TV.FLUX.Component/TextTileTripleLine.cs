// Stand-in for the TV UI framework's three-line text tile.
namespace Tizen.TV.FLUX.Component
{
    public class TextTileTripleLine : TextTileBase
    {
        public string SubText1_1 { get; set; } = "";
        public string SubText1_2 { get; set; } = "";
        public string SubText1_3 { get; set; } = "";
        public string SubText2_1 { get; set; } = "";
        public UnitSize ComponentAreaUnitSize { get; set; }

        /// <summary>The tile's parts; "ComponentArea" (the area beside the texts that holds a caller's view) is made when first asked for.</summary>
        public override ComponentBase GetElement(string name)
        {
            ComponentBase element = base.GetElement(name);
            if (element == null && name == "ComponentArea")
            {
                element = new Component { Name = name };
                Add(element);
            }
            return element;
        }

        public TextTileTripleLine(string preset = "C_TextTileTripleLine_01", bool checkBox = false)
        {
            Preset = preset;
            Focusable = true;
            CheckBoxVisibility = checkBox;
        }

        public string MainText { get; set; } = "";
        public string SubText1 { get; set; } = "";
        public string SubText2 { get; set; } = "";
        public bool CheckBoxVisibility { get; set; }

        internal override string TreeText => MainText + (SubText1 != "" ? " | " + SubText1 : "") + (SubText2 != "" ? " | " + SubText2 : "");
    }
}
