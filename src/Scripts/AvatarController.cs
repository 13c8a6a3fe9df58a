/*
 * Drives a layered NGUI avatar (face, two hair layers, front and back hat, top, back top, bottom,
 * arms, legs) by choosing each sprite's atlas and sprite name from numeric part ids. Sprites come
 * from one of four sources: ShareTexture's shared atlas, Resources in local mode,
 * AvatarPartsLoader requests, or a LiveTexture packed atlas. Pending loader requests are tracked
 * per slot key in three dictionaries, which IsLoadEnd, the WaitLoad coroutines, Release and
 * OnDestroy read. The LoadAvatar overloads reduce avatar or equipment data to ids and visibility
 * flags. They use the shared atlas when it holds a part and fall back to the per-slot setters
 * otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Beltelio.Data;
using Solnelix.Models;
using Solnelix.MiniGames;

public class AvatarController : MonoBehaviour
{
	/// <summary>
	/// Part sprites are wired in the inspector. The parents of m_Face, m_ArmLeft, m_ArmRight,
	/// m_LegLeft, m_LegRight and m_BodyTop must each carry a UISprite as well, because LoadBase,
	/// PackTexture and Refresh put the base body sprites on those parents.
	/// </summary>
	[SerializeField] private UISprite m_Face = null;
	/// <summary>
	/// Back hair layer. ShowHair and the head equipment can hide it while the front layer stays
	/// visible.
	/// </summary>
	[SerializeField] private UISprite m_HairBehide = null;
	[SerializeField] private UISprite m_HairFront = null;
	[SerializeField] private UISprite m_Hat = null;
	[SerializeField] private UISprite m_BackHat = null;
	[SerializeField] private UISprite m_LegRight = null;
	[SerializeField] private UISprite m_LegLeft = null;
	[SerializeField] private UISprite m_ArmRight = null;
	[SerializeField] private UISprite m_ArmLeft = null;
	[SerializeField] private UISprite m_BodyTop = null;
	[SerializeField] private UISprite m_BackBodyTop = null;
	/// <summary>
	/// Lower-body sprite. Its sprite comes from the foot equipment, but ShowBottom sets its
	/// visibility from the body equipment's Bottoms value.
	/// </summary>
	[SerializeField] private UISprite m_BodyBottom = null;
	/// <summary>
	/// Optional name display. SetName does nothing until SetInfo has supplied it.
	/// </summary>
	private CharaInfo m_CharaInfo = null;
	/// <summary>
	/// Per-slot load state keyed by "Face", "Hair", "Head", "Top" and "Bottom". A slot is false
	/// from the moment a loader request starts until its callback runs. A slot that has never
	/// started a load has no entry and does not hold up IsLoadEnd.
	/// </summary>
	private Dictionary<string, bool> m_IsLoaded;
	/// <summary>
	/// Per-slot name handed to AvatarPartsLoader. It is kept so the previous entry can be released
	/// when the slot changes, in Release, and in OnDestroy.
	/// </summary>
	private Dictionary<string, string> m_LoadName;
	/// <summary>
	/// Per-slot handle of the loader coroutine. It is set back to null when its callback finishes,
	/// so OnDestroy stops only loads still in flight.
	/// </summary>
	private Dictionary<string, Coroutine> m_Coroutine;
	/// <summary>
	/// Enumerator started by OnLoadEnd, kept so OnDestroy can stop it. Each WaitLoad sets it back
	/// to null when it finishes.
	/// </summary>
	private IEnumerator m_LoadCouroutine = null;

	/// <summary>
	/// Last ids applied per part, starting at 0. SetFace and SetHair return early when asked for
	/// the id they already hold, while the equipment setters re-apply every time.
	/// </summary>
	public int FaceID{
		get;
		private set;
	}
	public int HairID{
		get;
		private set;
	}
	public int HeadEquipmentID{
		get;
		private set;
	}
	public int BodyEquipmentID{
		get;
		private set;
	}
	public int FootEquipmentID{
		get;
		private set;
	}

	/// <summary>
	/// Creates the three slot dictionaries. The setters repeat the same null checks, so they still
	/// work if they are called before Awake has run.
	/// </summary>
	void Awake()
	{
		if( null == m_IsLoaded)
		{
			m_IsLoaded = new Dictionary<string, bool>();
		}
		if( null == m_LoadName)
		{
			m_LoadName = new Dictionary<string, string>();
		}
		if( null == m_Coroutine)
		{
			m_Coroutine = new Dictionary<string, Coroutine>();
		}
	}

	/// <summary>
	/// Picks a random default face, hair, top and bottom and applies them through the per-slot
	/// setters. Ids that are exact multiples of 1000 are filtered out of each candidate list; for
	/// example 310000 is dropped and 310001 kept. Each list must be non-empty, because indexing an
	/// empty list throws.
	/// </summary>
	public void Random()
	{
		List<int> bodys = GameDb.From<EquipmentData>().GetDefaults(EquipmentType.Body).Select(s => s.Id).Where (s => s % 1000 != 0).ToList();
		List<int> foots = GameDb.From<EquipmentData>().GetDefaults(EquipmentType.Foot).Select(s => s.Id).Where (s => s % 1000 != 0).ToList();
		List<int> hairs = GameDb.From<AvatarPartsData>().GetDefaults(AvatarPartsType.Haircut).Select(s => s.Id).Where (s => s % 1000 != 0).ToList();
		List<int> faces = GameDb.From<AvatarPartsData>().GetDefaults(AvatarPartsType.Face).Select(s => s.Id).Where (s => s % 1000 != 0).ToList();
		int index = 0;
		index = UnityEngine.Random.Range(0, hairs.Count);
		int hairId = hairs[index];
		index = UnityEngine.Random.Range(0, faces.Count);
		int faceId = faces[index];
		// One index serves both the top and the bottom list, so the two are chosen as a pair at
		// the same position. The foot list must be at least as long as the body list for that
		// index to exist.
		index = UnityEngine.Random.Range(0, bodys.Count);
		int bodyId = bodys[index];
		int footId = foots[index];

		SetFace(faceId);
		SetHair(hairId);
		SetBodyEquipment(bodyId, 0);
		SetFootEquipment(footId);
		// Base body sprites are applied after the part setters have been started.
		LoadBaseDefaultAtlas();
	}

	/// <summary>
	/// Builds a random avatar from fixed id ranges. UnityEngine.Random.Range with ints excludes its
	/// upper bound, so face and hair draw 1 to 8 (3 gives face 660003) and headwear and body draw
	/// from 10 to 26. NPCs are rendered from a prebuilt atlas, either packed through LiveTexture or
	/// made by ShareTexture, while other avatars go through the per-slot setters.
	/// </summary>
	public void Random(bool isNPC, string filename, ref List<UIAtlas> atlases)
	{
		int index = 0;
		// face
		index = UnityEngine.Random.Range(1, 9);
		int faceId = 660000 + index;
		// hair
		index = UnityEngine.Random.Range(1, 9);
		int hairId = 550000 + index;

		// headwear
		index = UnityEngine.Random.Range(10, 27);
		int headwearId = 0;
		if( 0 != index)
		{
			// headwearId is 210000 plus the drawn index, for example 210015 for 15.
			headwearId = 210000 + index;
		}

		// tops and bottoms
		do
		{
			// Redraws until the index is not 13, so the body index is one of 10 to 26 except 13.
			// The same index suffixes both top and bottom; 15 gives top 310015 and bottom 410015.
			index = UnityEngine.Random.Range(10, 27);
		}while( 13 == index);
		int bodyId = index;
		// data and dataHeadwear are read only in the non-NPC branch, for the bottom and hair
		// visibility flags, so both rows must exist there.
		EquipmentData data = GameDb.From<EquipmentData>().Get(310000 + bodyId);
		EquipmentData dataHeadwear = GameDb.From<EquipmentData>().Get(headwearId);
		if(isNPC)
		{
			// Packed mode combines the part atlases into one LiveTexture atlas and then applies it
			// by sprite-name prefix through LoadPackTexture. The atlas is named after the current
			// atlas count, or after filename when one is given, and a given filename also makes
			// LoadPackTexture reload.
			if(LiveTexture.Instance.IsPacked)
			{
				string name = "npc_"+ LiveTexture.Instance.CountCurrentAtlas.ToString();
				if(null != filename)
				{
					name = filename;
				}
				Debug.Log("Pack NPC: "+name);
				List<UIAtlas> list = Utilities.CreateAvatarAtlasList(faceId, hairId, 310000 + bodyId, 410000+bodyId, headwearId);
				LiveTexture.Instance.Create(list, name);
				LoadPackTexture(name, (null != filename), true);
			}
			else
			{
				// For unpacked NPCs, ShareTexture builds the atlas from the five ids, receiving
				// the caller's atlases list by reference. SetTexture then assigns every slot
				// synchronously from the shared atlas.
				ShareTexture.Instance.MakeAtlas(310000 + bodyId, 410000+bodyId, headwearId, faceId, hairId, ref atlases);
				SetTexture(faceId, hairId, 310000 + bodyId, 410000+bodyId, headwearId);
			}
		}
		else
		{
			SetFace(faceId);
			SetHair(hairId);
			SetBodyEquipment(310000 + bodyId, data.Bottoms);
			SetFootEquipment(410000+bodyId);
			SetHeadEquipment(headwearId, dataHeadwear.HairVisibility);
		}
		LoadBaseDefaultAtlas();
	}

	/// <summary>
	/// Forwards to the CharaInfo given through SetInfo and is ignored before that.
	/// </summary>
	public void SetName(string name, CharaInfo.AvatarType type)
	{
		if( null == m_CharaInfo)
		{
			return;
		}
		m_CharaInfo.SetName(name, type);
	}

	/// <summary>
	/// Sets the face sprite. An id of -1 clears the atlas without changing FaceID, and a repeat of
	/// the current FaceID is ignored. Otherwise the atlas comes from Resources in local mode, from
	/// the loader's cache if present, or from an asynchronous loader request whose callback applies
	/// the sprite.
	/// </summary>
	public void SetFace(int id)
	{
		if( -1 == id)
		{
			m_Face.atlas = null;
			return;
		}
		else if ( id == FaceID)
		{
			return;
		}
		// FaceID is updated before the sprite is available, so a repeat call while a load is
		// pending returns early instead of starting a second request.
		FaceID = id;
		string faceId = id.ToString();
		string path = Utilities.GetFacePath(id);
		string name = Utilities.GetFaceSpriteName(id);
		if(ShareTexture.Instance.UseLocal)
		{
			UIAtlas a = Resources.Load<UIAtlas>(path);
			SetSprite(m_Face, a, name);
		}
		else
		{
			// A cached atlas is applied at once and leaves the slot bookkeeping untouched. Only a
			// fresh request records the name and load state.
			UIAtlas faceAtlas = AvatarPartsLoader.Instance.GetAtlas(faceId);
			if( null == faceAtlas)
			{
				if( null == m_IsLoaded)
				{
					m_IsLoaded = new Dictionary<string, bool>();
				}
				if( null == m_LoadName)
				{
					m_LoadName = new Dictionary<string, string>();
				}
				if( null == m_Coroutine)
				{
					m_Coroutine = new Dictionary<string, Coroutine>();
				}
				string key = "Face";
				// Only a different id releases the previous loader entry. Re-requesting the same
				// name keeps the entry that the new request is about to use.
				if( m_LoadName.ContainsKey(key) && !m_LoadName[key].Equals(faceId))
				{
					AvatarPartsLoader.Instance.Release(m_LoadName[key]);
					Debug.Log("change AvatarController:SetFace("+key+":"+m_LoadName[key]+")");
				}
				// Marked not loaded before the request starts, so IsLoadEnd reports false until
				// the callback sets the flag to true and clears the stored coroutine.
				m_IsLoaded[key] = false;
				m_LoadName[key] = faceId;
				m_Coroutine[key] = AvatarPartsLoader.Instance.Load(path, faceId, () =>
					{
						// The callback re-reads the atlas from the loader by id instead of keeping
						// the earlier null result.
						faceAtlas = AvatarPartsLoader.Instance.GetAtlas(faceId);
						SetSprite(m_Face, faceAtlas, name);
						m_IsLoaded[key] = true;
						m_Coroutine[key] = null;
					});
			}
			else
			{
				SetSprite(m_Face, faceAtlas , name);
			}
		}
	}

	/// <summary>
	/// Same flow as SetFace for the hair slot, driving both the back and front hair sprites from
	/// one atlas. An id of -1 clears both sprites and keeps HairID.
	/// </summary>
	public void SetHair(int id)
	{
		if( -1 == id)
		{
			m_HairFront.atlas = null;
			m_HairBehide.atlas = null;
			return;
		}
		else if ( id == HairID)
		{
			return;
		}

		HairID = id;
		string hairId = id.ToString();
		string path = Utilities.GetHairPath(id);
		string name = Utilities.GetBackHairSpriteName(id);
		string nameFront = Utilities.GetFrontHairSpriteName(id);
		if(ShareTexture.Instance.UseLocal)
		{
			UIAtlas a = Resources.Load<UIAtlas>(path);
			SetSprite(m_HairBehide, a, name);
			SetSprite(m_HairFront, a, nameFront);
		}
		else
		{
			UIAtlas hairAtlas = AvatarPartsLoader.Instance.GetAtlas(hairId);
			if( null == hairAtlas)
			{
				if( null == m_IsLoaded)
				{
					m_IsLoaded = new Dictionary<string, bool>();
				}
				if( null == m_LoadName)
				{
					m_LoadName = new Dictionary<string, string>();
				}
				if( null == m_Coroutine)
				{
					m_Coroutine = new Dictionary<string, Coroutine>();
				}
				string key = "Hair";
				if( m_LoadName.ContainsKey(key) && !m_LoadName[key].Equals(hairId))
				{
					AvatarPartsLoader.Instance.Release(m_LoadName[key]);
					Debug.Log("change AvatarController:SetHair("+key+":"+m_LoadName[key]+")");
				}
				m_IsLoaded[key] = false;
				m_LoadName[key] = hairId;
				m_Coroutine[key] = AvatarPartsLoader.Instance.Load(path, hairId, () =>
					{
						hairAtlas = AvatarPartsLoader.Instance.GetAtlas(hairId);
						SetSprite(m_HairBehide, hairAtlas, name);
						SetSprite(m_HairFront, hairAtlas, nameFront);
						m_IsLoaded[key] = true;
						m_Coroutine[key] = null;
					});
			}
			else
			{
				SetSprite(m_HairBehide, hairAtlas, name);
				SetSprite(m_HairFront, hairAtlas, nameFront);
			}
		}
	}

	/// <summary>
	/// Sets the front and back hat. An id below 1, or one with no EquipmentData row, clears both
	/// hat atlases, shows both hair layers and keeps HeadEquipmentID. A warning is logged only for
	/// a positive id that is missing. Unlike face and hair, the remote path issues a loader request
	/// without checking the loader's cache first.
	/// </summary>
	public void SetHeadEquipment(int id, HairVisibility visHead)
	{
		EquipmentData data = GameDb.From<EquipmentData>().Get(id);
		if( id < 1 || null == data)
		{
			if( null == data && id > 0)
				Debug.LogWarning("Error!! not exist SetHeadEquipment("+id+")");
			m_Hat.atlas = null;
			m_BackHat.atlas = null;
			m_HairFront.gameObject.SetActive(true);
			m_HairBehide.gameObject.SetActive(true);
			return;
		}
		HeadEquipmentID = id;
		string hatId = id.ToString();
		string path = Utilities.GetHeadEquipmentPath(id);
		string hat = Utilities.GetFrontCapSpriteName(id);
		string back = Utilities.GetBackCapSpriteName(id);
		if(ShareTexture.Instance.UseLocal)
		{
			UIAtlas a = Resources.Load<UIAtlas>(path);
			SetSprite(m_Hat, a, hat);
			SetSprite(m_BackHat, a, back);
			m_Hat.gameObject.SetActive(true);
			m_BackHat.gameObject.SetActive(true);
			// Hair visibility is applied after the hat sprites, so the hat's HairVisibility
			// decides which hair layers stay active.
			ShowHair(visHead);
		}
		else
		{
			if( null == m_IsLoaded)
			{
				m_IsLoaded = new Dictionary<string, bool>();
			}
			if( null == m_LoadName)
			{
				m_LoadName = new Dictionary<string, string>();
			}
			if( null == m_Coroutine)
			{
				m_Coroutine = new Dictionary<string, Coroutine>();
			}
			string key = "Head";
			if( m_LoadName.ContainsKey(key) && !m_LoadName[key].Equals(hatId))
			{
				AvatarPartsLoader.Instance.Release(m_LoadName[key]);
				Debug.Log("change AvatarController:SetHeadEquipment("+key+":"+m_LoadName[key]+")");
			}
			// Both hair layers are shown while the hat loads. visHead is applied only in the
			// callback, together with the hat sprites.
			ShowHair(HairVisibility.Visible);
			m_IsLoaded[key] = false;
			m_LoadName[key] = hatId;
			m_Coroutine[key] = AvatarPartsLoader.Instance.Load(path, hatId, () =>
				{
					UIAtlas hatAtlas = AvatarPartsLoader.Instance.GetAtlas(hatId);
					SetSprite(m_Hat, hatAtlas, hat);
					SetSprite(m_BackHat, hatAtlas, back);
					m_Hat.gameObject.SetActive(true);
					m_BackHat.gameObject.SetActive(true);
					ShowHair(visHead);
					m_IsLoaded[key] = true;
					m_Coroutine[key] = null;
				});
		}
	}

	/// <summary>
	/// Sets the top, back top and both arms from one atlas and applies visBottom to the lower-body
	/// sprite. An id with no EquipmentData row falls back to 310000 after a warning, so
	/// BodyEquipmentID records the fallback rather than the requested id.
	/// </summary>
	public void SetBodyEquipment(int id, int visBottom)
	{
		EquipmentData data = GameDb.From<EquipmentData>().Get(id);
		if(null == data)
		{
			Debug.LogWarning("Error!! not exist SetBodyEquipment("+id+")");
			id = 310000;
		}
		BodyEquipmentID = id;
		string topId = id.ToString();
		string path = Utilities.GetBodyEquipmentPath(id);
		string arm = Utilities.GetArmSpriteName(id);
		string top = Utilities.GetBodySpriteName(id);
		string back = Utilities.GetBackBodySpriteName(id);
		if(ShareTexture.Instance.UseLocal)
		{
			UIAtlas a = Resources.Load<UIAtlas>(path);
			SetSprite(m_ArmLeft, a, arm);
			SetSprite(m_ArmRight, a, arm);
			SetSprite(m_BodyTop, a, top);
			SetSprite(m_BackBodyTop, a, back);
			// ShowBottom casts visBottom to BottomVisibility. A value outside the handled cases
			// leaves the bottom's active state as it was.
			ShowBottom(visBottom);
		}
		else
		{
			if( null == m_IsLoaded)
			{
				m_IsLoaded = new Dictionary<string, bool>();
			}
			if( null == m_LoadName)
			{
				m_LoadName = new Dictionary<string, string>();
			}
			if( null == m_Coroutine)
			{
				m_Coroutine = new Dictionary<string, Coroutine>();
			}
			string key = "Top";
			if( m_LoadName.ContainsKey(key) && !m_LoadName[key].Equals(topId))
			{
				AvatarPartsLoader.Instance.Release(m_LoadName[key]);
				Debug.Log("change AvatarController:SetBodyEquipment("+key+":"+m_LoadName[key]+")");
			}
			m_IsLoaded[key] = false;
			m_LoadName[key] = topId;
			m_Coroutine[key] = AvatarPartsLoader.Instance.Load(path, topId, () =>
				{
					UIAtlas topAtlas = AvatarPartsLoader.Instance.GetAtlas(topId);
					SetSprite(m_ArmLeft, topAtlas, arm);
					SetSprite(m_ArmRight, topAtlas, arm);
					SetSprite(m_BodyTop, topAtlas, top);
					SetSprite(m_BackBodyTop, topAtlas, back);
					ShowBottom(visBottom);
					m_IsLoaded[key] = true;
					m_Coroutine[key] = null;
				});
		}
	}

	/// <summary>
	/// Sets both legs and the lower-body sprite, falling back to 410000 when the EquipmentData row
	/// is missing. If the foot atlas lacks the pant sprite for this id, the pant named for 410000
	/// is used instead. For example, an atlas holding only leg sprites still gets the fallback
	/// pant.
	/// </summary>
	public void SetFootEquipment(int id)
	{
		EquipmentData data = GameDb.From<EquipmentData>().Get(id);
		if(null == data)
		{
			Debug.LogWarning("Error!! not exist SetFootEquipment("+id+")");
			id = 410000;
		}
		FootEquipmentID = id;
		string bottomId = id.ToString();
		string path = Utilities.GetFootEquipmentPath(id);
		string leg = Utilities.GetLegSpriteName(id);
		string pant = Utilities.GetPantSpriteName(id);
		// Fallback pant sprite name, used when the chosen atlas has no pant of its own.
		string defName = Utilities.GetPantSpriteName(410000);
		if(ShareTexture.Instance.UseLocal)
		{
			UIAtlas a = Resources.Load<UIAtlas>(path);
			SetSprite(m_LegLeft, a, leg);
			SetSprite(m_LegRight, a, leg);
			if( null != a && a.spriteList.Any( s=> s.name == pant))
			{
				SetSprite(m_BodyBottom, a, pant);
			}
			else
			{
				// In local mode the fallback pant comes from the atlas at the 410000 path, loaded
				// from Resources.
				UIAtlas defaultAtlas = Resources.Load<UIAtlas>(Utilities.GetFootEquipmentPath(410000));
				SetSprite(m_BodyBottom, defaultAtlas, defName);
			}
		}
		else
		{
			if( null == m_IsLoaded)
			{
				m_IsLoaded = new Dictionary<string, bool>();
			}
			if( null == m_LoadName)
			{
				m_LoadName = new Dictionary<string, string>();
			}
			if( null == m_Coroutine)
			{
				m_Coroutine = new Dictionary<string, Coroutine>();
			}
			string key = "Bottom";
			if( m_LoadName.ContainsKey(key) && !m_LoadName[key].Equals(bottomId))
			{
				AvatarPartsLoader.Instance.Release(m_LoadName[key]);
				Debug.Log("change AvatarController:SetFootEquipment("+key+":"+m_LoadName[key]+")");
			}
			m_IsLoaded[key] = false;
			m_LoadName[key] = bottomId;
			m_Coroutine[key] = AvatarPartsLoader.Instance.Load(path, bottomId, () =>
				{
					UIAtlas bottomAtlas = AvatarPartsLoader.Instance.GetAtlas(bottomId);
					SetSprite(m_LegLeft, bottomAtlas, leg);
					SetSprite(m_LegRight, bottomAtlas, leg);
					if( null != bottomAtlas && bottomAtlas.spriteList.Any( s=> s.name == pant))
					{
						SetSprite(m_BodyBottom, bottomAtlas, pant);
					}
					else
					{
						// In the loader path the fallback pant is taken from the loader's atlas
						// named for 410000. SetSprite clears the bottom if that lookup returns
						// null.
						SetSprite(m_BodyBottom, AvatarPartsLoader.Instance.GetAtlas(410000.ToString()), defName);
					}
					m_IsLoaded[key] = true;
					m_Coroutine[key] = null;
				});
		}
	}

	/// <summary>
	/// Visible shows both hair layers, FrontHairVisible shows only the front and Hidden shows
	/// neither. Any other value leaves both layers as they were. LoadHeadEquipment repeats this
	/// mapping inline.
	/// </summary>
	public void ShowHair(HairVisibility visible)
	{
		switch(visible)
		{
			case HairVisibility.Visible:
			{
				m_HairFront.gameObject.SetActive(true);
				m_HairBehide.gameObject.SetActive(true);
				break;
			}
			case HairVisibility.FrontHairVisible:
			{
				m_HairFront.gameObject.SetActive(true);
				m_HairBehide.gameObject.SetActive(false);
				break;
			}
			case HairVisibility.Hidden:
			{
				m_HairFront.gameObject.SetActive(false);
				m_HairBehide.gameObject.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Integer form used for EquipmentData.Bottoms values. The int is cast directly, and values
	/// with no matching case fall through the switch.
	/// </summary>
	public void ShowBottom(int visible)
	{
		ShowBottom((BottomVisibility)visible);
	}
	public void ShowBottom(BottomVisibility visible)
	{
		switch(visible)
		{
			case BottomVisibility.Visible:
			{
				m_BodyBottom.gameObject.SetActive(true);
				break;
			}
			case BottomVisibility.Hidden:
			{
				m_BodyBottom.gameObject.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Stores the current part ids in PlayerPrefs, read from the atlas names on the part sprites.
	/// When TexSize is not 512 the name is cut at its last underscore, so "660003_x" becomes
	/// "660003"; at 512 the full name is stored. A missing top or leg atlas stores 310000 or
	/// 410000. Face and front hair must have atlases, because their names are read without a null
	/// check.
	/// </summary>
	public void SaveAvatarToLocal()
	{
		if(LiveTexture.Instance.TexSize != 512)
		{
			PlayerPrefs.SetString("face", m_Face.atlas.name.Substring(0, m_Face.atlas.name.LastIndexOf('_')));
			PlayerPrefs.SetString("hair", m_HairFront.atlas.name.Substring(0, m_HairFront.atlas.name.LastIndexOf('_')));
			if( null != m_BodyTop.atlas)
				PlayerPrefs.SetString("top", m_BodyTop.atlas.name.Substring(0, m_BodyTop.atlas.name.LastIndexOf('_')));
			else
				PlayerPrefs.SetString("top", 310000.ToString());
			if( null != m_LegLeft.atlas)
				PlayerPrefs.SetString("bottom", m_LegLeft.atlas.name.Substring(0, m_LegLeft.atlas.name.LastIndexOf('_')));
			else
				PlayerPrefs.SetString("bottom", 410000.ToString());
		}
		else
		{
			PlayerPrefs.SetString("face", m_Face.atlas.name);
			PlayerPrefs.SetString("hair", m_HairFront.atlas.name);
			if( null != m_BodyTop.atlas)
				PlayerPrefs.SetString("top", m_BodyTop.atlas.name);
			else
				PlayerPrefs.SetString("top", 310000.ToString());
			if( null != m_LegLeft.atlas)
				PlayerPrefs.SetString("bottom", m_LegLeft.atlas.name);
			else
				PlayerPrefs.SetString("bottom", 410000.ToString());
		}
		// Writes the four keys to disk so LoadAvatarFromLocal can read them in a later session.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reads back what SaveAvatarToLocal stored and applies it through the setters, bottom before
	/// top. Each value is parsed with Convert.ToInt32, so a stored name that is not a plain integer
	/// throws FormatException. Bottom visibility is passed as 0 rather than taken from the top's
	/// data.
	/// </summary>
	public void LoadAvatarFromLocal()
	{
		SetFace(System.Convert.ToInt32(PlayerPrefs.GetString("face")));
		SetHair(System.Convert.ToInt32(PlayerPrefs.GetString("hair")));
		SetFootEquipment(System.Convert.ToInt32(PlayerPrefs.GetString("bottom")));
		SetBodyEquipment(System.Convert.ToInt32(PlayerPrefs.GetString("top")), 0);
		LoadBaseDefaultAtlas();
	}

	/// <summary>
	/// Applies the first default face and hair whose ids are not multiples of 1000, with fixed top
	/// 310000 and bottom 410000. Both default lists must be non-empty.
	/// </summary>
	public void LoadAvatarDefault()
	{
		List<int> hairs = GameDb.From<AvatarPartsData>().GetDefaults(AvatarPartsType.Haircut).Select(s => s.Id).Where (s => s % 1000 != 0).ToList();
		List<int> faces = GameDb.From<AvatarPartsData>().GetDefaults(AvatarPartsType.Face).Select(s => s.Id).Where (s => s % 1000 != 0).ToList();
		SetFace(faces[0]);
		SetHair(hairs[0]);
		SetFootEquipment(410000);
		SetBodyEquipment(310000, 0);
		LoadBaseDefaultAtlas();
	}

	/// <summary>
	/// Reduces an AvatarAppearance to ids and visibility flags for the integer overload, and a null
	/// avatar does nothing. isFake selects the NoSkill equipment data instead of the regular data.
	/// A missing body falls back to 310000 using that row's Bottoms when the row exists. A missing
	/// foot falls back to 410000, and a missing head to 0 with hair Visible, which ends with no hat
	/// shown. Face and Haircut must be set.
	/// </summary>
	public void LoadAvatar(AvatarAppearance avatar, bool isFake = false)
	{
		if(null == avatar)
		{
			return;
		}
				
		int bodyId = 310000;
		BottomVisibility vis_bottom = BottomVisibility.Visible;
		if(isFake && null != avatar.BodyEquipmentNoSkillData)
		{
			bodyId = avatar.BodyEquipmentNoSkillData.Id;
			vis_bottom = (BottomVisibility)avatar.BodyEquipmentNoSkillData.Bottoms;
		}
		else if(!isFake && null != avatar.BodyEquipmentData)
		{
			bodyId = avatar.BodyEquipmentData.Id;
			vis_bottom = (BottomVisibility)avatar.BodyEquipmentData.Bottoms;
		}
		else
		{
			EquipmentData data = GameDb.From<EquipmentData>().Get(bodyId);
			if(null != data)
				vis_bottom = (BottomVisibility)data.Bottoms;
		}

		int footId = 410000;
		if(isFake && null != avatar.FootEquipmentNoSkillData)
		{
			footId = avatar.FootEquipmentNoSkillData.Id;
		}
		else if(!isFake && null != avatar.FootEquipmentData)
		{
			footId = avatar.FootEquipmentData.Id;
		}

		int headId = 0;
		HairVisibility vis_head = HairVisibility.Visible;
		if(isFake)
		{
			if(null !=	avatar.HeadEquipmentNoSkillData)
			{
				headId = avatar.HeadEquipmentNoSkillData.Id;
				vis_head = avatar.HeadEquipmentNoSkillData.HairVisibility;
			}
		}
		else if(null !=	avatar.HeadEquipmentData)
		{
			headId = avatar.HeadEquipmentData.Id;
			vis_head = avatar.HeadEquipmentData.HairVisibility;
		}
		LoadAvatar(avatar.Face.Id, avatar.Haircut.Id, bodyId, footId, headId, vis_bottom, vis_head);
	}

	/// <summary>
	/// Same reduction for a Solnelix.Models.Avatar, using only the NoSkill equipment. Bottom
	/// visibility comes from the body's EquipmentData row, and is Visible if there is none.
	/// </summary>
	public void LoadAvatar(Solnelix.Models.Avatar avatar)
	{
		int bodyId = avatar.BodyEquipmentNoSkill!=null?avatar.BodyEquipmentNoSkill.Data.Id:310000;
		int footId = avatar.FootEquipmentNoSkill!=null?avatar.FootEquipmentNoSkill.Data.Id:410000;
		int headId = 0;
		HairVisibility vis_head = HairVisibility.Visible;
		if(null !=	avatar.HeadEquipmentNoSKill)
		{
			headId = avatar.HeadEquipmentNoSKill.Data.Id;
			vis_head = avatar.HeadEquipmentNoSKill.Data.HairVisibility;
		}
		BottomVisibility vis_bottom = BottomVisibility.Visible;
		EquipmentData data = GameDb.From<EquipmentData>().Get(bodyId);
		if(null != data)
			vis_bottom = (BottomVisibility)data.Bottoms;
		LoadAvatar(avatar.Face.Id, avatar.Haircut.Id, bodyId, footId, headId, vis_bottom, vis_head);
	}

	/// <summary>
	/// Passes the set's three equipment slots to the private overload.
	/// </summary>
	public void LoadAvatar(EquipmentSet set)
	{
		LoadAvatar(set.HeadEquipment, set.BodyEquipment, set.FootEquipment);
	}

	/// <summary>
	/// Same as the EquipmentSet overload for a set without skills.
	/// </summary>
	public void LoadAvatar(EquipmentSetNoSkill set)
	{
		LoadAvatar(set.HeadEquipment, set.BodyEquipment, set.FootEquipment);
	}

	/// <summary>
	/// Combines the given equipment with the current player's face and haircut from ProfileModel.
	/// Null pieces fall back to 310000, 410000 and 0, as in the other overloads. Bottom visibility
	/// uses the body data or the 310000 row, and is Visible if that row is missing.
	/// </summary>
	private void LoadAvatar(Equipment head, Equipment body, Equipment foot)
	{
		var avatar = ProfileModel.Instance.CurrentPlayer.Avatar;
		EquipmentData bodyData = body != null ? body.Data : GameDb.From<EquipmentData>().Get(310000);
		BottomVisibility vis_bottom = bodyData != null ? (BottomVisibility)bodyData.Bottoms : BottomVisibility.Visible;
		LoadAvatar(avatar.Face.Id, avatar.Haircut.Id, body != null ? body.Data.Id : 310000, foot != null ? foot.Data.Id : 410000,
			head != null ? head.Data.Id : 0, vis_bottom, head != null ? head.Data.HairVisibility : HairVisibility.Visible);
	}

	/// <summary>
	/// Central loader. Release first returns every loader entry held by this avatar and clears the
	/// stored names, so the fallback setters below have nothing to release again. Each part then
	/// uses the shared atlas directly if that atlas contains its sprite, and otherwise the
	/// asynchronous setter. ShareTexture.Instance.Atlas must be non-null, because LoadBase and the
	/// sprite checks read it.
	/// </summary>
	public void LoadAvatar(int face, int hair, int body, int foot, int head, BottomVisibility visBottom, HairVisibility visHead)
	{
		Release();
		UIAtlas atlas = ShareTexture.Instance.Atlas;
		LoadBase(atlas);
		// One matching sprite name is enough for hair, foot, body and head. For example, an atlas
		// holding the leg sprite but not the pant still takes the direct path, where
		// LoadFootEquipment substitutes the pant named for 410000.
		if(atlas.spriteList.Exists(s => s.name == Utilities.GetFaceSpriteName(face)))
		{
			// The direct path sets FaceID itself, because LoadFace does not touch the property.
			FaceID = face;
			LoadFace(atlas, FaceID);
		}
		else
		{
			SetFace(face);
		}
		if(atlas.spriteList.Exists(s => s.name == Utilities.GetFrontHairSpriteName(hair)) ||
			atlas.spriteList.Exists(s => s.name == Utilities.GetBackHairSpriteName(hair)))
		{
			HairID = hair;
			LoadHair(atlas, HairID);
		}
		else
		{
			SetHair(hair);
		}
		if(atlas.spriteList.Exists(s => s.name == Utilities.GetPantSpriteName(foot)) ||
			atlas.spriteList.Exists(s => s.name == Utilities.GetLegSpriteName(foot)))
		{
			FootEquipmentID = foot;
			LoadFootEquipment(atlas, FootEquipmentID);
		}
		else
		{
			SetFootEquipment(foot);
		}
		if(atlas.spriteList.Exists(s => s.name == Utilities.GetBodySpriteName(body)) ||
			atlas.spriteList.Exists(s => s.name == Utilities.GetArmSpriteName(body)))
		{
			BodyEquipmentID = body;
			LoadBodyEquipment(atlas, BodyEquipmentID, visBottom);
		}
		else
		{
			SetBodyEquipment(body, (int)visBottom);
		}
		if(atlas.spriteList.Exists(s => s.name == Utilities.GetFrontCapSpriteName(head)) ||
			atlas.spriteList.Exists(s => s.name == Utilities.GetBackCapSpriteName(head)))
		{
			HeadEquipmentID = head;
			LoadHeadEquipment(atlas, HeadEquipmentID, visHead);
		}
		else
		{
			SetHeadEquipment(head, visHead);
		}
	}

	/// <summary>
	/// Applies an AvatarAppearance only through the per-slot setters, without consulting the shared
	/// atlas. Equipment slots with no data keep their current sprites instead of falling back to
	/// defaults.
	/// </summary>
	public void LoadAtlas(AvatarAppearance avatar, bool isFake = false)
	{
		SetFace(avatar.Face.Id);
		SetHair(avatar.Haircut.Id);
		if(isFake)
		{
			if(null != avatar.HeadEquipmentNoSkillData)
				SetHeadEquipment(avatar.HeadEquipmentNoSkillData.Id, avatar.HeadEquipmentNoSkillData.HairVisibility);
			if(null != avatar.BodyEquipmentNoSkillData)
				SetBodyEquipment(avatar.BodyEquipmentNoSkillData.Id, avatar.BodyEquipmentNoSkillData.Bottoms);
			if(null != avatar.FootEquipmentNoSkillData)
				SetFootEquipment(avatar.FootEquipmentNoSkillData.Id);
		}
		else
		{
			if(null !=	avatar.HeadEquipmentData)
				SetHeadEquipment(avatar.HeadEquipmentData.Id, avatar.HeadEquipmentData.HairVisibility);
			if(null != avatar.BodyEquipmentData)
				SetBodyEquipment(avatar.BodyEquipmentData.Id, avatar.BodyEquipmentData.Bottoms);
			if(null != avatar.FootEquipmentData)
				SetFootEquipment(avatar.FootEquipmentData.Id);
		}
	}

	/// <summary>
	/// Toggles every part sprite and the six parent base sprites off and on. This pushes each NGUI
	/// widget through its disable and enable handling, so it redraws with its current atlas and
	/// sprite.
	/// </summary>
	public void Refresh()
	{
		RefreshSprite(m_Face);
		RefreshSprite(m_HairBehide);
		RefreshSprite(m_HairFront);
		RefreshSprite(m_Hat);
		RefreshSprite(m_BackHat);
		RefreshSprite(m_BodyTop);
		RefreshSprite(m_BodyBottom);
		RefreshSprite(m_BackBodyTop);
		RefreshSprite(m_ArmLeft);
		RefreshSprite(m_ArmRight);
		RefreshSprite(m_LegLeft);
		RefreshSprite(m_LegRight);

		RefreshSprite(m_Face.transform.parent.GetComponent<UISprite>());
		RefreshSprite(m_ArmLeft.transform.parent.GetComponent<UISprite>());
		RefreshSprite(m_ArmRight.transform.parent.GetComponent<UISprite>());
		RefreshSprite(m_LegLeft.transform.parent.GetComponent<UISprite>());
		RefreshSprite(m_LegRight.transform.parent.GetComponent<UISprite>());
		RefreshSprite(m_BodyTop.transform.parent.GetComponent<UISprite>());
	}

	/// <summary>
	/// A null sprite, such as a parent without a UISprite, is skipped after logging the object
	/// name.
	/// </summary>
	private void RefreshSprite(UISprite sprite)
	{
		if(null == sprite)
		{
			Debug.Log(gameObject.name);
			return;
		}
		sprite.enabled = false;
		sprite.enabled = true;
	}
		
	/// <summary>
	/// Direct assignment from an atlas already known to hold the sprite, with no loader
	/// bookkeeping. LoadHair does the same for both hair layers.
	/// </summary>
	private void LoadFace(UIAtlas atlas, int id)
	{
		m_Face.atlas = atlas;
		m_Face.spriteName = Utilities.GetFaceSpriteName(id);
	}

	private void LoadHair(UIAtlas atlas, int id)
	{
		m_HairFront.atlas = atlas;
		m_HairFront.spriteName = Utilities.GetFrontHairSpriteName(id);
		m_HairBehide.atlas = atlas;
		m_HairBehide.spriteName = Utilities.GetBackHairSpriteName(id);
	}

	/// <summary>
	/// Direct-path head. A positive id applies the hair visibility mapping and shows both hat
	/// sprites. An id of 0 or below hides the hats instead of clearing their atlases, and shows
	/// both hair layers.
	/// </summary>
	private void LoadHeadEquipment(UIAtlas atlas, int id, HairVisibility hairVisibility = HairVisibility.Visible)
	{
		if( id > 0)
		{
			switch(hairVisibility)
			{
			case HairVisibility.Visible:
				{
					m_HairFront.gameObject.SetActive(true);
					m_HairBehide.gameObject.SetActive(true);
					break;
				}
			case HairVisibility.FrontHairVisible:
				{
					m_HairFront.gameObject.SetActive(true);
					m_HairBehide.gameObject.SetActive(false);
					break;
				}
			case HairVisibility.Hidden:
				{
					m_HairFront.gameObject.SetActive(false);
					m_HairBehide.gameObject.SetActive(false);
					break;
				}
			}
			m_Hat.atlas = atlas;
			m_Hat.spriteName = Utilities.GetFrontCapSpriteName(id);
			m_BackHat.atlas = atlas;
			m_BackHat.spriteName = Utilities.GetBackCapSpriteName(id);
			m_Hat.gameObject.SetActive(true);
			m_BackHat.gameObject.SetActive(true);
		}
		else
		{
			m_HairFront.gameObject.SetActive(true);
			m_HairBehide.gameObject.SetActive(true);
			m_Hat.gameObject.SetActive(false);
			m_BackHat.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Direct-path top. The left and right arms share one sprite name.
	/// </summary>
	private void LoadBodyEquipment(UIAtlas atlas, int id, BottomVisibility visBottom)
	{
		m_BodyTop.atlas = atlas;
		m_BackBodyTop.atlas = atlas;
		m_ArmRight.atlas = atlas;
		m_ArmLeft.atlas = atlas;
		m_BodyTop.spriteName = Utilities.GetBodySpriteName(id);
		m_BackBodyTop.spriteName = Utilities.GetBackBodySpriteName(id);
		m_ArmRight.spriteName = Utilities.GetArmSpriteName(id);
		m_ArmLeft.spriteName = Utilities.GetArmSpriteName(id);
		
		ShowBottom(visBottom);
	}

	/// <summary>
	/// Direct-path bottom. When this id has no pant sprite, the pant falls back to the name for
	/// 410000 within the same atlas. The atlas must be non-null, because its sprite list is read.
	/// </summary>
	private void LoadFootEquipment(UIAtlas atlas, int id)
	{
		m_BodyBottom.atlas = atlas;
		m_LegRight.atlas = atlas;
		m_LegLeft.atlas = atlas;
		string pantName = Utilities.GetPantSpriteName(id);
		if( m_BodyBottom.atlas.spriteList.Any( s=> s.name == pantName))
		{
			m_BodyBottom.spriteName = pantName;
		}
		else
		{
			m_BodyBottom.spriteName = Utilities.GetPantSpriteName(410000);
		}
		m_LegLeft.spriteName = Utilities.GetLegSpriteName(id);
		m_LegRight.spriteName = Utilities.GetLegSpriteName(id);
	}

	/// <summary>
	/// Puts the base sprites on the parents of the face, arms, legs and top, with each name passed
	/// through Utilities.AddSizeSuffix. Every one of those parents must carry a UISprite.
	/// </summary>
	private void LoadBase(UIAtlas atlas)
	{
		UISprite head = m_Face.transform.parent.GetComponent<UISprite>();
		head.atlas = atlas;
		head.spriteName = Utilities.AddSizeSuffix("f_0000");
		UISprite armL = m_ArmLeft.transform.parent.GetComponent<UISprite>();
		UISprite armR = m_ArmRight.transform.parent.GetComponent<UISprite>();
		armL.atlas = atlas;
		armR.atlas = atlas;
		armL.spriteName = Utilities.AddSizeSuffix("a_0000");
		armR.spriteName = Utilities.AddSizeSuffix("a_0000");
		UISprite legL = m_LegLeft.transform.parent.GetComponent<UISprite>();
		UISprite legR = m_LegRight.transform.parent.GetComponent<UISprite>();
		legL.atlas = atlas;
		legR.atlas = atlas;
		legL.spriteName = Utilities.AddSizeSuffix("l_0000");
		legR.spriteName = Utilities.AddSizeSuffix("l_0000");
		UISprite body = m_BodyTop.transform.parent.GetComponent<UISprite>();
		body.atlas = atlas;
		body.spriteName = Utilities.AddSizeSuffix("b_0000");
	}

	/// <summary>
	/// Applies base sprites from the shared atlas when one exists, and otherwise from the loader's
	/// Base atlas. If neither instance is present, nothing changes.
	/// </summary>
	public void LoadBaseDefaultAtlas()
	{
		if( null != ShareTexture.Instance && null != ShareTexture.Instance.Atlas)
		{
			LoadBase(ShareTexture.Instance.Atlas);
		}
		else if( null != AvatarPartsLoader.Instance)
		{
			string baseAtlas = AvatarPartsLoader.AtlasName.Base.ToString();
			LoadBase(AvatarPartsLoader.Instance.GetAtlas(baseAtlas));
		}
	}
	
	/// <summary>
	/// Applies a LiveTexture atlas built by packing. Each slot takes the first sprite whose name
	/// starts with its prefix and is cleared when none matches; the two arms share one sprite, and
	/// so do the two legs. A null atlas from LiveTexture.Load returns with every slot unchanged.
	/// applyBaseSprite also puts the base sprites from the same atlas on the parents.
	/// </summary>
	public void LoadPackTexture(string name, bool reload = false, bool applyBaseSprite = true)
	{
		UIAtlas atlas = LiveTexture.Instance.Load(name, reload);
		if( null == atlas)
			return;
		List<UISpriteData> list = atlas.spriteList;
		UISpriteData face = list.FirstOrDefault(s => s.name.StartsWith("f_66"));
		if( null != face)
		{
			m_Face.atlas = atlas;
			m_Face.spriteName = face.name;
		}
		else
		{
			m_Face.atlas = null;
		}
		UISpriteData frontCap = list.FirstOrDefault(s => s.name.StartsWith("frontcap_"));
		if( null != frontCap)
		{
			m_Hat.atlas = atlas;
			m_Hat.spriteName = frontCap.name;
		}
		else
		{
			m_Hat.atlas = null;
		}
		UISpriteData backCap = list.FirstOrDefault(s => s.name.StartsWith("backcap_"));
		if( null != backCap)
		{
			m_BackHat.atlas = atlas;
			m_BackHat.spriteName = backCap.name;
		}
		else
		{
			m_BackHat.atlas = null;
		}
		UISpriteData frontHair = list.FirstOrDefault(s => s.name.StartsWith("fronthair_"));
		if( null != frontHair)
		{
			m_HairFront.atlas = atlas;
			m_HairFront.spriteName = frontHair.name;
		}
		else
		{
			m_HairFront.atlas = null;
		}
		UISpriteData backHair = list.FirstOrDefault(s => s.name.StartsWith("backhair_"));
		if( null != backHair)
		{
			m_HairBehide.atlas = atlas;
			m_HairBehide.spriteName = backHair.name;
		}
		else
		{
			m_HairBehide.atlas = null;
		}
		UISpriteData body = list.FirstOrDefault(s => s.name.StartsWith("upperbody_"));
		if( null != body)
		{
			m_BodyTop.atlas = atlas;
			m_BodyTop.spriteName = body.name;
		}
		else
		{
			m_BodyTop.atlas = null;
		}
		UISpriteData backBody = list.FirstOrDefault(s => s.name.StartsWith("backbody_"));
		if( null != backBody)
		{
			m_BackBodyTop.atlas = atlas;
			m_BackBodyTop.spriteName = backBody.name;
		}
		else
		{
			m_BackBodyTop.atlas = null;
		}
		UISpriteData lowerBody = list.FirstOrDefault(s => s.name.StartsWith("lowerbody_"));
		if( null != lowerBody)
		{
			m_BodyBottom.atlas = atlas;
			m_BodyBottom.spriteName = lowerBody.name;
		}
		else
		{
			m_BodyBottom.atlas = null;
		}
		UISpriteData arm = list.FirstOrDefault(s => s.name.StartsWith("arm_"));
		if( null != arm)
		{
			m_ArmRight.atlas = atlas;
			m_ArmRight.spriteName = arm.name;
			m_ArmLeft.atlas = atlas;
			m_ArmLeft.spriteName = arm.name;
		}
		else
		{
			m_ArmRight.atlas = null;
			m_ArmLeft.atlas = null;
		}
		UISpriteData leg = list.FirstOrDefault(s => s.name.StartsWith("leg_"));
		if( null != leg)
		{
			m_LegRight.atlas = atlas;
			m_LegRight.spriteName = leg.name;
			m_LegLeft.atlas = atlas;
			m_LegLeft.spriteName = leg.name;
		}
		else
		{
			m_LegRight.atlas = null;
			m_LegLeft.atlas = null;
		}
		if( applyBaseSprite)
			LoadBase(atlas);
	}

	/// <summary>
	/// Collects fourteen layers into one list for LiveTexture.Create under atlasName. These are the
	/// part sprites plus the face, top, left arm and left leg parents, whose sprite names are first
	/// reset to the base names. Only the left arm and leg are included, because the right ones use
	/// the same sprite names in every setter.
	/// </summary>
	public void PackTexture(string atlasName)
	{
		List<UISprite> list = new List<UISprite>();
		list.Add(m_Face);
		UISprite head = m_Face.transform.parent.GetComponent<UISprite>();
		head.spriteName = Utilities.AddSizeSuffix("f_0000");
		list.Add(head);
		list.Add(m_HairFront);
		list.Add(m_HairBehide);
		list.Add(m_BodyTop);
		list.Add(m_BackBodyTop);
		UISprite body = m_BodyTop.transform.parent.GetComponent<UISprite>();
		body.spriteName = Utilities.AddSizeSuffix("b_0000");
		list.Add(body);
		list.Add(m_BodyBottom);
		list.Add(m_ArmLeft);
		UISprite armL = m_ArmLeft.transform.parent.GetComponent<UISprite>();
		armL.spriteName = Utilities.AddSizeSuffix("a_0000");
		list.Add(armL);
		list.Add(m_LegLeft);
		UISprite legL = m_LegLeft.transform.parent.GetComponent<UISprite>();
		legL.spriteName = Utilities.AddSizeSuffix("l_0000");
		list.Add(legL);
		list.Add(m_Hat);
		list.Add(m_BackHat);
		LiveTexture.Instance.Create(list, atlasName);
	}

	/// <summary>
	/// Assigns every slot synchronously from ShareTexture's atlas, with no loader bookkeeping. An
	/// id of -1 clears face or hair, and a head of -1 or 0 clears both hat atlases. Hair and bottom
	/// visibility are not touched, and the hats are made active only when a head id is applied.
	/// </summary>
	public void SetTexture(int face, int hair, int body, int foot, int head, bool applyBaseSprite = true)
	{
		UIAtlas atlas = ShareTexture.Instance.Atlas;
		if( face == -1)
		{
			m_Face.atlas = null;
		}
		else
		{
			FaceID = face;
			SetSprite(m_Face, atlas, Utilities.GetFaceSpriteName(FaceID));
		}

		if( hair == -1)
		{
			m_HairFront.atlas = null;
			m_HairBehide.atlas = null;
		}
		else
		{
			HairID = hair;
			SetSprite(m_HairBehide, atlas, Utilities.GetBackHairSpriteName(HairID));
			SetSprite(m_HairFront, atlas, Utilities.GetFrontHairSpriteName(HairID));
		}

		BodyEquipmentID = body;
		SetSprite(m_ArmLeft, atlas, Utilities.GetArmSpriteName(BodyEquipmentID));
		SetSprite(m_ArmRight, atlas, Utilities.GetArmSpriteName(BodyEquipmentID));
		SetSprite(m_BodyTop, atlas, Utilities.GetBodySpriteName(BodyEquipmentID));
		SetSprite(m_BackBodyTop, atlas, Utilities.GetBackBodySpriteName(BodyEquipmentID));

		FootEquipmentID = foot;
		SetSprite(m_LegLeft, atlas, Utilities.GetLegSpriteName(FootEquipmentID));
		SetSprite(m_LegRight, atlas, Utilities.GetLegSpriteName(FootEquipmentID));
		SetSprite(m_BodyBottom, atlas, Utilities.GetPantSpriteName(FootEquipmentID));

		if( head == -1 || head == 0)
		{
			m_Hat.atlas = null;
			m_BackHat.atlas = null;
		}
		else
		{
			HeadEquipmentID = head ;
			SetSprite(m_Hat, atlas, Utilities.GetFrontCapSpriteName(HeadEquipmentID));
			SetSprite(m_BackHat, atlas, Utilities.GetBackCapSpriteName(HeadEquipmentID));
			m_Hat.gameObject.SetActive(true);
			m_BackHat.gameObject.SetActive(true);
		}

		if(applyBaseSprite)
			LoadBase(atlas);
	}

	/// <summary>
	/// A null atlas clears the sprite and leaves its sprite name as it was. Otherwise atlas and
	/// name are set together.
	/// </summary>
	private void SetSprite(UISprite sprite, UIAtlas atlas, string spriteName)
	{
		if( null == atlas)
		{
			sprite.atlas = null;
			return;
		}
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
	}

	public void SetInfo(CharaInfo info)
	{
		m_CharaInfo = info;
	}

	/// <summary>
	/// Reduces a PlayerAvatarData to ids. A head item with no EquipmentData row becomes -1, which
	/// ends with no hat shown. Unknown body and foot items fall back to 310000 and 410000, with
	/// bottoms Visible for the fallback body.
	/// </summary>
	public void SetAvater(PlayerAvatarData a_avatar)
	{
		if (a_avatar == null)
		{
			return;
		}
		int headId = a_avatar.HeadItem;
		HairVisibility vis_head = HairVisibility.Visible;
		EquipmentData head_data = GameDb.From<EquipmentData>().Get(a_avatar.HeadItem);
		if (head_data != null)
		{
			vis_head = head_data.HairVisibility;
		}
		else
		{
			headId = -1;
		}

		int bodyId = 310000;
		int vis_bottom = (int)BottomVisibility.Visible;
		EquipmentData body_data = GameDb.From<EquipmentData>().Get(a_avatar.BodyItem);
		if (body_data != null)
		{
			bodyId = a_avatar.BodyItem;
			vis_bottom = body_data.Bottoms;
		}

		int footId = 410000;
		EquipmentData foot_data = GameDb.From<EquipmentData>().Get(a_avatar.FootItem);
		if (foot_data != null)
		{
			footId = a_avatar.FootItem;
		}

		LoadAvatar(a_avatar.Face, a_avatar.Hair, bodyId, footId, headId, (BottomVisibility)vis_bottom, vis_head);
	}
		
	/// <summary>
	/// Returns true when no slot has a load pending. Slots with no entry count as done, and a null
	/// dictionary counts as all done.
	/// </summary>
	public bool IsLoadEnd()
	{
		bool isEnd = true;
		if( null == m_IsLoaded)
		{
			return isEnd;
		}
		if( m_IsLoaded.ContainsKey("Face") && !m_IsLoaded["Face"])
		{
			isEnd = false;
		}
		if( m_IsLoaded.ContainsKey("Hair") && !m_IsLoaded["Hair"])
		{
			isEnd = false;
		}
		if( m_IsLoaded.ContainsKey("Head") && !m_IsLoaded["Head"])
		{
			isEnd = false;
		}
		if( m_IsLoaded.ContainsKey("Top") && !m_IsLoaded["Top"])
		{
			isEnd = false;
		}
		if( m_IsLoaded.ContainsKey("Bottom") && !m_IsLoaded["Bottom"])
		{
			isEnd = false;
		}
		return isEnd;
	}

	/// <summary>
	/// Polls IsLoadEnd every 0.01 seconds.
	/// </summary>
	public IEnumerator WaitLoad()
	{
		while(!IsLoadEnd())
		{
			yield return new WaitForSeconds(0.01f);
		}
		m_LoadCouroutine = null;
	}

	/// <summary>
	/// Polls IsLoadEnd every frame, then waits one more second before invoking the callback, which
	/// may be null.
	/// </summary>
	public IEnumerator WaitLoad(System.Action callback)
	{
		while(!IsLoadEnd())
		{
			yield return null;
		}
		yield return new WaitForSeconds(1.0f);
		if(null != callback)
			callback();
		m_LoadCouroutine = null;
	}

	/// <summary>
	/// Starts the callback wait and keeps its enumerator so OnDestroy can stop it. Only the most
	/// recently started wait is stored.
	/// </summary>
	public void OnLoadEnd(System.Action callback)
	{
		m_LoadCouroutine = WaitLoad(callback);
		StartCoroutine(m_LoadCouroutine);
	}

	/// <summary>
	/// Stops the wait coroutine and clears every part atlas. Then, for each slot, it stops any load
	/// still in flight and releases the slot's loader entry. Slots already handled by Release have
	/// no stored name and are not released again. m_Coroutine and m_LoadName are read whenever
	/// m_IsLoaded exists, which Awake and the setters ensure by creating all three together.
	/// </summary>
	void OnDestroy()
	{
		if( null != m_LoadCouroutine)
		{
			Debug.LogWarning(gameObject.name+" : AvatarController:OnDestroy:StopCoroutine(m_LoadCouroutine)");
			StopCoroutine(m_LoadCouroutine);
		}
		if ( null != m_Face)
		{
			m_Face.atlas = null;
		}
		if ( null != m_HairBehide)
		{
			m_HairBehide.atlas = null;
		}
		if ( null != m_HairFront)
		{
			m_HairFront.atlas = null;
		}
		if ( null != m_Hat)
		{
			m_Hat.atlas = null;
		}
		if ( null != m_BackHat)
		{
			m_BackHat.atlas = null;
		}
		if ( null != m_LegRight)
		{
			m_LegRight.atlas = null;
		}
		if ( null != m_LegLeft)
		{
			m_LegLeft.atlas = null;
		}
		if ( null != m_ArmRight)
		{
			m_ArmRight.atlas = null;
		}
		if ( null != m_ArmLeft)
		{
			m_ArmLeft.atlas = null;
		}
		if ( null != m_BodyTop)
		{
			m_BodyTop.atlas = null;
		}
		if ( null != m_BackBodyTop)
		{
			m_BackBodyTop.atlas = null;
		}
		if ( null != m_BodyBottom)
		{
			m_BodyBottom.atlas = null;
		}
		if( null == m_IsLoaded)
		{
			return;
		}
		List<string> keyList = new List<string>(m_IsLoaded.Keys);
		foreach( string key in keyList)
		{
			if( m_Coroutine.ContainsKey(key) && null != m_Coroutine[key])
			{
				Debug.LogWarning(gameObject.name+" : AvatarController:OnDestroy:StopCoroutine("+key+")");
				StopCoroutine(m_Coroutine[key]);
			}
			if( m_LoadName.ContainsKey(key))
			{
				AvatarPartsLoader.Instance.Release(m_LoadName[key]);
				Debug.Log(gameObject.name+" : AvatarController:OnDestroy("+key+":"+m_LoadName[key]+")");
			}
		}
	}

	/// <summary>
	/// Returns every loader entry recorded in m_LoadName and clears the names. The loaded flags,
	/// stored coroutines and sprite atlases stay as they are, so IsLoadEnd still reflects any load
	/// in flight.
	/// </summary>
	public void Release()
	{
		if( null == m_IsLoaded)
		{
			return;
		}
		List<string> keyList = new List<string>(m_IsLoaded.Keys);
		foreach( string key in keyList)
		{
			if( m_LoadName.ContainsKey(key))
			{
				AvatarPartsLoader.Instance.Release(m_LoadName[key]);
				Debug.Log(gameObject.name+" : AvatarController:Release("+key+":"+m_LoadName[key]+")");
			}
		}
		m_LoadName.Clear();
	}
}
