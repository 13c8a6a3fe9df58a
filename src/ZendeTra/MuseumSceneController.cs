/*
 * Runs a museum scene page. Initialize hides the focus panel and synchronously loads one pieces
 * atlas per available paint. The Start coroutine then loads two more atlases asynchronously,
 * showing a loading indicator and disabling scrolling until both arrive. After that it restores
 * scrolling, plays music, hides chat, updates the header and hands the atlas list to the picture
 * view. FocusPicture and UnFocusPicture move a picture between the focus panel and the view. Start
 * relies on Initialize having created m_Atlas.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZendeTra
{
    public class MuseumSceneController : TorlaNorPage
    {
        [SerializeField]
        private MuseumPictureViewController 
                                                m_PictureView;
        [SerializeField]
        private UIPanel                         m_FocusView;

        private List<UIAtlas>                   m_Atlas;
        /// <summary>
        /// Starts true, so OnDestroy hides the indicator only if the object is destroyed after
        /// Start has shown it and before loading finished.
        /// </summary>
        private bool                            m_IsLoaded          = true;

        public static MuseumSceneController     Instance
        {
            get
            {
                // The cast throws if the base's current instance is a different page type.
                return (MuseumSceneController)TorlaNorPage.Instance;
            }
        }

        public Dictionary< int, UIAtlas >       PiecesAtlases
        {
            get;
            private set;
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The focus panel stays invisible until a picture is focused.
            m_FocusView.alpha   = 0f;

            //
            // ロードリソースを解放しない方針のため、予めアトラスを全て読み込んでおく

            m_Atlas             = new List<UIAtlas>();

            // This must exist before LoadResources adds to it.
            PiecesAtlases       = new Dictionary< int, UIAtlas >();

            LoadResources();
        }

        private System.Collections.IEnumerator Start()
        {
            m_IsLoaded          = false;
            Solnelix.LoadingLite.Show();

            m_PictureView.EnableScroll( false );

            string path         = "MuseumPieceIcons/WallPaintPieceIcon";
            string name         = Utilities.GetAtlasName( path );
            var loader          = ResourceManager.Instance.LoadRequestStr( path, name, EResDataType.UIATLAS );
            // Polls once per frame until the request completes.
            while( loader.isLoaded == false )
            {
                yield return null;
            }
            UIAtlas atlas       = loader.getUIAtlas();
            m_Atlas.Add( atlas );
            // The atlas reference is taken before the request is released, and the list keeps it.
            ResourceManager.Instance.Release( loader.resourceId );
            loader              = null;

            path                = "MuseumPictures/PictureAtlas";
            name                = Utilities.GetAtlasName( path );
            loader              = ResourceManager.Instance.LoadRequestStr( path, name, EResDataType.UIATLAS );
            while( loader.isLoaded == false )
            {
                yield return null;
            }
            atlas               = loader.getUIAtlas();
            // The list order is icon atlas first, then picture atlas, which is the order
            // CreateView receives.
            m_Atlas.Add( atlas );
            ResourceManager.Instance.Release( loader.resourceId );
            loader              = null;

            m_PictureView.EnableScroll( true );
            Solnelix.LoadingLite.Hide();

            m_IsLoaded          = true;

            // BGM再生
            SoundManager.Instance.PlayBGM( "Sound/BGM/bgm_mypage", 0.5f );
            
            if( ChatController.Instance != null )
            {
                ChatController.Instance.Show( false );
            }
            
            // ヘッダー更新
            if( GlobalUIController.Instance != null )
            {
                GlobalUIController.Instance.SetTitle( this );
                GlobalUIController.Instance.HideMarquee();
                GlobalUIController.Instance.HideRightGroupButBackBtn();
                GlobalUIController.Instance.Show( true );
            }

            // Runs only after both atlases are in the list.
            m_PictureView.CreateView( m_Atlas );
            
            // Backボタン有効
            IsBackEnable        = true;
        }

        public void FocusPicture( Transform picture )
        {
            // Reparenting moves the picture under the focus panel, which is then made visible.
            picture.parent      = m_FocusView.transform;
            m_FocusView.alpha   = 1f;
        }

        public void UnFocusPicture( Transform picture )
        {
            picture.parent      = m_PictureView.View;
            m_FocusView.alpha   = 0f;

            // Scrolling is turned back on when the picture returns to the view.
            m_PictureView.EnableScroll( true );
        }

        private void LoadResources()
        {
            string atlasFormat  = "Pic{0}Atlas";
            for( int i = 0 ; i < Solnelix.Models.PaintModel.Instance.AvailablePaints.Count ; i++ )
            {
                int paintId     = Solnelix.Models.PaintModel.Instance.AvailablePaints[i].Id; 
                // For example, paint id 7 loads "Pic7Atlas". A duplicate id makes Add throw. A
                // missing asset stores null.
                PiecesAtlases.Add( paintId, Resources.Load< UIAtlas >( string.Format( atlasFormat, paintId ) ) );
            }
        }

        // ロードが完了する前に破棄された時はインジケータを非表示に
        void OnDestroy()
        {
            if( m_IsLoaded == false )
            {
                Solnelix.LoadingLite.Hide();
            }

            if( m_Atlas != null )
            {
                for( int i = 0 ; i < m_Atlas.Count ; i++ )
                {
                    // This only drops the list's references and does not unload the atlases.
                    m_Atlas[i]  = null;
                }
            }

            // Base cleanup runs after the local cleanup.
            OnDestroyImple();
        }
    }
}
