using UnityEngine;
using Solnelix.Models;

/// <summary>
/// 部屋に置かれた家具の基底（壁紙・床・扉・窓など決まった場所に一つだけ置くものはこのまま使う）
/// </summary>
public class MyRoomAllOnFurnitureBase : MonoBehaviour
{
	/// <summary>
	/// タップ受付用コリジョン
	/// </summary>
	[SerializeField]
	protected BoxCollider m_Collider;

	public MyFurnitureData m_MyFurniture { get; protected set; }
	protected MyRoomRoomController m_Room;
	protected MyRoomFloorDepthItemController m_DepthItem;

	public virtual void Init(MyFurnitureData a_MyFurniture, MyRoomRoomController a_Room)
	{
		m_MyFurniture = a_MyFurniture;
		m_Room = a_Room;
		m_DepthItem = GetComponent<MyRoomFloorDepthItemController>();
		if (m_DepthItem == null) m_DepthItem = gameObject.AddComponent<MyRoomFloorDepthItemController>();
		if (m_Collider == null || m_Collider.gameObject != gameObject)	//タップ（OnPress/OnDrag/OnClick）はこの家具自身のコリジョンに届く
		{
			if (m_Collider != null) DestroyImmediate(m_Collider.gameObject);
			m_Collider = GetComponent<BoxCollider>();
			if (m_Collider == null) m_Collider = gameObject.AddComponent<BoxCollider>();
			UIWidget l_Widget = GetComponent<UIWidget>();
			if (l_Widget != null) m_Collider.size = new Vector3(l_Widget.width, l_Widget.height, 1f);
		}
		SetCollActive(false);
	}

	/// <summary>
	/// 模様替え中だけタップを受け付ける
	/// </summary>
	public virtual void SetCollActive(bool a_flg)
	{
		if (m_Collider != null) m_Collider.enabled = a_flg;
	}

	/// <summary>
	/// 配置をデータに書き戻す（決まった場所の家具は位置を持たない）
	/// </summary>
	public virtual void Save()
	{
		m_MyFurniture.Pos_X = 0;
		m_MyFurniture.Pos_Y = 0;
	}

	/// <summary>
	/// 部屋から外される前の後始末：鳴らしている音を止める
	/// </summary>
	public virtual void Delete()
	{
		foreach (AudioSource l_Audio in GetComponentsInChildren<AudioSource>(true))
		{
			l_Audio.Stop();
		}
	}

	/// <summary>
	/// 今の基準Depth
	/// </summary>
	public int Depth()
	{
		return m_DepthItem == null ? 0 : m_DepthItem.Depth();
	}

	/// <summary>
	/// 基準Depthを設定し、最後に使ったDepthを返す
	/// </summary>
	public int SetDepth(int a_Depth)
	{
		return m_DepthItem == null ? a_Depth : m_DepthItem.SetDepthDelta(a_Depth);
	}
}
