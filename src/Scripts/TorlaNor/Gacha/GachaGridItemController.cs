/*
 * One cell of the result grid. SetData hides the cell and sets whether its new marker shows; Show
 * then pops it in by scaling it from zero to full size over 0.3 s.
 */
using UnityEngine;


public class GachaGridItemController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_New;

    public GameObject m_IconController;

    public void SetData( bool isNew )
    {
        // The cell stays hidden after this call until Show activates it.
        gameObject.SetActive( false );
        m_New.SetActive( isNew );
    }

    public void Show()
    {
        Transform trans = transform;
        trans.localScale = Vector3.zero;
        gameObject.SetActive( true );
        Holoville.HOTween.HOTween.To( trans, 0.3f, new Holoville.HOTween.TweenParms().Prop( "localScale", Vector3.one ).Ease( Holoville.HOTween.EaseType.EaseOutBack ) );
    }


}
