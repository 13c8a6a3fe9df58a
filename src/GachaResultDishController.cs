/*
 * Animates the result dish and its effects with HOTween. Show slides the dish sprite up into place
 * over a caller-given time, while ShowImmediate places it at once. ShowLightEffect plays a flash
 * that widens and fades. Zoom enlarges this whole object and lifts it. GetCapsuleGrp exposes the
 * transform that capsule objects are parented under.
 */
using UnityEngine;

public class GachaResultDishController : MonoBehaviour
{
    [SerializeField]
    private UISprite m_Sprite;

    [SerializeField]
    private UISprite m_Effect;

    [SerializeField]
    private Transform m_CapsuleGrp;

    public void Hide()
    {
        m_Sprite.gameObject.SetActive( false );
        m_Effect.gameObject.SetActive( false );
    }

    public Transform GetCapsuleGrp()
    {
        return m_CapsuleGrp;
    }

    public void Show( float time )
    {
        Transform trans = m_Sprite.transform;
        // The sprite starts 400 units below its resting point; EaseInQuad makes it speed up as it
        // reaches the origin.
        trans.localPosition = new Vector3( 0, -400, 0 );
        m_Sprite.gameObject.SetActive( true );

        Holoville.HOTween.HOTween.To( trans, time,
            new Holoville.HOTween.TweenParms().Prop( "localPosition", Vector3.zero ).Ease( Holoville.HOTween.EaseType.EaseInQuad )
        );
    }

    public void ShowImmediate()
    {
        m_Sprite.transform.localPosition = Vector3.zero;
        m_Sprite.gameObject.SetActive( true );
    }

    public void ShowLightEffect()
    {
        // Width and alpha are reset on every call, so each flash restarts at 100 wide and opaque.
        // Both 0.3 s tweens then run together, so the width reaches 500 just as the alpha reaches
        // 0.
        m_Effect.width = 100;
        m_Effect.alpha = 1.0f;
        m_Effect.gameObject.SetActive( true );
        Holoville.HOTween.HOTween.To( m_Effect, 0.3f,
            new Holoville.HOTween.TweenParms().Prop( "width", 500 ).Ease( Holoville.HOTween.EaseType.EaseInSine )
        );
        Holoville.HOTween.HOTween.To( m_Effect, 0.3f,
            new Holoville.HOTween.TweenParms().Prop( "alpha", 0 ).Ease( Holoville.HOTween.EaseType.EaseInSine )
        );
    }

    public void Zoom( float delta, float time )
    {
        Transform trans = base.transform;

        //拡大
        Vector3 zoomValue = trans.localScale;
        // The delta is added to the current scale rather than replacing it. For example, a scale
        // of 1 with a delta of 0.5 tweens to 1.5. Z is left unchanged.
        zoomValue.x += delta;
        zoomValue.y += delta;
        Holoville.HOTween.HOTween.To( trans, time, 
            new Holoville.HOTween.TweenParms().Prop( "localScale", zoomValue ).Ease( Holoville.HOTween.EaseType.Linear )
        );

        //Y軸に少し上昇
        Vector3 yValue = trans.localPosition;
        // This is also relative: the object rises 100 units above its current local position over
        // the same time as the zoom.
        yValue.y += 100;
        Holoville.HOTween.HOTween.To( trans, time,
            new Holoville.HOTween.TweenParms().Prop( "localPosition", yValue ).Ease( Holoville.HOTween.EaseType.Linear )
        );
    }
}
