/*
 * Drives the turn plate. Show slides it in with the turn owner's name and seat colour, SetTime
 * starts the countdown label, TimeUpdate refreshes the seconds and plays tick sounds, and Hide
 * slides the plate out. SetTime sets PlateFlg, and Hide and Init clear it, so TimeUpdate only acts
 * between SetTime and Hide.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using Solnelix.MiniGames;
using ZendeTra;

public class DaifugoTurnTimeLimit : MonoBehaviour
{
	[SerializeField]
	private UISprite m_Back;
	[SerializeField]
	private UISprite m_TimeBack;
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_CountdownLabel;
	/// <summary>
	/// Last time passed to SetTime or TimeUpdate. TimeUpdate stores the float it receives, so this
	/// value can keep a fraction that the label drops.
	/// </summary>
	private float PlayerTimeCount;
	
	private bool PlateFlg;

	public void Init()
	{
		PlateFlg = false;
	}

	public IEnumerator Show(int a_TurnGlobalId, int a_time)
	{
		m_CountdownLabel.gameObject.SetActive(false);

		if (a_TurnGlobalId == DaifugoSceneController.Instance.m_Define.MyGlobalId)
		{
			this.m_NameLabel.text = String.Format("キミの番だ！");
		}
		else
		{
			this.m_NameLabel.text = String.Format("{0}さんの番だ！", DaifugoSceneController.Instance.m_RecvData.Players[a_TurnGlobalId].Avatar.Name);
		}

		// Seats 0 to 3 each get a name sprite and a time-back colour; any other id keeps the
		// previous ones.
		switch (a_TurnGlobalId)
		{
			case 0:
				this.m_Back.spriteName = "parts_mf_name_red";
				this.m_TimeBack.color = new Color(0.57f, 0.03f, 0.03f, 1f);
				break;
			case 1:
				this.m_Back.spriteName = "parts_mf_name_blue";
				this.m_TimeBack.color = new Color(0.03f, 0.03f, 0.57f, 1f);
				break;
			case 2:
				this.m_Back.spriteName = "parts_mf_name_purple";
				this.m_TimeBack.color = new Color(0.57f, 0.02f, 0.49f, 1f);
				break;
			case 3:
				this.m_Back.spriteName = "parts_mf_name_green";
				this.m_TimeBack.color = new Color(0.03f, 0.57f, 0.03f, 1f);
				break;
		}

		// Slides the plate to x -300 over 0.2 s; Hide moves it back to x -860.
		HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localPosition", (new Vector3(-300f, -63f, 0f))).Ease(EaseType.EaseOutQuart));

		yield return new WaitForSeconds(0.2f);
	}

	public void SetTime(float a_time)
	{
		this.PlateFlg = true;
		this.PlayerTimeCount = a_time;

		this.m_CountdownLabel.text = String.Format("残り{0:D}秒", (int)this.PlayerTimeCount);
		this.m_CountdownLabel.gameObject.SetActive(true);
	}

	public IEnumerator Hide()
	{
		this.m_CountdownLabel.gameObject.SetActive(false);
		HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localPosition", (new Vector3(-860f, -63f, 0f))).Ease(EaseType.EaseOutQuart));

		PlateFlg = false;

		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>
	/// Returns early when the stored time equals the whole seconds of time. Example after
	/// SetTime(30): 29.7 shows 29 and stores 29.7. Then 29.6 rewrites 29 without a sound, because
	/// the whole seconds match. A drop to 9.9 plays se_countdown, and a drop to 4.9 plays
	/// se_countdown2.
	/// </summary>
	public void TimeUpdate(float time)
	{
		if (!this.PlateFlg)
		{
			return;
		}
		if (this.PlayerTimeCount == (int)time)
		{
			return;
		}
		
		this.m_CountdownLabel.gameObject.SetActive(true);
		this.m_CountdownLabel.text = String.Format("残り{0:D}秒", (int)time);

		if (time <= 5f && (int)this.PlayerTimeCount != (int)time)
		{
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySE("Sound/SE/se_countdown2", 1f, false);
			}
		}
		else if (time <= 10f && (int)this.PlayerTimeCount != (int)time)
		{
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySE("Sound/SE/se_countdown", 1f, false);
			}
		}

		this.PlayerTimeCount = time;
	}
}
