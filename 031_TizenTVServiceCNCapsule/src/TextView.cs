/*
 * Builds the text answer panel under the given parent as soon as it is constructed, reading every
 * shown value from the TextViewPresenter singleton. The layout is bgView, a flex layout anchored
 * bottom-left. It holds contentView, a vertical list on the panel background, which holds the
 * icon-and-title row, the answer and the provider label. ShowView shows bgView and then sets the
 * response bar. HideView hides bgView. Both use null-conditional calls, so an Error view that
 * built nothing can still be shown or hidden without throwing.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Text answer panel: domain icon and title, the answer and its provider, over the response
    /// bar. Without an answer (TextViewPresenter.InitData false) the result is Error and
    /// ViewManager shows the failure message instead.
    /// </summary>
    internal class TextView : BaseView
    {
        private Layout parentView;
        private Layout bgView;
        private Layout contentView;

        public TextView(Layout parentView)
        {
            Logger.Log("");
            this.parentView = parentView;
            // InitData has to succeed before any presenter field is read. On false the constructor
            // returns early and leaves responseView, bgView and contentView null.
            if (!TextViewPresenter.Instance.InitData())
            {
                result = CommonDefine.ViewResultType.Error;
                return;
            }
            responseView = new ResponseView();
            // Hands the response bar the StopSendEndTTSEvent handler from BaseView before any of
            // the panel exists.
            responseView.RegisterStopEndTts(StopSendEndTTSEvent);

            bgView = new Layout(LayoutTypes.Flex) { Name = "bgView" };
            bgView.LayoutParam.Padding.Left = 4;
            // The bottom padding depends on orientation: 49 in portrait and 19 in landscape.
            bgView.LayoutParam.Padding.Bottom = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Portrait ? 49 : 19;
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            bgView.LayoutParam.Align = Aligns.Left | Aligns.Bottom;
            wm.AddView(parentView, bgView);

            contentView = new Layout(LayoutTypes.Linear)
            {
                Name = "contentView",
                UnitSize = new UnitSize(70, 60),
                BackgroundImage = ResourceManager.PANNEL_BG
            };
            // Children stack top to bottom in the order they are added: title row, answer, label.
            contentView.LayoutParam.Rearrange = RearrangeRules.Vertical;
            // Height follows the children, whose unit heights are 9, 40 and 5.
            contentView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            wm.AddView(bgView, contentView);

            Layout titleArea = new Layout(LayoutTypes.Linear) { Name = "titleArea", UnitSize = new UnitSize(70, 9) };
            wm.AddView(contentView, titleArea);
            wm.AddView(titleArea, new ImageBox { Name = "titleIcon", UnitSize = new UnitSize(4, 4), ResourceUrl = TextViewPresenter.Instance.titleIconUrl });
            wm.AddView(titleArea, new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "title",
                UnitSize = new UnitSize(50, 6),
                PointSize = Constant.T32,
                TextWeight = Constant.TextWeight.W400,
                Text = TextViewPresenter.Instance.title
            });
            // The answer box is 62 units wide and wraps its text, starting each line at the
            // leading edge.
            wm.AddView(contentView, new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "content",
                UnitSize = new UnitSize(62, 40),
                MultiLine = true,
                PointSize = Constant.T28,
                TextWeight = Constant.TextWeight.W400,
                HorizontalAlign = HorizontalAlignment.Begin,
                Text = TextViewPresenter.Instance.content
            });
            // The provider label is narrower (56 units) and aligned to the end edge.
            wm.AddView(contentView, new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "label",
                UnitSize = new UnitSize(56, 5),
                PointSize = Constant.T20,
                HorizontalAlign = HorizontalAlignment.End,
                Text = TextViewPresenter.Instance.label
            });

            // Layouts update innermost first, so contentView has sized itself to its children
            // before bgView and the parent are laid out.
            contentView.UpdateLayout();
            bgView.UpdateLayout();
            parentView.UpdateLayout();
        }

        public override void ShowView()
        {
            Logger.Log("");
            bgView?.Show();
            // The response is read at show time, so it reflects the presenter's value when the
            // panel appears rather than when it was built.
            SetResponse(TextViewPresenter.Instance.response, false);
            base.ShowView();
        }

        public override void HideView()
        {
            bgView?.Hide();
            base.HideView();
        }

        /// <summary>
        /// The constant type name this view reports.
        /// </summary>
        public override string GetViewType()
        {
            return "text";
        }
    }
}
