/// <summary>
/// The platform's resource loaders that SLoad names through its aliases (ResData, ResDataNative).
/// </summary>
public static class EResData
{
	public static class LoadAsset
	{
	}

	public static class LoadAssetNative
	{
	}
}
