using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A page of the store that the router shows by its ViewName.
    /// </summary>
    public class BaseView : IBaseView
    {
        public string ViewName { get; set; }

        /// <summary>True once the page has content (or its empty view) to show.</summary>
        protected bool bContentExist = false;

        public bool BContentExist => bContentExist;

        /// <summary>The button of the empty view, focused while the page has no content.</summary>
        protected ButtonBasicText noContentButton = null;

        private Layout emptyLayout = null;
        private TextBox emptyText = null;

        public BaseView()
        {
            ViewName = GetType().Name;
        }

        public virtual void RenderView(ViewInfo viewInfo = null)
        {
        }

        public virtual void ShowView(ViewInfo viewInfo = null)
        {
        }

        public virtual void HideView(ViewInfo viewInfo = null)
        {
        }

        public virtual void PauseView(ViewInfo viewInfo = null)
        {
        }

        public virtual void ResumeView(ViewInfo viewInfo = null)
        {
        }

        public virtual void DestroyView(ViewInfo viewInfo = null)
        {
        }

        /// <summary>
        /// Builds the empty view (a message and a button) in parent, hidden.
        /// </summary>
        protected void RenderEmptyView(Layout parent)
        {
            if (emptyLayout != null)
            {
                return;
            }
            emptyLayout = new Layout(LayoutTypes.Linear) { Name = ViewName + ".EmptyView" };
            emptyText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = ViewName + ".EmptyText",
                Text = StoreResources.GetText("TV_SID_MIX_NO_CONTENT"),
            };
            noContentButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Name = ViewName + ".NoContentButton",
                Text = StoreResources.GetText("COM_SID_HOME_CEFEB_APPS"),
                Focusable = true,
            };
            emptyLayout.Add(emptyText);
            emptyLayout.Add(noContentButton);
            emptyLayout.Hide();
            parent?.Add(emptyLayout);
        }

        protected void ShowEmptyView()
        {
            emptyLayout?.Show();
        }

        protected void HideEmptyView()
        {
            emptyLayout?.Hide();
        }

        /// <summary>
        /// Sets the page options of the usage log for this page.
        /// </summary>
        public virtual void UpdateKPIOption()
        {
        }
    }
}
