using System;
using UnityEngine;

/// <summary>
/// ヘッダー/フッターから開くポップアップ(ショートカット、掲示板)の親
/// 閉じ終わったら、指定があれば次のシーンへ移動する
/// </summary>
public class GlobalUIPopupBaseController : MonoBehaviour
{
	[SerializeField]	// フェードさせるウィジェット
	protected UIWidget m_AlphaWidget;

	[SerializeField]	// アニメーション時間
	private float m_AnimTime = 0.2f;

	[SerializeField]	// ポップアップのボタン
	protected UIButton[] m_Buttons;

	private Type m_NextScene;
	private object m_NextParam;

	public bool IsActive
	{
		get { return gameObject.activeSelf; }
	}

	public float AnimTime
	{
		get { return m_AnimTime; }
	}

	/// 表示
	public void Show(bool immediate)
	{
		m_NextScene = null;
		m_NextParam = null;
		if (immediate)
		{
			gameObject.SetActive(true);
			m_AlphaWidget.alpha = 1f;
			SetAllButton(true);
			return;
		}
		ShowAnim();
	}

	/// 非表示 (nextScene があれば閉じた後に移動)
	public void Hide(bool immediate = false, Type nextScene = null, object param = null)
	{
		m_NextScene = nextScene;
		m_NextParam = param;
		if (immediate || !IsActive)
		{
			gameObject.SetActive(false);
			m_NextScene = null;
			m_NextParam = null;
			if (nextScene != null)
			{
				NavigationHelper.Instance.Navigate(nextScene, param);
			}
			return;
		}
		SetAllButton(false);
		HideAnim();
	}

	/// ボタンの有効化 (遷移中のロック)
	public void SetEnableButton(bool enable)
	{
		foreach (UIButton btn in m_Buttons)
		{
			if (btn != null)
			{
				btn.enabled = enable;
			}
		}
	}

	/// 名前に name を含むボタンの有効化
	public void SetEnable(string name, bool enable)
	{
		foreach (UIButton btn in m_Buttons)
		{
			if (btn != null && btn.name.Contains(name))
			{
				btn.isEnabled = enable;
			}
		}
	}

	protected void SetAllButton(bool enable)
	{
		SetEnableButton(enable);
	}

	protected virtual void ShowAnim()
	{
		SetAllButton(true);
		gameObject.SetActive(true);
		m_AlphaWidget.alpha = 1f;
		OnShowAnimCompleted();
	}

	protected virtual void HideAnim()
	{
		OnHideAnimCompleted();
	}

	protected void OnShowAnimCompleted()
	{
	}

	protected void OnHideAnimCompleted()
	{
		gameObject.SetActive(false);

		Type next = m_NextScene;
		object param = m_NextParam;
		m_NextScene = null;
		m_NextParam = null;
		// 遮蔽物を下げる (他に開いているポップアップはない)
		GlobalUIController.Instance.OnPopupShieldTap();
		if (next != null && !NavigationHelper.Instance.isCurrentType(next))
		{
			NavigationHelper.Instance.Navigate(next, param);
		}
	}
}
