/*
 * Drives a furniture icon dragged out of the item box until it is dropped. Init stores the room
 * controller and hides the object, and Set shows it with a furniture record in the CREATE state.
 * While the scene is in MAKEOVERUI mode, Update moves the icon with the drag each frame,
 * classifies its drop zone through SetStateForPos and mirrors position and zone to the room's
 * m_IsPuter marker. Once the left mouse button is released, the record is either handed to the
 * room controller through Create or discarded, and the icon hides and sets the scene's m_BottonFlg
 * back to true.
 */
using UnityEngine;

public class MyRoomFixingFurnitureCreater : MonoBehaviour
{
#region Member
    [SerializeField]
    private MyRoomFurnitureIcon m_Icon;
    /// <summary>
    /// Create passes this record to the room controller, and the marker calls use its Id.
    /// </summary>
    private Solnelix.Models.MyFurnitureData m_MyFurniture;
    private MyRoomRoomController m_RoomCtrl;
    protected OnFurnitureState m_State;

    /// <summary>
    /// Added to the drag position every frame; nothing in this class assigns it.
    /// </summary>
    protected Vector3 m_DifferencePos;

#endregion
#region Function
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init( MyRoomRoomController a_RoomCtrl )
    {
        this.m_RoomCtrl = a_RoomCtrl;
        // Stays hidden, so Update does not run, until Set is called.
        this.gameObject.SetActive( false );
    }
    /// <summary>
    /// アイテム設定
    /// </summary>
    public void Set( Solnelix.Models.MyFurnitureData a_MyFurniture )
    {
        this.gameObject.SetActive( true );
        this.m_State = OnFurnitureState.CREATE;
        this.m_MyFurniture = a_MyFurniture;
        this.m_Icon.Set( this.m_MyFurniture.Data, this.m_RoomCtrl.m_Scene.m_Debug );

        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
    }

    void Update()
    {
        // Stops Update from running before Init has supplied the room controller.
        if ( this.m_RoomCtrl == null ) return;
        //--- 配置モードじゃなかったら何もしない
        if ( this.m_RoomCtrl.m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.MAKEOVERUI ) return;


        switch ( this.m_State )
        {
            // SetStateForPos always replaces the state with one of the MOVE_ values, so the
            // release check below sees the zone computed on this frame.
            case OnFurnitureState.CREATE:
            case OnFurnitureState.MOVE_DESTROYAREA:
            case OnFurnitureState.MOVE_OKAREA:
            case OnFurnitureState.MOVE_BUTAREA:
                //--- もうそのまま移動させてしまおう。
                this.gameObject.transform.localPosition = m_RoomCtrl.Get_DragPos( transform, 0 ) + this.m_DifferencePos;
                //--- そのまま置けるかのマークも移動
                m_RoomCtrl.m_IsPuter.SetPos(this.gameObject.transform.localPosition);
                //--- 位置から状態設定
                this.SetStateForPos();

                break;
            case OnFurnitureState.WAIT:
            case OnFurnitureState.DESTROY:
                //--- 何もしない
                break;
            default:
                //--- 何かおかしいぞ
                break;
        }


        // Releasing the button commits the drop using the zone found just above.
        if ( !Input.GetMouseButton( 0 ) )
        {

            switch ( this.m_State )
            {
                case OnFurnitureState.CREATE:
                case OnFurnitureState.MOVE_OKAREA:
                // The OK zone and the BUT zone both end in placement, and the marker gets DESTROY
                // before the furniture is created.
                case OnFurnitureState.MOVE_BUTAREA:
                    //--- 配置してしまう
                    this.m_RoomCtrl.m_IsPuter.Set( OnFurnitureState.DESTROY, this.m_MyFurniture.Id );
                    //--- 設置音
                    if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
                    this.Create();
                    this.m_RoomCtrl.m_Scene.m_BottonFlg = true;
                    break;
                // Dropping on the destroy zone hides the icon without calling Create, so no
                // furniture is added.
                case OnFurnitureState.MOVE_DESTROYAREA:
                    //--- 壊す
                    this.m_RoomCtrl.m_IsPuter.Set( OnFurnitureState.DESTROY, this.m_MyFurniture.Id );
                    //--- キャンセル音
                    if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
                    this.gameObject.SetActive( false );
                    this.m_RoomCtrl.m_Scene.m_BottonFlg = true;
                    break;
                case OnFurnitureState.WAIT:
                case OnFurnitureState.DESTROY:
                    //--- 何もしない
                    break;
                default:
                    //--- 何かおかしいぞ
                    break;
            }
        }
    }

    /// <summary>
    /// 現在の位置に応じたモードに変える
    /// </summary>
    private void SetStateForPos()
    {
        // Half the widget size pulls the bounds in so the icon's edges are tested, not its centre.
        // For example, width 200 gives 100, so the side test fires at x >= 650 or x <= -650.
        float l_WidthPos = this.gameObject.GetComponent<UIWidget>().width * 0.5f;
        float l_HeightPos = this.gameObject.GetComponent<UIWidget>().height * 0.5f;

        // Bottom edge of the icon in the room's parent space: (y minus half height) times the
        // room's y scale, plus the room's y offset. For example, y -1000, height 100, scale 1 and
        // room y 1060 give 10, which falls in the destroy zone.
        var l_ScreenPos = (this.transform.localPosition.y - gameObject.GetComponent<UIWidget>().height * 0.5f) * m_RoomCtrl.gameObject.transform.localScale.y + m_RoomCtrl.gameObject.transform.localPosition.y;

        Debug.Log(l_ScreenPos);

        //--- 画面の範囲内だったらちゃんとする
        if ( this.transform.localPosition.x >= 750 - l_WidthPos
        || this.transform.localPosition.x <= -750 + l_WidthPos )
        {
            //--- 画面外に出たら
            this.m_State = OnFurnitureState.MOVE_OKAREA;
        }
        else if( l_ScreenPos <= 17 )
        {
            //--- 壊す場所だったら
            this.m_State = OnFurnitureState.MOVE_DESTROYAREA;
        }
        else if ( this.transform.localPosition.y > 0 - l_HeightPos
           || this.transform.localPosition.y < -1100 + l_HeightPos )
        {
            //--- 置けない場所だったら
            this.m_State = OnFurnitureState.MOVE_BUTAREA;
        }
        else
        {
            //--- それ以外は置ける場所
            this.m_State = OnFurnitureState.MOVE_OKAREA;
        }
        m_RoomCtrl.m_IsPuter.Set( this.m_State, this.m_MyFurniture.Id );
    }

    /// <summary>
    /// 置いとく
    /// </summary>
    public void Create()
    {
        // Without a record this returns and the icon stays visible.
        if ( this.m_MyFurniture == null )
        {
            return;
        }
        //--- 部屋管理に家具の作成要求を送る
        this.m_RoomCtrl.CreateOnFuniture_ByItemBox( this.m_MyFurniture );

        this.gameObject.SetActive( false );
    }
#endregion
}
