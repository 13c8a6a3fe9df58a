/*
 * Loads asset bundles and saves bundle files to local storage, using two coroutines that run for
 * the life of one persistent component. Callers queue loads with LoadRequestStr and downloads with
 * RequestDownLoad. ResourceLoad and downloadWrite each walk their list once per pass, move failed
 * entries to the end to retry them, then clear the list. Downloaded files are written under the
 * persistent data path, and a later LoadRequestStr for the same path reads that file instead of
 * the CDN copy. Callers poll isLoaded, isRequested or isDownloaded to see when work is finished.
 */
using	UnityEngine;
using	System.Collections;
using	System.Collections.Generic;

using	System;
using	System.IO;

public class ResourceManager : MonoBehaviour
{
	public	const	uint INVALID_UID = 0;
	/// <summary>
	/// Pending loads stay here until a ResourceLoad pass finishes, and then the whole list is
	/// cleared.
	/// </summary>
	private List<SLoadObj> m_RequestList = null;
	/// <summary>
	/// Holds finished loads whose isStack was set. LoadRequestStr returns these for a matching
	/// path_orign, and Release removes them.
	/// </summary>
	private	List<SLoadObj> m_ResourceList = null;
	/// <summary>
	/// Pending file downloads. RequestDownLoad keeps save paths unique, and the list is cleared
	/// after each downloadWrite pass.
	/// </summary>
	private	List<SDownLoadObj> m_DownLoadList = null;
	private int m_RequestCount = 0;
	/// <summary>
	/// Set to the list size when a download is queued, then lowered by one for each successful
	/// write, never below zero.
	/// </summary>
	private int m_DownloadCount = 0;

	private float debugTime = 0;
	private string debugFile;
	private float debugTime2 = 0;
	private string debugFile2;

	/// <summary>
	/// Seconds a request may wait before it counts as timed out. ResourceLoad also uses it as the
	/// time after which it pauses for a frame.
	/// </summary>
	public		float		fWaitTime	= 10;
	/// <summary>
	/// Awake overwrites this with the configured CdnDomain value.
	/// </summary>
	public		string		CdnDomain	= "http://cdn.example";

	public	static	ResourceManager	_instance = null;

	public static ResourceManager Instance
	{
		get
		{
			// Finds the scene's instance or creates one. AddComponent runs Awake at once, so the
			// lists exist before the instance is returned.
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(ResourceManager)) as ResourceManager;
				if (_instance == null)
				{
					GameObject o = new GameObject()
					{
						name = "ResourceManager"
					};
					_instance = o.AddComponent<ResourceManager>();
				}
			}
			return _instance;
		}
	}


	public void Awake()
	{
		CdnDomain = Beltelio.Configuration.Current.GetString("CdnDomain", "http://cdn.example");
		m_RequestList = new	List<SLoadObj>();
		m_ResourceList = new List<SLoadObj>();
		m_DownLoadList = new List<SDownLoadObj>();

		m_RequestList.Clear();
		m_ResourceList.Clear();
		m_DownLoadList.Clear();

		// シーン切り替えで死なないように
		DontDestroyOnLoad(this);
	}

	public void Start()
	{
		Debug.Log("==============================");
		Debug.Log(CdnDomain);
		Debug.Log("==============================");
		// Both worker coroutines loop forever on this component, so it must outlive scene changes,
		// as set in Awake.
		StartCoroutine(ResourceLoad());
		StartCoroutine(downloadWrite());
	}

	public SLoadObj	LoadRequestStr(string path, string name = "", EResDataType type = EResDataType.ASSET_BUNDLE, bool is_keep = false)
	{
		// データがすでにある時
		foreach( SLoadObj cTarget in m_ResourceList )
		{
			if( cTarget.path_orign == path )
			{
				Debug.Log(cTarget.path + " Pool Load");
				return cTarget;
			}
		}
		
		
		// A request that is already queued is also returned, so two callers asking for the same
		// path share one SLoadObj and one load.
		foreach( SLoadObj cTarget in m_RequestList )
		{
			if( cTarget.path_orign == path )
			{
				Debug.Log(cTarget.path + " Pool Load");
				return cTarget;
			}
		}

		SLoadObj cReqeust = new SLoadObj();
		cReqeust.resourceId	= -1;
		cReqeust.dataType = type;

		cReqeust.isStack = is_keep;
		cReqeust.path_orign = path;
        cReqeust.name = name;

		// The file name gets the type's extension: path "Chara/x" with TEXTURE becomes
		// "Chara/x.assetbundle", while TEXT_NORMAL adds nothing.
		string tFileNmae = path;
		tFileNmae += ResourceManager.GetFileTypeExtension(type);
		
		var tDownLoadSavePath = getCachePath(tFileNmae);
		Debug.Log(tDownLoadSavePath);
		// A copy written earlier by downloadWrite is loaded from disk through a file URL;
		// otherwise the bundle is fetched from the CDN asset path.
		if(File.Exists(tDownLoadSavePath))
		{
			cReqeust.path =	"file://" + tDownLoadSavePath;
			cReqeust.isLocal = true;
			Debug.Log(cReqeust.path);

		}
		else
		{
			cReqeust.path =	GetAssetPath() + tFileNmae;
		}

		m_RequestList.Add(cReqeust);

		return cReqeust;
	}

	private	IEnumerator	ResourceLoad()
	{
		while(true)
		{
			// fTime is set once per pass and reset only after a timeout or a pause, so one wait
			// budget spans several requests. With fWaitTime 10 and 8 seconds already spent, the
			// next request times out after about 2 seconds.
			float fTime	= Time.realtimeSinceStartup;
            int index = 0;
			while(index < m_RequestList.Count)
			{
				int reqIndex = index;
				SLoadObj cTarget = m_RequestList[reqIndex];
				string	sPath = cTarget.path;

				// Version 1 lets Unity's bundle cache serve repeat loads of the same URL without
				// downloading again.
				var www = WWW.LoadFromCacheOrDownload(sPath, 1);

				bool isTimeout = false;
				
				while(!www.isDone)
				{
					if(Time.realtimeSinceStartup >= fTime + fWaitTime)
					{
						Debug.Log("AssetBundle Error : timeout. (" + m_RequestList[reqIndex].path + ")");
						isTimeout = true;
						break;
					}

					// ダウンロード完了を待つ
					yield return 0;

					// エラー発生時
					if (www.error != null)
					{
						Debug.Log ("AssetBundle Error" + www.error + "(" + m_RequestList[reqIndex].path + ")");
						break;
					}
				}

				// A timed-out entry is appended and then removed from its slot. The next entry
				// moves into reqIndex, so index is left unchanged, and the failed entry is retried
				// later in the same pass.
				if(isTimeout)
				{
					fTime = Time.realtimeSinceStartup;
					www.Dispose();
					www = null;
					m_RequestList.Add(cTarget);
					m_RequestList.RemoveAt(reqIndex);
					continue;
				}

				// エラー発生時
				if (www.error != null)
				{
					Debug.LogError ("AssetBundle Error" + www.error + "(" + m_RequestList[reqIndex].path + ")");
					m_RequestList.Add(cTarget);
					m_RequestList.RemoveAt(reqIndex);

					// リソース開放
					www.Dispose();
					www = null;
					
					continue;
				}
				
				// prefab ダウンロード完了
				var tFileType = m_RequestList[reqIndex].dataType;
				switch (tFileType)
				{
				// For atlases, the first asset name that contains ".prefab" is loaded: names
				// {"a.png","b.prefab"} give index 1. With no prefab, index 0 is used.
				case EResDataType.UIATLAS:
					m_RequestList[reqIndex].assetBundle = null;
					var cont = 0;
					var name = www.assetBundle.GetAllAssetNames();
					for (var iv = 0; iv < name.Length; iv++)
					{
						Debug.Log("name:" + name[iv]);
						
						if(name[iv].Contains(".prefab"))
						{
							cont = iv;
							Debug.Log("select name:" + name[cont]);
							break;
						}
						
					}
						
					AssetBundleRequest requestAsset = www.assetBundle.LoadAssetAsync(www.assetBundle.GetAllAssetNames()[cont]);
					while (!requestAsset.isDone)
					{
						yield return null;
					}
					m_RequestList[reqIndex].obj = requestAsset.asset;
					m_RequestList[reqIndex].assetBundle = www.assetBundle;
					
					break;
				default:
					m_RequestList[reqIndex].assetBundle = null;
					// Other types take the bundle's mainAsset as the object.
					m_RequestList[reqIndex].obj = www.assetBundle.mainAsset;
					m_RequestList[reqIndex].assetBundle = www.assetBundle;
					
					break;
				}

				// リソース開放
				www.Dispose();
				www = null;

				// 正常にダウンロードできたら
				if(m_RequestList[reqIndex].obj != null)
				{
					// Unload(false) frees the bundle's data but leaves the loaded obj usable.
					if(m_RequestList[reqIndex].assetBundle != null)
					{
						// ここで現在あるデータをすべて開放
						m_RequestList[reqIndex].assetBundle.Unload(false);
						UnityEngine.Object.Destroy( m_RequestList[reqIndex].assetBundle );
					}

					// ロード完了
					m_RequestList[reqIndex].isLoaded = true;
					// Only kept entries survive the Clear at the end of the pass, because they
					// live on in m_ResourceList.
					if(m_RequestList[reqIndex].isStack)
					{
						m_ResourceList.Add(m_RequestList[reqIndex]);

					}
				}
				else
				{
					Debug.LogError("AssetBundle Error : no object (" + m_RequestList[reqIndex].path + ")");
				}

				// 一定時間以上かかっていたら、一旦まつ
				if(Time.realtimeSinceStartup >= fTime + fWaitTime)
				{
					yield return null;
					fTime = Time.realtimeSinceStartup;
				}

				// Counts the remaining entries, including the current one: 5 queued at index 0
				// gives 5.
				m_RequestCount = m_RequestList.Count - index;
				index++;
			}
			// The loop has handled every entry, including any added while it yielded, so the list
			// is emptied before the next frame.
			m_RequestList.Clear();
			
			yield return	null;
		}
	}

	/// <summary>
	/// The saved file name always ends in ".assetbundle", whatever type is passed.
	/// </summary>
	public void RequestDownLoad(string path, bool isOverWrite = false, EResDataType type = EResDataType.ASSET_BUNDLE )
	{
		string tFileNmae = path;
		tFileNmae += ".assetbundle";
		
		var tDownLoadSavePath = getCachePath(tFileNmae);
		
		// すでに作成していれば
		// 強制上書き指定ならダウンロードする
		if( isOverWrite == false && File.Exists( tDownLoadSavePath ) )
		{
			return ;
		}
		// A download already queued for the same save path is not added a second time.
		foreach( var tTarget in m_DownLoadList )
		{
			if(tTarget.downloadSavePath == tDownLoadSavePath)
			{
				return ;
			}
		}



		var cReqeust = new SDownLoadObj();
		cReqeust.downloadSavePath = tDownLoadSavePath;
		cReqeust.downloadPath =  GetAssetPath() + tFileNmae;
		
		m_DownLoadList.Add( cReqeust );


		// The count restarts at the current list size, so it covers all queued downloads, not only
		// the new one.
		m_DownloadCount = m_DownLoadList.Count;
	}
	
	
	// ダウンロード
	private	IEnumerator	downloadWrite()
	{
		while(true)
		{
			int index = 0;
			while(index < m_DownLoadList.Count)
			{
				// Unlike in ResourceLoad, the wait budget here restarts for each download.
				float fTime	= Time.realtimeSinceStartup;

				int reqIndex = index;
				Debug.Log(m_DownLoadList[reqIndex].downloadPath + " Download");

				bool timeout = false;

				WWW www = new WWW(m_DownLoadList[reqIndex].downloadPath);
				while(!www.isDone)
 				{
					if(Time.realtimeSinceStartup >= fTime + fWaitTime)
					{
						Debug.Log("Download Error : timeout. (" + m_DownLoadList[reqIndex].downloadPath + ")");
						timeout = true;
						break;
					}

					// ダウンロード完了を待つ
					yield return	null;

					if( www.error != null )
					{
						break;
					}
				}

				// Records the slowest download time and its URL in debugTime2 and debugFile2.
				float diff = Time.realtimeSinceStartup - fTime;
				if(diff > debugTime2)
				{
					debugTime2 = diff;
					debugFile2 = m_DownLoadList[reqIndex].downloadPath;
				}
				if( timeout == true )
				{
					fTime = Time.realtimeSinceStartup;
					www.Dispose();
					www = null;
					// The entry is moved to the end to be retried later in the pass. index stays
					// the same because the next entry now sits at reqIndex.
					m_DownLoadList.Add(m_DownLoadList[reqIndex]);
					m_DownLoadList.RemoveAt(reqIndex);

					continue;
				}

				if(www.error != null )
				{
					// 失敗の時はリストを戻す
					m_DownLoadList.Add(m_DownLoadList[reqIndex]);
					m_DownLoadList.RemoveAt(reqIndex);
					www.Dispose();
					www = null;

					continue;
				}
				else
				{
					Debug.Log(m_DownLoadList[reqIndex].downloadPath + " Download Done");

					// Write creates the folder if needed and replaces any existing file. An IO
					// exception here ends this coroutine.
					Write(m_DownLoadList[reqIndex].downloadSavePath, www.bytes );
					www.Dispose();
					if(m_DownloadCount > 0)
					{
						m_DownloadCount--;
					}

				}

				index++;
			}
			m_DownLoadList.Clear();
			yield return null;
		}
	}
	
	/// <summary>
	/// True only after a pass has finished and cleared the list, because entries stay in the list
	/// while they download.
	/// </summary>
	public bool isDownloaded()
	{
		// 空の時、ダウンロードが完了している
		if( m_DownLoadList.Count == 0 )
		{
			return true;
		}
		return false;
	}

	public int getDownloadCount()
	{
		return m_DownloadCount;
	}

	/// <summary>
	/// Follows the same rule for loads: true once the last ResourceLoad pass has emptied
	/// m_RequestList.
	/// </summary>
	public bool isRequested()
	{
		if( m_RequestList.Count == 0 )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Counts queued requests that are not loaded yet. Loaded entries stay in the list until the
	/// pass clears it, but they are skipped here.
	/// </summary>
	public int getRequestCount()
	{
		int count = 0;
		foreach(SLoadObj cTarget in m_RequestList)
		{
			if(cTarget.isLoaded)
			{
				continue;
			}
			count++;
		}
		return count;
	}
	 
	/// <summary>
	/// Creates the parent folder when it is missing, then writes the whole buffer over any existing
	/// file. It returns true whenever it does not throw.
	/// </summary>
	public bool Write(string path, byte[] aBuf)
	{
		var tFileName = System.IO.Path.GetDirectoryName(path);
		
		if (!System.IO.Directory.Exists(tFileName))
		{		
			System.IO.Directory.CreateDirectory(tFileName);
		}
		
		File.WriteAllBytes(path, aBuf);

		return true;
	}


	/// <summary>
	/// Searches the kept pool by resourceId. LoadRequestStr starts every entry at -1.
	/// </summary>
	public SLoadObj GetLoadObj(int resourceId)
	{
		foreach( SLoadObj cTarget in m_ResourceList )
		{
			if( cTarget.resourceId == resourceId )
			{
				return cTarget;
			}
		}	
		return null;
	}

	/// <summary>
	/// Returns the texture of the first pooled entry with that id, or null when none matches.
	/// </summary>
	public Texture2D GetTex(int resourceId )
	{
		foreach( SLoadObj cTarget in m_ResourceList )
		{
			if( cTarget.resourceId == resourceId )
			{
				return cTarget.getTexture2D();
			}
		}	
		return null;

	}

	public void Release(int resourceId )
	{
		foreach( SLoadObj cTarget in m_ResourceList )
		{
			if( cTarget.resourceId == resourceId )
			{
				// The break right after Remove is needed, because going on with the foreach over
				// the changed list would throw.
				m_ResourceList.Remove(cTarget);
				break;
			}
		}
	}

	/// <summary>
	/// Builds an absolute Uri from the asset path. A malformed result makes the Uri constructor
	/// throw.
	/// </summary>
	public Uri GetUri(string relay)
	{
		Debug.Log(GetAssetPath() + relay);
		Uri tUri = new Uri(GetAssetPath() + relay);
		return tUri;
	}

	public string GetAssetPath()
	{
		// Bundle URLs are CdnDomain, then /product/Android/, then the relative file name.
		return CdnDomain + "/product/Android/";
	}

    public string getCachePath(string filePath)
    {
        // "Chara/x.assetbundle" maps to persistentDataPath + "/Chara/x.assetbundle".
        // RequestDownLoad and LoadRequestStr both use this, so they agree on which cached files
        // exist.
        return Application.persistentDataPath + "/" + filePath;
    }

	/// <summary>
	/// Removes a fixed set of cache subfolders under the persistent data path, so later loads of
	/// those files go back to the CDN.
	/// </summary>
	public void DeleteDirectory()
	{
		DeleteDirectory("Chara");
		DeleteDirectory("Coupon");
		DeleteDirectory("GachaChassis");
		DeleteDirectory("GameItems");
		DeleteDirectory("GameLevelIcon");
		DeleteDirectory("MuseumPictures");
		DeleteDirectory("MuseumPieceIcons");
		DeleteDirectory("Textures");

		DeleteDirectory("version");
	}

	public void DeleteDirectory(string dirName)
	{
        var path = getCachePath(dirName);
		var directory = new DirectoryInfo(path);
		// Deletes the folder and all its contents. A missing folder is only logged.
		if(directory.Exists)
		{
			directory.Delete(true);
			Debug.Log("DeleteDirectory : " + path); 
		}
		else
		{
			Debug.Log("DeleteDirectory not found : " + path); 			
		}
	}

	public void DeleteDirectories(List<string> file_list)
	{
		for( int ii = 0; ii < file_list.Count; ii++ )
		{
			DeleteDirectory(file_list[ii]);
		}
	}

	/// <summary>
	/// Loads from Resources. A missing asset gives null, while an asset of another type makes the
	/// cast throw.
	/// </summary>
	public static T ResourceLoad<T>(string fileName) where T : UnityEngine.Object
	{
		T tTarget = (T)UnityEngine.Resources.Load( fileName );

		return tTarget;
	}
	
	/// <summary>
	/// LUA maps to ".bytes", and TEXT_NORMAL and any unlisted value map to the empty string. Every
	/// other listed type maps to ".assetbundle".
	/// </summary>
	public static	string GetFileTypeExtension(EResDataType type)
    {
        string ret = String.Empty;

        switch (type)
        {
            case EResDataType.ASSET_BUNDLE:
                ret	= ".assetbundle";
                break;
            case EResDataType.PREFAB:
                ret	= ".assetbundle";
                break;
            case EResDataType.LUA:
                ret	= ".bytes";
                break;
            case EResDataType.TEXTURE:
                ret	= ".assetbundle";
                break;
            case EResDataType.TEXT:
                ret	= ".assetbundle";
                break;
            case EResDataType.TEXT_NORMAL:
                break;
            case EResDataType.ANIMATION_CLIP:
                ret	= ".assetbundle";
                break;
            case EResDataType.SOUND:
                ret	= ".assetbundle";
                break;
            case EResDataType.UIATLAS:
                ret	= ".assetbundle";
                break;
            default:
                break;
        }

        return ret;
    }

}
