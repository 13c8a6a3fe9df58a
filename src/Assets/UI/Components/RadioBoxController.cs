/*
 * Switches one radio button's look between checked and unchecked by swapping the background sprite
 * name and the label colour, and records the state in IsCheck.
 */
using UnityEngine;

/// <summary>
/// ラジオボックスコントローラ
/// チェックボックスラベルのコンポーネント
/// </summary>
public class RadioBoxController : MonoBehaviour
{
	private const string BG_ON = "btn_cream_on";
	private const string BG_OFF = "btn_cream";

	[SerializeField] private UILabel m_Label;
	[SerializeField] private UISprite m_Background;
	[SerializeField] private UIButton m_Button;

	/// <summary>
	/// Channel values from 0 to 255 are divided by 255 to fit Color's 0–1 range.
	/// </summary>
	private static Color COLOR_ON = new Color(254/255.0f, 230/255.0f, 106/255.0f);
	private static Color COLOR_OFF = new Color(74/255.0f, 52/255.0f, 40/255.0f);

	public bool IsCheck { get; private set; }

	/// <summary>
	/// ボタンのコールバックを登録します
	/// </summary>
	/// <param name="onTap">ボタンハンドラ</param>
	public void Init(EventDelegate.Callback onTap)
	{
		// Every box starts unchecked before its tap handler is added to onClick.
		SetCheck (false);
		EventDelegate.Add (m_Button.onClick, onTap);
	}

	public void SetCheck(bool check)
	{
		if (check)
		{
			m_Background.spriteName = BG_ON;

			m_Label.color = COLOR_ON;
		}
		else
		{
			m_Background.spriteName = BG_OFF;

			m_Label.color = COLOR_OFF;
		}
		IsCheck = check;
	}
}
