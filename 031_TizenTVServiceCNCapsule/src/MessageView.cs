/*
 * Response view for plain message results.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    internal class MessageView : BaseView
    {
        private Layout parentView;
        public MessageView(Layout parentView )
        {
            Logger.Log();
            this.parentView = parentView;
            // The inherited responseView field is filled here, so base view code can use it once
            // the view is shown.
            responseView = new ResponseView();
            parentView.UpdateLayout();
        }

        public override void UpdateLayout()
        {
            Logger.Log();
            base.UpdateLayout();
        }

        /// <summary>
        /// The presenter's message is shown first. For HMP domains, the inherited exit timer is
        /// then restarted at 200 ms. A missing key or any other failure while reading JData is
        /// logged, leaving the timer as it was.
        /// </summary>
        public override void ShowView()
        {
            base.ShowView();
            SetResponse(MessageViewPresenter.Instance.GetMessage(), false);
            try {
              // for HMP    
              if(DataManager.Instance.JData["viv"]["domain"].ToString().Contains("HMP")){
                  Logger.Log("change HMP exitTimer");
                  exitTimer.Stop();
                  exitTimer.Interval = 200;
                  exitTimer.Start();
              }
            } catch (global::System.Exception e){
                Logger.Log(e.ToString());
            }
    	}

        public override void Dispose()
        {
            Logger.Log();
            base.Dispose();
        }

        public override string GetViewType()
        {
            return "message";
        }
    }
}
