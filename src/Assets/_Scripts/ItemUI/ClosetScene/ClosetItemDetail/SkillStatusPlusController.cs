/*
 * Shows the four avatar stats as bonus values by prefixing each with "+ ", so an HP of 30 reads "+
 * 30".
 */
using UnityEngine;

public class SkillStatusPlusController : AvatarStatusController 
{
	public override void SetStatus(AvatarStatusController.AvatarStatus status)
	{
		string plus = "+ ";
		_HPLabel.text 		= plus + status.HP.ToString();
		_TechnicLabel.text 	= plus + status.Technic.ToString();
		_PowerLabel.text 	= plus + status.Power.ToString();
		_LuckLabel.text 	= plus + status.Luck.ToString();
	}
}
