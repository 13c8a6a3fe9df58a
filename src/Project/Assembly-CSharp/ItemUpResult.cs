/// <summary>
/// Four success grades: Success, BigSuccess, DBigSuccess and SuperSuccess.
/// </summary>
public enum ItemUpResult {
	Success,
	BigSuccess,
	DBigSuccess,
	SuperSuccess,
}
