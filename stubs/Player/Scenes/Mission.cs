// Scene data of the mission screen and Daifugo area, and of the frame the mini-games share (HUD, digits, skills and
// cut-ins, intro, retire). See SceneData.cs.
using System.Linq;
using UnityEngine;
using ZendeTra;

namespace Player
{
	static partial class SceneData
	{
		static void Mission()
		{
			// the boot scene's mission model handle
			var handle = new GameObject("MissionModelHandle");
			handle.transform.SetParent(scene.transform, false);
			handle.AddComponent<MissionModelHandle>();

			// the home's matching button (a class being matched) opens the mission screen on it
			Tap(Field<TopSceneMatching>(Page<TopSceneController>(), "m_MatchingButton").gameObject, Page<TopSceneController>(), "OnMatchingTap");
			// the medicine popups' buy, shop and close buttons (stamina, skill recovery)
			foreach (var medicine in new MedicinePopup[] { Page<StaminaRecoveryPopupController>(), Page<SkillRecoveryPopupController>() })
			{
				Tap(Field<GameObject>(medicine, "m_BuyButton"), medicine, "OnUseMedicineTap");
				Tap(Field<GameObject>(medicine, "m_ShopButton"), medicine, "OnShopTap");
				Tap(NewChild(Field<GameObject>(medicine, "m_Base").transform, "Close"), medicine, "OnCloseTap");
			}
			MissionScreen(Page<MissionSceneController2>());
			ResultPanel(Page<MissionSceneController2>());
			Daifugo(Page<DaifugoSceneController>());
			GameLevels(Page<GameLevelSceneController>(), Page<GameLevelPopupController>());
			// the frame of the other games' pages (their own parts are their areas')
			foreach (var page in new Component[] { Page<MagicalFireSceneController>(), Page<SlotQuizController>(), Page<Bingo.BingoQuizSceneController>(), Page<TruckQuizController>(), Page<PacmanController>(), Page<YokaiSweeperController>() })
				GameFrame(page, Field<MiniGameDefineBase>(page, "m_Define"));
		}

		// the mission screen (the navigation opens MissionSceneController as its subclass MissionSceneController2)
		static void MissionScreen(MissionSceneController screen)
		{
			// the class wheel: one item a class (magical word, truck, slot, daifugo, bingo, pac-pac, yokai) on its rim, a page's
			// width apart (the wheel turns an item a page, the item of the page on top), a tap on it opening its class; its arrows
			var circle = Field<CircleMissionController>(screen, "m_ListMinigameCtrl");
			foreach (Transform child in circle.transform.Cast<Transform>().ToArray()) child.SetParent(circle.transform.parent, false);
			float radius = Screen.width, turn = 2f * (float)System.Math.Asin(0.5f * Screen.width / radius);
			Field<GameObject>(circle, "_centerMissionObject").transform.localPosition = new Vector3(0f, radius, 0f);
			for (int i = 0; i < 7; i++)
			{
				var item = new GameObject("Class" + i);
				item.transform.SetParent(circle.transform, false);
				item.transform.localPosition = new Vector3(radius * Mathf.Sin((i - 1) * turn), radius * Mathf.Cos((i - 1) * turn), 0f);
				item.AddComponent<UISprite>();
				item.AddComponent<BoxCollider>();
				Tap(item, circle, "OnClickMinigameItem");
				Field<UISprite>(item.AddComponent<MissionStateController>(), "_titleSprite").gameObject.AddComponent<TweenScale>();
			}
			Tap(Field<UIButton>(circle, "_leftArrow").gameObject, circle, "LeftButtonClicked");
			Tap(Field<UIButton>(circle, "_rightArrow").gameObject, circle, "RightButtonClicked");
			// (the panel scrolls a screen's width a class, sideways, the second class in the middle at first; a page for each class)
			var slider = Field<UIPanel>(circle, "_sliderPanel").gameObject;
			slider.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
			slider.AddComponent<UICenterOnChild>();
			for (int i = 0; i < 7; i++)
			{
				var page = new GameObject("Page" + i);
				page.transform.SetParent(slider.transform, false);
				page.transform.localPosition = new Vector3((i - 1) * Screen.width, 0f, 0f);
			}

			// the matching: its ready button (the brown button under its label) and back button, its time counter's digits, the
			// four player slots
			var matching = Field<MissionMatchingController>(screen, "m_MatchingController");
			Tap(Field<UISprite>(matching, "m_ReadyBack").gameObject, matching, "OnReadyTap");
			Tap(Field<GameObject>(matching, "m_BackButton"), matching, "OnBackTap");
			var counter = Field<TimeDisplayController>(matching, "m_TimeCounter");
			Child<UIGrid>(counter, "m_Grid");
			Set(counter, "m_NumberPrefab", Digit());
			Set(matching, "m_Slots", Enumerable.Range(0, 4).Select(i =>
			{
				var slot = new GameObject("Slot" + i);
				slot.transform.SetParent(matching.transform, false);
				var c = slot.AddComponent<MatchingSlot>();
				Fill(slot, 4);
				return c;
			}).ToArray());

			// the team's avatars on the screen and in the matching
			var chara = AvatarPrefab();
			Set(Field<MissionCharaAvatar>(screen, "m_Charas"), "m_CharaPrefab", chara);
			Set(Field<MissionCharaAvatar>(matching, "m_Charas"), "m_CharaPrefab", chara);

			// the class's mission list: its item prefab, scroll view and bar; the class's close button, the detail's start and back
			var classes = Field<MinigameClassController>(screen, "m_ClassController");
			Tap(NewChild(Field<GameObject>(classes, "m_Root").transform, "Close"), classes, "OnCloseTap");
			Tap(NewChild(Field<GameObject>(classes, "m_DetailObject").transform, "Start"), classes, "OnStartTap");
			Tap(NewChild(Field<GameObject>(classes, "m_DetailObject").transform, "Back"), classes, "OnDetailBackTap");
			var list = Field<MissionListController>(classes, "m_MissionList");
			var missionItem = Shelved("MissionItem", typeof(MissonItemController));
			Set(missionItem.GetComponent<MissonItemController>(), "m_Widget", missionItem.transform.Find("m_Widget").gameObject.AddComponent<UISprite>());
			Set(list, "m_Prefab", missionItem);
			Child<UIScrollView>(list, "m_ScrollView");
			Child<UIScrollBar>(list, "m_SrollBar");
			Set(list, "m_Class", classes);
			// (the list's detail, which a mission's item leaves for and comes back from, is the class panel's)
			Object.DestroyImmediate(Field<GameObject>(list, "m_DetailObject"));
			Set(list, "m_DetailObject", Field<GameObject>(classes, "m_DetailObject"));

			// the classroom's platforms and its three NPC avatars
			Set(screen, "m_PlatformPosition", Enumerable.Repeat(Vector3.zero, 7).ToList());
			Set(screen, "m_NPCs", Enumerable.Range(0, 3).Select(i =>
			{
				var npc = Object.Instantiate(chara);
				npc.name = "NPC" + i;
				npc.transform.SetParent(screen.transform, false);
				return npc.GetComponent<AvatarController>();
			}).ToArray());
		}

		// the result panel that the mission screen opens after a game: the statistics with the item board, the normas with
		// their stamp card, the team mates to befriend and thank
		static void ResultPanel(MissionSceneController screen)
		{
			var panel = Prefab("ResultPanel", typeof(MissionResultController));
			Fill(panel, 6);
			foreach (var b in panel.GetComponentsInChildren<MissionGetItemBoardController>(true)) b.gameObject.AddComponent<UIWidget>();
			panel.GetComponentInChildren<MissionResultStatisticsController>(true).gameObject.AddComponent<UIWidget>();
			var addFriend = panel.GetComponentInChildren<MissionAddFriendController>(true);
			addFriend.gameObject.AddComponent<UIWidget>();
			// (its next button; a mate's thanks toggle and friend request button)
			Tap(Field<GameObject>(panel.GetComponent<MissionResultController>(), "m_NextButton"), panel.GetComponent<MissionResultController>(), "OnNextTap");
			foreach (var item in panel.GetComponentsInChildren<MissionAddFriendItem>(true))
			{
				Set(item, "m_MissionAddFriendController", addFriend);
				Field<UIToggle>(item, "m_ThankToggle").onChange.Add(new EventDelegate(item, "OnThanksClick"));
				Tap(Field<UIButton>(item, "m_AddFriendButton").gameObject, item, "SendFriendRequest");
			}
			foreach (var n in panel.GetComponentsInChildren<NumberDisplayController>(true)) Set(n, "m_NumberPrefab", Digit());
			var quota = panel.GetComponentInChildren<MissionQuotaController>(true);
			var quotaItem = Prefab("QuotaItem", typeof(QuotaItemController), typeof(Animation));
			Fill(quotaItem, 6);
			Set(quota, "m_ItemPrefab", quotaItem);
			var card = Prefab("BonusCard", typeof(QuotaBonusCardsController), typeof(UIPanel), typeof(Animation));
			Fill(card, 6);
			Set(card.GetComponent<QuotaBonusCardsController>(), "m_Stamps", Enumerable.Range(0, 5).Select(i =>
			{
				var stamp = new GameObject("Stamp" + i);
				stamp.transform.SetParent(card.transform, false);
				var c = stamp.AddComponent<GoodStampController>();
				Fill(stamp, 4);
				return c;
			}).ToArray());
			Set(quota, "m_BonusCardPrefab", card);
			var getItem = Prefab("GetItem", typeof(MissionGetItemController));
			Fill(getItem, 6);
			Set(panel.GetComponentInChildren<MissionGetItemBoardController>(true), "m_ItemPrefab", getItem);
			Set(screen, "m_ResultPanelPrefab", panel);
		}

		// the Daifugo page: its define's HUD and players' states, the desk's cards, the battle cut-in, the round's result
		static void Daifugo(DaifugoSceneController page)
		{
			Child<MinigameMultiHUD>(page.m_Define, "m_MinigameHUD");
			var status = Shelved("PlayerState", typeof(WesternDaifugoPlayerState));
			Fill(status, 6);
			Set(page.m_Define, "m_PlayerStatusPrefab", status);
			var card = Shelved("Card", typeof(CardBase));
			OwnCollider(card.GetComponent<CardBase>());
			Fill(card, 6);
			Set(page.m_Desk, "m_CardPrefab", card);
			// (the parts that hold one of the page's own objects: the characters, the desk's effects)
			var effects = page.m_Desk.m_EffectCtrl;
			Link(page.m_TurnManager, "m_CharaCtrl", Field<DaifugoCharacterController>(page, "m_CharaCtrl"));
			Link(Child<DaifugoResultController>(page, "m_ResultCtrl"), "m_EffectCtrl", effects);
			Link(Child<DaifugoEvolEffect>(effects, "m_EvolEffect"), "m_EvolWarning", Child<EvolutionWarningEffect>(effects, "m_EvolWarning"));
			Fill(page.gameObject, 8);
			OwnCollider(Field<DaifugoDecideButton>(page.m_TurnManager, "m_DecideBtn"));
			GameFrame(page, page.m_Define);
			// the battle cut-in: the losers' balloon prefab, the winner's name label
			var battle = Field<DaifugoCutInController>(page, "m_BattleCtrl");
			foreach (var loser in Field<DaifugoCutInAvatar[]>(battle, "m_LoseAvatar")) Field<GameObject>(loser, "m_BallonPrefab").AddComponent<BombBalloon>();
			var name = new GameObject("Name");
			name.transform.SetParent(battle.transform, false);
			Field<UIWidget[]>(battle, "m_Additional")[2] = name.AddComponent<UILabel>();
			// the round result's winner avatar with its animations
			var winner = Field<AvatarController>(Field<DaifugoResultController>(page, "m_ResultCtrl"), "m_WinAvatar").gameObject;
			winner.AddComponent<CharacterAnimeController>().charaObj = winner;
			foreach (var a in page.GetComponentsInChildren<AvatarController>(true)) Rig(a);
			foreach (var firework in page.GetComponentsInChildren<PaperFireworkAnim>(true))
				foreach (var paper in Field<GameObject[]>(firework, "m_Children")) paper.AddComponent<UISprite>();
			// the effects the page holds hidden until the game shows them
			foreach (var hidden in new[] { Field<DaifugoEvolEffect>(effects, "m_EvolEffect").gameObject, Field<GameObject>(Field<EvolutionWarningEffect>(effects, "m_EvolWarning"), "m_Evolution"), Field<GameObject>(effects, "m_Pass"), Field<GameObject>(effects, "m_Alert"), Field<GameObject>(effects, "m_TiedMark") })
				hidden.SetActive(false);
			Animations(page.gameObject);
			Animations(status);
		}

		// the game-level page (the classes as plants, five a banner page on its grid) and the level popup of a class with
		// its thanks list
		static void GameLevels(GameLevelSceneController page, GameLevelPopupController popup)
		{
			var level = Field<GameLevelPageController>(page, "m_GameLevel");
			var plants = Shelved("PlantPage", typeof(GamePlantPage));
			Set(plants.GetComponent<GamePlantPage>(), "m_Plants", Enumerable.Range(0, 5).Select(i =>
			{
				var plant = new GameObject("Plant" + i);
				plant.transform.SetParent(plants.transform, false);
				return plant.AddComponent<GamePlantSet>();
			}).ToList());
			Set(Field<Teldanor.UIPrefabReference>(level, "m_Prefabs"), "m_Prefabs", new[] { plants });
			var banner = Field<GameObject>(level, "m_BannerBase");
			banner.AddComponent<UIGrid>();
			banner.AddComponent<UICenterOnChild>();
			Fill(popup.gameObject, 8);
			Tap(NewChild(popup.transform, "Back"), popup, "OnBackTap");
			foreach (var a in popup.GetComponentsInChildren<AvatarController>(true)) Rig(a);
			var cell = Prefab("ThankCell", typeof(GameLevelCellController));
			Fill(cell, 6);
			var check = Field<UIToggle>(cell.GetComponent<GameLevelCellController>(), "_checkBoxToggle").gameObject;
			check.AddComponent<BoxCollider>();
			check.AddComponent<UIButton>();
			Set(Field<GameLevelInfoController>(popup, "m_DisplayController"), "_thankPrefab", cell);
		}

		// the frame the mini-games share, on a game's page: its define's HUD with the skill bar (its buttons, the recovery
		// button, the skill cut-in prefab), the retire button and the load cover's animation; the guide's intro, start and
		// time-up animations; the number displays' digits
		static void GameFrame(Component page, MiniGameDefineBase define)
		{
			// (a one-player game's HUD and skill bar, or those of the games played in a team)
			var hud = define is MiniGameSingleDefine ? (MinigameHUDBase)Child<MinigameSingleHUD>(define, "m_MinigameHUD") : Child<MinigameMultiHUD>(define, "m_MinigameHUD");
			var skills = hud is MinigameSingleHUD ? (SkillUIBase)Child<SkillNoPopupUI>(hud, "m_Skill") : Child<SkillUI>(hud, "m_Skill");
			if (skills is SkillUI) Link(Child<SkillDescriptionPopup>(skills, "m_DescriptionPopup"), "m_HUDCtrl", hud);
			Fill(hud.gameObject, 6);
			Field<UIButton>(skills, "m_RecoverButton").gameObject.AddComponent<BoxCollider>();
			// (the retire button, the recovery button, the skill description's use, close and shield)
			Tap(Field<Collider>(hud, "m_RetireButtonColl").gameObject, hud, "OnRetire");
			Tap(Field<UIButton>(skills, "m_RecoverButton").gameObject, skills, "RecoverySkillTap");
			if (skills is SkillUI)
			{
				foreach (var button in Field<SkillButton[]>(skills, "m_SkillButtons")) OwnCollider(button);
				var description = Field<SkillDescriptionPopup>(skills, "m_DescriptionPopup");
				Tap(Field<UIButton>(description, "m_ActiveBtn").gameObject, description, "OnActiveTap");
				Tap(Field<GameObject>(description, "m_CloseBtn"), description, "OnCloseTap");
				Tap(Field<UISprite>(description, "m_Shadow").gameObject, description, "OnShieldTap");
			}
			var cutIn = Shelved("SkillCutIn", typeof(SkillCutInController));
			Fill(cutIn, 6);
			Animations(cutIn);
			Set(skills, "m_CutInPrefab", cutIn);
			Field<GameObject>(hud, "m_LoadCover").AddComponent<Animation>();
			foreach (var guide in page.GetComponentsInChildren<MinigameGuideController>(true))
			{
				var intro = Prefab("MissionIntro", typeof(MissionIntroAnim));
				Fill(intro, 6);
				Set(guide, "m_MissionIntroPrefab", intro);
				Field<GameObject>(guide, "m_StartAnimPrefab").AddComponent<ScaleInAnim>();
				Field<GameObject>(guide, "m_StartAnimPrefab").AddComponent<ScaleOutAnim>();
				Field<GameObject>(guide, "m_TimeUpPrefab").AddComponent<ScaleInAnim>();
			}
			foreach (var n in page.GetComponentsInChildren<NumberDisplayController>(true)) Set(n, "m_NumberPrefab", Digit());
		}

		// the legacy Animation the art gives each object under root (its clips are art: blank here); the HP gauges' effect
		static void Animations(GameObject root)
		{
			foreach (var t in root.GetComponentsInChildren<Transform>(true))
				if (t.GetComponent<Animation>() == null) t.gameObject.AddComponent<Animation>();
			foreach (var g in root.GetComponentsInChildren<MiniGameHPGauge>(true))
				if (Field<GameObject>(g, "m_HPGaugeEffect").GetComponent<ParticleSystem>() == null) Field<GameObject>(g, "m_HPGaugeEffect").AddComponent<ParticleSystem>();
		}

		// a part that a tap goes to: its collider field is its own collider (off, it refuses the tap), its blank placeholder gone
		static void OwnCollider(Component part)
		{
			Link(part, "m_BoxCollider", part.GetComponent<BoxCollider>() ?? part.gameObject.AddComponent<BoxCollider>());
		}

		// the sprite-digit prefab of the scenes' number displays
		static GameObject Digit()
		{
			return Prefab("Digit", typeof(UISprite));
		}

		// the scenes' avatar prefab: its sprite rig, its animations
		static GameObject AvatarPrefab()
		{
			var chara = Shelved("Chara", typeof(AvatarController), typeof(Animation), typeof(CharacterAnimeController));
			Rig(chara.GetComponent<AvatarController>());
			chara.GetComponent<CharacterAnimeController>().charaObj = chara;
			return chara;
		}
	}
}
