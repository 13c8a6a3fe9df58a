/*
 * Runs the room page through its modes. Initialize shows the loading screen and sets LOADING, and
 * OnNavigatedTo decides whose room is shown and starts the data controller. Once m_Mode is
 * ITEMLOADING, Update polls until data, character and caretaker have loaded; Load then switches to
 * BROWSE and initializes the room, item box and sold box. Button handlers move between BROWSE,
 * MAKEOVERUI, OPTION, SOLD and POPUP, showing or hiding the matching UI, and the room NPCs read
 * m_Mode and act only in BROWSE. m_BottonFlg is an input lock: handlers clear it on entry and set
 * it again when their work, often an asynchronous save or coroutine, finishes.
 */
using UnityEngine;
using Fw.Systems.Util;
using System.Collections.Generic;
using System;
using Beltelio.UI;
using Solnelix.Models;

public class MyRoomSceneController : ZendeTra.TorlaNorPage
{
    /// <summary>
    /// Room geometry in local units; the NPC base clamps targets to ±ROOM_HALF_SIZE_X in x and uses
    /// -WALL_SIZE_Y and -ROOM_BOTTOM_Y as its y limits.
    /// </summary>
    public const int SCREEN_HALF_SIZE_Y = 568;
    public const int ROOM_HALF_SIZE_X = 750;

    public const int WALL_SIZE_Y = 400;
    public const int FLOOR_SIZE_Y = 700;

    public const int ROOM_CEILING_Y = 0;
    public const int ROOM_BOUNDARY_Y = 400;
    public const int ROOM_BOTTOM_Y = 1100;
    public const int WINDOW_NUM = 2;
    /// <summary>
    /// Denominator shown by Set_Residue.
    /// </summary>
    public const int MAX_ON_FURNITURE = 100;

    public MyRoomCharaController m_Chara;        //キャラクター
    public MyRoomNpcCaretaker m_Caretaker;       //係り
    public MyRoomRoomController m_Room;          //部屋セット
    public MyRoomBrowseModeUIController m_BrowseUI;     //見るモードのUI

    public enum MyRoomMode
    {
        LOADING = -1,
        ITEMLOADING = 0,
        BROWSE = 1,
        MAKEOVERUI = 2,
        OPTION = 3,
        SOLD = 4,
        POPUP = 5,
    }
    /// <summary>
    /// Only this class changes the mode; MyRoomNpcAllBase reads it every frame.
    /// </summary>
    [HideInInspector]
    public MyRoomMode m_Mode { get; private set; }  
    [SerializeField]
    private GameObject m_MakeoverUI;    //模様替えのUI
    [SerializeField]
    private MyRoomItemBoxController m_ItemBox;          //アイテム箱
    [SerializeField]
    private MyRoomOptionPopup m_OptionPopup;           //オプションポップアップ
    [SerializeField]
    private MyRoomSoldBox m_SoldBox = null;     //売却ボックス
    [SerializeField]
    private MyRoomSoldBoxOpenPopup m_SoldBoxOpenPopup = null;     //売却ボックスを開くポップアップ
    [SerializeField]
    private MyRoomDataController m_DataCtrl = null;      //データコントローラー
    [SerializeField]
    private UILabel m_Residue = null;        //設置可能残数
    //
    public bool m_Debug = false;
    //
    [HideInInspector]
    public bool m_IsMyRoom = false;        //自分のマイルームを見てるかどうか
    //
    [HideInInspector]
    public MyRoomSceneMoveData m_MyRoomSceneData;        //前のシーンから渡されたデータ
    //
    private AvatarAppearance m_RoomMasterAppearance;         //主のアピアランス
    private MyRoomData m_RoomData = null;        //部屋主のマイルームデータ

    /// <summary>
    /// Set when furniture was moved; SetupBrowseMode clears it, and Close, Sold and Save decide on
    /// revert or save from it.
    /// </summary>
    [HideInInspector]
    public bool m_IsMoveover = false;  //家具を動かしたかどうか
    public bool m_BottonFlg = false;            //ボタン押したフラグ（一旦保存になる）

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        // LOADING keeps Update from polling until Set_ItemLoadingMode is called.
        m_Mode = MyRoomMode.LOADING;
        m_BottonFlg = false;

        if (LoadingController.Instance != null)
        {
            LoadingController.Instance.ShowBigLoading();
        }
        IsBackEnable = false;

        m_IsMoveover = false;    //家具を動かしたかどうか

        // Character and caretaker get their references before any polling, since Loading asks both
        // IsLoadEnd.
        m_Chara.Init(this, m_Room);
        m_Caretaker.Init(this,m_Chara);
    }

    /// <summary>
    /// ナビゲート時
    /// </summary>
    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        if (GlobalUIController.Instance != null)
        {
            GlobalUIController.Instance.SetTitle(this);
            GlobalUIController.Instance.SetTopSceneMode(false); // トップ画面フラグを消しておく
            GlobalUIController.Instance.HideTopGroup(true);
        }

        // ログイン後のみの処理
        if (SystemManager.Instance == null)
        {
            // Without SystemManager this method returns before the data controller is initialized.
            return;
        }

        // 現時点で Popup はすべてここを通る
        PopUp.CloseTop();

        m_MyRoomSceneData = null;
        //前のシーンのデータを取得
        if (e.Parameter != null)
        {
            m_MyRoomSceneData = (MyRoomSceneMoveData)e.Parameter;
        }

        // With no parameter the page shows the current player's own room, so m_IsMyRoom comes out
        // true.
        if (m_MyRoomSceneData == null)
        {
            m_MyRoomSceneData = new MyRoomSceneMoveData(SystemManager.Instance.CurrentProfile.BasicInfo, null, null);
        }

        m_IsMyRoom = m_MyRoomSceneData.m_PlayerImfoSlim.Id == SystemManager.Instance.CurrentProfile.BasicInfo.Id;
        Debug.Log("プレイヤーユーザーID:" + SystemManager.Instance.CurrentProfile.BasicInfo.Id + " ,部屋の主のユーザーID:" + m_MyRoomSceneData.m_PlayerImfoSlim.Id);

        //初期データセット
        m_DataCtrl.Init(this);
    }

    /// <summary>
    /// オープション初期化
    /// </summary>
    public void Option_Init(MyRoomData a_RoomData,  AvatarAppearance a_RoomMasterAppearance)
    {
        // Keeps the owner's appearance for ProfileButton and hands the room data to the option
        // popup, browse UI and caretaker.
        m_RoomMasterAppearance = a_RoomMasterAppearance;
        m_RoomData = a_RoomData;

        Debug.Log("ルームデータ取得 部屋の主のユーザーID"+ m_RoomData.User_Id + "セキュリティー" +(MyRoomSecurityType)m_RoomData.Security);

        //オプションのポップアップ初期化
        m_OptionPopup.Init(this, m_RoomData);

        //見るモードUIの初期化
        m_BrowseUI.Init(this, m_RoomData, m_RoomMasterAppearance);

        //係り初期化 Npcキャラにする場合、名前はコンストラクタでNPC用に変わります。
        m_Caretaker.SetAvatar(m_MyRoomSceneData.m_PlayerImfoSlim, m_RoomMasterAppearance);
    }

    public void Set_ItemLoadingMode(){
        m_Mode = MyRoomMode.ITEMLOADING;
    }

    /// <summary>
    /// 部屋のデータのロード
    /// </summary>
    private void Loading()
    {
        // Each check returns early, so Load runs on the first Update where data, character and
        // caretaker all report done.
        if (!m_DataCtrl.Loading())
        {
            return;
        }

        if (!m_Chara.IsLoadEnd())
        {
            return;
        }

        if (!m_Caretaker.IsLoadEnd())
        {
            return;
        }

        Load();
    }

    void Update()
    {
        if (m_Mode == MyRoomMode.ITEMLOADING)
        {
            Loading();
        }
    }

    /// <summary>
    /// ロード終了
    /// </summary>
    private void Load()
    {
        Debug.Log("ロード終了");

        m_Mode = MyRoomMode.BROWSE;

        //部屋初期化
        m_Room.Init(this, m_DataCtrl, m_ItemBox);

        //家具小物箱初期化
        m_ItemBox.Init(this, m_DataCtrl, m_Room , m_SoldBox);

        //売却ボックス初期化
        m_SoldBox.Init(this, m_DataCtrl.m_MyFurniture, m_ItemBox);

        //売却ボックスオープンポップアップ
        m_SoldBoxOpenPopup.Init(this);

        if ( ChatController.Instance != null)
        {
            ChatController.Instance.Show(false);
        }

        // Normal entry. In the player's own room the page goes to POPUP mode and either passes
        // NiceGet to CatalogueComp.CreateTutorialPopup or, during a navigation, calls NiceGet
        // directly; m_BottonFlg is not set on this branch. For another player's room the buttons
        // are simply unlocked.
        if (m_MyRoomSceneData.m_ReturnScene == null)
        {

            SetupBrowseMode();
            if (LoadingController.Instance != null)
            {
                LoadingController.Instance.HideBigLoading();
            }
            if ( SoundManager.Instance != null)
            {
                SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mypage", 0.5f, true);
            }

            //自分のマイルームを見てるかどうか
            if (m_IsMyRoom) {
                
                SetupPopupMode();
                if(!NavigationHelper.Instance.IsNavigating){
                   
                    CatalogueComp.CreateTutorialPopup(this, m_BrowseUI.NiceGet);
                }
                else {
                    m_BrowseUI.NiceGet();
                }
            }
            else
            {
                m_BottonFlg = true;
            }
        }
        //モーバー
        else
        {
            // With a return scene the page goes straight to sold mode. It unlocks so that
            // OnMakeoverButton passes its lock check, and that method sets the lock free again on
            // exit, letting OnSoldButton through.
            SetupBrowseMode();
            m_BottonFlg = true;

            OnMakeoverButton();
            OnSoldButton();

            if (LoadingController.Instance != null)
            {
                LoadingController.Instance.HideBigLoading();
            }

        }
    }

    /// <summary>
    /// OKボタン押した時
    /// </summary>
    public void OnOKButton()
    {
        // Locking first means a second tap during the save is ignored.
        if (!m_BottonFlg)
        {
            return;
        }
        m_BottonFlg = false;

        // While the room's m_IsPuter is not WAIT the tap is rejected with the cancel sound and the
        // lock is released at once.
        if (m_Room.m_IsPuter.m_Mode != OnFurnitureState.WAIT)
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1.0f, false);
            }
            m_BottonFlg = true;
            return;
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f, false);
        }

        // In debug mode nothing is saved and the page returns to browse directly.
        if (!m_Debug)
        {
            if (LoadingController.Instance != null)
            {
                LoadingController.Instance.ShowBigLoading();
            }
            // The lock stays closed until Save's callback runs, and that callback also hides the
            // loading screen.
            Save(() => {
                SetupBrowseMode();
                if (LoadingController.Instance != null)
                {
                    LoadingController.Instance.HideBigLoading();
                }
                m_BottonFlg = true;
            });
        }
        else
        {
            SetupBrowseMode();
            m_BottonFlg = true;
        }
    }

    /// <summary>
    /// Closeボタン押した時
    /// </summary>
    public void OnCloseButton()
    {
        if (!m_BottonFlg)
        {
            return;
        }
        m_BottonFlg = false;

        if (m_Room.m_IsPuter.m_Mode != OnFurnitureState.WAIT)
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1.0f, false);
            }
            m_BottonFlg = true;
            return;
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1.0f, false);
        }

        //もしスワイプして物を落としたら
        if (m_IsMoveover)
        {
            if (LoadingController.Instance != null)
            {
                LoadingController.Instance.ShowBigLoading();
            }

            // Moved furniture is reverted: the controller's list goes back and the room's placed
            // items are reset before returning to browse.
            m_DataCtrl.MyFurnitureListReturn();
            StartCoroutine(m_Room.ResetOnFuniture(() => {
            SetupBrowseMode();
            if (LoadingController.Instance != null)
            {
                LoadingController.Instance.HideBigLoading();
            }
                m_BottonFlg = true;
            }));
        }
        else
        {
            SetupBrowseMode();
            m_BottonFlg = true;
        }
    }

    /// <summary>
    /// 見るモード
    /// </summary>
    public void SetupBrowseMode()
    {
        MyRoomMode oldMode = m_Mode;
        m_Mode = MyRoomMode.BROWSE;

        // NPCs are reactivated after m_Mode is BROWSE, so their Update resumes moving them.
        m_Room.BrowseSetup();

        m_BrowseUI.gameObject.SetActive(true);
        m_MakeoverUI.SetActive(false);
        m_ItemBox.gameObject.SetActive(false);
        m_SoldBox.gameObject.SetActive(false);
        IsBackEnable = true;

        m_Chara.ActiveSet(true);
        m_Caretaker.ActiveSet(true);
        m_IsMoveover = false;    //家具を動かしたかどうか

        m_BrowseUI.SetUI();

        if (GlobalUIController.Instance != null)
        {
            GlobalUIController.Instance.ShowBottomGroup(false);
            GlobalUIController.Instance.EnableBackKey = true; // スワイプバックを有効にしておく
        }
    }

    /// <summary>
    /// 模様替え
    /// </summary>
    public void OnMakeoverButton()
    {
        // Makeover is refused while the character is in any action other than WAIT or ACTION.
        if (m_Chara.m_Mode != MYROOM_ACTION.WAIT && m_Chara.m_Mode != MYROOM_ACTION.ACTION)
        {
            return;
        }

        if (!m_BottonFlg)
        {
            return;
        }
        m_BottonFlg = false;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f, false);
        }

        MyRoomMode oldMode = m_Mode;

        m_Mode = MyRoomMode.MAKEOVERUI;
        m_Room.m_FloorCtrl.Setup(false);

        // Hiding the NPCs also stops their walk and resets their action to WAIT.
        m_Chara.ActiveSet(false);
        m_Caretaker.ActiveSet(false);

        // From BROWSE the room runs MakeoverSetup; from any other mode, such as SOLD on the return
        // path, only SetFurnitureCollActive(true) is called.
        if (oldMode == MyRoomMode.BROWSE)
        {
            m_Room.MakeoverSetup();
        }
        else
        {
            m_Room.SetFurnitureCollActive(true);
        }

        m_BrowseUI.gameObject.SetActive(false);
        m_MakeoverUI.SetActive(true);
        m_ItemBox.gameObject.SetActive(true);
        StartCoroutine(m_ItemBox.ResetType());

        if (GlobalUIController.Instance != null)
        {
            GlobalUIController.Instance.HideBottomGroup(true);
            GlobalUIController.Instance.EnableBackKey = false; // スワイプバック無効
        }
        IsBackEnable = false;

        m_BottonFlg = true;
    }

    /// <summary>
    /// プロフィールボタン押した時
    /// </summary>
    public void ProfileButton()
    {
        if (SoundManager.Instance != null)
        {
          SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f, false);
        }

        // No m_BottonFlg check here. POPUP mode halts the NPCs, and if MessageModel.Instance is
        // null no popup opens and the page stays in POPUP.
        SetupPopupMode();
        if (Solnelix.Models.MessageModel.Instance != null)
        {
             PopUp.CreateAvatarInforPopup(m_MyRoomSceneData.m_PlayerImfoSlim, m_RoomMasterAppearance, false, () =>
            {
                // Closing the popup unlocks the buttons and returns to browse.
                m_BottonFlg = true;
                SetupBrowseMode();
            });
        }
    }

    /// <summary>
    /// ポップアップモード（ボタンを押せなくする為の中間モード）
    /// </summary>
    public void SetupPopupMode()
    {
        MyRoomMode oldMode = m_Mode;
        // Only the mode and the room setup change; UI objects keep their current visibility.
        m_Mode = MyRoomMode.POPUP;

        m_Room.NotBrowseSetup();
    }

    /// <summary>
    /// オプションボタン押した時
    /// </summary>
    public void OnOptionButton()
    {
        if (!m_BottonFlg)
        {
            return;
        }
        m_BottonFlg = false;

        SetupOptionMode();
    }

    /// <summary>
    /// オープションモード
    /// </summary>
    public void SetupOptionMode()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f, false);
        }

        // All room UI is hidden behind the option popup, and the lock is released once the popup
        // is shown.
        m_Mode = MyRoomMode.OPTION;

        m_Room.NotBrowseSetup();
        m_BrowseUI.gameObject.SetActive(false);
        m_MakeoverUI.SetActive(false);
        m_ItemBox.gameObject.SetActive(false);
        m_SoldBox.gameObject.SetActive(false);

        if (GlobalUIController.Instance != null)
        {
            GlobalUIController.Instance.HideBottomGroup(true);
            GlobalUIController.Instance.EnableBackKey = false; // スワイプバック無効
        }
        IsBackEnable = false;

        m_OptionPopup.Show();

        m_BottonFlg = true;
    }

    /// <summary>
    /// 売却ボタン押した時にモード確認
    /// </summary>
    public void OnSoldButton()
    {
        if (m_Debug)
        {
            return;
        }

        // The busy check comes before the lock, so a rejected tap leaves m_BottonFlg untouched.
        if (m_Room.m_IsPuter.m_Mode != OnFurnitureState.WAIT)
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1.0f, false);
            }
            return;
        }

        if (!m_BottonFlg)
        {
            return;
        }
        m_BottonFlg = false;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f, false);
        }

        // Unsaved moves go through the confirm popup first; otherwise sold mode opens at once. The
        // lock is released right away on both paths.
        if (m_IsMoveover)
        {
            m_SoldBoxOpenPopup.Show();
        }
        else
        {
            SetSoldMode();
        }
        m_BottonFlg = true;
    }

    public void SetSoldMode(){
   
        //家具一個動かしてたらセーブする
        if (m_IsMoveover)
        {
            // SOLD is entered only in Save's callback, which also hides the loading screen.
            Save(() =>
            {
                m_Mode = MyRoomMode.SOLD;
                m_MakeoverUI.SetActive(false);
                m_ItemBox.gameObject.SetActive(true);
                StartCoroutine(m_SoldBox.IShow(true));
                IsBackEnable = false;

                m_BottonFlg = true;
                m_ItemBox.SetItemStateAll();

                if (LoadingController.Instance != null)
                {
                    LoadingController.Instance.HideBigLoading();
                }
            });

        }
        else
        {
            m_Mode = MyRoomMode.SOLD;
            m_MakeoverUI.SetActive(false);
            m_ItemBox.gameObject.SetActive(true);
            StartCoroutine(m_SoldBox.IShow(true));
            IsBackEnable = false;

            m_BottonFlg = true;
            m_ItemBox.SetItemStateAll();
        }
    }

    /// <summary>
    /// 売る
    /// </summary>
    public void Sold(List<MyFurnitureData> a_Sold)
    {
        Debug.Log("a_Sold"+a_Sold.Count+"個の家具を売る");
        int Cont = 0;

        // Nulls are skipped, and each remaining entry goes to the controller as list plus index.
        // Only true results are counted, e.g. 3 entries with one null and one refusal log 1.
        for (int i = 0; i < a_Sold.Count; i++)
        {
            if (a_Sold[i] == null)
            {
                Debug.Log("a_Sold" + i +"が空");
                continue;
            }

            int Id = a_Sold[i].Id;

            if( !m_DataCtrl.Sold(a_Sold, i)){
                continue;
            }
            else
            {
                Cont++;
                continue;
            }
        }

        Debug.Log("a_Sold" + Cont + "個の家具の売却完了");
    }

    /// <summary>
    /// セーブ
    /// </summary>
    public void Save(System.Action a_Action)
    {
        // Room state is saved first; the controller's placement list is sent only when it is
        // non-empty.
        m_Room.Save();

        if (FurnitureModel.Instance != null)
        {
            List<FurnitureModel.Out_MyFurnitureData> datas = m_DataCtrl.Save();

            if (datas.Count > 0)
            {
                // The request result is only logged. a_Action goes to the ResetOnFuniture
                // coroutine instead, so it does not wait for the server response.
                FurnitureModel.Instance.SetMyFurnitureData(datas)
                    .ContinueWith((api) =>
                    {
                        Debug.Log("家具位置設定" + (api.Result.status == 1));
                    })
                    .OnCompleted((api) =>
                    {
                    });
            }
        }

        // The local list is updated whatever the request outcome.
        m_DataCtrl.MyFurnitureListUpdate();
        StartCoroutine(m_Room.ResetOnFuniture(a_Action));       
    }

    /// <summary>
    /// 残設置可能数をセットする
    /// </summary>
    public void Set_Residue(int a_Count)
    {
        // e.g. 37 shows "37/100".
        m_Residue.text = (a_Count) + "/" + MAX_ON_FURNITURE;
    }

}
