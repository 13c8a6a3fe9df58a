/*
 * Shows each seat's bonus damage as a number label and a progress bar, both indexed by local seat
 * id. AddBonus plays the light orb toward the seat, then writes the value DaifugoSceneController
 * received for that player. EffectDamage later drains that bar, but only when the value is
 * positive.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using ZendeTra;


public class DaifugoBonusController : MonoBehaviour
{
	//============================================================================
	// const定数
	//============================================================================
	private const float STEP = 0.2f;		// 1ダメージごと

	//============================================================================
	// SerializeField
	//============================================================================
	[SerializeField] private UIProgressBar[] m_ProgressBar = default(UIProgressBar[]);
	[SerializeField] private UILabel[] m_PointLabel = default(UILabel[]);
	[SerializeField] private DaifugoLightOrb m_LightOrb= default(DaifugoLightOrb);

	private void Start()
	{
		Reset();
	}

	public void Reset()
	{
		// Both arrays are indexed by local seats 0 to 3, so each needs at least four entries.
		for (int i = 0; i < 4; i++)
		{
			m_ProgressBar[i].value = 0f;
			m_PointLabel[i].text = "0";
		}
	}

	public IEnumerator AddBonus(int a_GlobalID)
	{
		int l_LocalID = DaifugoSceneController.Instance.m_Define.GetLocalId(a_GlobalID);
		
		//　ボール表示
		m_LightOrb.Reset();
		yield return StartCoroutine(m_LightOrb.Show());
		// The orb is hidden toward the local seat, so the value is written only after it arrives
		// there.
		yield return StartCoroutine(m_LightOrb.Hide(l_LocalID));

		int l_Bornus = DaifugoSceneController.Instance.m_RecvData.BornusDamage[a_GlobalID];
		m_PointLabel[l_LocalID].text = l_Bornus.ToString();
		// Ten points fill the bar, so a bonus of 4 sets it to 0.4.
		m_ProgressBar[l_LocalID].value = l_Bornus / 10f;
	}

	public bool EffectDamage(int a_LocalID)
	{
		int l_GlobalID = DaifugoSceneController.Instance.m_Define.GetGlobalId(a_LocalID);
		
		// A zero or negative bonus leaves the bar as it is and reports false.
		if (DaifugoSceneController.Instance.m_RecvData.BornusDamage[l_GlobalID] <= 0)
		{
			return false;
		}

		// ダメージ表示
		HOTween.To(m_ProgressBar[a_LocalID], 0.3f, new TweenParms().Prop("value", 0).Ease(EaseType.Linear));
		// The tween drains the bar over 0.3s while this returns at once; true tells the caller an
		// effect was started.
		return true;
	}
}
