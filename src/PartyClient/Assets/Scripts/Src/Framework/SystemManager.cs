using System.Collections.Generic;
using System.Linq;
using Solnelix.MiniGames;
using Solnelix.Models;

/// <summary>
/// アプリ全体の状態：現在のプレーヤー、選んだミッション、ミッション前の記録、チャットの窓口
/// </summary>
public class SystemManager
{
	private static SystemManager _sInstance;

	public static SystemManager Instance
	{
		get { return _sInstance ?? (_sInstance = new SystemManager()); }
	}

	private readonly Dictionary<int, int> _lastTeamIndex = new Dictionary<int, int>();
	private TalkController _talkController;

	/// <summary>サインイン・登録</summary>
	public AuthenticationModel Model
	{
		get { return AuthenticationModel.Instance; }
	}

	/// <summary>起動・バージョン確認</summary>
	public AppModel App
	{
		get { return AppModel.Instance; }
	}

	public PlayerProfile CurrentProfile
	{
		get { return ProfileModel.Instance.CurrentPlayer; }
	}

	public PlayerInfo CurrentProfileBasicInfo
	{
		get { return CurrentProfile != null ? CurrentProfile.BasicInfo : null; }
	}

	/// <summary>挑戦中のミッション</summary>
	public MissionData CurrentMission { get; set; }

	/// <summary>直前のチームの並び (プレーヤーID → 位置)</summary>
	public Dictionary<int, int> LastTeamIndex
	{
		get { return _lastTeamIndex; }
	}

	/// <summary>ミッション開始前の熟練度</summary>
	public CacheMiniGameMastery CacheMastery { get; private set; }

	/// <summary>ミッション開始前のノルマ</summary>
	public List<NormaData> CacheNormas { get; private set; }

	/// <summary>
	/// 結果画面で差分を見せるため、ミッション開始前の熟練度とノルマを覚えておく
	/// </summary>
	public void CacheMissionData()
	{
		var mission = CurrentMission;
		var mastery = mission != null && mission.Class != null ? mission.Class.Mastery : null;
		CacheMastery = mastery != null
			? new CacheMiniGameMastery(mastery.MasteryLevel, mastery.CurrentExperience, mastery.NextLevelExperience)
			: new CacheMiniGameMastery(0, 0, 0);
		CacheNormas = mission != null ? mission.GetNorma().ToList() : new List<NormaData>();
	}

	public void SetTalkController(TalkController controller)
	{
		_talkController = controller;
	}

	/// <summary>
	/// スタンプ・定型文をチャットへ送る
	/// </summary>
	public void StampClick(MessageTokenType tokenType, string content)
	{
		if (_talkController != null)
		{
			_talkController.StampClick(tokenType, content);
		}
		else
		{
			ChatController.Instance.StampClick(tokenType, content);
		}
	}
}
