using UnityEngine;

/// <summary>
/// 床に置く家具：足元が床の上、手前にあるほど前に描く
/// </summary>
public class MyRoomOnFloorFurniture : MyRoomOnFurnitureBase
{
	protected override Rect PutArea()
	{
		Vector2 l_Half = HalfSize();
		return MakeArea(-MyRoomSceneController.ROOM_HALF_SIZE_X + l_Half.x, -MyRoomSceneController.ROOM_BOTTOM_Y + l_Half.y,
			MyRoomSceneController.ROOM_HALF_SIZE_X - l_Half.x, -MyRoomSceneController.ROOM_BOUNDARY_Y + l_Half.y);
	}

	protected override void OnPut()
	{
		m_Room.m_FloorDepthCtrl.UpdateList(m_DepthItem);
	}

	protected override void OnLift()
	{
		m_Room.m_FloorDepthCtrl.DestroyList(m_DepthItem);
	}

	public override void Delete()
	{
		base.Delete();
		m_Room.m_FloorDepthCtrl.DestroyList(m_DepthItem);
	}
}
