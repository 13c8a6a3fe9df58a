using UnityEngine;

/// <summary>
/// 壁に掛ける家具：全体が壁の中、後から掛けたものが前
/// </summary>
public class MyRoomOnWallFurniture : MyRoomOnFurnitureBase
{
	protected override Rect PutArea()
	{
		Vector2 l_Half = HalfSize();
		return MakeArea(-MyRoomSceneController.ROOM_HALF_SIZE_X + l_Half.x, -MyRoomSceneController.ROOM_BOUNDARY_Y + l_Half.y,
			MyRoomSceneController.ROOM_HALF_SIZE_X - l_Half.x, -MyRoomSceneController.ROOM_CEILING_Y - l_Half.y);
	}

	protected override void OnPut()
	{
		m_MyFurniture.Depth = 0;
		m_Room.m_WallDepthCtrl.Sort();
	}
}
