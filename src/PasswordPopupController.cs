using System;
using UnityEngine;

/// <summary>
/// 合言葉の入力パネル（最近使った合言葉から選ぶこともできる）
/// </summary>
public class PasswordPopupController : MonoBehaviour
{
	[SerializeField] UIInput m_Input;
	[SerializeField] LastInputController m_LastInput;

	Action<string> m_OnDecide;

	public void Show(Action<string> onDecide)
	{
		m_OnDecide = onDecide;
		m_Input.value = string.Empty;
		gameObject.SetActive(true);
		if (m_LastInput != null)
		{
			m_LastInput.Create();
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetInput(string word)
	{
		m_Input.value = word;
	}

	public void OnOKTap()
	{
		string word = m_Input.value.Trim();
		if (string.IsNullOrEmpty(word)) { return; }
		Hide();
		if (m_OnDecide != null)
		{
			m_OnDecide(word);
		}
	}

	public void OnCancelTap()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		Hide();
	}
}
