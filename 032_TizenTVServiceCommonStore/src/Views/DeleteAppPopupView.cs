/*
 * Lists the user's downloaded apps with a check each, under a message giving the space the install
 * needs. RenderContentView adds a title TextBox and a Selection for each ListItemModel in
 * MyAppsCollection. It fills checks and apps in the same order, so index i of one matches index i
 * of the other; HideView clears both. Delete gathers the checked apps' ids into a JSON array and
 * opens the delete message box with it. With nothing checked, the press does nothing.
 */
using System.Collections.Generic;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The delete popup (PopupType.DeletePopup), opened from the insufficient-space box: the space
    /// the install needs and the downloaded apps, each with a check (Return toggles it; Up and Down
    /// move between them). Delete asks to confirm the checked apps (the delete box with their
    /// app_list, which uninstalls them); Cancel or Back closes it.
    /// </summary>
    internal class DeleteAppPopupView : BasePopupView
    {
        /// <summary>
        /// Parallel to apps: the check at index i belongs to apps[i], and both lists are filled and
        /// cleared together.
        /// </summary>
        private readonly List<Selection> checks = new List<Selection>();
        private readonly List<ListItemModel> apps = new List<ListItemModel>();

        public DeleteAppPopupView()
        {
            ViewName = "DeleteAppPopupView";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupShow(CommonDefines.PopupType.DeletePopup, null);
            base.ShowView(viewInfo);
            baseBgView.KeyEvent += KeyEventHandler;
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupHide(CommonDefines.PopupType.DeletePopup);
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= KeyEventHandler;
            }
            checks.Clear();
            apps.Clear();
            base.HideView(viewInfo);
        }

        protected override void RenderContentView()
        {
            basePopup.TitleText = StoreResources.GetText("TV_SID_DELETE_APP");
            // The size comes from the popup parameter's size entry. A missing or null entry
            // becomes an empty string before conversion.
            string size = para.Param != null && para.Param.ContainsKey("size") && para.Param["size"] != null ? para.Param["size"].ToString() : "";
            basePopup.MessageText = StoreResources.GetText("TV_SID_SPACE_REQUIRED") + " : " + ConvertFunction.ConvertSize(size, "", "", true, false);
            foreach (object item in MyAppsCollection.Instance.GetDataList())
            {
                ListItemModel model = item as ListItemModel;
                // Entries that are not models are skipped before anything is added, keeping checks
                // and apps aligned.
                if (model == null)
                {
                    continue;
                }
                // The check is named by the app id and its title box by the id plus ".Title", so
                // each pair is distinct per app.
                Selection check = new Selection { Name = model.Id, Focusable = true };
                check.KeyEvent += OnCheckKeyEvent;
                basePopup.AddToCustom(new TextBox { Name = model.Id + ".Title", Text = model.MainText });
                basePopup.AddToCustom(check);
                checks.Add(check);
                apps.Add(model);
            }
        }

        protected override void RenderButtonView()
        {
            basePopup.ButtonCount = 2;
            basePopup.SetButtonText(0, StoreResources.GetText("COM_SID_DELETE"));
            basePopup.SetButtonText(1, StoreResources.GetText("COM_SID_CANCEL"));
        }

        protected override void SetFocusRule()
        {
            // With no apps to list, focus goes to Cancel, button 1, since Delete would do nothing.
            if (checks.Count > 0)
            {
                FocusManager.Instance.SetCurrentFocusView(checks[0]);
            }
            else
            {
                basePopup.FocusedButtonIndex = 1;
            }
        }

        /// <summary>Up and Down move between the apps; Down from the last one goes on to the buttons.</summary>
        private bool OnCheckKeyEvent(object source, View.KeyEventArgs e)
        {
            int index = checks.IndexOf(source as Selection);
            if (e.Key.State != Key.StateType.Down || index < 0)
            {
                return false;
            }
            // Down gives index + 1, Up gives index - 1, and any other key gives -1. With three
            // checks, Down on index 2 gives 3, which is out of range, so the key is left unhandled
            // here.
            int next = e.Key.KeyPressedName == "Down" ? index + 1 : e.Key.KeyPressedName == "Up" ? index - 1 : -1;
            if (next >= 0 && next < checks.Count)
            {
                FocusManager.Instance.SetCurrentFocusView(checks[next]);
                return true;
            }
            return false;
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType != PopupBase.EventTypes.Clicked)
            {
                return;
            }
            // Any button other than Delete, that is Cancel, closes the popup.
            if (e.ButtonIndex != 0)
            {
                Router.GetInstance().Back();
                return;
            }
            JsonData appList = new JsonData();
            appList.SetJsonType(JsonType.Array);
            for (int i = 0; i < checks.Count; i++)
            {
                if (checks[i].CheckState)
                {
                    JsonData app = new JsonData();
                    app["app_id"] = apps[i].Id;
                    appList.Add(app);
                }
            }
            // Delete with nothing checked keeps the popup open and sends nothing.
            if (appList.Count == 0)
            {
                return;
            }
            JsonData param = new JsonData();
            // The message box type selects the delete-my-apps box, and app_list carries one object
            // per checked app with its app_id.
            param["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps;
            param["app_list"] = appList;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, param);
        }
    }
}
