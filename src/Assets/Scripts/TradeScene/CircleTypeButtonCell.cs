/*
 * Plays a selection sound whenever its toggle turns on; turning off stays silent.
 */
using UnityEngine;

public class CircleTypeButtonCell : MonoBehaviour
{
	[SerializeField]private UIToggle _toggle;

	void Start()
	{
		EventDelegate.Add(_toggle.onChange, OnValueChanged);
	}

	public void OnValueChanged()
	{
		if(_toggle.value)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
		}
	}
}
