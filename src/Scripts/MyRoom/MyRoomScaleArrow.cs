/*
 * Lets the player adjust the room's movement limits by holding an arrow. While an arrow is held,
 * each frame passes a 10-unit step in that arrow's direction to the room and plays a sound.
 * Otherwise the sprite is white when its collider is enabled and grey when it is not. A press
 * takes the scene's input lock only when it is free, the placer is waiting and the mode is
 * MAKEOVERUI. A release or a disable gives the lock back.
 */
using UnityEngine;

/*
部屋のスケール用矢印
*/
public class MyRoomScaleArrow : MonoBehaviour {
    private int m_Type; //0＝左移動（Left）1=右移動（right）2＝上だけ移動（Up）3＝下（Down）
	private MyRoomRoomController m_Room;
	private bool m_flg;	//選択中はtrue
	[SerializeField]
	private UISprite m_Sprite;
	public void Init(MyRoomRoomController a_Room, int a_Type)
	{
		m_Room = a_Room;
		m_Type = a_Type;
	}
	void Update () {
		// Runs every frame while the arrow is held, so the step is applied again each frame, not
		// once per press.
		if(m_flg)
        {
            // 2015.04 SE統一
            if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
            switch (m_Type)
			{
                case 0:
                m_Room.SetMoveMaxMin(new Vector3(-10, 0, 0));//左移動（Left）
                break;
                case 1:
                m_Room.SetMoveMaxMin(new Vector3(10, 0, 0));//右移動（Right）
                break;
                case 2:
                m_Room.SetMoveMaxMin(new Vector3(0, -10, 0));//上移動（Up）
                break;
                case 3:
                m_Room.SetMoveMaxMin(new Vector3(0, 10, 0));//下(Down）
                break;
                default:
                break;
			}
            m_Sprite.color = new Color(0.72f, 0.64f, 0.48f);

        }
        else if(gameObject.GetComponent<BoxCollider>().enabled)
        {
            m_Sprite.color = Color.white;
        }
        else
        {
            m_Sprite.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }
	
	void OnEnable()
	{
	}
	void OnDisable()
	{
		if(m_flg)
		{
			// Releases the lock if the arrow is disabled while held, since no release event will
			// follow.
			m_Room.m_Scene.m_BottonFlg = true;
		}
		m_flg = false;
		
	}
	public void OnPress (bool pressed) {
        // Any condition that fails leaves the arrow inactive. Releasing sets m_flg to false, and
        // the next line then sets the lock to true.
        m_flg = (pressed && m_Room.m_Scene.m_BottonFlg 
                 && m_Room.m_IsPuter.m_Mode == OnFurnitureState.WAIT 
                 && m_Room.m_Scene.m_Mode == MyRoomSceneController.MyRoomMode.MAKEOVERUI);
        m_Room.m_Scene.m_BottonFlg = !m_flg;
    }
}
