/*
 * Refreshes the protected and equipped markers on every list in the tab.
 */
using Solnelix;
using Solnelix.Models;

public class BaseSelectTabController : ClosetTabController
{
	public override void RefreshEquipmentProtectStatus() 
	{
		// The typed foreach casts each list and throws if one is not a BaseSelectListController.
		foreach (BaseSelectListController select in m_Lists) {
			select.RefreshProtectedAndEquippedStatus();
		}
	}
}
