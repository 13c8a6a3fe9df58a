/*
 * Forwards an NGUI click on this object to the ring's item-click handler.
 */
using UnityEngine;

public class CircleSliderController : MonoBehaviour {
	[SerializeField]
	private CircleMissionController _circleMissionController;

	void OnClick()
	{
		_circleMissionController.OnClickMinigameItem ();
	}
}
