/*
 * Shows a furniture item as an icon: a frame and a star bar picked by rarity, plus a texture. Set
 * either requests the texture through ResourceManager for Update to poll, or loads it from
 * Resources at once in debug mode. m_Phase drives the poll: 0 is idle, 1 waits for the loader, and
 * 2 applies the texture and sets IsLoaded. OnDestroy releases the requested resource by its id.
 */
using UnityEngine;

public class MyRoomFurnitureIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite m_Background;

    [SerializeField]
    private UISprite m_RarityBar;

    [HideInInspector]
    public UITexture m_Icon;

    public bool IsLoaded { get; private set; }

    private int m_Phase = 0;

    private SLoadObj m_Loader = null;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
        m_Icon.mainTexture = null;

        if (m_Loader != null)
        {
            ResourceManager.Instance.Release(m_Loader.resourceId);
        }
    }

    public void Set(Solnelix.Models.FurnitureData data, bool a_Debug = false)
    {
        // The rarity is appended to fixed prefixes, so rarity 3 gives "icon_frame_03" and
        // "icon_star_03".
        m_Background.spriteName = "icon_frame_0" + data.Rarity;
        m_Background.enabled = true;
        m_RarityBar.spriteName = "icon_star_0" + data.Rarity;
        m_RarityBar.enabled = true;
        // The icon stays hidden and IsLoaded stays false until a texture has been applied.
        m_Icon.gameObject.SetActive(false);
        IsLoaded = false;

        if (a_Debug == false)
        {
            // The loader is kept so that Update can poll it and OnDestroy can release its resource
            // id.
            m_Loader = ResourceManager.Instance.LoadRequestStr(Define.FurnitureIconName(data.Id), string.Empty, EResDataType.ASSET_BUNDLE);
            m_Phase = 1;
        }
        else
        {
            m_Icon.gameObject.SetActive(true);
            Texture2D l_Texture = Resources.Load<Texture2D>(Define.FurnitureIconName(data.Id));
            if (l_Texture != null)
            {
                m_Icon.mainTexture = l_Texture;
            }
            m_Icon.enabled = true;
            IsLoaded = true;
            m_Phase = 0;
        }
    }

    private void Update()
    {
        switch (m_Phase)
        {
            case 0:
                return;
            case 1:
                // A null loader does not wait here, so phase 2 shows the icon without setting a
                // texture.
                if (m_Loader != null && !m_Loader.isLoaded)
                {
                    return;
                }
                // The texture is applied on the next frame, in phase 2.
                m_Phase++;
                break;
            case 2:
                m_Icon.gameObject.SetActive(true);
                if (m_Loader != null)
                {
                    m_Icon.mainTexture = m_Loader.getTexture2D();
                }
                m_Icon.enabled = true;
                IsLoaded = true;
                m_Phase = 0;
                break;
        }
    }

    public Color Color
    {
        get
        {
            // The getter reads only the background, while the setter colours all three widgets.
            return m_Background.color;
        }
        set
        {
            m_Background.color = value;
            m_RarityBar.color = value;
            m_Icon.color = value;
        }
    }

    public float alpha
    {
        get
        {
            return m_Background.alpha;
        }
        set
        {
            m_Background.alpha = value;
            m_RarityBar.alpha = value;
            m_Icon.alpha = value;
        }
    }

    //--- 基準値
    public void SetBaseDepth(int depth)
    {
        // Sets the draw order: the background at the base, the icon one above, and the rarity bar
        // on top. For example, base 10 gives 10, 11 and 12.
        m_Background.depth = depth;
        m_RarityBar.depth = depth + 2;
        m_Icon.depth = depth + 1;
    }
}
