using UnityEngine;

/// <summary>
/// Noti school cell controller.
/// </summary>
public class NotiSchoolCellController : MonoBehaviour
{
	[SerializeField] private UISprite _teacherIcon;
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UILabel _infoLabel;
	[SerializeField] private UISprite _giftIcon;
	[SerializeField] private UILabel _timeSpanLabel;
    [SerializeField] private Transform _alertMarkTrans;

	/// <summary>
	/// Uses the cell data.
	/// </summary>
	/// <param name="nsData">Ns data.</param>
	public void UpdateCellData (NotiSchoolData nsData)
	{
        // The sender label is fixed text; SchoolItem must be set before this call.
        _alertMarkTrans.gameObject.SetActive(nsData.isNew);
		_nameLabel.text = "ハーディー校長から";
		_infoLabel.text = nsData.SchoolItem.Title;
		_timeSpanLabel.text = UserSettings.DateDiff (nsData.SchoolItem.LocalTime);
	}
}
