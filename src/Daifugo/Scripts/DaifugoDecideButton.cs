/*
 * Switches one button between pass and decide modes and, on click, either passes the player's turn
 * or plays the selected cards through the turn manager. m_IsPassMode records the current mode, so
 * the pass animation is not replayed while that mode holds, and the click action depends on it.
 */
using UnityEngine;
using ZendeTra;

public class DaifugoDecideButton : MonoBehaviour
{
	private const string PASS_MODE_ANIM = "ButtonPassModeAnim";
	private const string DECIDE_MODE_ANIM = "ButtonDecideModeAnim";

	[SerializeField] private BoxCollider m_BoxCollider = default(BoxCollider);
	[SerializeField] private Animation m_Anim = default(Animation);
	[SerializeField] private UISprite m_PassMode = default(UISprite);
	[SerializeField] private UISprite m_DecideMode = default(UISprite);

	private bool m_IsPassMode;

	Transform m_Trans;
	Vector3 m_PressedScale;



	//============================================================================
	// メソッド
	//============================================================================
	private void Start()
	{
		m_Trans = transform;
		m_PressedScale = Vector3.one * 0.9f;
		// Starts disabled. Since m_IsPassMode begins false, this plays the pass animation and
		// hides the decide sprite.
		SetMode(false, false);

	}

	public void SetMode(bool a_isEnable, bool a_OK)
	{
		// With the collider disabled the button receives no clicks.
		m_BoxCollider.enabled = a_isEnable;

		// 有効
		if (a_isEnable)
		{
			if (a_OK)
			{
				m_PassMode.color = Color.white;
				m_IsPassMode = false;
				m_Anim.Play(DECIDE_MODE_ANIM);
			}
			else
			{
				m_PassMode.color = Color.white;
				// Already in pass mode, so the animation is not restarted.
				if (m_IsPassMode)
				{
					return;
				}

				m_IsPassMode = true;
				m_Anim.Play(PASS_MODE_ANIM);
			}
		}
		// 無効
		else
		{
			m_PassMode.color = Color.gray;
			if (m_IsPassMode)
			{
				return;
			}

			m_IsPassMode = true;
			m_Anim.Play(PASS_MODE_ANIM);
			m_DecideMode.gameObject.SetActive(false);
		}
	}


	private void OnClick()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_card_ok");
		}

		// Pass
		if (m_IsPassMode)
		{
			StartCoroutine(DaifugoSceneController.Instance.m_TurnManager.PlayerPassTurn());
		}
		// 出し
		else
		{
			DaifugoSceneController.Instance.m_TurnManager.UseSelectedCards();
		}

		// Disabling afterwards turns the collider off, so a second click cannot act until SetMode
		// enables it again.
		SetMode(false, false);
	}
}
