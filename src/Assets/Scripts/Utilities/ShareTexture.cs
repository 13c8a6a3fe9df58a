/*
 * Keeps a per-id reference count of avatar part atlases for body, foot, head, face and hair, and
 * sends atlases to one shared LiveTexture entry under the key share. An atlas is added when its
 * count first rises from zero and removed when its count falls to zero. Init seeds the counts from
 * the current player's avatar plus default body id 310000 and foot id 410000, collects the
 * matching atlases (loading missing ones through AvatarPartsLoader in a callback when needed) and
 * then lets CreateTexture build the shared texture. Add, AddBatch, MakeAtlas and ResetDefaultAtlas
 * raise counts, while Remove and UnregAvatarController lower them, and Clean later deletes
 * zero-count ids the current profile's avatar is not wearing. Registered AvatarControllers are
 * refreshed after texture updates, and Init must run first because it creates the collections most
 * other methods return early without.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Solnelix.Models;

public class ShareTexture : MonoBehaviour {
	/// <summary>
	/// Key for the shared texture in LiveTexture; CreateTexture passes the literal "share" to
	/// Create while all other calls use this constant, so the two must stay equal.
	/// </summary>
	private const string SHARE = "share";
	#region Interface
	/// <summary>
	/// Assigned in Start, so it is null until this component has started.
	/// </summary>
	public static ShareTexture Instance {get; private set;}
	/// <summary>
	/// Set only when LiveTexture.Create succeeds in CreateTexture; stays null if creation fails.
	/// </summary>
	public UIAtlas 									Atlas { get; private set;}
	/// <summary>
	/// Part id to number of current users. An entry whose count reaches zero stays in the
	/// dictionary until Clean deletes it, so a zero value means the atlas may still be in the
	/// shared texture.
	/// </summary>
	public Dictionary<int, int>						_refCount;
	/// <summary>
	/// Sprite names recorded when a part's atlas is added, so the sprites can still be removed by
	/// name when the atlas itself can no longer be found.
	/// </summary>
	public Dictionary<int, List<string>>			_spriteList;
	private List<AvatarController>					_avatars;
	/// <summary>
	/// Becomes true only at the end of CreateTexture, which may run later in the loader callback,
	/// so IsInit can be false after Init has returned.
	/// </summary>
	private bool 									_isInit = false;
	public bool IsInit
	{
		get
		{
			return _isInit;
		}
	}

	/// <summary>
	/// Never assigned in this class, so Init and Clean take the AvatarPartsLoader branches; when
	/// true they load atlases through Resources.Load instead.
	/// </summary>
	private bool									m_UseLocal = false;
	public bool UseLocal
	{
		get
		{
			return m_UseLocal;
		}
	}
	
	/// <summary>
	/// Keys of the add dictionary given to ResetDefaultAtlas.
	/// </summary>
	public enum Parts {
		Head,
		Body,
		Foot
	};

	#endregion

	#region Member Function
	public void Start()
	{
		ShareTexture.Instance = this;
	}

	/// <summary>
	/// Resets all tracking collections, gives each worn part and both defaults a count of 1, and
	/// gathers atlases that are already available. Parts not yet in the loader go into nameSet
	/// (load path to id string) and are loaded in one batch before the texture is built; if none
	/// are missing, the texture is built right away.
	/// </summary>
	public void Init()
	{
		_refCount = new Dictionary<int, int>();
		_spriteList = new Dictionary<int, List<string>>();
		_avatars = new List<AvatarController>();

		var avatar = ProfileModel.Instance.CurrentPlayer.Avatar;

		List<UIAtlas> atlases = new List<UIAtlas>();
		Dictionary<string, string> nameSet = new Dictionary<string, string>();

		//body
		int id = 0;
		// Starts at the default body path and is replaced only when a body with a positive id is
		// worn; with m_UseLocal false the default body atlas always comes from the loader and the
		// worn one is queued for loading.
		string path = Utilities.GetBodyEquipmentPath(310000);
		if (avatar.BodyEquipmentNoSkill != null && avatar.BodyEquipmentNoSkill.Data.Id > 0)
		{
			id = avatar.BodyEquipmentNoSkill.Data.Id;
			_refCount[id] = 1;
			path = Utilities.GetBodyEquipmentPath(id);

			if (!m_UseLocal)
			{
				nameSet.Add(path, id.ToString());
			}
		}
		// The default body is counted even while another body is worn, so its atlas stays in the
		// shared texture.
		_refCount[310000] = 1;

		if (!m_UseLocal)
		{
			atlases.Add(AvatarPartsLoader.Instance.GetAtlas(310000.ToString()));
		}

		if (m_UseLocal)
		{
			atlases.Add(Resources.Load<UIAtlas>(path));
		}
		
		//foot
		path = Utilities.GetFootEquipmentPath(410000);
		if (avatar.FootEquipmentNoSkill != null && avatar.FootEquipmentNoSkill.Data.Id > 0)
		{
			id = avatar.FootEquipmentNoSkill.Data.Id;
			_refCount[id] = 1;
			path = Utilities.GetFootEquipmentPath(id);

			if (!m_UseLocal)
			{
				nameSet.Add(path, id.ToString());
			}
		}
		_refCount[410000] = 1;

		if (!m_UseLocal)
		{
			atlases.Add(AvatarPartsLoader.Instance.GetAtlas(410000.ToString()));
		}

		if (m_UseLocal)
		{
			atlases.Add(Resources.Load<UIAtlas>(path));
		}

		//head
		if (avatar.HeadEquipmentNoSKill != null && avatar.HeadEquipmentNoSKill.Data.Id > 0)
		{
			// Head has no default id, so without a worn head no head id is counted and no head
			// atlas is added.
			id = avatar.HeadEquipmentNoSKill.Data.Id;
			_refCount[id] = 1;
			path = Utilities.GetHeadEquipmentPath(id);

			if (m_UseLocal)
			{
				atlases.Add(Resources.Load<UIAtlas>(path));
			}
			else
			{
				nameSet.Add(path, id.ToString());
			}
		}

		//face
		string name = avatar.Face.Id.ToString();
		// Face and hair are looked up in the loader first; only when it has no atlas for the id is
		// the part queued for loading, and in both cases the id is counted once.
		UIAtlas ua = AvatarPartsLoader.Instance.GetAtlas(name);
		if (ua == null)
		{
			id = avatar.Face.Id;
			_refCount[id] = 1;
			path = Utilities.GetFacePath(id);
			
			if (m_UseLocal)
			{
				atlases.Add(Resources.Load<UIAtlas>(path));
			}
			else
			{
				nameSet.Add(path, id.ToString());
			}
		}
		else
		{
			_refCount[avatar.Face.Id] = 1;
			atlases.Add(ua);
		}

		//hair
		name = avatar.Haircut.Id.ToString();
		ua = AvatarPartsLoader.Instance.GetAtlas(name);
		if (ua == null)
		{
			id = avatar.Haircut.Id;
			_refCount[id] = 1;
			path = Utilities.GetHairPath(id);
			
			if (m_UseLocal)
			{
				atlases.Add(Resources.Load<UIAtlas>(path));
			}
			else
			{
				nameSet.Add(path, id.ToString());
			}
		}
		else
		{
			_refCount[avatar.Haircut.Id] = 1;
			atlases.Add(ua);
		}

		//base
		name = AvatarPartsLoader.AtlasName.Base.ToString();
		// The base atlas is always included but gets no reference count, so the counting methods
		// never remove it.
		atlases.Add(AvatarPartsLoader.Instance.GetAtlas(name));

		//load
		if (nameSet.Count > 0)
		{
			// After loading, each queued entry is looked up by its id string. For example a worn
			// body 310005 queued as value "310005" is fetched with GetAtlas("310005"), its sprite
			// names are stored under key 310005 and its atlas is appended. The list passed to
			// CreateTexture therefore includes the loaded atlases.
			AvatarPartsLoader.Instance.Load(nameSet, ()=>
			{
				foreach(string pair in nameSet.Keys)
				{
					UIAtlas ua2 = AvatarPartsLoader.Instance.GetAtlas(nameSet[pair]);
					if (ua2 != null)
					{
						List<string> spriteName = new List<string>();
						foreach (UISpriteData usd in ua2.spriteList)
						{
							spriteName.Add(usd.name);
						}

						id = int.Parse(nameSet[pair]);

						_spriteList[id] = spriteName;
						
						atlases.Add(ua2);
					}
				}
				
				this.CreateTexture(atlases);
			});
		}
		else
		{
			this.CreateTexture(atlases);
		}

	}

	/// <summary>
	/// Gives all collected atlases (null entries included) to LiveTexture under share and loads the
	/// resulting atlas on success. It then unloads unused assets and forces a garbage collection,
	/// and marks the component initialised even when creation failed.
	/// </summary>
	private void CreateTexture(List<UIAtlas> atlases)
	{
		bool createSucc = LiveTexture.Instance.Create(atlases, "share");
		if (createSucc)
		{
			Atlas = LiveTexture.Instance.Load(ShareTexture.SHARE, false);
		}
		else
		{
			Debug.Log("Init Share Texture Fail");
		}
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		//debug
		foreach (string key in LiveTexture.Instance.CurrentAtlasName)
		{
			Debug.Log("LiveKeys:" + key);
		}
		
		foreach (UIAtlas ua in atlases)
		{
			if (ua != null)
			{
				Debug.Log(ua.name);
			}
		}

		_isInit = true;
	}

	//Clean texture 310000,410000 have to rehold
	public void Clean()
	{
		// Nothing can be cleaned before Init or while no profile or avatar exists to tell which
		// parts are still worn.
		if (_refCount == null)
		{
			return;
		}
		
		if (SystemManager.Instance.CurrentProfile == null)
		{
			return;
		}
		
		if (SystemManager.Instance.CurrentProfile.Avatar == null)
		{
			return;
		}

		List<UIAtlas> remove = new List<UIAtlas>();
		List<List<string>> spl = new List<List<string>>();
		List<int> del = new List<int>();
		Avatar myAvatar = SystemManager.Instance.CurrentProfile.Avatar;
		// Ids the current avatar still wears; an unequipped body or foot counts as the default
		// 310000 or 410000, so a default in use is never dropped.
		List<int> ids = new List<int>();
		ids.Add(myAvatar.Face.Id);
		ids.Add(myAvatar.Haircut.Id);
		ids.Add(myAvatar.BodyEquipmentNoSkill != null ? myAvatar.BodyEquipmentNoSkill.Data.Id : 310000);
		ids.Add(myAvatar.FootEquipmentNoSkill != null ? myAvatar.FootEquipmentNoSkill.Data.Id : 410000);
		if (myAvatar.HeadEquipmentNoSKill != null)
		{
			ids.Add(myAvatar.HeadEquipmentNoSKill.Data.Id);
		}

		foreach (KeyValuePair<int, int> pair in _refCount)
		{
			// Only entries at zero or below that the avatar is not wearing are dropped; for
			// example a hair id brought to 0 by Remove is deleted unless the current avatar has
			// that haircut.
			if (pair.Value <= 0 && !ids.Exists(s => s == pair.Key))
			{
				del.Add(pair.Key);

				UIAtlas ua = null;
				if (m_UseLocal)
				{
					ua = Resources.Load<UIAtlas>(Utilities.GetAvatarPartAtlasById(pair.Key));
				}
				else
				{
					ua = AvatarPartsLoader.Instance.GetReleaseAtlas(pair.Key.ToString());
				}

				// A found atlas is removed from the texture as an atlas and released in the
				// loader; otherwise its sprites are removed by the names recorded when it was
				// added; with neither, the id is only logged.
				if (ua != null)
				{
					remove.Add(ua);
					AvatarPartsLoader.Instance.RemoveReleaseAtlas(pair.Key.ToString());
				}
				else
				{
					if (_spriteList != null && _spriteList.ContainsKey(pair.Key))
					{
						spl.Add(_spriteList[pair.Key]);
					}
					else
					{
						Debug.Log(Utilities.GetAvatarPartAtlasById(pair.Key));
					}
				}
			}
		}

		// Keys are deleted after the loop because a Dictionary cannot be changed while it is being
		// enumerated.
		for (int i = 0;i < del.Count; ++i)
		{
			_refCount.Remove(del[i]);
			if (_spriteList != null)
			{
				_spriteList.Remove(del[i]);
			}
			
			Debug.Log("Remove: " + del[i]);
		}

		LiveTexture.Instance.UpdateRemoveTexture(remove, SHARE);
		if (spl.Count > 0)
		{
			LiveTexture.Instance.UpdateRemoveTexture(spl, SHARE);
		}

		// Controllers are refreshed after both removals so they redraw from the updated texture.
		RefreshAvatar();
		Resources.UnloadUnusedAssets();

		//debug
		foreach (string key in LiveTexture.Instance.CurrentAtlasName)
		{
			Debug.Log("LiveKeys:" + key);
		}
	}

	public void RegAvatarController(AvatarController avatarCtrl)
	{
		// Controllers are not tracked once LiveTexture reports it is packed, or before Init;
		// registering the same controller twice has no effect.
		if (LiveTexture.Instance.IsPacked)
		{
			return;
		}
		
		if (_avatars == null)
		{
			return;
		}
		
		if (_avatars.Exists(s => s == avatarCtrl))
		{
			return;
		}
		
		_avatars.Add(avatarCtrl);
	}

	public void UnregAvatarController(AvatarController avatarCtrl)
	{
		if (_avatars == null)
		{
			return;
		}
		
		// Lowers the count of each of the five ids the controller reports, but never removes
		// atlases from the texture; entries that reach zero wait for Clean.
		int idx = _avatars.IndexOf(avatarCtrl);
		if (idx > -1)
		{
			CheckSubtractRef(_avatars[idx].FaceID);
			CheckSubtractRef(_avatars[idx].HairID);
			CheckSubtractRef(_avatars[idx].BodyEquipmentID);
			CheckSubtractRef(_avatars[idx].FootEquipmentID);
			CheckSubtractRef(_avatars[idx].HeadEquipmentID);
			
			_avatars.RemoveAt(idx);
		}
	}

	private void RefreshAvatar()
	{
		if (_avatars == null)
		{
			return;
		}
		
		for (int i = 0; i < _avatars.Count; ++i)
		{
			if (_avatars[i] != null)
			{
				_avatars[i].Refresh();
			}
		}
	}

	public void Add(Avatar avatar)
	{
		// Missing equipment is passed as null, so the private Add falls back to the default body
		// and foot ids and to no head.
		Add(avatar.BodyEquipmentNoSkill != null ? avatar.BodyEquipmentNoSkill.Data : null, 
		    avatar.FootEquipmentNoSkill != null ? avatar.FootEquipmentNoSkill.Data : null,
		    avatar.HeadEquipmentNoSKill != null ? avatar.HeadEquipmentNoSKill.Data : null,
		    avatar.Face,
		    avatar.Haircut);
	}

	public void Add(AvatarAppearance avatar, bool isFake = false)
	{
		// isFake selects the no-skill equipment data instead of the regular equipment data.
		if (!isFake)
		{
			Add(avatar.BodyEquipmentData, 
			    avatar.FootEquipmentData, 
			    avatar.HeadEquipmentData,
			    avatar.Face,
			    avatar.Haircut);
		}
		else
		{
			Add(avatar.BodyEquipmentNoSkillData, 
			    avatar.FootEquipmentNoSkillData, 
			    avatar.HeadEquipmentNoSkillData,
			    avatar.Face,
			    avatar.Haircut);
		}
	}

	/// <summary>
	/// Folder depends on LiveTexture.TexSize: 128 picks the _ss folder, 256 the _s folder, and any
	/// other size the full-size folder. The four methods below follow the same rule for their
	/// parts.
	/// </summary>
	private string GetBodyAtlas()
	{
		string bodyAtlas = "Chara/NewAtlas/BodyTop/";
		if (LiveTexture.Instance.TexSize == 128) bodyAtlas = "Chara/NewAtlas_ss/BodyTop_ss/";
		else if (LiveTexture.Instance.TexSize == 256) bodyAtlas = "Chara/NewAtlas_s/BodyTop_s/";
		return bodyAtlas;
	}

	private string GetFootAtlas()
	{
		string footAtlas = "Chara/NewAtlas/BodyBottom/";
		if (LiveTexture.Instance.TexSize == 128) footAtlas = "Chara/NewAtlas_ss/BodyBottom_ss/";
		else if (LiveTexture.Instance.TexSize == 256) footAtlas = "Chara/NewAtlas_s/BodyBottom_s/";
		return footAtlas;
	}

	private string GetHatAtlas()
	{
		string hatAtlas = "Chara/NewAtlas/Hat/";
		if (LiveTexture.Instance.TexSize == 128) hatAtlas = "Chara/NewAtlas_ss/Hat_ss/";
		else if (LiveTexture.Instance.TexSize == 256) hatAtlas = "Chara/NewAtlas_s/Hat_s/";
		return hatAtlas;
	}

	private string GetFaceAtlas()
	{
		string faceAtlas = "Chara/NewAtlas/Face/";
		if (LiveTexture.Instance.TexSize == 128) faceAtlas = "Chara/NewAtlas_ss/Face_ss/";
		else if (LiveTexture.Instance.TexSize == 256) faceAtlas = "Chara/NewAtlas_s/Face_s/";
		return faceAtlas;
	}

	private string GetHairAtlas()
	{
		string hairAtlas = "Chara/NewAtlas/Hair/";
		if (LiveTexture.Instance.TexSize == 128) hairAtlas = "Chara/NewAtlas_ss/Hair_ss/";
		else if (LiveTexture.Instance.TexSize == 256) hairAtlas = "Chara/NewAtlas_s/Hair_s/";
		return hairAtlas;
	}

	/// <summary>
	/// Collects new atlases for every avatar into one list so the shared texture is updated and
	/// controllers are refreshed once per batch, not once per avatar.
	/// </summary>
	public void AddBatch(AvatarAppearance[] avatars)
	{
		List<UIAtlas> atlases = new List<UIAtlas>();

		for (int i = 0; i < avatars.Length; ++i)
		{
			AvatarAppearance avatar = avatars[i];

			string bodyPath = GetBodyAtlas();
			string footPath = GetFootAtlas();
			string hatPath = GetHatAtlas();
			string facePath = GetFaceAtlas();
			string hairPath = GetHairAtlas();

			//body
			CheckAddRef(avatar.BodyEquipmentData, 310000, bodyPath, ref atlases);
			
			//foot
			CheckAddRef(avatar.FootEquipmentData, 410000, footPath, ref atlases);
			
			//head
			CheckAddRef(avatar.HeadEquipmentData, 0, hatPath, ref atlases);
			
			//face
			CheckAddRef(avatar.Face, facePath, ref atlases);
			
			//hair
			CheckAddRef(avatar.Haircut, hairPath, ref atlases);
		}

		if (atlases.Count > 0)
		{
			LiveTexture.Instance.UpdateAddTexture(atlases, ShareTexture.SHARE);
			
			this.RefreshAvatar();
		}
	}

	/// <summary>
	/// Counts one reference for each of the five parts and sends only atlases whose ids were
	/// counted for the first time; if every part was already present, the texture is not touched.
	/// </summary>
	private void Add(EquipmentData body, EquipmentData foot, EquipmentData head, AvatarPartsData face, AvatarPartsData hair)
	{
		List<UIAtlas> atlases = new List<UIAtlas>();
		string bodyPath = GetBodyAtlas();
		string footPath = GetFootAtlas();
		string hatPath = GetHatAtlas();
		string facePath = GetFaceAtlas();
		string hairPath = GetHairAtlas();

		//body
		CheckAddRef(body, 310000, bodyPath, ref atlases);

		//foot
		CheckAddRef(foot, 410000, footPath, ref atlases);

		//head
		CheckAddRef(head, 0, hatPath, ref atlases);

		//face
		CheckAddRef(face, facePath, ref atlases);

		//hair
		CheckAddRef(hair, hairPath, ref atlases);

		if (atlases.Count > 0)
		{
			LiveTexture.Instance.UpdateAddTexture(atlases, ShareTexture.SHARE);

			this.RefreshAvatar();
		}
	}

	public void Remove(Avatar avatar)
	{
		Remove(avatar.BodyEquipmentNoSkill != null ? avatar.BodyEquipmentNoSkill.Data : null, 
		       avatar.FootEquipmentNoSkill != null ? avatar.FootEquipmentNoSkill.Data : null,
		       avatar.HeadEquipmentNoSKill != null ? avatar.HeadEquipmentNoSKill.Data : null,
		       avatar.Face,
		       avatar.Haircut);
	}

	public void Remove(AvatarAppearance avatar, bool isFake = false)
	{
		if (!isFake)
		{
			Remove(avatar.BodyEquipmentData, 
			    avatar.FootEquipmentData, 
			    avatar.HeadEquipmentData,
			    avatar.Face,
			    avatar.Haircut);
		}
		else
		{
			Remove(avatar.BodyEquipmentNoSkillData, 
			    avatar.FootEquipmentNoSkillData, 
			    avatar.HeadEquipmentNoSkillData,
			    avatar.Face,
			    avatar.Haircut);
		}
	}

	private void Remove(EquipmentData body, EquipmentData foot, EquipmentData head, AvatarPartsData face, AvatarPartsData hair)
	{
		List<UIAtlas> atlases = new List<UIAtlas>();
		string bodyPath = GetBodyAtlas();
		string footPath = GetFootAtlas();
		string hatPath = GetHatAtlas();
		string facePath = GetFaceAtlas();
		string hairPath = GetHairAtlas();
		List<List<string>> spList = new List<List<string>>();

		this.CheckSubtractRef(body, 310000, bodyPath, ref atlases,  ref spList);

		this.CheckSubtractRef(foot, 410000, footPath, ref atlases,  ref spList);

		this.CheckSubtractRef(head, 0, hatPath, ref atlases,  ref spList);

		this.CheckSubtractRef(face, facePath, ref atlases);
		
		this.CheckSubtractRef(hair, hairPath, ref atlases);
		
		if (atlases.Count > 0)
		{
			LiveTexture.Instance.UpdateRemoveTexture(atlases, SHARE);

			this.RefreshAvatar();
		}

		if (spList.Count > 0)
		{
			LiveTexture.Instance.UpdateRemoveTexture(spList, SHARE);
			
			this.RefreshAvatar();
		}
	}

	/// <summary>
	/// Only the first reference loads anything: the loader is tried first, then Resources at folder
	/// plus AddSizeSuffix(id), and the sprite names are recorded. If no atlas is found the count is
	/// still set to 1 and the path is logged, so later references do not retry.
	/// </summary>
	private void CheckAddRef(AvatarPartsData part, string atlasFolder, ref List<UIAtlas> atlases)
	{
		if (part == null)
		{
			return;
		}

		if (_refCount == null)
		{
			return;
		}

		if (_refCount.ContainsKey(part.Id))
		{
			_refCount[part.Id]++;
		}
		else
		{
			_refCount[part.Id] = 1;

			string id = part.Id.ToString();
			string path_mainatlas = atlasFolder + Utilities.AddSizeSuffix(id);
			UIAtlas ua = AvatarPartsLoader.Instance.GetAtlas(id);
			if (ua == null)
			{
				ua = Resources.Load<UIAtlas>(path_mainatlas);
			}

			if (ua != null)
			{
				List<string> spriteList = new List<string>();
				foreach (UISpriteData usd in ua.spriteList)
				{
					spriteList.Add(usd.name);
				}
				
				if (_spriteList != null)
				{
					_spriteList[part.Id] = spriteList;
				}
				
				atlases.Add(ua);
			}
			else
			{
				Debug.Log(path_mainatlas);
			}
		}
	}

	/// <summary>
	/// Uses defaultId when equipment is null or has no positive id. For example, a null foot
	/// becomes 410000, which Init already counted, so it goes to 2 and no atlas is added; a head
	/// with default 0 counts nothing.
	/// </summary>
	private void CheckAddRef(EquipmentData equipment, int defaultId, string atlasFolder, ref List<UIAtlas> atlases)
	{
		if (_refCount == null)
		{
			return;
		}

		bool needAdd = false;
		
		int dk = defaultId;
		
		if (equipment != null && equipment.Id > 0)
		{
			dk = equipment.Id;
		}
		
		if (dk > 0)
		{
			if (_refCount.ContainsKey(dk))
			{
				++_refCount[dk];
			}
			else
			{
				_refCount[dk] = 1;
				needAdd = true;
			}
		}		

		if (needAdd)
		{
			string id = dk.ToString();
			string path_mainatlas = atlasFolder + Utilities.AddSizeSuffix(id);
			UIAtlas ua = AvatarPartsLoader.Instance.GetAtlas(id);
			if (ua == null)
			{
				ua = Resources.Load<UIAtlas>(path_mainatlas);
			}

			if (ua != null)
			{
				List<string> spriteList = new List<string>();
				foreach (UISpriteData usd in ua.spriteList)
				{
					spriteList.Add(usd.name);
				}
				
				if (_spriteList != null)
				{
					_spriteList[dk] = spriteList;
				}
				
				atlases.Add(ua);
			}
			else
			{
				Debug.Log(path_mainatlas);
			}
		}
	}

	/// <summary>
	/// Expects part to be non-null. The atlas is queued for removal only when the count reaches
	/// exactly zero, and the entry itself stays for Clean. Unlike the equipment version, there is
	/// no fallback to recorded sprite names.
	/// </summary>
	private void CheckSubtractRef(AvatarPartsData part, string atlasFolder, ref List<UIAtlas> atlases)
	{
		if (_refCount == null)
		{
			return;
		}
		
		if (_refCount.ContainsKey(part.Id))
		{
			_refCount[part.Id]--;

			if (_refCount[part.Id] == 0)
			{
				string id = part.Id.ToString();
				string path_mainatlas = atlasFolder + Utilities.AddSizeSuffix(id);
				UIAtlas ua = AvatarPartsLoader.Instance.GetAtlas(id);
				if (ua == null)
				{
					ua = Resources.Load<UIAtlas>(path_mainatlas);
				}
				
				if (ua != null)
				{
					atlases.Add(ua);
				}
				else
				{
					Debug.Log(path_mainatlas);
				}
			}
		}
	}

	/// <summary>
	/// Same fallback to defaultId as CheckAddRef. At exactly zero the atlas is queued for removal,
	/// or its recorded sprite names are used when the atlas cannot be found.
	/// </summary>
	private void CheckSubtractRef(EquipmentData equipment, int defaultId, string atlasFolder, ref List<UIAtlas> atlases, ref List<List<string>> spList)
	{
		bool needClean = false;

		int dk = defaultId;
		
		if (equipment != null && equipment.Id > 0)
		{
			dk = equipment.Id;
		}

		if (_refCount.ContainsKey(dk))
		{
			_refCount[dk]--;
			if (_refCount[dk] == 0)
			{
				needClean = true;
			}

			Debug.LogWarning("_refCount key sub : " + dk + " = " + _refCount[dk]);
		}
		
		if (needClean)
		{
			string id = dk.ToString();
			string path_mainatlas = atlasFolder + Utilities.AddSizeSuffix(id);
			UIAtlas ua = AvatarPartsLoader.Instance.GetAtlas(id);
			if (ua == null)
			{
				ua = Resources.Load<UIAtlas>(path_mainatlas);
			}

			if (ua != null)
			{
				atlases.Add(ua);
			}
			else if (_spriteList != null && _spriteList.ContainsKey(dk))
			{
				spList.Add(_spriteList[dk]);
			}
			else
			{
				Debug.Log(path_mainatlas);
			}
		}
	}

	/// <summary>
	/// Lowers only positive counts and never queues an atlas for removal; returns whether a
	/// decrement happened.
	/// </summary>
	private bool CheckSubtractRef(int id)
	{
		if (_refCount == null)
		{
			return false;
		}
		
		if (_refCount.ContainsKey(id) && _refCount[id] > 0)
		{
			_refCount[id]--; 
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// Id-based twin of the equipment CheckAddRef: a non-positive Id falls back to defaultId, and a
	/// result of 0 counts nothing.
	/// </summary>
	private void CheckAddRef(int Id, int defaultId, string atlasFolder, ref List<UIAtlas> atlases)
	{
		if (_refCount == null)
		{
			return;
		}
		
		bool needAdd = false;
		
		int dk = defaultId;
		
		if (Id > 0)
		{
			dk = Id;
		}
		
		if (dk > 0)
		{
			if (_refCount.ContainsKey(dk))
			{
				++_refCount[dk];
			}
			else
			{
				_refCount[dk] = 1;
				needAdd = true;
			}
		}		
		
		if (needAdd)
		{
			string id = dk.ToString();
			string path_mainatlas = atlasFolder + Utilities.AddSizeSuffix(id);
			UIAtlas ua = AvatarPartsLoader.Instance.GetAtlas(id);
			if (ua == null)
			{
				ua = Resources.Load<UIAtlas>(path_mainatlas);
			}
			
			if (ua != null)
			{
				List<string> spriteList = new List<string>();
				foreach (UISpriteData usd in ua.spriteList)
				{
					spriteList.Add(usd.name);
				}
				
				if (_spriteList != null)
				{
					_spriteList[dk] = spriteList;
				}
				
				atlases.Add(ua);
			}
			else
			{
				Debug.Log(path_mainatlas);
			}
		}
	}

	/// <summary>
	/// Counts references and appends first-time atlases to the caller's list without changing the
	/// texture; the caller passes that list to Add(ref) afterwards. Face and hair get default 0, so
	/// id 0 is skipped.
	/// </summary>
	public void MakeAtlas(int body, int foot, int head, int face, int hair, ref List<UIAtlas> atlases)
	{
		string bodyPath = GetBodyAtlas();
		string footPath = GetFootAtlas();
		string hatPath = GetHatAtlas();
		string facePath = GetFaceAtlas();
		string hairPath = GetHairAtlas();

		//body
		this.CheckAddRef(body, 310000, bodyPath, ref atlases);
		
		//foot
		this.CheckAddRef(foot, 410000, footPath, ref atlases);
		
		//head
		this.CheckAddRef(head, 0, hatPath, ref atlases);

		//face
		this.CheckAddRef(face, 0, facePath, ref atlases);
		
		//hair
		this.CheckAddRef(hair, 0, hairPath, ref atlases);
	}

	/// <summary>
	/// Sends the list to the shared texture and refreshes controllers; an empty list does nothing.
	/// </summary>
	public void Add(ref List<UIAtlas> atlases)
	{
		if (atlases.Count > 0)
		{
			LiveTexture.Instance.UpdateAddTexture(atlases, ShareTexture.SHARE);
			
			this.RefreshAvatar();
		}
	}

	//reset default
	public bool ResetDefaultAtlas(List<int> del, Dictionary<Parts, int> add)
	{
		// Ids in del other than the two defaults are decremented and always released in the
		// loader, even when no count was lowered. add must contain Body, Foot and Head keys, since
		// the indexer throws on a missing key. Returns true if any count was lowered or any new
		// atlas was added; an id that was already counted only raises its count and does not make
		// the result true.
		bool hasRemoved = false;
		List<int> xList = del;
		
		if (xList != null)
		{
	        foreach (int id in xList)
	        {
				// Defaults are skipped here and in the add step below, so the references Init gave
				// them are never changed through this method.
				if (id == 310000 || id == 410000)
				{
					continue;
				}
				
				if (CheckSubtractRef(id))
				{
					hasRemoved = true;
				}
				
				AvatarPartsLoader.Instance.Release(id.ToString());

			}
		}

		List<UIAtlas> xAtlases = new List<UIAtlas>();

		string bodyPath = GetBodyAtlas();
		string footPath = GetFootAtlas();
		string hatPath = GetHatAtlas();

		//body
		if (add[Parts.Body] != 310000)
		{
			CheckAddRef(add[Parts.Body], 0, bodyPath, ref xAtlases);
		}
		
		//foot
		if (add[Parts.Foot] != 410000)
		{
			CheckAddRef(add[Parts.Foot], 0, footPath, ref xAtlases);
		}
		
		//head
		if (add[Parts.Head] != 0)
		{
			CheckAddRef(add[Parts.Head], 0, hatPath, ref xAtlases);
		}
		
		if (xAtlases.Count > 0)
		{
			Add(ref xAtlases);
			hasRemoved = true;
		}
		
		return hasRemoved;
	}

	#endregion
}
