/*
 * Wraps a StoryPage with the current and total number labels and an optional picture, and passes
 * page data through to it. SetStory copies onNext and onClose into the page, so both must be set
 * before it runs.
 */
using UnityEngine;
using Solnelix.Models;

// ストーリーパネル
public class StoryPanel : MonoBehaviour {
	[SerializeField] private StoryPage	m_Story;
	[SerializeField] private UILabel	m_Now;
	[SerializeField] private UILabel	m_Total;
	[SerializeField] private UITexture	m_Texture;
	[SerializeField] private GameObject	m_Title;

	public System.Action onNext;
	public System.Action onClose;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetStory(int now, int total) {
		if (m_Title != null) {
			// A negative now or total hides the title, but the labels below still show the
			// numbers.
			if (now < 0 || total < 0) {
				m_Title.SetActive(false);
			}
			else {
				m_Title.SetActive(true);
			}
		}
		m_Now.text = now.ToString();
		m_Total.text = total.ToString();
		m_Story.onClick = onNext;
		m_Story.onClose = onClose;
	}

	public void SetPage(int now, int max) {
		m_Story.SetPage(now, max);
	}

	public void SetData(StoryFlagData data, string name, Texture2D texture) {
		m_Story.SetData(data, name);
		if (m_Texture != null) {
			m_Texture.mainTexture = texture;
		}
	}

	private void OnDestroy() {
		if (m_Texture != null) {
			// Drops the texture reference when the panel is destroyed.
			m_Texture.mainTexture = null;
		}
	}
}
