/// <summary>
/// Share result callback; isSuccess defaults to false and msg to null.
/// </summary>
public delegate void ShareComplete(bool isSuccess = false, string msg = null);
