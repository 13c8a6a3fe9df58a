/*
 * Drives the player's avatar in the room as a state machine on m_Mode, which Update advances each
 * frame only while the scene is in BROWSE mode. Every mode change goes through EndMode, which may
 * refuse it; callers then return without doing anything. Walking steps toward m_TargetPos and
 * scrolls the room, while idle tricks run chains of animation callbacks that end in Wait_Start.
 * Riding furniture reparents the character onto the ride object for a START, WAIT and END
 * sequence. m_Scene.m_BottonFlg is shared with the scene as an input lock: starting a move clears
 * it, and arrival or the end of the ride entry sets it again.
 */
using UnityEngine;
using Fw.Systems.Util;

public class MyRoomCharaController : MonoBehaviour
{
	/// <summary>
	/// Serves both as the per-frame step in local units and as the arrival threshold: once the
	/// distance to the target is under 8, the character snaps onto it.
	/// </summary>
	public const float SPEED = 8.0f;
	[SerializeField]
	private CharacterAnimeController	m_Anime = null;											//キャラ
	[SerializeField]
	private AvatarController	m_AvatarCtrl = null;											//アバター読込
	[SerializeField]
	private CharaInfo	m_Info = null;													//アバター情報
	private MyRoomRoomController			m_Room;
	private MyRoomSceneController			m_Scene;
	private MyRoomFloorDepthItemController	m_DepthCtrl;									//Depth管理
	/// <summary>
	/// Unit direction of travel, or zero when stopped; the sign of its x also picks the sprite's
	/// facing and the direction the room scrolls.
	/// </summary>
	private Vector3 m_SpeedVec;
	private Vector3 m_TargetPos;

	public MYROOM_ACTION	m_Mode = MYROOM_ACTION.WAIT;

	/// <summary>
	/// Frames since the last mode change; EndMode and Reset zero it, and the modulo timers in AI
	/// count from that.
	/// </summary>
	protected int	m_Count = 0;

	/// <summary>
	/// Runs on every frame that the character sits at its target with mouse button 0 up, so it
	/// repeats until it changes m_Mode.
	/// </summary>
	private System.Action	m_MoveEndAction = null;

	MyRoomRoomItemActionRide	m_RoomItemActionRide;

	void Awake()
	{
		
	}

	void OnDestroy()
	{
		// SoundManager may already be gone at teardown, so the retained walk loop is stopped only
		// if it still exists.
		if( SoundManager.Instance != null )
		{
			SoundManager.Instance.StopSERetain( "Sound/SE/se_walk" );
		}
	}
	
	/// <summary>
	/// Update does nothing until this sets m_Scene. The target is set to the current position so
	/// the first move is measured from where the character stands.
	/// </summary>
	public void Init( MyRoomSceneController a_Scene, MyRoomRoomController a_Room )
	{
		m_Scene = a_Scene;
		m_Room = a_Room;

		m_Mode = MYROOM_ACTION.WAIT;
		 m_TargetPos = gameObject.transform.localPosition;
		 m_SpeedVec = Vector3.zero;

		//自分情報の場合
		if( SystemManager.Instance != null )
		{
			m_Info.SetName( SystemManager.Instance.CurrentProfile.BasicInfo.Name, CharaInfo.AvatarType.MINE );
			m_Info.SetMark( GlobalUIController.Instance.GetAtlas( GlobalUIController.Atlas.AppealMark_L ), SystemManager.Instance.CurrentProfile.BasicInfo.AppeaMarkID );
			
			//アバター読込
			m_AvatarCtrl.LoadAvatar( SystemManager.Instance.CurrentProfile.Avatar );
		}

		m_Anime.PlayImmediate("StandAnime");
		m_DepthCtrl = this.gameObject.GetComponent<MyRoomFloorDepthItemController>();
	}

	public bool IsLoadEnd()
	{
		return m_AvatarCtrl.IsLoadEnd();
	}

	//表示設定
	public void ActiveSet( bool a_flg )
	{
		gameObject.SetActive( a_flg );
	}

	void Update()
	{
		// Update increments m_Count before calling AI, so the first frame after a reset sees 1 and
		// WAIT idles fire at 600, 1200 and so on.
		if( m_Scene == null ){ return; }
		if( m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE ){ return; }
		
		m_Count++;
		

		AI();
	}

	
	protected void AI()
	{
		switch( m_Mode )
		{
		case MYROOM_ACTION.WAIT:	//待機中
			if( m_Count % 600 == 0 ){		//アイドルモード
				
				RandomAnimSet();
			}

			break;
		case MYROOM_ACTION.MOVE:	//移動中
			// Gives the walk sound on frames 1, 16, 31 of a move, which is once every 15 frames
			// starting from the first.
			if( (m_Count % 15 == 1) && (SoundManager.Instance != null) ){
				SoundManager.Instance.PlaySE( "Sound/SE/se_walk", 1.0f, false  );
			}
			MoveForTargetPos();

			break;
		case MYROOM_ACTION.ACTION:	//行動中
			break;
		case MYROOM_ACTION.IMPORTANT_ACTION://重要行動中
			break;
		case MYROOM_ACTION.ROOMITEMACTION_START:
			// Both ride phases use the ride mover, which does not scroll the room.
			RoomItemActionStart_MoveForTargetPos();
			break;
		case MYROOM_ACTION.ROOMITEMACTION_WAIT:
			break;
		case MYROOM_ACTION.ROOMITEMACTION_END:
			RoomItemActionStart_MoveForTargetPos();
			break;
		default:
			break;
		}
	}

	//終了処理
	private bool EndMode( MYROOM_ACTION a_NewMode )
	{
		//行動終了
		switch( m_Mode )
		{
		// The rules by current mode are: WAIT refuses WAIT; MOVE accepts MOVE, which retargets a
		// walk in progress; IMPORTANT_ACTION and ROOMITEMACTION_END refuse everything and are left
		// only through Reset; ROOMITEMACTION_START allows only WAIT or END; ROOMITEMACTION_WAIT
		// allows only END. In these last two, any other request starts the dismount and is
		// refused. ACTION accepts anything.
		case MYROOM_ACTION.WAIT:
			if( a_NewMode == m_Mode ){
				return false;		
			}
			break;
		case MYROOM_ACTION.MOVE:	
			if( a_NewMode == m_Mode ){
				return true;		
			}
			break;
		case MYROOM_ACTION.ACTION:	
			break;
		case MYROOM_ACTION.IMPORTANT_ACTION://重要行動中
			return false;
		case MYROOM_ACTION.ROOMITEMACTION_START:
			if( (a_NewMode != MYROOM_ACTION.ROOMITEMACTION_WAIT) && (a_NewMode != MYROOM_ACTION.ROOMITEMACTION_END) ){
				// This succeeds because EndMode from START accepts END.
				RoomItemActionEnd_Start();
				return false;
			}
			break;
		case MYROOM_ACTION.ROOMITEMACTION_WAIT:
			if( a_NewMode != MYROOM_ACTION.ROOMITEMACTION_END ){
				RoomItemActionEnd_Start();
				return false;
			}
			break;
		case MYROOM_ACTION.ROOMITEMACTION_END:
			return false;
		default:
			break;
		}

		//設定
		m_Mode		= a_NewMode;
		m_Count		= 0;
		return true;
	}

	//状態設定
	private void Wait_Start()
	{
		if( EndMode( MYROOM_ACTION.WAIT ) == false ){
			return;
		}

		//アニメ設定
		m_Anime.PlayImmediate("StandAnime");
	}

	/// <summary>
	/// Reset skips EndMode, which makes it the only way out of the locked modes.
	/// </summary>
	private void Reset()
	{
		m_Mode		= MYROOM_ACTION.WAIT;
		m_Count		= 0;

		//アニメ設定
		m_Anime.PlayImmediate("StandAnime");
	}

	public void Move_Start( Vector3 a_pos, System.Action a_MoveEndAction )
	{
		if( m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE ){
			return;
		}
		// When the character is not already walking, a new walk needs the scene's input lock to be
		// free.
		if( (m_Mode != MYROOM_ACTION.MOVE) && !m_Scene.m_BottonFlg ) return;//正しい選択で戻ったかどうか確認

		if( EndMode( MYROOM_ACTION.MOVE ) == false ){
			return;
		}

		// 動けるかどうか
		m_Scene.m_BottonFlg = false;

		
		
		//移動
		Move( a_pos, delegate() {
			// A custom end callback replaces the default one, so the lock stays cleared unless
			// that callback sets it again.
			if( a_MoveEndAction != null )
			{
				a_MoveEndAction();
			}
			else
			{
				Wait_Start();
				m_Scene.m_BottonFlg = true;
			}
		} );

		//アニメ設定
		if( m_SpeedVec.x > 0 )
		{
			// The magnitude comes from scale y, so negating x mirrors the sprite; when speed x is
			// zero, the facing is left unchanged.
			transform.localScale = Vector3.one * transform.localScale.y;
		}
		if( m_SpeedVec.x < 0 )
		{
			transform.localScale = new Vector3( -1.0f, 1.0f, 1.0f ) * transform.localScale.y;
		}
		m_Anime.PlayImmediate("WalkAnime");
	}

	/// <summary>
	/// Sets the walk target from a tap point raised by half the widget height and clamped to the
	/// floor, but does not start the walk itself.
	/// </summary>
	private void Move( Vector3 a_pos, System.Action a_MoveEndAction )
	{
		//移動終了t時
		m_MoveEndAction = a_MoveEndAction;

		float XWidth	= this.gameObject.GetComponent<UIWidget>().width*0.5f;
		float YHeight	= this.gameObject.GetComponent<UIWidget>().height*0.5f;
		float Hosei		=	30.0f;
		m_TargetPos 	= a_pos + new Vector3( 0.0f, YHeight, 0.0f );

		// Example with a widget of 100 by 200: x is held within -670 to 670, and y within -970
		// (-1100+100+30) to -330 (-400+100-30).
		float MAX, MIN;
		//右端
		MAX = 750.0f		- (XWidth + Hosei );
		if( m_TargetPos.x > MAX )
		{
			m_TargetPos.x = MAX;
		}
		
		//左端
		MIN = -750.0f		+ (XWidth + Hosei );
		if( m_TargetPos.x < MIN )
		{
			m_TargetPos.x = MIN;
		}
		
		
		MAX = -400.0f		+ YHeight		- Hosei;
		if( m_TargetPos.y > MAX )
		{
			m_TargetPos.y = MAX;
		}
		
		MIN = -1100.0f		+ YHeight		+ Hosei;
		if( m_TargetPos.y < MIN )
		{
			m_TargetPos.y = MIN;
		}
		


		m_TargetPos.z = 0.0f;

		m_SpeedVec = MathFunction.Vector3_Normalization( m_TargetPos - transform.localPosition );

		//誤差を出すと止まる
		if( MathFunction.Difference_2( transform.localPosition, m_TargetPos ) < SPEED )
		{
			// RoomScroll runs before the speed is zeroed, so it still sees the direction of
			// travel.
			transform.localPosition = m_TargetPos;

			RoomScroll();
			
			m_SpeedVec = Vector3.zero;
		}
	}

	/// <summary>
	/// The direction is not recomputed, so each frame shortens the distance by SPEED until it falls
	/// under SPEED, and then the character snaps to the target.
	/// </summary>
	private void MoveForTargetPos()
	{
		if( m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE ){
			return;
		}
		if( (m_Mode != MYROOM_ACTION.MOVE) && 
			(m_Mode != MYROOM_ACTION.ROOMITEMACTION_START) && 
			(m_Mode != MYROOM_ACTION.ROOMITEMACTION_END) ){
			return;
		}

		//誤差を出すと止まる
		if( MathFunction.Difference_2( transform.localPosition, m_TargetPos ) < SPEED )
		{
			transform.localPosition = m_TargetPos;
			m_SpeedVec = Vector3.zero;

			// While mouse button 0 is pressed or held, the character waits at the target without
			// firing the end callback.
			if( (!Input.GetMouseButtonDown(0) ) && ( !Input.GetMouseButton( 0 ) ) )
			{
				if( m_MoveEndAction != null )
				{
					m_MoveEndAction();
				}
			}
		}
		else
		{
			transform.localPosition += m_SpeedVec * SPEED;

			RoomScroll();
		}
	}

	private void RoomScroll()
	{
		// Gives the character's x in the room's parent space; the room scrolls opposite to the
		// motion only while the character is past centre on the side it is heading toward.
		float posX = transform.localPosition.x + m_Room.transform.localPosition.x;

		if( ( (posX > 0.0f) && (m_SpeedVec.x > 0.0f) ) ||
			( (posX < 0.0f) && (m_SpeedVec.x < 0.0f) ) ){
			m_Room.transform.localPosition -= new Vector3( m_SpeedVec.x * SPEED, 0.0f, 0.0f );

			// Example: if the room is at -427 and the character moves right at speed x 1, the room
			// goes to -435 and is clamped back to -430.
			int MoveMaxX = 430;
			if( m_Room.transform.localPosition.x > MoveMaxX ){
				m_Room.transform.localPosition = new Vector3( MoveMaxX, m_Room.transform.localPosition.y, 0.0f );
			}
			if( m_Room.transform.localPosition.x < -MoveMaxX ){
				m_Room.transform.localPosition = new Vector3( -MoveMaxX, m_Room.transform.localPosition.y, 0.0f );
			}
		}
	}

	/// <summary>
	/// In the player's own room this does nothing; elsewhere it turns the character toward the
	/// caretaker, and leaves the facing as it is when both have the same x.
	/// </summary>
	protected void CaretakerDirection()
	{
		if( m_Scene.m_IsMyRoom ){
			return;
		}

		if( m_Scene.m_Caretaker.gameObject.transform.localPosition.x > this.gameObject.transform.localPosition.x )
		{
			this.transform.localScale = new Vector3( this.transform.localScale.y,this.transform.localScale.y,this.transform.localScale.y );
		}

		if( m_Scene.m_Caretaker.gameObject.transform.localPosition.x < this.gameObject.transform.localPosition.x )
		{
			this.transform.localScale = new Vector3( -this.transform.localScale.y, this.transform.localScale.y,this.transform.localScale.y );
		}
	}

	private void Action_Start( string a_Anim, System.Action a_Action )
	{
		if( EndMode( MYROOM_ACTION.ACTION ) == false ){
			return;
		}
		
		//アニメ設定
		m_Anime.StopAnime();
		// ResetAnime plays first, then the character turns toward the caretaker, then a_Anim plays
		// with a_Action as its end callback. If EndMode refuses, a_Action never runs.
		m_Anime.PlayAnime( "ResetAnime", 0.0f, delegate() {
			CaretakerDirection();
			
			m_Anime.PlayAnime( a_Anim, 0.0f, a_Action );
		} );
	}
	

	protected void RandomAnimSet()
	{
		// Results 0 and 1 start the caretaker's animation together with the character's; the other
		// cases make the caretaker react only after the character's animation ends. Any value
		// outside 0 to 8 falls to the last branch.
		int rnd = MathFunction.Random( 9 );
		
		if( rnd == 0 ) {
			
			Action_Start( "DanceAnime", Wait_Start );
			m_Scene.m_Caretaker.AnimSet( "DanceAnime", m_Scene.m_Caretaker.Wait );
		}
		else if( rnd == 1 ) {
			
			Action_Start( "WaiwaiAnime", Wait_Start );
			m_Scene.m_Caretaker.AnimSet( "WaiwaiAnime", m_Scene.m_Caretaker.Wait );
		}
		else if( rnd == 2 ) {
			
			Action_Start
			( 
				"HappyAnime", 
				delegate() {
					m_Scene.m_Caretaker.AnimSet( "HappyAnime", m_Scene.m_Caretaker.Wait );
					Wait_Start();
				} 
			);

		}
		else if( rnd == 3 ) {
			
			Action_Start
			(
				"JumpAnime", 
				delegate() {
					m_Scene.m_Caretaker.AnimSet( "JumpAnime", m_Scene.m_Caretaker.Wait );
					Wait_Start();
				} 
			);
		}
		else if( rnd == 4 )	{
			
			Action_Start
				(
					"SneezeAnime", 
					delegate() {
						m_Anime.PlayAnime( "EheheAnime", 0.0f, Wait_Start );
						m_Scene.m_Caretaker.AnimSet( "ShockAnime", m_Scene.m_Caretaker.Wait );
					} 
				);
		}
		else if( rnd == 5 )	{
			
			Action_Start
				(
					"SleepAnime", 
					delegate() {
						m_Anime.PlayAnime( "SleepAnime", 0.0f, Getup );
					} 
				);
		}
		else if( rnd == 6 )	{
			
			Action_Start
				(
					"BothHandSwingAnime", 
					delegate() {
						m_Scene.m_Caretaker.AnimSet( "BothHandSwingAnime", m_Scene.m_Caretaker.Wait );
						Wait_Start();
					} 
				);
		}
		else if( rnd == 7 )	{
			
			Action_Start
				(
					"HelloAnime", 
					delegate() {
						m_Scene.m_Caretaker.AnimSet( "HelloAnime", m_Scene.m_Caretaker.Wait );
						Wait_Start();
					}
				);
		}
		else if( rnd == 8 )	{
			
			Action_Start
				(
					"ShockAnime", 
					delegate() {
						m_Scene.m_Caretaker.AnimSet( "EheheAnime", m_Scene.m_Caretaker.Wait );
						Wait_Start();
					} 
				);
		}
		else	{
			
			Action_Start( "WaiwaiAnime", Wait_Start );
		}
	}

	private void Getup()
	{
		// The nested Action_Start runs while the mode is ACTION, which EndMode accepts.
		Action_Start
			(
				"ShockAnime", 
				delegate() {
					Action_Start( "EheheAnime", Wait_Start );
				} 
			);
	}

	private void ImportantAction_Start( string a_Anim, System.Action a_Action )
	{
		// When refused, the callback still runs at once. When accepted, the mode stays locked
		// until the animation ends and Reset runs.
		if( EndMode( MYROOM_ACTION.IMPORTANT_ACTION ) == false ){
			if( a_Action != null ){
				a_Action();
			}
			return;
		}
		
		//アニメ設定
		m_Anime.StopAnime();
		m_Anime.PlayAnime( "ResetAnime", 0.0f, delegate() {
			CaretakerDirection();
			m_Anime.PlayAnime( a_Anim, 0.0f, delegate() {
				if( a_Action != null ){
					a_Action();
				}
				
				Reset();
			} );
		} );
	}

	public void AnimSet_NiceGet()
	{
		ImportantAction_Start( "PresentAnime", null );
	}

	//家具での行動
	public void RoomItemActionStart_Start( string a_Anim, string a_loopAnim, MyRoomRoomItemActionRide a_RoomItemActionSet, MyRoomAllOnFurnitureBase  a_RoomItemActionFurniture )
	{
		//動けないか？
		if( a_RoomItemActionSet.m_Flg == false ){
			// A ride whose flag is false cannot be used, so the character just returns to waiting.
			Wait_Start(); return;
		}

		if( EndMode( MYROOM_ACTION.ROOMITEMACTION_START ) == false ){ return; }

		//必要情報, flg操作
		m_RoomItemActionRide = a_RoomItemActionSet;
		// The flag stays false until the dismount's jump finishes, so a second ride attempt in the
		// meantime falls back to waiting.
		m_RoomItemActionRide.Set_Flg( false );

		//アニメ設定
		m_Anime.StopAnime();

		//親回転
		this.gameObject.transform.parent = m_RoomItemActionRide.gameObject.transform;

		//scaleの方向を合わせるように
		this.gameObject.transform.localScale = new Vector3( this.gameObject.transform.localScale.y,this.gameObject.transform.localScale.y ,0.0f );


		//ちょうどいい位置を取得、調整
		m_Room.m_FloorDepthCtrl.DestroyList( m_DepthCtrl );
		// The character leaves the floor's depth list and takes its draw depth from the ride;
		// UpdateList adds it back on dismount.
		m_DepthCtrl.SetDepthDelta( m_RoomItemActionRide.Get_Depth() );


		// Because the parent is now the ride, this target is the ride's origin raised by half the
		// height. The START mode walks it there frame by frame.
		RoomItemActionStart_Move( new Vector3( 0.0f, 0.0f, 0.0f ), null );

		// When the mount animation ends, the loop pose starts and the input lock is released.
		m_Anime.PlayAnime( a_Anim, 0.0f, delegate() {
			RoomItemActionWait_Start( a_loopAnim );

			m_Scene.m_BottonFlg = true;
		} );
	}

	
	/// <summary>
	/// Works like Move but with no clamping and no room scroll.
	/// </summary>
	private void RoomItemActionStart_Move( Vector3 a_pos, System.Action a_MoveEndAction )
	{
		//移動終了
		m_MoveEndAction = a_MoveEndAction;

		float YHeight	= this.gameObject.GetComponent<UIWidget>().height*0.5f;
		m_TargetPos 	= a_pos + new Vector3( 0.0f, YHeight, 0.0f );

		m_TargetPos.z = 0.0f;

		m_SpeedVec = MathFunction.Vector3_Normalization( m_TargetPos - transform.localPosition );

		//誤差を出すと止まる
		if( MathFunction.Difference_2( transform.localPosition, m_TargetPos ) < SPEED )
		{
			transform.localPosition = m_TargetPos;
			
			m_SpeedVec = Vector3.zero;
		}
	}
	
	private void RoomItemActionStart_MoveForTargetPos()
	{
		if( m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE ){
			return;
		}
		if( (m_Mode != MYROOM_ACTION.MOVE) && 
		    (m_Mode != MYROOM_ACTION.ROOMITEMACTION_START) && 
		    (m_Mode != MYROOM_ACTION.ROOMITEMACTION_END) ){
			return;
		}
		
		//誤差を出すと止まる
		if( MathFunction.Difference_2( transform.localPosition, m_TargetPos ) < SPEED )
		{
			transform.localPosition = m_TargetPos;
			m_SpeedVec = Vector3.zero;
			
			if( (!Input.GetMouseButtonDown(0) ) && ( !Input.GetMouseButton( 0 ) ) )
			{
				if( m_MoveEndAction != null )
				{
					m_MoveEndAction();
				}
			}
		}
		else
		{
			transform.localPosition += m_SpeedVec * SPEED;
		}
	}

	public void RoomItemActionWait_Start( string a_Anim )
	{
		if( EndMode( MYROOM_ACTION.ROOMITEMACTION_WAIT ) == false ){ return; }

		//アニメ設定
		m_Anime.StopAnime();
		m_Anime.PlayImmediate( a_Anim );
	}

	public void RoomItemActionEnd_Start()
	{
		// Depends on m_RoomItemActionRide from the last RoomItemActionStart_Start.
		if( EndMode( MYROOM_ACTION.ROOMITEMACTION_END ) == false ){ return; }

		//アニメ設定
		m_Anime.StopAnime();
		// The character is moved back under the floor, walks to the ride's exit point in floor
		// space and jumps.
		this.gameObject.transform.parent = m_Room.m_FloorDepthCtrl.gameObject.transform;

		RoomItemActionStart_Move( m_RoomItemActionRide.Get_GoPos() + new Vector3( 0.0f, 0.0f, 0.0f ), null );
		
		m_Anime.PlayAnime( "JumpAnime", 0, delegate() {
			//番兵変更
			m_Room.m_FloorDepthCtrl.UpdateList( m_DepthCtrl );

			//リセット変更
			Reset();

			//家具発動可能に
			m_RoomItemActionRide.Set_Flg( true );
		} );
	}

	public void On_Touch()
	{
		if( m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE ){
			return;
		}

		// The lock is taken and released within this call, so it only guards against reentry while
		// RandomAnimSet runs.
		if(!m_Scene.m_BottonFlg) return;//正しい選択で戻ったかどうか確認

		m_Scene.m_BottonFlg = false;
		
		RandomAnimSet();
		
		m_Scene.m_BottonFlg = true;
	}
}
