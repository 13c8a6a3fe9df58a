using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// ピースボードの1ピース：所持数とはめたかどうかを表示し、絵画へはめる・外す演出をする
/// </summary>
public class MuseumPieceBoardItemController : MonoBehaviour
{
    private const float FLY_TIME = 0.3f;

    [SerializeField] private UISprite   m_Piece;
    [SerializeField] private UILabel    m_Count;
    [SerializeField] private GameObject m_SetMark;      //はめ済み

    private int     m_Amount;
    private bool    m_IsHave;
    private bool    m_IsSet;

    public void Enable( bool enable )
    {
        gameObject.SetActive( enable );
    }

    public void Set( int picId, string picType, int number, int amount, bool isHave, bool isSet, UIAtlas atlas )
    {
        Enable( true );
        if( atlas != null )
            m_Piece.atlas           = atlas;
        m_Piece.spriteName          = string.Format( "piece_{0}{1:D2}", picType, number );
        m_IsHave                    = isHave;
        m_IsSet                     = isSet;
        UpdateCount( amount );
    }

    public void UpdateCount( int amount )
    {
        m_Amount                    = amount;
        m_Count.text                = string.Format( "×{0}", amount );
        m_Count.gameObject.SetActive( m_IsHave && !m_IsSet );
        m_SetMark.SetActive( m_IsSet );
        m_Piece.color               = ( m_IsHave && ( m_Amount > 0 || m_IsSet ) ) ? Color.white : Color.gray;
    }

    /// <summary>
    /// ピースが絵画の位置まで飛んでいってはまる
    /// </summary>
    public void UseForFit( MuseumPictureItemController picture, int index, Vector3 position )
    {
        m_IsSet                     = true;
        m_IsHave                    = true;
        SoundManager.Instance.PlaySE( "Sound/SE/se_select" );
        Fly( m_Piece.transform.position, position, () => picture.OpenPiece( index ) );
        UpdateCount( m_Amount );
    }

    /// <summary>
    /// 絵画から外れたピースがボードに戻る
    /// </summary>
    public void UseForRemove( MuseumPictureItemController picture, int index, Vector3 position )
    {
        picture.ClosePiece( index );
        m_IsSet                     = false;
        Fly( position, m_Piece.transform.position, () => UpdateCount( m_Amount ) );
    }

    private void Fly( Vector3 from, Vector3 to, System.Action onArrive )
    {
        GameObject fly              = NGUITools.AddChild( transform.parent != null ? transform.parent.gameObject : gameObject, m_Piece.gameObject );
        fly.transform.position      = from;
        HOTween.To( fly.transform, FLY_TIME, new TweenParms()
            .Prop( "position", to )
            .Ease( EaseType.EaseInQuad )
            .OnComplete( () =>
            {
                NGUITools.Destroy( fly );
                onArrive();
            } ) );
    }
}
