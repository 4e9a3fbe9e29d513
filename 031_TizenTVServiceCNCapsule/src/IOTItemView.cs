/*
 * Builds one focusable list row from four child views (number, icon, title, subtitle) and refills
 * them from a model on each LoadItem call, so the same row can be reused for different items.
 * Dispose releases the children before the base component.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// A smart-home device row: its number, icon, name and state, filled from an IOTModel.
    /// </summary>
    public class IOTItemView : Component
    {
        private TextBox number;
        private ImageBox icon;
        private TextBox title;
        private TextBox subTitle;

        public IOTItemView()
        {
            Focusable = true;
            number = new TextBox("C_TextBoxSingleLine_01") { Name = "number", UnitSize = new UnitSize(4, 6), PointSize = Constant.T28 };
            icon = new ImageBox { Name = "icon", UnitSize = new UnitSize(8, 8) };
            title = new TextBox("C_TextBoxSingleLine_01") { Name = "title", UnitSize = new UnitSize(40, 6), PointSize = Constant.T28 };
            subTitle = new TextBox("C_TextBoxSingleLine_01") { Name = "subTitle", UnitSize = new UnitSize(40, 5), PointSize = Constant.T24 };
            Add(number);
            Add(icon);
            Add(title);
            Add(subTitle);
        }

        /// <summary>
        /// Anything other than an IOTModel leaves the row empty.
        /// </summary>
        public void LoadItem(BaseModel model)
        {
            IOTModel iot = model as IOTModel;
            // Number is turned into text only when the model is an IOTModel. Any other model, or
            // null, clears every field, so no stale data from the previous item remains.
            number.Text = iot != null ? iot.Number.ToString() : "";
            icon.ResourceUrl = iot?.IconPath ?? "";
            title.Text = iot?.Title ?? "";
            subTitle.Text = iot?.SubTitle ?? "";
        }

        protected override void Dispose(DisposeTypes type)
        {
            CommonFunctions.DisposeView(number);
            CommonFunctions.DisposeView(icon);
            CommonFunctions.DisposeView(title);
            CommonFunctions.DisposeView(subTitle);
            // The children are disposed through CommonFunctions first, then base.Dispose finishes
            // the component itself.
            base.Dispose(type);
        }
    }
}
