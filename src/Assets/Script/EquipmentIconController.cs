/*
 * Shows an equipment or avatar-parts icon made of a background frame, a rarity bar, a skill-type
 * sprite and a texture that is loaded asynchronously. Set configures the sprites, hides the
 * texture and calls LoadIcon, which requests the texture and sets phase 1. Update polls the loader
 * and, once it reports loaded, applies the texture through SetIcon on the following frame, which
 * then sets IsLoaded. EmptyMode shows a slot placeholder instead of an item, and OnDestroy
 * releases the loaded resource through ResourceManager.
 */
using UnityEngine;
using Solnelix.Models;

public class EquipmentIconController : MonoBehaviour
{
    [SerializeField]
    private UISprite m_Background;

    [SerializeField]
    private UISprite m_RarityBar;

    [SerializeField]
    private UISprite m_SkillIcon;

    [SerializeField]
    private UITexture m_Icon;

    /// <summary>
    /// State of the load sequence run by Update: 0 is idle, 1 waits for m_Loader, 2 applies the
    /// texture.
    /// </summary>
    private int m_Phase;

    private SLoadObj m_Loader;

    public bool IsLoaded { get; private set; }

    public bool IsEmpty { get; private set; }

    void Update()
    {
        switch (m_Phase)
        {
            case 0:
                break;

            case 1:
                // A null loader passes straight through, so the phase still advances and SetIcon
                // runs with no texture assigned.
                if (m_Loader != null &&
                    !m_Loader.isLoaded)
                    break;

                m_Phase++;

                break;

            case 2:
                // The texture is applied one frame after loading finishes, and the phase returns
                // to 0 so SetIcon runs once per LoadIcon call.
                SetIcon();
                m_Phase = 0;
                break;
        }
    }

    void LoadIcon(int id)
    {
        IsLoaded = false;

        m_Loader = ResourceManager.Instance.LoadRequestStr(
                Define.EquipmentIconName(id),
                string.Empty,
                EResDataType.ASSET_BUNDLE);

        // IsLoaded stays false until Update reaches SetIcon.
        m_Phase = 1;
    }

    void SetIcon()
    {
        m_Icon.gameObject.SetActive(true);
        if (m_Loader != null)
        {
            // With no loader, the texture keeps whatever it held before.
            m_Icon.mainTexture = m_Loader.getTexture2D();
        }
        m_Icon.enabled = true;
        // Resizes the widget to the loaded texture's pixel size.
        m_Icon.MakePixelPerfect();

        IsLoaded = true;
    }

    void Awake()
    {

    }

    void OnDestroy()
    {
        // The texture is detached from the widget before its resource is released.
        m_Icon.mainTexture = null;

        if (m_Loader != null)
        {
            ResourceManager.Instance.Release(m_Loader.resourceId);
        }
    }

    public Color Color
    {
        get { return m_Background.color; }
        // Tints all four widgets alike; the getter reports only the background's color.
        set
        {
            m_Background.color = value;
            m_RarityBar.color = value;
            m_SkillIcon.color = value;
            m_Icon.color = value;
        }
    }

    public float alpha
    {
        get { return m_Background.alpha; }
        set
        {
            m_Background.alpha = value;
            m_RarityBar.alpha = value;
            m_SkillIcon.alpha = value;
            m_Icon.alpha = value;
        }
    }

    public void Set(EquipmentData data)
    {
        // The rarity number is appended to the prefix, so Rarity 3 gives "icon_frame_03" and
        // "icon_star_03".
        m_Background.spriteName = "icon_frame_0" + data.Rarity;
        m_Background.enabled = true;
        m_RarityBar.spriteName = "icon_star_0" + data.Rarity;
        m_RarityBar.enabled = true;

        // A null SkillData becomes a null nullable, which matches no case and falls through to the
        // battle icon.
        switch (data.SkillData != null ? (MiniGameType?)data.SkillData.UsableMiniGame : null)
        {
            case MiniGameType.ChainSlot:
            case MiniGameType.TruckRunner:
            case MiniGameType.MagicalWord:
                m_SkillIcon.spriteName = "icon_skilltype_friendship";
                break;

            case MiniGameType.PACMAN:
            case MiniGameType.YOKAI:
                m_SkillIcon.spriteName = "icon_skilltype_solo";
                break;

            default:
                m_SkillIcon.spriteName = "icon_skilltype_battle";
                break;
        }

        m_SkillIcon.enabled = true;

        // The texture stays hidden until SetIcon shows it after loading.
        m_Icon.gameObject.SetActive(false);
        LoadIcon(data.Id);

        IsEmpty = false;
    }

    /// <summary>
    /// Avatar parts have no rarity or skill, so only the fixed frame and the loaded texture are
    /// shown.
    /// </summary>
    public void Set(AvatarPartsData data)
    {
        m_SkillIcon.enabled = false;
        m_RarityBar.enabled = false;

        m_Background.spriteName = "icon_frame_01";
        m_Background.enabled = true;

        m_Icon.gameObject.SetActive(false);
        LoadIcon(data.Id);

        IsEmpty = false;
    }

    public void EmptyMode(EquipmentType type)
    {
        m_Icon.enabled = false;
        m_RarityBar.enabled = false;
        m_SkillIcon.enabled = false;

        switch (type)
        {
            case EquipmentType.Body:
                m_Background.spriteName = "icon_empty_tops_mychara";
                break;
            case EquipmentType.Foot:
                m_Background.spriteName = "icon_empty_bottoms_mychara";
                break;
            case EquipmentType.Head:
                m_Background.spriteName = "icon_empty_hats_mychara";
                break;
            // Types other than Body, Foot and Head hide the background, leaving the slot blank.
            default:
                m_Background.enabled = false;
                break;
        }

        IsEmpty = true;
    }

    /// <summary>
    /// Layering from back to front: background at depth, icon at +1, rarity bar at +2, skill icon
    /// at +3.
    /// </summary>
    public void SetBaseDepth(int depth)
    {
        m_Background.depth = depth;
        m_RarityBar.depth = depth + 2;
        m_SkillIcon.depth = depth + 3;
        m_Icon.depth = depth + 1;
    }
}
