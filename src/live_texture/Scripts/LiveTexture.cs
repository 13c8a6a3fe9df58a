/*
 * Builds and keeps runtime NGUI atlases by name. Sprites are copied out of existing atlases or
 * UISprites into standalone textures and packed together by AtlasPacker. The result either
 * replaces the texture and sprite list of the atlas already stored under that name, or becomes a
 * new atlas object cloned from the BlankAtlas resource. The add and remove updates rebuild an
 * existing atlas from its current sprites plus or minus the given ones. Awake sets the singleton,
 * the dictionary and the blank prefab, so it must run before any other method.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using SolneLix;

public class LiveTexture : MonoBehaviour
{
    public bool IsPacked;
    /// <summary>
    /// Assigned in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static LiveTexture Instance { get; private set; }
    public int AvatarLimit = 5;
    public int TexSize = 256;
    public int CountCurrentAtlas
    {
        get { return m_Atlases.Count; }
    }

    public List<string> CurrentAtlasName
    {
        get { return m_Atlases.Keys.ToList(); }
    }

    /// <summary>
    /// Stored in PlayerPrefs as 0 or 1 and saved at once on every set; any nonzero stored value
    /// reads as true.
    /// </summary>
    public bool IsNeedUpdateAvatarAtlas
    {
        get
        {
            var flag = PlayerPrefs.GetInt("IsNeedUpdateAvatarAtlas", 0);
            if (flag == 0)
                return false;
            else
                return true;
        }
        set
        {
            int flag = 0;
            if (value)
                flag = 1;
            PlayerPrefs.SetInt("IsNeedUpdateAvatarAtlas", flag);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The runtime atlases, keyed by output name; only Pack adds or replaces entries.
    /// </summary>
    private Dictionary<string, UIAtlas> m_Atlases;
    private GameObject m_BlankAtlas;

    private void Awake()
    {
        Instance = this;
        m_Atlases = new Dictionary<string, UIAtlas>();
        m_BlankAtlas = Resources.Load<GameObject>("BlankAtlas");
    }

    /// <summary>
    /// Repacks every sprite of every non-null atlas into one atlas under outputName, and returns
    /// false if packing fails.
    /// </summary>
    public bool Create(List<UIAtlas> atlases, string outputName)
    {
        List<SpriteEntry> sprites = new List<SpriteEntry>();
        for (int i = 0; i < atlases.Count; i++)
        {
            if (atlases[i] == null) continue;
            var spriteList = atlases[i].spriteList;
            for (int spriteIndex = 0; spriteIndex < spriteList.Count; spriteIndex++)
                sprites.Add(ExtractSprite(atlases[i], spriteList[spriteIndex]));
        }
        return Pack(sprites, outputName);
    }

    public bool Create(List<UISprite> sprites, string outputName)
    {
        List<SpriteEntry> entry = new List<SpriteEntry>();

        for (int i = 0; i < sprites.Count; i++)
        {
            var sprite = sprites[i];
            if (sprite.atlas == null) continue;
            // A sprite whose name is not in its atlas is skipped, so the First lookup in
            // ExtractSprite always finds a match.
            if (sprite.atlas.spriteList.Any(s => sprite.spriteName.Equals(s.name)))
                entry.Add(ExtractSprite(sprites[i]));
        }
        return Pack(entry, outputName);
    }

    /// <summary>
    /// Returns the atlas already built in memory under this name, or null if there is none.
    /// </summary>
    public UIAtlas Load(string name, bool reload = false)
    {
        if (m_Atlases.ContainsKey(name))
        {
            return m_Atlases[name];
        }
        return null;
    }

    //텍스쳐 아이템의 추가 
    public bool UpdateAddTexture(List<UIAtlas> atlases, string name)
    {

        //Atlas가 없다면 패스
        if (!m_Atlases.ContainsKey(name))
        {
            // Only an atlas that is already held can be extended; a new name must go through
            // Create first.
            return false;
        }

        //추가 리스트에 Sub-Texture를 붙인다.
        List<SpriteEntry> sprites = new List<SpriteEntry>();
        for (int i = 0; i < atlases.Count; i++)
        {
            if (atlases[i] == null)
            {
                Debug.Log("UpdateAddTexture atlases[i] failed. : " + i.ToString() + "/" + atlases.Count.ToString());
                continue;
            }

            if (atlases[i].spriteList == null)
            {
                Debug.Log("UpdateAddTexture atlases[i].spriteList failed. : " + i.ToString() + "/" + atlases.Count.ToString());
                continue;
            }

            var spriteList = atlases[i].spriteList;
            for (int spriteIndex = 0; spriteIndex < spriteList.Count; spriteIndex++)
                sprites.Add(ExtractSprite(atlases[i], spriteList[spriteIndex]));
        }

        //현재 가지고 있는 Atlas도 Enter
        var currentAtlas = m_Atlases[name];
        // The existing sprites are appended after the new ones, and duplicates are not filtered,
        // so a name present in both is packed twice.
        for (int spriteIndex = 0; spriteIndex < currentAtlas.spriteList.Count; spriteIndex++)
            sprites.Add(ExtractSprite(currentAtlas, currentAtlas.spriteList[spriteIndex]));

        return Pack(sprites, name);
    }

    //텍스쳐 아이템의 제거
    public bool UpdateRemoveTexture(List<UIAtlas> atlases, string name)
    {
        //Atlas가 없다면 패스
        if (!m_Atlases.ContainsKey(name))
        {
            return false;
        }

        //Atlas에서 Sub-Texture를 빼고 뺄 Atlas의 Sub-Texture를 가져온다.
        List<string> removeTargetList = new List<string>();

        // Only sprite names are collected, so a current sprite with a listed name is dropped
        // whichever atlas the name came from.
        for (int i = 0; i < atlases.Count; i++)
        {
            //삭제 리스트에 Sub-Texture Name을 붙인다.
            var spriteList = atlases[i].spriteList;
            for (int spriteIndex = 0; spriteIndex < spriteList.Count; spriteIndex++)
            {
                removeTargetList.Add(spriteList[spriteIndex].name);
                Debug.Log("UpdateRemoveTexture : " + spriteList[spriteIndex].name);
            }
        }

        //현재 Atlas의 Sub-Texture를 확인해서 지울 Sub-Texture가 있다면 빼버린다.
        List<SpriteEntry> sprites = new List<SpriteEntry>();
        var currentAtlas = m_Atlases[name];
        for (int spriteIndex = 0; spriteIndex < currentAtlas.spriteList.Count; spriteIndex++)
        {
            // Each current sprite is checked against the name list; for example, removing "hat"
            // from hat, shirt and shoes repacks only shirt and shoes.
            if (!removeTargetList.Exists(s => s == currentAtlas.spriteList[spriteIndex].name))
                sprites.Add(ExtractSprite(currentAtlas, currentAtlas.spriteList[spriteIndex]));
        }
        return Pack(sprites, name);
    }

    /// <summary>
    /// Works the same as the atlas-based removal, but takes the names directly as nested lists.
    /// </summary>
    public bool UpdateRemoveTexture(List<List<string>> spList, string name)
    {
        //Atlas가 없다면 패스
        if (!m_Atlases.ContainsKey(name))
        {
            return false;
        }

        //Atlas에서 Sub-Texture를 빼고 뺄 Atlas의 Sub-Texture를 가져온다.
        List<string> removeTargetList = new List<string>();

        for (int i = 0; i < spList.Count; i++)
        {
            //삭제 리스트에 Sub-Texture Name을 붙인다.
            var spriteList = spList[i];
            for (int spriteIndex = 0; spriteIndex < spriteList.Count; spriteIndex++)
            {
                removeTargetList.Add(spriteList[spriteIndex]);
                Debug.Log("UpdateRemoveTexture : " + spriteList[spriteIndex]);
            }
        }

        //현재 Atlas의 Sub-Texture를 확인해서 지울 Sub-Texture가 있다면 빼버린다.
        List<SpriteEntry> sprites = new List<SpriteEntry>();
        var currentAtlas = m_Atlases[name];
        for (int spriteIndex = 0; spriteIndex < currentAtlas.spriteList.Count; spriteIndex++)
        {
            if (!removeTargetList.Exists(s => s == currentAtlas.spriteList[spriteIndex].name))
                sprites.Add(ExtractSprite(currentAtlas, currentAtlas.spriteList[spriteIndex]));
        }
        return Pack(sprites, name);
    }

    private SpriteEntry ExtractSprite(UIAtlas atlas, UISpriteData data)
    {
        return ExtractSprite(atlas.texture as Texture2D, data);
    }
    #region Sprite Entry Extract & Packer

    private SpriteEntry ExtractSprite(UISprite sprite)
    {
        var atlas = sprite.atlas;
        var atlasTexture = atlas.texture as Texture2D;
        var spriteData = atlas.spriteList.First(s => sprite.spriteName.Equals(s.name));
        return ExtractSprite(atlasTexture, spriteData);
    }

    private SpriteEntry ExtractSprite(Texture2D atlasTexture, UISpriteData spriteData)
    {
        // NGUI sprite y counts from the top, while GetPixels counts from the bottom, so the row is
        // flipped; for example, a sprite 32 high at y 10 in a 256 texture is read from row 256 -
        // 10 - 32 = 214. The atlas texture must be readable for GetPixels to work.
        var pixels = atlasTexture.GetPixels(spriteData.x, atlasTexture.height - spriteData.y - spriteData.height, spriteData.width, spriteData.height);

        // Each sprite becomes its own ARGB32 texture without mipmaps, sized exactly to the sprite;
        // AtlasPacker later compares this width with the placed width.
        Texture2D tex = new Texture2D(spriteData.width, spriteData.height, TextureFormat.ARGB32, false);
        var fillPixel = new Color32[spriteData.width * spriteData.height];
        for (int i = 0; i < fillPixel.Length; i++)
            fillPixel[i] = new Color32(0, 0, 0, 0);
        tex.SetPixels32(fillPixel);

        tex.SetPixels(0, 0, spriteData.width, spriteData.height, pixels);
        // Apply uploads the pixel changes, so the texture is complete before it is packed.
        tex.Apply();

        var entry = new SpriteEntry();
        // Keeps the source rect, border and padding; AtlasPacker overwrites the rect after
        // packing.
        entry.CopyFrom(spriteData);
        entry.tex = tex;
        return entry;
    }

    #endregion

    #region 예전 Cache 폴더 정리

    /// <summary>
    /// 예전 Cache 폴더를 스캔하여 player/npc/share 폴더는 삭제하고, 나머지는 Load
    /// </summary>
    public void ScanCacheFolder()
    {
        // Deletion of the matching folders is recursive; every other folder name is passed to
        // Load.
        string dirPath = Application.persistentDataPath + "/LT/";
        if (!Directory.Exists(dirPath))
            return;

        var dirs = Directory.GetDirectories(dirPath);
        for (int i = 0; i < dirs.Length; i++)
        {
            string fileName = Path.GetFileName(dirs[i]);
            // The prefix checks are case-sensitive, so a folder named "Player_x" goes to Load
            // rather than being deleted.
            if (fileName.StartsWith("player_"))
            {
                Directory.Delete(dirs[i], true);
            }
            else if (fileName.StartsWith("npc_") || fileName.StartsWith("NPC") || fileName.StartsWith("share"))
            {
                Directory.Delete(dirs[i], true);
            }
            else
            {
                Load(fileName, false);
            }
        }
    }

    #endregion

    /// <summary>
    /// Only checks that a folder named after the atlas exists under the LT directory; its contents
    /// are not examined.
    /// </summary>
    public bool HasPackTexture(string name)
    {
        string dirPath = Application.persistentDataPath + "/LT/" + name;
        if (Directory.Exists(dirPath))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private bool Pack(List<SpriteEntry> spriteEntries, string outputName)
    {
        // A null result leaves any stored atlas untouched and makes the caller's Create or Update
        // return false.
        var result = AtlasPacker.Pack(spriteEntries);
        if (result == null)
            return false;

        if (m_Atlases.ContainsKey(outputName))
        {
            // An existing atlas keeps its GameObject and material; only the texture and sprite
            // list are swapped, so references to the atlas object stay valid.
            m_Atlases[outputName].spriteMaterial.mainTexture = result.PackedTexture;

            List<UISpriteData> array = new List<UISpriteData>();
            for (int i = 0; i < result.SpriteData.Count; i++)
            {
                UISpriteData data = new UISpriteData();
                result.SpriteData[i].CopyTo(data);
                array.Add(data);
            }
            m_Atlases[outputName].spriteList = array;
        }
        else
        {

            // For a new name, a copy of the BlankAtlas prefab is added as a child, named after the
            // atlas, and given a fresh material using the Unlit/Transparent Colored shader.
            GameObject go = NGUITools.AddChild(this.gameObject, m_BlankAtlas);
            go.transform.parent = this.gameObject.transform;
            go.name = outputName;

            UIAtlas altas = go.GetComponent<UIAtlas>();
            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            mat.mainTexture = result.PackedTexture;
            altas.spriteMaterial = mat;

            List<UISpriteData> array = new List<UISpriteData>();
            for (int i = 0; i < result.SpriteData.Count; i++)
            {
                UISpriteData data = new UISpriteData();
                result.SpriteData[i].CopyTo(data);
                array.Add(data);
            }
            altas.spriteList = array;

            m_Atlases[outputName] = altas;
        }

        // Every successful pack ends by unloading unreferenced assets and forcing a garbage
        // collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        return true;
    }
}
