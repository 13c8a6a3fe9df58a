/*
 * When the button starts, sets its title to the monthly request text for the current month. The
 * got-number label is held as a reference and is not written in this code.
 */
using UnityEngine;
using System;

//=========================================================
public class HistoryButtonController : MonoBehaviour
{
	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UILabel _titleLabel;

	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UILabel _gotNumberLabel;

	void Start ()
	{
		DateTime t_Now = DateTime.Today;
		int t_Month = t_Now.Month;
		_titleLabel.text = Solnelix.SR.DailyBoardMonthlyRequest(t_Month);
	}
	
}
