/*
 * Shared base for four-player online minigames. It maps between global player ids, which are used
 * with the server, and local ids, which are seat positions with the current player at 0. It tracks
 * which players are still in the room and loads each player's icon through a chained thumbnail
 * queue. It also forwards game state, skill counts, connection messages and end-of-game animation
 * to the HUD and the guide controller. SetupMyGlobalId must run before any id lookup, OutRoom or
 * IsGameOver.
 */
using Holoville.HOTween.Core;
using Beltelio.Data;
using System;
using System.Collections;
using Solnelix;
using Solnelix.Models;
using Solnelix.MiniGames;
using UnityEngine;
using System.Collections.Generic;

public abstract class MiniGameMultiDefine : MiniGameDefineBase
{
	[SerializeField] protected GameObject m_NowCommunicationShow;
	public UIAtlas MissionPopupAtlas;

	public const int PLAYER_NUM = 4;

	/// <summary>
	/// MyGlobalId が 1 だったら   Local[ 0, 1, 2, 3 ] = Global[ 3, 0, 1, 2 ]
	/// なので、以下2つは MyGlobalId が 1 だった時
	/// GlobalId { 1, 2, 3, 0 }
	/// LocalId { 3, 0, 1, 2 }
	/// </summary>
	int[] GlobalId;
	/// <summary>
	/// Both arrays stay null until SetupMyGlobalId runs.
	/// </summary>
	int[] LocalId;

	/// <summary>
	/// Indexed by global id. Every entry is true after setup, and OutRoom clears it.
	/// </summary>
	bool[] InRoom;

	#region ターン制チェック
	//10000をかけているのは画面表示時に5桁まで表示するため
	private const int TURNCOUNT_OFFSET = 10000;
	#endregion

	#region チュートリアル
	[SerializeField] protected MinigameGuideController m_GuideController;
	#endregion

	#region Recv時に使う
	/// <summary>
	/// Packs a turn count and a value into one int, with the sign taken from the value. Turn 3 with
	/// 42 gives 30042, and turn 3 with -5 gives -30005. The value stays readable only while its
	/// magnitude is below 10000.
	/// </summary>
	public static int TurnRecvDataSet( int a_TurnCount, int a_Data )
	{
		int data = 0;

		if( 0 <= a_Data )
		{
			data = a_TurnCount * TURNCOUNT_OFFSET + a_Data;
		}
		else
		{
			data = -a_TurnCount * TURNCOUNT_OFFSET + a_Data;
		}

		return data;
	}
	#endregion

	public override void Init( MiniGameType a_MiniGameType, Action a_OnRetireTap, Action<bool> a_GameButtonSet )
	{
		// Reset to -1 so that GetGlobalId and GetLocalId log an error and return 0 until
		// SetupMyGlobalId supplies the real id.
		MyGlobalId = -1;
		base.Init( a_MiniGameType, a_OnRetireTap, a_GameButtonSet );
		m_NowCommunicationShow.SetActive( true );
		m_MinigameHUD.Init( this, a_OnRetireTap, a_GameButtonSet );
		SkillInit();
	}

	public SkillData Get_SkillData( PlayerSkillData a_PlayerSkillData )
	{
		if( a_PlayerSkillData == null ){ return null; }
		return GameDb.From<SkillData>().Get( a_PlayerSkillData.Id );
	}

	public SkillData[] Get_SkillDatas( PlayerSkillData[] a_PlayerSkillData )
	{
		if( a_PlayerSkillData == null ){ return null; }

		SkillData[] d_SkillData = new SkillData[a_PlayerSkillData.Length];

		for( int i = 0; i < d_SkillData.Length; i++ )
		{
			d_SkillData[i] = Get_SkillData( a_PlayerSkillData[i] );
		}

		return d_SkillData;
	}

	public int MyGlobalId { get; private set; }

	/// <summary>
	/// サーバー通信用
	/// </summary>
	public int GetGlobalId( int a_LocalId )
	{
		// Both this failure case and a valid lookup of id 0 return 0.
		if( MyGlobalId == -1 || a_LocalId < 0 || a_LocalId >= PLAYER_NUM )
		{
			Debug.Log( "GetGlobalIdエラー" );
			return 0;
		}
		return GlobalId[a_LocalId];
	}

	/// <summary>
	/// for文で使うのをできるだけ使わない
	/// </summary>
	public int GetLocalId( int a_GlobalId )
	{
		if( MyGlobalId == -1 || a_GlobalId < 0 || a_GlobalId >= PLAYER_NUM )
		{
			Debug.Log( "GetLocalIdエラー" );
			return 0;
		}
		return LocalId[a_GlobalId];
	}

	protected void SetupMyGlobalId( int a_MyGlobalId )
	{
		MyGlobalId = a_MyGlobalId;
		GlobalId = new int[PLAYER_NUM];
		LocalId = new int[PLAYER_NUM];
		InRoom = new bool[PLAYER_NUM];
		for( int i = 0; i < PLAYER_NUM; i++ )
		{
			// With MyGlobalId 2, GlobalId is {2,3,0,1} and LocalId is {2,3,0,1}. Adding PLAYER_NUM
			// keeps the left operand non-negative, so % cannot yield a negative index.
			GlobalId[i] = ( i + MyGlobalId ) % PLAYER_NUM;
			LocalId[i] = ( PLAYER_NUM + i - MyGlobalId ) % PLAYER_NUM;
			InRoom[i] = true;
		}
	}

	public void Load_PlayerIcon( IList<TeamMember> a_Data, Action a_Action = null )
	{
		if( LiveThumbTexture.Instance == null )
		{
			Set_LoadedIcon();
			return;
		}
		// One texture slot is created per team member. Each slot is filled by the Load chain
		// below.
		m_PlayerIcon = new Texture[a_Data.Count];

		Load( 0, a_Data, a_Action );
	}

	/// <summary>
	/// Queues the thumbnail for index a_Id, then installs a QueueFinish callback. The callback
	/// stores the finished texture, then either clears itself and recurses for the next index, or,
	/// after the last index, calls Set_LoadedIcon, then a_Action, then clears itself. Icons are
	/// therefore built one at a time, in index order.
	/// </summary>
	private void Load( int a_Id, IList<TeamMember> a_Data, Action a_Action )
	{
		string name = "Minigeme_" + ( a_Id + 1 ) + "P";
		// The render name and preset colour both come from the list index. Index 0 becomes
		// "Minigeme_1P" with PresetColor[0].
		LiveThumbTexture.Instance.CreateSelectColor( name, a_Data[a_Id].Appearance, Utilities.PresetColor[a_Id] );
		LiveThumbTexture.Instance.QueueFinish = () =>
		{
			m_PlayerIcon[a_Id] = LiveThumbTexture.Instance.Load( "Minigeme_" + ( a_Id + 1 ) + "P" );
			a_Id++;
			if( a_Id < a_Data.Count )
			{
				LiveThumbTexture.Instance.QueueFinish = null;
				Load( a_Id, a_Data, a_Action );
			}
			else
			{
				Set_LoadedIcon();
				if( a_Action != null )
				{
					a_Action();
				}
				LiveThumbTexture.Instance.QueueFinish = null;
			}
		};

	}

	public void Load_PlayerIcon( IList<GamePlayer> a_Data, Action a_Action )
	{
		if( LiveThumbTexture.Instance == null )
		{
			Set_LoadedIcon();
			return;
		}
		m_PlayerIcon = new Texture[a_Data.Count];

		Load( 0, a_Data, a_Action );
	}

	private void Load( int a_Id, IList<GamePlayer> a_Data, Action a_Action )
	{
		// Builds the appearance from each player's avatar character. The rest of the chain matches
		// the TeamMember overload.
		AvatarAppearance avatarAppearance = new AvatarAppearance( a_Data[a_Id].Avatar.Character );
		string name = "Minigeme_" + ( a_Id + 1 ) + "P";
		LiveThumbTexture.Instance.CreateSelectColor( name, avatarAppearance, Utilities.PresetColor[a_Id] );
		LiveThumbTexture.Instance.QueueFinish = () =>
		{
			m_PlayerIcon[a_Id] = LiveThumbTexture.Instance.Load( "Minigeme_" + ( a_Id + 1 ) + "P" );
			a_Id++;
			if( a_Id < a_Data.Count )
			{
				LiveThumbTexture.Instance.QueueFinish = null;
				Load( a_Id, a_Data, a_Action );
			}
			else
			{
				Set_LoadedIcon();
				if( a_Action != null )
				{
					a_Action();
				}
				LiveThumbTexture.Instance.QueueFinish = null;
			}
		};

	}

	protected bool OutRoom( int a_GlobalId )
	{
		// Returns true only the first time a given player leaves. Later calls for that id return
		// false, so OutRoomDraw runs once per player.
		if( InRoom[a_GlobalId] )
		{
			InRoom[a_GlobalId] = false;
			OutRoomDraw( a_GlobalId );
			return true;
		}
		else
		{
			return false;
		}
	}

	protected virtual void OutRoomDraw( int a_GlobalId )
	{
	}

	public virtual bool IsGameOver( int a_GlobalId )
	{
		// A player who has left counts as game over regardless of HP. Otherwise the HP check
		// decides, which in this base always returns false.
		if( !InRoom[a_GlobalId] ){ return true; }
		return IsHP( a_GlobalId );
	}

	protected virtual bool IsHP( int a_GlobalId )
	{
		return false;
	}
	
	public void UpdateGameState( GameData data )
	{
		m_MinigameHUD.SetData( data.Coin, data.TreasureBox );
		UpdateSkillCount( data.CurrentPlayer.State.SkillCounts );
	}

	public void ShowLostConnectionMessage( Action a_EndAction )
	{
		m_MinigameHUD.ShowLostConnectionMessage( a_EndAction );
	}

	public override void NowCommunicationShow( bool a_flg )
	{
		base.NowCommunicationShow( a_flg );
		m_NowCommunicationShow.SetActive( a_flg );
	}

	public IEnumerator MissonPopup()
	{
		if( m_GuideController == null ){ yield break; }
		yield return StartCoroutine(m_GuideController.IRunIntroAnim());
	}

	public IEnumerator StartAnim()
	{
		if( m_GuideController == null ){ yield break; }
		yield return StartCoroutine( m_GuideController.IRunStartAnim() );
	}

	public void FinishAnim( Action onFinish )
	{
		m_MinigameHUD.End();
		PopUp.CloseAll();
		if( m_GuideController != null )
		{
			m_GuideController.InitResultAnim();
			m_GuideController.ShowResultAnim( onFinish );
		}
		if( SoundManager.Instance != null )
		{
			SoundManager.Instance.PlaySE( "Sound/SE/se_timeOver" );
			SoundManager.Instance.StopBGM();
		}
		// When a guide controller exists, onFinish is handed to its result animation. Without one,
		// onFinish is called here, right away.
		if( m_GuideController == null && onFinish != null ){ onFinish(); }
	}

	public override void End()
	{
		RefreshCoinAndBox();
		base.End();
	}

	public void RefreshCoinAndBox()
	{
		m_MinigameHUD.RefreshCoinAndBox();
	}

	public void UpdateSkillCount( int[] SkillCounts )
	{
		// Skills are rechecked only when the HUD reports that the counts actually changed.
		if( m_MinigameHUD.IsUpdateSkillCount( SkillCounts ) )
		{
			ReCheckSkill();
		}
	}
	protected bool CompareGenre( int genreA, int genreB )
	{
		// Genre 0 in the first argument matches anything. (0,5) and (5,5) are true, and (3,5) is
		// false.
		return ( genreA == 0 || genreA == genreB );
	}
}
