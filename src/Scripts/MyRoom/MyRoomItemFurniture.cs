/*
 * Shows one furniture entry in the item box and turns taps and drags on it into actions for the
 * current room mode. Init links the entry to the scene, room, box, sell box and data controller,
 * then sets the placed marker, the tint and the sell-list number. In SOLD mode a click adds the
 * item to the end of the sell list or removes it. In MAKEOVERUI mode a click opens the furniture
 * detail popup, and a mostly vertical drag starts placing the item in the room. The scene's
 * m_BottonFlg serves as a shared input lock: each handler returns when it is false and clears it
 * while it works.
 */
using UnityEngine;
using Solnelix.Models;
using System.Collections.Generic;
/**
ボックス内の家具
*/
public class MyRoomItemFurniture : MonoBehaviour {
    [SerializeField]
    protected UISprite m_Back;			    //背景
    [SerializeField]
    private MyRoomFurnitureIcon m_Icon;		//家具の画像
    [SerializeField]
    private Transform m_PutMark;			//設置印（無い場合はチェックしない）
	[SerializeField]
	private GameObject m_SelectedMask;
	[SerializeField]
	private UILabel m_SelectedNumber;

	private MyRoomSceneController m_Scene;	//シーン
    private MyRoomRoomController m_RoomCtrl;//部屋
    private MyRoomItemBoxController m_ItemBox;//ボックス
    private MyRoomSoldBox m_SoldBox;        //売却箱
    private MyRoomDataController m_DataCtrl;//データ管理

    //データ
    public MyFurnitureData m_MyData { get; private set;}
    /// <summary>
    /// Pointer position recorded when a press starts; OnDrag measures the drag from this point.
    /// </summary>
    private Vector3 m_ChickPos;		//ドラッグの開始位置
    /// <summary>
    /// Zero-based position in the sell list, or -1 when the item is not in it.
    /// </summary>
    public int m_SelectedIndex { get; private set; }//売却一覧で選択されている番号
	public void Init(MyRoomSceneController a_Scene, MyRoomRoomController a_RoomCtrl, MyRoomItemBoxController a_ItemBox, MyRoomSoldBox a_SoldBox, MyFurnitureData a_MyFurniture, MyRoomDataController a_DataCtrl)
	{
		m_Scene = a_Scene;
        m_RoomCtrl = a_RoomCtrl;
        m_ItemBox = a_ItemBox;
        m_SoldBox = a_SoldBox;
		m_MyData = a_MyFurniture;
        m_DataCtrl = a_DataCtrl;

        SetState();
        //売却一覧から該当家具の番号を探す
        int curIndex = m_SoldBox.Get_SellingListId(m_MyData.Id);
        SetSelectedNumber(curIndex, curIndex >= 0);

        m_Icon.Set(m_MyData.Data, m_Scene.m_Debug);
	}
    public void SetState()
    {
        // Without a placed marker the method returns early, so the icon tint is not updated
        // either.
        if (m_PutMark == null) return;
        m_PutMark.gameObject.SetActive(m_MyData.Placed_Id > 0);

        // In SOLD mode a placed item is tinted grey because OnClick refuses to sell it.
        if (m_Scene.m_Mode == MyRoomSceneController.MyRoomMode.SOLD && m_MyData.Placed_Id > 0)
        {
            m_Icon.Color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        else
        {
            m_Icon.Color = new Color(1f, 1f, 1f, 1f);
        }
    }
	/// 売却一覧での番号を設定する
	/// 売却一覧に無い場合は、curIndexを-1とする
	/// isVisibleは売却一覧に入っている状態でBoxを見直した時の対応のため必要
	public void SetSelectedNumber(int curIndex, bool isVisible)
	{
		m_SelectedIndex = curIndex;
		if(m_SelectedIndex >= 0)
		{
	        // The badge shows a one-based number, so index 0 is displayed as "1".
	        m_SelectedNumber.text = "" + (m_SelectedIndex+1);
			m_SelectedMask.SetActive(isVisible);
		}
		else
		{
			m_SelectedMask.SetActive(false);
		}
	}

	public void OnClick()
	{

		// While the room's placer is busy, a click only plays the cancel sound.
		if(m_RoomCtrl.m_IsPuter.m_Mode != OnFurnitureState.WAIT)
		{
			//戻るときの効果音をここに
            if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
			return;
		}
		// Takes the shared input lock. Every path below runs without waiting, and the lock is
		// released again at the end of the method.
		if(!m_Scene.m_BottonFlg)return;
		m_Scene.m_BottonFlg = false;

		//売却
		if(m_Scene.m_Mode == MyRoomSceneController.MyRoomMode.SOLD)
		{
			//売却不可家具の場合はなにもしない
			if(m_MyData.Placed_Id != 0)
            {
                if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
                //要望によりメッセージを表示しないことになった
			}
			else
			{
				//選んだ
				if(m_SelectedIndex < 0)
				{
					// The current sell-list count is also the index the new item will get, so the
					// badge number matches its place at the end of the list.
					int num = m_SoldBox.Get_SellingList_MyFurniture().Count;
					Debug.Log("売却選択個数" + num);
					// The sell list holds at most 10 items; past that the click does nothing.
					if(num >= 10)
					{
						//最大数超えた
                        m_Scene.m_BottonFlg = true;
					}
					else
					{
                        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
                        //売却一覧の末尾に追加成功
						SetSelectedNumber(num,true);
						m_SoldBox.ModifiedSoldOut(MyRoomSoldBox.ModifiedType.Add, m_MyData.Id);
					}
				}
				//解除
				else
				{
                    if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
					SetSelectedNumber(-1,false);
					m_SoldBox.ModifiedSoldOut(MyRoomSoldBox.ModifiedType.Remove, m_MyData.Id);
				}
			}
		}

	    //置く
		if (m_Scene.m_Mode == MyRoomSceneController.MyRoomMode.MAKEOVERUI){
            if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
			m_RoomCtrl.m_FurnitureDataPopup.Show(m_MyData);
		}
		m_Scene.m_BottonFlg = true;

    }

    public void OnPress(bool isPress)
    {
        // Presses are tracked only in MAKEOVERUI mode, where a drag can place furniture.
        if (m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.MAKEOVERUI) return;

        if (isPress)
        {
            if (!m_Scene.m_BottonFlg) return;
            m_Scene.m_BottonFlg = false;
            // Records the start point for the drag test in OnDrag. The lock is taken and released
            // right away, so this only happens when input is free.
            m_ChickPos = m_RoomCtrl.Get_DragPos(transform);

            m_Scene.m_BottonFlg = true;
        }
        else
        {
            // On release, re-enables box scrolling, which OnDrag turns off when placement starts,
            // and frees the lock that OnDrag holds.
            gameObject.GetComponent<UIDragScrollView>().enabled = true;
            m_ItemBox.Scroll(true);
            m_Scene.m_BottonFlg = true;
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (m_RoomCtrl.m_IsPuter.m_Mode != OnFurnitureState.WAIT)
        {
            return;
        }
        if (!m_Scene.m_BottonFlg) return;
        if (m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.MAKEOVERUI) return;
        // Only furniture that is not already placed can be dragged out, and only while the placer
        // object is inactive; the placed state is read fresh from the data controller.
        if (m_DataCtrl.Get_MyFurnitureData(m_MyData.Id).Placed_Id != 0 ||
            m_RoomCtrl.m_IsPuter.gameObject.activeSelf
            )
        {
            return;
        }

		var nowPos = m_RoomCtrl.Get_DragPos(transform);
		// Placement starts only after more than 50 units of vertical movement. Example: a start y
		// of 0 and a current y of -60 passes, while -40 does not.
		if(Mathf.Abs(m_ChickPos.y - nowPos.y) > 50)
		{
			// A small x component of the offset treats the motion as mostly vertical, so sideways
			// swipes keep scrolling the box.
			if(Mathf.Abs(Fw.Systems.Util.MathFunction.Vector3_Normalization(m_ChickPos - nowPos).x) < 0.3f)
			{
                // Holds the lock and freezes scrolling until the press is released, so the box
                // does not scroll while the item is being placed.
                m_Scene.m_BottonFlg = false;
				gameObject.GetComponent<UIDragScrollView>().enabled = false;
				m_ItemBox.Scroll(false);
				// Furniture that can go anywhere is handed to the free placer, and the rest goes
				// to the fixed-position creator.
				if(m_MyData.IsFreePut())
				{
                    m_RoomCtrl.CreateOnFuniture_ByItemBox(m_MyData);
				}
				else
				{
                    m_RoomCtrl.m_FixingFurnitureCreater.Set(m_MyData);
				}
			}	
		}
    }
}
