/*
 * Shows a scale-in popup that asks whether to open the sale bag. OK scales it out and then calls
 * the scene's SetSoldMode, while cancel only closes it. m_flg makes Show act only while the popup
 * is hidden and the buttons and Hide act only while it is shown. Init must run before Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class MyRoomSoldBoxOpenPopup : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_Mask;
	private bool m_flg;
	private MyRoomSceneController m_Scene;

	public void Init(MyRoomSceneController a_Scene)
	{
		m_Scene=a_Scene;
		// The half scale is where Show's tween starts.
		this.gameObject.transform.localScale = Vector3.one*0.5f;
	}

	/**
	* 演出
	*/
	public void Show()
	{
		if (m_flg) 
			return;
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
		m_flg = true;
		this.gameObject.transform.localScale = Vector3.one*0.5f;
		this.gameObject.SetActive(true);
		m_Mask.SetActive(true);
		
		HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one)
			.Ease(EaseType.EaseInBack).OnComplete(()=>
			{
			}));
	}

	/**
	* OK
	*/
	public void OkButtonClick()
	{
		if (!m_flg) 
			return;
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		this.Hide(true);
	}

	/**
	* キャンセル
	*/
	public void CancelButtonClick()
	{
		if (!m_flg) 
			return;
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		this.Hide(false);
	}
	
	/**
	* 演出
	*/
	public void Hide(bool l_flg)
	{
		if (!m_flg) 
			return;
		m_flg = false;
		HOTween.To(this.gameObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)
			.Ease(EaseType.EaseInBack).OnComplete(()=>
			{
				m_Mask.SetActive(false);

				// Only OK switches the scene into sale mode, and only after the closing tween
				// ends.
				if(l_flg==true)
					m_Scene.SetSoldMode();

				this.gameObject.SetActive(false);
			}));
	}
}
