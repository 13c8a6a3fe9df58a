using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Solnelix.Models;

/// <summary>
/// Shows the skill behind a tapped skill button, with an activate button. If the popup is closed,
/// Show opens it for that index. If it is already open for another index, Show shrinks the content,
/// swaps the data and grows it again; the same index twice does nothing. Activating and closing
/// both go through ClosePopUp. ClosePopUp fades the shadow, shrinks and hides the content, calls
/// UseSkill on the shown button when activating, and resets the shown index to -1. An index of -1
/// means nothing is shown and makes the tap handlers do nothing.
/// </summary>
public class SkillDescriptionPopup : MonoBehaviour
{
	[SerializeField]
	private MinigameMultiHUD m_HUDCtrl;
	
	[SerializeField]
	private GameObject m_Content;

	[SerializeField]
	private GameObject m_Arrow;

	[SerializeField]
	private UISprite m_SkillBG;

	[SerializeField]
	private UISprite m_SkillIcon;

	[SerializeField]
	private UILabel m_SkillName;

	[SerializeField]
	private UILabel m_SkillDescription;

	[SerializeField]
	private UIButton m_ActiveBtn;

	[SerializeField]
	private GameObject m_CloseBtn;

	[SerializeField]
	private UISprite m_Shadow;

	private SkillButton[] m_SkillButtons;
	private SkillData m_Data;
	public int m_ShowButtonID{get; private set;}

	/// <summary>
	/// Arrow position for each button index, for the two buttons 0 and 1.
	/// </summary>
	Vector3[] m_ArrowPos = new Vector3[] { new Vector3(85f , -80f , 0f) , new Vector3(195f , -80f , 0f) };

	public void Init(SkillButton[] a_SkillButtons)
	{
		if (gameObject.activeSelf) { gameObject.SetActive(false); }
		m_ShowButtonID = -1;
		m_SkillButtons = a_SkillButtons;
	}

	//発動ボタン押せるか
	public void BtnActive(bool flg , int button)
	{
		// Passing -1 changes only the activate button and leaves every skill button's shine alone.
		if (button != -1)
		{
			//ボタンが光るかどうか
			m_SkillButtons[button].ShineActive(flg);
		}
		m_ActiveBtn.enabled = flg;

		if (flg)
		{
			m_ActiveBtn.SetState(UIButtonColor.State.Normal,true);
		}
		else
		{
			m_ActiveBtn.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	public void Show(int button , bool a_flg)
	{
		// Reopening the button already shown returns here, so a_flg is not applied in that case.
		if (m_ShowButtonID == button) { return; }
		m_ShowButtonID = button;
		m_Arrow.transform.localPosition = m_ArrowPos[m_ShowButtonID];

		BtnActive(a_flg, m_ShowButtonID);

		//中身がでているなら
		if (gameObject.activeSelf)
		{
			Transform tran = m_Content.transform;
			Sequence seq = new Sequence();

			seq.Append(HOTween.To(tran , 0.3f , new TweenParms().Prop("localScale" , Vector3.zero).Ease(EaseType.EaseOutBack)));
			seq.AppendCallback(() =>
			{
				SetSkillData(m_SkillButtons[m_ShowButtonID].m_SkillDataBase);
			}
			);
			seq.Append(HOTween.To(tran,0.3f,new TweenParms().Prop("localScale",Vector3.one).Ease(EaseType.EaseOutBack)));

			seq.Play();
		}
		else
		{
			SetSkillData(m_SkillButtons[m_ShowButtonID].m_SkillDataBase);
			// The close button stays hidden until the opening tween ends, so it cannot be tapped
			// mid-animation.
			m_CloseBtn.SetActive(false);
			m_Content.transform.localScale = Vector3.zero;
			gameObject.SetActive(true);
			m_Shadow.alpha = 0;

			HOTween.To(m_Shadow, 0.3f, new TweenParms().Prop("alpha", 0.5f));
			HOTween.To(m_Content.transform , 0.3f , new TweenParms().Prop("localScale" , Vector3.one).Ease(EaseType.EaseOutBack)
				.OnComplete(()=>{
					m_CloseBtn.SetActive(true);
			}));
		}
	}

	void SetSkillData(SkillData a_Skill)
	{
		m_Data = a_Skill;
		//スキルアイコンのフレームを差し替え
		Utilities.SetSkillIcon(m_SkillIcon , m_SkillBG , m_Data);
		m_SkillName.text = m_Data.Name;
		m_SkillDescription.text = m_Data.Description;
	}


	public void OnActiveTap()
	{
		//正しくスキルポップアップが開けていないならおかしいので何もしない
		if (m_ShowButtonID == -1) { return; }

		//スキル発動をnrtにできるか
		if (!m_ActiveBtn.enabled) { return; }

		Debug.Log("-----------スキル発動--------------");
		BtnActive(false , m_ShowButtonID);

		if (SoundManager.Instance != null) 
		{
			// Sound ids 1 and 2 each pick a tap sound; any other id plays none.
			if (m_Data.SoundEffectId == 1)
			{
				SoundManager.Instance.PlaySE("Sound/SE/se_btn_skill_tap");
			}
			else if (m_Data.SoundEffectId == 2)
			{
				SoundManager.Instance.PlaySE("Sound/SE/se_btn_skill_tap_02");
			}
		}
		ClosePopUp(true);
	}

	public void OnCloseTap()
	{
		if (m_ShowButtonID == -1) { return; }

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		}
		ClosePopUp();
	}

	public void OnShieldTap()
	{
		OnCloseTap();
	}

	void ClosePopUp(bool activeSkill = false)
	{
		m_CloseBtn.SetActive(false);
		HOTween.To(m_Shadow, 0.3f, new TweenParms().Prop("alpha", 0));
		// UseSkill runs only after the close tween ends, and the shown index is reset even if
		// UseSkill refuses.
		HOTween.To(m_Content.transform,0.3f,new TweenParms().Prop("localScale" , Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() => 
		{
		    gameObject.SetActive(false);
			if (activeSkill)
			{
				if (m_ShowButtonID != -1)
				{
					m_SkillButtons[m_ShowButtonID].UseSkill();
				}
			}
			m_ShowButtonID = -1;
		}));
	}
}
