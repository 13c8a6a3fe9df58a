/*
 * Shows a mark beside the furniture being created or moved, with a sprite for each
 * OnFurnitureState, and records the current mode and the furniture index that owns the mark. Init
 * hides the mark and resets to WAIT with index -1. m_MoveID acts as a lock: while one index holds
 * it, calls from another index are ignored, but calls with -1 always pass.
 */
using UnityEngine;

public class MyRoomIsPuterController : MonoBehaviour
{
#region Member
    [SerializeField]
    private UISprite m_Sprite;
    /// <summary>
    /// 現在のモード
    /// </summary>
    public OnFurnitureState m_Mode { get; private set; }
    /// <summary>
    /// 現在操作してる家具の番号
    /// </summary>
    public int m_MoveID { get; private set; }
#endregion
#region Function
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        this.m_MoveID = -1;
        this.m_Mode = OnFurnitureState.WAIT;
        this.gameObject.SetActive( false );
    }
    /// <summary>
    /// 設定
    /// </summary>
    public void Set( OnFurnitureState a_Mode, int a_index )
    {
        //---既に他の家具を操作中だったら何もしない
        if (this.m_MoveID != -1 && a_index != -1 && this.m_MoveID != a_index)
            return;

        // Any call that passes the check takes the index, even -1. For example, with m_MoveID 3,
        // Set(x, 5) is ignored, while Set(x, -1) is accepted.
        this.m_MoveID = a_index;

        switch ( a_Mode )
        {
            case OnFurnitureState.CREATE:
                this.gameObject.SetActive( true );
                this.m_Sprite.spriteName = "set_mark_set";
                break;
            case OnFurnitureState.MOVE_DESTROYAREA:
                this.gameObject.SetActive( true );
                this.m_Sprite.spriteName = "set_mark_return";
                break;
            case OnFurnitureState.MOVE_OKAREA:
                this.gameObject.SetActive( true );
                this.m_Sprite.spriteName = "set_mark_ok";
                break;
            case OnFurnitureState.MOVE_BUTAREA:
                this.gameObject.SetActive( true );
                this.m_Sprite.spriteName = "set_mark_no";
                break;
            case OnFurnitureState.WAIT:
                this.gameObject.SetActive( false );
                this.m_MoveID = -1;
                break;
            case OnFurnitureState.DESTROY:
                this.gameObject.SetActive( false );
                // DESTROY hides the mark and is stored as WAIT, so m_Mode reads WAIT afterwards.
                // Modes not listed in the switch keep the current visibility and sprite but are
                // still stored.
                a_Mode = OnFurnitureState.WAIT;
                this.m_MoveID = -1;
                break;
                    
            
        }
        this.m_Mode = a_Mode;
    }
    /// <summary>
    /// 位置指定
    /// </summary>
    public void SetPos( Vector3 a_Pos )
    {
        // Places the mark 100 units left of and 100 units above the given local position.
        this.gameObject.transform.localPosition = a_Pos + new Vector3(-100,100,0);
    }
#endregion
}
