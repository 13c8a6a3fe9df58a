/*
 * Extends UIButton so that a label's color follows the button state: the base class applies its
 * state first, then the label gets the color set in the inspector for that state.
 */
using UnityEngine;

public class ButtonLabel : UIButton
{
	public UILabel m_Label;

	/// <summary>
	/// Channels are written as 0–255 and divided by 255f, so 225/255f is about 0.88.
	/// </summary>
	public Color normalLabel = new Color (225/255f, 255/255f, 255/255f, 255/255f);
	public Color hoverLabel = new Color (225/255f, 200/255f, 150/255f, 255/255f);
	public Color pressedLabel = new Color (183/255f, 163/255f, 123/255f, 255/255f);
	public Color disabledLabel = Color.grey;

	// ボタンコントロールチェンジ
	public override void SetState (State state, bool immediate)
	{
		base.SetState (state, immediate);

		// With no label assigned, only the base behavior runs.
		if (m_Label!=null) {
			switch (state) {
			case UIButtonColor.State.Normal:
				m_Label.color = normalLabel;
				break;
			case UIButtonColor.State.Hover:
				m_Label.color = hoverLabel;
				break;
			case UIButtonColor.State.Pressed:
				m_Label.color = pressedLabel;
				break;
			case UIButtonColor.State.Disabled:
				m_Label.color = disabledLabel;
				break;
			default:
				break;
			}
		}
	}
}
