// Stand-in for the TV UI framework's image tile with its text below the image.
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.FLUX.Component
{
    public class ImageTileBottom : Component
    {
        public string SubText1 { get; set; } = "";

        public ImageTileBottom(string preset = "C_ImageTileBottom_01")
        {
            Preset = preset;
            Focusable = true;
        }

        public string MainText { get; set; } = "";
        public string MainImageResourceURL { get; set; } = "";
        public string SubImageResourceURL { get; set; } = "";
        /// <summary>The second text line: its text box's text.</summary>
        public string SubText
        {
            get => subText.Text;
            set => subText.Text = value ?? "";
        }
        public bool CheckBoxVisibility { get; set; }
        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }
        /// <summary>Whether the tile shows its page dots.</summary>
        public bool StatePaginatioEnabled { get; set; }
        /// <summary>Whether the texts take markup.</summary>
        public bool MarkupEnabled { get; private set; }
        /// <summary>Whether the high-contrast inner line shows, and whether it is the focused one.</summary>
        public bool HCInnerLineVisible { get; private set; }
        public bool HCInnerLineFocused { get; private set; }

        private readonly UIPlate plate = new UIPlate { PlateType = "ImageTileBottom" };
        private readonly TextBox subText = new TextBox();
        private readonly Pagination pagination = new Pagination();
        private bool selectLoading;

        /// <summary>The plate behind the image (where other views are attached): in the tree once asked for.</summary>
        public UIPlate GetUIPlate()
        {
            if (plate.GetParent() != this) Add(plate);
            return plate;
        }
        public TextBox GetSubText() => subText;
        /// <summary>The page dots, while they are enabled.</summary>
        public Pagination GetPagination() => StatePaginatioEnabled ? pagination : null;

        public void EnableMarkup()
        {
            MarkupEnabled = true;
            subText.EnableMarkup = true;
        }

        public bool SelectLoadingVisible() => selectLoading;
        public void StartLoadingAnimation() => selectLoading = true;
        public void StopLoadingAnimation() => selectLoading = false;

        public void ShowHCInnerLine(bool focused)
        {
            HCInnerLineVisible = true;
            HCInnerLineFocused = focused;
        }

        public void HideHCInnerLine() => HCInnerLineVisible = false;

        private TextTileDoubleLine mainInfo;

        /// <summary>
        /// The preset's parts, in the tree once one is asked for: the text tile "MainInfo" (its "MainImage" and its
        /// "InfoArea" with "MainText" and "SubText1") and the image area "AdditionalInfo2".
        /// </summary>
        public override ComponentBase GetElement(string name)
        {
            if (mainInfo == null)
            {
                mainInfo = new TextTileDoubleLine { Name = "MainInfo" };
                var infoArea = new Layout(LayoutTypes.LinearVertical) { Name = "InfoArea" };
                infoArea.Add(new TextBox { Name = "MainText" });
                infoArea.Add(new TextBox { Name = "SubText1" });
                mainInfo.Add(new ImageBox { Name = "MainImage" });
                mainInfo.Add(infoArea);
                Add(mainInfo);
                Add(new ImageTileBasic { Name = "AdditionalInfo2" });
            }
            return base.GetElement(name);
        }

        internal override string TreeText => MainText;
        internal override string TreeUrl => MainImageResourceURL;
    }
}
