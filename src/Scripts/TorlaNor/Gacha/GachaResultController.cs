/*
 * Coordinates the gacha result screen. SetResult stores the machine, its options and the discount
 * flag, fills the description group and spawns one extra capsule for each reward after the first.
 * The drop, shine and hide methods then drive those extra capsules. Finish starts the completion
 * display, and after the discount state is refreshed, ShowUI slides in the buttons. A re-pull tap
 * checks storage limits before it offers a confirm popup. Init must run before SetResult because
 * it creates the capsule list, and the back and confirm handlers read the item that SetResult or
 * OnRegachaBtnTap stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Solnelix;
using Solnelix.Models;

public class GachaResultController : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it. SetResult sets it to the capsule type of the first
    /// reward.
    /// </summary>
    public static CapsuleType MainCapsule = CapsuleType.UltraRare;

    [SerializeField]
    private CatalogueComp m_Complete;

    [SerializeField]
    private GachaResultDescriptionMastar m_DescriptionGrp;

    [SerializeField]
    private GameObject m_Capsule;
    public List<GachaCapsuleLiteController> m_SubCapsule;

    [SerializeField]
    private GachaResultDishController m_ResultDish;

    [SerializeField]
    private GachaSpaceBackgroundController m_EffectBGCtrl;


    [SerializeField]
    private GachaConfirmPopupController m_ConfirmPopupCtrl;
    [SerializeField]
    private GachaMaxPopupController m_MaxPopupCtrl;

    [SerializeField]
    private GachaButtonSet m_ButtonSet;
    [SerializeField]
    private GameObject m_UIGroup;

    private GachaTypeItemController m_Item;
    private Solnelix.Models.GachaOptionData m_GachaOptionData;
    private int m_IsDiscount;

    public float DropTime
    {
        get
        {
            // With n extra capsules this gives n*0.3 - (n-1)*0.25 + 0.5; for example, n = 3 gives
            // 0.9 - 0.5 + 0.5 = 0.9 s.
            return m_SubCapsule.Count * 0.3f - ( m_SubCapsule.Count - 1 ) * 0.25f + 0.5f;
        }
    }

    /// <summary>
    /// Offsets from the main capsule's local position, one per extra capsule, indexed in the order
    /// the capsules were created.
    /// </summary>
    private readonly Vector3[] m_SubCapsulePosDelta = new Vector3[]{
        new Vector3( -110.0f, 0.0f, 13.0f ),
        new Vector3( 100.0f, 0.0f, 13.0f ),
        new Vector3( -53.0f, 50.0f, 10.0f ),
        new Vector3( 60.0f, 53.0f, 10.0f ),
        new Vector3( -160.0f, 34.0f, 12.0f ),
        new Vector3( 140.0f, 30.0f, 12.0f ),
        new Vector3( 50.0f, 62.0f, 11.0f ),
        new Vector3( -58.0f, 100.0f, 11.0f ),
        new Vector3( 24.0f, 120.0f, 12.0f ),
	};


    public void Init()
    {
        m_DescriptionGrp.Init( this );
        m_UIGroup.SetActive( false );

        // The list is replaced, so any capsules listed before this call are no longer driven by
        // this controller.
        m_SubCapsule = new List<GachaCapsuleLiteController>();
    }


    public void OnBackTap()
    {
        SoundManager.Instance.PlaySE( "Sound/SE/se_btn_cancel" );
        // Going back passes null options and a discount of 0, whereas OnPopupConfirm passes the
        // stored options and discount.
        NavigationHelper.Instance.Refresh( new ZendeTra.GachaReChassisOptionData( m_Item.m_ChassisData.Chassis_Id, null, 0 ), 0.5f );
    }

    public void OnRegachaBtnTap( GachaTypeItemController a_Item, Solnelix.Models.GachaOptionData a_GachaOptionData, int a_IsDiscount )
    {
        m_Item = a_Item;
        m_GachaOptionData = a_GachaOptionData;
        m_IsDiscount = a_IsDiscount;

        PlayerProfile profile = SystemManager.Instance.CurrentProfile;

        var myItem = new int[ 2 ];
        myItem = GachaTypeController.Get_NumAndMax( GameItemType.Equipment );
        var myRoomItem = new int[ 2 ];
        myRoomItem = GachaTypeController.Get_NumAndMax( GameItemType.RoomItem );

        // This result's furniture is counted toward the room-item total before the limit check.
        // For example, 48 owned plus 3 new against a limit of 50 gives 51 >= 50, which shows the
        // full popup.
        myRoomItem[ 0 ] += m_DescriptionGrp.m_FurnitureCount;

        Debug.Log( "ルームアイテム個数" + myRoomItem[ 0 ] + "/" + myRoomItem[ 1 ] );
        // クローゼットチェック
        if ( myItem[ 0 ] >= myItem[ 1 ] && m_Item.m_ChassisData.GetItemType == (int)GameItemType.Equipment )
        {
            // The equipment limit is checked first. Each limit applies only when the machine's
            // item type matches it.
            m_MaxPopupCtrl.CreateClosetFullPopup( m_Item, GameItemType.Equipment, myItem[ 0 ], myItem[ 1 ], null );
        }
        else if ( myRoomItem[ 0 ] >= myRoomItem[ 1 ] && m_Item.m_ChassisData.GetItemType == (int)GameItemType.RoomItem )
        {
            m_MaxPopupCtrl.CreateClosetFullPopup( m_Item, GameItemType.RoomItem, myRoomItem[ 0 ], myRoomItem[ 1 ], null );
        }
        else
        {
            // The confirm popup appears only when no limit blocks the pull. Confirming calls
            // OnPopupConfirm; closing does nothing.
            m_ConfirmPopupCtrl.CreatePopup( m_Item, m_GachaOptionData, m_IsDiscount, OnPopupConfirm, OnPopupClose );
        }
    }

    private void OnPopupClose()
    {
    }

    private void OnPopupConfirm()
    {
        NavigationHelper.Instance.Refresh( new ZendeTra.GachaReChassisOptionData( m_Item.m_ChassisData.Chassis_Id, m_GachaOptionData, m_IsDiscount ), 0.5f );
    }


    public void SetResult( GachaTypeItemController a_Chassis, Solnelix.Models.GachaOptionData a_GachaOptionData, int a_IsDiscount, List<Reward> result )
    {
        // An empty result returns before anything is stored, which leaves the previous item,
        // options and capsules in place.
        if ( result.Count == 0 ) { return; }

        m_Item = a_Chassis;
        m_GachaOptionData = a_GachaOptionData;
        m_IsDiscount = a_IsDiscount;

        m_EffectBGCtrl.SetTextreus( m_Item );
        m_DescriptionGrp.SetList( result );

        MainCapsule = m_DescriptionGrp.Get_CapsuleType( 0 );

        if ( result.Count > 1 )
        {
            // Reward 0 is the main capsule, so only rewards from index 1 onward get an extra
            // capsule, each parented under the dish's capsule group.
            for ( var i = 1; i < result.Count; ++i )
            {
                GameObject newObject = NGUITools.AddChild( m_ResultDish.GetCapsuleGrp().gameObject, m_Capsule );
                var newCapsule = newObject.GetComponent<GachaCapsuleLiteController>();
                newCapsule.SubMode( m_DescriptionGrp.Get_CapsuleType( i ) );
                m_SubCapsule.Add( newCapsule );
            }
        }
    }

    public bool ShowSubCapsule( Transform mainCapsule )
    {
        if ( m_SubCapsule.Count > 0 )
        {
            gameObject.SetActive( true );

            // Returns true as soon as the coroutine starts; the drops then continue over the
            // following frames.
            StartCoroutine( IShowSubCapsule( mainCapsule ) );
            return true;
        }
        return false;
    }

    IEnumerator IShowSubCapsule( Transform mainCapsule )
    {
        List<Vector3> subPosition = new List<Vector3>();

        for ( var i = 0; i < m_SubCapsule.Count; ++i )
        {
            m_SubCapsule[ i ].Drop( mainCapsule.localPosition + m_SubCapsulePosDelta[ i ] );
            // Each capsule drops 0.02 s after the one before it, so the drops are staggered.
            yield return new WaitForSeconds( 0.02f );
        }
    }

    public void StartSubCapsuleShine()
    {
        if ( m_SubCapsule.Count > 0 )
        {
            for ( var i = 0; i < m_SubCapsule.Count; ++i )
            {
                m_SubCapsule[ i ].StartShineAnim();
            }
        }
    }

    public void HideSubCapsule()
    {
        for ( var i = 0; i < m_SubCapsule.Count; ++i )
        {
            m_SubCapsule[ i ].Show( false );
        }
    }

    public void ShowAnim()
    {
        //カタログ風の演出
        gameObject.SetActive( true );
        StartCoroutine( m_DescriptionGrp.IShowAnim() );
    }

    public void HideUI()
    {
        m_UIGroup.SetActive( false );
    }

    public void Finish()
    {
        // The callback is assigned before Begin so that it is in place when the completion display
        // ends. It re-enables and clears the buttons, then shows the UI only after the discount
        // state has been refreshed.
        m_Complete.OnFinish = () =>
        {
            m_ButtonSet.Set_ButtonEnabled( true );
            m_ButtonSet.Clear();
            m_Item.Recv_IsDiscount( () =>
            {
                ShowUI();
            } );
        };
        m_Complete.Begin( false );
    }

    private void ShowUI()
    {
        // In rookie mode the result UI and buttons are never shown.
        if ( ZendeTra.GachaSceneController.Instance.m_IsRookie )
        {
            return;
        }

        Transform trans = m_UIGroup.transform;
        // The group starts 300 units above its resting point and tweens down to the origin over
        // 0.3 s.
        trans.localPosition = new Vector3( 0, 300, 0 );
        m_UIGroup.SetActive( true );

        m_ButtonSet.Set_Chassis( m_Item, OnRegachaBtnTap );

        if ( GlobalUIController.Instance != null )
        {
            ZendeTra.GachaSceneController.Instance.SetBackFlg( true );
            // The global UI is hidden, its bottom group and marquee are turned off, and then the
            // global UI is shown again with those parts still off.
            GlobalUIController.Instance.Show( false );
            GlobalUIController.Instance.ShowBottomGroup( false );
            GlobalUIController.Instance.HideMarquee();
            GlobalUIController.Instance.Show( true );
        }

        Holoville.HOTween.HOTween.To( trans, 0.3f,
            new Holoville.HOTween.TweenParms().Prop( "localPosition", Vector3.zero )
        );
    }
}
