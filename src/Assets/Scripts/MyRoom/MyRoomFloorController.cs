using UnityEngine;

/// <summary>
/// 床のタップ受付：見るモードでタップした場所へキャラを歩かせる
/// </summary>
public class MyRoomFloorController : MonoBehaviour
{
	private bool m_IsActive = false;

	/// <summary>
	/// タップを受け付けるか（見るモードだけ）
	/// </summary>
	public void Setup(bool a_flg)
	{
		m_IsActive = a_flg;
		BoxCollider l_Collider = GetComponent<BoxCollider>();
		if (l_Collider != null) l_Collider.enabled = a_flg;
	}

	public void OnClick()
	{
		if (!m_IsActive) return;
		MyRoomRoomController l_Room = NGUITools.FindInParents<MyRoomRoomController>(gameObject);
		if (l_Room == null || l_Room.m_Scene == null) return;
		if (l_Room.m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE) return;

		MyRoomCharaController l_Chara = l_Room.m_Scene.m_Chara;
		l_Chara.Move_Start(l_Room.Get_DragPos(l_Chara.transform), null);
	}
}
