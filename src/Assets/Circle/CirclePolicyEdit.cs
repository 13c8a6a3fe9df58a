/*
 * Shows a circle policy as a sprite and lets the user change it through the policy selection
 * popup.
 */
using UnityEngine;
using Beltelio.ServiceCore;

using Solnelix;
using Solnelix.Models;

public class CirclePolicyEdit : MonoBehaviour
{
	[SerializeField]
	private UISprite PolicySprite;

	eCirclePolicyType _PolicyType = eCirclePolicyType.None;
	public eCirclePolicyType PolicyType{
		get{
			return _PolicyType;
		}
		// Every assignment also swaps the sprite. None and any unlisted value show noselect.
		set{
			_PolicyType = value;
			string spriteName = "noselect";
			switch (_PolicyType)
			{
			case eCirclePolicyType.Waiwai:
				spriteName = "policy_waiwai";
				break;
			case eCirclePolicyType.Gattsuri:
				spriteName = "policy_gattsuri";
				break;
			case eCirclePolicyType.Mattari:
				spriteName = "policy_mattari";
				break;
			case eCirclePolicyType.Mypace:
				spriteName = "policy_mypace";
				break;
			}
			PolicySprite.spriteName = spriteName;
		}
	}

	public bool UseNoneSelect = true;

	public void OnChangePolicyButton()
	{
		// The popup gets the current policy and whether None may be chosen. Its result goes
		// through the setter, so the sprite follows.
		PopUp.CreateCirclePolicySelectPopup (PolicyType, UseNoneSelect, (eCirclePolicyType result) =>
		                                     {
			PolicyType = result;
		});
	}
}
