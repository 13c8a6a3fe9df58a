/*
 * Keeps UI atlases for avatar parts loaded through ResourceManager in two tables keyed by name.
 * Base atlases are requested once by BaseLoad and held until ReleaseAll. Per-part atlases are
 * reference-counted in m_LoadCounter. Load starts a coroutine that reuses a base or existing
 * entry, or else issues a new request, then waits each frame until the atlas reports loaded before
 * running the callback. GetAtlas reads the part table first and the base table second. Release
 * lowers the count and, at zero, frees the resource and parks its atlas in m_ReleaseAtlas, which a
 * new load of the same name clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Solnelix.Models;
using Beltelio.Data;

public class AvatarPartsLoader : MonoBehaviour
{
	public enum AtlasName : int {
		Base = 0,
		DefaultTop,
		DefaultBottom,
	}

	/// <summary>
	/// Atlases from BaseLoad, keyed by name; they are not counted and are freed only by ReleaseAll.
	/// </summary>
	Dictionary<string, SLoadObj> m_BaseLoader;
	/// <summary>
	/// Per-part requests keyed by name; a null value marks a name added without a request (local
	/// mode), which the wait loops treat as ready.
	/// </summary>
	public Dictionary<string, SLoadObj> m_Loader;
	/// <summary>
	/// Outstanding Load calls per name in m_Loader; each Load adds one and each Release removes
	/// one.
	/// </summary>
	public Dictionary<string, int> m_LoadCounter;
	/// <summary>
	/// Atlases whose resource was released, kept by name until the same name is loaded again.
	/// </summary>
	Dictionary<string, UIAtlas> m_ReleaseAtlas;

	/// <summary>
	/// Set in Awake to the last instance awakened; other classes reach the loader through this.
	/// </summary>
	public static AvatarPartsLoader Instance{ get; private set;}

	void Awake()
	{
		Instance = this;

		m_BaseLoader = new Dictionary<string, SLoadObj> (); 
		m_Loader = new Dictionary<string, SLoadObj> ();
		m_LoadCounter = new Dictionary<string, int> ();

		m_ReleaseAtlas = new Dictionary<string, UIAtlas> ();
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	private bool IsExist(string path)
	{
		//暫定的にチェックしない
		return true;
	}

	/// <summary>
	/// Base atlases take precedence: a name held by m_BaseLoader is only waited on and not counted,
	/// so it needs no matching Release.
	/// </summary>
	IEnumerator Loader(string path , string name , Action callback)
	{
		if (m_BaseLoader.ContainsKey (name)) {
			while (!m_BaseLoader [name].isLoaded) {
				yield return null;
			}

			if (callback != null) {
				callback ();
			}

			yield break;
		}

		// A second Load of the same name shares the existing request and only raises the count;
		// two calls leave the count at 2 and need two Release calls before the resource is freed.
		if (m_Loader.ContainsKey (name)) {
			m_LoadCounter[name] ++;
		} else {
			string filename = Utilities.GetAtlasName(path);
			if(ShareTexture.Instance.UseLocal)
			{
				m_Loader.Add (name , null);
			}
			else
			{
				SLoadObj loader = ResourceManager.Instance.LoadRequestStr (path, filename, EResDataType.UIATLAS, false);
				m_Loader.Add (name, loader);
			}
			m_LoadCounter.Add (name, 1);
			// A fresh load makes any parked released atlas for this name stale, so it is dropped.
			RemoveReleaseAtlas (name);
		}

		// Checked every frame because Release or ReleaseAll may remove the entry during the wait;
		// the loop then ends and the callback still runs. A null entry ends the wait at once.
		while (m_Loader.ContainsKey (name) && m_Loader [name] != null && !m_Loader [name].isLoaded) {
			yield return null;
		}

		if (callback != null) {
			callback ();
		}
	}

	public Coroutine Load(string path , string name , Action callback)
	{
		if (IsExist (path)) {
			return StartCoroutine (Loader(path,name,callback));
		}

		return null;
	}

	/// <summary>
	/// Handles each path-to-name pair in turn under the same rules as the single loader, waiting
	/// for one atlas before requesting the next, and runs the callback once after all of them; an
	/// empty dictionary runs it at once.
	/// </summary>
	IEnumerator Loader(Dictionary<string,string> dic , Action callback)
	{
		foreach (string path in dic.Keys) {

			string name = dic [path];

			if (m_BaseLoader.ContainsKey (name)) {
				while (!m_BaseLoader [name].isLoaded) {
					yield return null;
				}
				continue;
			}

			if (m_Loader.ContainsKey (name)) {
				m_LoadCounter[name] ++;
			} else {
				if (IsExist (path)) {
					string filename = Utilities.GetAtlasName(path);
					if(ShareTexture.Instance.UseLocal)
					{
						m_Loader.Add (name , null);
					}
					else
					{
						SLoadObj loader = ResourceManager.Instance.LoadRequestStr (path, filename, EResDataType.UIATLAS, false);
						m_Loader.Add (name, loader);
					}
					m_LoadCounter.Add (name, 1);
					RemoveReleaseAtlas (name);
				} else {
					m_Loader.Add (name , null);
					m_LoadCounter.Add (name, 1);
					RemoveReleaseAtlas (name);
					continue;
				}
			}

			while(m_Loader.ContainsKey (name) && m_Loader [name] != null && !m_Loader[name].isLoaded){
				yield return null;
			}
		}


		if (callback != null) {
			callback ();
		}
	}

	public Coroutine Load(Dictionary<string,string> dic , Action callback)
	{
		return StartCoroutine (Loader (dic, callback));
	}

	/// <summary>
	/// Requests the three base atlases; the keys are the same for every size variant, so lookups do
	/// not depend on which set was loaded.
	/// </summary>
	public void BaseLoad()
	{
        // なぜかstreaming内のテクスチャが遅いので、ローカル作成したs,ss版を採用

		string[] LoadTargetAtlasPath = new string[]{
            "Chara/NewAtlas/BaseCharaAtlas/Base",
            "Chara/NewAtlas/BodyTop/" + 310000,
            "Chara/NewAtlas/BodyBottom/" + 410000
		};

        string[] LoadTargetAtlasPath_s = new string[]{
            "Chara/NewAtlas_s/BaseCharaAtlas_s/Base_s",
            "Chara/NewAtlas_s/BodyTop_s/" + 310000 + "_s",
            "Chara/NewAtlas_s/BodyBottom_s/" + 410000 + "_s"
        };

        string[] LoadTargetAtlasPath_ss = new string[]{
            "Chara/NewAtlas_ss/BaseCharaAtlas_ss/Base_ss",
            "Chara/NewAtlas_ss/BodyTop_ss/" + 310000 + "_ss",
            "Chara/NewAtlas_ss/BodyBottom_ss/" + 410000 + "_ss"
        };

		string[] LoadTargetAtlasName = new string[]{
			AtlasName.Base.ToString(),
			310000.ToString(),
			410000.ToString()
		};

        // TexSize 128 picks the _ss set, 256 the _s set, and any other value the full-size set.
        string[] LoadPath = LoadTargetAtlasPath;  
        if (LiveTexture.Instance.TexSize == 128){  
            LoadPath = LoadTargetAtlasPath_ss;
        }else  if (LiveTexture.Instance.TexSize == 256){  
            LoadPath = LoadTargetAtlasPath_s;
        }

		for (int i = 0; i < LoadPath.Length; i++) {
			// Skipping existing keys keeps repeated calls from issuing a second request, and
			// avoids Dictionary.Add throwing on a duplicate key.
			if(m_BaseLoader.ContainsKey(LoadTargetAtlasName[i]))continue;
			string filename = Utilities.GetAtlasName(LoadPath[i]);
			SLoadObj loader = ResourceManager.Instance.LoadRequestStr (LoadPath[i], filename, EResDataType.UIATLAS, false);
			m_BaseLoader.Add (LoadTargetAtlasName [i], loader);
		}
	}

	/// <summary>
	/// A name not yet in m_BaseLoader counts as loaded, so this returns true before BaseLoad has
	/// run.
	/// </summary>
	public bool IsBaseLoaded()
	{
		bool isLoaded = true;
		string[] LoadTargetAtlasName = new string[]{
			AtlasName.Base.ToString(),
			310000.ToString(),
			410000.ToString()
		};

		for (int i = 0; i < LoadTargetAtlasName.Length; i++) {
			if(m_BaseLoader.ContainsKey(LoadTargetAtlasName[i]) && !m_BaseLoader[LoadTargetAtlasName[i]].isLoaded)
			{
				isLoaded = false;
				break;
			}
		}

		return isLoaded;
	}

	public void FaceLoad()
	{
	}


	public bool IsFaceLoaded()
	{
		bool isLoaded = true;

		{
			// Ids that are multiples of 1000 are left out, so 3000 is skipped and 3001 checked;
			// only ids with an m_BaseLoader entry can make the result false.
			List<int> faceList = GameDb.From<AvatarPartsData>().Where ((parts) => {return parts.Type == AvatarPartsType.Haircut;}).Select ((s)=>{return s.Id;}).Where ((s)=>{return (s % 1000 != 0);}).ToList<int>();

			for(int i = 0; i < faceList.Count; i++)
			{
				string key = faceList[i].ToString();
				if(m_BaseLoader.ContainsKey(key) && !m_BaseLoader[key].isLoaded)
				{
					isLoaded = false;
					break;
				}
			}

			// Returns before the second query once one entry is found still loading.
			if(isLoaded == false)return isLoaded;
		}



		List<int> haircutList = GameDb.From<AvatarPartsData>().Where ((parts) => {return parts.Type == AvatarPartsType.Face;}).Select ((s)=>{return s.Id;}).Where ((s)=>{return (s % 1000 != 0);}).ToList<int>();

		for(int i = 0; i < haircutList.Count; i++)
		{
			string key = haircutList[i].ToString();
			if(m_BaseLoader.ContainsKey(key) && !m_BaseLoader[key].isLoaded)
			{
				isLoaded = false;
				break;
			}
		}

		return isLoaded;
	}

	/// <summary>
	/// Returns null, and logs it, when neither table holds a loaded atlas for the name, including
	/// while it is still loading.
	/// </summary>
	public UIAtlas GetAtlas(string name)
	{
		UIAtlas atlas = null;

		if (m_Loader.ContainsKey (name) && m_Loader[name] != null && m_Loader[name].isLoaded) {
			atlas = m_Loader [name].getUIAtlas();
		}

		if (atlas == null && m_BaseLoader.ContainsKey(name) && m_BaseLoader[name] != null && m_BaseLoader[name].isLoaded) {
			atlas = m_BaseLoader [name].getUIAtlas ();
		}

		Debug.Log ("AvatarPartsLoader.GetAtlas(" + name + ") = " + atlas);
		if (atlas == null) {
			Debug.Log ("AvatarPartsLoader.GetAtlas failed.");
		}

		return atlas;
	}

	public bool IsLoaded(string name)
	{
		bool r = false;
		// When a name is in both tables, the base entry's state wins because it is checked last.
		if (m_Loader.ContainsKey (name) && m_Loader [name] != null) {
			r = m_Loader[name].isLoaded;
		}

		if (m_BaseLoader.ContainsKey(name) && m_BaseLoader[name] != null) {
			r = m_BaseLoader[name].isLoaded;
		}
		return r;
	}

	public void ReleaseAll()
	{
		if(m_BaseLoader != null)
		{
			// Keys are copied first because removing from a dictionary while enumerating its Keys
			// would throw.
			List<string> keys = new List<string>(m_BaseLoader.Keys);

			foreach (string key in keys)
			{
				// Base entries are released directly, ignoring any count.
				if (m_BaseLoader[key] != null) ResourceManager.Instance.Release (m_BaseLoader[key].resourceId);
				m_BaseLoader.Remove (key);
			}
			m_BaseLoader.Clear ();
		}

		if(m_Loader != null)
		{
			List<string> keys = new List<string>(m_Loader.Keys);
			
			foreach (string key in keys)
			{
				// Release lowers each count by one; Clear then drops whatever entries remain.
				Release (key);
			}
			m_Loader.Clear ();
			m_LoadCounter.Clear ();
		}

		// Asks Unity to unload assets with no remaining references, then forces a garbage
		// collection.
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
	}

	public void Release(string name)
	{
		// Base atlas names are not added to m_Loader, so releasing them here does nothing.
		if (m_Loader.ContainsKey (name) && m_LoadCounter.ContainsKey(name)) {
			m_LoadCounter[name] --;
			Debug.Log("AvatarPartsLoader:Release(" + name + ":"+m_LoadCounter[name]+")");
			if(m_LoadCounter[name] <= 0)
			{
				// Null entries from local mode stay in the table here; ReleaseAll clears them.
				if(m_Loader [name] != null)
				{
					if(m_Loader [name].isLoaded)
					{
						// Only the first parked atlas for a name is kept until RemoveReleaseAtlas
						// clears it.
						if(!m_ReleaseAtlas.ContainsKey(name))m_ReleaseAtlas.Add (name, m_Loader [name].getUIAtlas());
						ResourceManager.Instance.Release (m_Loader [name].resourceId);

						m_Loader.Remove (name);
						m_LoadCounter.Remove (name);
					}else{
						
						// A still-loading entry stays in both tables, with its count at zero or
						// below.
						Debug.LogWarning("Now Loading!! : " + name);
					}
				}
			}
		}
	}

	public UIAtlas GetReleaseAtlas(string name)
	{
		if (m_ReleaseAtlas.ContainsKey(name)) {
			return m_ReleaseAtlas[name];
		}

		return null;
	}

	public void RemoveReleaseAtlas(string name)
	{
		if (m_ReleaseAtlas.ContainsKey(name)) {
			Debug.LogWarning("RemoveReleaseAtlas(" + name + ")");
			m_ReleaseAtlas.Remove (name);
		}
	}

	public void LoadHeadEquipment(int id, Action callback)
	{
		// Ids below 1 return without loading, and the callback is never called.
		if (id < 1) return;

		string key = id.ToString();
		string path = Utilities.GetHeadEquipmentPath (id);
		
		Load (path, key, delegate {
			if(callback != null)callback();
		});
	}


	public void LoadBodyEquipment(int id, Action callback)
	{
		// Unlike LoadHeadEquipment, there is no id check, so any id is requested.
		string key = id.ToString();
		string path = Utilities.GetBodyEquipmentPath (id);

		Load (path, key, delegate {
			if(callback != null)callback();
		});
	}

	public void LoadFootEquipment(int id, Action callback)
	{
		string key = id.ToString();
		string path = Utilities.GetFootEquipmentPath (id);
		
		Load (path, key, delegate {
			if(callback != null)callback();
		});
	}
}
