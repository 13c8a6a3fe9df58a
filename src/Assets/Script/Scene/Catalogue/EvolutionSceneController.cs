/*
 * Drives the equipment evolution screen. On navigation it looks up evolution data for the passed
 * equipment, then fills the info panel, the cost label and the material slots, and enables or
 * greys the evolve and before/after buttons. Tapping evolve checks requirements through ItemModel
 * and shows confirmation or warning popups. On confirmation it calls ItemModel.Evolution, whose
 * result replaces m_Equipment before EvolSequence starts the animation. The ring controller runs
 * the rest of the effect and finally calls back into ShowEvolResult through the static Instance.
 * m_IsPopup blocks repeated evolve taps until that point or a cancel, and m_IsBusy blocks
 * before/after toggles while one is animating.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Beltelio;
using Beltelio.UI;
using Beltelio.Data;
using Solnelix.Models;

namespace ZendeTra
{
    /// <summary>
    /// Instance casts the shared TorlaNorPage.Instance, so the cast throws if the current page
    /// instance is of another type.
    /// </summary>
    public class EvolutionSceneController : TorlaNorPage
    {
        [SerializeField] private EvolRingController m_RingController;
        [SerializeField] private EvolMaterialSlotController m_SlotController;
        [SerializeField] private HatchController m_Hatch;
        [SerializeField] private GameObject m_EvolpBtn;
        [SerializeField] private GameObject m_OkBtn;
        [SerializeField] private EvolCurtainController m_Curtain;
        [SerializeField] private EvolutionItemInfor m_InforDisplay;
        [SerializeField] private EvolResultPopup m_Popup;
        [SerializeField] private UILabel m_CoinCost;
        private Equipment m_Equipment;
        private bool m_DataNull;
        /// <summary>
        /// True while IChangeViewMode runs; ChangeViewMode will not start another toggle until it
        /// is cleared again.
        /// </summary>
        private bool m_IsBusy;
        /// <summary>
        /// Re-entry guard for OnEvolTap. It is set on tap and cleared by the popup cancel
        /// callbacks, by the warning prompts' close callbacks, or at the end of ShowEvolResult.
        /// </summary>
        private bool m_IsPopup;
        /// <summary>
        /// Drives Update: 1 waits for navigation to finish and then opens the tutorial popup, 2 is
        /// reached right after and does nothing, and TutorialFinish later sets 0, which also idles.
        /// </summary>
        private int m_Phase;
        /// <summary>
        /// Null means the equipment has no evolution; the button states, the info panel mode and
        /// the slot creation all branch on it.
        /// </summary>
        private EvolutionData m_EvolutionData;

        public static EvolutionSceneController Instance
        {
            get { return (EvolutionSceneController)TorlaNorPage.Instance; }
        }

        [SerializeField] private UIButton m_BeforeAfterBtn;
        [SerializeField] private Transform m_CanNotEvolutionTrans;
        [SerializeField] private Transform m_CanNotEvoInfoTrans;
        [SerializeField] private Transform m_SkipMask;

        /// <summary>
        /// Resets the child controllers before base initialization; the skip mask stays hidden
        /// until an evolution result arrives.
        /// </summary>
        protected override void Initialize()
        {
            m_EvolpBtn.SetActive(true);
            m_OkBtn.SetActive(false);

            m_RingController.Init();
            m_SlotController.Init();
            m_Curtain.Hide();

            m_Popup.Init();

            base.Initialize();

            m_SkipMask.gameObject.SetActive(false);
        }

        // Evolution Component に遷移してくることはないと考えて実装
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Precondition: the parameter must be an Equipment, since the as-cast yields null
            // otherwise and m_Equipment is dereferenced below without a check.
            Equipment equipment = e.Parameter as Equipment;
            m_Equipment = equipment;
            
            m_EvolutionData = ItemModel.Instance.GetEvolutionData(equipment);
            // Button states read both m_Equipment and m_EvolutionData, so this runs only after
            // both are assigned.
            UpdateEvolutionStatus();

            // Three cases. At max level with no evolution, both "cannot evolve" markers show. At
            // any other level with no evolution, only the first marker shows. With evolution data,
            // the panel can toggle to the target and the material slots are built. For example,
            // level 30 of max 30 with null data takes the first branch, and level 10 with null
            // data takes the second.
            if (m_Equipment.Level >= m_Equipment.Data.MaxLevel && m_EvolutionData == null)
            {
                m_DataNull = true;
                m_CanNotEvolutionTrans.gameObject.SetActive(true);
                m_CanNotEvoInfoTrans.gameObject.SetActive(true);
                m_InforDisplay.SetData(equipment);
                m_CoinCost.text = "0";
            }
            else if(m_EvolutionData == null)
            {
                m_DataNull = true;
                m_CanNotEvolutionTrans.gameObject.SetActive(true);
                m_InforDisplay.SetData(equipment);
                m_CoinCost.text = "0";
            }
            else
            {
                m_DataNull = false;
                m_InforDisplay.SetData(equipment, m_EvolutionData.TargetEquipmmentDataId);
                m_CoinCost.text = string.Format("{0}", m_EvolutionData.CoinCost);
                m_SlotController.Create(m_EvolutionData);
            }
        }

        protected override void OnNavigatingFrom(NavigationCancelEventArgs e)
        {
            // Leaving this page restores the my-page BGM at half volume.
            SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mypage", .5f);
        }

        protected void Start()
        {
            GlobalUIController.Instance.SetTitle(this);
            GlobalUIController.Instance.ShowCoin();
            // Phase 1 makes Update try to open the tutorial popup on the following frames.
            m_Phase = 1;
        }

        void Update()
        {
            switch (m_Phase)
            {
                case 0:     // Wait
                    break;
                case 1:     // Check Tutorial
                    if(NavigationHelper.Instance.IsNavigating)
                    {
                        // 別画面へ遷移中の場合は画面遷移が終わってから
                        break;
                    }

                    // Reached only once, because the phase then moves to 2, which Update ignores.
                    CatalogueComp.CreateTutorialPopup(this, TutorialFinish);
                    m_Phase ++;
                    break;
            }
        }

        private void TutorialFinish()
        {
            m_Phase = 0;
        }

        private void EvolutionStart(bool isRisky)
        {
            // Records the pre-evolution equipment for the result popup; SetDestination supplies
            // the evolved one once the evolution call completes.
            m_Popup.SetSource(m_Equipment);
            // The first callback confirms and the second cancels; cancelling re-enables the coin
            // display and releases the tap guard.
            PopUp.CreatePowerUpEvolutionConfirmPopup(m_Equipment, m_EvolutionData.CoinCost.ToString(), EvolutionConfirmPopup.UpType.Evolution,
                () =>
                {
                    // isRisky comes from OnEvolTap and is true only when the requirement check
                    // reported equipped items among the materials.
                    ItemModel.Instance.Evolution(m_Equipment, isRisky)
                        .ContinueWith(evol =>
                        {
                            m_Popup.SetDestination(evol.Result);

                            // The evolved equipment becomes m_Equipment, so EvolSequence hands the
                            // result's data to the ring controller.
                            m_Equipment = evol.Result;
                            // The skip mask stays up for the whole animation and is hidden again
                            // in ShowEvolResult.
                            m_SkipMask.gameObject.SetActive(true);
                            StartCoroutine(EvolSequence());
                        });
                },
                () =>
                {
                    GlobalUIController.Instance.SetCoinEnable(true);
                    m_IsPopup = false;
                });
        }

        /// <summary>
        /// Handler for the evolve button; it is ignored while navigating or while a previous tap's
        /// flow is still open.
        /// </summary>
        public void OnEvolTap()
        {
            if (NavigationHelper.Instance.IsNavigating)
            {
                UnityEngine.Debug.LogWarning("Can't Popup Navigating...");
                return;
            }
            if(m_IsPopup)
            {
                UnityEngine.Debug.LogWarning("Now Evolution!");
                return;
            }
            m_IsPopup = true;

            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

            // ポップアップの出力
            // 素材の数量と現在保持が合っておらず、素材足りない時の警告
            // 進化が可能かどうか判定
            bool canEvol;
            bool hasCoin;
            bool hasEquipment;
            bool[] hasMaterials;
            // Results come back as flags: overall canEvol, enough coins, equipped items among the
            // materials, and one flag per material slot.
            ItemModel.Instance.CheckEvolutionRequirements(m_Equipment, out canEvol, out hasCoin, out hasEquipment, out hasMaterials);
            if (canEvol)
            {
                // The coin display is disabled for the whole flow and re-enabled on cancel or in
                // ShowEvolResult.
                GlobalUIController.Instance.SetCoinEnable(false);

                // 強化に装備アイテムが入っている場合は強化に使う装備が使用される
                if(hasEquipment)
                {
                    // Extra warning only in the equipped case; accepting it leads to the normal
                    // confirm popup with isRisky true, so the user confirms twice.
                    PopUp.CreateCommonPopup("進化確認",
                        "進化素材には装備中のアイテムが入っています。\n進化を開始しますか？",
                        () =>
                        {
                            EvolutionStart(true);
                        },
                        () =>
                        {
                             GlobalUIController.Instance.SetCoinEnable(true);
                            m_IsPopup = false;
                        });
                }
                else
                {
                    EvolutionStart(false);
                }
            }
            else
            {
                // 必要コインが足りない
                if (!hasCoin)
                {
                    // The prompt's close callback is what releases the tap guard in this branch.
                    PopUp.CreateCommonPrompt("進化できません", "進化に必要なコインが足りません", () =>
                    {
                        m_IsPopup = false;
                    }, null, false);
                }

                // 必要素材アイテムが足りない
                for (int i = 0; i < hasMaterials.Length; i++)
                {
                    if (!hasMaterials[i])
                    {
                        PopUp.CreateCommonPrompt("進化できません", "進化に必要な素材アイテムが足りません", () =>
                        {
                            m_IsPopup = false;
                        }, null, false);
                        // Only one material prompt is raised however many materials are short,
                        // because the loop stops at the first missing one.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Evolve is enabled only when the level is at or above max and evolution data exists;
        /// level 29 of 30 greys it even with data. The before/after button needs only the data.
        /// </summary>
        private void UpdateEvolutionStatus()
        {
            UIButton btn = m_EvolpBtn.GetComponent<UIButton>();

            if (m_Equipment.Level < m_Equipment.Data.MaxLevel || m_EvolutionData == null)
            {
                btn.defaultColor = UnityEngine.Color.gray;
                btn.isEnabled = false;
            }
            else
            {
                btn.ResetDefaultColor();
                btn.isEnabled = true;
            }
            
            if (m_EvolutionData != null)
            {
                m_BeforeAfterBtn.ResetDefaultColor();
                m_BeforeAfterBtn.isEnabled = true;
            }
            else
            {
                m_BeforeAfterBtn.defaultColor = UnityEngine.Color.gray;
                m_BeforeAfterBtn.isEnabled = false;
            }
        }

        public void ChangeViewMode()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select");

            // The sound plays even when the toggle is refused. Toggling needs a target set through
            // SetData with an id, and no toggle already animating.
            if (m_InforDisplay.CanViewTarget && !m_IsBusy)
            {
                StartCoroutine(IChangeViewMode());
            }
        }

        /// <summary>
        /// If the target is being shown, the panel first flips back to the source without reopening
        /// the hatch. The 0.8s wait outlasts that toggle's 0.5s wait before the materials are
        /// staged.
        /// </summary>
        IEnumerator EvolSequence()
        {
            if (!m_InforDisplay.IsShowingSource)
            {
                StartCoroutine(IChangeViewMode(false));
                yield return new UnityEngine.WaitForSeconds(0.8f);
            }

            GlobalUIController.Instance.HideTopGroup(false);

            // 素材が左方向へ移動
            m_SlotController.UseMaterial();

            // ハッチの開放
            m_Hatch.Open(false);
            // カーテンの下ろし
            m_Curtain.ShowCurtain();

            yield return new UnityEngine.WaitForSeconds(0.4f);

            // 素材が光る
            m_SlotController.ShowLight();

            yield return new UnityEngine.WaitForSeconds(0.6f);

            // 素材がリングへ移動
            m_SlotController.MoveToRing();

            // At this point, 1.6s after the curtain came down, the materials have reached the ring
            // and the ring controller takes over.
            yield return new UnityEngine.WaitForSeconds(0.6f);

            // リングへ結果アイテムをセットして進化演出開始
            m_RingController.SetResultItem(m_Equipment.Data);
            m_RingController.ShowEffect();
            m_Curtain.FromCurtainToHighLight();
        }

        /// <summary>
        /// Swaps the panel between source and target: hatch closed and icons faded, a 0.5s wait,
        /// data swapped based on IsShowingSource, icons faded back in, then the hatch optionally
        /// reopened with a 0.3s wait. The before/after button is disabled throughout.
        /// </summary>
        IEnumerator IChangeViewMode(bool reopenHatch = true)
        {
            m_IsBusy = true;
            m_BeforeAfterBtn.isEnabled = false;
            // ハッチを閉める
            m_Hatch.Open(false);
            // アイテム情報表示を非表示に
            m_InforDisplay.HideItemIcon();
            yield return new UnityEngine.WaitForSeconds(.5f);

            if (m_InforDisplay.IsShowingSource)
            {
                m_InforDisplay.ViewTargetData();
            }
            else
            {
                m_InforDisplay.ViewSourceData();
            }
            m_InforDisplay.ShowItemIcon();

            if (reopenHatch)
            {
                // ハッチを開ける
                m_Hatch.Open(true);
                yield return new UnityEngine.WaitForSeconds(.3f);
            }
            m_IsBusy = false;
            m_BeforeAfterBtn.isEnabled = true;
        }

        /// <summary>
        /// Started by the ring controller at the end of its animation. The skip mask and tap guard
        /// are released only after the result popup shows, so no new evolution can begin before
        /// then.
        /// </summary>
        public IEnumerator ShowEvolResult()
        {
            m_Curtain.Hide();

            yield return new UnityEngine.WaitForSeconds(1.0f);

            // 演出付きのCoin表示へ更新
            GlobalUIController.Instance.UpdateCoin();
            GlobalUIController.Instance.SetCoinEnable(true);

            m_Popup.Show();
            m_SkipMask.gameObject.SetActive(false);
            m_IsPopup = false;
        }
    }
}
