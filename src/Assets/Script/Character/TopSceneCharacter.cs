/*
 * Drives the player avatar on the top screen, with a walk animation and looping walk sound while
 * the base movement runs and an idle loop once it arrives. StopWalkAnim plays the stand animation
 * and starts IRunAnim, which waits five seconds, may play a random motion sequence, and restarts
 * itself from that sequence's callback. Start waits for ShareTexture before loading the avatar,
 * and Dispose stops all of this.
 */
using System.Collections;
using UnityEngine;
using ZendeTra;
using Solnelix.Models;

public class TopSceneCharacter : MovableObject
{
	[SerializeField] private AvatarController m_AvatarCtrl;
	[SerializeField] private CharacterAnimeController m_AnimCtrl;

	private Coroutine m_RunAnim;
	/// <summary>
	/// Keeps repeated StartWalkAnim calls from requesting the looping walk sound again;
	/// StopWalkSound clears it.
	/// </summary>
	private bool m_IsSoundOn;
	/// <summary>
	/// Set by Dispose; it makes StartWalkAnim return at once and keeps StopWalkAnim from starting a
	/// new idle loop.
	/// </summary>
	private bool m_IsDispose;

	public float y { get { return m_Trans.localPosition.y; } }

	public void StartWalkAnim()
	{
		if (m_IsDispose)
		{
			return;
		}

		if (m_RunAnim != null)
		{
			StopCoroutine(m_RunAnim);
		}

		PlayWalkSound();
		m_AnimCtrl.PlayImmediate("WalkAnime");
	}

	public void StopWalkAnim()
	{
		m_AnimCtrl.PlayAnime("StandAnime", 0, null);

		if (m_RunAnim != null)
		{
			StopCoroutine(m_RunAnim);
		}

		StopWalkSound();

		// Unity cannot start a coroutine on an inactive GameObject, so the idle loop is skipped
		// there.
		if (!m_IsDispose && gameObject.activeSelf)
		{
			m_RunAnim = StartCoroutine(IRunAnim());
		}
	}

	public void Rotate(bool isFlip)
	{
		Vector3 rot = m_Trans.localEulerAngles;
		if (isFlip)
		{
			rot.y = 180f;
		}
		else
		{
			rot.y = 0f;
		}

		m_Trans.localEulerAngles = rot;
	}

	public override void CancelMove()
	{
		IsArrived = true;
	}

	public IEnumerator Start()
	{
		while (!ShareTexture.Instance.IsInit)
		{
			yield return null;
		}

		CharaDepthController.Instance.RegisterCharaDelta(gameObject);
		
		ShareTexture.Instance.Add(ProfileModel.Instance.CurrentPlayer.Avatar);
		m_AvatarCtrl.LoadAvatar(SystemManager.Instance.CurrentProfile.Avatar);
		m_AvatarCtrl.Refresh();
		ShareTexture.Instance.RegAvatarController(m_AvatarCtrl);

		transform.localScale = new Vector3(NPC.DEFAULT_SCALE, NPC.DEFAULT_SCALE, 1f);
	}

	protected override void Awake()
	{
		base.Awake();
		m_Trans.localPosition = new Vector3(0, -400, 0);
		m_IsDispose = false;
	}

	public void Dispose()
	{
		// Set before StopWalkAnim, so that call only stops the idle loop and the sound instead of
		// starting a new loop.
		m_IsDispose = true;
		StopWalkAnim();
		ShareTexture.Instance.UnregAvatarController(m_AvatarCtrl);
	}

	protected override bool OnStartMove()
	{
		if (base.OnStartMove())
		{
			StartWalkAnim();
			return true;
		}

		return false;
	}

	protected override void OnArrived()
	{
		StopWalkAnim();
		base.OnArrived();
	}

	private IEnumerator IRunAnim()
	{
		m_AnimCtrl.PlayAnime("StandAnime", 0f, null);
		yield return new WaitForSeconds(5f);

		if (TopSceneController.Instance != null
			&& TopSceneController.Instance.RandomMotion)
		{
			var anims = MotionGeneration.Rand();
			m_AnimCtrl.PlayAnimes(anims, () =>
			{
				// If the character is no longer arrived when the motion ends, the loop is not
				// restarted.
				if (IsArrived)
				{
					m_RunAnim = StartCoroutine(IRunAnim());
				}
			});
		}
	}

	private void PlayWalkSound()
	{
		if (!m_IsSoundOn)
		{
			m_IsSoundOn = true;
			SoundManager.Instance.PlaySERetain("Sound/SE/se_walk", 1.0f, true);
		}
	}

	private void StopWalkSound()
	{
		m_IsSoundOn = false;
		SoundManager.Instance.StopSERetain("Sound/SE/se_walk");
	}
}
