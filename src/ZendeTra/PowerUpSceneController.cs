/*
 * Runs a screen that upgrades one equipment item by consuming the materials placed in its slots.
 * Navigation supplies the equipment, and Start wires the material list and button state, then sets
 * m_Phase to 20 so that Update shows a tutorial popup once navigation has settled. Confirming the
 * popup from OnPowerUpConfirmPopup calls OnPowerUpTap, which sends the upgrade to ItemModel and
 * then plays PowerUpSequence. ShowPowerUpResult restores the UI and sets m_Phase to 1, which
 * starts the catalogue finalize. Its finish callback moves to phase 10, where EndPowerUp releases
 * the locks taken when the popup opened.
 */
using Beltelio.Data;

using System;
using System.Collections;

using UnityEngine;

using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// 強化シーンコントローラ
	/// </summary>
	public class PowerUpSceneController : TorlaNorPage
	{
		public static new PowerUpSceneController Instance
		{
			get
			{
				// The double cast throws InvalidCastException if the current page is another type,
				// and returns null if there is no page.
				return (PowerUpSceneController)(object)TorlaNorPage.Instance;
			}
		}

		/// <summary>
		/// 素材一覧モジュールを取得します。
		/// </summary>
		public PowerUpMaterialListController MaterialList
		{
			get { return this.m_MaterialList; }
		}

		/// <summary>
		/// 現在のアイテムを取得します。
		/// </summary>
		public Solnelix.Models.Equipment CurrentEquipment
		{
			get { return this.m_Equipment; }
		}

		/// <summary>
		/// ポップアップ表示中かどうかを取得します。
		/// </summary>
		public bool IsPopup
		{
			get { return this.m_IsPopup; }
		}

		/// <summary>
		/// リングコントローラ
		/// </summary>
		[SerializeField]
		private PowerUpRingController m_RingController;

		/// <summary>
		/// 結果表示テキスト
		/// </summary>
		[SerializeField]
		private PowerUpResultText m_ResultText;

		/// <summary>
		/// 素材一覧
		/// </summary>
		[SerializeField]
		private PowerUpMaterialListController m_MaterialList;

		/// <summary>
		/// 素材スロットコントローラ
		/// </summary>
		[SerializeField]
		private PowerUpMaterialSlotController m_SlotController;

		/// <summary>
		/// 情報表示コントローラ
		/// </summary>
		[SerializeField]
		private ItemUpInforDisplayController m_InforDisplay;

		/// <summary>
		/// ハッチコントローラ
		/// </summary>
		[SerializeField]
		private HatchController m_Hatch;

		/// <summary>
		/// 強化ボタン
		/// </summary>
		[SerializeField]
		private GameObject m_PowerUpBtn;

		/// <summary>
		/// カーテンコントローラ
		/// </summary>
		[SerializeField]
		private CurtainController m_Curtain;

		/// <summary>
		/// シャッターオブジェクト
		/// </summary>
		[SerializeField]
		private Transform m_ShutterTrans;

		/// <summary>
		/// 選択可能オブジェクト
		/// </summary>
		[SerializeField]
		private Transform m_SelectableTrans;

		/// <summary>
		/// 現在の装備アイテム情報
		/// </summary>
		private Solnelix.Models.Equipment m_Equipment;

		/// <summary>
		/// レベルアップリングアニメ時間
		/// </summary>
		private float m_LevelUpTime;

		/// <summary>
		/// レベルアップ数
		/// </summary>
		private int m_LevelUp;

		/// <summary>
		/// 合成コストラベル
		/// </summary>
		[SerializeField]
		private UILabel m_CoinCostLabel;

		/// <summary>
		/// スキップマスクオブジェクト
		/// </summary>
		[SerializeField]
		private Transform m_SkipMask;

		/// <summary>
		/// 完成カタログファイナライズ
		/// </summary>
		[SerializeField]
		private CatalogueComp m_Complete;

		/// <summary>
		/// Drives Update: 0 idle, 1 starts the catalogue, 2 waits for CatalogueFinish, 10 ends the
		/// upgrade, 20 waits for navigation, and 21 has no case so it waits for TutorialFinish.
		/// </summary>
		private int m_Phase;
		/// <summary>
		/// Set when the confirm popup opens and cleared only in EndPowerUp, so a second popup is
		/// refused during the whole upgrade and its animation.
		/// </summary>
		private bool m_IsPopup;

		protected override void Initialize()
		{
			this.m_PowerUpBtn.SetActive(true);
			this.m_RingController.Init();
			this.m_SlotController.Init();
            base.Initialize();
		}

		protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
		{
			// Expects the navigation parameter to be an Equipment; any other value gives null here
			// and the next line throws.
			var equipment = e.Parameter as Solnelix.Models.Equipment;

			this.m_RingController.SetItemIcon(equipment.Data);
			this.m_Equipment = equipment;
			this.m_InforDisplay.SetInfor(this.m_Equipment, true);
		}

		protected override void OnNavigatingFrom(Beltelio.UI.NavigationCancelEventArgs e)
		{
            // Restores the my-page BGM on leaving, whether or not an upgrade ran.
            SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mypage", 0.5f, true);
		}

		// Use this for initialization
		protected void Start()
		{
			this.m_MaterialList.Create();
			// Hides the selectable hint while the material list is shown, then re-evaluates the
			// upgrade button against the slot contents.
			this.m_MaterialList.MaterialListShowEvent += (isShow) =>
			{
				this.m_SelectableTrans.gameObject.SetActive(!isShow);
				this.UpdatePowerUpButton();
			};

			this.UpdatePowerUpButton();

			// Reads m_Equipment, so the equipment must already be set from navigation by this
			// point.
			this.UpdatePowerUpStatus();

			var upButton = this.m_PowerUpBtn.GetComponent<UIButton>();

			// Overrides whatever the two updates chose, so the button always starts grey and
			// disabled until the slot contents change.
			upButton.defaultColor = Color.gray;
			upButton.isEnabled = false;

			this.m_SkipMask.gameObject.SetActive(false);

            GlobalUIController.Instance.SetTitle(this);
            GlobalUIController.Instance.ShowCoin();

			this.m_Phase = 20;
		}

		/// <summary>
		/// 毎フレーム呼ばれます。
		/// </summary>
		protected override void Update()
		{
			switch (this.m_Phase)
			{
				case 0:
					break;
					
				case 1:
					// OnFinish is assigned after Begin, and the phase advances to 2 so Begin runs
					// only once.
					this.m_Complete.Begin(false);
					this.m_Complete.OnFinish = CatalogueFinish;
					this.m_Phase++;
					break;

				case 2:
					break;

				case 10:
					this.EndPowerUp();
					this.m_SkipMask.gameObject.SetActive(false);
					this.m_Phase = 0;
					break;

				case 20:
					// Stays at phase 20 and retries each frame until navigation ends.
					if (NavigationHelper.Instance.IsNavigating)
					{
						break;
					}

					CatalogueComp.CreateTutorialPopup(this, TutorialFinish);
					// Moves to 21, which no case handles, so nothing runs until TutorialFinish
					// resets the phase to 0.
					this.m_Phase++;

					break;
			}
		}

		/// <summary>
		/// カタログファイナライズ終了時まで待つ
		/// </summary>
		private void CatalogueFinish()
		{
			this.m_Phase = 10;
		}
		
		/// <summary>
		/// チュートリアル終了まで待つ
		/// </summary>
		private void TutorialFinish()
		{
			this.m_Phase = 0;
		}

		/// <summary>
		/// 強化ボタン制御
		/// </summary>
		private void UpdatePowerUpButton()
		{
			var concoctButton = this.m_PowerUpBtn.GetComponent<UIButton>();

			// 素材スロットが空の場合
            if (this.m_SlotController.IsEmpty)
            {
                concoctButton.defaultColor = Color.gray;
                concoctButton.isEnabled = false;
            }
            else
            {
                concoctButton.ResetDefaultColor();
                concoctButton.isEnabled = true;
                this.m_SelectableTrans.gameObject.SetActive(false);
            }
		}

		/// <summary>
		/// 合成ボタンのステータス制御（MAXシャッター制御）
		/// </summary>
		private void UpdatePowerUpStatus()
		{
			var concoctButton = this.m_PowerUpBtn.GetComponent<UIButton>();

            // アイテムレベルが最大値
            if (this.m_Equipment.Level >= this.m_Equipment.Data.MaxLevel)
            {
                concoctButton.defaultColor = Color.gray;
                concoctButton.isEnabled = false;

                this.m_ShutterTrans.gameObject.SetActive(true);

                if (this.m_SelectableTrans.gameObject.activeSelf)
                {
                    this.m_SelectableTrans.gameObject.SetActive(false);
                }
            }
            else
            {
                concoctButton.ResetDefaultColor();
                concoctButton.isEnabled = true;
                this.m_ShutterTrans.gameObject.SetActive(false);

                if (!this.m_SelectableTrans.gameObject.activeSelf)
                {
                    this.m_SelectableTrans.gameObject.SetActive(true);
                }
            }
		}

		/// <summary>
		/// 合成終了処理
		/// </summary>
		private void EndPowerUp()
		{
			// Undoes the three locks taken in OnPowerUpConfirmPopup; it runs on cancel, on an
			// empty slot set, on a failed request and at phase 10.
			GlobalUIController.Instance.SetCoinEnable(true);
			this.m_SlotController.EnableTouch(true);
			this.m_IsPopup = false;
		}

		public void OnPowerUpConfirmPopup()
		{
			// Opening blocks the popup, while Closing only logs a warning and lets it continue.
			if (this.m_MaterialList.Opening)
			{
				Debug.LogWarning("OnPowerUpTap:MaterialList Opening...");
				return;
			}
			else if (this.m_MaterialList.Closing)
			{
				Debug.LogWarning("OnPowerUpTap:MaterialList Closing...");
			}

			if (NavigationHelper.Instance.IsNavigating)
			{
				Debug.LogWarning("Can't Popup Navigating...");
				return;
			}
			else if (this.m_IsPopup)
			{
				Debug.LogWarning("Now PowerUp!");
				return;
			}

			// The locks are taken before the popup so that neither coins nor slots can change
			// while it is shown.
			this.m_IsPopup = true;
			GlobalUIController.Instance.SetCoinEnable(false);
			this.m_SlotController.EnableTouch(false);

			// Confirm leads to OnPowerUpTap and cancel to EndPowerUp, so both paths eventually
			// release the locks.
			PopUp.CreatePowerUpEvolutionConfirmPopup(
				this.m_Equipment,
				this.m_CoinCostLabel.text,
				EvolutionConfirmPopup.UpType.PowerUp,
				() => this.OnPowerUpTap(),
				() => this.EndPowerUp());
		}

		/// <summary>
		/// 強化ボタンタップ時
		/// </summary>
		public void OnPowerUpTap()
		{
			var materials = this.m_SlotController.GetCurrentItemID();

			// With nothing selected, the locks are released at once and no request is sent.
			if (materials.Count < 1)
			{
				this.EndPowerUp();
				return;
			}

			// Captured before m_Equipment is replaced by the result, so the level gain can be
			// measured.
			var beforeLevel = this.m_Equipment.Level;
			// Raised before the request; it is lowered in PowerUpSequence after the slot
			// animation, or in OnCompleted on failure.
			GlobalUIController.Instance.EnableNaviShield(true);
			ItemModel.Instance.PowerUp(this.m_Equipment, materials)
			.ContinueWith((powerUp) =>
			{
				var type = powerUp.Result.Item1;
				this.m_Equipment = powerUp.Result.Item2;
				var afterLevel = this.m_Equipment.Level;
				// Levels gained plus the fraction toward the next level. Example: level 3 to 5
				// with 30 of 120 experience gives 2 + 0.25 = 2.25.
				this.m_LevelUpTime = (afterLevel - beforeLevel) + (float)this.m_Equipment.CurrentExperience / this.m_Equipment.NextLevelExperience;
				this.m_LevelUp = afterLevel - beforeLevel;
				// A result type outside these four leaves the result text unchanged.
				switch (type)
				{
					case Solnelix.Models.PowerUpSuccessType.Success1:
						this.m_ResultText.SetResult(ItemUpResult.Success);
						break;

					case Solnelix.Models.PowerUpSuccessType.Success2:
						this.m_ResultText.SetResult(ItemUpResult.BigSuccess);
						break;

					case Solnelix.Models.PowerUpSuccessType.Success3:
						this.m_ResultText.SetResult(ItemUpResult.DBigSuccess);
						break;

					case Solnelix.Models.PowerUpSuccessType.Success4:
						this.m_ResultText.SetResult(ItemUpResult.SuperSuccess);
						break;
				}

				var concoctButton = this.m_PowerUpBtn.GetComponent<UIButton>();
				// Disabling the state and the collider keeps the button from being tapped while
				// the animation plays.
				concoctButton.SetState(UIButtonColor.State.Disabled, true);
				this.m_SlotController.SetCurrentCraftMaterialEmpty();

				concoctButton.GetComponent<BoxCollider>().enabled = false;

				this.StartCoroutine(this.PowerUpSequence());
			})
			.OnCompleted((result) => 
			{
				// Only a failed request is handled here, by lowering the shield and releasing the
				// locks.
				if (!result.Success)
				{
					GlobalUIController.Instance.EnableNaviShield(false);
					this.EndPowerUp();
				}
			});
		}

		/// <summary>
		/// 強化シーケンス
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator PowerUpSequence()
		{
			// Besides AnimTime and FlashTime, the fixed waits add up to 0.3 + 0.4 + 1.3 + 0.3 =
			// 2.3 seconds.
			GlobalUIController.Instance.HideTopGroup(false);

			this.m_RingController.ResetFillExp();
			this.m_SlotController.UseMaterial();
			yield return new WaitForSeconds(this.m_SlotController.AnimTime);

			GlobalUIController.Instance.EnableNaviShield(false);
			
			this.m_Hatch.Open(false);

			yield return new WaitForSeconds(0.3f);

			this.m_InforDisplay.SetInfor(this.m_Equipment, false);

			this.m_Curtain.Show(false);

			yield return new WaitForSeconds(0.4f);

			this.m_RingController.Flash();
			this.m_RingController.TurnOn();
			yield return new WaitForSeconds(this.m_RingController.FlashTime);

			this.m_ResultText.Show(false);

			yield return new WaitForSeconds(1.3f);

			this.m_ResultText.Hide();

			yield return new WaitForSeconds(0.3f);

			this.m_ResultText.gameObject.SetActive(false);

			// Passes the fractional ring time and the whole level count computed in OnPowerUpTap;
			// ShowPowerUpResult is public and is not called from this sequence.
			this.m_RingController.Set(this.m_LevelUpTime, this.m_LevelUp);
			this.m_RingController.ShowEffect();
		}

		/// <summary>
		/// 結果表示
		/// </summary>
		public void ShowPowerUpResult()
		{
			// Reverses the curtain and hatch from PowerUpSequence and restores the button state
			// and collider.
			this.m_Curtain.Hide();
			this.m_RingController.Flash();
			this.m_Hatch.Open(true);
			
			var concoctButton = this.m_PowerUpBtn.GetComponent<UIButton>();

			concoctButton.SetState(UIButtonColor.State.Normal, true);

			concoctButton.GetComponent<BoxCollider>().enabled = true;

			GlobalUIController.Instance.ShowTopGroup(false);

			this.m_SlotController.EnableTouch(true);
			// May enable the button below max level, but the following lines disable it again,
			// since the slots were emptied after the request.
			this.UpdatePowerUpStatus();

			var clearButton = this.m_PowerUpBtn.GetComponent<UIButton>();

			clearButton.defaultColor = Color.gray;
			clearButton.isEnabled = false;
			this.m_CoinCostLabel.text = "0";

			GlobalUIController.Instance.UpdateCoin();
			
			// Starts the catalogue chain, phases 1 and 2, whose finish leads to phase 10 and
			// EndPowerUp.
			this.m_Phase = 1;
		}

		/// <summary>
		/// スキップボタン出現
		/// </summary>
		public void ShowSkipButton()
		{
			// The mask is also hidden at phase 10, so it never outlasts the end of an upgrade.
			this.m_SkipMask.gameObject.SetActive(true);
		}

		/// <summary>
		/// スキップボタン非出現
		/// </summary>
		public void HideSkipButton()
		{
			this.m_SkipMask.gameObject.SetActive(false);
		}
	}
}
