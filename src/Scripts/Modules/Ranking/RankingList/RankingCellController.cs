/*
 * Fills one ranking row from a RankData entry: name, appeal mark, score, rank badge or number,
 * score caption, and a border on the local player's own row. UpdateCellData is the entry point. It
 * calls UpdateScore and UpdateRank, and only then keeps the RankData. Later rank and score updates
 * write back into that stored entry, and the avatar-icon tap reads it to open the info popup.
 */
using UnityEngine;

public class RankingCellController : FriendCellBaseController 
{
	/// <summary>
	/// ランキング1～3位時のプレハブ
	/// </summary>
	[SerializeField]
	protected GameObject _rankHigh;
	
	/// <summary>
	/// ランキング4以降時のプレハブ
	/// </summary>
	[SerializeField]
	protected GameObject _rankLow;
	
	/// <summary>
	/// ランキング1～3位時の表示画像
	/// </summary>
	[SerializeField]
	protected UISprite _rankImg;
	
	/// <summary>
	/// ランキング4以降
	/// </summary>
	[SerializeField]
	protected UILabel _ranking;
	
	/// <summary>
	/// 得点画像
	/// </summary>
	[SerializeField]
	protected UISprite _scoreImg;
	
	/// <summary>
	/// 得点
	/// </summary>
	[SerializeField]
	protected UILabel _score;
	
	/// <summary>
	/// セル枠
	/// </summary>
	[SerializeField]
	protected GameObject _border;
	
	/// <summary>
	/// 左背景画像
	/// </summary>
	[SerializeField]
	protected UISprite _leftBg;
	
	/// <summary>
	/// 右背景画像
	/// </summary>
	[SerializeField]
	protected UISprite _RightBg;
	
	/// <summary>
	/// 枠装飾1
	/// </summary>
	[SerializeField]
	protected UISprite _frame1;
	
	/// <summary>
	/// 枠装飾2
	/// </summary>
	[SerializeField]
	protected UISprite _frame2;
	
	//--------------------
	// ランキングデータ
	
	/// <summary>
	/// ランキング情報
	/// </summary>
	private RankData _rankData;
	
	/// <summary>
	/// サムネイルファイル名
	/// </summary>
	private string _thumbName;
	
	//--------------------
	
	protected override void Start()
	{
		base.Start();
	}
		
	/// <summary>
	/// サムネール画像の更新
	/// </summary>
	/// <param name='thumbName'>
	/// サムネイルファイル名
	/// </param>
	public void UpdateThumbTexture( string thumbName )
	{
	}

	/// <summary>
	/// 順位更新
	/// </summary>
	/// <param name='rank'>
	/// 順位
	/// </param>
	/// <param name='thumbName'>
	/// サムネイルファイル名
	/// </param>
	/// <param name='frame'>
	/// サムネイル枠描画の有無
	/// </param>
	public void UpdateRank( int rank, string thumbName, bool frame )
	{
		_thumbName = thumbName;
		
		// Ranks up to RankingList.CellRank (3 as initialised), including 0, or any rank when frame
		// is false, get the avatar icon and the rank-4 background and score frames. For ranks 1 to
		// 3 the block below then replaces those sprites, so the order of the two blocks matters.
		if( rank <= RankingList.CellRank || !frame )
		{
			// アイコン表示
			if( _userIcon != null ) {
				_userIcon.SetIcon(_thumbName);
			}
			
			// 背景設定
			_leftBg.spriteName = "bg_4";
			_RightBg.spriteName = "bg_4";
			_frame1.spriteName = "bg_score_4";
			_frame2.spriteName = "bg_score_4";
		}
		
		// Rank 0 fails this test and falls to the else branch, which shows "--". For rank 2 the
		// badge becomes "icon_result_2", the backgrounds "bg_2" and the frames "bg_score_2".
		if( rank != 0 && rank <= 3 )
		{
			if( _rankHigh != null ) {
				_rankHigh.SetActive(true);
			}
			
			if( _rankLow != null ) {
				_rankLow.SetActive(false);
			}
			
			// 順位画像表示
			_rankImg.spriteName = "icon_result_" + rank.ToString();
			
			// 背景順位設定
			_leftBg.spriteName = "bg_" + rank.ToString();
			_RightBg.spriteName = "bg_" + rank.ToString();
			
			// 枠順位設定
			_frame1.spriteName = "bg_score_" + rank.ToString();
			_frame2.spriteName = "bg_score_" + rank.ToString();
		}
		else
		{
			if( _rankHigh != null ) {
				_rankHigh.SetActive(false);
			}
			
			if( _rankLow != null ) {
				_rankLow.SetActive(true);
			}
			
			if( rank == 0 )
			{
				_ranking.text = "--";
			}
			else
			{
				_ranking.text = rank.ToString();
			}
		}

		// Keeps the RankData stored by the last UpdateCellData call in step with the rank the row
		// now shows.
		if( _rankData != null ) {
			_rankData.rank = rank;
		}
	}
	
	/// <summary>
	/// 得点更新
	/// </summary>
	/// <param name='score'>
	/// 得点
	/// </param>
	public void UpdateScore( int score )
	{
		_score.text = score.ToString();
		
		if( _rankData != null ) {
			_rankData.score = score;
		}
	}

	public void UpdateCellData( RankingSceneController.RankScene scene, RankingSceneController.RankType type, MissionLevelData.MiniGameType game, RankData rankData, bool frame )
	{
		// A null entry leaves the row exactly as it was, including the stored RankData.
		if( rankData == null ) return;
		
		_nameLabel.text = rankData.name;
		
		if( _appeal != null )
		{
			_appeal.atlas = GlobalUIController.Instance.GetAppealMarkAtlas();
			_appeal.spriteName = "appeal_" + rankData.appeal.ToString();
		}

		UpdateScore(rankData.score);
		UpdateRank(rankData.rank, rankData.thumbName, frame);
		
		// The scene decides first, and MyRoom always gets the total-nice caption whatever the type
		// and game. Otherwise HIGH versus any other type picks high or total, and DAMAGE versus
		// any other game picks damage or score.
		if( scene == RankingSceneController.RankScene.MyRoom )
		{
			_scoreImg.spriteName = "txt_totalnice"; // マイルーム
		}
		else if( type == RankingSceneController.RankType.HIGH )
		{
			if( game == MissionLevelData.MiniGameType.DAMAGE )
			{
				_scoreImg.spriteName = "txt_highdamage"; // デイリー(あばれる)
			}
			else
			{
				_scoreImg.spriteName = "txt_highscore"; // デイリー(なぞる)
			}
		}
		else
		{
			if( game == MissionLevelData.MiniGameType.DAMAGE )
			{
				_scoreImg.spriteName = "txt_totaldamage"; // 総合(あばれる)
			}
			else
			{
				_scoreImg.spriteName = "txt_totalscore"; // 総合(なぞる)
			}
		}
		
		// The border marks the local player's row only when frame is true; cells built by
		// RankingList.UpdateCellData pass true.
		if( frame && rankData.userID == Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.Id )
		{
			_border.SetActive(true);
		}
		else
		{
			_border.SetActive(false);
		}
		
		_rankData = rankData;
	}
	
	public override void OnAvatarIconClick()
	{
		// While navigation is in progress, the tap is dropped with a warning and no popup opens.
		if( NavigationHelper.Instance.IsNavigating ){
		
			Debug.LogWarning("Can't Popup Navigating...");
			return;
		
		}
		
		AvatarInfoData data = new AvatarInfoData(_rankData.userID, 0, _rankData.appeal, _rankData.name, string.Empty);
		PopUp.CreateAvatarInforPopup(data, false);
	}
}
