/*
 * Shows one ranking or reward tab as a scrolling NGUI table. InitList fixes the mode: HIGH or
 * TOTAL keeps RankData rows in m_Rank, and REWARD keeps RankReward entries that SetReward turns
 * into RankingRewardPage rows. For ranking modes, SetPage asks the owner for a page through
 * updateList (total) or updateFriend (friends). UpdateList turns a server page reply into m_Rank
 * through CreateList, and set then builds one cell per row and resets the layout. JumpRank scrolls
 * to a player's row, first fetching the player's own page when a total ranking lacks it.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

public class RankingList : PagingListBase
{
	//--------------------
	// インチキランキング対策メソッドに引き渡し
	private int[] m_FriendList;		// フレンドのユーザIDリスト(フレンド順位取得用)
	
	/// <summary>
	/// ランキングデータ
	/// </summary>
	private List<RankData> m_Rank;
	
	/// <summary>
	/// ランキング報酬データ
	/// </summary>
	private List<RankingRewardPage> m_RewardTable;
	/// <summary>
	/// Raw reward entries from InitList. m_RewardTable holds the RankingRewardPage built for each
	/// one, with a single null entry standing for the empty placeholder.
	/// </summary>
	private List<RankReward> m_Reward;
	
	/// <summary>
	/// ランキング種別
	/// </summary>
	private RankingSceneController.RankType m_RankType;
	
	// 順位取得用
	private Solnelix.Models.RANKING_TYPE m_RankingType;
	private RankingSceneController.RankScene m_RankScene;
	private MissionLevelData.MiniGameType m_GameType;
	/// <summary>
	/// Chooses between the total ranking, paged through updateList and refetched by JumpRank, and
	/// the friends ranking, paged through updateFriend.
	/// </summary>
	private bool m_IsTotal;		// 総合ランキング
	
	// ページ位置
	private Vector3 m_BasePos;
	
	// 報酬用
	private int m_RewardRank;
	/// <summary>
	/// Index of the last reward row whose range contains m_RewardRank (the player's rank); JumpRank
	/// scrolls to the row before it.
	/// </summary>
	private int m_RewardIndex;
	
	//--------------------
	// static
	
	/// <summary>
	/// ランキング１～３位まで
	/// </summary>
	public static int RANKING_RESULT_TOP = 3;
	
	/// <summary>
	/// ランキング1～3位時のCell
	/// </summary>
	public static int CellRank = 3;
	
	/// <summary>
	/// 順位取得エラー
	/// </summary>
	public System.Action<int> errorPopup;
	
	/// <summary>
	/// 自身の順序取得
	/// </summary>
	public System.Action<RankData> updateMine;

	/// <summary>
	/// 順位リクエスト
	/// </summary>
	public System.Action<int,Solnelix.Models.RANKING_TYPE,RankingList> updateList;
	/// <summary>
	/// Both are called by SetPage with the requested page, the ranking type and this list;
	/// updateFriend is used only when the friend ID list is not empty.
	/// </summary>
	public System.Action<int,Solnelix.Models.RANKING_TYPE,RankingList> updateFriend;
	
	/// <summary>
	/// 計算中はデータの更新をしない
	/// </summary>
	public bool IsCalc = false;
	/// <summary>
	/// UpdateList casts this to RankingOrderContent.Order and compares it with the order the server
	/// reports. set treats the value 1 as still calculating and picks a different empty
	/// placeholder.
	/// </summary>
	public int Order = 0;
	
	/// <summary>
	/// セルタイプ
	/// </summary>
	public enum CellType : int
	{
		/// <summary>
		/// The numeric value is passed to CreateCell as its first argument; set passes 3, 4 or 5
		/// directly for the empty placeholders.
		/// </summary>
		REWARD = 0,			// 報酬
		HIGH, 				// ランキング1～3位.
		LOW, 				// ランキング4位～
		EMPTY,				// 総合ランキング初期表示
		EMPTY_LIST,			// ランキングが空
		EMPTY_FRIEND,		// 友達がゼロ人
	}
	
	private void Start()
	{
		base.Start();
		// The table's starting position, kept as the zero point that offset adds row heights to
		// when scrolling.
		m_BasePos = m_Parent.transform.localPosition;
	}
	
	private void Update()
	{
		base.Update();
	}

	/// <summary>
	/// ランクをタッチした時
	/// </summary>
	/// <param name='rank'>
	/// 選択した順位
	/// </param>
	private void OnClickRank( RankData rank )
	{
		JumpRank(rank);
	}

	/// <summary>
	/// ユーザーアイコン画像の更新
	/// </summary>
	public void UpdateThumbTexture()
	{
		if( m_List == null ) return;
	
		for( int cnt = 0; cnt < m_List.Count; cnt++ )
		{
			if( m_List[cnt] == null ) continue;
			
			// Cells and rows are paired by index, since set adds cells in m_Rank order from index
			// 0. Null placeholder cells and indices past the end of m_Rank are skipped.
			if( cnt >= m_Rank.Count || m_Rank[cnt] == null ) continue;
			
			RankingCellController rankingCell = m_List[cnt].GetComponent<RankingCellController>();
			if( rankingCell == null ) continue;
			
			rankingCell.UpdateThumbTexture(m_Rank[cnt].thumbName);
		}
	}
	
	/// <summary>
	/// Updates the cell data.
	/// </summary>
	/// <param name='no'>
	/// No.
	/// </param>
	/// <param name='index'>
	/// Index.
	/// </param>
	/// <param name='rData'>
	/// R data.
	/// </param>
	protected override void UpdateCellData( int no, int index, object rData )
	{
		RankData rank = rData as RankData;
		
		GameObject cell = CreateCell(no, m_RankType.ToString() + index.ToString());
		
		RankingCellController rankingCell = cell.GetComponent<RankingCellController>();
		// frame is passed as true, so the local player's row gets its border.
		rankingCell.UpdateCellData(m_RankScene, m_RankType, m_GameType, rank, true);
		
		m_List.Add(cell);
	}
	
	/// <summary>
	/// Sets the page.
	/// </summary>
	/// <param name='page'>
	/// Page.
	/// </param>
	public override void SetPage( int page )
	{
		switch( m_RankType )
		{
		case RankingSceneController.RankType.HIGH:
		case RankingSceneController.RankType.TOTAL:
			
			// With no rank data, or a total ranking that has zero pages, the current Page is
			// rebuilt with the placeholder cell and nothing is requested.
			if( m_Rank == null ||
				(m_IsTotal && PageMax == 0) )
			{
				set( Page, null );
			}
			else
			{
				// While IsCalc is true the request is skipped and the shown page stays as it was.
				if( !IsCalc )
				{
					GlobalUIController.Instance.EnableNaviShield(true);
					
					if( m_IsTotal )
					{
						if( updateList != null ) {
							updateList(page, m_RankingType, this);
						}
					}
					else
					{
						// A friends ranking with no friend IDs has nothing to fetch. It rebuilds
						// from the rows already held and lowers the input shield raised just
						// above.
						if( m_FriendList != null && m_FriendList.Length > 0 )
						{
							if( updateFriend != null ) {
								updateFriend(page, m_RankingType, this);
							}
						}
						else
						{
							set( page, null );
							GlobalUIController.Instance.EnableNaviShield(false);
						}
					}
				}
			}
			break;
			
		case RankingSceneController.RankType.REWARD:
			
			set( page, null );
			
			break;
		}
	}	
		
	/// <summary>
	/// ランキングリストの更新.
	/// </summary>
	public void UpdateList(Solnelix.Models.RankingPageData status, bool all)
	{
		//list パラメータの設定
		// 計算完了
		if( status.error != 0 )
		{
			// A non-zero error is a real failure for CALC or RESULT, and for NOT or NOW only when
			// the server's order_of differs from the requested Order. A real failure lowers the
			// shield and passes the code to errorPopup.
			bool isError = false;
			int order = status.order_of;
			
			Debug.Log(((Solnelix.Models.RankingOrderContent.Order)Order) + " -> " + order + " : error = " + ((Solnelix.Models.RANKING_ERROR)status.error));
			
			// 要求した順序とエラーで返ってきた順序が同じかどうか
			switch( (Solnelix.Models.RankingOrderContent.Order)Order )
			{
			case Solnelix.Models.RankingOrderContent.Order.NOT:
			case Solnelix.Models.RankingOrderContent.Order.NOW:
				if( order != Order )
				{
					isError = true;
				}
				break;
			case Solnelix.Models.RankingOrderContent.Order.CALC:
			case Solnelix.Models.RankingOrderContent.Order.RESULT:
				isError = true;
				break;
			}
			
			if( isError )
			{
				// 更新エラーによるスキップ
				GlobalUIController.Instance.EnableNaviShield(false);
				
				// エラーポップアップ 通信でコケた場合
				if( errorPopup != null )
				{
					errorPopup(status.error);
				}
			}
			else
			{
				// 更新をスキップさせるため、LineMaxを1
				LineMax = 1;
				
				// 更新エラーによるリストの引渡し忘れを回避
				Solnelix.Models.RankingUserContent[] list = null;
				
				// CreateList returns at once on null, so m_Rank keeps its earlier rows. LineMax
				// stays 1 until a full UpdateList or a JumpRank refetch replaces it.
				CreateList(list);
			}
		}
		else
		{
			// Only a full update takes the page size from the reply; otherwise the earlier LineMax
			// is kept.
			if( all ) LineMax = status.per_page;
		
			Solnelix.Models.RankingUserContent[] list = status.rank_list;
			
			CreateList(list);
		}
	}
	
	/// <summary>
	/// Creates the list.
	/// </summary>
	/// <param name='content'>
	/// Content.
	/// </param>
	private void CreateList( Solnelix.Models.RankingUserContent[] content )
	{
		if( content == null ) return;
		
		m_Rank.Clear();
		// In the Result scene the loop stops at the first entry whose serial exceeds
		// RANKING_RESULT_TOP, so serials 1, 2, 3, 4 keep three rows. Each kept row's rank is
		// overwritten with its serial.
		for( int cnt = 0; cnt < content.Length; cnt++ )
		{
			// 仕様が変わったのでなぞる結果は３人までの表示に対応できない
			if( m_RankScene == RankingSceneController.RankScene.Result )
			{
				// リザルトの場合 ランキング1～3位しか表示しない
				if( content[cnt].serial > RANKING_RESULT_TOP ) break;
			}

			//アバターインデックスから名前導出
			string thumbName = RankingSceneController.GetThumbName(content[cnt].user_id);
			
			RankData rankData = new RankData(content[cnt], thumbName);
			
			if( m_RankScene == RankingSceneController.RankScene.Result )
			{
				rankData.rank = content[cnt].serial;
			}
			
			m_Rank.Add(rankData);
		}
		
		// 自身の順位を検索し更新
		if( updateMine != null )
		{
			// List.Find yields null when the player is not on this page, so updateMine may receive
			// null.
			updateMine( m_Rank.Find(obj => obj.userID == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id ));
		}
	}

	/// <summary>
	/// Sets the specified page.
	/// </summary>
	/// <param name='page'>
	/// Page.
	/// </param>
	/// <param name='callback'>
	/// Callback.
	/// </param>
	public void set( int page, System.Action callback )
	{
		// Reward lists are built by SetReward, so set does nothing for them, and the callback is
		// not run either.
		if( m_RankType == RankingSceneController.RankType.REWARD ) return;
		
		if( m_List == null )
		{
			m_List = new List<GameObject>();
		}
		
		if( m_Rank == null )
		{
			// With no rank data and no cells yet, one placeholder is made with cell type 3. While
			// Order is 1, it is 4 for a total ranking and 5 for a friends one.
			if( m_List.Count == 0 )
			{
				// ゼロ人
				int line = 3;
				
				// ロード中
				if( Order == 1 ) // CALC
				{
					if( m_IsTotal ){
						line = 4;
					}
					else{
						line = 5;
					}
				}
				
				GameObject cell = CreateCell(line, m_RankType.ToString() + "_empty");
			
				// A null entry stands in for the placeholder cell, so m_List.Count is no longer
				// zero and repeated calls add no second placeholder.
				m_List.Add(null);
			}
		}
		else
		{
			// ゼロ人
			if( m_Rank.Count == 0 && m_List.Count == 0 )
			{
				int line = 3;
				
				// ロード中
				if( Order == 1 ) // CALC
				{
					if( m_IsTotal ){
						line = 4;
					}
					else{
						line = 5;
					}
				}
				
				GameObject cell = CreateCell(line, m_RankType.ToString() + "_empty");
			
				m_List.Add(null);
			}
			
			int start = 0;

			// 表示データ更新		
			int end = start + LineMax;
			// Rows are taken from index 0 up to LineMax, capped at the row count; with LineMax 100
			// and 42 rows, 42 cells are built.
			if( end > m_Rank.Count ) end = m_Rank.Count;
			
			int lineCount = 0;
			for( int cnt = start; cnt < end; cnt ++ )
			{
				CellType cellType = CellType.LOW;
				
				if( m_RankType == RankingSceneController.RankType.REWARD )
				{
					cellType = CellType.REWARD;
				}
				else
				{
					// Rows ranked up to CellRank (3 as initialised), rank 0 included, use the HIGH
					// cell type; all others stay LOW.
					if( m_Rank[cnt].rank <= RankingList.CellRank ) cellType = CellType.HIGH;
				}
				
				UpdateCellData((int)cellType, cnt, m_Rank[cnt]);
				lineCount ++;
			}
		}
		
		//UITable排列再設定
		UITable table = m_Parent.GetComponent<UITable>();
		table.Reposition();
		table.repositionNow = true;
		
		//UIScrollView初期位置セット
		UIScrollView scrollView = m_Parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
		
		Page = page;
		
		// The callback runs after layout, which lets JumpRank scroll only once the rebuilt page
		// has its rows in place.
		if( callback != null ) callback();
	}

	public override void ClearPage()
	{
		if( m_List == null ) return;
		
		if( m_RankType == RankingSceneController.RankType.REWARD )
		{
			// ClearRewardで消す
			return;
		}
		
		m_List.Clear();
		
		base.ClearPage();
	}
	
	//--------------------
	// 報酬用
	
	/// <summary>
	/// Sets the reward.
	/// </summary>
	private void SetReward()
	{
		if( m_RankType != RankingSceneController.RankType.REWARD ) return;
		
		if( m_RewardTable == null )
		{
			m_RewardTable = new List<RankingRewardPage>();
		}
		
		// Rows are built only while m_RewardTable is empty, so the SetReward call in each OnEnable
		// only re-lays the table once pages exist.
		if( m_RewardTable.Count == 0 )
		{
			if( m_Reward == null || m_Reward.Count == 0 )
			{
				// ゼロページ
				int line = 3;
				
				GameObject cell = CreateCell(line, "reward_empty");
				
				RankingRewardPage rewardPage = null;
				m_RewardTable.Add(rewardPage);
			}
			else
			{
				for( int cnt = 0; cnt < m_Reward.Count;  cnt ++ )
				{
					int type = (int)CellType.REWARD;
					GameObject cell = CreateCell(type, "rewardSet_" + (cnt + 1).ToString());
					
					RankingRewardPage rewardPage = cell.GetComponent<RankingRewardPage>();
					// SetData returns true when the player's rank falls in the row's range. With
					// several matches the last one wins, and with none m_RewardIndex keeps its
					// earlier value.
					if( rewardPage.SetData(m_Reward[cnt], m_RewardRank) )
					{
						m_RewardIndex = cnt;
					}

					m_RewardTable.Add(rewardPage);
				}
			}
		}
		
		//UITable排列再設定
		UITable table = m_Parent.GetComponent<UITable>();
		table.Reposition();
		table.repositionNow = true;
		
		//UIScrollView初期位置セット
		UIScrollView scrollView = m_Parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// Clears the reward.
	/// </summary>
	public void ClearReward()
	{
		if( m_RankType != RankingSceneController.RankType.REWARD ) return;
		
		int child = m_Parent.transform.childCount;
		for( int ct2 = 0; ct2 < child; ct2 ++ )
		{
			int count = m_Parent.transform.GetChild(ct2).childCount;
			for( int ct = 0; ct < count; ct ++ )
			{
				// Unity's Destroy takes effect at the end of the frame, so childCount and the
				// GetChild indices stay valid while these loops run.
				Destroy(m_Parent.transform.GetChild(ct2).GetChild(ct).gameObject);
			}
			
			Destroy(m_Parent.transform.GetChild(ct2).gameObject);
		}
		m_RewardTable.Clear();
	}
	
	/// <summary>
	/// Inits the list.
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='list'>
	/// List.
	/// </param>
	public void InitList( RankingSceneController.RankScene scene, RankingSceneController.RankType type, MissionLevelData.MiniGameType game, bool total, object list, int pageMax, Solnelix.Models.RANKING_TYPE gameType, int[] friends, System.Action<RankData> myRank, int rank )
	{
		m_RankScene = scene;
		m_RankType = type;
		m_GameType = game;
		m_IsTotal = total;
		
		m_RewardRank = rank;
		
		if( m_RankType == RankingSceneController.RankType.REWARD )
		{
			m_Reward = list as List<RankReward>;
			
			SetReward();
			
			Page = 0;
			PageMax = 1;
		}
		else
		{
			if( LineMax == 0 ) LineMax = 100;
		
			// An as cast yields null for any other list type; m_Rank is then null, and set shows
			// the placeholder.
			m_Rank = list as List<RankData>;
			
			InitList(pageMax, m_Rank);
			
			m_RankingType = gameType;
			m_FriendList = friends;
		}
		
		updateMine = myRank;
	}
	
	/// <summary>
	/// Offset the specified line.
	/// </summary>
	/// <param name='line'>
	/// Line.
	/// </param>
	private void offset( int line )
	{
		Vector3 pos = m_BasePos;
		float offset = 0;
		
		for( int cnt = 0; cnt <= line; cnt ++ )
		{
			UIWidget widget = null;
			
			if( m_RankType == RankingSceneController.RankType.REWARD )
			{
				if( cnt < m_RewardTable.Count )
				{
					widget = m_RewardTable[cnt].GetComponent<UIWidget>();
				}
			}
			else
			{
				if( cnt < m_List.Count )
				{
					widget = m_List[cnt].GetComponent<UIWidget>();
				}
			}
			
			if( widget != null ) offset += widget.localSize.y;
		}
		
		pos.y += offset;
		SpringPanel.Begin( m_Parent, pos, 10 );
	}
	
	/// <summary>
	/// Jump the specified line.
	/// </summary>
	/// <param name='line'>
	/// Line.
	/// </param>
	private void jump( int line )
	{
		// ランキング自身を 2 行空けた位置に設定
		line -= 2;
		
		// 0行をMin とする
		if( line < 0 ) line = 0;
		
		// The target index is moved up two rows and clamped at 0, and scrolling happens only when
		// the result is at least 2, which covers original indices 4 and above. Index 10 becomes
		// offset(8), and a not-found index of -1 clamps to 0 and does not scroll.
		if( line >= 2 )
		{
			// 3位以下の時、
			
			offset(line);
		}
	}

	/// <summary>
	/// Jumps the rank.
	/// </summary>
	/// <param name='rank'>
	/// Rank.
	/// </param>
	public void JumpRank( RankData rank )
	{
		if( m_RankType == RankingSceneController.RankType.REWARD )
		{
			// Scrolls to the row before the player's reward row; index 0 needs no scroll.
			if( m_RewardIndex > 0 )
			{
				offset(m_RewardIndex - 1);
			}
		}
		else
		{
			// 現在表示してるリストの中にいるかどうか
			int line = m_Rank.FindIndex(obj => obj.userID == rank.userID);
			
			// A total ranking whose loaded page lacks the player is cleared and refetched at the
			// player's own page. A friends ranking, or a player already on the page, scrolls at
			// once.
			if( m_IsTotal && line < 0 )
			{
				// 総合ランキングの場合：Count 0 だと自分の順位を勝手に飛ばしてしまうので
				ClearPage();
				
				// 総合ページの位置を取りなおし
				GlobalUIController.Instance.EnableNaviShield(true);
			
				RankingModel.Instance.GetMyPage((int)m_RankingType).ContinueWith
				(
					result =>
					{
						// On a failed request this reports through errorPopup and lowers the
						// shield. On success it takes the reply's page size as LineMax and
						// rebuilds m_Rank from its rows.
						Solnelix.Models.RankingPageData status = result.Result;
						
						// 計算完了
						if( status.error != 0 )
						{
							GlobalUIController.Instance.EnableNaviShield(false);
							
							// エラーポップアップ 通信でコケた場合
							if( errorPopup != null )
							{
								errorPopup(status.error);
							}
						}
						else
						{
							LineMax = status.per_page;
							Solnelix.Models.RankingUserContent[] list = status.rank_list;
						
							CreateList(list);
						}
					}
				)
				.OnCompleted
				(
					result =>
					{
						int current = result.Result.current_page;
						// The index is looked up again because m_Rank now holds the fetched page.
						// set rebuilds that page, and jump runs as its callback once the rows are
						// laid out.
						line = m_Rank.FindIndex(obj => obj.userID == rank.userID);
						
						// 自分の順位があるページで再作成し、該当する順位から移動
						set(current, () => jump(line));
					
						// ページタイトル表示
						if( pager != null ) {
							pager(current, PageMax);
						}
						
						Debug.Log("done : JumpRank[" + current.ToString() + "]");
						GlobalUIController.Instance.EnableNaviShield(false);
					}
				);
			}
			else
			{
				jump(line);
			}
		}
	}
	
	/// <summary>
	/// オブジェクトがアクティブになった瞬間に呼び出される.
	/// </summary>
	private void OnEnable()
	{
		// IsDisable, set through RankingRewardList.IsDisable, skips the whole build, the onEnable
		// callback included.
		if( IsDisable )
		{
			Debug.LogWarning("can't OnEnable.");
			return;
		}
		
		string length = "--";
		if( m_Rank != null ) {
			length = m_Rank.Count.ToString();
		}
		if( m_Reward != null ) {
			length = m_Reward.Count.ToString();
		}

		Debug.Log("Create RankingList : " + this.name + "[" + length +"]");
		
		ChangePage(Page);
		
		SetReward();
		
		if( onEnable != null )
		{
			onEnable(this.gameObject);
		}
	}
		
	private void OnDisable()
	{
		// m_List is created by set, so a list never shown through set skips teardown. ClearPage
		// and ClearReward each return at once for the other mode.
		if( m_List == null ) return;
		
		Debug.Log("Delete RankingList : " + this.name);
		
		ClearPage();
		
		ClearReward();
	}
}
