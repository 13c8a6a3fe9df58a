/*
 * Saves the chosen sort to PlayerPrefs and passes it to m_Callback as one code, sort order plus
 * ten times direction: 3 and 1 give 13.
 */
using UnityEngine;
using System;
using Beltelio.UI;
using Solnelix;

public class AlertSortController : SortController
{
	public Action<int> m_Callback;

	public void ConfirmButtonClicked() {
		if (m_Callback != null) {
			Debug.Log("ConfirmButtonClicked : " + _sortOrder + ", " + _ascDesOrder);
			PlayerPrefs.SetInt (USER_DEFAULT_SORT_KEY, (int)_sortOrder + (int)_ascDesOrder * 10);
			m_Callback( (int)_sortOrder + (int)_ascDesOrder * 10 );
		}
	}
}
