/*
 * Runs the intro screen as a timed HOTween sequence: the logo shows for 2 seconds, then the notice
 * replaces it for 2.5 seconds, and after that the code navigates to the title scene with no
 * parameter, about 4.5 seconds after Initialize.
 */
using UnityEngine;
using Holoville.HOTween;
using Beltelio;

namespace ZendeTra
{
    public class IntroSceneController : TorlaNorPage
    {
        [SerializeField]
        private GameObject m_BeltelioLogo;

        [SerializeField]
        private GameObject m_Notice;

        protected override void Initialize()
        {
            m_BeltelioLogo.SetActive(true);
            m_Notice.SetActive(false);

            var seq = new Sequence();
            seq.AppendInterval( 2.0f );

            seq.AppendCallback( () =>
                {
                    m_BeltelioLogo.SetActive( false );
                    m_Notice.SetActive(true);
                } );
            seq.AppendInterval( 2.5f );
            seq.AppendCallback( () =>
                {
                    NavigationHelper.Instance.Navigate( typeof(TitleSceneController), null );
                } );

            seq.Play();
        }
    }
}
