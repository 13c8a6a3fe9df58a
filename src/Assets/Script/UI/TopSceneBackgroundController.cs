/*
 * Turns presses, drags and clicks on the background collider into movement events that carry
 * positions in the character's parent space. A press sends a pressed event and starts a short
 * countdown that sends move-started; later drags send move-changed, and release sends move-ended.
 * Init loads the three atlases of the current my-page background, and Start waits for them and
 * assigns them to every sprite under the background, front and event objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

public class TopSceneBackgroundController : MonoBehaviour
{
	/// <summary>
	/// Hold time, in seconds, before a press turns into a move-started event.
	/// </summary>
	private const float DELAY_TIME = 0.1f;

	// for move touch
	[SerializeField] private Camera m_Camera = null;
	[SerializeField] private Transform m_Character = null;
	[SerializeField] private BoxCollider m_BoxCollider = null;
	[SerializeField] private GameObject[] m_Buttons = null;

	[SerializeField] private GameObject		m_BG = null;
	[SerializeField] private GameObject		m_Front = null;
	[SerializeField] private GameObject[]	m_Event = null;

	/// <summary>
	/// Three load requests in fixed order (base, ornament, event); SetAtlas reads them by index 0,
	/// 1 and 2.
	/// </summary>
	private List<SLoadObj>	m_Loader = null;
	private bool m_Loaded = false;

	public bool IsLoaded { get { return m_Loaded; } }

	public static TopSceneBackgroundController Instance { get; private set; }

	public System.Action<Vector3> OnMoveStarted;
	public System.Action<Vector3> OnMoveChanged;
	public System.Action<Vector3> OnPressed;
	public System.Action<Vector3> OnClicked;
	public System.Action OnMoveEnded;
	
	public bool IsSendStartMove { get; private set; }
	public bool IsTouching { get; private set; }
	public bool IsStarted { get; private set; }

	/// <summary>
	/// Null while no countdown runs, so a second press during a running countdown does not start
	/// another.
	/// </summary>
	private IEnumerator m_CountdownCoroutine = null;

	public void SetEnable(bool isEnable)
	{
		m_BoxCollider.enabled = isEnable;
	}

	public void OnPress(bool isPress)
	{
		if (isPress)
		{
			IsSendStartMove = false;
			IsTouching = true;
			IsStarted = false;
			SendPressedEvent();

			if (m_CountdownCoroutine == null)
			{
				m_CountdownCoroutine = ICountdown();
				StartCoroutine(m_CountdownCoroutine);
			}
		}
		else
		{
			IsTouching = false;
			IsStarted = false;

			if (m_CountdownCoroutine != null)
			{
				StopCoroutine(m_CountdownCoroutine);
				m_CountdownCoroutine = null;
			}

			// Sent on every release, even when the hold ended before move-started fired.
			SendMoveEndedEvent();
		}
	}

	public void OnDrag(Vector2 delta)
	{
		if (IsStarted)
		{
			// Only drag deltas longer than 8 update the destination; shorter ones send nothing.
			if (delta.magnitude > 8f)
			{
				SendMoveChangedEvent();
			}
		}
		else
		{
			// Dragging before the countdown finishes clears IsTouching but leaves the countdown
			// running.
			IsTouching = false;
		}
	}

	public void OnClick()
	{
		if (OnClicked != null)
		{
			var pos = CalcDestinationPosition();
			OnClicked(pos);
		}
	}

	/// <summary>
	/// Builds the atlas paths from the background id and number, e.g. bgId 2 and no 0 give
	/// Textures/MyPageTexture/Background002/bg_Lobby00, and queues one ResourceManager request per
	/// path.
	/// </summary>
	private void Load(int bgId, int no)
	{
		m_Loaded = false;
		m_Loader = new List<SLoadObj>();
		string path     = "Textures/MyPageTexture/Background{0}/bg_Lobby{1}";
		string ornaPath = "Textures/MyPageTexture/Background{0}/bg_Lobbyn{1}";
		string evePath  = "Textures/MyPageTexture/Background{0}/myp_bg_dailyev{1}";

		if (m_Loader == null)
		{
			m_Loaded = true;
			var atlas1 = Resources.Load<UIAtlas>(string.Format(path, bgId.ToString("000"), no.ToString("00")));
			var atlas2 = Resources.Load<UIAtlas>(string.Format(ornaPath, bgId.ToString("000"), no.ToString("00")));
			var atlas3 = Resources.Load<UIAtlas>(string.Format(evePath, bgId.ToString("000"), no.ToString("00")));

			SetAllSpriteAtlas(m_BG, atlas1);
			SetAllSpriteAtlas(m_Front, atlas2);
			for (int i = 0; i < m_Event.Length; ++i)
			{
				SetAllSpriteAtlas(m_Event[i], atlas3);
			}
			return;
		}

		{
			string loadPath = string.Format(path, bgId.ToString("000"), no.ToString("00"));
			string idStr    = string.Format("{0}{1}", "bg_Lobby", no.ToString("00"));
			var loader      = ResourceManager.Instance.LoadRequestStr(loadPath, idStr, EResDataType.UIATLAS, false);
			m_Loader.Add(loader);
		}
		{
			string loadPath = string.Format(ornaPath, bgId.ToString("000"), no.ToString("00"));
			string idStr    = string.Format("{0}{1}", "bg_Lobbyn", no.ToString("00"));
			var loader      = ResourceManager.Instance.LoadRequestStr(loadPath, idStr, EResDataType.UIATLAS, false);
			m_Loader.Add(loader);
		}
		{
			string loadPath = string.Format(evePath, bgId.ToString("000"), no.ToString("00"));
			string idStr    = string.Format("{0}{1}", "myp_bg_dailyev", no.ToString("00"));
			var loader      = ResourceManager.Instance.LoadRequestStr(loadPath, idStr, EResDataType.UIATLAS, false);
			m_Loader.Add(loader);
		}
	}

	/// <summary>
	/// Assigns the atlas to every UISprite under obj, inactive children included; a null atlas
	/// detaches them.
	/// </summary>
	private void SetAllSpriteAtlas(GameObject obj, UIAtlas atlas)
	{
		if (obj == null) return;

		var sprites = obj.GetComponentsInChildren<UISprite>(true);
		if (sprites != null)
		{
			foreach (var sprite in sprites)
			{
				if (sprite != null)
				{
					sprite.atlas = atlas;
				}
			}
		}
	}

	private void SetAtlas()
	{
		if (m_Loader == null) return;

		var atlas1 = m_Loader[0].getUIAtlas();
		var atlas2 = m_Loader[1].getUIAtlas();
		var atlas3 = m_Loader[2].getUIAtlas();

		SetAllSpriteAtlas(m_BG, atlas1);
		SetAllSpriteAtlas(m_Front, atlas2);
		for (int i = 0; i < m_Event.Length; ++i)
		{
			SetAllSpriteAtlas(m_Event[i], atlas3);
		}
	}

	/// <summary>
	/// Sprites are detached before each resource is released, and the list is emptied so a second
	/// call releases nothing.
	/// </summary>
	public void ReleaseAtlas()
	{
		if (m_Loader == null) return;

		for (int i = 0; i < m_Loader.Count; ++i)
		{
			SetAllSpriteAtlas(m_BG, null);
			SetAllSpriteAtlas(m_Front, null);
			for (int j = 0; j < m_Event.Length; ++j)
			{
				SetAllSpriteAtlas(m_Event[j], null);
			}

			if (m_Loader[i] != null)
			{
				ResourceManager.Instance.Release(m_Loader[i].resourceId);
			}
		}
		m_Loader.Clear();
	}

	/// <summary>
	/// If this has not run before Start, Start finds no loaders, assigns nothing and still sets
	/// IsLoaded.
	/// </summary>
	public void Init()
	{
		Instance = this;

		var id = MyPageModel.Instance.GetCurrentMyPageBackgroundId();
		// Ids above zero are shifted down by one, so 3 loads folder Background002 and 0 stays 0.
		if (id > 0) id--;
		var no = 0;

		Load(id, no);
	}

	/// <summary>
	/// Waits for each loader in turn, one frame at a time, before the atlases are assigned.
	/// </summary>
	IEnumerator Start()
	{
		if (m_Loader != null)
		{
			for (int i = 0; i < m_Loader.Count; ++i)
			{
				while (!m_Loader[i].isLoaded)
				{
					yield return null;
				}
			}
		}
		SetAtlas();
		m_Loaded = true;
	}

	private void SendPressedEvent()
	{
		if (OnPressed != null)
		{
			var pos = CalcDestinationPosition();
			OnPressed(pos);
		}
	}

	public void SendMoveStartedEvent()
	{
		if (OnMoveStarted != null)
		{
			var pos = CalcDestinationPosition();
			OnMoveStarted(pos);
		}
	}

	private void SendMoveChangedEvent()
	{
		if (OnMoveChanged != null)
		{
			var pos = CalcDestinationPosition();
			OnMoveChanged(pos);
		}
	}

	private void SendMoveEndedEvent()
	{
		if (OnMoveEnded != null)
		{
			OnMoveEnded();
		}
	}

	/// <summary>
	/// Maps the pointer position through the camera into world space, then into the character's
	/// parent space, so results compare directly with the character's localPosition.
	/// </summary>
	private Vector3 CalcDestinationPosition()
	{
		var worldPos = m_Camera.ScreenToWorldPoint(Input.mousePosition);
		return (m_Character.parent.InverseTransformPoint(worldPos));
	}

	private IEnumerator ICountdown()
	{
		yield return new WaitForSeconds(DELAY_TIME);
		IsStarted = true;
		IsSendStartMove = true;
		SendMoveStartedEvent();
	}

	/// <summary>
	/// for local banner
	/// </summary>
	public void SetEnableSpot(string name, bool enable)
	{
		// Matches by substring, so every button whose name contains name is switched.
		for (var i = 0; i < m_Buttons.Length; i++)
		{
			if (m_Buttons[i] != null && m_Buttons[i].name.Contains(name))
			{
				m_Buttons[i].SetActive(enable);
			}
		}
	}
}
