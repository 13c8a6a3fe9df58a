/*
 * Plays a story as a sequence of StoryFlagData entries, one per page. SetStory must run first: it
 * queues a texture load for each entry with a picture, creates one speaker object per distinct
 * NPC, and wires both panels to OnNext and onClose. IsReady reports when all of these have loaded.
 * Begin shows the first entry, and each next tap advances until the last entry, which fires
 * onClose. NextScene tracks the transfer value of the entry on screen.
 */
using UnityEngine;
using Beltelio.Data;
using Solnelix.Models;

using System.Collections.Generic;
using System.Linq;

public class SpeakerData {
	public int Id;
	public string Name;
	public GameObject Obj;

	public SpeakerData() {
	}

	public void Show(bool show) {
		if (Obj != null) {
			// Resetting the scale first undoes the zero scale that avatars get when they are
			// created.
			Obj.transform.localScale = Vector3.one;
			Obj.SetActive(show);
		}
	}
}

public class StoryController : MonoBehaviour {
	[SerializeField] private Teldanor.UIPrefabReference m_Prefabs;
	[SerializeField] GameObject m_Parent;
	[SerializeField] StoryPanel m_StoryText;
	[SerializeField] StoryPanel m_StoryImage;

	/// <summary>
	/// Keyed by NPC id.
	/// </summary>
	Dictionary<int, SpeakerData> m_Speakers;
	List<StoryFlagData> m_Data;
	int m_Phase;
	int m_Index;
	/// <summary>
	/// Holds the NPC id of the speaker on screen, not a list position; -1 means none.
	/// </summary>
	int m_SpeakerIndex = -1;
	/// <summary>
	/// Keyed by entry index, and holds only entries that have a picture.
	/// </summary>
	Dictionary<int, SLoadObj> m_Loader;
	/// <summary>
	/// Holds only NPCs with Face data, which use the loaded avatar prefab.
	/// </summary>
	Dictionary<int, AvatarController> m_Avatar = null;

	public System.Action onClose;
	public int NextScene = -1;

	private void Start() {
		m_StoryText.gameObject.SetActive(false);
		m_StoryImage.gameObject.SetActive(false);
	}

	private void Update() {
		switch(m_Phase) {
		case 0:
			// 待機
			break;
		case 1:
			// 操作
			break;
		}
	}

	// ストーリー情報をセットする
	public void SetStory(int index, int now, int total) {
		if (m_Loader == null) {
			m_Loader = new Dictionary<int, SLoadObj>();
		}
		else {
			m_Loader.Clear();
		}
		// ストーリーのデータ取得
		m_Data = StoryFlagData.GetStoryData(index);
		// 絵を読み込み予約
		for(int i = 0; i < m_Data.Count; i++) {
			// Only picture names longer than five characters count. Entries without a loader entry
			// are shown in the text panel.
			if (m_Data[i].picture != null && m_Data[i].picture.Length > 5) {
				string path = string.Format("{0}{1}","Textures/Tutorial/", m_Data[i].picture);
				SLoadObj requestData = ResourceManager.Instance.LoadRequestStr(path, string.Empty, EResDataType.ASSET_BUNDLE, false);
				if (!m_Loader.ContainsKey(i)) {
					m_Loader.Add(i, requestData);
				}
			}
		}

		// 登場人物の取得
		List<int> speakers = new List<int>();
		// Collects the distinct NPC ids in order of first appearance.
		foreach(StoryFlagData data in m_Data) {
			if (speakers.Contains(data.npc_id)) {
				continue;
			}
			speakers.Add(data.npc_id);
		}
		// Destroys the previous story's speaker objects first, so calling SetStory again does not
		// pile up objects.
		if (m_Speakers != null) {
			foreach(SpeakerData s in m_Speakers.Values) {
				if (s.Obj != null) {
					Destroy(s.Obj);
				}
			}
			m_Speakers.Clear();
		}
		if (m_Avatar != null) {
			m_Avatar.Clear();
		}
		m_SpeakerIndex = -1;
		SetTeachers(speakers);

		// 画面遷移関連
		m_StoryText.onNext = OnNext;
		// The panels copy the current onClose, so it must be assigned before SetStory.
		m_StoryText.onClose = onClose;
		m_StoryText.SetStory(now, total);
		m_StoryImage.onNext = OnNext;
		m_StoryImage.onClose = onClose;
		m_StoryImage.SetStory(now, total);

		NextScene = -1;
	}

	// 読み込みが完了しているか
	public bool IsReady() {
		// テクスチャの読み込み待ち
		foreach(int key in m_Loader.Keys) {
			if (m_Loader[key] != null) {
				if (!m_Loader[key].isLoaded) {
					return false;
				}
			}
		}

		// 先生の読み込み
		if (m_Avatar != null) {
			foreach(int key in m_Avatar.Keys) {
				if (m_Avatar[key] != null) {
					if (!m_Avatar[key].IsLoadEnd()) {
						return false;
					}
				}
			}

			// Runs only once everything has loaded, and again on every later call that returns
			// true.
			foreach(int key in m_Avatar.Keys) {
				if (m_Speakers.ContainsKey(key)) {
					CharacterAnimeController charCtrl = m_Speakers[key].Obj.GetComponent<CharacterAnimeController>();
					if (charCtrl != null) {
						charCtrl.PlayAnime("StandAnime");
					}
				}
			}
		}

		return true;
	}

	// 再生開始
	public void Begin() {
		// With no entries the story closes at once and NextScene stays at -1.
		if (m_Data == null || m_Data.Count < 1) {
			Debug.Log("No story.");
			if (onClose != null) {
				onClose();
			}
			return;
		}

		m_Index = 0;
		m_StoryText.SetPage(m_Index, m_Data.Count);
		m_StoryImage.SetPage(m_Index, m_Data.Count);
		Set();
		NextScene = m_Data[m_Index].transfer;

		m_Phase = 1;
	}

	// 登場人物をセット
	public void SetTeachers(List<int> speakers) {
		if (speakers == null) {
			return;
		}
		if (m_Parent == null) {
			return;
		}
		if (m_Prefabs == null) {
			return;
		}

		if (m_Speakers == null) {
			m_Speakers = new Dictionary<int, SpeakerData>();
		}
		// A mascot's prefab index is its id's position in this array, and ids not listed use 0.
		// Any NPC with Face data instead uses the extra prefab at idarr.Length (11). For example,
		// id 2 without Face uses m_Prefabs[1].
		int[] idarr = new int[]{ 4, 2, 3, 5, 11, 1, 6, 7, 8, 9, 10 };

		List<NpcData> npc_datalist = GameDb.From<NpcData>().ToList<NpcData>();
        foreach (int id in speakers) {
			// NPC ids with no row are skipped, so their entries show no speaker.
			NpcData data = npc_datalist.Find((NpcData obj) => { return obj.Id == id; });
			if (data == null) {
				continue;
			}
			int n = System.Array.IndexOf(idarr, id);
			if (n < 0) {
				n = 0;
			}
			if (data.Face != null) {
				n = idarr.Length;
			}
			GameObject teacher = Instantiate(m_Prefabs[n]) as GameObject;
			if (teacher == null) {
				continue;
			}

			teacher.transform.localPosition = Vector3.zero;
			teacher.transform.SetParent(m_Parent.transform, false);
			if (n == idarr.Length) {
				// 人物
				AvatarController avatar = teacher.GetComponent<AvatarController>();
				avatar.LoadBaseDefaultAtlas();
				avatar.LoadAtlas(data, false);
				if (m_Avatar == null) {
					m_Avatar = new Dictionary<int, AvatarController>();
				}
				m_Avatar[id] = avatar;
				// Avatars are hidden by a zero scale until Show resets it; mascots are deactivated
				// instead.
				teacher.transform.localScale = Vector3.zero;
			}
			else {
				// マスコット
				Animation anime = teacher.GetComponent<Animation>();
				if (anime != null) {
					anime.Play();
				}
				teacher.SetActive(false);
			}
			SpeakerData speaker = new SpeakerData();
			speaker.Id = id;
			speaker.Name = data.Name;
			speaker.Obj = teacher;
			m_Speakers[id] = speaker;
		}
	}

	// 再生
	private void Set() {
		string name = string.Empty;
		if (m_Speakers != null) {
			int npc = m_Data[m_Index].npc_id;
			// The previous speaker is hidden only when the speaker changes. An entry whose NPC has
			// no speaker object also hides it and leaves the name empty.
			if (m_SpeakerIndex >= 0 && m_SpeakerIndex != npc) {
				m_Speakers[m_SpeakerIndex].Show(false);
			}
			if (m_Speakers.ContainsKey(npc)) {
				m_SpeakerIndex = npc;
				m_Speakers[m_SpeakerIndex].Show(true);
				name = m_Speakers[m_SpeakerIndex].Name;
			}
			else {
				m_SpeakerIndex = -1;
			}
		}
		// name is never null here, so StoryPage always shows its name row, blank when there is no
		// speaker.
		if (m_Loader.ContainsKey(m_Index)) {
			m_StoryText.gameObject.SetActive(false);
			m_StoryImage.gameObject.SetActive(true);
			m_StoryImage.SetData(m_Data[m_Index], name, m_Loader[m_Index].getTexture2D());
		}
		else {
			m_StoryText.gameObject.SetActive(true);
			m_StoryText.SetData(m_Data[m_Index], name, null);
			m_StoryImage.gameObject.SetActive(false);
		}
	}

	// 次へ
	private void OnNext() {
		// Past the last entry this fires onClose and stops, so NextScene keeps the last entry's
		// transfer value.
		++m_Index;
		if (m_Index < m_Data.Count) {
			Set();
			NextScene = m_Data[m_Index].transfer;
		}
		else {
			if (onClose != null) {
				onClose();
			}
			m_Phase = 0;
		}
	}
}
