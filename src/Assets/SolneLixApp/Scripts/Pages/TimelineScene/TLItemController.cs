/*
 * Timeline row: clicking it navigates to the talk scene, EditMode swaps the type icon for a delete
 * button, and SetType chooses the icon for gift, message or both.
 */
using UnityEngine;
using ZendeTra;

public class TLItemController : MonoBehaviour {

	[SerializeField]
	private GameObject m_DeleteBtn;
	[SerializeField]
	private UISprite m_TypeIcon;

	void Start () {
		EditMode(false);
	}

	void OnClick()
	{
		NavigationHelper.Instance.Navigate(typeof(TalkSceneController));
	}

	public void EditMode(bool isOn)
	{
		// Each SetActive is guarded, so objects already in the wanted state are left alone.
		if (isOn) {
			if(m_TypeIcon.gameObject.activeSelf)
			{
				m_TypeIcon.gameObject.SetActive(false);
			}
			if(!m_DeleteBtn.activeSelf)
			{
				m_DeleteBtn.SetActive(true);
			}
		} else {
			if(!m_TypeIcon.gameObject.activeSelf)
			{
				m_TypeIcon.gameObject.SetActive(true);
			}
			if(m_DeleteBtn.activeSelf)
			{
				m_DeleteBtn.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A type not listed keeps its previous sprite, which is still resized pixel-perfect.
	/// </summary>
	public void SetType(TLItemType type)
	{
		switch(type)
		{
		case TLItemType.Gift:
			m_TypeIcon.spriteName = "icon_present";
			break;
		case TLItemType.Message:
			m_TypeIcon.spriteName = "icon_talk";
			break;
		case TLItemType.MessageAndGift:
			m_TypeIcon.spriteName = "icon_talkpresent";
			break;
		}
		m_TypeIcon.MakePixelPerfect();
	}
}
