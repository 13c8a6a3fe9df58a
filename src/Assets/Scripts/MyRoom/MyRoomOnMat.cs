using UnityEngine;

/// <summary>
/// 敷物：全体が床の中、床の家具より下に描く
/// </summary>
public class MyRoomOnMat : MyRoomOnFurnitureBase
{
	protected override Rect PutArea()
	{
		Vector2 l_Half = HalfSize();
		return MakeArea(-MyRoomSceneController.ROOM_HALF_SIZE_X + l_Half.x, -MyRoomSceneController.ROOM_BOTTOM_Y + l_Half.y,
			MyRoomSceneController.ROOM_HALF_SIZE_X - l_Half.x, -MyRoomSceneController.ROOM_BOUNDARY_Y - l_Half.y);
	}

	protected override void OnPut()
	{
		m_MyFurniture.Depth = 0;
		m_Room.m_MatDepthCtrl.Sort();
	}
}
