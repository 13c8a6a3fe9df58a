/// <summary>
/// Which bonus a get-item popup shows, four kinds numbered from 0.
/// </summary>
public enum GetItemPopupType {
	MuseumBonus = 0,
	MonthlyQuotaBonus,
	MonthlyCloverBonus,
	LoginTotalBonus,
}
