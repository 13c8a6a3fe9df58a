/*
 * Shows one paint piece in a grid: its name, the owned count from the piece's progress record, an
 * icon tinted by that count, and a marker when the piece is the wished one. A click reads the
 * entrance type from whichever page singleton exists. From there it opens a detail popup, opens a
 * send-gift confirmation whose OK sends the piece asynchronously, or hands the piece to the
 * wanted-item popup.
 */
using UnityEngine;

using ZendeTra;
using Solnelix.Models;
using Beltelio.Data;

public class PieceController : BasicGiftController {
	
	#region SerializeField
	[SerializeField] private UILabel _peiceIDLabel;
	[SerializeField] private GameObject _wantPiece;
	#endregion
	#region Private field
	private PieceData _pieceData;
	#endregion

	#region Public Methods

	public override void UpdateGiftData (BasicGiftData basicData)
	{
		base.UpdateGiftData (basicData);
		
		// The cast assumes every entry given to this controller is a PieceData, which
		// PieceCellController guarantees.
		_pieceData = basicData as PieceData;
		_peiceIDLabel.text = _pieceData.PieceInfo.Name;
		//数
		if (_pieceData.PieceInfo.CurrentProgress != null)
		{
			int progressValue = _pieceData.PieceInfo.CurrentProgress.Amount;
			_numberLabel.text = progressValue.ToString();
			// A count of zero or less greys the icon and a positive count leaves it white; with no
			// progress record at all the else branch shows 0 and paints it black.
			_iconSprite.color = progressValue <= 0 ? Color.gray : Color.white;
		}
		else
		{
			_numberLabel.text = "0";
			_iconSprite.color = Color.black;
		}
		
		int paintId = _pieceData.PieceInfo.PaintData.Id;
		int partId = _pieceData.PieceInfo.Id;
		// The atlas is chosen per paint, so pieces of different paints draw from different
		// atlases.
		_iconSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetPaintPieceIconAtlas(paintId));
		_iconSprite.spriteName = _pieceData.spriteName;

		_wantPiece.SetActive(_pieceData.IsSelected); //欲しいかどうかか
	}

	#endregion

	#region Private Methods

	protected override void OnClick () 
	{

		// Checks MyItemAndPiecePage, then SendGiftPage, then WantedItemPopup; the first live
		// instance decides, and FromMyItem stays when none exists.
		BasicGiftData.EnteranceType enteranceType = BasicGiftData.EnteranceType.FromMyItem;
		if (MyItemAndPiecePage.Instance != null) {//自分のアイテム
			enteranceType = MyItemAndPiecePage.Instance.EnteranceType;
		} else if (SendGiftPage.Instance != null) {//プレゼント
			enteranceType = SendGiftPage.Instance.EnteranceType;
		} else if (WantedItemPopup.Instance != null) {//欲しい
            enteranceType = WantedItemPopup.Instance.EnteranceType;
		}
		
		//	メニューに遷移
		if (enteranceType == BasicGiftData.EnteranceType.FromMyItem) 
		{
			// Pieces with no progress record or an amount of zero open nothing.
			if (_pieceData.PieceInfo.CurrentProgress != null && _pieceData.PieceInfo.CurrentProgress.Amount > 0) 
			{
				var myItemData = new MyItemData(_pieceData.PieceInfo, GameItemType.PaintPiece, true);
				PopUp.CreatePieceDetailPopup(myItemData);
			}

		} else if (enteranceType == BasicGiftData.EnteranceType.FromSendGiftPage) {
			if (_pieceData.PieceInfo.CurrentProgress != null && _pieceData.PieceInfo.CurrentProgress.Amount > 0) 
			{

				// The confirmation carries the recipient profile and appearance that
				// SendGiftPage.OnSet stored.
				PopUp.CreateSendGiftConfirmPopup (new SendGiftInfo (_pieceData.ItemType, _pieceData.PieceInfo, SendGiftPage.Instance.OtherProfile, SendGiftPage.Instance.OtherAppearance) {
						OKAction = () => {
								// OK does nothing when no recipient profile was set.
								if (SendGiftPage.Instance.OtherProfile != null) {
									// The navigation shield stays on from before the send until
									// OnCompleted runs, whatever the result.
									GlobalUIController.Instance.EnableNaviShield (true);
									GiftModel.Instance.SendGiftAsync (SendGiftPage.Instance.OtherProfile, GameItemType.PaintPiece, _pieceData.PieceInfo)
				.ContinueWith(result =>
						{
							//プレゼント送った

							SendGiftPage.Instance.ReloadDataOfPiece();
							// The piece list is reloaded first so the new count shows; the daily
							// reward is read only after the sent prompt is dismissed, and a
							// non-null reward opens the task popup, followed by the all-tasks
							// popup when CompleteAllReward is set.
							PopUp.CreateCommonPrompt(Solnelix.SR.GiftPopupSendTitle, Solnelix.SR.GiftPopupSendMsg(SendGiftPage.Instance.OtherProfile.Name), () =>
							{
								var dailyReward = result.Result;
								if (dailyReward != null)
								{
									PopUp.CreateDailyTaskCompletedPopup(dailyReward, () =>
									{
										//ミッション3クリア後のメッセージ
										if (dailyReward.CompleteAllReward != null)
										{
											PopUp.CreateAllDailyTaskCompletedPopup(GetItemPopupType.MonthlyQuotaBonus, dailyReward.CompleteAllReward);
										}
									});
									MetapsAnalyticsScript.TrackEvent("DailyMission", "Mission3", 1);
								}
							});
				}).OnCompleted(result =>
						{
							GlobalUIController.Instance.EnableNaviShield(false);
						});
								}
						},CancelAction =()=> {

						}
				});
			}
		} else if (enteranceType == BasicGiftData.EnteranceType.FromWantedItem) {
			 //欲しいアイテムページ
            WantedItemPopup.Instance.OnPieceClick(_pieceData);
		}


	}

	/// <summary>
	/// Looks up a piece by id and returns the icon atlas of its paint, or null when the id has no
	/// piece record.
	/// </summary>
	public static UIAtlas GetAtlas(int id)
	{
		PaintPieceData paintPiece = GameDb.From<PaintPieceData>().Get(id);
		//	それに対応した色違い
		if (paintPiece != null)
		{
			int paintId = paintPiece.PaintData.Id;
			return GlobalUIController.Instance.GetAtlas(Utilities.GetPaintPieceIconAtlas(paintId));
		}

		return null;
	}
	#endregion


}
