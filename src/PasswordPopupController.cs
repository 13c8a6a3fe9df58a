using UnityEngine;

/// <summary>
/// 合言葉の入力パネル（最近使った合言葉から選ぶこともできる）
/// </summary>
public class PasswordPopupController : MonoBehaviour
{
	[SerializeField] UIInput m_Input;

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetInput(string word)
	{
		m_Input.value = word;
	}
}
