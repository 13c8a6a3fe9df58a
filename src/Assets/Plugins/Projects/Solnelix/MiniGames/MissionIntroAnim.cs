/*
 * Shows the mission title card at the start of a mini-game. Init fills the sprites and labels,
 * picks a level banner from the current mission id, and hides the parts that appear later.
 * StartAnim then shows the card at zero scale and runs a timed coroutine. The coroutine grows the
 * card and stretches the lower panel from 100 to 300. It then reveals the banner, time limit,
 * teacher and message in turn, and finally flattens the card.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MissionIntroAnim : BaseIntroAnim
{
	[SerializeField]
	private UISprite m_Title;
	[SerializeField]
	private UISprite m_Teacher;
	[SerializeField]
	private UILabel m_TeacherLabel;
	[SerializeField]
	private Transform m_TeacherMessage;
	[SerializeField]
	private UISprite m_MissionLevel;
	[SerializeField]
	private UISprite m_Below;
	[SerializeField]
	private GameObject m_TimeLimit;
	[SerializeField]
	private UILabel m_TimeLimitLabel;

	#region PUBLIC FUNCTION
	public void Init(UIAtlas a_atlas, string a_TitleSprite, string a_TeacherSprite, string a_TeacherMessage, string a_GameMessage)
	{
		m_Title.spriteName = a_TitleSprite;
		m_Teacher.spriteName = a_TeacherSprite;
		m_TeacherLabel.text = a_TeacherMessage;
		m_TimeLimitLabel.text = a_GameMessage;

		Solnelix.Models.MissionData missiondata= SystemManager.Instance.CurrentMission;
		// The level is the hundreds digit of the mission id. For id 2315, (2315/100)%10 = 23%10 =
		// 3, which selects the third banner. Digits outside 1 to 3 leave the sprite name as it
		// was.
		int Level = (missiondata.Id / 100) % 10;

		switch (Level)
		{
			case 1:
				m_MissionLevel.spriteName = "mgm_missiontitle_treaning";
				break;
			case 2:
				m_MissionLevel.spriteName = "mgm_missiontitle_trial";
				break;
			case 3:
				m_MissionLevel.spriteName = "mgm_missiontitle_charange";
				break;
		}

		m_Title.MakePixelPerfect();
		m_Teacher.MakePixelPerfect();
		m_MissionLevel.MakePixelPerfect();

		// Hides everything IShow reveals later, and sets the lower panel to height 100 so the
		// tween can grow it to 300.
		m_Teacher.gameObject.SetActive(false);
		m_TeacherMessage.gameObject.SetActive(false);
		m_Below.height = 100;
		m_TimeLimit.SetActive(false);
		m_MissionLevel.gameObject.SetActive(false);
	}
	#endregion

	#region PROTECTED_FUNCTION
	public override void StartAnim()
	{
		transform.localScale = Vector3.zero;

		gameObject.SetActive(true);
		StartCoroutine(IShow());
	}
	public override float GetAnimTime()
	{
		return 1.8f;
	}
	#endregion

	#region PRIVATE_FUNCTION
	private IEnumerator IShow()
	{
		Transform trans = transform;

		// 大きくなる
		HOTween.To(trans, 0.3f, new TweenParms().Prop("localScale",Vector3.one).Ease(EaseType.EaseOutBack));

		yield return new WaitForSeconds(0.3f);
		
		// レーザー的な
		HOTween.To(m_Below, 0.3f, new TweenParms().Prop("height", 300).Ease(EaseType.EaseOutQuad));

		yield return new WaitForSeconds(0.3f);

		m_TimeLimit.SetActive(true);
		m_MissionLevel.gameObject.SetActive(true);

		// The teacher starts 200 units below and slides up to its local origin in 0.2 seconds.
		m_Teacher.transform.localPosition = new Vector3(0,-200,0);
		m_Teacher.gameObject.SetActive(true);

		HOTween.To(m_Teacher.transform, 0.2f, new TweenParms().Prop("localPosition", Vector3.zero));

		yield return new WaitForSeconds(0.2f);

		m_TeacherMessage.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.8f);

		// The last step squashes the card to zero height; the object itself stays active.
		HOTween.To(trans, 0.3f, new TweenParms().Prop("localScale", new Vector3(1,0,1)));
	}
	#endregion
}
