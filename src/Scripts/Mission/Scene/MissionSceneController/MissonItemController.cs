/*
 * Drives one mission button in a list. SetData fills its sprite and stamina cost from a
 * MissionData, and the enable and disable methods and the slide or fade tweens control whether it
 * can be tapped. Each frame it asks the scene's MatchingCheck about its mission ID and plays the
 * notice in or out only when that state changes.
 */
using UnityEngine;
using Holoville.HOTween;
using Solnelix.Models;
using ZendeTra;

public class MissonItemController : MissionBaseListItem
{
	public const float ANIM_TIME = 0.3f;

	[SerializeField] private GameObject m_Stamina = null;
	[SerializeField] private UILabel m_StaminaLabel = null;
	[SerializeField] private MatchingNotice m_Notice = null;

	private bool m_IsMatching = false;

	#region MONOBEHAVIOUR METHODS

	void Start()
	{
		m_IsMatching = false;
		
		if (m_Notice != null)
		{
			m_Notice.Out();
		}
		
	}

	[SerializeField] private GameObject m_Cursor = null;
	void Update()
	{
		if (m_Cursor != null)
		{
			m_Cursor.SetActive(m_Button.isEnabled);
		}

		if (m_Notice == null) return;

		// Read every frame through the scene singleton, so the current page must be a
		// MissionSceneController.
		bool isMatching = ZendeTra.MissionSceneController.Instance.Matching.IsMatching(m_Data.Id);

		if (isMatching != m_IsMatching)
		{
			if (isMatching)
			{
				m_Notice.In();
			}
			else
			{
				m_Notice.Out();
			}

			m_IsMatching = isMatching;
		}
	}

	#endregion

	private MissionData m_Data;

	public MissionData GetData()
	{
		return m_Data;
	}

	public override void SetData(object data)
	{
		m_Data = data as MissionData;
		// The hundreds digit of the ID picks the mode: Id 2105 gives 21 % 10 = 1, so stamina is
		// shown. Other modes leave m_Stamina as it was.
		int mode = (m_Data.Id / 100) % 10;
		UISprite sp = m_Widget as UISprite;
		sp.spriteName = m_Data.AssetBundleName;
		m_Button.normalSprite = m_Data.AssetBundleName;

		switch (mode)
		{
			case 1:
			case 2:
			case 3:
				m_Stamina.SetActive(true);
				m_StaminaLabel.text = m_Data.RequiredStamina.ToString();
				break;
		}

		sp.MakePixelPerfect();
	}

	public void SetVisibleOnly()
	{
		m_Widget.alpha = 1;
		// A force-disabled button stays off; only the alpha changes.
		if (!m_ForceDisable)
		{
			m_Button.isEnabled = false;
		}
	}

	public void Enable()
	{
		m_Widget.alpha = 1;
		if (!m_ForceDisable)
			m_Button.isEnabled = true;
	}

	public void Disable()
	{
		m_Widget.alpha = 0;
		m_Button.isEnabled = false;
	}

	private bool m_ForceDisable = false;
	public void ForceDisable(bool value)
	{
		m_ForceDisable = value;
		if (value) m_Button.isEnabled = false;
	}

	#region CONTENT MOTION

	/// <summary>
	/// If the item sits right of x=0, as after Hide, it slides back and returns true; otherwise it
	/// is enabled in place and returns false.
	/// </summary>
	public bool Show()
	{
		Transform trans = transform;
		Vector3 pos = trans.localPosition;

		if (pos.x > 0)
		{
			m_Widget.alpha = 1;
			pos.x = 0f;

			HOTween.To(trans, ANIM_TIME, new TweenParms()
				.Prop("localPosition", pos)
				.Ease(EaseType.EaseOutBack)
				.OnComplete(() =>
				            {
					m_Button.enabled = true;
				}));

			return true;
		}
		else
		{
			Enable();
			return false;
		}
	}

	public void Back()
	{
		m_Widget.alpha = 0;

		HOTween.To(m_Widget, ANIM_TIME, new TweenParms()
			.Prop("alpha", 1)
			.Ease(EaseType.EaseOutBack)
			.OnComplete(() =>
			            {
				m_Button.enabled = true;
			}));
	}

	public void Hide()
	{
		m_Widget.alpha = 1;
		Transform trans = transform;
		Vector3 pos = trans.localPosition;
		// Slides 550 units right, leaving x above 0 so a later Show slides it back.
		pos.x += 550f;

		HOTween.To(transform, ANIM_TIME, new TweenParms()
			.Prop("localPosition", pos)
			.Ease(EaseType.EaseInBack)
			.OnComplete(() =>
			            {
				m_Button.enabled = true;
			}));
	}

	#endregion
}
