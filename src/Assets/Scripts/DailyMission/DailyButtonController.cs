/*
 * Fetches the daily missions on click and opens the monthly bonus popup with them. _isBusy blocks
 * further clicks until the popup's callback or a failed request clears it.
 */
using Solnelix.Models;
using UnityEngine;

public class DailyButtonController : MonoBehaviour
{

	private bool _isBusy;
	// Use this for initialization
	void Start () {
	
		UIEventListener.Get(gameObject).onClick = OnDailyClick;	
	}

	private void OnDailyClick(GameObject go)
	{
		if( _isBusy == false )
		{
			_isBusy = true;
			GlobalUIController.Instance.EnableNaviShield(true);
			// On success, the shield drops before the popup opens; on failure, the OnCompleted
			// handler drops it instead.
			DailyMissionModel.Instance.GetDailyMissionsAsync().ContinueWith( item => {
				var mission_list = item.Result.Missions;
				int totalClearCount    = item.Result.ClearCountThisMonth;
				string itemBundleName  = item.Result.CollectionItemAssetBundleName;
				GlobalUIController.Instance.EnableNaviShield(false);
				PopUp.CreateMonthlyBonusPoup(mission_list, totalClearCount, itemBundleName,
				delegate
				{
					_isBusy = false;//IsBusyのEnableがダイアログよりからならないと困る。。
				});
			}).OnCompleted( result => {
				if ( !result.Success ) {
					GlobalUIController.Instance.EnableNaviShield(false);
					_isBusy = false;//IsBusyのEnableがダイアログよりからならないと困る。。
				} 
			});
		}
	}
}
