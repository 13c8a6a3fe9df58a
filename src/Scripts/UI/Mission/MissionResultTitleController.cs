/*
 * Hides a ribbon group on Init, and on Show drops it from 300 units above into place over 0.4
 * seconds with an overshooting ease.
 */
using UnityEngine;

public class MissionResultTitleController : MonoBehaviour
{
	#region Editor Data
	[SerializeField]
	private GameObject m_RibbonGrp = null;
	#endregion

	#region public Method
	public void Init()
	{
		m_RibbonGrp.SetActive(false);
	}

	public void Show()
	{
		var trans = m_RibbonGrp.transform;
		trans.localPosition = new Vector3(0.0f, 300.0f, 0.0f);
		m_RibbonGrp.SetActive(true);
		Holoville.HOTween.HOTween.To(trans, 0.4f,
			new Holoville.HOTween.TweenParms()
			.Prop("localPosition", Vector3.zero)
			.Ease(Holoville.HOTween.EaseType.EaseOutBack));
	}
	#endregion
}
