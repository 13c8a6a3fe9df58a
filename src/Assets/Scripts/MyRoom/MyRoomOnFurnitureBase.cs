using UnityEngine;
using Solnelix.Models;

/// <summary>
/// 好きな場所に置ける家具（床の家具・壁の家具・敷物）：ドラッグで移動、回転、箱に戻す
/// </summary>
public abstract class MyRoomOnFurnitureBase : MyRoomAllOnFurnitureBase
{
	protected MyRoomCharaController m_Chara;
	protected OnFurnitureState m_State;
	protected Vector3 m_DifferencePos;		//ドラッグ位置とのずれ
	protected MyRoomRoomItemActionSet[] m_ActionSets;
	private bool m_IsPress;
	private bool m_IsDrag;

	public void Init(MyFurnitureData a_MyFurniture, MyRoomRoomController a_Room, MyRoomCharaController a_Chara, OnFurnitureState a_State)
	{
		base.Init(a_MyFurniture, a_Room);
		m_Chara = a_Chara;
		m_State = a_State;
		m_DifferencePos = Vector3.zero;
		SetRot(a_MyFurniture.Rot);

		m_ActionSets = GetComponentsInChildren<MyRoomRoomItemActionSet>(true);
		for (int i = 0; i < m_ActionSets.Length; ++i)
		{
			m_ActionSets[i].Init(i, this, a_Room, a_Chara);
		}

		if (m_State == OnFurnitureState.CREATE)
		{
			m_Room.m_IsPuter.Set(OnFurnitureState.CREATE, m_MyFurniture.Id);
			m_Room.m_IsPuter.SetPos(transform.localPosition);
		}
	}

	/// <summary>
	/// 置いてよい位置（このオブジェクトの中心が入る範囲、家具の親の座標）
	/// </summary>
	protected abstract Rect PutArea();

	/// <summary>
	/// 置いた後（Depthの並べ替えなど）
	/// </summary>
	protected virtual void OnPut() { }

	/// <summary>
	/// 持ち上げた時
	/// </summary>
	protected virtual void OnLift() { }

	public override void SetCollActive(bool a_flg)
	{
		base.SetCollActive(a_flg);
		if (m_ActionSets == null) return;
		for (int i = 0; i < m_ActionSets.Length; ++i)
		{
			m_ActionSets[i].Set_Collider(!a_flg);
		}
	}

	public override void Save()
	{
		m_MyFurniture.Pos_X = Mathf.RoundToInt(transform.localPosition.x);
		m_MyFurniture.Pos_Y = Mathf.RoundToInt(transform.localPosition.y);
	}

	/// <summary>
	/// 左右反転（回転できる家具だけ）
	/// </summary>
	public void Rotation()
	{
		if (m_MyFurniture.Data == null || m_MyFurniture.Data.Can_rot != 1) return;
		SetRot(m_MyFurniture.Rot == 0 ? 1 : 0);
		m_Room.m_Scene.m_IsMoveover = true;
	}

	private void SetRot(int a_Rot)
	{
		m_MyFurniture.Rot = a_Rot;
		Vector3 l_Scale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Abs(l_Scale.x) * (a_Rot == 0 ? 1f : -1f), l_Scale.y, l_Scale.z);
	}

	protected Vector2 HalfSize()
	{
		UIWidget l_Widget = GetComponent<UIWidget>();
		return l_Widget == null ? Vector2.zero : new Vector2(l_Widget.width * 0.5f, l_Widget.height * 0.5f);
	}

	/// <summary>
	/// 置ける範囲を作る（範囲が狭すぎる時は真ん中）
	/// </summary>
	protected static Rect MakeArea(float a_MinX, float a_MinY, float a_MaxX, float a_MaxY)
	{
		if (a_MinX > a_MaxX) a_MinX = a_MaxX = (a_MinX + a_MaxX) * 0.5f;
		if (a_MinY > a_MaxY) a_MinY = a_MaxY = (a_MinY + a_MaxY) * 0.5f;
		return Rect.MinMaxRect(a_MinX, a_MinY, a_MaxX, a_MaxY);
	}

	public bool IsPutArea(Vector3 a_Pos)
	{
		Rect l_Area = PutArea();
		return a_Pos.x >= l_Area.xMin && a_Pos.x <= l_Area.xMax && a_Pos.y >= l_Area.yMin && a_Pos.y <= l_Area.yMax;
	}

	public Vector3 ClampPutArea(Vector3 a_Pos)
	{
		Rect l_Area = PutArea();
		return new Vector3(Mathf.Clamp(a_Pos.x, l_Area.xMin, l_Area.xMax), Mathf.Clamp(a_Pos.y, l_Area.yMin, l_Area.yMax), 0f);
	}

	private Transform PutParent()
	{
		return m_Room.m_FurnitureParent[(int)m_MyFurniture.Panel_Type].transform;
	}

	protected virtual void Update()
	{
		if (m_Room == null || m_MyFurniture == null) return;
		if (m_Room.m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.MAKEOVERUI) return;

		switch (m_State)
		{
		case OnFurnitureState.CREATE:
		case OnFurnitureState.MOVE_OKAREA:
		case OnFurnitureState.MOVE_BUTAREA:
		case OnFurnitureState.MOVE_DESTROYAREA:
			//指を離したら置く
			if (!Input.GetMouseButton(0))
			{
				Put();
				return;
			}
			transform.localPosition = m_Room.Get_DragPos(transform) + m_DifferencePos;
			m_Room.m_IsPuter.SetPos(transform.localPosition);
			SetStateForPos();
			break;
		}
	}

	/// <summary>
	/// 現在の位置に応じたモードに変える
	/// </summary>
	private void SetStateForPos()
	{
		float l_ScreenPos = (transform.localPosition.y - HalfSize().y) * m_Room.transform.localScale.y + m_Room.transform.localPosition.y;
		if (l_ScreenPos <= 17)
		{
			m_State = OnFurnitureState.MOVE_DESTROYAREA;	//箱に戻す場所
		}
		else if (IsPutArea(PutParent().InverseTransformPoint(transform.position)))
		{
			m_State = OnFurnitureState.MOVE_OKAREA;
		}
		else
		{
			m_State = OnFurnitureState.MOVE_BUTAREA;
		}
		m_Room.m_IsPuter.Set(m_State, m_MyFurniture.Id);
	}

	/// <summary>
	/// 置く（置けない場所なら置ける範囲の一番近い所、箱の上なら箱に戻す）
	/// </summary>
	private void Put()
	{
		m_Room.m_IsPuter.Set(OnFurnitureState.DESTROY, m_MyFurniture.Id);
		m_Room.m_Scene.m_IsMoveover = true;
		if (m_State == OnFurnitureState.MOVE_DESTROYAREA)
		{
			if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
			m_Room.DestroyOnFuniture(m_MyFurniture);
			m_Room.m_Scene.m_BottonFlg = true;
			return;
		}

		Transform l_Parent = PutParent();
		Vector3 l_Pos = ClampPutArea(l_Parent.InverseTransformPoint(transform.position));
		transform.SetParent(l_Parent, false);
		transform.localPosition = l_Pos;
		m_State = OnFurnitureState.WAIT;
		SetCollActive(true);
		if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
		OnPut();
		m_Room.m_Scene.m_BottonFlg = true;
	}

	public void OnPress(bool isPress)
	{
		m_IsPress = isPress && m_Room != null && m_Room.m_Scene.m_Mode == MyRoomSceneController.MyRoomMode.MAKEOVERUI;
		if (m_IsPress) m_IsDrag = false;
	}

	/// <summary>
	/// 置いてある家具をドラッグで持ち上げる
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		if (!m_IsPress || m_IsDrag || m_State != OnFurnitureState.WAIT) return;
		if (m_Room.m_IsPuter.m_Mode != OnFurnitureState.WAIT || !m_Room.m_Scene.m_BottonFlg) return;
		m_IsDrag = true;
		m_Room.m_Scene.m_BottonFlg = false;

		Transform l_Panel = m_Room.m_MoveoverPanel.transform;
		Vector3 l_World = transform.position;
		transform.SetParent(l_Panel, false);
		transform.localPosition = l_Panel.InverseTransformPoint(l_World);
		m_DifferencePos = transform.localPosition - m_Room.Get_DragPos(transform);
		m_State = OnFurnitureState.MOVE_OKAREA;
		m_Room.m_IsPuter.Set(m_State, m_MyFurniture.Id);
		if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		OnLift();
	}

	/// <summary>
	/// タップで回転・片付けのメニュー
	/// </summary>
	public void OnClick()
	{
		if (m_IsDrag || m_State != OnFurnitureState.WAIT) return;
		if (m_Room.m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.MAKEOVERUI) return;
		if (m_Room.m_IsPuter.m_Mode != OnFurnitureState.WAIT || !m_Room.m_Scene.m_BottonFlg) return;
		if (m_Room.m_MakeoverFurnitureUI.gameObject.activeSelf) return;
		m_Room.m_Scene.m_BottonFlg = false;

		m_Room.m_MakeoverFurnitureUI.transform.position = transform.position;
		bool l_IsUp = transform.localPosition.y > -MyRoomSceneController.ROOM_BOTTOM_Y * 0.5f;
		m_Room.m_MakeoverFurnitureUI.Show(this, l_IsUp, HalfSize().y * Mathf.Abs(transform.localScale.y));
	}
}
