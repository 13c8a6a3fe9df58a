/*
 * Runs the gacha page: initialization shows a big loading overlay and disables back navigation.
 * Navigation then starts a chain of calls: the tutorial-flag API, then the furniture API, then
 * Setup, which filters the available gacha groups into the type controller and decides whether
 * back navigation and the global UI are shown. Either API failing ends the chain in Err, which
 * offers only a return to the top scene. The Start coroutine applies the global UI mode only after
 * the type controller reports it has loaded, reading the m_CleanLoad value that Setup wrote.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ZendeTra
{


    public class GachaSceneController : TorlaNorPage
    {
        /// <summary>
        /// Casts the base page singleton, so the cast throws if the current page is not this
        /// controller.
        /// </summary>
        public static GachaSceneController Instance { get { return (GachaSceneController)TorlaNorPage.Instance; } }

        /// <summary>
        /// True when the tutorial-flag API reported this player as in the tutorial; Setup uses it
        /// to choose which chassis types are listed.
        /// </summary>
        public bool m_IsRookie { get; private set; }

        [SerializeField]
        GachaTypeController m_GachaTypeCtrl;
        [SerializeField]
        GachaEffectController m_EffectCtrl;
       
        /// <summary>
        /// Set by Setup. True makes Start show the global UI without the marquee; false hides the
        /// bottom group and the global UI.
        /// </summary>
        private bool m_CleanLoad = false;

        [HideInInspector]
        public List<Solnelix.Models.MyFurnitureData> m_MyFurnitre;

        /// <summary>
        /// Latches once the error popup is shown and is never reset here, so later failures produce
        /// no second popup.
        /// </summary>
        private bool IsErrPopup = false;

        /// <summary>
        /// コンテンツの初期化処理
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            Debug.Log("Initializeを呼び出した");

            LoadingController.Instance.ShowBigLoading();

            SetBackFlg(false);

            // Resets the flag until the API result arrives, so Setup cannot run with a stale
            // value.
            m_IsRookie = false;
        }

        IEnumerator Start()
        {
            // Waits one frame at a time, so the UI mode below uses the m_CleanLoad value that
            // Setup has already written.
            while (!m_GachaTypeCtrl.IsLoaded)
            {
                yield return null;
            }

            //BGM
            SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mypage", 0.5f, true);

            ChatController.Instance.Show(false);
            //タイトル
            GlobalUIController.Instance.SetTitle(this);

            GlobalUIController.Instance.SetTopSceneMode(false);
            GlobalUIController.Instance.HideTopGroup(true);
            if (m_CleanLoad)
            {
                GlobalUIController.Instance.HideMarquee();
                GlobalUIController.Instance.Show(true);
            }
            else
            {
                GlobalUIController.Instance.HideBottomGroup(true);
                GlobalUIController.Instance.Show(false);
            }
        }

        protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
        {
            Debug.Log("OnNavigatedToを呼び出した");

            GachaReChassisOptionData gachaData = null;
            // A non-null parameter means the page was reached with a specific gacha to return to;
            // null means a fresh entry.
            if (e.Parameter != null)
            {
                gachaData = (GachaReChassisOptionData)e.Parameter;
            }

            //もどるボタン関連
            GetApi_IsRookie(gachaData);

        }

        /// <summary>
        /// チュートリアルかどうかのフラグをAPIから取得する
        /// </summary>
        private void GetApi_IsRookie(GachaReChassisOptionData l_GachaData)
        {
            // The furniture request is issued only after this succeeds, so the two calls run in
            // sequence, never in parallel.
            Solnelix.Models.GachaModel.Instance.Get_IsRookie()
                .ContinueWith(api =>
                {
                })
                .OnCompleted(result =>
                {
                    if (result.Success)
                    {
                        //チュートリアルフラグを取得
                        m_IsRookie = result.Result;
                        Debug.Log("チュートリアルフラグ" + m_IsRookie);
                        //家具取得
                        GetMyFurniture(l_GachaData);
                    }
                    else
                    {
                        Err();
                    }
                });
        }

        private void GetMyFurniture(GachaReChassisOptionData l_GachaData)
        {
            // Replaced on each call, so a repeated navigation does not append to an earlier list.
            m_MyFurnitre = new List<Solnelix.Models.MyFurnitureData>();
            Solnelix.Models.FurnitureModel.Instance.GetMyFurnitureData()
                .ContinueWith(api =>
                {
                })
                .OnCompleted(result =>
                {
                    if (result.Success)
                    {
                        if (result.Result.Count > 0)
                        {
                            for (int i = 0; i < result.Result.Count; i++)
                            {
                                var data = result.Result[i].MyFurniture;
                                // Copies the furniture id, master data and panel type onto each
                                // owned-furniture entry so the list entries carry them.
                                data.Furniture_Id = result.Result[i].Furniture.Id;
                                data.Data = result.Result[i].Furniture;
                                data.Panel_Type = (Solnelix.Models.FurniturePanelType)data.Data.Panel_Type;
                                m_MyFurnitre.Add(data);
                            }
                        }
                        Setup(l_GachaData);
                    }
                    else
                    {
                        Err();
                    }
                });
        }

        private void Setup(GachaReChassisOptionData l_GachaData)
        {
            List<Solnelix.Models.GachaChassisData> chassisData = new List<Solnelix.Models.GachaChassisData>();

            List<Solnelix.Models.GachaGroupData> groupData = Solnelix.Models.GachaModel.Instance.GetAvailableGachaGroups();
            //表示順に書き換え
            groupData.Sort((a, b) => a.SortNum - b.SortNum);

            var exsitGachaChassis = false;

            for (int i = 0; i < groupData.Count; i++)
            {
                Solnelix.Models.GachaGroupData data = groupData[i];
                Solnelix.Models.GachaChassisData c = data.Chassis;
                if (c == null)
                {
                    continue;
                }
                //チュートリアルでは通常ガチャを表示させない
                //通常では、チュートリアルガチャを表示させない
                if (m_IsRookie == (c.ChassisType_Id != 700000000))
                {
                    continue;
                }

                //戻ってきた時は絞ったガチャ以外削除
                if (l_GachaData != null)
                {

                    //ガチャオプションがある時
                    if (l_GachaData.GachaOptionData != null && l_GachaData.ChassisId != c.Chassis_Id)
                    {
                        continue;
                    }
                    //ガチャオプションがない時（10%クーポンガチャ）
                    else
                    {
                        if (l_GachaData.ChassisId == c.Chassis_Id)
                        {
                            exsitGachaChassis = true;
                        }
                    }
                }

                //PASSなし購入時に使われる取得方法
                c.GetItemType = data.GetItemType;

                chassisData.Add(c);
            }

            // Receives only the filtered list, in SortNum order.
            m_GachaTypeCtrl.Init(chassisData);

            m_EffectCtrl.Init();


            //戻ってきたとき

            if (l_GachaData != null)
            {
                //該当ガチャガチャのデータが存在するのか
                if (exsitGachaChassis)
                {
                    // Returning to a chassis that is still listed focuses it. Back navigation
                    // stays disabled from Initialize, and m_CleanLoad becomes false only when
                    // option data came along.
                    m_GachaTypeCtrl.Focus(l_GachaData);
                    if (l_GachaData.GachaOptionData == null)
                    {
                        m_CleanLoad = true;
                    }
                    else {
                        m_CleanLoad = false;
                    }
                }
                else
                {
                    // The requested chassis is no longer available, so the page behaves like a
                    // fresh entry.
                    m_CleanLoad = true;
                    SetBackFlg(true);
                }
            }
            else
            {
                m_CleanLoad = true;
                SetBackFlg(true);
            }
        }

        //エラー時
        public void Err()
        {
            if (IsErrPopup)
            {
                return;
            }
            IsErrPopup = true;

            GlobalUIController.Instance.HideBottomGroup(true);
            GlobalUIController.Instance.HideMarquee();
            GlobalUIController.Instance.Show(false);
            // Error popup whose button plays a tap sound, clears the shared texture, forces a
            // garbage collection and navigates to the top scene.
            PopUp.CreateCommonPrompt("ガチャエラー",
                                    "ガチャの割引情報が取得できません。\nタイトルへ戻ります。",
                                    () =>
                                    {
                                        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
                                        ShareTexture.Instance.Clean();
                                        System.GC.Collect();
                                        NavigationHelper.Instance.Navigate(typeof(TopSceneController), null);
                                    }, null, false);
        }

        /// <summary>
        /// Keeps the global back key and this page's own back flag in step.
        /// </summary>
        public void SetBackFlg(bool a_flg)
        {
            GlobalUIController.Instance.EnableBackKey = a_flg;
            IsBackEnable = a_flg;
        }

        #region アニメーションイベント

        /// <summary>
        /// Unity animation events call methods by name, so renaming this breaks any animation event
        /// that refers to it.
        /// </summary>
        void PlaySound()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_gacha_02");
        }

        #endregion
    }
}
