/*
 * Shows a swipeable set of catalog quest banners and opens a popup for the one in the centre when
 * it is tapped. The caller passes in the loaders, content entries and picture loaders through
 * SetLoader. Update then keeps calling SetTexture each frame until it has built the banners once.
 * The m_stop and m_IsPopup flags block a second popup until the current one's callback clears
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// カタログクエストバナーコントローラー
/// </summary>
public class CatalogQuestBannerController : BannerController
{
    /// <summary>
    /// プレミアムクエストかフラグ
    /// </summary>
    [SerializeField]
    private bool m_Premium;

    /// <summary>
    /// カタログ情報
    /// </summary>
    private List<CatalogQuestBannerContent> m_Catalogue;

    /// <summary>
    /// 画像一覧
    /// </summary>
    private Dictionary<string, SLoadObj> m_Pictures;

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Start ()
    {
        base.Start();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update ()
    {
        // Polls every frame. SetTexture returns at once while SetLoader has not yet supplied
        // m_Loader, so banners get built on the first frame after data arrives and never again.
        if (!m_Loaded) {
            SetTexture ();
        }
        base.Update ();
    }

    /// <summary>
    /// バナー押下
    /// </summary>
    public override void OnBanner()
    {
        // An open popup or an active drag stops the tap here, so only one banner popup can exist
        // at a time.
        if( m_IsPopup ) return;

        // ドラッグ中はスルー
        if( m_stop ) return;

        if( m_Catalogue == null ) return;
        // m_now indexes the content list, so a page index beyond the catalogue (for example m_now
        // 3 with 3 entries) is ignored rather than read out of range.
        if( m_now >= m_Catalogue.Count ) return;

        // 処理を止める
        m_stop = true;

        var info = m_Catalogue[ m_now ];

        m_IsPopup = true;
        // The banner's picture key selects its texture from the dictionary given to SetLoader. The
        // callback clears both flags so the next tap works again.
        PopUp.CreateBannerPopup( info.title, info.caption, m_Pictures[ info.picture ].getTexture2D(), ( int res ) => {
            m_stop = false;
            m_IsPopup = false;
        });
    }

    /// <summary>
    /// 呼び出し側で格納したローダーを受け取る
    /// </summary>
    /// <param name="loader">ローダー一覧</param>
    public void SetLoader( List<SLoadObj> loader, List<CatalogQuestBannerContent> catalogue, Dictionary<string, SLoadObj> pictures )
    {
        // The three collections are stored as given, so the caller and this banner share the same
        // list and dictionary instances.
        m_Loader = loader;
        m_Catalogue = catalogue;
        m_Pictures = pictures;
    }

    /// <summary>
    /// バナー画像を呼び出しがわより受け取る
    /// </summary>
    public void SetTexture()
    {
        if (m_Loader == null) {
            return;
        }
        if (m_Loaded) {
            return;
        }

        base.SetTexture ();

        // Builds one banner child and one page indicator per loader, so the indicator count always
        // equals the banner count.
        for( int i = 0; i < m_Loader.Count; i++ ) {
            GameObject obj = NGUITools.AddChild( m_BannerBase, m_BannerPrefab );
            obj.name = BannerBase + i.ToString( "0000" );

            UITexture ut = obj.GetComponent<UITexture>();
            // Textures are reused by index modulo their count: 5 banners with 2 textures get
            // textures 0, 1, 0, 1, 0.
            ut.mainTexture = m_texture [i % m_texture.Count];
            var bs = obj.GetComponent<CouponBanner>();
            if (bs != null) {
                bs.OnBanner = OnBanner;
            }

            m_banner.Add( obj );

            GameObject b = NGUITools.AddChild( m_Page, m_PagePrefab );
            UISprite l = b.GetComponent<UISprite> ();
            m_light.Add( l );
        }

        // Both grids are repositioned after all children are added so the banners and indicators
        // are laid out in their final order.
        UIGrid grid = m_BannerBase.GetComponent<UIGrid>();
        grid.Reposition();

        grid = m_Page.GetComponent<UIGrid>();
        grid.Reposition();

        // Bg初期化
        m_center = m_BannerBase.GetComponent<UICenterOnChild>();
        m_center.onCenter = DragBanner;
        m_max = m_banner.Count;

        // The page is shown with the current index before m_Loaded is set, which ends the polling
        // in Update.
        SetPage( m_now );
        m_Loaded = true;
    }
}
