/*
 * Spawns and tracks the other characters in a shared scene: other players built from profile data,
 * random extras and server-driven talking characters built from NpcData, and teacher prefabs. Each
 * character gets a name tag beside it, and other players also get a warp effect. Every actor is
 * appended to m_NPC, and its index there is the handle that callers and server messages use.
 * Player arrivals are queued in m_NPCInfo and drained by Update, one per m_WaitAppear seconds.
 * FixedUpdate re-layers depth by screen height whenever IsWalk is set. Avatar loads finish in
 * OnLoadEnd callbacks, and these check m_IsDestroy first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solnelix.Models;
using Solnelix.MiniGames;
using Beltelio.Data;
using Holoville.HOTween;

/// <summary>
/// Singleton MonoBehaviour whose Instance is assigned in Awake, so calls through Instance made
/// before this component wakes see null.
/// </summary>
public class NPCManager : MonoBehaviour
{
	[SerializeField] private GameObject m_NPCPrefab;		// NPCのプレハブ
	[SerializeField] private GameObject m_TagPrefab;		// ネームタグのプレハブ
	[SerializeField] private GameObject m_EffPrefab;		// 演出用プレハブ
	[SerializeField] private GameObject m_Parent;			// 親オブジェクト
	[SerializeField] private GameObject m_Player;			// プレイヤー自身
	/// <summary>
	/// Its local position is set every FixedUpdate to the player's position in m_Parent space, so
	/// the player can be sorted in the same list as the NPCs.
	/// </summary>
	[SerializeField] private GameObject m_PlayerNormalize;	// 計算用 (すり抜けを回避する為)
	[SerializeField] private List<GameObject> m_TeachersPrefab;	// 先生のプレハブ
	public static NPCManager Instance
	{
		get;
		private set;
	}
	/// <summary>
	/// Entries are only ever appended in this class, so an index handed out by AddExtra, AddTeacher
	/// or a lookup stays valid for the life of the component.
	/// </summary>
	private List<NPC> m_NPC;			// NPCリスト
	/// <summary>
	/// Scratch list that FixedUpdate rebuilds every step from the visible NPCs plus the player
	/// proxy.
	/// </summary>
	private List<GameObject> m_Visible;
	[SerializeField] private float m_WaitAppear = 1.0f;		// 生成までのウエイト

	/// <summary>
	/// Null until Start has built the player's tag.
	/// </summary>
	public CharaInfo PlayerTag
	{
		get
		{
			if (m_PlayerTag == null)
			{
				return null;
			}
			return m_PlayerTag.GetComponent<CharaInfo>();
		}
	}
	
	/// <summary>
	/// Extra() sets this to false while its parts load is pending and back to true once its actors
	/// have been created; Awake starts it as true.
	/// </summary>
	public bool IsReady
	{
		get;
		set;
	}
	/// <summary>
	/// Dirty flag for depth ordering. Anything that adds or moves an actor sets it, and FixedUpdate
	/// clears it only after a full re-layer.
	/// </summary>
	public bool IsWalk
	{
		get;
		set;
	}

	/// <summary>
	/// Generate picks distinct entries from these 20 positions, so it can place at most 20 actors
	/// in one call.
	/// </summary>
	private Vector3[] FIX_POSITION = 
	{	new Vector3( 300f,-77f,0f),
		new Vector3(-316f, 16f,0f),
		new Vector3(  69f,-180f,0f),
		new Vector3( 200f,-16f,0f),
		
		new Vector3( 703f,11f,0f),
		new Vector3( 823f,-17f,0f),
		new Vector3( 144f,10f,0f),
		new Vector3(-103f,-4f,0f),
		
		new Vector3(-951f,   51f,0f),
		new Vector3(-1430f,-54f,0f),
		new Vector3(-1159f,28f,0f),
		new Vector3(1262f,-151f,0f),
		new Vector3(1144f,66f,0f),
		new Vector3(1037f,-302f,0f),
		new Vector3(-1238f,-224f,0f),
		new Vector3(-623f,-309f,0f),
		new Vector3(-878f,-318f,0f),
		new Vector3(-768f,-255f,0f),
		new Vector3(1445f,-44f,0f),
		new Vector3(903f,-245f,0f)
	};

	/// <summary>
	/// The collections are created here rather than at declaration, so they exist before Start and
	/// before any other script calls in.
	/// </summary>
	void Awake()
	{
		Instance = this;
		m_NPC = new List<NPC>();
		m_NPCInfo = new List<NPCInfo>();
		m_Visible = new List<GameObject>();
		m_Compare = new NPCCompare();
		m_Worker = new List<WorkerNPC>();

		m_ExtraCoroutine = null;
		IsReady = true;
		IsWalk = false;
	}

	/// <summary>
	/// Setting m_IsDestroy makes any OnLoadEnd callback that is still pending release its avatar
	/// instead of building the character.
	/// </summary>
	public void OnDestroy()
	{
		if (m_ExtraCoroutine != null)
		{
			Debug.LogWarning("NPCManager:OnDestroy StopCoroutine Extra");
			StopCoroutine(m_ExtraCoroutine);
		}
		m_IsDestroy = true;
		Debug.Log("NPCManager OnDestroy");
	}

	/// <summary>
	/// Filled in Start, or lazily by SetTag if a tag is created before Start gets that far.
	/// </summary>
	private UIAtlas m_AppealAtlas;

	// Use this for initialization
	IEnumerator Start()
	{
		// Start runs as a coroutine that polls once per frame until the appeal mark atlas is
		// available, and only then fetches the large AppealMark atlas used on tags.
		while (GlobalUIController.Instance.GetAppealMarkAtlas() == null)
		{
			Debug.Log("NPCManager:Loading AppealMark...");
			yield return 0;
		}
		m_AppealAtlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);

		// プレイヤーの名前タグをキャッシュ
		if (m_Player != null)
		{
			AvatarController avatarCtrl = m_Player.GetComponent<AvatarController>();
			PlayerWishList wish = ProfileModel.Instance.CurrentPlayer.PlayerWishList;
			// The player's own tag uses the current profile's AppeaMarkID and wish list; UpdateTag
			// later re-applies these same values.
			m_PlayerTag = SetTag(m_Player, "Player_info", avatarCtrl, SystemManager.Instance.CurrentProfileBasicInfo.AppeaMarkID, wish);
			avatarCtrl.SetName(SystemManager.Instance.CurrentProfileBasicInfo.Name, CharaInfo.AvatarType.MINE);
		}
	}

	GameObject m_PlayerTag;

	List<WorkerNPC> m_Worker;		// サーバーから話をさせるNPC
	/// <summary>
	/// Passed to every load of another player's appearance; nothing in this class changes it.
	/// </summary>
	bool m_NoSkill = true;
	/// <summary>
	/// Set by OnDestroy and Dispose. Every OnLoadEnd callback checks it before touching scene
	/// objects.
	/// </summary>
	bool m_IsDestroy = false;

	/// <summary>
	/// The actor, its effect and its position are created at once, but the NPC is appended to m_NPC
	/// only inside the OnLoadEnd callback. A SearchIndex call made right after AddNPC therefore
	/// finds it only if that callback has already run.
	/// </summary>
	public void AddNPC(MyPageProfile other, Vector3 pos, int playerIndex)
	{	
		if (other == null)
		{
			Debug.Log("AddNPC : null");
			return;
		}
		
		// 動くので子にしない
		GameObject actor = NGUITools.AddChild(m_Parent, m_NPCPrefab);
		AvatarController avatarCtrl = actor.GetComponent<AvatarController>();
		avatarCtrl.LoadAtlas(other.Appearance, m_NoSkill);

		// プレイヤーID取得
		int pc = other.PlayerInfo.Id;
		string name = "PC" + pc;
		actor.name = name;
		actor.transform.localPosition = pos;

		NPC npcCtrl = actor.GetComponent<NPC>();
		// The warp effect stays hidden until the avatar has finished loading, and the callback
		// then shows it.
		GameObject eff = SetEffect(actor, name + "_eff");
		eff.SetActive(false);

		// The facing flag is true for actors left of x = 0, and the actor starts at MIN_SCALE.
		npcCtrl.SetScale(pos.x < 0, NPC.MIN_SCALE);
		npcCtrl.SetEffect(eff);
		avatarCtrl.OnLoadEnd(() => {
			if (m_IsDestroy == false)
			{
				ShareTexture.Instance.Add(other.Appearance, m_NoSkill);
				avatarCtrl.LoadAvatar(other.Appearance, m_NoSkill);
				avatarCtrl.Refresh();
				ShareTexture.Instance.RegAvatarController(avatarCtrl);
				
				eff.SetActive(true);
				
				// Stores the server-side player index that SearchPlayer matches against.
				npcCtrl.Index = playerIndex;
				npcCtrl.In();
				if (ZendeTra.TopSceneController.Instance != null && ZendeTra.TopSceneController.Instance.RandomMotion)
				{
					npcCtrl.RandomAction();
				}
				else
				{
					npcCtrl.Stand();
				}
				npcCtrl.Profile = other;
				npcCtrl.SetToPosition(pos);
				if (m_NPC == null)
				{
					Debug.Log("m_NPC == null");
				}
				else
				{
					m_NPC.Add(npcCtrl);
				}
				CharaDepthController.Instance.RegisterCharaDelta(actor);
				IsWalk = true;

				if (m_NPC == null)
				{
					Debug.Log("m_NPC == null");
				}
				else
				{
					// This is the entry appended just above, because this branch runs only when
					// m_NPC is non-null.
					int added = m_NPC.Count - 1;
					GameObject tag = SetTag(actor, name + "_info", avatarCtrl, m_NPC[added].Profile.PlayerInfo.AppeaMarkID, other.PlayerWish);
					if (tag != null)
					{
						m_NPC[added].Tag = tag.gameObject;
					}
					avatarCtrl.SetName(other.PlayerInfo.Name, CharaInfo.AvatarType.PC);
					// A player with id 42 gets the key "chat_42". CreateForChat, AddOthers and
					// RecvShowChatMessage all use this same key.
					m_NPC[added].ThumbName = "chat_" + m_NPC[added].Profile.PlayerInfo.Id.ToString();
					Color uiColor = ChatController.Instance.GetChatThumbColor(CharaInfo.AvatarType.PC);
					
					LiveThumbTexture.Instance.CreateForChat(m_NPC[added].ThumbName, other.Appearance, uiColor);
					ChatController.Instance.AddOthers(other, m_NPC[added].ThumbName);
				}
			}
			else
			{
				avatarCtrl.Release();
			}
		});
	}

	/// <summary>
	/// Re-dresses an existing slot for a returning player. It unregisters the old appearance,
	/// resets the depth deltas of the effect, tag and body so FixedUpdate assigns them again,
	/// reactivates the object and loads the new atlas. The slot keeps its position, Tag and
	/// ThumbName, and ChangeTag refreshes only the tag's contents. AppearNPC picks the slot by
	/// player id, so the stored ThumbName already matches.
	/// </summary>
	public void ReuseNPC(int index, MyPageProfile other)
	{
		if (IsValidNPC(index) == false)
		{
			return;
		}

		NPC actor = m_NPC[index];
		AvatarController avatarCtrl = actor.GetComponent<AvatarController>();
		ShareTexture.Instance.UnregAvatarController(avatarCtrl);
		avatarCtrl.LoadAtlas(other.Appearance, m_NoSkill);
		
		// プレイヤーID取得
		int pc = other.PlayerInfo.Id;
		string name = "PC" + pc;

		NPC npcCtrl = actor.GetComponent<NPC>();
		Debug.Log("再利用 : " + name);
		if (actor.Effect != null)
		{
			CharaDepthController.Instance.ResetDelta(actor.Effect);
			actor.Effect.SetActive(false);
		}
		if (npcCtrl != null && npcCtrl.Tag != null)
		{
			CharaDepthController.Instance.ResetDelta(npcCtrl.Tag);
		}
		CharaDepthController.Instance.ResetDelta(actor.gameObject);

		Vector3 pos = actor.transform.localPosition;
		npcCtrl.SetScale(pos.x < 0, NPC.MIN_SCALE);
		
		npcCtrl.gameObject.SetActive(true);
		avatarCtrl.OnLoadEnd(() => {
			if (m_IsDestroy == false)
			{
				ShareTexture.Instance.Add(other.Appearance, m_NoSkill);
				avatarCtrl.LoadAvatar(other.Appearance, m_NoSkill);
				avatarCtrl.Refresh();
				ShareTexture.Instance.RegAvatarController(avatarCtrl);
				
				if (actor.Effect != null)
				{
					actor.Effect.SetActive(true);
				}
				npcCtrl.In();
				if (ZendeTra.TopSceneController.Instance != null && ZendeTra.TopSceneController.Instance.RandomMotion)
				{
					npcCtrl.RandomAction();
				}
				else
				{
					npcCtrl.Stand();
				}
				
				npcCtrl.Profile = other;
				IsWalk = true;
				
				// ChangeTag reads the tag's CharaInfo, so this line needs the slot to have
				// received a tag when it was first created.
				ChangeTag(m_NPC[index].Tag, m_NPC[index].Profile.PlayerInfo.AppeaMarkID, other.PlayerWish);
				Color uiColor = ChatController.Instance.GetChatThumbColor(CharaInfo.AvatarType.PC);
				LiveThumbTexture.Instance.CreateForChat(m_NPC[index].ThumbName, other.Appearance, uiColor);
				ChatController.Instance.AddOthers(other, m_NPC[index].ThumbName);
				
				Debug.Log("Avatar load end.");
			}
			else
			{
				avatarCtrl.Release();
				Debug.LogWarning("Destroyed.");
			}
		});
	}

	/// <summary>
	/// Passed to NPC.Out as its callback in RecvPlayerDisconnect. Its body is empty, so m_NPC keeps
	/// the departed entry and SearchIndex can later hand it to ReuseNPC.
	/// </summary>
	public void SubNPC()
	{
	}

	/// <summary>
	/// Returns null for any index that IsValidNPC rejects.
	/// </summary>
	public NPC GetNPC(int index)
	{
		if (IsValidNPC(index) == false)
		{
			return null;
		}
		return m_NPC[index];
	}

	/// <summary>
	/// NPCをMyPageModelから生成
	/// </summary>
	public void Generate()
	{
		// Builds actors only while m_Parent has at most one child, so a call made after actors
		// have been spawned returns without doing anything.
		if (m_Parent.transform.childCount > 1)
		{
			return;
		}

		IList<MyPageProfile> list = MyPageModel.Instance.OtherActors;

		// All appearances are registered with ShareTexture in one batch before any actor is built.
		ShareTexture.Instance.AddBatch(list.Select(s => s.Appearance).ToArray());

		List<int> fix = new List<int>();
		for (int i = 0;i < list.Count; i++)
		{
			// 動くので子にしない
			GameObject actor = NGUITools.AddChild(m_Parent, m_NPCPrefab);
			MyPageProfile prof = list[i];
			AvatarController avatarCtrl = actor.GetComponent<AvatarController>();
			// Unlike AddNPC, this loads the avatar synchronously with no OnLoadEnd callback, so
			// the NPC is appended right away.
			avatarCtrl.LoadAvatar(prof.Appearance, m_NoSkill);
			avatarCtrl.Refresh();
			ShareTexture.Instance.RegAvatarController(avatarCtrl);

			string pc = "NPC" + (i + 1);
			actor.name = pc;
			int select;
			do
			{
				// Rejection sampling redraws until it finds a position slot not yet taken in this
				// call.
				select = UnityEngine.Random.Range(0, FIX_POSITION.Length);
			}while(fix.IndexOf(select) != -1);
			fix.Add(select);

			actor.transform.localPosition = FIX_POSITION[select];

			NPC npcCtrl = actor.GetComponent<NPC>();
			npcCtrl.SetScale(FIX_POSITION[select].x < 0, NPC.DEFAULT_SCALE);
			if (ZendeTra.TopSceneController.Instance != null && ZendeTra.TopSceneController.Instance.RandomMotion)
			{
				npcCtrl.RandomAction();
			}
			else
			{
				npcCtrl.Stand();
			}
			npcCtrl.Profile = prof;
			m_NPC.Add(npcCtrl);

			CharaDepthController.Instance.RegisterCharaDelta(actor);
			IsWalk = true;

			int added = m_NPC.Count - 1;

			// Random.Range with integers excludes the upper bound, so the appeal mark falls
			// between 1 and 50.
			int rndmark = UnityEngine.Random.Range(0,50)+1;
			GameObject tag = SetTag(actor, pc + "_info", avatarCtrl, rndmark, prof.PlayerWish);
			if (tag != null)
			{
				m_NPC[added].Tag = tag.gameObject;
			}
			avatarCtrl.SetName(prof.PlayerInfo.Name, CharaInfo.AvatarType.PC);
			m_NPC[added].ThumbName = "chat_" + m_NPC[added].Profile.PlayerInfo.Id.ToString();
			Color uiColor = ChatController.Instance.GetChatThumbColor(CharaInfo.AvatarType.PC);
			
			// Unlike AddNPC, this does not register the actor with ChatController.AddOthers.
			LiveThumbTexture.Instance.CreateForChat(m_NPC[added].ThumbName, prof.Appearance, uiColor);
		}
	}

	/// <summary>
	/// Unregisters and releases every avatar and sets m_IsDestroy, so loads still in flight release
	/// their avatars instead of finishing. The game objects and the m_NPC entries stay in place.
	/// </summary>
	public void Dispose()
	{
		for (int i = 0; i < m_NPC.Count; i++)
		{
			ShareTexture.Instance.UnregAvatarController(m_NPC[i].GetComponent<AvatarController>());

			AvatarController ac = m_NPC[i].GetComponent<AvatarController>();
			if (ac != null)
			{
				ac.Release();
			}
		}
		m_IsDestroy = true;
	}

	/// <summary>
	/// Assigns depth offsets in order of screen height. With two visible NPCs plus the player
	/// proxy, max = (3 + 1) * 40 = 160, and the sorted bodies get 40, 80 and 120 while their tags
	/// get 200, 240 and 280. Because max is always larger than the largest body value, every tag
	/// sits above every body, and the actor lowest on screen gets the largest offset.
	/// </summary>
	void FixedUpdate()
	{
		if (CharaDepthController.Instance == null)
		{
			return;
		}
		if (IsWalk == false)
		{
			return;
		}
		// Hidden NPCs have their deltas reset and are left out of the sort.
		m_Visible.Clear();
		for (int i = 0; i < m_NPC.Count; i++)
		{
			if (m_NPC[i].IsVisible == true)
			{
				m_Visible.Add(m_NPC[i].gameObject);
			}
			else
			{
				if (m_NPC[i].Effect != null)
				{
					CharaDepthController.Instance.ResetDelta(m_NPC[i].Effect);
				}
				if (m_NPC[i].Tag != null)
				{
					CharaDepthController.Instance.ResetDelta(m_NPC[i].Tag);
				}
				CharaDepthController.Instance.ResetDelta(m_NPC[i].gameObject);
			}
		}

		// すり抜け対策
		if (m_PlayerNormalize != null)
		{
			m_Visible.Add(m_PlayerNormalize);
			// Converting the player's world position into m_Parent local space makes it comparable
			// with the NPCs' localPosition values; m_Player must be set whenever the proxy is.
			m_PlayerNormalize.transform.localPosition = m_Parent.transform.InverseTransformPoint(m_Player.transform.position);
		}

		// NPCのリストをソートして、可視チェックを行い、奥に表示するように配置していく

		if (m_Visible.Count > 1)
		{
			// NPCCompare orders the list by descending local y, so actors higher on screen come
			// first.
			m_Visible.Sort(m_Compare);
		}
		else
		{
			// With fewer than two entries there is nothing to order, and IsWalk stays true so the
			// next step checks again.
			return;
		}
		int max = (m_Visible.Count + 1) * 40 ;
		for (int i = 0; i < m_Visible.Count; i++)
		{
			// The proxy's slot is applied to the real player object and the player's tag, not to
			// the proxy itself.
			if (m_Visible[i] == m_PlayerNormalize)
			{
				if (m_PlayerTag != null)
				{
					CharaDepthController.Instance.ChangeDelta(m_PlayerTag, (i + 1) * 40 + max );
				}
				CharaDepthController.Instance.ChangeDelta(m_Player, (i + 1) * 40 );
			}
			else
			{
				NPC npc = m_Visible[i].GetComponent<NPC>();

				if (npc != null && npc.Effect != null)
				{
					CharaDepthController.Instance.ChangeDelta(npc.Effect, (i + 1) * 40 );
				}
				
				if (npc != null && npc.Tag != null)
				{
					CharaDepthController.Instance.ChangeDelta(npc.Tag, (i + 1) * 40 + max );
				}
				CharaDepthController.Instance.ChangeDelta(m_Visible[i], (i + 1) * 40 );
			}
		}
		IsWalk = false;
	}

	/// <summary>
	/// Holds the coroutine returned by AvatarPartsLoader.Load in Extra(); OnDestroy stops it if it
	/// is set.
	/// </summary>
	Coroutine m_ExtraCoroutine;

	/// <summary>
	/// 追加
	/// </summary>
	public int AddExtra(string name, string title, AvatarAppearance avatar, Vector3 pos, System.Action working, bool worker)
	{
		List<UIAtlas> atlases = new List<UIAtlas>();
		GameObject actor = NGUITools.AddChild(m_Parent, m_NPCPrefab);
		actor.name = "SPNPC_" + name;
		actor.transform.localPosition = pos;

		// カメラ依存の深度を設定
		CharaDepthController.Instance.RegisterCharaDelta(actor);

		NPC npc = actor.GetComponent<NPC>();
		npc.SetScale(pos.x < 0, NPC.MIN_SCALE);
		npc.IsFriend = false;
		npc.Working = working;

		if (m_NPC == null)
		{
			Debug.Log("m_NPC == null");
		}
		else
		{
			m_NPC.Add(npc);
		}

		IsWalk = true;

		AvatarController avatarCtrl = actor.GetComponent<AvatarController>();
		if (avatar == null || (avatar != null && avatar.Face == null))
		{
			RandomApperance(npc, ref atlases);
		}
		else
		{
			avatarCtrl.LoadAtlas(avatar, false);
		}
		
		int added = 0;
		// Extras get appeal mark 0 and no wish list.
		GameObject tag = SetTag(actor, actor.name + "_info", avatarCtrl, 0, null);

		if (m_NPC == null)
		{
			Debug.Log("m_NPC == null");
		}
		else
		{
			added = m_NPC.Count - 1;
			if (tag != null)
			{
				m_NPC[added].Tag = tag.gameObject;
				m_NPC[added].Tag.SetActive(false);
			}
		}
		if (worker == true)
		{
			avatarCtrl.SetName(title, CharaInfo.AvatarType.WORKER);
		}
		else
		{
			avatarCtrl.SetName(title, CharaInfo.AvatarType.NPC);
		}

		avatarCtrl.OnLoadEnd(() => {
			if (m_IsDestroy == false)
			{
				if (avatar == null || (avatar != null && avatar.Face == null))
				{
					// On the random-appearance path, this hands the atlases collected by
					// RandomApperance to ShareTexture once the load has finished.
					ShareTexture.Instance.Add(ref atlases);
				}
				else
				{
					ShareTexture.Instance.Add(avatar, false);
					avatarCtrl.LoadAvatar(avatar, false);
					avatarCtrl.Refresh();
					ShareTexture.Instance.RegAvatarController(avatarCtrl);
				}
				
				npc.SetScale(pos.x < 0, NPC.DEFAULT_SCALE);
				npc.Tag.SetActive(true);
			}
			else
			{
				avatarCtrl.Release();
			}
		});
		return added;
	}

	/// <summary>
	/// 先生を追加
	/// </summary>
	public int AddTeacher(string name, string title, int no, Vector3 pos, System.Action working, bool worker)
	{
		List<int> prefab = new List<int>() {4,2,3,5,11,1,10,9,12,13};
		int select = prefab.FindIndex((int value) => { return value == no; });
		if (select < 0)
		{
			select = 0;
		}
		
		GameObject actor = NGUITools.AddChild(m_Parent, m_TeachersPrefab[select]);
		actor.SetActive(true);
		actor.name = "SPNPC_" + name;
		actor.transform.localPosition = pos;
		// The prefab's collider, if it has one, is switched on for the spawned copy.
		BoxCollider cld = actor.GetComponent<BoxCollider>();
		if (cld != null)
		{
			cld.enabled = true;
		}
		actor.AddComponent<UIWidget>();

		// カメラ依存の深度を設定
		CharaDepthController.Instance.RegisterCharaDelta(actor);

		NPC npc = actor.AddComponent<NPC>();
		npc.SetScale(pos.x < 0, NPC.DEFAULT_SCALE);
		npc.IsFriend = false;
		npc.Working = working;

		if (m_NPC == null)
		{
			Debug.Log("m_NPC == null");
		}
		else
		{
			m_NPC.Add(npc);
		}

		IsWalk = true;

		AvatarController avatarCtrl = actor.AddComponent<AvatarController>();
		
		// 名前タグを取得
		GameObject tag = SetTag(actor, actor.name + "_info", avatarCtrl, 0, null);

		int added = 0;
		if (m_NPC == null)
		{
			Debug.Log("m_NPC == null");
		}
		else
		{
			added = m_NPC.Count - 1;
			if (tag != null)
			{
				m_NPC[added].Tag = tag.gameObject;
			}
		}
		if (worker == true)
		{
			avatarCtrl.SetName(title, CharaInfo.AvatarType.WORKER);
		}
		else
		{
			avatarCtrl.SetName(title, CharaInfo.AvatarType.NPC);
		}
		return added;
	}

	/// <summary>
	/// サーバーから会話に登場させるNPCを追加
	/// </summary>
	public void AddWorker(int id, string header, System.Action callback = null, bool worker = true)
	{
		List<NpcData> npclist = GameDb.From<NpcData>().ToList();
		NpcData found = npclist.Find(delegate(NpcData obj)
		{
			return obj.Id == id;
		});
		if (found == null)
		{
			return;
		}

		Vector3 npcPos = new Vector3(found.position_x, found.position_y, 0);
		int added;

		if (found.Face == null)
		{
			// アバターに設定がない = 先生
			int no = found.PrefabNo;
			added = AddTeacher(header, found.Name, no, npcPos, callback, worker);
		}
		else
		{
			// アバターに設定がある = エキストラ
			added = AddExtra(header, found.Name, found, npcPos, callback, worker);
		}

		// Uses the index returned by AddTeacher or AddExtra, which depends on m_NPC having been
		// non-null there.
		m_NPC[added].m_Transfer = found.transfer;
		m_NPC[added].m_URL = found.url;

		WorkerNPC w = new WorkerNPC();
		
		// サーバーから受け取る親密度を0始まりにする
		found.SetIdx(0);

		// 会話
		w.SetData(added, id);
		AddWorker(w);
	}

	/// <summary>
	/// サーバーから会話に登場させるNPCを追加
	/// </summary>
	public void AddWorker(WorkerNPC work)
	{
		m_Worker.Add(work);
	}

	/// <summary>
	/// One slot per horizontal column, where -1 means free and 1 means taken by RandomPosition.
	/// </summary>
	List<int> m_PositionGrid;

	/// <summary>
	/// Returns immediately when AvatarLimit is zero. It gathers the asset path of every part used
	/// by NpcData rows that have a Face, keyed by path so that shared parts load only once, and
	/// passes the map to AvatarPartsLoader. The actors are built only in the loader callback, so
	/// IsReady stays false until then.
	/// </summary>
	public void Extra()
	{

		if (LiveTexture.Instance.AvatarLimit == 0)
		{
			return;
		}
		
		if (m_PositionGrid == null)
		{
			m_PositionGrid = new List<int>();
		}
		else
		{
			m_PositionGrid.Clear();
		}
		for (int i = 0; i < LiveTexture.Instance.AvatarLimit; i++)
		{
			m_PositionGrid.Add(-1);
		}

		// 必須アバーツロード
		NpcData[] npclist = GameDb.From<NpcData>().ToArray();
		Dictionary<string, string> partslist = new Dictionary<string, string>();
		for (int i = 0; i < npclist.Length; i++)
		{
			string path = string.Empty;
			string comment = string.Empty;

			// 顔の設定がない = 先生なのでパーツは不要
			if (npclist[i].Face == null)
			{
				continue;
			}

			// 顔
			path = Utilities.GetFacePath(npclist[i].Face.Id);
			comment = npclist[i].Face.Id.ToString();
			if (!partslist.ContainsKey(path))
			{
				partslist.Add(path, comment);
			}

			// 髪型
			path = Utilities.GetHairPath(npclist[i].Haircut.Id);
			comment = npclist[i].Haircut.Id.ToString();
			if (!partslist.ContainsKey(path))
			{
				partslist.Add(path, comment);
			}

			// 頭装備
			if (npclist[i].HeadEquipmentData != null)
			{
				path = Utilities.GetHeadEquipmentPath(npclist[i].HeadEquipmentData.Id);
				comment = npclist[i].HeadEquipmentData.Id.ToString();
				if (!partslist.ContainsKey(path))
				{
					partslist.Add(path, comment);
				}
			}

			// 身体
			if (npclist[i].BodyEquipmentData != null)
			{
				path = Utilities.GetBodyEquipmentPath(npclist[i].BodyEquipmentData.Id);
				comment = npclist[i].BodyEquipmentData.Id.ToString();
				if (!partslist.ContainsKey(path))
				{
					partslist.Add(path, comment);
				}
			}

			// 足
			if (npclist[i].FootEquipmentData != null)
			{
				path = Utilities.GetFootEquipmentPath(npclist[i].FootEquipmentData.Id);
				comment = npclist[i].FootEquipmentData.Id.ToString();
				if (!partslist.ContainsKey(path))
				{
					partslist.Add(path, comment);
				}
			}
		}

		IsReady = false;
		m_ExtraCoroutine = AvatarPartsLoader.Instance.Load(partslist, () => {
			if (m_IsDestroy == false)
			{
				ShareTexture.Instance.AddBatch(npclist);
				List<NpcData> list = GameDb.From<NpcData>().ToList();
				
				// The count is the smallest of 24, AvatarLimit and the number of distinct names
				// among ids 100 to 123. For example, AvatarLimit 10 with 18 distinct names gives
				// 10. Capping by distinct names means the do-while below can always find an unused
				// name.
				int loop = 24;
				if (loop > LiveTexture.Instance.AvatarLimit)
				{
					loop = LiveTexture.Instance.AvatarLimit;
				}
				int names = list.Where(n => n.Id >= 100 && n.Id < 124).Select(n => n.Name).Distinct().Count();
				if (loop > names)
				{
					loop = names;
				}
				
				Dictionary<string, NpcData> dup = new Dictionary<string, NpcData>();
				for (int i = 0; i < loop; i++)
				{
					// 動くので子にしない
					GameObject actor = NGUITools.AddChild(m_Parent, m_NPCPrefab);
					actor.name = "NPC_" + (i + 1);

					CharaDepthController.Instance.RegisterCharaDelta(actor);
					
					NPC npc = actor.GetComponent<NPC>();
					npc.IsFriend = false;
					m_NPC.Add(npc);

					// アバター読み込み
					AvatarController avatarCtrl = actor.GetComponent<AvatarController>();
					NpcData nd;
					do
					{
						// インデックスはひとまず100番台
						int id = UnityEngine.Random.Range(0,24) + 100;
						nd = list.Find(delegate(NpcData n)
						{
							return n.Id == id;
						});
						if (nd == null)
						{
							// A continue inside a do-while jumps to the condition, which loops
							// again because nd is null.
							continue;
						}
					}while(nd == null || dup.ContainsKey(nd.Name));
					dup.Add(nd.Name, nd);
					avatarCtrl.LoadAvatar(nd, false);
					avatarCtrl.Refresh();
					ShareTexture.Instance.RegAvatarController(avatarCtrl);
					Vector3 v = new Vector3(nd.position_x, nd.position_y, 0);
					actor.transform.localPosition = v;
					
					// Each actor faces a random direction, with even odds.
					if (UnityEngine.Random.Range(0,2) == 0)
					{
						npc.SetScale(false, NPC.DEFAULT_SCALE);
					}
					else
					{
						npc.SetScale(true, NPC.DEFAULT_SCALE);
					}

					int added = m_NPC.Count - 1;
					GameObject tag = SetTag(actor, actor.name + "_info", avatarCtrl, 0, null);
					if (tag != null)
					{
						m_NPC[added].Tag = tag.gameObject;
					}
					avatarCtrl.SetName(nd.Name, CharaInfo.AvatarType.NPC);

					if (m_NPC[added].Fukidashi != null)
					{
						m_NPC[added].Fukidashi.SetActive(true);
					}
				}
				IsReady = true;
			}
		});
		// Set before the loader callback has run, so FixedUpdate starts checking immediately.
		IsWalk = true;
	}

	/// <summary>
	/// エキストラを生成
	/// </summary>
	public void Extra(int count, int start)
	{
		if (m_PositionGrid == null)
		{
			m_PositionGrid = new List<int>();
		}
		else
		{
			m_PositionGrid.Clear();
		}
		for (int i = 0; i < count; i++)
		{
			m_PositionGrid.Add(-1);
		}

		List<UIAtlas> atlases = new List<UIAtlas>();
		for (int i = 0; i < count; i++)
		{
			// 動くので子にしない
			GameObject actor = NGUITools.AddChild(m_Parent, m_NPCPrefab);
			actor.name = "NPC_" + (i + start + 1);

			RandomPosition(actor);

			CharaDepthController.Instance.RegisterCharaDelta(actor);
			
			NPC npc = actor.GetComponent<NPC>();
			npc.IsFriend = false;
			m_NPC.Add(npc);

			RandomApperance(npc, ref atlases);

			// RandomMove receives i + start as the m_NPC index, which points at the new actor only
			// when start equals the number of entries already in m_NPC.
			RandomMove(i + start);

			int added = m_NPC.Count - 1;
			AvatarController avatarCtrl = actor.GetComponent<AvatarController>();
			
			GameObject tag = SetTag(actor, actor.name + "_info", avatarCtrl, UnityEngine.Random.Range(0,50)+1, null);
			if (tag != null)
			{
				m_NPC[added].Tag = tag.gameObject;
			}
			// The displayed name is the GameObject name, for example "NPC_3".
			avatarCtrl.SetName(npc.name, CharaInfo.AvatarType.NPC);
		}
		ShareTexture.Instance.Add(ref atlases);
		IsWalk = true;
	}

	/// <summary>
	/// Picks a target with x in [-1300, 1299], y in [-200, -1] and z = 1. The value named speed is
	/// passed as HOTween's duration, so 800 units take 100 seconds, a constant 8 units per second.
	/// The actor faces toward the target. The completion callback calls this method again, so the
	/// wander continues until the tween is stopped elsewhere. It does not set IsWalk.
	/// </summary>
	public void RandomMove(int index)
	{
		if (IsValidNPC(index) == false)
		{
			return;
		}
		
		int x = UnityEngine.Random.Range(-1300,1300);
		int y = UnityEngine.Random.Range( -200,0);
		Vector3 to = new Vector3(x, y, 1);
		float dist = Vector3.Distance(to, m_NPC[index].transform.localPosition);
		float speed = dist / 8.0f;
		if (x < m_NPC[index].transform.localPosition.x)
		{
			m_NPC[index].SetScale(false, NPC.DEFAULT_SCALE);
		}
		else
		{
			m_NPC[index].SetScale(true, NPC.DEFAULT_SCALE);
		}
		m_NPC[index].PlayAnime("WalkAnime", 0);
		HOTween.To(m_NPC[index].transform, speed, new TweenParms().Prop("localPosition", to).OnComplete(()=>{ RandomMove(index); }));
	}

	/// <summary>
	/// When LiveTexture is packed and still has atlas room, this builds a random appearance and
	/// adds its atlases to the caller's list. When there is no room, it loads the packed texture by
	/// actor name. Only the unpacked path registers the controller with ShareTexture here.
	/// </summary>
	private void RandomApperance(NPC npc, ref List<UIAtlas> atlases)
	{
		AvatarController avatarCtrl = npc.GetComponent<AvatarController>();

		if (LiveTexture.Instance.IsPacked == true)
		{
			// パック済みの場合
			if (LiveTexture.Instance.CountCurrentAtlas < LiveTexture.Instance.AvatarLimit)
			{
				avatarCtrl.Random(true, npc.name, ref atlases);
			}
			else
			{
				// 空きがない場合
				avatarCtrl.LoadPackTexture(npc.name, false, true);
			}
		}
		else
		{
			avatarCtrl.Random(true, npc.name, ref atlases);
			ShareTexture.Instance.RegAvatarController(avatarCtrl);
		}
	}

	/// <summary>
	/// dev is the column count plus one, so the integer Random.Range picks a column from 1 to the
	/// column count, and the loop retries until it finds a free one. Each call uses up a column, so
	/// it can run at most once per column between grid resets. The x coordinate is the truncated
	/// step (2 * parentX) / dev times the column, minus parentX. With parentX = 600 and 3 columns,
	/// the step is 300 and column 2 lands at 0.
	/// </summary>
	private void RandomPosition(GameObject npc)
	{
		int x,y;
		int dev = m_PositionGrid.Count;
		dev++;
		do
		{
			x = UnityEngine.Random.Range(1, dev);
			y = UnityEngine.Random.Range(0, 4);
		}while(m_PositionGrid[x-1] == 1);
		m_PositionGrid[x-1] = 1;
		int xx = (int)((m_Parent.transform.localPosition.x * 2) / dev);
		xx *= x;
		xx -= (int)m_Parent.transform.localPosition.x;
		// This second draw of y, in [-200, 9], is the value the actor is actually placed at.
		y = UnityEngine.Random.Range(-200, 10);
		npc.transform.localPosition = new Vector3(xx, y, 1);
		npc.transform.localScale = NPC.GetScale(true, NPC.DEFAULT_SCALE);
	}

	/// <summary>
	/// Returns the origin for an invalid index, which cannot be told apart from an actor standing
	/// at the origin.
	/// </summary>
	public Vector3 GetPosition(int index)
	{
		if (IsValidNPC(index) == false)
		{
			return new Vector3(0,0,0);
		}
		return m_NPC[index].transform.localPosition;
	}

	/// <summary>
	/// Hands the move to NPC.SetPosition and flags a depth re-sort.
	/// </summary>
	public void SetPosition(int index, Vector3 destination)
	{
		if (IsValidNPC(index) == false)
		{
			return;
		}
		m_NPC[index].SetPosition(destination);
		IsWalk = true;
	}

	/// <summary>
	/// プレイヤーを検索する(IDから)
	/// </summary>
	public int SearchIndex(int id)
	{
		// Returns the first index whose Profile has this player id, or -1. Entries without a
		// Profile, such as extras and teachers, are skipped. Duplicates are only logged, and the
		// first match still wins.
		int ret = -1;
		if (m_NPC == null)
		{
			Debug.Log("m_NPC == null");
			return ret;
		}
		List<NPC> dbg = m_NPC.FindAll(delegate(NPC obj) { return obj.Profile != null && obj.Profile.PlayerInfo.Id == id; });
		if (dbg != null && dbg.Count > 1)
		{
			Debug.LogWarning("Duplicate NPC : " + id);
		}
		for (int i = 0; i < m_NPC.Count; i++)
		{
			if (IsValidNPC(i) == false)
			{
				continue;
			}
			if (m_NPC[i].Profile == null)
			{
				continue;
			}
			if (m_NPC[i].Profile.PlayerInfo.Id == id)
			{
				ret = i;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// プレイヤーを検索する(プレイヤーインデックスから)
	/// 出現後なら見つかる
	/// </summary>
	public int SearchPlayer(int player)
	{
		// Matches on the server player index stored in NPC.Index and returns the first hit, or -1.
		int ret = -1;
		if (m_NPC == null)
		{
			Debug.Log("m_NPC == null");
			return ret;
		}
		for (int i = 0; i < m_NPC.Count; i++)
		{
			if (IsValidNPC(i) == false)
			{
				continue;
			}
			if (m_NPC[i].Index == player)
			{
				ret = i;
				break;
			}
		}
		return ret;
	}

	// お話キャラから話しかけられた
	public void RecvShowChatMessage(int index, MessageToken[] message)
	{
		// Only the first token is used. If its content fails NGWordData.Check, the whole message
		// is dropped. Otherwise it goes to the chat log, and it also goes to the tag bubble unless
		// the sender is an NG member. The entry must have a Profile, so this suits player NPCs.
		if (IsValidNPC(index) == false)
		{
			return;
		}
		if (message != null)
		{
			if (message.Length > 0)
			{
				MessageToken mess = message[0];
				
				// NGチェック
				if (NGWordData.Check(mess.Content))
				{
					Debug.Log("Recv NGWord : " + mess.Content);
					return;
				}
				
				string pngFilePath = m_NPC[index].ThumbName;
				ChatInfo chatInfo = new ChatInfo(m_NPC[index].Profile.PlayerInfo.Id, 
				                                 m_NPC[index].Profile.PlayerInfo.Name, 
				                                 pngFilePath, 
				                                 m_NPC[index].Profile.PlayerInfo.AppeaMarkID);
				ChatController.Instance.FromServerShowMessage(mess.TokenType, mess.Content, chatInfo, m_NPC[index].Profile);
				if (m_NPC[index].Tag != null && ChatController.Instance.IsNGMember(chatInfo.playerID) == false)
				{
					m_NPC[index].Tag.GetComponent<CharaInfo>().SetMessage(mess.TokenType, mess.Content);
				}
			}
		}
		else
		{
			Debug.Log("[MessageToken] null!");
		}
	}

	/// <summary>
	/// ネームタグに表示するメッセージを送る
	/// チャットには登録しない
	/// </summary>

	public void ShowChatMessage(int index, MessageToken[] message)
	{
		// Shows the first token on the tag only and does not add it to the chat log; Update uses
		// it for worker messages. A token whose content is null is logged and not shown.
		if (IsValidNPC(index) == false)
		{
			return;
		}
		if (message != null)
		{
			if (message.Length > 0)
			{
				MessageToken mess = message[0];
				if (m_NPC[index].Tag != null && mess.Content != null)
				{
					m_NPC[index].Tag.GetComponent<CharaInfo>().SetMessage(mess.TokenType, mess.Content);
				}
				if (mess.Content == null)
				{
					Debug.Log("[WARNING] mess.Content == null");
				}
				
			}
		}
		else
		{
			Debug.Log("[MessageToken] null!");
		}
	}



	/// <summary>
	/// Pending arrivals. RecvAppearLoby appends, RecvMoveLoby updates Position,
	/// RecvPlayerDisconnect sets Bye, and Update removes from the front.
	/// </summary>
	List<NPCInfo> m_NPCInfo;
	private class NPCInfo
	{
		public MyPageProfile Profile;
		public int PlayerIndex;
		/// <summary>
		/// An entry marked Bye is discarded without spawning when it reaches the front.
		/// </summary>
		public bool Bye;
		/// <summary>
		/// The last position received before the actor appeared, used as the spawn point; it stays
		/// at the origin if no move arrived.
		/// </summary>
		public Vector3 Position;
	}
	/// <summary>
	/// Shared comparer reused by FixedUpdate so it sorts without allocating a new one each step.
	/// </summary>
	NPCCompare m_Compare;
	/// <summary>
	/// Ignores the local player's own id. A player already queued keeps the first entry and its
	/// playerIndex, and the spawn itself waits for Update.
	/// </summary>
	public void RecvAppearLoby(int playerIndex, MyPageProfile prof)
	{	
		if (prof == null)
		{
			return;
		}

		Debug.Log("=======================================");
		Debug.Log(prof);
		Debug.Log(prof.PlayerInfo);
		Debug.Log(prof.PlayerInfo.Id);
		Debug.Log(ProfileModel.Instance.CurrentPlayer);
		Debug.Log(ProfileModel.Instance.CurrentPlayer.BasicInfo);
		Debug.Log(ProfileModel.Instance.CurrentPlayer.BasicInfo.Id);
		if (prof.PlayerInfo.Id == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id)
		{
			return;
		}

		int foundInfo = m_NPCInfo.FindIndex(delegate(NPCInfo obj) { return obj.Profile.PlayerInfo.Id == prof.PlayerInfo.Id; });
		if (foundInfo < 0)
		{
			NPCInfo info = new NPCInfo();
			info.Bye = false;
			info.PlayerIndex = playerIndex;
			info.Profile = prof;
			info.Position = new Vector3(0,0,0);
			m_NPCInfo.Add(info);
		}
	}

	/// <summary>
	/// An unknown id is built with AddNPC. The follow-up search finds it only if the load callback
	/// has already run; otherwise the callback sets Index itself. A known id reuses its slot and
	/// gets the new playerIndex right away.
	/// </summary>
	void AppearNPC(MyPageProfile prof, int playerIndex, Vector3 pos)
	{
		int player = SearchIndex(prof.PlayerInfo.Id);
		if (player < 0)
		{
			Debug.Log("ロビーにいないので生成 : " + prof.PlayerInfo.Id);

			// 応答がなかったのでここで生成
			AddNPC(prof, pos, playerIndex);
			
			// インデックスが更新されていないので見つけて上書きする
			player = SearchIndex(prof.PlayerInfo.Id);
			if (IsValidNPC(player))
			{
				m_NPC[player].Index = playerIndex;
			}
			return;
		}
		ReuseNPC(player, prof);

		m_NPC[player].Index = playerIndex;
	}

	/// <summary>
	/// プレイヤー(playerIndex)の移動場所を決定(Vec3Mini対応)
	/// </summary>
	public void RecvMoveLoby(int playerIndex, Vec3Mini v)
	{
		// A null Vec3Mini becomes the origin.
		Vector3 pos = new Vector3(0,0,0);
		if (v != null)
		{
			pos.Set(v.x, v.y, v.z);
		}
		RecvMoveLoby(playerIndex, pos);
	}

	/// <summary>
	/// プレイヤー(playerIndex)の移動場所を決定
	/// </summary>
	public void RecvMoveLoby(int playerIndex, Vector3 pos)
	{
		// If no spawned actor has this index, the position is stored on the pending entry, with
		// `player` reused as an index into m_NPCInfo. Moves aimed at an inactive actor or one
		// still loading are dropped rather than buffered.
		int player = SearchPlayer(playerIndex);
		if (player < 0)
		{
			// 見つからなかった + 自分も見つからなかった
			if (m_NPCInfo != null)
			{
				player = m_NPCInfo.FindIndex(delegate(NPCInfo obj) { return obj.PlayerIndex == playerIndex; });
			}
			if (player < 0)
			{
				Debug.Log("自分かロビーにいない : " + playerIndex);
				return;
			}
			// 出現待ちだった
			if (m_NPCInfo != null && player < m_NPCInfo.Count)
			{
				m_NPCInfo[player].Position = pos;
			}
			return;
		}
		NPC actor = m_NPC[player];
		if (actor.gameObject.activeSelf == false)
		{
			Debug.Log("NPC sleep...");
			return;
		}

		AvatarController ac = actor.GetComponent<AvatarController>();
		if (ac.IsLoadEnd() == false)
		{
			Debug.Log("Avatar Loading...");
			return;
		}

		Debug.Log("RecvPos : " + pos.x.ToString("0") + ", " + pos.y.ToString("0") + ", " + pos.z.ToString("0"));
		SetPosition(player, pos);

	}

	public void RecvPlayerDisconnect(int playerIndex)
	{
		// If no spawned actor has this index, a matching pending entry is flagged Bye so Update
		// skips it. If an actor does exist, the player is removed from chat, and NPC.Out runs with
		// SubNPC as its callback.
		int player = SearchPlayer(playerIndex);
		if (player < 0)
		{
			// 見つからなかった
			if (m_NPCInfo != null && m_NPCInfo.Count > 0)
			{
				// 移動待ちだった
				int foundStack = m_NPCInfo.FindIndex(delegate(NPCInfo obj) { return obj.PlayerIndex == playerIndex; });
				if (foundStack >= 0)
				{
					m_NPCInfo[foundStack].Bye = true;
				}
				Debug.Log("出現待ちだった : " + playerIndex);
				return;
			}
			else
			{
				Debug.Log("自分かロビーにいない : " + playerIndex);
				return;
			}
		}
		int npcID = m_NPC[player].Profile.PlayerInfo.Id;
		ChatController.Instance.SubOthers(npcID);
		m_NPC[player].Out(SubNPC);
		Debug.Log("さようなら : " + playerIndex + "[" + npcID + "]");
	}

	/// <summary>
	/// 名前表示とメッセージ表示のウィジェットを複製してアタッチ(ネームタグ生成)
	/// </summary>
	private GameObject GetTagBase(GameObject avatar)
	{
		// The tag is created as a sibling of the avatar, under the avatar's parent, at the
		// avatar's local position. It returns null when the avatar is null, the tag prefab is
		// unset, or the avatar has no parent.
		if (avatar == null)
		{
			return null;
		}
		if (m_TagPrefab != null)
		{
			if (avatar.transform.parent != null)
			{
				GameObject tag = NGUITools.AddChild(avatar.transform.parent.gameObject, m_TagPrefab);
				
				if (tag != null)
				{
					tag.transform.localPosition = avatar.transform.localPosition;
				}
				return tag;
			}
			else
			{
				return null;
			}
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Refreshes the appeal mark and wish list on an existing tag and returns its CharaInfo, or
	/// null if the tag has no CharaInfo. The tag itself must be non-null.
	/// </summary>
	private CharaInfo ChangeTag(GameObject tag, int appeal, PlayerWishList wish)
	{
		CharaInfo charaInfo = tag.GetComponent<CharaInfo>();
		if (charaInfo != null)
		{
			// アピールマーク
			charaInfo.SetMark(m_AppealAtlas, appeal);

			// 欲しいものリスト
			charaInfo.SetItem(wish);
		}

		return charaInfo;
	}
	/// <summary>
	/// Loads the atlas lazily so that tags made before Start completes still get marks. It then
	/// names the tag, applies the mark and wish list, links the avatar and CharaInfo in both
	/// directions, and registers the tag for depth. The tag prefab must carry a CharaInfo, because
	/// SetAvatar is called on it without a check.
	/// </summary>
	private GameObject SetTag(GameObject obj, string name, AvatarController avatarCtrl, int appeal, PlayerWishList wish)
	{
		if (m_AppealAtlas == null)
		{
			m_AppealAtlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);
		}
		GameObject tag = GetTagBase(obj);
		if (tag != null)
		{
			tag.name = name;
			CharaInfo charaInfo = ChangeTag(tag, appeal, wish);

			charaInfo.SetAvatar(obj);

			avatarCtrl.SetInfo(charaInfo);
			CharaDepthController.Instance.RegisterCharaDelta(charaInfo.gameObject);
			return charaInfo.gameObject;
		}
		return null;
	}

	/// <summary>
	/// 演出(ワープ等)生成
	/// </summary>
	private GameObject SetEffect(GameObject obj, string name)
	{
		// The effect is always returned, but only one that has a WarpEffect gets a target, a scale
		// and depth registration.
		GameObject eff = NGUITools.AddChild(m_Parent, m_EffPrefab);
		eff.name = name;
		WarpEffect eff_ctrl = eff.GetComponent<WarpEffect>();
		if (eff_ctrl != null)
		{
			eff_ctrl.Target = obj;
			eff_ctrl.transform.localScale = NPC.GetScale(true, NPC.DEFAULT_SCALE);
			CharaDepthController.Instance.RegisterCharaDelta(eff_ctrl.gameObject);
		}
		return eff;
	}

	// 親密度の登録が終わり次第、NPCを出現させるための間隔
	float m_AppearTimer;


	void Update()
	{
		// Each worker is polled every frame, and when UpdateMessage reports true its current
		// message is shown on the tag at the worker's index.
		if (m_Worker != null)
		{
			for (int i = 0; i < m_Worker.Count; i++)
			{
				if (m_Worker[i] == null)
				{
					continue;
				}
				if (m_Worker[i].UpdateMessage() == true)
				{
					ShowChatMessage(m_Worker[i].Index, m_Worker[i].Message);
				}
			}
		}
		if (m_NPCInfo != null && m_NPCInfo.Count > 0)
		{
			// Queued players appear one per m_WaitAppear seconds, so three arrivals with a 1.0
			// wait spawn at about 1, 2 and 3 seconds. The timer advances only while the queue is
			// non-empty.
			m_AppearTimer += Time.deltaTime;
			if (m_AppearTimer > m_WaitAppear)
			{
				Debug.LogWarning("AppearNPC : " + m_NPCInfo[0].Profile.PlayerInfo.Id);
				if (m_NPCInfo[0].Bye == false)
				{
					AppearNPC(m_NPCInfo[0].Profile, m_NPCInfo[0].PlayerIndex, m_NPCInfo[0].Position);
				}
				// 出入り調整
				m_NPCInfo.Remove(m_NPCInfo[0]);
				m_AppearTimer = 0;
			}
		}
	}

	private bool IsValidNPC(int index)
	{
		// Logs why an index was rejected: it is negative, the list is missing, the index is past
		// the end, or the entry is null.
		if (index < 0)
		{
			Debug.Log("m_NPC[" + index + "]");
			return false;
		}
		if (m_NPC == null)
		{
			Debug.Log("m_NPC == null");
			return false;
		}
		if (index >= m_NPC.Count)
		{
			Debug.Log("index >= m_NPC.Count : " + index + "/" + m_NPC.Count);
			return false;
		}
		if (m_NPC[index] == null)
		{
			Debug.Log("m_NPC[" + index + "] == null");
			return false;
		}
		return true;
	}

	public void UpdateTag()
	{
		// Re-applies the current profile's appeal mark and wish list to the player's tag, and does
		// nothing until Start has created that tag.
		if (m_PlayerTag != null)
		{
			int a = SystemManager.Instance.CurrentProfileBasicInfo.AppeaMarkID;
			PlayerWishList wish = ProfileModel.Instance.CurrentPlayer.PlayerWishList;

			CharaInfo charaInfo = m_PlayerTag.GetComponent<CharaInfo>();
			if (charaInfo != null)
			{
				// アピールマーク
				charaInfo.SetMark(m_AppealAtlas, a);

				// 欲しいものリスト
				charaInfo.SetItem(wish);
			}
		}
	}


	private class NPCCompare : IComparer<GameObject>
	{
		public NPCCompare()
		{
		}

		public int Compare(GameObject a, GameObject b)
		{
			// The y difference is truncated to an int, so objects less than one unit apart compare
			// equal. List.Sort is not stable, so such ties can swap places between steps.
			return (int)(b.transform.localPosition.y - a.transform.localPosition.y);
		}
	}
}
