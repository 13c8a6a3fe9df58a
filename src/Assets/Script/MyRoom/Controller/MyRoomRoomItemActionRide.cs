using UnityEngine;

/// <summary>
/// 乗れる家具（椅子・ソファなど）：タップするとキャラが歩いて行って乗る。もう一度どこかをタップすると降りる
/// </summary>
public class MyRoomRoomItemActionRide : MyRoomRoomItemActionSet
{
	[SerializeField]
	private string m_StartAnim = "JumpAnime";		//乗る時
	[SerializeField]
	private string m_LoopAnim = "SitDownAnime";		//乗っている間

	public override void OnPress(bool isPress)
	{
		if (isPress || !m_Flg) return;
		if (m_Room == null || m_Chara == null) return;
		if (m_Room.m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE) return;
		if (!m_Room.m_Scene.m_BottonFlg) return;

		if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		m_Chara.Move_Start(Get_GoPos(), () =>
		{
			m_Chara.RoomItemActionStart_Start(m_StartAnim, m_LoopAnim, this, m_OnFurniture);
		});
	}

	/// <summary>
	/// 乗り降りする場所（床の座標、家具の特殊位置）
	/// </summary>
	public Vector3 Get_GoPos()
	{
		Vector3 l_Local = Vector3.zero;
		if (m_OnFurniture != null && m_OnFurniture.m_MyFurniture != null && m_OnFurniture.m_MyFurniture.Data != null)
		{
			l_Local = new Vector3(m_OnFurniture.m_MyFurniture.Data.Special_Pos_X, m_OnFurniture.m_MyFurniture.Data.Special_Pos_Y, 0f);
		}
		Transform l_Base = m_OnFurniture != null ? m_OnFurniture.transform : transform;
		Vector3 l_Pos = m_Room.m_FloorDepthCtrl.transform.InverseTransformPoint(l_Base.TransformPoint(l_Local));
		l_Pos.z = 0f;
		return l_Pos;
	}
}
