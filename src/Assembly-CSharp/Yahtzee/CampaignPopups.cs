/*
 * Builds the popups for the campaign flow. Each Create method picks a title, a message and a set
 * of buttons from a coupon state, a status code or a result, then hands them to PopUp along with
 * the caller's callback, which is passed on unchanged. CreateButtons and GetTitle are shared
 * helpers: they turn ButtonType and TitleType values into button info and title strings.
 * CreateEntry branches on the coupon's CouponState, and for states that rule out an entry it
 * converts the state with ConvertStatus and reroutes to CreateEntryError. No state is kept between
 * calls; every method is static and builds new lists and settings each time.
 */
using Solnelix.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampaignPopups
{
	/// <summary>
	/// CreateButtons turns each value into one label and one background: OK and Now get Decide, Yes
	/// and Continue get Attention, and the rest get Normal.
	/// </summary>
	public enum ButtonType : int
	{
		OK = 0,
		Yes = 1,
		No = 2,
		Cancel = 3,
		Continue = 4,
		Back = 5,
		Now = 6,
		Later = 7,
	}
	/// <summary>
	/// GetTitle indexes its array by the integer value, so these members must stay in the same
	/// order as that array's entries. AppConfirm and Entry resolve to the same title.
	/// </summary>
	public enum TitleType : int
	{
		Error = 0,
		AppConfirm,
		InputCode,
		Entry,
		RecieveConfirm,
		Result,
		Receive,
	}
	/// <summary>
	/// Starts from an empty label and a Normal background and overrides them per case. A value
	/// outside the enum matches no case and yields a Normal button with an empty label.
	/// </summary>
	public static NewCommonPopupButton.ButtonInfo CreateButtons(ButtonType type)
	{
		string text = string.Empty;
		NewCommonPopupButton.BGType type3 = NewCommonPopupButton.BGType.Normal;
		switch (type) {
		case ButtonType.OK:
			text = Solnelix.SR.CampaignButtonOK;
			type3 = NewCommonPopupButton.BGType.Decide;
			break;
		case ButtonType.Yes:
			text = Solnelix.SR.OkButton;
			type3 = NewCommonPopupButton.BGType.Attention;
			break;
		case ButtonType.No:
			text = Solnelix.SR.CancelButton;
			break;
		case ButtonType.Cancel:
			text = Solnelix.SR.CampaignButtonCancel;
			break;
		case ButtonType.Continue:
			text = Solnelix.SR.CampaignButtonContinue;
			type3 = NewCommonPopupButton.BGType.Attention;
			break;
		case ButtonType.Back:
			text = Solnelix.SR.CampaignButtonBack;
			break;
		case ButtonType.Now:
			text = Solnelix.SR.BetaSerialNowButton;
			type3 = NewCommonPopupButton.BGType.Decide;
			break;
		case ButtonType.Later:
			text = Solnelix.SR.BetaSerialLaterButton;
			break;
		}
		NewCommonPopupButton.ButtonInfo result = new NewCommonPopupButton.ButtonInfo(text, type3);
		return result;
	}
	public static string GetTitle(TitleType type)
	{
		// Entry i must correspond to TitleType value i. For example, Receive (6) takes the seventh
		// entry, which is the literal string.
		string[] title = new string[] {
			Solnelix.SR.CampaignPopupErrorTitle,
			Solnelix.SR.CampaignPopupTitle,
			Solnelix.SR.CampaignPopupExclusiveCodeTitle,
			Solnelix.SR.CampaignPopupTitle,
			Solnelix.SR.CampaignPopupReceiveTitle,
			Solnelix.SR.CampaignPopupResultTitle,
			"参加賞の受取",
		};
		return title[(int)type];
	}
	/// <summary>
	/// Turns a coupon state into an entry status that CreateEntryError understands. Possession and
	/// finished both mean the user's own limit is reached, stockout means the overall limit, and
	/// expire means the period ended. Any unlisted state falls through to NO_SUCH_CAMPAIGN.
	/// </summary>
	static CampaignEntryStatus ConvertStatus(CouponData.CouponState state)
	{
		switch (state) {
		case CouponData.CouponState.ok:
		case CouponData.CouponState.apply:
			return CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NO;
		case CouponData.CouponState.possession:
		case CouponData.CouponState.finished:
			return CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_MY_OVER_LIMIT;
		case CouponData.CouponState.stockout:
			return CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_USER_OVER_LIMIT;
		case CouponData.CouponState.expire:
			return CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_EXPIRATION;
		}

		return CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NO_SUCH_CAMPAIGN;
	}
	/// <summary>
	/// Shows an error popup with a single OK button, normally under the error title. A status not
	/// handled below is only logged, so no popup appears and this method never invokes callback.
	/// </summary>
	public static void CreateEntryError(CouponData.CouponType type, CampaignEntryStatus status, System.Action<int> callback)
	{
		string title = GetTitle(TitleType.Error);
		string msg = string.Empty;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		buttons.Add (CreateButtons (ButtonType.OK));

		switch (status)
		{
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NO:
			msg = "問題なし";
			break;
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_MY_OVER_LIMIT:
			msg = Solnelix.SR.CampaignPopupErrorNoRemainingNumber;
			break;
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_USER_OVER_LIMIT:
			msg = Solnelix.SR.CampaignPopupErrorMemberRestrictionEnd;
			break;
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_EXPIRATION:
			msg = Solnelix.SR.CampaignPopupErrorPeriodEnd;
			break;
		// This case uses the prompt variant instead of the button list built above, and returns
		// before the shared popup call.
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NOT_ENOUGH_POINT:
			PopUp.CreateNewCommonPrompt(GetTitle(TitleType.Error), Solnelix.SR.CampaignPopupErrorNotEnoughWWPT, callback, null, false);
			return;
		// A code mismatch keeps the OK button but swaps the title to the code-input title.
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_CODE_NOT_MATCH:
			title = GetTitle(TitleType.InputCode);
			msg = Solnelix.SR.CampaignPopupErrorExclusiveCodeNotFound;
			break;
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NO_SUCH_CAMPAIGN:
			msg = Solnelix.SR.CampaignPopupErrorPeriodEnd;
			break;
		default:
			Debug.LogWarning("CreateEntryError : " + (int)status);
			return;
		}

		PopUp.CreateNewCommonPopup(title, msg, callback, null, buttons);
	}

	/// <summary>
	/// Follows the same pattern as CreateEntryError, applied to the status of sending the user's
	/// result info. Unknown statuses are logged and produce no popup.
	/// </summary>
	public static void CreateSendError(CouponData.CouponType type, CampaignSendResultStatus status, System.Action<int> callback)
	{
		string title = GetTitle(TitleType.Error);
		string msg = string.Empty;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		buttons.Add(CreateButtons(ButtonType.OK));

		switch (status)
		{
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO:
			msg = "問題なし";
			break;
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_EXPIRATION:
			msg = Solnelix.SR.CampaignPopupErrorExpirationDateEnd;
			break;
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO_SUCH_RESULT:
			msg = "そんな当選はありません";
			break;
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO_SUCH_CAMPAIGN:
			msg = "そんなキャンペーンはありません";
			break;
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NOT_SEND_TODAY:
			msg = Solnelix.SR.CampaignPopupErrorDayNot;
			break;
		default:
			Debug.LogWarning("CreateSendError : " + (int)status);
			return;
		}

		PopUp.CreateNewCommonPopup(title, msg, callback, null, buttons);
	}
	/// <summary>
	/// Shows the entry confirmation with its cost details, or reroutes to CreateEntryError when the
	/// coupon cannot be entered. The list argument goes to PopUp untouched as the popup's data.
	/// </summary>
	public static void CreateEntry(CampaignData coupon, int cost, int have, int count, object list, System.Action<int> callback)
	{
		string title = string.Empty;
		string msg = string.Empty;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		NewCommonPopupSettings settings = new NewCommonPopupSettings ();

		switch (coupon.State)
		{
		case CouponData.CouponState.ok:
		case CouponData.CouponState.apply:
		case CouponData.CouponState.finished:
			// A finished coupon can still be entered unless AppDone equals AppCount. With 3 of 3
			// applications used, it becomes MY_OVER_LIMIT through ConvertStatus; with 2 of 3, it
			// falls through to the normal confirmation.
			if (coupon.State == CouponData.CouponState.finished)
			{
				if(coupon.AppDone == coupon.AppCount)
				{
					CreateEntryError(coupon.Type, ConvertStatus(coupon.State), callback);
					return;
				}
			}

			// Count, Cost and Have fill the popup's cost display, priced in FriendPoint. Cost is
			// also formatted into the message, for example 100 into CampaignPopupMsg.
			settings.Icon = NewCommonPopupIcons.IconType.CampaignAnnounce;
			settings.CostType = Solnelix.Models.GameItemType.FriendPoint;
			settings.Count = count;
			settings.Cost = cost;
			settings.Have = have;

			title = GetTitle(TitleType.AppConfirm);
			msg = string.Format(Solnelix.SR.CampaignPopupMsg, cost);
			// Yes is added before No, and the list order is the order the buttons are handed to
			// the popup.
			buttons.Add(CreateButtons(ButtonType.Yes));
			buttons.Add(CreateButtons(ButtonType.No));
			break;
		case CouponData.CouponState.possession:
		case CouponData.CouponState.stockout:
		case CouponData.CouponState.expire:
			CreateEntryError(coupon.Type, ConvertStatus(coupon.State), callback);
			return;
		// States handled by no case here, such as state, proceduresalready and notproceeding, are
		// only logged; no popup is shown.
		default:
			Debug.LogWarning("CreateEntry : " + (int)coupon.State);
			return;
		}

		settings.Title = title;
		settings.Content = msg;
		settings.Buttons = buttons;

		PopUp.CreateNewCommonPopup (settings, list, callback);
	}

	/// <summary>
	/// Confirms a finished entry. The message takes point and the next application number, AppDone
	/// + 1, so AppDone 2 shows 3.
	/// </summary>
	public static void CreateRegistered(CampaignData data, int point, Dictionary<string, UIAtlas> atlas, System.Action<int> callback)
	{
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		string title = GetTitle(TitleType.Entry);
		string msg = string.Empty;
		int wwptMax = point;
		buttons.Add (CreateButtons (ButtonType.OK));

		msg = string.Format(Solnelix.SR.CampaignPopupConfirmLimit, wwptMax, data.AppDone + 1);
		
		NewCommonPopupSettings popupSettings = new NewCommonPopupSettings ();
		popupSettings.Icon = NewCommonPopupIcons.IconType.CampaignAnnounce;
		// Cost and Have are set to -1 here, whereas CreateEntry passes real amounts.
		popupSettings.Cost = -1;
		popupSettings.Have = -1;
		
		popupSettings.Title = title;
		popupSettings.Content = msg;
		popupSettings.Buttons = buttons;
		
		// The popup data holds the atlas under "Atlas" and a one-element announce list under
		// "Campaign". Count is taken from that list, so it is 1 here.
		Dictionary<string, object> dicData = new Dictionary<string, object>();
		List<AnnounceData> announces = new List<AnnounceData>();
		announces.Add(new AnnounceData(data.Type, data.Index, data));
		dicData.Add("Atlas", atlas);
		dicData.Add("Campaign", announces);
		popupSettings.Count = announces.Count;

		PopUp.CreateNewCommonPopup (popupSettings, dicData, callback);
	}

	/// <summary>
	/// Confirms receiving a prize. Most listed states get the receive-confirm title, the link
	/// message, and OK plus Cancel. Stockout and expire get the period-end message with only an OK
	/// button.
	/// </summary>
	public static void CreateMine(CampaignData coupon, System.Action<int> callback)
	{
		string title = string.Empty;
		string msg = string.Empty;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();

		switch(coupon.State)
		{
		case CouponData.CouponState.ok:
		case CouponData.CouponState.possession:
		case CouponData.CouponState.finished:
		case CouponData.CouponState.state:
		case CouponData.CouponState.proceduresalready:
		case CouponData.CouponState.notproceeding:
			title = GetTitle(TitleType.RecieveConfirm);
			msg = Solnelix.SR.CampaignPopupReceiveLink;
			buttons.Add(CreateButtons(ButtonType.OK));
			buttons.Add(CreateButtons(ButtonType.Cancel));
			break;
		case CouponData.CouponState.stockout:
		case CouponData.CouponState.expire:
			msg = Solnelix.SR.CampaignPopupErrorPeriodEnd;
			buttons.Add(CreateButtons(ButtonType.OK));
			break;
		}

		PopUp.CreateNewCommonPopup (title, msg, callback, null, buttons);
	}

	/// <summary>
	/// Shows the campaign outcome, with the atlas and the announce list packed into userData under
	/// "Atlas" and "List". Count mirrors data.Count, so data must not be null.
	/// </summary>
	public static void CreateResult(CampaignResult result, List<AnnounceData> data, Dictionary<string, UIAtlas> atlas, System.Action<int> callback)
	{
		Dictionary<string, object> userData = new Dictionary<string, object> ();
		userData.Add ("Atlas", atlas);
		userData.Add ("List", data);

		CampaignAnnouncePopupSettings popupSettings = new CampaignAnnouncePopupSettings ();
		popupSettings.Title = GetTitle (TitleType.Result);
		popupSettings.Result = result;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		NewCommonPopupButton.ButtonInfo buttonInfo = CreateButtons(ButtonType.OK);
		buttons.Add(buttonInfo);
		popupSettings.Buttons = buttons;
		popupSettings.Count = data.Count;
		// Content is chosen by result. A result other than Done, Success or Failed leaves Content
		// unassigned by this method.
		switch (result) {
		case CampaignResult.Done:
			popupSettings.Content = Solnelix.SR.CampaignPopupResultEnd;
			break;
		case CampaignResult.Success:
			popupSettings.Content = Solnelix.SR.CampaignPopupResultSuccess;
			break;
		case CampaignResult.Failed:
			popupSettings.Content = Solnelix.SR.CampaignPopupResultDefeat;
			break;
		}
		
		PopUp.CreateCampaignAnnouncePopup(popupSettings, userData, callback);
	}

	/// <summary>
	/// Offers Now and Later buttons, stacked vertically, for a participation prize. The date and
	/// time fill the content format's first two placeholders, and the notes carry a second,
	/// separate text.
	/// </summary>
	public static void CreateReceiptAlert(string date, string time, System.Action<int> callback)
	{
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		NewCommonPopupButton.ButtonInfo buttonInfo = CreateButtons(ButtonType.Now);
		buttons.Add(buttonInfo);
		buttonInfo = CreateButtons(ButtonType.Later);
		buttons.Add(buttonInfo);

		NewCommonPopupSettings settings = new NewCommonPopupSettings();
		settings.Title = GetTitle(TitleType.Receive);
		settings.Content = string.Format(Solnelix.SR.CampaignPopupParticipationPrize1, date, time);
		settings.Notes = Solnelix.SR.CampaignPopupParticipationPrize2;
		settings.Buttons = buttons;
		settings.Layout = NewCommonPopupSettings.ButtonLayout.Vert;

		// No extra data object is passed here, unlike in CreateEntry and CreateRegistered.
		PopUp.CreateNewCommonPopup(settings, null, callback);
	}

	/// <summary>
	/// Returns a constant address; nothing from the campaign data is used to build it.
	/// </summary>
	public static string GetCampaignSite()
	{
		string ret = "https://forms.example/campaign/s_form.php";
		return ret;
	}
}
