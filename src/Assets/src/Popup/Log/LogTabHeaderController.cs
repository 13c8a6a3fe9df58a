/*
 * Tab header for the chat log. It plays a select sound on click and swaps its background sprite
 * and depth according to whether the tab is on. Depths are offsets from the value captured in
 * Awake, so the on tab draws four levels above the off tabs.
 */
using Candlelight.UI;
using UnityEngine;

/// <summary>
/// タブのボタンコントロール.
/// </summary>
public class LogTabHeaderController : BaseTabHeaderController 
{
	#region クラス変数
	[SerializeField] private Transform m_Log;
	[SerializeField] private GameObject m_Notice;
	#endregion

	#region インスタンス変数
	//-> ( Editor.TabsのButton )////////////////////////////////////////
	/// <summary>
	/// タブヘッダーコンポーネント(UIButton)
	/// </summary>
	private UIButton _uiButton;
	/// <summary>
	/// Looks up the UIButton on first use and caches it for later calls.
	/// </summary>
	public UIButton uiButton 
	{
		get {
			if (_uiButton!=null) {
				return _uiButton;
			}
			return _uiButton = this.GetComponent<UIButton>();
		}
	}

	public Transform GetLogPage { get { return m_Log; } }
	//<- ( Editor.TabsのButton )////////////////////////////////////////
    private bool IsClick;
	#endregion

    private int depth;

    private void Awake() {
        // The depth is captured before any state change, so the on and off depths stay relative to
        // the background's own depth instead of growing on each switch.
        depth = m_Background.depth;
    }
	//------------------------------------------------------------------
	// 初期化処理
	//------------------------------------------------------------------
	private void Start () {
		if(m_Notice!=null) {
			m_Notice.SetActive (false);
		}
		// With no tween target, the button does not tint anything on hover or press; the look
		// comes only from SetTabBackground.
		uiButton.tweenTarget = null;
		EventDelegate.Add(uiButton.onClick, onClick);
	}

	/// <summary>
	/// タブ切り替え.
	/// </summary>
	private void onClick() {
        // IsClick lets the sound play once until SetTabBackground clears it on the next on/off
        // change.
        if (!IsClick) {
            IsClick = true;
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f, false);
        }
    }

	/// <summary>
	/// 背景部分の設定.
	/// </summary>
	protected override void SetTabBackground () {
        IsClick = false;
        if (IsOn) {
            m_Background.spriteName = "tab_closet_on";
            m_Background.depth = 5 + depth;
        }
		else {
            m_Background.spriteName = "tab_closet_off";
            m_Background.depth = 1 + depth;
        }
	}

	/// <summary>
	/// お知らせ点灯の有無.
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void SetNotice(bool active) {
		if(m_Notice!=null) {
			m_Notice.SetActive (active);
		}
	}
}
