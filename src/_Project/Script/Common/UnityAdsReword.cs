using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads のリワード動画の再生（再生結果を finished に渡す）
/// </summary>
public class UnityAdsReword : MonoBehaviour
{
	private const string PLACEMENT_ID = "rewardedVideo";

	private static UnityAdsReword s_Instance;

	public static UnityAdsReword Instance
	{
		get
		{
			if (s_Instance == null)
			{
				var go = new GameObject("UnityAdsReword");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<UnityAdsReword>();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// 再生終了時（ShowResult の値）
	/// </summary>
	public System.Action<int> finished;

	void Awake()
	{
		s_Instance = this;
	}

	public void Play(int scene)
	{
		if (!Advertisement.IsReady(PLACEMENT_ID))
		{
			Debug.Log("UnityAds not ready. scene:" + scene);
			OnResult(ShowResult.Failed);
			return;
		}
		Advertisement.Show(PLACEMENT_ID, new ShowOptions { resultCallback = OnResult });
	}

	private void OnResult(ShowResult result)
	{
		if (finished != null)
		{
			finished((int)result);
		}
	}
}
