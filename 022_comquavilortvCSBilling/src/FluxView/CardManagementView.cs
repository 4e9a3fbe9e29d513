/*
 * Shows the saved payment cards on a TV billing screen and lets the user add a card, delete one,
 * or edit a card's ZIP code. The constructor creates a CardManagementViewModel tied to this view's
 * viewID and subscribes to its ready events. RenderMainLayout then builds the controls and binds
 * the list bridge to viewModel.CardList, and UpdateListView refreshes them from that list.
 * Deleting runs in steps: tile button, subscription check, confirm popup, server authorization,
 * then local removal and refresh. The handlers share cardIdToDelete, itemIndexToDelete,
 * lastFocusObj and the base renderComplete flag to carry state between these asynchronous steps.
 */
using com.quavilor.tv.CSBilling.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using View = Tizen.NUI.BaseComponents.View;

namespace com.quavilor.tv.CSBilling.FluxView
{
	public class CardManagementView : FluxBaseView
	{
		/// <summary>
		/// Set when the user confirms deletion and read again in OnDeleteCreditCardAuthReady to
		/// remove the card from PaymentManager after the server reports success.
		/// </summary>
		private string cardIdToDelete = "";
		/// <summary>
		/// Focused list index captured when the delete confirmation opens; after a successful
		/// delete, focus moves to the item before it.
		/// </summary>
		private int itemIndexToDelete = -1;
		/// <summary>
		/// Card whose ZIP popup is open; on success it selects which PaymentManager card gets the
		/// new CCZipCode.
		/// </summary>
		private string cardIdChangingZipCode = "";

		private CardManagementViewModel viewModel;
		/// <summary>
		/// Turns each CardManagementItemModel in viewModel.CardList into a CardManagementListTile;
		/// it is created in RenderMainLayout and refilled by UpdateListView.
		/// </summary>
		private BillingListBridge<CardManagementItemModel, CardManagementListTile> listBridge;
		private CardManagementRender render;

		private BillingTextBox title;
		private BillingTextBox subtitle1;
		private BillingButtonText addCreditCardButton;
		private BillingListV listView;
		private EditZIPCodePopup editZipCodePopup;
		private SubscriptionListPopup subscriptionListPopup;
		private BillingLayout contentLayout;

		/// <summary>
		/// The bottom OK area, okButton and the gap height are switched by UpdateListView: the OK
		/// button is visible and focusable only when there are no cards.
		/// </summary>
		private BillingLayout bottomLayout;
		private BillingButtonText okButton;
		private BillingLayout gapLayout;

		/// <summary>
		/// viewID comes from the base view and is shared with the view model, so both use the same
		/// scoped event names; the subscriptions live until _DestroyView.
		/// </summary>
		public CardManagementView() : base()
		{
			BillingLogger.Info("ID: " + viewID);
			viewModel = new CardManagementViewModel(viewID);
			SetEventMediator();
		}

		private void SetEventMediator()
		{
			// These three names pass through BillingEvent.GetUniqueEventName with viewID, the same
			// id the view model receives.
			EventMediator.On(
				BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_GET_PAYMETHOD_DATA_READY", viewID), OnGetPaymentInfoDataReady);
			EventMediator.On(
				BillingEvent.GetUniqueEventName("EVENT_DELETE_CREDIT_CARD_AUTH_READY", viewID), OnDeleteCreditCardAuthReady);
			EventMediator.On(
				BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_READY", viewID), OnShowSubscriptionNameListPopupReady);

			// Tile events use plain names; the payload is a string, either a button name (button
			// click) or a tile UniqueId (mouse click).
			EventMediator.On("CARD_MANAGEMENT_TILE_BUTTON_CLICK_EVENT", OnCardManagementTile_ButtonClickEvent);
			EventMediator.On("CARD_MANAGEMENT_TILE_MOUSE_CLICK_EVENT", OnCardManagementTile_MouseClickEvent);
		}

		/// <summary>
		/// Must name the same events and handler methods as SetEventMediator so every subscription
		/// made there is removed.
		/// </summary>
		private void UnSetEventMediator()
		{
			EventMediator.Remove(
				BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_GET_PAYMETHOD_DATA_READY", viewID), OnGetPaymentInfoDataReady);
			EventMediator.Remove(
				BillingEvent.GetUniqueEventName("EVENT_DELETE_CREDIT_CARD_AUTH_READY", viewID), OnDeleteCreditCardAuthReady);
			EventMediator.Remove(
				BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_READY", viewID), OnShowSubscriptionNameListPopupReady);
			EventMediator.Remove("CARD_MANAGEMENT_TILE_BUTTON_CLICK_EVENT", OnCardManagementTile_ButtonClickEvent);
			EventMediator.Remove("CARD_MANAGEMENT_TILE_MOUSE_CLICK_EVENT", OnCardManagementTile_MouseClickEvent);
		}

		/// <summary>
		/// The body starts with the subscription-list heading, and each subscription name is
		/// appended on its own line, e.g. names "A" and "B" give "heading\nA\nB".
		/// </summary>
		private void ShowSubScriptionPopup()
		{
			BillingLogger.Start();

			// Kept in a field so PauseView and SubscriptionListPopup_OnButtonClickEvent can hide
			// it and detach the handler.
			subscriptionListPopup = new SubscriptionListPopup();
			subscriptionListPopup.PopupBackEvent += SubscriptionListPopup_OnButtonClickEvent;
			string content = CommonReosurce.GetTextResource(BillingTextTable.TV_SID_BILLING_SUBSCRIPTION_LIST);
			for (int i = 0; i < viewModel.SubscriptionNameList.Count; i++)
			{
				content = content + "\n" + viewModel.SubscriptionNameList[i];
			}

			subscriptionListPopup.ShowPopup(
				CommonReosurce.GetTextResource(BillingTextTable.COM_SID_INFORMATION_KR_AENNAE),
				CommonReosurce.GetTextResource(BillingTextTable.TV_SID_BILLING_CBMAR_NOT_DELETE_CARD_QUAVILOR_DEVICE),
				content, viewModel.FeedbackReturnMode);
		}

		/// <summary>
		/// Reply to the delete-button request. A status of "100000" is handled as success: a card
		/// used by a subscription gets the subscription list popup, and any other card gets a
		/// delete confirmation. Other statuses show the view model's error message.
		/// </summary>
		private void OnShowSubscriptionNameListPopupReady(object obj)
		{
			BillingLogger.Start();

			StopLoading(false);

			lastFocusObj = listView;

			if (viewModel.Status == "100000")
			{
				if (viewModel.IsUnDeletableCardAsUsedForSubscription)
				{
					ShowSubScriptionPopup();
				}
				else
				{
					// Captured now, while the list still has focus, because the popup takes focus
					// next.
					itemIndexToDelete = listView.GetFocusedItemIndex();
					ShowPopup(
						CommonReosurce.GetTextResource(BillingTextTable.SID_DELETE),
						CommonReosurce.GetTextResource(BillingTextTable.TV_SID_BILLING_DELETE_THIS_CARD),
						CommonReosurce.GetTextResource(BillingTextTable.SID_DELETE),
						CommonReosurce.GetTextResource(BillingTextTable.COM_SID_CANCEL),
						1, "Y");
					// ShowPopup fills the base popup field, so the handler can only be attached
					// after the call; the handler detaches itself.
					popup.PopupBackEvent += DeleteCard_OnButtonClickEvent;
				}

			}
			else
			{
				ShowPopup(
					viewModel.ResultTitle,
					viewModel.Result,
					CommonReosurce.GetTextResource(BillingTextTable.COM_TV_SID_OK), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
				popup.PopupBackEvent += ErrorPopup_OnButtonClickEvent;
			}
		}

		/// <summary>
		/// Server answer to the delete authorization. On success the card is removed from
		/// PaymentManager and the list is rebuilt. On failure the result is explained, either with
		/// the subscription list or with an error popup.
		/// </summary>
		private void OnDeleteCreditCardAuthReady(object obj)
		{
			BillingLogger.Start();

			StopLoading(false);

			if (viewModel.Status == "100000")
			{
				EventMediator.Trigger("EVENT_PAYMENTINFOS_UPDATED", ".BillingCardManagementView");
				bool bResult = PaymentManager.Instance.DeleteCreditCard(cardIdToDelete);
				BillingLogger.Info("delete success = " + bResult);
				// Keeps focus near the removed row: deleting index 3 focuses 2, and deleting index
				// 0 stays at 0.
				listView.FocusItemIndex = (itemIndexToDelete - 1 >= 0) ? itemIndexToDelete - 1 : 0;
				UpdateListView();
			}
			else
			{
				lastFocusObj = listView;

				// A failed authorization can still be a subscription-blocked card, and the list
				// popup is shown only when both flags are set.
				if (viewModel.IsNeedToShowSubscriptionNameListPopup && viewModel.IsUnDeletableCardAsUsedForSubscription)
				{
					ShowSubScriptionPopup();
				}
				else
				{
					ShowPopup(
						viewModel.ResultTitle,
						viewModel.Result,
						CommonReosurce.GetTextResource(BillingTextTable.COM_TV_SID_OK), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
					popup.PopupBackEvent += ErrorPopup_OnButtonClickEvent;
				}
			}
		}

		/// <summary>
		/// Rebuilds the card data, refills the bridge, and then switches between two layouts
		/// depending on IsExistCardList.
		/// </summary>
		private void UpdateListView()
		{
			BillingLogger.Start();
			viewModel.PrepareCardListData();

			// IsExistCardList reads the bridge only when CardList has at most one entry; at this
			// point the bridge has not yet been reset with the new data.
			SetListViewFocusble();

			listBridge.ResetData(viewModel.CardList);
			listView.UpdateLayout();

			// With cards: the OK button is hidden and unfocusable, and the list gets scrollbar
			// padding. Without cards: the OK button is shown and focus defaults to the add button.
			if (IsExistCardList())
			{
				okButton.Hide();
				okButton.Focusable = false;

				bottomLayout.Hide();

				listView.ScrollbarGap = (uint)OSDDefines.LISTV_SCROLLBAR_PADDING;
				listView.Padding = new Tizen.NUI.Extents((ushort)OSDDefines.LISTV_SCROLLBAR_LEFT_PADDING, (ushort)0, (ushort)0, (ushort)0);
				contentLayout.LayoutParam.Padding.Top = OSDDefines.CONTTENTLATOUT_PADDING_TOP;

				gapLayout.UnitSizeHeight = 6;
			}
			else
			{
				BillingLogger.Info("No Card List");

				okButton.Show();
				okButton.Focusable = true;

				bottomLayout.Show();

				listView.ScrollbarGap = 0;
				listView.Padding = new Tizen.NUI.Extents(OSDDefines.CARD_MANAGEMENT_LIST_MARGIN_LEFT, (ushort)0, (ushort)0, (ushort)0);
				contentLayout.LayoutParam.Padding.Top = 21;

				gapLayout.UnitSizeHeight = 2;

				// The list is unfocusable in this case, so focus has to start on the add button.
				lastFocusObj = addCreditCardButton;
			}

			// renderComplete false means the first render; the intro text-to-speech (title plus
			// subtitle) is set once, and the flag is raised so it is not set again.
			if (lastFocusObj != null)
			{
				if (renderComplete == false)
				{
					string ttsText = TtsPrepareFirstEnterText();

					TtsSetFirstEnterText(ttsText);
					renderComplete = true;
				}

				FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
			}

			mainLayout.UpdateLayout();
		}

		/// <summary>
		/// Detaches itself before hiding, so the shared popup field does not keep this handler for
		/// later popups; focus then returns to the list.
		/// </summary>
		private void ErrorPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
		{
			BillingLogger.Start();
			popup.PopupBackEvent -= ErrorPopup_OnButtonClickEvent;
			HidePopup(true);

			FocusManager.Instance.SetCurrentFocusView(listView);
		}

		/// <summary>
		/// Only builds the controls; card data is applied later by UpdateListView.
		/// </summary>
		protected override void _RenderView(NavigateInfo navigateInfo)
		{
			RenderMainLayout();
		}

		/// <summary>
		/// Unsubscribes before the view model is disposed and set to null, because the ready
		/// handlers dereference viewModel and a late event would otherwise hit null.
		/// </summary>
		protected override void _DestroyView(NavigateInfo navigateInfo)
		{
			BillingLogger.Start();

			UnSetEventMediator();

			viewModel.Dispose();
			viewModel = null;

			DestroyMainLayout();
		}

		/// <summary>
		/// Reply to GetPayMethod. renderComplete is raised before UpdateListView, so on this path
		/// UpdateListView skips its first-enter text-to-speech setup.
		/// </summary>
		private void OnGetPaymentInfoDataReady(object obj)
		{
			BillingLogger.Start();

			StopLoading(false);

			renderComplete = true;

			if ("100000" == viewModel.Status)
			{
				EventMediator.Trigger("EVENT_PAYMENTINFOS_UPDATED", ".BillingCardManagementView");

				UpdateListView();
			}
			else
			{
				BillingLogger.Err("RequestOrderInit Error:" + viewModel.Status + "(ErrCode)");

				//set message popup for failed payment info call
				ShowPopup(
					viewModel.ResultTitle,
					viewModel.Result,
					CommonReosurce.GetTextResource(BillingTextTable.COM_TV_SID_OK), 0, true, viewModel.PopUpTitleYN);
				// When this error popup closes, focus goes to the add button, since the list may
				// hold no cards.
				popup.PopupBackEvent += CommonPopup_OnButtonClickEvent;
			}
		}

		private void CommonPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
		{
			BillingLogger.Start();
			popup.PopupBackEvent -= CommonPopup_OnButtonClickEvent;
			HidePopup(true);

			FocusManager.Instance.SetCurrentFocusView(addCreditCardButton);
		}

		/// <summary>
		/// More than one CardList entry means there are cards. With zero or one entry, the result
		/// is true only if the bridge holds exactly one item in group 0 and it is not a CARD_NO_ADD
		/// placeholder; for example, a lone CARD_NO_ADD entry returns false.
		/// </summary>
		private bool IsExistCardList()
		{
			BillingLogger.Start();

			if (viewModel.CardList.Count <= 1)
			{
				if (listBridge.GetItemCount(0) == 1
					&& listBridge.GetData(0) != null
					&& listBridge.GetData(0).ItemType != CARD_LIST_ITEM_TYPE.CARD_NO_ADD)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// The list takes focus only when real cards are present, so Down key handling can fall
		/// through to the OK button.
		/// </summary>
		private void SetListViewFocusble()
		{
			BillingLogger.Start();

			if (IsExistCardList())
			{
				listView.Focusable = true;
			}
			else
			{
				listView.Focusable = false;
			}
		}

		/// <summary>
		/// First show (renderComplete false) refreshes the list directly. Returning from
		/// ".BillingCircleEndView" refetches the cards behind a loading indicator. Any other return
		/// replays the intro text-to-speech and restores the last focus.
		/// </summary>
		public override void ShowView(NavigateInfo navigateInfo = null)
		{
			BillingLogger.Start();

			ShowMainLayout();

			if (renderComplete == false)
			{
				BillingLogger.Start();
				UpdateListView();
			}
			else
			{
				//From Cirle end to return to this view.
				if (navigateInfo?.ToViewID == ".BillingCircleEndView")
				{
					BillingLogger.Start();

					PlayLoading();

					// Cleared so that OnNetworkTryConnectSuccess refetches if the network
					// reconnects before OnGetPaymentInfoDataReady raises the flag again.
					renderComplete = false;
					viewModel.GetPayMethod();
				}
				else
				{
					SetListViewFocusble();

					string ttsText = TtsPrepareFirstEnterText();

					TtsSetFirstEnterText(ttsText);

					FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
				}
			}
		}

		public override void HideView(NavigateInfo navigateInfo = null)
		{
			BillingLogger.Start();

			HideMainLayout();
		}

		/// <summary>
		/// Focus is reset to the list first. While loading runs, popups stay open and nothing else
		/// happens. Otherwise it closes at most one of this view's own popups, the ZIP popup before
		/// the subscription list, and calls base.PauseView only when neither is open.
		/// </summary>
		public override void PauseView(NavigateInfo navigateInfo = null)
		{
			BillingLogger.Start();
			lastFocusObj = listView;

			if (null != loading)
			{
				BillingLogger.Info("popup exist and loading is running!");
				//Do nothing return this case.
				return;
			}
			else
			{
				if (editZipCodePopup != null)
				{
					editZipCodePopup.PopupBackEvent -= ZipCode_OnButtonClickEvent;
					editZipCodePopup.HidePopup();
					editZipCodePopup = null;
				}
				else if (subscriptionListPopup != null)
				{
					subscriptionListPopup.PopupBackEvent -= SubscriptionListPopup_OnButtonClickEvent;
					subscriptionListPopup.HidePopup();
					subscriptionListPopup = null;
				}
				else
				{
					base.PauseView();
				}
			}
			BillingLogger.Info("lastFocusObj = " + lastFocusObj);
		}

		/// <summary>
		/// Only logs the click type; the tile buttons are handled through the EventMediator tile
		/// events.
		/// </summary>
		private void ListV_ItemClickEvent(object source, ListBase.ItemClickEventArgs e)
		{
			BillingLogger.Info("e.type:" + e.Type);
		}

		/// <summary>
		/// Acts on the currently focused tile, comparing the payload string with that tile's button
		/// names. ZIP opens the edit popup with the current ZIP put in place of "{0}". Delete
		/// starts loading and asks the view model for subscriptions; the answer comes back in
		/// OnShowSubscriptionNameListPopupReady.
		/// </summary>
		private void OnCardManagementTile_ButtonClickEvent(object obj)
		{
			BillingLogger.Start();
			CardManagementListTile item = listView.GetFocusedItemComponent() as CardManagementListTile;
			if (item != null)
			{
				if (obj as string == item.ZIPCODE_BUTTON_NAME)
				{
					BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.EDIT_ZIPCODE_ITEM);
					cardIdChangingZipCode = item.CardId;

					editZipCodePopup = new EditZIPCodePopup(cardIdChangingZipCode);
					editZipCodePopup.PopupBackEvent += ZipCode_OnButtonClickEvent;


					string popupTitle = CommonReosurce.GetTextResource(BillingTextTable.COM_SID_ZIP_CODE);
					string popupBody = CommonReosurce.GetTextResource(BillingTextTable.TV_SID_BILLING_MIX_ZIP_CODE_FOR_THIS_CARD).Replace("{0}", item.ZipCode.ToString());
					string popupButtonText = CommonReosurce.GetTextResource(BillingTextTable.TV_SID_BILLING_SELECT_CHANGE_ZIP_CODE);

					editZipCodePopup.ShowPopup(popupTitle, popupBody, popupButtonText, item.ZipCode, OSDDefines.CREDIT_CARD_EDIT_ZIP_CODE_POPUP_H);
				}
				else if (obj as string == item.DELETE_BUTTON_NAME)
				{
					BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.DELETE_CARD);
					PlayLoading();
					viewModel.ShowSubscriptionNameListPopup(item.CardId);
				}
			}
		}

		/// <summary>
		/// The payload is a tile UniqueId; focus moves to the matching CardList index in group 0,
		/// and an unknown id (-1) is ignored.
		/// </summary>
		private void OnCardManagementTile_MouseClickEvent(object obj)
		{
			if (obj as string is string tileId)
			{
				BillingLogger.Info($"tileId={tileId} ");

				int clickedIndex = viewModel.CardList.FindIndex(x => x.UniqueId == tileId);
				BillingLogger.Info($"clickedIndex= {clickedIndex}");

				if (clickedIndex != -1)
				{
					listView.SetFocusTo(0, clickedIndex);
				}
			}
		}

		/// <summary>
		/// For ItemListChange, param[1] is the first visible item and param[2]/param[3] are the top
		/// and bottom paddings. Bounce-back stays off only when both paddings are 0. The tile in
		/// data[1] is spoken unless the first item or the bottom padding is -1.
		/// </summary>
		private void OnListVListEvent(object sender, ListBase.ListEventArgs e)
		{
			BillingLogger.Info($"e.EventType: {e.EventType}");
			if (sender is BillingListV activatedListV)
			{
				if (e.EventType == ListBase.ListEventType.ItemListChange)
				{
					int firstVisibleItem = e.param[1];
					int topPadding = e.param[2];
					int bottomPadding = e.param[3];
					bool isListInMiddle = !((topPadding == 0) && (bottomPadding == 0));

					activatedListV.BounceBackEnabled = isListInMiddle;

					if ((firstVisibleItem != -1)
						&& (bottomPadding != -1))
					{
						CardManagementListTile tile = (e.data as object[])[1] as CardManagementListTile;
						if (tile != null)
						{
							TtsWrapper.Instance.Play(tile.Tile_Tts(), false);
						}
					}
				}
				else if (e.EventType == ListBase.ListEventType.AddChildAndAnimationFinished)
				{
					activatedListV.TtsForFirstEnterListV();
				}
			}
		}

		//overriden
		protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
		{
			// Only key-down is handled here. Detent Left at list index 0 jumps to the add button,
			// and Right from the add button returns to the list. Other devices map Down to the
			// list or the OK button, and XF86Back to Router back; all other keys go to the base.
			BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}");

			//need to handle custom to Back Key for previous page move.
			if (e.Key.State == Key.StateType.Down)
			{
				if (e.Key.DeviceName == "detent_key_device")
				{
					if ((e.Key.KeyPressedName == "Left")
						&& (listView != null) && (listView.GetFocusedItemIndex() == 0))
					{
						FocusManager.Instance.SetCurrentFocusView(addCreditCardButton);
						return true;
					}
					else if ((e.Key.KeyPressedName == "Right")
						 && (FocusManager.Instance.GetCurrentFocusView() == addCreditCardButton))
					{
						FocusManager.Instance.SetCurrentFocusView(listView);
						return true;
					}
				}
				else
				{
					if ((e.Key.KeyPressedName == "Down") && (listView != null) && (FocusManager.Instance.GetCurrentFocusView() != listView))
					{
						if (listView.Focusable)
						{
							FocusManager.Instance.SetCurrentFocusView(listView);
						}
						else
						{
							// With no cards the list cannot take focus, so Down lands on OK and
							// sets a spoken "no credit/debit card available" message.
							FocusManager.Instance.SetCurrentFocusView(okButton);

							string ttsText = "";
							ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource(BillingTextTable.TV_SID_BILLING_MIX_CAMAY_NO_AVAILABLE_DOT).Replace("{0}", CommonReosurce.GetTextResource(BillingTextTable.COM_SID_CREDIT_DEBIT_CARD)));

							okButton.PlayText = ttsText;
						}
						return true;
					}
					else if (e.Key.KeyPressedName == "XF86Back")
					{
						Router.Instance.Back(false);

						return true;
					}
				}
			}

			return base.OnKeyEvent(source, e);
		}

		/// <summary>
		/// Processing only starts loading. Success closes the popup and writes the new ZIP to both
		/// the focused tile and PaymentManager's card. ZipcodeUnavailable keeps the popup open with
		/// an error label. APIUnavailable closes it and shows an error popup. Any other result just
		/// closes it.
		/// </summary>
		private void ZipCode_OnButtonClickEvent(object o, EditZIPCodePopupPopupBackEventArgs e)
		{
			BillingLogger.Info(" BackType = " + e.BackType);

			if (e.BackType == EditZIPCodePopupPopupBackEventType.Processing)
			{
				PlayLoading();
			}
			else if (e.BackType == EditZIPCodePopupPopupBackEventType.Success)
			{
				StopLoading(false);
				editZipCodePopup.HidePopup();
				editZipCodePopup = null;

				// The tile is found through list focus, while the PaymentManager update below uses
				// the saved cardIdChangingZipCode.
				CardManagementListTile item = listView.GetFocusedItemComponent() as CardManagementListTile;

				if (item != null)
				{
					item.ZipCode = e.ZipCode.ToString();
					FocusManager.Instance.SetCurrentFocusView(listView);
				}
				PaymentManager.Instance.GetCreditCardBy(cardIdChangingZipCode).CCZipCode = e.ZipCode.ToString();
			}
			else if (e.BackType == EditZIPCodePopupPopupBackEventType.ZipcodeUnavailable)
			{
				StopLoading(false);
				editZipCodePopup.ChangeInputFieldLabelText(CommonReosurce.GetTextResource(BillingTextTable.TV_SID_BILLING_ZIP_CODE_NOT_RECOGNIZED));
				FocusManager.Instance.SetCurrentFocusView(editZipCodePopup.ZipCodeInputField);
			}
			else if (e.BackType == EditZIPCodePopupPopupBackEventType.APIUnavailable)
			{
				StopLoading(false);
				editZipCodePopup.HidePopup();
				editZipCodePopup = null;

				// The popup's feedback return mode is derived from the failure status in the
				// event.
				int feedbackReturnMode = FeedbackReturnModeManager.GetFeedbackReturnCode(e.Status);

				ShowPopup(e.FailTitle, e.FailMsg, CommonReosurce.GetTextResource(BillingTextTable.COM_TV_SID_OK), feedbackReturnMode, true, "Y");
				popup.PopupBackEvent += UpdateZipCodeFailed_OnButtonClickEvent;
			}
			else
			{
				editZipCodePopup.HidePopup();
				editZipCodePopup = null;

				FocusManager.Instance.SetCurrentFocusView(listView);
			}
		}

		/// <summary>
		/// Detaches itself and hides the ZIP failure popup, then returns focus to the list.
		/// </summary>
		private void UpdateZipCodeFailed_OnButtonClickEvent(object o, PopupBackEventArgs e)
		{
			BillingLogger.Start();
			popup.PopupBackEvent -= UpdateZipCodeFailed_OnButtonClickEvent;
			HidePopup(true);

			FocusManager.Instance.SetCurrentFocusView(listView);
		}

		/// <summary>
		/// GotoSubscriptions opens the history view with Parameter1 "1", and lastFocusObj is set so
		/// focus comes back to the list on return. Any other choice just refocuses the list.
		/// </summary>
		private void SubscriptionListPopup_OnButtonClickEvent(object o, SubscriptionListPopupBackEventArgs e)
		{
			BillingLogger.Start();
			subscriptionListPopup.PopupBackEvent -= SubscriptionListPopup_OnButtonClickEvent;
			subscriptionListPopup.HidePopup();
			if (e.BackType == SubscriptionListPopupBackEventType.GotoSubscriptions)
			{
				lastFocusObj = listView;
				BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.LIST_OF_SUBSCRIPTIONS_CARD);
				NavigateInfo navigateInfo = new NavigateInfo();
				navigateInfo.StackLevel = 12;
				navigateInfo.FromViewID = ".BillingCardManagementView";
				navigateInfo.ToViewID = ".BillingHistoryView";
				navigateInfo.Parameter1 = "1";

				Router.Instance.Navigate(navigateInfo);
			}
			else
			{
				FocusManager.Instance.SetCurrentFocusView(listView);
			}
		}

		//Callback to Delete Card for button click event
		private void DeleteCard_OnButtonClickEvent(object o, PopupBackEventArgs e)
		{
			// Button1 is the "Delete" button of the confirmation; any other result cancels and
			// refocuses the list.
			BillingLogger.Start();
			popup.PopupBackEvent -= DeleteCard_OnButtonClickEvent;
			HidePopup(false);

			if (e.BackType == PopupBackEventType.Button1Click)
			{
				CardManagementListTile item = listView.GetFocusedItemComponent() as CardManagementListTile;
				if (item != null)
				{
					cardIdToDelete = item.CardId;

					lastFocusObj = listView;

					PlayLoading();
					viewModel.DeleteCreditCardAuth(cardIdToDelete);
				}
			}
			else
			{
				FocusManager.Instance.SetCurrentFocusView(listView);
			}
		}

		/// <summary>
		/// A CreditCardProcessType of "2" opens the add-on-website view; every other value opens
		/// the add-on-TV view.
		/// </summary>
		private void OnAddCreditCardButtonClickEvent(object source, EventArgs e)
		{
			BillingLogger.Info("CardProcessType = " + PaymentManager.Instance.CreditCardProcessType);

			lastFocusObj = addCreditCardButton;

			NavigateInfo navigateInfo = new NavigateInfo();
			navigateInfo.StackLevel = 12;
			navigateInfo.FromViewID = ".BillingCardManagementView";

			if (PaymentManager.Instance.CreditCardProcessType == "2")
			{
				navigateInfo.ToViewID = ".BillingAddCardOnWebsiteView";
			}
			else
			{
				navigateInfo.ToViewID = ".BillingAddCardOnTVView";
			}
			Router.Instance.Navigate(navigateInfo);
		}

		/// <summary>
		/// When billing was opened by deep link and this is the only view on the router stack, the
		/// payment is marked as no action and billing exits; otherwise it goes back.
		/// </summary>
		private void OnOkButtonClickEvent(object source, EventArgs e)
		{
			BillingLogger.Start();

			if (BillingReturnDataManager.Instance.IsDeepLink && Router.Instance.GetStackCount() == 1)
			{
				PaymentManager.Instance.PayState = PaymentState.PaymentNoAction;

				BillingProcessManager.Instance.BillingExit();
			}
			else
			{
				Router.Instance.Back(false);
			}
		}

		/// <summary>
		/// Must run before ShowView, because UpdateListView and the key handlers use the fields
		/// assigned here. The OK button starts hidden and unfocusable, and focus defaults to the
		/// add button.
		/// </summary>
		protected override void RenderMainLayout()
		{
			BillingLogger.Start();

			render = new CardManagementRender(LayoutTypes.LinearVertical);
			render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
			render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

			title = render.title;
			subtitle1 = render.subtitle1;
			KnoxLayout = render.KnoxLayout;

			listView = render.listView;
			listView.ListEvent += OnListVListEvent;
			listView.ItemClickEvent += ListV_ItemClickEvent;

			// The bridge receives viewModel.CardList together with the tile width and height;
			// UpdateListView later passes the refreshed list to ResetData.
			listBridge = new BillingListBridge<CardManagementItemModel, CardManagementListTile>(viewModel.CardList, OSDDefines.CARD_MANAGEMENT_ITEM_W, OSDDefines.CARD_MANAGEMENT_ITEM_H);
			listView.SetBridge(listBridge);

			contentLayout = render.contentLayout;

			addCreditCardButton = render.addCreditCardButton;

			//Text update
			title.Text = CommonReosurce.GetTextResource(BillingTextTable.COM_SID_CREDIT_DEBIT_CARD);
			subtitle1.Text = UIUtil.GetCheckOutURLGuide();
			addCreditCardButton.Text = CommonReosurce.GetTextResource(BillingTextTable.COM_SID_ADD_CREDIT_DEBIT_CARD);

			//Add to Event Handler
			addCreditCardButton.ClickedEvent += OnAddCreditCardButtonClickEvent;

			bottomLayout = render.bottomLayout;

			okButton = render.okButton;
			gapLayout = render.gapLayout;

			okButton.Text = CommonReosurce.GetTextResource(BillingTextTable.COM_TV_SID_OK);

			okButton.ClickedEvent += OnOkButtonClickEvent;
			okButton.Hide();
			okButton.Focusable = false;

			mainLayout.Add(render);

			mainLayout.UpdateLayout();

			lastFocusObj = addCreditCardButton;
		}

		/// <summary>
		/// Removes list handlers, closes a leftover ZIP popup, and detaches and disposes the
		/// rendered tree; each step is guarded by a null check.
		/// </summary>
		protected override void DestroyMainLayout()
		{
			BillingLogger.Start();

			if (listView != null)
			{
				listBridge = null;
				listView.ListEvent -= OnListVListEvent;
				listView.ItemClickEvent -= ListV_ItemClickEvent;
			}

			if (editZipCodePopup != null)
			{
				editZipCodePopup.PopupBackEvent -= ZipCode_OnButtonClickEvent;
				editZipCodePopup.HidePopup();
				editZipCodePopup = null;
			}

			if (render != null)
			{
				mainLayout.Remove(render);
				render.Dispose();
				render = null;
			}
		}
		/// <summary>
		/// Joins title and subtitle into the intro text spoken when the view is entered.
		/// </summary>
		private string TtsPrepareFirstEnterText()
		{
			string ttsPrepareFirstEnterText = TtsUtil.ConcatTtsText("", title.Text);

			ttsPrepareFirstEnterText = TtsUtil.ConcatTtsText(ttsPrepareFirstEnterText, subtitle1.Text);

			return ttsPrepareFirstEnterText;
		}

		/// <summary>
		/// If card data never arrived (renderComplete false), reconnecting refetches it behind a
		/// loading indicator; otherwise the base handles it.
		/// </summary>
		public override void OnNetworkTryConnectSuccess()
		{
			BillingLogger.Start();

			if (!renderComplete)
			{
				PlayLoading();
				viewModel.GetPayMethod();
			}
			else
			{
				base.OnNetworkTryConnectSuccess();
			}
		}
	}
}
