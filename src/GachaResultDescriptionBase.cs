/*
 * Plays the HOTween open and close animations of a result description panel. Show pops the base in
 * from half size, and Set fades the item icon in while shrinking it from triple size, then
 * activates the icon parent. Hide deactivates the icon parent and the base.
 */
using UnityEngine;

public class GachaResultDescriptionBase : MonoBehaviour 
{
    [SerializeField]
    public GameObject m_GridItemPrefab;
    [SerializeField]
    private GameObject m_Base;

    [SerializeField]
    private GameObject m_IconParent;

    [SerializeField]
    protected GameObject m_ItemIcon;

    public void Set()
    {
        //フェードイン
        Holoville.HOTween.HOTween.To( m_ItemIcon, 0,
            new Holoville.HOTween.TweenParms().Prop( "alpha", 0 ).Ease( Holoville.HOTween.EaseType.EaseOutBack )
        );
        // The zero-length tween just before this one forces alpha to 0, so this fade always runs
        // from fully transparent to opaque over 0.3 s.
        Holoville.HOTween.HOTween.To( m_ItemIcon, 0.3f,
            new Holoville.HOTween.TweenParms().Prop( "alpha", 1 ).Ease( Holoville.HOTween.EaseType.EaseOutBack )
        );
        //拡大縮小
        Transform trans = m_ItemIcon.transform;
        // The icon starts at three times its size and settles to 1 over 0.3 s; EaseOutBack
        // overshoots slightly before settling.
        trans.localScale = Vector3.one * 3.0f;
        Holoville.HOTween.HOTween.To( trans, 0.3f,
            new Holoville.HOTween.TweenParms().Prop( "localScale", Vector3.one ).Ease( Holoville.HOTween.EaseType.EaseOutBack )
        );
        m_IconParent.SetActive( true );
    }

    public void Hide()
    {
        m_IconParent.SetActive( false );
        m_Base.SetActive( false );
    }

    public void Show()
    {
        Transform trans = m_Base.transform;
        // Only x and y start at half size; z stays 1, so the pop-in is flat.
        trans.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
        m_Base.SetActive( true );

        Holoville.HOTween.HOTween.To( trans, 0.3f,
            new Holoville.HOTween.TweenParms().Prop( "localScale", Vector3.one ).Ease( Holoville.HOTween.EaseType.EaseOutBack )
        );
    }
}
