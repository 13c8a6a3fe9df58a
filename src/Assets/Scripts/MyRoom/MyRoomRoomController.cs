/*
 * Builds and tracks the furniture objects of a room from saved data, and switches the room between
 * a full-size browse layout and a shrunken makeover layout. In makeover mode the room can be
 * zoomed with a slider and panned with four arrow buttons, inside bounds that widen as the zoom
 * grows. Placed objects are kept in two lists: one for wall, floor and mat pieces, and one for
 * every other panel type. The load, create, destroy, reset and save paths each keep those lists
 * and each item's Placed_Id in step. Init must run first, since loading reads the data controller
 * and scene it stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solnelix.Models;

public class MyRoomRoomController : MonoBehaviour
{
	//程打にMOVEOVERパネルからいくつ位置を動かすか
	private const float MAKEOVERMODE_POSY = 480f;

	//程打のMAKEOVERの時のサイズ
	private const float MAKEOVERMODE_SCALE = 0.42f;
	
	
	/// <summary>
	/// Parents for placed objects, indexed by the integer value of each item's panel type. It needs
	/// an entry for every panel type Create receives outside the new free-put case.
	/// </summary>
	public GameObject[] m_FurnitureParent;
	/// <summary>
	/// Parent for a newly created free-put item from the item box. Loaded items and other panel
	/// types go under m_FurnitureParent instead.
	/// </summary>
	public GameObject m_MoveoverPanel;

	public GameObject[] m_ShadowPanel;
	[SerializeField]private Camera m_Camera;
	public MyRoomFloorController m_FloorCtrl;
	public MyRoomWallDepthController m_WallDepthCtrl;
	public MyRoomFloorDepthController m_FloorDepthCtrl;
	public MyRoomWallDepthController m_MatDepthCtrl;
	
	public MyRoomMakeoverFurnitureUIPopup m_MakeoverFurnitureUI;
	public MyRoomIsPuterController m_IsPuter;
	public MyRoomFixingFurnitureCreater m_FixingFurnitureCreater;
	private MyRoomItemBoxController m_ItemBox ;
	public MyRoomFurnitureDataPopup m_FurnitureDataPopup;
	

	/// <summary>
	/// Placed objects of every panel type other than wall furniture, floor furniture and mat, and a
	/// window adds two entries. Neither IsCreate nor Set_Residue counts this list.
	/// </summary>
	[SerializeField]private List<MyRoomAllOnFurnitureBase> m_OnNoFreePutFurnitureList;
	/// <summary>
	/// Placed wall furniture, floor furniture and mats. Its count is the one capped at 100 by
	/// IsCreate and reported through Set_Residue.
	/// </summary>
	[SerializeField]private List<MyRoomAllOnFurnitureBase> m_OnFurnitureList;

	[SerializeField]public UISlider m_ScaleSlider;
	/// <summary>
	/// The clamping code uses these by index: 0 and 1 are switched off at the lower and upper x
	/// limit, 2 and 3 at the lower and upper y limit, so at least four are required.
	/// </summary>
	[SerializeField]private MyRoomScaleArrow[] m_MoveButton;
	
	public Shader m_NomalShader;
	public Shader m_SelectShader;

	[HideInInspector]public  MyRoomSceneController m_Scene;
	private MyRoomDataController m_DataCtrl;
	
	//ゲームオブジェクトが移動した時の位置
	private Vector3 m_MovePos = Vector3.zero;
	/// <summary>
	/// m_MovePos keeps the last requested offset that lay inside the bounds on each axis, and
	/// m_MovePos_Now the offset SetMove last stored. Both are unscaled and are multiplied by the
	/// current scale to give a position.
	/// </summary>
	private Vector3 m_MovePos_Now = Vector3.zero;
	
	//制作表示のときにBG_Midがいくつ移動するか
	private float m_OldPosX = -220f ;
	
	/// <summary>
	/// The scene, data controller and item box are stored before loading, because
	/// CreateOnFuniture_ByLoad reads m_DataCtrl and m_Scene. Each arrow button receives its array
	/// index, matching the indices the clamping code uses.
	/// </summary>
	public void Init(MyRoomSceneController a_Scene, MyRoomDataController a_DataCtrl, MyRoomItemBoxController a_ItemBox)
	{
		m_Scene = a_Scene;
		m_ItemBox = a_ItemBox;
		m_DataCtrl = a_DataCtrl;
		m_MakeoverFurnitureUI.Init(this);
		
		m_IsPuter.Init();
		m_FurnitureDataPopup.Init(this);
		CreateOnFuniture_ByLoad();
		m_FixingFurnitureCreater.Init(this);
		for (int i = 0; i < m_MoveButton.Length; ++i) {
			m_MoveButton[i].Init(this,i);
		}
	}
	
	///<summary>
	///閲覧モードのセットアップ
	///</summary>
	public void BrowseSetup()
	{
		//スライダーを戻す
		m_ScaleSlider.value = 1;
		
		m_MovePos = Vector3.zero;
		m_MovePos_Now = Vector3.zero;
		
		for (int i = 0; i < m_MoveButton.Length; ++i) {
			m_MoveButton[i].gameObject.SetActive(false);
		}
		
		// Restores the x recorded by NotBrowseSetup when makeover began (initially -220), at full
		// scale.
		transform.localPosition = new Vector3(m_OldPosX,568f,0f);
		transform.localScale = new Vector3 (1, 1, 1);

		// Passing false also calls m_FloorCtrl.Setup(true) and SetCollActive(false) on every
		// placed object.
		SetFurnitureCollActive(false);
		m_IsPuter.Set(OnFurnitureState.DESTROY,-1);
	}

	public void MakeoverSetup()
	{
		m_FloorCtrl.Setup(false);
		
		// The current x must be recorded before the room is moved to the makeover position below,
		// or BrowseSetup would restore the makeover x of 0.
		NotBrowseSetup();
		
		//スライダーを戻す
		m_ScaleSlider.value = 0;
		
		m_MovePos = Vector3.zero;
		m_MovePos_Now = Vector3.zero;

		transform.localPosition = new Vector3(0,MAKEOVERMODE_POSY,0f);
		transform.localScale = new Vector3 (MAKEOVERMODE_SCALE, MAKEOVERMODE_SCALE, MAKEOVERMODE_SCALE);

		m_IsPuter.Set(OnFurnitureState.DESTROY,-1);
		m_ItemBox.SetItemStateAll();
		SetFurnitureCollActive(true);
	}

	/// <summary>
	/// The floor controller always gets the opposite flag to the furniture colliders. A null list
	/// is skipped.
	/// </summary>
	public void SetFurnitureCollActive(bool a_flg)
	{
		m_FloorCtrl.Setup(!a_flg);

		if (m_OnNoFreePutFurnitureList != null) {
			for (int i = 0; i < m_OnNoFreePutFurnitureList.Count; ++i) {
				m_OnNoFreePutFurnitureList[i].SetCollActive(a_flg);
			}
		}

		if (m_OnFurnitureList != null) {
			for (int i = 0; i < m_OnFurnitureList.Count; ++i) {
				m_OnFurnitureList[i].SetCollActive(a_flg);
			}
		}
	}
	
	public void NotBrowseSetup()
	{
		//移動後の位置の記録
		m_OldPosX = transform.localPosition.x;
	}
	
	/// <summary>
	/// Scale and slider map linearly: scale = 0.42 + 0.58 × value, so value 0 gives 0.42 and value
	/// 1 gives 1.0. The other branches recover value = (scale − 0.42) / 0.58. Outside MAKEOVERUI
	/// mode, or while m_BottonFlg is false, the slider is only synced from the current scale.
	/// </summary>
	public void SetScale()
	{
		if (m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.MAKEOVERUI) {
			m_ScaleSlider.value =(transform.localScale.x-MAKEOVERMODE_SCALE)/0.58f;
		} else {
			if (m_Scene.m_BottonFlg) {
				// Cleared for the duration of the update, so any nested call takes the sync-only
				// branch instead of replaying the sound and rescaling.
				m_Scene.m_BottonFlg = false;
				//ここにサウンド
				if (SoundManager.Instance != null)SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
				
				// For example, a slider value of 0.5 gives 0.42 + 0.29 = 0.71.
				float NoScale = Get_Scale() + MAKEOVERMODE_SCALE;

				transform.localScale = Vector3.one * NoScale;
				for (int i = 0; i < m_MoveButton.Length; ++i) {
					m_MoveButton[i].gameObject.SetActive(m_ScaleSlider.value != 0);
				}
				// Re-applies the stored offset, so the position is recomputed and clamped against
				// the bounds for the new scale.
				SetMove(m_MovePos);
				m_Scene.m_BottonFlg = true;
			} else {
				m_ScaleSlider.value =(transform.localScale.x-MAKEOVERMODE_SCALE)/0.58f;
			}
		}
	}
	
	/// <summary>
	/// The extra scale above the makeover minimum, from 0 to 0.58 for slider values 0 to 1.
	/// </summary>
	public float Get_Scale()
	{
		return 0.58f * m_ScaleSlider.value;
	}
	
	//移動量と少数の位置からいくつ移動したかがわかるよ
	public void SetMoveMaxMin(Vector3 a_MovePos)
	{
		// Arrows show only when zoomed in. At value 0 the x range is 0..0 and the y range is
		// 480..480, so the room is pinned at (0, 480).
		for (int i = 0; i < m_MoveButton.Length; ++i) {
			m_MoveButton[i].gameObject.SetActive(m_ScaleSlider.value != 0);
		}
		
		// Bounds are in the parent's local space and widen with the slider. At value 0.5, x is
		// limited to −215..215 and y to 480..800.
		float minx = -430 * m_ScaleSlider.value;		//最小値x
		float maxx = 430 * m_ScaleSlider.value;		//最大値x
		float miny = MAKEOVERMODE_POSY + 0 ;				//最小値y
		float maxy = 640f*m_ScaleSlider.value+MAKEOVERMODE_POSY;				//最大値y
		
		bool Judge = true;
		
		float nowX = 0;
		float nowY = 0;

		// pos is the proposed unscaled offset, and multiplying it by the scale gives the local
		// position to test.
		Vector3 pos = m_MovePos_Now + a_MovePos;
		
		//左に行き過ぎたとき
		nowX = pos.x * transform.localScale.x;
		if (nowX <= minx) {
			Judge = false;
			// Clamping stores limit / scale in pos but leaves m_MovePos.x unchanged.
			pos.x = minx / transform.localScale.x;
			m_MoveButton[0].GetComponent<BoxCollider>().enabled = false;
			m_MoveButton[1].GetComponent<BoxCollider>().enabled = true;
			
		//右に行き過ぎたとき
		} else if (nowX >= maxx) {
			Judge = false;
			// With scale 0.71 and maxx 215, the offset becomes 215 / 0.71 ≈ 302.8.
			pos.x = maxx / transform.localScale.x;
			m_MoveButton[0].GetComponent<BoxCollider>().enabled = true;
			m_MoveButton[1].GetComponent<BoxCollider>().enabled = false;
		} else {
			m_MovePos.x = pos.x;
			m_MoveButton[0].GetComponent<BoxCollider>().enabled = true;
			m_MoveButton[1].GetComponent<BoxCollider>().enabled = true;
		}

		// The y test adds 600 × Get_Scale() + 480, lifting the room as it grows. At value 0.5 with
		// a zero offset, nowY is 0 + 174 + 480 = 654, inside 480..800.
		nowY = pos.y * transform.localScale.y + 600f*Get_Scale() +MAKEOVERMODE_POSY;
		
		//下に行き過ぎたとき
		if (nowY <= miny) {
			Judge = false;
			pos.y = (miny-(600f*Get_Scale()+MAKEOVERMODE_POSY)) /transform.localScale.y;
			m_MoveButton[2].GetComponent<BoxCollider>().enabled = false;
			m_MoveButton[3].GetComponent<BoxCollider>().enabled = true;
			
			//上に行き過ぎたとき
		} else if (nowY >= maxy) {
			Judge = false;
			pos.y = (maxy-(600f*Get_Scale()+MAKEOVERMODE_POSY)) /transform.localScale.y;
			m_MoveButton[2].GetComponent<BoxCollider>().enabled = true;
			m_MoveButton[3].GetComponent<BoxCollider>().enabled = false;
		} else {
			m_MovePos.y = pos.y;
			m_MoveButton[2].GetComponent<BoxCollider>().enabled = true;
			m_MoveButton[3].GetComponent<BoxCollider>().enabled = true;
		}
		
		// When both axes are inside, pos and m_MovePos hold the same x and y. Otherwise the
		// clamped pos is applied.
		if (Judge) {
			SetMove(m_MovePos);
		} else {
			SetMove(pos);
		}
	}
	
	/// <summary>
	/// Turns an unscaled offset into the room position: each axis becomes offset × scale, plus the
	/// lift on y. Both are clamped to the same bounds as SetMoveMaxMin and the arrow colliders are
	/// set again, so an out-of-range offset still ends inside the limits.
	/// </summary>
	private void SetMove(Vector3 a_pos)
	{
		float minx = -430 * m_ScaleSlider.value;		//最小値x
		float maxx = 430 * m_ScaleSlider.value;		//最大値x
		float miny = MAKEOVERMODE_POSY + 0;				//最小値y
		float maxy = 640f*m_ScaleSlider.value+MAKEOVERMODE_POSY;				//最大値y

		float nowX = 0;
		//左に行き過ぎたとき
		nowX = a_pos.x * transform.localScale.x;
		if (nowX <= minx) {
			m_MovePos_Now = new Vector3(minx / transform.localScale.x,a_pos.y,0f);
			// Only x is written here; y is replaced in the block below.
			transform.localPosition = new Vector3(minx,transform.localPosition.y,0f);
			m_MoveButton[0].GetComponent<BoxCollider>().enabled = false;
			m_MoveButton[1].GetComponent<BoxCollider>().enabled = true;
			
			//右に行き過ぎたとき
		} else if (nowX >= maxx) {
			m_MovePos_Now = new Vector3(maxx / transform.localScale.x,a_pos.y,0f);
			transform.localPosition = new Vector3(maxx,transform.localPosition.y,0f);
			m_MoveButton[0].GetComponent<BoxCollider>().enabled = true;
			m_MoveButton[1].GetComponent<BoxCollider>().enabled = false;
		} else {
			m_MoveButton[0].GetComponent<BoxCollider>().enabled = true;
			m_MoveButton[1].GetComponent<BoxCollider>().enabled = true;
			 m_MovePos_Now = new Vector3(a_pos.x,a_pos.y,0f);
			transform.localPosition = new Vector3(nowX,transform.localPosition.y,0f);
		}
		
		float nowY =0;
		nowY = a_pos.y * transform.localScale.y + 600f*Get_Scale() +MAKEOVERMODE_POSY;
		
		//下に行き過ぎたとき
		if (nowY <= miny) {
			// The lift term is subtracted before dividing, so the stored offset maps back onto
			// miny.
			m_MovePos_Now = new Vector3(a_pos.x,(miny-(600f*Get_Scale()+MAKEOVERMODE_POSY)) /transform.localScale.y,0f);
			transform.localPosition = new Vector3(transform.localPosition.x,miny,0f);
			m_MoveButton[2].GetComponent<BoxCollider>().enabled = false;
			m_MoveButton[3].GetComponent<BoxCollider>().enabled = true;
			
			//上に行き過ぎたとき
		} else if (nowY >= maxy) {
			m_MovePos_Now = new Vector3(a_pos.x,(maxy-(600f*Get_Scale()+MAKEOVERMODE_POSY)) /transform.localScale.y,0f);
			transform.localPosition = new Vector3(transform.localPosition.x,maxy,0f);
			m_MoveButton[2].GetComponent<BoxCollider>().enabled = true;
			m_MoveButton[3].GetComponent<BoxCollider>().enabled = false;
		} else {
			m_MoveButton[2].GetComponent<BoxCollider>().enabled = true;
			m_MoveButton[3].GetComponent<BoxCollider>().enabled = true;
			 m_MovePos_Now = new Vector3(a_pos.x,a_pos.y,0f);
			transform.localPosition = new Vector3(transform.localPosition.x,nowY,0f);
		}
	}
	
	/// <summary>
	/// Only the wall, floor and mat list is capped; other panel types are not counted.
	/// </summary>
	public bool IsCreate()
	{
		return m_OnFurnitureList.Count < 100;
	}
	
	
	//マイルームを最初から作り直すときに呼ばれる
	public IEnumerator ResetOnFuniture(System.Action a_Action)
	{
		// The short wait defers the teardown to a later frame.
		yield return new WaitForSeconds(0.01f);
		
		//配置しているオブジェクトのBGMとSEを止める
		for (int i = 0; i < m_OnFurnitureList.Count; ++i) {
			//配置されているオブジェクト達のみ
			m_OnFurnitureList[i].Delete();
			NGUITools.Destroy(m_OnFurnitureList[i].gameObject);
		}
		// Each list is emptied after its loop, since removing inside the loop would shift the
		// indices being walked.
		m_OnFurnitureList.Clear();
		
		for (int i = 0; i < m_OnNoFreePutFurnitureList.Count; ++i) {
			//配置されているオブジェクト達のみ
			m_OnNoFreePutFurnitureList[i].Delete();
			NGUITools.Destroy(m_OnNoFreePutFurnitureList[i].gameObject);
		}
		m_OnNoFreePutFurnitureList.Clear();
		
		// Rebuilds both lists from the data controller, so every item whose Placed_Id is still
		// nonzero reappears. a_Action must not be null, and m_IsMoveover is cleared only after it
		// returns.
		CreateOnFuniture_ByLoad();
		a_Action();
		m_Scene.m_IsMoveover = false;
	}
	
	
	/// <summary>
	/// Each placed object saves its own state first, and the renumbering below then writes
	/// Placed_Id and Depth on the same data objects. Only the wall, floor and mat list is
	/// renumbered.
	/// </summary>
	public void Save()
	{
		Debug.Log("セーブ開始");
		//ゲームオブジェクトを保存する
		for (int i = 0; i < m_OnFurnitureList.Count; ++i) {
			//配置されているオブジェクト達のみ
			m_OnFurnitureList[i].Save();
		}
		for (int i = 0; i < m_OnNoFreePutFurnitureList.Count; ++i) {
			//配置されているオブジェクト達のみ
			m_OnNoFreePutFurnitureList[i].Save();
		}
		
		Debug.Log("セーブ全体");
		//マイルーム全体
		
		List<MyRoomAllOnFurnitureBase> FindList = m_OnFurnitureList.FindAll(f => true);
		// FindAll(f => true) gives a copy, so sorting leaves m_OnFurnitureList in creation order.
		// Ids are compacted to 1..n in their existing order, so 2, 5, 9 become 1, 2, 3.
		FindList.Sort((a, b) => a.m_MyFurniture.Placed_Id - b.m_MyFurniture.Placed_Id);
		
		for (int i = 0; i < FindList.Count; ++i) {
			FindList[i].m_MyFurniture.Placed_Id = i + 1;
			Debug.Log("ID" + FindList[i].m_MyFurniture.Id+ "パネル" + (FurniturePanelType) FindList[i].m_MyFurniture.Data.Panel_Type + "家具" + FindList[i].m_MyFurniture.Furniture_Id + "使用:" + FindList[i].m_MyFurniture.Placed_Id);
		}
		
		FindList.Clear();
		
		
		//床
		
		m_FloorDepthCtrl.Save_InitDepth();
		
		Debug.Log("セーブ床用家具");
		// Save_InitDepth runs before floor pieces are renumbered. Floor pieces are ordered by
		// stored Depth, ascending, and numbered 1..n.
		FindList = m_OnFurnitureList.FindAll(f => f.m_MyFurniture.Panel_Type == FurniturePanelType.FLOOR_FURNITURE);
		FindList.Sort((a, b) => a.m_MyFurniture.Depth - b.m_MyFurniture.Depth);
		
		for (int i = 0; i < FindList.Count; ++i) {
			FindList[i].m_MyFurniture.Depth  = i + 1;
			Debug.Log("ID" + FindList[i].m_MyFurniture.Id+ "パネル" + (FurniturePanelType) FindList[i].m_MyFurniture.Data.Panel_Type+ "家具" + FindList[i].m_MyFurniture.Furniture_Id + "使用:" + FindList[i].m_MyFurniture.Placed_Id + "Depth:" + FindList[i].m_MyFurniture.Depth);
		}
		
		FindList.Clear();
		
		//壁
		
		Debug.Log("セーブ壁用家具");
		FindList = m_OnFurnitureList.FindAll(f => f.m_MyFurniture.Panel_Type == FurniturePanelType.WALL_FURNITURE);
		// Wall pieces are ordered by the live Depth() value, highest first, so values 30, 10, 20
		// are saved as 1, 3, 2.
		FindList.Sort((a, b) => b.Depth() - a.Depth());
		
		for (int i = 0; i < FindList.Count; ++i) {
			FindList[i].m_MyFurniture.Depth  = i + 1;
			Debug.Log("ID" + FindList[i].m_MyFurniture.Id+ "パネル" + (FurniturePanelType) FindList[i].m_MyFurniture.Data.Panel_Type+ "家具" + FindList[i].m_MyFurniture.Furniture_Id + "使用:" + FindList[i].m_MyFurniture.Placed_Id + "Depth:" + FindList[i].m_MyFurniture.Depth);
		}
		
		FindList.Clear();
		
		//マット
		Debug.Log("セーブマット");
		FindList = m_OnFurnitureList.FindAll(f => f.m_MyFurniture.Panel_Type == FurniturePanelType.MAT);
		// Mats use the same descending Depth() order as wall pieces.
		FindList.Sort((a, b) => b.Depth() - a.Depth());
		
		for (int i = 0; i < FindList.Count; ++i) {
			FindList[i].m_MyFurniture.Depth  = i + 1;
			Debug.Log("ID" + FindList[i].m_MyFurniture.Id+ "パネル" + (FurniturePanelType) FindList[i].m_MyFurniture.Data.Panel_Type+ "家具" + FindList[i].m_MyFurniture.Furniture_Id + "使用:" + FindList[i].m_MyFurniture.Placed_Id + "Depth:" + FindList[i].m_MyFurniture.Depth);
		}
		
		FindList.Clear();
		
		Debug.Log("セーブ完了");
	}
	
	/// <summary>
	/// Both lists are replaced before the null checks. With no data they end up empty rather than
	/// null, and the depth controllers and residue display are left untouched.
	/// </summary>
	private void CreateOnFuniture_ByLoad()
	{
		Debug.Log("家具生成開始");
		m_OnNoFreePutFurnitureList = new List<MyRoomAllOnFurnitureBase>();
		m_OnFurnitureList = new List<MyRoomAllOnFurnitureBase>();

		if (m_DataCtrl == null) return;
		if (m_DataCtrl.m_MyFurniture == null) return;

		//家具データがあったら配置済みの家具があるか調べながらゲームオブジェクトを生成
		for (int i = 0; i < m_DataCtrl.m_MyFurniture.Count; i++) {
			//配置されていないもの
			if (m_DataCtrl.m_MyFurniture[i].Placed_Id == 0) continue;
			
			Debug.Log("ID" + m_DataCtrl.m_MyFurniture[i].Id+ "パネル" + (FurniturePanelType) m_DataCtrl.m_MyFurniture[i].Data.Panel_Type + "家具" + m_DataCtrl.m_MyFurniture[i].Furniture_Id + "使用:" + m_DataCtrl.m_MyFurniture[i].Placed_Id);
			// Items with Placed_Id 0 are skipped as unplaced; the rest are created in the WAIT
			// state at their saved position.
			Create(m_DataCtrl.m_MyFurniture[i], OnFurnitureState.WAIT, new Vector3(m_DataCtrl.m_MyFurniture[i].Pos_X, m_DataCtrl.m_MyFurniture[i].Pos_Y,0));
		}

		// Depth controllers are sorted and initialised only after every object exists.
		m_WallDepthCtrl.Sort();
		m_MatDepthCtrl.Sort();
		m_FloorDepthCtrl.Init();
		m_Scene.Set_Residue(m_OnFurnitureList.Count);
	}

	/// <summary>
	/// Free-put items are refused once IsCreate fails. Single-slot items are still accepted,
	/// because they replace the one already placed.
	/// </summary>
	public void CreateOnFuniture_ByItemBox(MyFurnitureData a_data)
	{
		if (!IsCreate() && a_data.IsFreePut())  return;
		m_Scene.m_IsMoveover = true;
		
		if (!a_data.IsFreePut()) {
			//置くのは一つと決まっているもの
			MyFurnitureData MyData = m_DataCtrl.m_MyFurniture.Find(f => f.Panel_Type == a_data.Panel_Type && f.Placed_Id > 0);
			
			// Any placed item of the same panel type is destroyed first, so at most one per type
			// stays placed.
			if (MyData != null) {
				DestroyOnFuniture(MyData);
			}
			// A single-slot id comes from the panel type: a type whose integer value is 3 gets 100
			// + 3 + 10 = 113.
			a_data.Placed_Id = 100 + (int)a_data.Panel_Type + 10;
			
		} else {
			// Free-put items take the next count, for example 5 when four are placed. Save later
			// compacts these numbers.
			a_data.Placed_Id = m_OnFurnitureList.Count + 1;
		}
		
		Create(a_data, OnFurnitureState.CREATE, new Vector3(0f,0f,0f));
		
		//UIのそれぞれ制限数等の表示を変える
		m_Scene.Set_Residue(m_OnFurnitureList.Count);	
		m_ItemBox.SetItemState(a_data.Id);	//ｱｲﾃﾑBOXの状態変更		
	}
	
	
	///<summary>
	///子オブジェクトのレイヤーを再帰的に設定する
	///</summary>
	private void Set_Layer(GameObject a_obj, int a_Layer)
	{
		// Sets every descendant but not a_obj itself; recursion ends at childless objects.
		if (a_obj.transform.childCount == 0) return;
		
		for (int i = 0; i < a_obj.transform.childCount; i++) {
			a_obj.transform.GetChild(i).gameObject.layer = a_Layer;
			Set_Layer(a_obj.transform.GetChild(i).gameObject, a_Layer);
		}
	}

	/// <summary>
	/// 家具配置
	/// </summary>
	private void Create(MyFurnitureData a_data, OnFurnitureState a_State, Vector3 a_pos)
	{		
		// Windows are instantiated twice; every other type once.
		int Num = 1;
		if (a_data.Panel_Type == FurniturePanelType.WINDOW) Num = 2;
		FurniturePrefub pd = m_DataCtrl.m_PrefubFurniture.Find(p => p.m_MyID == a_data.Id);
		// Without a prefab entry or prefab, the item is marked unplaced and nothing is created.
		if (pd == null) {
			a_data.Placed_Id = 0;
			return;
		}
		GameObject Prefub = pd.m_Prefub;

		if (Prefub == null) 
		{
			a_data.Placed_Id = 0;
			return;
		}

		for (int i = 0; i < Num; i++) {
			//ゲームオブジェクトを生成する
			Set_Layer(Prefub, 0);
			GameObject Obj;
			// A brand-new free-put item goes under the makeover panel and keeps the prefab's local
			// position; a_pos is used only on the other path.
			if (a_State == OnFurnitureState.CREATE && a_data.IsFreePut()) {
				Obj = NGUITools.AddChild(m_MoveoverPanel, Prefub);
			} else {
				if (a_data.Panel_Type == FurniturePanelType.WINDOW) {
					Obj = NGUITools.AddChild(m_FurnitureParent[(int)a_data.Panel_Type], Prefub);
					// i = 0 gives x −350 and i = 1 gives x 0.
					Obj.transform.localPosition = new Vector3(-350f + (350f * i), 0f, 0f);
				} else {
					Obj = NGUITools.AddChild(m_FurnitureParent[(int)a_data.Panel_Type], Prefub);
					Obj.transform.localPosition = a_pos;
				}
			}
			
			// Wall, floor and mat components also get the scene's character and the creation
			// state, and join m_OnFurnitureList. Any other type joins m_OnNoFreePutFurnitureList.
			// The prefab must carry the matching component.
			switch (a_data.Panel_Type) {
			case FurniturePanelType.WALL_FURNITURE:
			    MyRoomOnWallFurniture wallFurniture = Obj.GetComponent<MyRoomOnWallFurniture>();
				wallFurniture.Init(a_data, this, m_Scene.m_Chara,a_State);
				m_OnFurnitureList.Add(wallFurniture);
				break;
			case FurniturePanelType.FLOOR_FURNITURE:
			    MyRoomOnFloorFurniture floorFurniture = Obj.GetComponent<MyRoomOnFloorFurniture>();
				floorFurniture.Init(a_data, this, m_Scene.m_Chara,a_State);
				m_OnFurnitureList.Add(floorFurniture);
				break;			
			case FurniturePanelType.MAT:
			    MyRoomOnMat mat = Obj.GetComponent<MyRoomOnMat>();
				mat.Init(a_data, this, m_Scene.m_Chara,a_State);
				m_OnFurnitureList.Add(mat);
				break;			

			default:
				MyRoomAllOnFurnitureBase allFurniture = Obj.GetComponent<MyRoomAllOnFurnitureBase>();	
				allFurniture.Init(a_data, this);
				m_OnNoFreePutFurnitureList.Add(allFurniture);
				break;
			}
		}
	}
	
	///<summary>
	///配置されているオブジェクトを置いてーるオブジェクトを削除
	///</summary>
	public void DestroyOnFuniture(MyFurnitureData a_MyFurniture)
	{	
		// The data is marked unplaced before the item box is refreshed, so the refresh runs
		// against Placed_Id 0.
		m_Scene.m_IsMoveover = true;
		a_MyFurniture.Placed_Id = 0;
		m_ItemBox.SetItemState(a_MyFurniture.Id);	//ｱｲﾃﾑBOXの状態変更
		
		if (!a_MyFurniture.IsFreePut()) {
			// Every instance with the same Id is removed, which covers both window copies. FindAll
			// returns a separate list, so removing from the stored list does not disturb the loop.
			List<MyRoomAllOnFurnitureBase> FindList = m_OnNoFreePutFurnitureList.FindAll(f => f.m_MyFurniture.Id == a_MyFurniture.Id);
			for (int i = 0; i < FindList.Count; ++i) {
				FindList[i].Delete();
				m_OnNoFreePutFurnitureList.Remove(FindList[i]);
				NGUITools.Destroy(FindList[i].gameObject);	//削除
			}
		} else {
			List<MyRoomAllOnFurnitureBase> FindList = m_OnFurnitureList.FindAll(f => f.m_MyFurniture.Id == a_MyFurniture.Id);
			for (int i = 0; i < FindList.Count; ++i) {
				FindList[i].Delete();
				m_OnFurnitureList.Remove(FindList[i]);
				NGUITools.Destroy(FindList[i].gameObject);	//削除
			}
			// Set_Residue shows only the free-put count, so it is refreshed only on this branch.
			m_Scene.Set_Residue(m_OnFurnitureList.Count);
		}
	}
	
	//ドラッグ位置をpositionからlocalPositionに変更
	public Vector3 Get_DragPos(Transform a_trans, int a_Grit = 0)
	{
		// Converts the mouse into the space of a_trans's parent, which is the space its
		// localPosition uses.
		Vector3 MousePos = m_Camera.ScreenToWorldPoint(Input.mousePosition);	//マウスの位置
		Vector3 LocalPos = a_trans.parent.InverseTransformPoint(MousePos);	
		
		//マスに合わせるため
		if (a_Grit > 0) LocalPos = new Vector3 ((int)LocalPos.x / a_Grit * a_Grit, (int)LocalPos.y / a_Grit * a_Grit, 0);	//LocalPositionをgrit分刻みにする
		// With a_Grit above 0, coordinates are truncated toward zero to multiples of it and z
		// becomes 0. For a_Grit 20, x 57.9 gives 40 and −57.9 gives −40.
		return LocalPos;
	}
}
/// <summary>
/// Carries a player info object plus an optional scene type and an optional object, both defaulting
/// to null.
/// </summary>
public class MyRoomSceneMoveData
{
	public PlayerInfoSlim m_PlayerImfoSlim;
	public System.Type m_ReturnScene;
	public object m_Obj;

	public MyRoomSceneMoveData(PlayerInfoSlim a_PlayerInfoSlim ,System.Type a_ReturnScene = null ,object a_Obj = null)
	{
		m_PlayerImfoSlim = a_PlayerInfoSlim;
		m_ReturnScene = a_ReturnScene;
		m_Obj = a_Obj;
	}
}
