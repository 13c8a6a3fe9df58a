using System;
using UnityEngine;

/// <summary>
/// 日時の表示ラベル（期間・終了日など）
/// </summary>
public class DateTimeLabel : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Label;
	[SerializeField]
	private string m_Format = "yyyy/MM/dd HH:mm";

	public void SetData(DateTime a_Date)
	{
		UILabel l_Label = m_Label != null ? m_Label : GetComponent<UILabel>();
		if (l_Label == null) return;
		l_Label.text = a_Date.ToString(string.IsNullOrEmpty(m_Format) ? "yyyy/MM/dd HH:mm" : m_Format);
	}
}
