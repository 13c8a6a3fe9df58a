/*
 * Slides a panel in from 500 units to the left of its resting spot and back out again, using
 * HOTween. Init must run first. It records the panel's resting localPosition as the shown
 * position, derives the hidden position from it, and deactivates the object. Show and Hide then
 * tween between the two positions over 0.3 seconds.
 */
using UnityEngine;
using Holoville.HOTween;

public class BaseAutoCorrectSkill : MonoBehaviour
{
	protected Vector3 SHOW_POSITION;
	protected Vector3 HIDE_POSITION;
	
	protected Transform m_Trans;

	private UITexture m_Teacher;

	public virtual void Init() {
		m_Trans = transform;
		SHOW_POSITION = m_Trans.localPosition;
		HIDE_POSITION = m_Trans.localPosition;
		HIDE_POSITION.x -= 500;
		gameObject.SetActive( false );
	}

	public virtual void Show( float delay = 0, Holoville.HOTween.Core.TweenDelegate.TweenCallback calback = null ) {
		m_Trans.localPosition = HIDE_POSITION;
		gameObject.SetActive( true );

		HOTween.To( m_Trans, 0.3f, new TweenParms().Prop( "localPosition" , SHOW_POSITION ).Ease( EaseType.EaseOutQuart ).Delay( delay ).OnComplete( calback ) );
	}

	public virtual void Hide( float delay = 0 ) {
		HOTween.To( m_Trans, 0.3f, new TweenParms().Prop( "localPosition"
		                                                 , HIDE_POSITION ).Ease( EaseType.EaseInQuart ).Delay( delay ).OnComplete( 
			() => {
				// The panel is deactivated only when the slide-out finishes, so it stays visible
				// for the whole tween.
				gameObject.SetActive( false );
			} ) );
	}

}
