using UnityEngine;
using System;
using System.Collections.Generic;

/*****************************************************************************
 * プラットフォーム依存
 * */
using ResData = EResData.LoadAsset;
using ResDataNative = EResData.LoadAssetNative;	// ここだけはモデルデータ用（フォーマット変換用）
/* プラットフォーム依存                     *
 *****************************************************************************/

public class SLoadObj
{
	public int resourceId;

    public UnityEngine.Object obj;
    public AssetBundle assetBundle;

    public string path;
    public string name;

    public string path_orign;

	public EResDataType dataType;
	public byte[]	binary;

    public bool isLoaded;
    public bool isStack;

	public bool isLowPrio;

	public bool isLocal;

    /// <summary>
    /// ロードする移動用オブジェクトのクラスです。リソースのロード用のパラメータと結果を扱います。
    /// </summary>
    public SLoadObj()
    {
        this.resourceId = 0;
        this.obj = null;
        this.assetBundle = null;
        this.path = null;
        this.path_orign = null;
        this.isLoaded = false;
        this.isStack = false;
		this.isLocal = false;
		this.isLowPrio = false;
    }

    /// <summary>
    /// テキストを取得する
    /// </summary>
    /// <returns> テキスト </returns>
    public string getText()
    {
        // Every getter returns null until isLoaded is set, even if obj is already assigned.
        if (this.isLoaded && (this.obj != null))
        {
            return this.obj.ToString();
        }
        return null;
    }

	/// <summary>
	/// TextAssetを取得する
	/// </summary>
	/// <returns> TextAsset </returns>
	public TextAsset getTextAsset()
	{
		if (this.isLoaded && (this.obj != null))
		{
			// as yields null when obj is another asset type.
			return this.obj as TextAsset;
		}
		return null;
	}

    /// <summary>
    /// Texture2Dを取得する
    /// </summary>
    /// <returns> Texture2D </returns>
    public Texture2D getTexture2D()
    {
        if (this.isLoaded && (this.obj != null))
        {
            return this.obj as Texture2D;
        }
        return null;
    }

    /// <summary>
    /// AudioClipを取得する
    /// </summary>
    /// <returns> AudioClip </returns>
    public AudioClip getAudioClip()
    {
        if (this.isLoaded && (this.obj != null))
        {
            return this.obj as AudioClip;
        }
        return null;
    }

    /// <summary>
    /// UIAtlasを取得する
    /// </summary>
    /// <returns> UIAtlas </returns>
    public UIAtlas getUIAtlas()
    {
        if (this.isLoaded && (this.obj != null))
        {
          	  // obj is expected to be a GameObject carrying a UIAtlas component.
          	  return (this.obj as GameObject).GetComponent<UIAtlas>();
        }
        return null;
    }
}

public class LoadList
{
    public List<SLoadObj> load_list = new List<SLoadObj>();

    public LoadList()
    {

    }

    public void Add(SLoadObj obj)
    {
        this.load_list.Add(obj);
    }

    public int Count()
    {
        return this.load_list.Count;
    }

    public SLoadObj Get(int idx)
    {
        // An index at or past the end gives null; a negative index goes on to the list indexer,
        // which throws.
        if (idx >= this.load_list.Count)
        {
            return null;
        }
        return this.load_list[idx];

    }

    public bool isLoaded()
    {
        // An empty list counts as loaded.
        for (int i = 0; i < this.load_list.Count; i++)
        {
            if (this.load_list[i].isLoaded == false)
            {
                return false;
            }
        }
        return true;
    }
}

public class SDownLoadObj
{
	public UnityEngine.Object downloadObj;
	public AssetBundle downloadAssetBundle;
	public string downloadPath;
	public string downloadSavePath;
	public EResDataType downloadDataType;
	public bool downloadIsLoaded;
	/// <summary>
	/// downloadDataType keeps its default value.
	/// </summary>
	public SDownLoadObj( )
	{
		this.downloadObj = null;
		this.downloadAssetBundle = null;
		this.downloadPath = null;
		this.downloadSavePath = null;
		this.downloadIsLoaded = false;
	}
}
