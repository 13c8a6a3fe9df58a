/*
 * Builds the coupon screens' modal popups: error notices, exchange and use confirmations, exchange
 * results and delete prompts. Each Create method sets the title from GetTitle and the buttons from
 * CreateButtons on a NewCommonPopupSettings, picks the body text from the coupon's state, an error
 * code or its item type, and passes both to PopUp. It also passes a payload object and the
 * caller's int callback. CreateGet hands the popup off to CreateError, via ConvertStatus, when the
 * coupon cannot be exchanged. The class holds no state, so the methods can be called in any order.
 */
using System.Collections.Generic;
using Solnelix;
using Models = Solnelix.Models;
using Solnelix.Models;

public class CouponPopups {
	public enum ButtonType {
		OK,
		Yes,
		No,
		Coupon,
		Delete
	}
	public enum TitleType {
		Error,
		CouponGet,
		CouponUse,
		CouponDelete,
		CouponDeleteConfirm,
		Expire
	}
	public CouponPopups()
	{
	}
	/// <summary>
	/// Maps a button kind to its label and background style. The No kind, and any value not listed,
	/// keeps the Normal background. A value not listed here also gets an empty label.
	/// </summary>
	public static NewCommonPopupButton.ButtonInfo CreateButtons(ButtonType type) {
		string content = string.Empty;
		NewCommonPopupButton.BGType bgType = NewCommonPopupButton.BGType.Normal;
		switch (type) {
		case ButtonType.OK:
			content = SR.CouponButtonOK;
			bgType = NewCommonPopupButton.BGType.Decide;
			break;
		case ButtonType.Yes:
			content = SR.OkButton;
			bgType = NewCommonPopupButton.BGType.Attention;
			break;
		case ButtonType.No:
			content = SR.CancelButton;
			break;
		case ButtonType.Coupon:
			content = SR.CouponButtonUse;
			bgType = NewCommonPopupButton.BGType.Attention;
			break;
		case ButtonType.Delete:
			// This label is a fixed literal, not an SR lookup like the other labels.
			content = "削除する";
			bgType = NewCommonPopupButton.BGType.Attention;
			break;
		}
		NewCommonPopupButton.ButtonInfo result = new NewCommonPopupButton.ButtonInfo(content, bgType);
		return result;
	}
	
	/// <summary>
	/// Indexes the array by the enum's numeric value, so the entries must stay in the same order as
	/// TitleType. For example, CouponDelete is 3 and gives SR.CouponPopupDeleteTitle. Adding a
	/// TitleType member without adding an entry here makes the index go out of range and throw.
	/// Both Error and Expire show the error title.
	/// </summary>
	public static string GetTitle(TitleType type) {
		string[] title = {
			SR.CouponPopupErrorTitle,
			SR.CouponButtonExchange,
			SR.CouponButtonUse,
			SR.CouponPopupDeleteTitle,
			"クーポン削除確認",
			SR.CouponPopupErrorTitle
		};
		return title[(int)type];
	}
	/// <summary>
	/// Turns a coupon's local state into the server status code that CreateError understands. Any
	/// state not listed here maps to the unknown-coupon-id status.
	/// </summary>
	public static Models.CouponStatus ConvertStatus(CouponData.CouponState state) {
		switch (state) {
			case CouponData.CouponState.ok:
				return Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_ERROR;
			case CouponData.CouponState.possession:
				return Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_HAVE;
			case CouponData.CouponState.stockout:
				return Models.CouponStatus.SOLNELIX_COUPON_ERROR_STOCKOUT;
			case CouponData.CouponState.expire:
				return Models.CouponStatus.SOLNELIX_COUPON_ERROR_USE_EXPIRATION;
			default:
				return Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_COUPON_ID;
		}
	}
	/// <summary>
	/// Shows a single-OK error popup whose message depends on the status. The title and button are
	/// built before the switch but are only applied once a message has been chosen.
	/// </summary>
	public static void CreateError(CouponData.CouponType type, Models.CouponStatus status, System.Action<int> callback) {
		string title   = GetTitle(TitleType.Error);	
		string content = string.Empty;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		buttons.Add(CreateButtons(ButtonType.OK));
		NewCommonPopupSettings settings = new NewCommonPopupSettings();
		switch(status) {
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_ERROR:
				content = "問題なし";
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_NOT_ENOUGH_POINT:
				// Not enough points uses the simpler prompt popup with its own text. It returns at
				// once, so the settings built above are not used.
				PopUp.CreateNewCommonPrompt(GetTitle(TitleType.Error), SR.CouponPopupErrorNotEnoughWWPT, callback);
				return;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_STOCKOUT:
				content = SR.CouponPopupErrorSoldOut;
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_HAVE:
				content = SR.CouponPopupErrorDone;
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_GET_EXPIRATION:
				content = SR.CouponPopupErrorExchangeDateEnd;
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_USE_EXPIRATION:
				content = SR.CouponPopupErrorExpirationDateEnd;
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_COUPON_ID:
				content = SR.CouponPopupErrorIDNotFound;
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_USE:
				content = SR.CouponPopupErrorUsed;
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_DELETE:
				// These five messages are fixed literals rather than SR lookups.
				content = "すでに削除済みです。";
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_NOT_EXPIRATION:
				content = "まだ期限内です。";
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_YCOUPON_TOKEN:
				content = "ログインエラーです。";
				break;
			case Models.CouponStatus.SOLNELIX_COUPON_ERROR_YSHOPPING:
				content = "ショッピングエラーです。";
				break;
			// For a status not listed here, only its numeric value is logged. No popup opens, and
			// the callback is not passed to any popup on this path.
			default:
				int temp = (int)status;
				UnityEngine.Debug.LogWarning("CreateError : " + temp);
				return;
		}
		settings.Title   = title;
		settings.Content = content;
		settings.Buttons = buttons;
		PopUp.CreateNewCommonPopup(settings, null, callback);
	}

	/// <summary>
	/// Same flow as CreateError, but keyed on the shopping service's error codes. Each listed code
	/// maps to its own SR message under the error title with one OK button.
	/// </summary>
	public static void CreateShoppingError(Models.CouponResult.ERROR err, System.Action<int> callback) {
		string title   = GetTitle(TitleType.Error);
		string content = string.Empty;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		buttons.Add(CreateButtons(ButtonType.OK));
		NewCommonPopupSettings settings = new NewCommonPopupSettings();
		switch (err) {
			case Models.CouponResult.ERROR.coupon3010:				
				content = SR.CouponPopupError_3010_InvalidRequest;
				break;
			case Models.CouponResult.ERROR.coupon3011:
				content = SR.CouponPopupError_3011_TooMany;
				break;
			case Models.CouponResult.ERROR.coupon3013:
				content = SR.CouponPopupError_3013_NotLogin;
				break;
			case Models.CouponResult.ERROR.coupon3001:
				content = SR.CouponPopupError_3001_LimitOver;
				break;
			case Models.CouponResult.ERROR.coupon3003:
				content = SR.CouponPopupError_3003_Inactivate;
				break;
			case Models.CouponResult.ERROR.coupon3004:
				content = SR.CouponPopupError_3004_Obtained;
				break;
			case Models.CouponResult.ERROR.coupon3005:
				content = SR.CouponPopupError_3005_SrallyUnqualified;
				break;
			case Models.CouponResult.ERROR.coupon3006:
				content = SR.CouponPopupError_3006_PremiumUnqualified;
				break;
			case Models.CouponResult.ERROR.coupon3007:
				content = SR.CouponPopupError_3007_PaymentUnqualified;
				break;
			case Models.CouponResult.ERROR.coupon3008:
				content = SR.CouponPopupError_3008_YCardUnqualified;
				break;
			case Models.CouponResult.ERROR.coupon3101:
				content = SR.CouponPopupError_3101_NotObtain;
				break;
			case Models.CouponResult.ERROR.coupon3009:
				content = SR.CouponPopupError_3009_NotFound;
				break;
			case Models.CouponResult.ERROR.coupon3012:
				content = SR.CouponPopupError_3012_InvalidHTTP;
				break;
			case Models.CouponResult.ERROR.coupon1001:
				content = SR.CouponPopupError_1001_UDBError;
				break;
			// The unknown code still gets a message, the generic server-error text.
			case Models.CouponResult.ERROR.unknown:
				content = SR.CouponPopupError_100100_ServerError;
				break;
			// Any code not listed here is logged by number and shows nothing.
			default:
				int temp = (int)err;
				UnityEngine.Debug.LogWarning("CreateShoppingError : " + temp);
				return;
		}
		settings.Title = title;
		settings.Content = content;
		settings.Buttons = buttons;
		PopUp.CreateNewCommonPopup(settings, null, callback);
	}
	/// <summary>
	/// Opens the exchange confirmation for a coupon. num is shown both as the cost and in the
	/// message, and count is the number of icons. A Have value of -1 is stored on the settings.
	/// list is handed to the popup unchanged as its payload.
	/// </summary>
	public static void CreateGet(CouponData coupon, int num, int count, object list, System.Action<int> callback) {
		string title    = string.Empty;
		string content  = string.Empty;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		NewCommonPopupSettings settings = new NewCommonPopupSettings();	
		switch (coupon.State) {
			case CouponData.CouponState.ok:
				settings.Icon  = NewCommonPopupIcons.ConvTypeToIcon(coupon.ItemType);
				settings.Count = count;
				settings.Cost  = num;
				settings.Have  = -1;
				// The Yes button is added before No, so Yes appears first in the popup.
				title   = GetTitle(TitleType.CouponGet);
				content = string.Format(SR.CouponPopupExchangeMsg, num);
				buttons.Add(CreateButtons(ButtonType.Yes));
				buttons.Add(CreateButtons(ButtonType.No));
				break;
			case CouponData.CouponState.possession:
			case CouponData.CouponState.stockout:
			case CouponData.CouponState.expire:
				// Coupons that are already owned, sold out or expired never reach the
				// confirmation. They go to CreateError, for example expire becomes the
				// USE_EXPIRATION message.
				CreateError(coupon.Type, ConvertStatus(coupon.State), callback);
				return;
		}
		settings.Title   = title;
		settings.Content = content;
		settings.Buttons = buttons;
		PopUp.CreateNewCommonPopup(settings, list, callback);
	}
	/// <summary>
	/// Opens the popup for a coupon the player already holds. A usable coupon, whether in the ok or
	/// possession state, gets a single Yes button.
	/// </summary>
	public static void CreateMine(CouponData coupon, int num, int count, object list, System.Action<int> callback) {
		string title    = string.Empty;
		string content  = string.Empty;
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		NewCommonPopupSettings settings = new NewCommonPopupSettings();	
		switch (coupon.State) {
			case CouponData.CouponState.ok:
			case CouponData.CouponState.possession:
				settings.Icon  = NewCommonPopupIcons.ConvTypeToIcon(coupon.ItemType);
				settings.Count = count;
				title   = GetTitle(TitleType.CouponUse);
				content = SR.CouponPopupUsedMsg;
				buttons.Add(CreateButtons(ButtonType.Yes));
				break;
			// A coupon that is sold out or expired is offered for deletion instead, with Delete
			// and No buttons under the Expire title. A state not listed here still opens a popup,
			// but with an empty title, content and button list.
			case CouponData.CouponState.stockout:
			case CouponData.CouponState.expire:
				title   = GetTitle(TitleType.Expire);
				content = SR.CouponPopupDeleteSingle;
				buttons.Add(CreateButtons(ButtonType.Delete));
				buttons.Add(CreateButtons(ButtonType.No));
				break;
		}
		settings.Title   = title;
		settings.Content = content;
		settings.Buttons = buttons;
		PopUp.CreateNewCommonPopup(settings, list, callback);
	}
	public static void CreateDone(CouponData data, int have, Dictionary<string, UIAtlas> atlas, System.Action<int> callback) {
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		string title	= GetTitle(TitleType.CouponGet);
		string content	= string.Empty;
		// The expiry is written as the date format, then a space, then the time format, both from
		// TextUtils. It is only shown when the coupon is limited.
		string span		= data.Span.ToString(TextUtils.DateFormat()) + " " + data.Span.ToString(TextUtils.TimeFormat());
		int have_num	= have;
		if (data.IsLimit) {
			content = string.Format(SR.CouponPopupExchangeConfirmLimited, span, have_num);
		} else {
			content = string.Format(SR.CouponPopupExchangeConfirmUnlimited, have_num);
		}
		buttons.Add(CreateButtons(ButtonType.OK));
		ItemTypeData		  item     = ItemTypeData.GetItemData((int)Models.GameItemType.FriendPoint);
		NewCommonPopupSettings settings = new NewCommonPopupSettings();
		settings.Icon = NewCommonPopupIcons.ConvTypeToIcon(data.ItemType);
		settings.CostType = Models.GameItemType.FriendPoint;
		settings.Caption  = "残り";
		// The cost line shows the number still held, passed in as have, under FriendPoint, rather
		// than a price.
		settings.Cost  = have_num;
		settings.Have  = -1;
		settings.Title   = title;
		settings.Content = content;
		settings.Buttons = buttons;
		List<string> list = null;
		List<NewCommonPopupIcons.EquipData> equiplist = null;
		// The payload's shape depends on the item type, so the popup can draw the reward.
		switch (data.ItemType) {
			case Models.GameItemType.Equipment:
				// Equipment only gets an icon list when the coupon state is ok. Otherwise the
				// payload is null and Count stays unset.
				if (data.State == CouponData.CouponState.ok) {
					equiplist = new List<NewCommonPopupIcons.EquipData>();
					equiplist.Add(new NewCommonPopupIcons.EquipData(data.ItemID));
					settings.Count = equiplist.Count;
				}
				PopUp.CreateNewCommonPopup(settings, equiplist, callback);
				break;
			case Models.GameItemType.YCoupon:			
			case Models.GameItemType.Lottery:
				// YCoupon and Lottery pass a dictionary with the atlases under "Atlas" and one
				// icon entry under "IconData". The icon is switched to Mix, replacing the one set
				// from the item type above. The atlas is added here even when it is null.
				Dictionary<string, object> pairs = new Dictionary<string, object>();
				List<PopupIconData> datas   = new List<PopupIconData>();
				PopupIconData iconData = new PopupIconData();
				iconData.Obj      = data.IconName;
				iconData.IconName = data.IconName;
				datas.Add(iconData);
				pairs.Add("Atlas", atlas);
				pairs.Add("IconData", datas);	
				settings.Count = datas.Count;
				settings.Icon = NewCommonPopupIcons.IconType.Mix;
				PopUp.CreateNewCommonPopup(settings, pairs, callback);
				break;
			case Models.GameItemType.RoomItem:
				settings.Count = 1;
				// A room item passes its ItemID directly as the payload.
				PopUp.CreateNewCommonPopup(settings, data.ItemID, callback);
				break;
			default:
				if(data.State == CouponData.CouponState.ok) {
					list = new List<string>();
					list.Add(data.IconName);
					settings.Count = list.Count;
				}
				PopUp.CreateNewCommonPopup(settings, list, callback);
				break;	
		}
	}
	/// <summary>
	/// Shows the result of deleting several coupons, with one OK button. num is shown as the Coin
	/// amount received, and the caption uses the Coin item's name.
	/// </summary>
	public static void CreateDelete(List<CouponData> data, int num, Dictionary<string, UIAtlas> atlas, System.Action<int> callback) {
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		string title	= GetTitle(TitleType.CouponDelete);
		string content	= SR.CouponPopupDeleteConfirm;
		buttons.Add(CreateButtons(ButtonType.OK));
		ItemTypeData		  item     = ItemTypeData.GetItemData((int)Models.GameItemType.Coin);
		NewCommonPopupSettings settings = new NewCommonPopupSettings();
		settings.CostType = Models.GameItemType.Coin;
		settings.Caption  = "入手" + item.name;
		settings.Cost  = num;
		settings.Have  = -1;
		settings.Title   = title;
		settings.Content = content;
		settings.Buttons = buttons;
		Dictionary<string, object> pairs = new Dictionary<string, object>();
		List<PopupIconData> datas   = new List<PopupIconData>();
		// Builds one icon entry per coupon, and Index records its position in the list. Equipment
		// and room items store the ItemID in Obj, and every other type stores the icon name. An
		// empty list gives Count 0 and an empty IconData.
		for (int i = 0; i < data.Count; i++) {
			PopupIconData iconData = new PopupIconData();
			iconData.Index	  = i;
			iconData.Icon	  = NewCommonPopupIcons.ConvTypeToIcon(data[i].ItemType);
			iconData.IconName = data[i].IconName;
			switch (data[i].ItemType) {
				case Models.GameItemType.YCoupon: iconData.Obj = data[i].IconName;
					break;
				case Models.GameItemType.Lottery: iconData.Obj = data[i].IconName;
					break;
				case Models.GameItemType.Equipment:
					iconData.Obj = data[i].ItemID;
					break;
				case Models.GameItemType.RoomItem:
					iconData.Obj = data[i].ItemID;
					break;
				default:
					iconData.Obj      = data[i].IconName;
					break;
			}
			datas.Add(iconData);
		}
		// The atlases are added only when at least one is given, so the popup may find no "Atlas"
		// key.
		if (atlas != null && atlas.Count > 0) {
			pairs.Add("Atlas", atlas);
		}
		pairs.Add("IconData", datas);	
		settings.Count = datas.Count;
		settings.Icon = NewCommonPopupIcons.IconType.Mix;
		PopUp.CreateNewCommonPopup(settings, pairs, callback);
	}
	/// <summary>
	/// Asks whether to delete several coupons, with Delete then No. The first coupon's ExchangeType
	/// supplies the item name used in the message and caption, so data must not be empty, or
	/// data[0] throws. The cost type stays Coin whatever that ExchangeType is.
	/// </summary>
	public static void CreateDeleteConfirm(List<CouponData> data, int num, Dictionary<string, UIAtlas> atlas, System.Action<int> callback) {
		ItemTypeData item = ItemTypeData.GetItemData((int)data[0].ExchangeType);
		List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		string title   = GetTitle(TitleType.CouponDeleteConfirm);
		string content = string.Empty;
		content = string.Format(SR.CouponPopupDeleteMulti, item.name, num);
		buttons.Add(CreateButtons(ButtonType.Delete));
		buttons.Add(CreateButtons(ButtonType.No));
		NewCommonPopupSettings settings = new NewCommonPopupSettings();
		settings.CostType = Models.GameItemType.Coin;
		settings.Caption  = "入手" + item.name;
		settings.Cost  = num;
		settings.Have  = -1;
		settings.Title   = title;
		settings.Content = content;
		settings.Buttons = buttons;
		Dictionary<string, object> pairs = new Dictionary<string, object>();
		List<PopupIconData> datas   = new List<PopupIconData>();
		for (int i = 0; i < data.Count; i++) {
			PopupIconData iconData = new PopupIconData();
			iconData.Index	  = i;
			iconData.Icon	  = NewCommonPopupIcons.ConvTypeToIcon(data[i].ItemType);
			// Unlike CreateDelete, equipment is wrapped in an EquipData here. YCoupon, Lottery and
			// the default case set only IconName and leave Obj unset.
			switch (data[i].ItemType) {
				case Models.GameItemType.YCoupon: iconData.IconName = data[i].IconName;
					break;
				case Models.GameItemType.Lottery: iconData.IconName = data[i].IconName; 
					break;
				case Models.GameItemType.Equipment:
					iconData.Obj = new NewCommonPopupIcons.EquipData(data[i].ItemID);
					break;
				case Models.GameItemType.RoomItem:
					iconData.Obj = data[i].ItemID;
					break;
				default:
					iconData.IconName = data[i].IconName;
					break;
			}
			datas.Add(iconData);
		}
		if (atlas != null && atlas.Count > 0) {
			pairs.Add("Atlas", atlas);
		}
		pairs.Add("IconData", datas);	
		settings.Count = datas.Count;
		settings.Icon = NewCommonPopupIcons.IconType.Mix;
		PopUp.CreateNewCommonPopup(settings, pairs, callback);
	}
}
