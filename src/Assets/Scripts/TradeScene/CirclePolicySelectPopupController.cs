/*
 * Lets the player pick a circle policy or circle request type from toggle rows. OnSet chooses the
 * mode, texts and visible rows from the passed dictionary and turns on the preselected toggle;
 * Start lays the rows out over a few frames and pops the frame in. Closing through OnBackTap or
 * OnClickSort reads the toggle that is on, maps its parent row name back to an enum value, passes
 * it to the result callback for the current mode, then closes and restores the back key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CirclePolicySelectPopupController : PopupBase
{
	[SerializeField]private UILabel	m_Title;
	[SerializeField]private UILabel	m_Text;

	[SerializeField]
	protected GameObject m_Base;
	
	[SerializeField]
	protected Camera m_Camera;

	[SerializeField]private UIToggle[]	m_PolicyToggles;
	[SerializeField]private UIToggle[]	m_RequestToggles;

	[SerializeField]private UIButton	m_OkButton;

	[SerializeField]private UITable		m_table;
	[SerializeField]private UIGrid		m_grid;

	/// <summary>
	/// Both start as empty delegates so OnBackTap can invoke them without a null check; the
	/// caller's Result action is added with +=.
	/// </summary>
	private Action<eCirclePolicyType> m_PolicyEndAction = new Action<eCirclePolicyType>((eCirclePolicyType a) => {});
	private Action<eCircleRequestType> m_RequestEndAction = new Action<eCircleRequestType>((eCircleRequestType a) => {});

	private eSelectMode m_mode;

	public enum eSelectMode
	{
		CirclePolicy,
		CircleRequest,
	}

	void Start()
	{
		StartCoroutine(setPosition());

		SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
		m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
		Holoville.HOTween.HOTween.To( m_Base.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBack));
	}

	/// <summary>
	/// Each yield waits one frame, so the grid is laid out, then moved to the origin, then the
	/// table is relaid around it on later frames.
	/// </summary>
	private IEnumerator setPosition()
	{
		m_grid.Reposition();
		yield return 0;
		m_grid.transform.localPosition = Vector3.zero;
		yield return 0;
		m_table.Reposition();
		yield return 0;
	}

	public override void OnSet(object data)
	{
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;

		var d = data as Dictionary<string, object>;
		// UseNone, Mode and Select must be present in both modes, since indexing a missing key
		// throws; UseNoSelect is read only in request mode.
		bool usenone = (bool)d["UseNone"];

		m_mode = (eSelectMode)(int)d["Mode"];
		if(m_mode == eSelectMode.CirclePolicy)
		{
			m_Title.text = Solnelix.SR.CircleOptionPolicyTitle;
			m_Text.text = Solnelix.SR.CircleOptionPolicyMsg;

			var act = d["Result"] as Action<eCirclePolicyType>;
			if(act != null)	this.m_PolicyEndAction += act;

			var select = (eCirclePolicyType)(int)d["Select"];
			// Select is 1-based against the toggle array: a Select value of 1 turns on
			// m_PolicyToggles[0].
			m_PolicyToggles[((int)select)-1].value = true;

			foreach(var rt in m_RequestToggles)
			{
				rt.transform.parent.gameObject.SetActive(false);
			}
			foreach(var pt in m_PolicyToggles)
			{
				pt.transform.parent.gameObject.SetActive(true);
			}
			if(!usenone)
			{
				// Without UseNone the fifth row is hidden, and a preselected None falls back to
				// turning on the first toggle.
				m_PolicyToggles[4].transform.parent.gameObject.SetActive(false);
				if(select == eCirclePolicyType.None)
				{
					m_PolicyToggles[0].value = true;
				}
			}
		}
		else
		{
			m_Title.text = Solnelix.SR.CircleOptionRequestTitle;
			m_Text.text = Solnelix.SR.CircleOptionRequestMsg;

			bool usenoselect = (bool)d["UseNoSelect"];
			var act = d["Result"] as Action<eCircleRequestType>;
			if(act != null)	this.m_RequestEndAction += act;
			
			var select = (eCircleRequestType)(int)d["Select"];
			m_RequestToggles[((int)select)-1].value = true;

			foreach(var pt in m_PolicyToggles)
			{
				pt.transform.parent.gameObject.SetActive(false);
			}
			foreach(var rt in m_RequestToggles)
			{
				rt.transform.parent.gameObject.SetActive(true);
			}
			if(!usenoselect)
			{
				// The third request row is hidden without UseNoSelect, the fourth without UseNone.
				m_RequestToggles[2].transform.parent.gameObject.SetActive(false);
			}
			if(!usenone)
			{
				m_RequestToggles[3].transform.parent.gameObject.SetActive(false);
				if(select == eCircleRequestType.None)
				{
					m_RequestToggles[0].value = true;
				}
			}
		}
	}
	
	public override void Config(int baseCameraDepth, Vector3 position){
		m_Camera.depth += baseCameraDepth;
		this.transform.localPosition = position;
	}

	protected override void Initialize()
	{
		base.Initialize();
	}

	public void OnBackTap()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		
		Holoville.HOTween.HOTween.To( m_Base.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.zero).Ease(Holoville.HOTween.EaseType.EaseInBack).OnComplete(
			delegate()
			{
				if(m_mode == eSelectMode.CirclePolicy)
				{
					m_PolicyEndAction(GetSelectPolicy());
				}
				else
				{
					m_RequestEndAction(GetSelectRequest());
				}

				Close(Beltelio.UI.CloseType.Ok);

				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
			}));
	}

	/// <summary>
	/// The opt value is ignored; any sort click closes with the current selection.
	/// </summary>
	void OnClickSort(int opt)
	{
		OnBackTap();
	}

	public eCircleRequestType GetSelectRequest()
	{
		// Returns for the first toggle that is on with a parent row named Auto, Judge or No; an on
		// toggle under any other name is passed over, and None comes back when nothing matches.
		foreach(var req in m_RequestToggles)
		{
			if(req.value)
			{
				if(req.transform.parent.name == "Auto")
				{
					return eCircleRequestType.Auto;
				}
				else if(req.transform.parent.name == "Judge")
				{
					return eCircleRequestType.Judge;
				}
				else if(req.transform.parent.name == "No")
				{
					return eCircleRequestType.No;
				}
			}
		}
		return eCircleRequestType.None;
	}

	public eCirclePolicyType GetSelectPolicy()
	{
		// Same lookup as GetSelectRequest over the policy rows Waiwai, Mattari, Gattsuri and
		// MyPace, the last mapping to Mypace.
		foreach(var pol in m_PolicyToggles)
		{
			if(pol.value)
			{
				if(pol.transform.parent.name == "Waiwai")
				{
					return eCirclePolicyType.Waiwai;
				}
				else if(pol.transform.parent.name == "Mattari")
				{
					return eCirclePolicyType.Mattari;
				}
				else if(pol.transform.parent.name == "Gattsuri")
				{
					return eCirclePolicyType.Gattsuri;
				}
               	else if(pol.transform.parent.name == "MyPace")
               	{
               		return eCirclePolicyType.Mypace;
               	}
			}
		}
		return eCirclePolicyType.None;
	}
	
	public void OnButtonClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
	}
}
