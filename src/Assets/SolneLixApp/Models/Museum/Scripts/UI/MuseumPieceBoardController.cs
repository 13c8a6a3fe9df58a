/*
 * Drives the piece board beside a museum picture: it shows the picture's name, how many pieces are
 * owned, an NPC message, the next reward equipment, and one board item per required piece. Preload
 * builds a reusable pool of board items under the grid, so it must run before SetPicture, which
 * indexes that pool per piece. OnFitPieceTap handles two cases. If the picture can take pieces, it
 * sends them through PaintModel, refreshes the picture from AvailablePaints and plays IFitPiece,
 * fetching the completion reward first when every piece is set. Otherwise it asks for
 * confirmation, resets the picture and plays ResetPicture. Picture-view scrolling is turned off
 * while these run and back on when they finish or a request fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix.Models;

public class MuseumPieceBoardController : MonoBehaviour
{
    /// <summary>
    /// Shown unformatted whenever the bound picture is completed, both from SetPicture and at the
    /// end of a completing IFitPiece.
    /// </summary>
    private const string COMPLETED_MESSAGE     = "[503627]ありがとうございました。\nいやあ、いつみても素晴らしい絵画\nですな。";
    /// <summary>
    /// Format string whose {0} receives RemainPieces of the bound picture.
    /// </summary>
    private const string INCOMPLETED_MESSAGE   = "[503627]様々な時代に散らばった絵画のピースを集めてくだされ！\nこの絵画はあと[-][ff0000]{0}ピース[-][503627]で完成ですぞ。";
    [SerializeField] private GameObject             m_BoardPiecePrefab;
    [SerializeField] private UIGrid                 m_Grid;
    [SerializeField] private MuseumPictureViewController
                                                    m_PictureView;
    [SerializeField] private UIButton               m_FitPieceBtn;
    [SerializeField] private UIButton               m_ReFitBtn;
    [SerializeField] private EquipmentIconController
                                                    m_EquipmentIconController;
    [SerializeField] private UILabel                m_RewardName;
    [SerializeField] private UILabel                m_PictureName;
    [SerializeField] private UILabel                m_PieceCountLabel;
    [SerializeField] private UILabel                m_NPCMessage;
    [SerializeField] private CatalogueComp          m_Complete;
    /// <summary>
    /// Activated only while the fit button is visible and interactable, as decided at the end of
    /// SetPicture.
    /// </summary>
    [SerializeField] private GameObject             m_Cursor;  //ぴたっとくんカーソル

    /// <summary>
    /// Pool created by Preload; entry i shows required piece i of the bound picture, and entries
    /// beyond its CountPieces are disabled.
    /// </summary>
    private List<MuseumPieceBoardItemController>    m_Pieces;
    /// <summary>
    /// Bound picture, read by every tap handler and coroutine; SetPicture skips the rebuild when
    /// the same instance is passed again.
    /// </summary>
    private MuseumPictureItemController             m_CurrentPicture;
    /// <summary>
    /// Set only in SetPicture: true if any required piece had a positive Amount; OnFitPieceTap
    /// sends nothing when it is false.
    /// </summary>
    private bool                                    m_IsAnyPiece;
    /// <summary>
    /// Reward currently displayed, opened by OnClickEquip.
    /// </summary>
    private EquipmentData                           m_Equipment;

    /// <summary>
    /// Both buttons stay non-interactable until SetPicture decides which applies.
    /// </summary>
    private void Start()
    {
        m_FitPieceBtn.isEnabled                     = false;
        m_ReFitBtn.isEnabled                        = false;
    }

    /// <summary>
    /// count must be at least the largest CountPieces of any picture later passed to SetPicture,
    /// because pieces are looked up as m_Pieces[i] without a bounds check.
    /// </summary>
    public void Preload( int count )
    {
        m_Pieces                                    = new List<MuseumPieceBoardItemController>();
        // Parks the grid off to the side until SetPicture moves it back to the origin.
        m_Grid.transform.localPosition              = new Vector3( 1000f, 0f, 0f );

        for( int i = 0 ; i < count ; i++ )
        {
            GameObject go                           = NGUITools.AddChild( m_Grid.gameObject, m_BoardPiecePrefab );
            MuseumPieceBoardItemController mpbic    = go.GetComponent<MuseumPieceBoardItemController>();

            m_Pieces.Add( mpbic );
        }
        m_Grid.Reposition();
    }

    /// <summary>
    /// Rebinds the board to a picture and refreshes its labels, reward, buttons and every pooled
    /// piece from picture.Data.
    /// </summary>
    public void SetPicture( MuseumPictureItemController picture, UIAtlas atlas )
    {
        // すでに設定されているピースボードなら実行しない
        if( picture == m_CurrentPicture )
            return;

        m_CurrentPicture                            = picture;
        m_Grid.transform.localPosition              = Vector3.zero;
        m_PictureName.text                          = picture.Data.Title;

        int pieceCount                              = picture.CountPieces;
        // GetHavePieceCount also counts set pieces, so 3 owned or placed out of 12 reads "3/12".
        m_PieceCountLabel.text                      = string.Format( "{0}/{1}", GetHavePieceCount(), picture.CountPieces );

        // はめるボタン
        if( picture.Data.CurrentProgress == null ||
            picture.Data.CurrentProgress.IsCompleted == false )
        {
            // enabled switches the component itself, while isEnabled sets whether the button can
            // be pressed; both are set so a button left disabled elsewhere works again.
            m_FitPieceBtn.enabled                   = true;
            m_FitPieceBtn.gameObject.SetActive( true );

            m_FitPieceBtn.isEnabled                 = IsEnablePiece( m_CurrentPicture );
            // リフィットボタン
            m_ReFitBtn.gameObject.SetActive( false );

            m_NPCMessage.text                       = string.Format( INCOMPLETED_MESSAGE, picture.RemainPieces );
        }
        else
        {
            m_ReFitBtn.enabled                      = true;
            m_ReFitBtn.gameObject.SetActive( true );
            m_ReFitBtn.isEnabled                    = true;
            // 嵌めるボタン
            m_FitPieceBtn.gameObject.SetActive( false );

            m_NPCMessage.text                       = COMPLETED_MESSAGE;
        }
        // 報酬
        EquipmentData data;
        // Reward choice: no progress gives InitialReward. With 3 rewards and 1 completion, an
        // incomplete picture shows Rewards[1] (next) and a completed one Rewards[0] (just earned).
        // With 3 or more completions, the last reward Rewards[2] is shown.
        if( picture.Data.CurrentProgress == null )
        {
            data                                    = picture.Data.InitialReward.GetItemData<Solnelix.Models.EquipmentData>();
        }
        else if( picture.Data.CurrentProgress.NumberOfCompletions < picture.Data.Rewards.Count )
        {
            if( picture.Data.CurrentProgress.IsCompleted )
            {
                data                                = picture.Data.Rewards[picture.Data.CurrentProgress.NumberOfCompletions - 1].GetItemData<Solnelix.Models.EquipmentData>();
            }
            else
            {
                data                                = picture.Data.Rewards[picture.Data.CurrentProgress.NumberOfCompletions].GetItemData<Solnelix.Models.EquipmentData>();
            }
        }
        else
        {
            data                                    = picture.Data.Rewards[picture.Data.Rewards.Count - 1].GetItemData<Solnelix.Models.EquipmentData>();
        }

        m_EquipmentIconController.Set( data );
        m_RewardName.text                           = data.Name;
        m_Equipment                                 = data;
        
        // 表示していないピースを非表示に
        if( m_Pieces.Count > pieceCount )
        {
            for( int i = pieceCount ; i < m_Pieces.Count ; i++ )
            {
                m_Pieces[i].Enable( false );
            }
        }
        
        bool isAnyPiece = false;
        for( int i = 0 ; i < pieceCount ; i++ )
        {
            // 未所持、または所持数0のピースは非表示
            PaintPieceCollectionInfo cpi       = picture.Data.RequiredPieces[i].CurrentProgress;
            // A piece with progress shows its amount and set state; a piece without progress is
            // shown as not owned with amount 0.
            if( cpi != null )
            {
                m_Pieces[i].Set( picture.PicId, picture.PicType, i + 1, cpi.Amount, true, cpi.IsSet, atlas );
                if( cpi.Amount > 0 )
                    isAnyPiece              = true;
            }
            else
            {
                m_Pieces[i].Set( picture.PicId, picture.PicType, i + 1, 0, false, false, atlas );
            }
        }

        m_IsAnyPiece                                = isAnyPiece;

        m_Grid.Reposition();

        // The cursor follows the fit button: shown only when that button is visible and
        // interactable.
        if( m_FitPieceBtn.gameObject.activeSelf == true )
        {
            if( m_Cursor != null )
                m_Cursor.SetActive( m_FitPieceBtn.isEnabled );
        }
        else
        {
            if( m_Cursor != null )
                m_Cursor.SetActive( false );
        }
    }

    /// <summary>
    /// One button handler for both states: CanFit selects fitting pieces, otherwise the refit
    /// (reset) confirmation.
    /// </summary>
    public void OnFitPieceTap()
    {
        // ポップアップが起動していたら実行しない
        if( PopUp.IsAnyPopup() == true )
        {
            UnityEngine.Debug.LogWarning( "Popup alive..." );
            return;
        }
        
        // はめるボタンがタップされた
        if( m_CurrentPicture.CanFit == true )
        {
            // 連続タップによる二重受け取りを防ぐ
            if( m_CurrentPicture.CanContinueFit == false ) return;
            
            if( m_IsAnyPiece == true )
            {
                m_PictureView.EnableScroll( false );

                // The tap sound plays when the fit button is active and interactable, otherwise
                // the cancel sound, but the request is sent either way.
                if( m_FitPieceBtn.gameObject.activeSelf == true && m_FitPieceBtn.isEnabled == true )
                    SoundManager.Instance.PlaySE( "Sound/SE/se_btn_tap" );
                else
                    SoundManager.Instance.PlaySE( "Sound/SE/se_btn_cancel" );

                // ピースを絵画にはめて、絵画の情報を更新する
                PaintModel.Instance.SetPiecesToPaintAsync( m_CurrentPicture.Data ).ContinueWith( ( _ ) =>
                {
                    // Server data is re-read from AvailablePaints by Id, since the update replaces
                    // the picture's PaintData rather than editing m_CurrentPicture.
                    IList<PaintData> list       = PaintModel.Instance.AvailablePaints;
                    for( int i = 0 ; i < list.Count ; i++ )
                    {
                        if( list[i].Id == m_CurrentPicture.Data.Id )
                        {
                            m_CurrentPicture.UpdateData( list[i] );
                            break;
                        }
                    }

                    // Owned counts are refreshed on the pooled items before the animation starts.
                    for( int i = 0 ; i < m_CurrentPicture.CountPieces ; i++ )
                    {
                        if( m_CurrentPicture.Data.RequiredPieces[i].CurrentProgress != null )
                            m_Pieces[i].UpdateCount( m_CurrentPicture.Data.RequiredPieces[i].CurrentProgress.Amount );
                    }

                    // 絵画の完成判定
                    int setCount   = 0;
                    // Pieces with no progress count as not set, so a picture is complete only when
                    // every one of CountPieces pieces has IsSet.
                    for( int i = 0 ; i < m_CurrentPicture.CountPieces ; i++ )
                    {
                        if( m_CurrentPicture.Data.RequiredPieces[i].CurrentProgress == null ) continue;
                        if( m_CurrentPicture.Data.RequiredPieces[i].CurrentProgress.IsSet )
                            setCount++;
                    }

                    if( setCount == m_CurrentPicture.CountPieces )
                    {
                        // 絵画の完成報酬をサーバから取得する
                        PaintModel.Instance.GetCompletionRewardAsync( m_CurrentPicture.Data )
                            .ContinueWith( getReward =>
                        {
                            // The completion reward is passed to IFitPiece, which plays the
                            // completion animation and swaps to the refit button.
                            Gift reward = getReward.Result;
                            m_PictureView.EnableScroll( false );
                            m_FitPieceBtn.enabled   = false;
                            IEnumerator cor = IFitPiece( reward.GetItemDataAs< EquipmentData >() );
                            StartCoroutine( cor );
                        } )
                            .OnCompleted( result =>
                        {
                            // Only failures re-enable scrolling here; on success it comes back
                            // through m_Complete.OnFinish at the end of IFitPiece.
                            if( result.Success == false )
                            {
                                m_PictureView.EnableScroll( true );
                            }
                        } );
                    }
                    else
                    {
                        // Without a reward, IFitPiece only animates the newly set pieces and
                        // refreshes the message and fit button.
                        IEnumerator cor = IFitPiece();
                        StartCoroutine( cor );
                    }
                } ).OnCompleted( result =>
                {
                    // If the fit request fails, scrolling is restored because no coroutine will
                    // re-enable it.
                    if( result.Success == false )
                    {
                        m_PictureView.EnableScroll( true );
                    }
                } );
            }
        }
        // リフィットボタンがタップされた
        else
        {
            m_PictureView.EnableScroll( false );
            SoundManager.Instance.PlaySE( "Sound/SE/se_btn_tap2" );

            // Confirmation before resetting a completed picture; scrolling stays off until a
            // callback or ResetPicture turns it back on.
            CommonPopupSetting setting  = new CommonPopupSetting
                (
                    false,
                    Solnelix.SR.Confirm,
                    Solnelix.SR.FitPieceMessage
                );

            setting.YesButtonTitle      = Solnelix.SR.CollectAgain;
            setting.YesButtonType       = CommonPopupButton.Attention;
            setting.ButtonWidth         = 280;
                
            setting.YesCallback         = () =>
            {
                // 絵画をリセットする
                PaintModel.Instance.ResetPaintAsync( m_CurrentPicture.Data ).ContinueWith( ( _ ) =>
                {
                    IList<PaintData> list       = PaintModel.Instance.AvailablePaints;
                    for( int i = 0 ; i < list.Count ; i++ )
                    {
                        if( list[i].Id == m_CurrentPicture.Data.Id )
                        {
                            m_CurrentPicture.UpdateData( list[i] );
                            break;
                        }
                    }

                    // Runs on the behaviour, so the removal animation belongs to this board
                    // object.
                    StartCoroutine( ResetPicture() );
                } ).OnCompleted( result =>
                {
                    if( result.Success == false )
                    {
                        // On a failed reset the refit button is turned back on, since it was
                        // switched off before the popup opened.
                        m_ReFitBtn.enabled      = true;
                        m_PictureView.EnableScroll( true );
                    }
                } );
            };
            
            setting.NoCallback          = () =>
            {
                m_ReFitBtn.enabled      = true;
                // Cancelling recomputes the fit button, which for a completed picture yields not
                // interactable.
                m_FitPieceBtn.isEnabled = IsEnablePiece( m_CurrentPicture );

                m_PictureView.EnableScroll( true );
            };

            // Disabled while the popup is open so repeated taps cannot queue more dialogs.
            m_ReFitBtn.enabled          = false;
            PopUp.CreateCommonPopup( setting );
        }
    }

    /// <summary>
    /// Opens the reward detail popup. Disabled scrolling acts as a busy flag, so taps during
    /// animations or popups are ignored.
    /// </summary>
    public void OnClickEquip()
    {
        if( m_PictureView.IsEnableScroll() == false )
            return;

        m_PictureView.EnableScroll( false );
        PopUp.CreateEquipmentDetailPopup( m_Equipment, () => 
        {
            m_PictureView.EnableScroll( true );
        } );
    }

    /// <summary>
    /// Removes every piece in random order, then shows the next reward and the fit button again.
    /// </summary>
    private IEnumerator ResetPicture()
    {
        m_PictureView.EnableScroll( false );

        // Fisher–Yates: each slot i swaps with a random slot in [i, CountPieces), since
        // Random.Range with int bounds excludes the maximum. Four pieces could end up as 2,0,3,1.
        int[] order     = Enumerable.Range( 0, m_CurrentPicture.CountPieces ).ToArray();
        
        // フィッシャー・イェーツ法
        for( int i = 0 ; i < m_CurrentPicture.CountPieces ; i++ )
        {
            int rand    = UnityEngine.Random.Range( i, m_CurrentPicture.CountPieces );
            int temp    = order[i];
            order[i]    = order[rand];
            order[rand] = temp;
        }
        
        for( int i = 0 ; i < m_CurrentPicture.CountPieces ; i++ )
        {
            int index   = order[i];

            m_Pieces[index].UseForRemove( m_CurrentPicture, index, m_CurrentPicture.PiecesPosition[index] );

            // Removals are 0.1 s apart, so 12 pieces take about 1.2 s.
            yield return new WaitForSeconds( 0.1f );
        }

        PaintData data      = m_CurrentPicture.Data;
        EquipmentData reward;
        // Here CurrentProgress is read without a null check. With 2 completions and 3 rewards,
        // Rewards[2] is the next reward; at 3 or more, the last is reused.
        if( data.CurrentProgress.NumberOfCompletions < data.Rewards.Count )
        {
            reward  = data.Rewards[data.CurrentProgress.NumberOfCompletions].GetItemData< EquipmentData >();
        }
        else
        {
            reward  = data.Rewards[data.Rewards.Count - 1].GetItemData<EquipmentData>();
        }

        m_EquipmentIconController.Set( reward );
        m_RewardName.text                       = reward.Name;
        m_Equipment                             = reward;
        
        m_PieceCountLabel.text                  = string.Format( "{0}/{1}", GetHavePieceCount(), m_CurrentPicture.CountPieces );
        m_NPCMessage.text                       = string.Format( INCOMPLETED_MESSAGE, m_CurrentPicture.RemainPieces );

        // ボタンの切り替え演出
        m_ReFitBtn.gameObject.SetActive( false );
        // The fit button appears again but stays non-interactable if nothing is owned after the
        // reset.
        m_FitPieceBtn.enabled                   = true;
        m_FitPieceBtn.gameObject.SetActive( true );
        m_FitPieceBtn.isEnabled                 = IsEnablePiece( m_CurrentPicture );
        
        m_PictureView.EnableScroll( true );
    }
    
    /// <summary>
    /// Animates newly set pieces into the picture. A non-null reward also plays the completion
    /// animation and switches to the refit button.
    /// </summary>
    private IEnumerator IFitPiece( EquipmentData rewardItem = null )
    {
        // ピースを嵌め込む
        for( int i = 0 ; i < m_CurrentPicture.CountPieces ; i++ )
        {
            // Only pieces not yet open in the picture and now set are animated, 0.3 s apart, so
            // earlier pieces are not replayed.
            if( m_CurrentPicture.PieceIsOpen( i ) == false && m_CurrentPicture.Data.RequiredPieces[i].CurrentProgress != null && m_CurrentPicture.Data.RequiredPieces[i].CurrentProgress.IsSet )
            {
                m_Pieces[i].UseForFit( m_CurrentPicture, i, m_CurrentPicture.PiecesPosition[i] );

                yield return new WaitForSeconds( 0.3f );
            }
        }

        yield return new WaitForSeconds( 0.5f );
        
        // 絵画完成演出
        if( rewardItem != null )
        {
            m_CurrentPicture.ShowCollectCompletedAnim( rewardItem );

            // Waits for the completion animation before swapping buttons.
            yield return new WaitForSeconds( 1.3f );
            
            // ボタンの切り替え演出
            m_FitPieceBtn.gameObject.SetActive( false );

            m_ReFitBtn.enabled                      = true;
            m_ReFitBtn.gameObject.SetActive( true );
            m_ReFitBtn.isEnabled                    = true;

            m_NPCMessage.text                       = COMPLETED_MESSAGE;
        }
        else
        {
            m_NPCMessage.text                       = string.Format( INCOMPLETED_MESSAGE, m_CurrentPicture.RemainPieces );
            
            m_FitPieceBtn.isEnabled                 = IsEnablePiece( m_CurrentPicture );
        }

        m_PieceCountLabel.text                      = string.Format( "{0}/{1}", GetHavePieceCount(), m_CurrentPicture.CountPieces );
        
        // Scrolling is restored only when the CatalogueComp finish callback fires.
        m_Complete.Begin( false );
        m_Complete.OnFinish                         = () =>
        {
            m_PictureView.EnableScroll( true );
        };
    }

    /// <summary>
    /// True only when the picture has no progress or is incomplete and at least one required piece
    /// has a non-zero Amount; a completed picture always returns false.
    /// </summary>
    private bool IsEnablePiece( MuseumPictureItemController picture )
    {
        int haveCount       = 0;
        for( int i = 0 ; i < picture.CountPieces ; i++ )
        {
            if( picture.Data.RequiredPieces[i].CurrentProgress != null &&
                picture.Data.RequiredPieces[i].CurrentProgress.Amount != 0 )
            {
                haveCount++;
            }
        }

        // 未完成で所持数が0の場合ははめるボタンを有効にしない
        if( picture.Data.CurrentProgress    == null        ||
            picture.Data.CurrentProgress.IsCompleted == false )
        {
            if( haveCount == 0 )
            {
                return false;
            }
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Counts pieces with progress that are either owned (Amount &gt; 0) or already set, so placed
    /// pieces still count after their amount drops to zero.
    /// </summary>
    private int GetHavePieceCount()
    {
        return m_CurrentPicture
                    .Data
                    .RequiredPieces
                    .Where( x => x.CurrentProgress != null )
                    .Select( x => x.CurrentProgress )
                    .Where( x => x.Amount > 0 || x.IsSet )
                    .Count();
    }
}
