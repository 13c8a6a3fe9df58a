/*
 * Shows the edit popup for a placed piece of furniture, with rotate and delete actions. Show
 * places the popup above or below the furniture and keeps it within ±320 units horizontally,
 * moving the pointer arrow to match. Then Show grows the popup and releases the scene's input lock
 * when the tween ends. Each button takes the lock and calls Hide with an action. Hide shrinks the
 * popup, then runs the action and releases the lock. A tap on the dark mask closes the popup
 * without any action.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/**
家具改装ポップアップ
*/
public class MyRoomMakeoverFurnitureUIPopup : MonoBehaviour {
    [SerializeField]
    private UIButton             m_Mask;	                    //暗転
	[SerializeField]
    private UISprite             m_UpArrow;                   //↑上向きの矢印
    [SerializeField]
    private UISprite             m_BottomArrow;               //↓下向きの矢印
    [SerializeField]
    private UISprite             m_Back;                      //背景
    [SerializeField]
    private UIButton             m_RotationButton;            //回転ボタン
    [SerializeField]
    private UISprite             m_RotationButton_Mask;       //回転ボタンマスク

    private MyRoomOnFurnitureBase m_OnFurniture;              //設置している家具クラス
	/// <summary>
	/// Stops Show and Hide from running twice and makes the buttons inert while the popup is
	/// hidden.
	/// </summary>
	private bool m_flg;//表示中はtrue
    private MyRoomRoomController m_Room;

	public void Init(MyRoomRoomController a_Room)
    {
        m_Room = a_Room;
        gameObject.SetActive(false);
    }
	public void Show(MyRoomOnFurnitureBase a_OnFurniture, bool a_IsUp, float a_sizeY)
    {
		if(m_flg)return;
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
		m_flg = true;
        m_Mask.gameObject.SetActive(true);
        // The mask handler is added on each Show and removed in Hide, so taps on the mask close
        // the popup only while it is open.
        m_Mask.onClick.Add(new EventDelegate(HideByMask));
		m_OnFurniture = a_OnFurniture;

        // Rotation is offered only when the furniture data has Can_rot equal to 1; otherwise the
        // button is disabled and greyed by its mask.
        if (m_OnFurniture.m_MyFurniture.Data.Can_rot == 1)
        {
            m_RotationButton.enabled = true;
            m_RotationButton_Mask.gameObject.SetActive(false);
        }
        else
        {
            m_RotationButton.enabled = false;
            m_RotationButton_Mask.gameObject.SetActive(true);
        }

		// The arrows sit half the background height plus 8 units away from the centre, at the top
		// and bottom edges.
		var imageArrowSize = m_Back.height*0.5f+8;
		var maxSize = 320;
		m_UpArrow.transform.localPosition = new Vector3(0,imageArrowSize,0);
		m_BottomArrow.transform.localPosition = new Vector3(0,-imageArrowSize,0);

		if(a_IsUp)
		{
			// The shift is applied to the current position, so the caller must place the popup at
			// the furniture first. Moving by the background height plus a_sizeY clears the
			// furniture.
			gameObject.transform.localPosition -= new Vector3(0,m_Back.height+a_sizeY,0);
			m_UpArrow.gameObject.SetActive(true);
			m_BottomArrow.gameObject.SetActive(false);
		}
		else
		{
			gameObject.transform.localPosition += new Vector3(0,m_Back.height+a_sizeY,0);
			m_UpArrow.gameObject.SetActive(false);
			m_BottomArrow.gameObject.SetActive(true);
		}
        
        //はみ出した時の調整（右）
		if(gameObject.transform.localPosition.x + m_Back.width*0.5f > maxSize )
        {
			   float reviseSize = maxSize - (gameObject.transform.localPosition.x + m_Back.width*0.5f);
               gameObject.transform.localPosition += new Vector3(reviseSize,0,0);
			   // The arrow offset is limited to half the width minus 39, so the arrow stays at
			   // least 39 units inside the background edge even after a large shift.
			   if(reviseSize < -(m_Back.width*0.5f-39))
			   {
			       reviseSize = -(m_Back.width*0.5f-39);
			   }
               m_UpArrow.transform.localPosition = new Vector3(-reviseSize,imageArrowSize,0);
			   m_BottomArrow.transform.localPosition = new Vector3(-reviseSize,-imageArrowSize,0);
        }

        //はみ出した時の調整(左）
		if(gameObject.transform.localPosition.x - m_Back.width*0.5f < -maxSize)
		{
		   float reviseSize = -maxSize - (gameObject.transform.localPosition.x - m_Back.width*0.5f);
           gameObject.transform.localPosition += new Vector3(reviseSize,0,0);
		   if(reviseSize > m_Back.width*0.5f-39)
		   {
		       reviseSize = m_Back.width*0.5f-39;
		   }
           m_UpArrow.transform.localPosition = new Vector3(-reviseSize,imageArrowSize,0);
		   m_BottomArrow.transform.localPosition = new Vector3(-reviseSize,-imageArrowSize,0);
		}

		

		gameObject.transform.localScale = Vector3.one * 0.5f;
        gameObject.SetActive(true);

		HOTween.To(gameObject.transform, 0.3f,
			new TweenParms().Prop("localScale", Vector3.one)
			.Ease(EaseType.EaseInBack)
            .OnComplete(()=>{
                // The lock, cleared by whoever triggered the popup, is released only once the
                // opening animation has finished.
                m_Room.m_Scene.m_BottonFlg = true;
            })
		);
	}
	public void Hide(System.Action a_Action)
    {
		if(!m_flg)return;
		m_flg = false;
        m_Mask.onClick.Remove(new EventDelegate(HideByMask));

		HOTween.To(gameObject.transform, 0.3f,
			new TweenParms().Prop("localScale", Vector3.zero)
			.Ease(EaseType.EaseInBack)
			.OnComplete(()=>{
				gameObject.SetActive(false);
				m_Mask.gameObject.SetActive(false);
                // The action runs after the popup and mask are hidden and before the lock is
                // released, so it works on a closed popup and blocks input until it returns.
                if (a_Action != null)
                {
                    a_Action();
                }
				m_Room.m_Scene.m_BottonFlg = true;
			})
		);
	}
    //回転ボタン
    public void RotationButtonClick()
    {
        if (!m_flg)
        {
            return;
        }
        if (!m_Room.m_Scene.m_BottonFlg)
        {
            return;
        }
        // Takes the lock here; the completion of Hide releases it after the rotation has run.
        m_Room.m_Scene.m_BottonFlg = false;

        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
        Hide(() =>
            {
                m_OnFurniture.Rotation();
            });
    }

    //削除ボタン
    public void DeleteButtonClick()
    {
        if (!m_flg)
        {
            return;
        }
        if (!m_Room.m_Scene.m_BottonFlg)
        {
            return;
        }
        m_Room.m_Scene.m_BottonFlg = false;

        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
        Hide(() =>
        {
            // Removal of the furniture is left until the popup is hidden, and the popup only
            // passes along the furniture record it was given.
            m_Room.DestroyOnFuniture(m_OnFurniture.m_MyFurniture);
        });
    }

    /// <summary>
    /// Does nothing while another input holds the lock; otherwise closes with the cancel sound and
    /// no action.
    /// </summary>
    public void HideByMask()
    {
        if (!m_Room.m_Scene.m_BottonFlg)
        {
            return;
        }
        m_Room.m_Scene.m_BottonFlg = false;
        //もどるときの効果音をここに
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
        Hide(null);
    }
}
