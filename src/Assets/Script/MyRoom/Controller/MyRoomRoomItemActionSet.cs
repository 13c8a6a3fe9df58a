/*
 * Base for tappable parts on furniture. Init stores the id and the owning furniture, room and
 * character controllers, and sets m_Flg to true. Set_Flg changes m_Flg later, and Set_Collider
 * turns tap handling on or off. Subclasses override OnPress to act on a press.
 */
using UnityEngine;

public abstract class MyRoomRoomItemActionSet : MonoBehaviour
{
#region Member
    /// <summary>
    /// 各要素の基準Depth設定用
    /// </summary>
    [SerializeField]
    [Tooltip("対象物の基準Depth設定用")]
    protected UIWidget m_DepthWidget;
    /// <summary>
    /// 特殊処理を行うタップの受付用コリジョン
    /// </summary>
    [SerializeField]
    [Tooltip("特殊処理を行うタップの受付用コリジョン")]
    protected BoxCollider m_Collider;
    /// <summary>
    /// 親オブジェクトの管理クラス
    /// </summary>
    protected MyRoomOnFurnitureBase m_OnFurniture;
    /// <summary>
    /// 部屋管理クラス
    /// </summary>
    protected MyRoomRoomController m_Room;
    protected MyRoomCharaController m_Chara;

    public int m_Id { get; protected set; }
    public bool m_Flg { get; protected set; }
    #endregion

    #region Function
    public void Init(int a_Id, MyRoomOnFurnitureBase a_OnFurniture, MyRoomRoomController a_Room, MyRoomCharaController a_Chara)
    {
        this.m_Id = a_Id;
        this.m_Flg = true;
        this.m_OnFurniture = a_OnFurniture;
        this.m_Room = a_Room;
        this.m_Chara = a_Chara;
    }
    /// <summary>
    /// 無効にするか
    /// </summary>
    public void Set_Flg(bool a_flg)
    {
        m_Flg = a_flg;
    }
    /// <summary>
    /// 親から無効にするかを指示された時用の処理
    /// </summary>
    public void Set_Collider(bool a_flg)
    {
        // The collider is optional, and without one this call does nothing.
        if (this.m_Collider == null) return;
        this.m_Collider.enabled = a_flg;
    }
    public int Get_Depth()
    {
        // m_DepthWidget must be assigned in the inspector, since it is read without a null check.
        return this.m_DepthWidget.depth;
    }
    /// <summary>
    /// 処理予約
    /// </summary>
    public virtual void OnPress(bool isPress)
    {

    }
    #endregion
}
