// Scene data of the boot, core and net area: the title, registration, the home screen and the global UI, the common
// popups. See SceneData.cs.
using System.Linq;
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void Home()
		{
			// the title: the tap area over the screen (the start), the menu button, the Google sign-in button
			var title = Page<ZendeTra.TitleSceneController>();
			Tap(NewChild(title.transform, "TapArea"), title, "onClickButton");
			Tap(NewChild(title.transform, "Menu"), title, "OnMenuTap");
			Tap(Field<GameObject>(title, "SignInBtn"), title, "OnGoogleSignInTap");

			// registration: the name typed into an input over the page's name label; the OK button
			var registration = Page<ZendeTra.RegistrationScene>();
			var name = Field<UILabel>(registration, "m_NameInputLabel");
			InputOn(name.gameObject.AddComponent<UIInput>(), name);
			var ok = Field<GameObject>(registration, "m_OKButton");
			Tap(ok, registration, "OnOkTap");
			ok.AddComponent<UISprite>();
			// the avatar and random-name buttons by the input; the confirm step's register and reset buttons
			foreach (var b in new[] { "m_InputContainer:Avatar", "m_InputContainer:Random", "m_ResultContainer:Reg", "m_ResultContainer:Reset" })
				Tap(NewChild(Field<GameObject>(registration, b.Split(':')[0]).transform, b.Split(':')[1]), registration, "On" + b.Split(':')[1] + "Tap");
			// the avatar the player sets (random or made), drawn on its rig
			Rig(Field<AvatarController>(registration, "m_AvatarController"));

			// the common popups' buttons: yes and no (their labels on them) of CommonPopupController's, the rows of one, two
			// (side by side or stacked) buttons of NewCommonPopupController's, on each popup built on them (one OK button where
			// the popup sets its own content)
			foreach (var type in typeof(CommonPopupController).Assembly.GetTypes().Where(t => !t.IsAbstract && (typeof(CommonPopupController).IsAssignableFrom(t) || typeof(NewCommonPopupController).IsAssignableFrom(t))))
			{
				var popup = (PopupBase)typeof(SceneData).GetMethod("Page", Instance | System.Reflection.BindingFlags.Static).MakeGenericMethod(type).Invoke(null, null);
				if (popup is CommonPopupController)
					foreach (var b in new[] { "Yes", "No" })
					{
						var button = Tap(Field<GameObject>(popup, "m_" + b + "Button"), popup, "On" + b + "Tap");
						button.transform.SetParent(Field<GameObject>(popup, "m_ButtonGroup").transform, false);
						Field<UILabel>(popup, "m_" + b + "ButtonTitle").transform.SetParent(button.transform, false);
						Field<UISprite>(popup, b == "Yes" ? "m_YesButtonBackground" : "m_NoButtonnBackground").transform.SetParent(button.transform, false);
					}
				var table = popup is NewCommonPopupController ? Field<NewCommonPopupTable>(popup, "m_Table") : null;
				if (table == null || Field<GameObject[]>(table, "m_Buttons").Length > 0) continue;
				// its icons: the prefab of each icon type by the type's number (coupon, player banner, equipment, shop item, review
				// banner, campaign alert, campaign announcement with its prize's icon, room item, item), set in the icons' parent
				var icons = new[] { typeof(SpriteController), typeof(PlayerBannerController), typeof(EquipmentIconController), typeof(GameItemIconController), typeof(NewCommonPopupBanner),
					typeof(GameItemIconController), typeof(AnnounceCell), typeof(MyRoomFurnitureIcon), typeof(GameItemIconController) }.Select(t => Shelved(t.Name, t)).ToArray();
				Fill(icons[6], 3);
				Set(Field<Teldanor.UIPrefabReference>(Field<GameObject>(table, "m_Icons").AddComponent<NewCommonPopupIcons>(), "m_Prefabs"), "m_Prefabs", icons);
				Field<GameObject>(table, "m_Costs").AddComponent<NewCommonPopupCosts>();	// what it costs and what the player has
				Field<GameObject>(table, "m_Possess").AddComponent<NewCommonPopupCosts>();
				var rows = type.GetMethod("OnSet").DeclaringType == typeof(NewCommonPopupController) ? new[] { "Hori", "Vert", "One" } : new[] { "One" };
				Set(table, "m_Buttons", rows.Select(row =>
				{
					var buttons = NewChild(table.transform, row).AddComponent<NewCommonPopupButtons>();
					Set(buttons, "m_Buttons", Enumerable.Range(1, row == "One" ? 1 : 2).Select(i => Tap(NewChild(buttons.transform, "Button" + i), popup, "OnClickButton" + i).AddComponent<NewCommonPopupButton>().GetComponent<UIButton>()).ToArray());
					return buttons.gameObject;
				}).ToArray());
			}

			// the title menu's list, and the one cell prefab list of every common scroll list, by CellType: the partners (a friend
			// cell, Social.cs), coupon log, title menu, circle news, my room's nice history and gacha machine rows, each with its
			// cell controller
			var list = Page<CommonScrollListPopupSceneController>();
			Field<GameObject>(list, "m_Parent").AddComponent<UITable>();
			Set(Field<Teldanor.UIPrefabReference>(list, "m_ListPrefab"), "m_Prefabs", new[] {
				FriendCell<PartnerCellController>(), Shelved("CouponLogCell", typeof(CouponLogCellController)),
				Shelved("TitleMenuCell", typeof(UITableViewCell), typeof(TitleMenuCellController)), Shelved("CircleNewsCell", typeof(CircleNewsCellController)),
				Shelved("MyRoomNiceCell", typeof(MyRoomNiceHistoryCellController)), Shelved("GachaChasissCell", typeof(GachaChasissListBannerController)) });
			Taps(Field<GameObject>(list, "m_Base"), list, "Back:OnBackTap");
			// the yes buttons that act: the name change's and the friend invitation's send, the forced update's store link;
			// the campaign code's send button
			foreach (var popup in new PopupBase[] { Page<ZendeTra.MenuChangeNamePopup>(), Page<ZendeTra.MenuFriendInvitePopup>(), Page<ZendeTra.ForceUpdatePopup>() })
			{
				var yes = Field<GameObject>(popup, "m_YesButton").GetComponent<UIButton>();
				yes.onClick.Clear();
				Tap(yes.gameObject, popup, popup is ZendeTra.MenuChangeNamePopup ? "OnChangeClick" : popup is ZendeTra.ForceUpdatePopup ? "OnUpdateTap" : "OnSendClick");
			}
			var code = Page<ZendeTra.MenuBeforeLoginPopup>();
			Tap(Field<UIButton>(code, "_sendButton").gameObject, code, "OnSendClick");
			// the agreement popup's buttons (agree, the terms, the privacy policy)
			var agreement = Page<ZendeTra.AgreementPopup>();
			foreach (var b in new[] { "agree:OnAgreeClick", "text:OnTextClick", "privacy:OnPrivacyClick" }) Tap(Field<UIButton>(agreement, "_" + b.Split(':')[0] + "Button").gameObject, agreement, b.Split(':')[1]);
			// the data transfer popup's send button
			var transfer = Page<ZendeTra.DataTransferPopup>();
			Tap(Field<UIButton>(transfer, "_sendButton").gameObject, transfer, "OnSendClick").AddComponent<UISprite>();
			// the appeal mark's and item's OK button; the data migration code's copy and mail buttons
			var item = Page<ZendeTra.SimpleGetItemPopup>();
			Taps(Field<GameObject>(item, "m_Base"), item, "OK:OnOkTap");
			var entry = Page<DataMigrationEntryPopupController>();
			Taps(entry.gameObject, entry, "Copy:OnCopyClick", "Mail:OnMailClick");

			// the menu page: its root item, the main menu table, and the items its rows push (by their Resources path), each
			// a navigation item carrying its table or cell, the tables' cell prefabs
			var root = Field<UINavigationItem>(Page<ZendeTra.MenuPage>(), "_rootNavigationItem").gameObject;
			root.AddComponent<NavigationItemIndentifier>();
			CellPrefab(root.AddComponent<MainMenuTableViewController>(), typeof(MainMenuCellController));
			NavItem("Menu/OptionNavItem", typeof(OptionMenuCellController));
			// the nickname's change button; the friend code's input (its submit), the own code's copy and share buttons
			var nickname = NavItem("Menu/NicknameNavItem", typeof(NicknameCellController));
			Taps(nickname, nickname.GetComponent<NicknameCellController>(), "Change:OnChangeClick");
			var invite = NavItem("Menu/FriendInviteNavItem", typeof(FriendInviteCellController)).GetComponent<FriendInviteCellController>();
			Field<UIInput>(invite, "_friendCodeInput").onSubmit.Add(new EventDelegate(invite, "OnInputFinished"));
			Taps(invite.gameObject, invite, "Copy:OnClickCopy", "Facebook:OnShareToFaceBook", "Twitter:OnShareToTwitter", "Line:OnShareToLine");
			CellPrefab(NavItem("Menu/CampaignCpdeTableViewController").GetComponent<BaseMenuTableViewController>(), typeof(CampaignCodeCellController));
			CellPrefab(NavItem("Menu/ChangeDeviceTableViewController").GetComponent<BaseMenuTableViewController>(), typeof(BaseMenuCellController));
			NavItem("Menu/LongTextNavItemController");
			// the transfer's send button, the password's issue button and the issued password's copy and mail buttons
			var send = NavItem("Menu/DataMigrationNavItem", typeof(DataMigrationCellController));
			Taps(send, send.GetComponent<DataMigrationCellController>(), "Send:OnSendClick");
			var password = NavItem("Menu/PasswordSendNavItem", typeof(PasswordSendCellController));
			Taps(password, password.GetComponent<PasswordSendCellController>(), "Issue:UpdateCellData", "Copy:OnCopyClick", "Mail:OnMailClick");
			var help = NavItem("Menu/HelpMenuTableViewController").GetComponent<HelpMenuTableViewController>();
			CellPrefab(help, typeof(HelpCellController), "_prefabHelpTitleCell");
			var faq = NavItem(null, typeof(FAQNavItem));
			Link(help, "_prefabFAQWebViewNavItem", faq);
			var faqTable = Field<FAQMenuTableViewController>(faq.GetComponent<FAQNavItem>(), "_tableView");
			faqTable.gameObject.AddComponent<NavigationItemIndentifier>();
			CellPrefab(faqTable, typeof(BaseMenuCellController));
			var answer = NavItem(null, typeof(FAQWebViewNavItem)).GetComponent<FAQWebViewNavItem>();
			Link(faqTable, "_prefabFAQWebViewNavItem", answer.gameObject);
			CellPrefab(answer, typeof(FAQTextCellController), "_prefabTextCell");
			CellPrefab(answer, typeof(FAQImageCellController), "_prefabImageCell");
			CellPrefab(answer, typeof(FAQLinkCellController), "_prefabLinkCell");
			CellPrefab(NavItem("Menu/OtherMenuTableViewController").GetComponent<BaseMenuTableViewController>(), typeof(BaseMenuCellController));
			NavItem("Menu/RichTextNavItem", typeof(RichTextNavItem));

			// the notification detail tables' cells (text, image, button, game item): the maintenance screen's message, the
			// notification detail popup's; the maintenance screen's NPC and its animation
			var maintenance = Page<MaintenanceSceneController>();
			foreach (var detail in new[] { Field<NotificationDetailTableView>(maintenance, "m_NotificationMessage"), Field<NotificationDetailTableView>(Page<ZendeTra.NotificationDetailPopup>(), "_notiTableViewController") })
			{
				CellPrefab(detail, typeof(FAQTextCellController), "_prefabTextCell");
				CellPrefab(detail, typeof(NotiImgCellController), "_prefabImageCell");
				var link = CellPrefab(detail, typeof(NotiButtonCellController), "_prefabButtonCell");
				Tap(link, link.GetComponent<NotiButtonCellController>(), "OnButtonClick");
				CellPrefab(detail, typeof(NotiGameItemCellController), "_prefabItemCell");
			}
			Field<NPC>(maintenance, "m_NPC").gameObject.AddComponent<CharacterAnimeController>().charaObj.AddComponent<Animation>();
			Tap(Field<UIButton>(maintenance, "m_Banner").gameObject, maintenance, "OnClickWeb");
			// data migration: the record's register button, the code button
			var migration = Page<DataMigrationSceneController>();
			Taps(migration.gameObject, migration, "Regist:OnClickRegist");
			Tap(Field<UIButton>(migration, "m_CodeButton").gameObject, migration, "OnClickCode");

			// room select: its back button, the world banners' grid and its page prefab of world buttons, the room list table and its room cell
			var roomSelect = Page<RoomSelectSceneController>();
			Taps(roomSelect.gameObject, roomSelect, "Back:OnBackBtnTap");
			var world = Field<WorldSelect>(roomSelect, "m_WorldSelect");
			var worlds = Shelved("WorldButtonPage", typeof(WorldButtonPage));
			// the world tabs, as many as a page sets (WorldButtonPage.PageSet): one chosen, a tap on it keeps it
			Set(worlds.GetComponent<WorldButtonPage>(), "m_Buttons", Enumerable.Range(1, WorldButtonPage.PageSet).Select(i =>
			{
				var tab = NewChild(worlds.transform, "World" + i).AddComponent<UIToggle>();
				tab.group = 1;
				return tab.gameObject.AddComponent<WorldButton>();
			}).ToList());
			Link(world, "m_Prefab", worlds);
			Field<GameObject>(world, "m_BannerBase").AddComponent<UIGrid>().gameObject.AddComponent<UICenterOnChild>();
			var rooms = Field<RoomListTable>(world, "m_RoomListTable");
			rooms.gameObject.AddComponent<UITable>().gameObject.AddComponent<UIScrollView>();
			Set(Child<Teldanor.UIPrefabReference>(rooms, "m_Prefabs"), "m_Prefabs", new[] { Shelved("RoomCell", typeof(RoomCell)) });

			// the global UI's popups (shortcut, community)
			var global = SceneObject<GlobalUIController>();
			var shortcut = NewChild<GlobalUIShortcutPopupController>(global);
			var commu = NewChild<GlobalUICommuPopupController>(global);
			Set(global, "m_Popups", new GlobalUIPopupBaseController[] { shortcut, commu });
			// their buttons (named as the global UI enables them), the shield behind them that closes them
			Set(shortcut, "m_Buttons", new[] { "Mission", "Team", "Gacha", "Shop", "Museum", "Coupon", "MyRoom", "Circle", "Friend", "Catalogue", "Menu:OnMenuButtonTap", "GBBoard:OnGBTap" }
				.Select(b => Tap(NewChild(shortcut.transform, b.Split(':')[0]), shortcut, b.Contains(":") ? b.Split(':')[1] : "On" + b + "Tap").GetComponent<UIButton>()).ToArray());
			Set(commu, "m_Buttons", new[] { "Friend", "Talk" }.Select(b => Tap(NewChild(commu.transform, b), commu, "On" + b + "Tap").GetComponent<UIButton>()).ToArray());
			Tap(Field<GameObject>(global, "m_PopupShield"), global, "OnPopupShieldTap");
			// its groups inside the UI group: the header (title, marquee, home button), the back button and coins, the footer
			var ui = Field<GameObject>(global, "m_UIGroup").transform;
			foreach (var group in new[] { "m_TopGroup", "m_LeftGroup", "m_BottomGroup" }) Field<Transform>(global, group).SetParent(ui, false);
			var top = Field<Transform>(global, "m_TopGroup");
			Field<Transform>(global, "m_TitleObj").SetParent(top, false);
			Field<UISprite>(global, "m_TitleSprite").transform.SetParent(Field<Transform>(global, "m_TitleObj"), false);
			Field<UILabel>(global, "m_TitleLabel").transform.SetParent(Field<Transform>(global, "m_TitleObj"), false);
			Field<GameObject>(global, "m_MarqueeObj").transform.SetParent(top, false);
			Field<UILabel>(global, "m_Marquee").transform.SetParent(Field<GameObject>(global, "m_MarqueeObj").transform, false);
			Tap(Field<GameObject>(global, "m_HomeBtn"), global, "OnHomeBtnTap").transform.SetParent(top, false);
			var left = Field<Transform>(global, "m_LeftGroup");
			Tap(Field<Transform>(global, "m_BackBtn").gameObject, global, "OnBackBtnTap").transform.SetParent(left, false);
			var coins = Field<Transform>(global, "m_CoinBanner");
			coins.SetParent(left, false);
			Field<UILabel>(global, "m_Coin").transform.SetParent(coins, false);
			var plus = Field<UIButton>(global, "m_CoinPlus");
			plus.transform.SetParent(coins, false);
			Tap(plus.gameObject, plus.gameObject.AddComponent<ShopPlusBtnController>(), "OnGoToShopCoinPage");
			var footer = Field<Transform>(global, "m_FooterGroup");
			footer.SetParent(Field<Transform>(global, "m_BottomGroup"), false);
			Set(global, "m_Buttons", new[] { "MyChara", "Shortcut", "Comu", "Menu" }.Select(n => Tap(NewChild(footer, n), global, "On" + n + "ButtonTap")).ToArray());

			// the home: its daily bonus squares, its banners, its characters' animations, the player's avatar, the NPCs (rig and
			// animations, as a lobby player takes them) and their name tags
			var home = Page<ZendeTra.TopSceneController>();
			var bonus = home.gameObject.AddComponent<DailyBonusController>();
			// its buttons: the spots on the background, the room, the coin and diamond pluses, the catalogue, the gift box,
			// the daily button, the notification bar
			var spots = Field<TopSceneBackgroundController>(home, "m_BackgroundCtrl");
			Set(spots, "m_Buttons", new[] { "College:OnMissionTap", "Gacha:OnGachaTap", "Museum:OnMuseumTap", "Shop:OnShopTap", "Team:OnTeamTap", "Coupon:OnBoardTap" }
				.Select(s => Tap(NewChild(Field<GameObject>(spots, "m_BG").transform, s.Split(':')[0]), home, s.Split(':')[1])).ToArray());
			// the daily bonus squares' places on the background (location 1 first) and the square prefab a place takes
			Set(bonus, "m_Parents", Enumerable.Range(1, 5).Select(i => NewChild(Field<GameObject>(spots, "m_BG").transform, "Location" + i, typeof(UIWidget))).ToArray());
			Link(bonus, "m_ItemPrefab", Shelved("DailyBonusItem", typeof(BoxCollider), typeof(UIWidget), typeof(DailyBonusItem)));
			// the banners (a texture a banner opening its transfer, a light a page) in a centred grid
			var banners = NewChild<TopSceneBannerController>(home, "Banner");
			Link(banners, "m_BannerPrefab", Shelved("Banner", typeof(UITexture), typeof(TopBanner)));
			Link(banners, "m_PagePrefab", Shelved("Light", typeof(UISprite)));
			Field<GameObject>(banners, "m_BannerBase").AddComponent<UIGrid>().gameObject.AddComponent<UICenterOnChild>();
			Field<GameObject>(banners, "m_Page").AddComponent<UIGrid>();
			Tap(Field<UIButton>(home, "m_RoomButton").gameObject, home, "OnRoomTap");
			Tap(Field<UIButton>(home, "m_CoinPlus").gameObject, Field<UIButton>(home, "m_CoinPlus").gameObject.AddComponent<ShopPlusBtnController>(), "OnGoToShopCoinPage");
			Tap(Field<UIButton>(home, "m_DiamondPlus").gameObject, Field<UIButton>(home, "m_DiamondPlus").gameObject.AddComponent<ShopPlusBtnController>(), "OnGoToShopDiamondPage");
			Tap(Field<GameObject>(home, "m_DataMigration"), home, "OnDataMigTap");
			NewChild(home.transform, "Catalogue").AddComponent<MenuButtonController>();
			NewChild(home.transform, "GiftBox").AddComponent<GiftBoxPresentBtnController>();
			NewChild(home.transform, "DailyButton").AddComponent<DailyButtonController>();
			Field<GameObject>(home, "m_Notification").AddComponent<NotificationBar>();
			foreach (var chara in home.GetComponentsInChildren<CharacterAnimeController>(true))
				if (chara.charaObj != null && chara.charaObj.GetComponent<Animation>() == null) chara.charaObj.AddComponent<Animation>();
			var player = Field<AvatarController>(Field<TopSceneCharacter>(home, "m_CharaCtrl"), "m_AvatarCtrl");
			Rig(player);
			var npcs = Field<NPCManager>(home, "m_NPCManager");
			Set(npcs, "m_Player", player.gameObject);
			var npc = Field<GameObject>(npcs, "m_NPCPrefab");
			Rig(npc.AddComponent<AvatarController>());
			npc.AddComponent<NPC>();
			npc.AddComponent<CharacterAnimeController>().charaObj.AddComponent<Animation>();
			var tag = Field<GameObject>(npcs, "m_TagPrefab").AddComponent<CharaInfo>();
			OnBase<Teldanor.AnimationHelper>(Field<UILabel>(tag, "_message"));
			OnBase<Teldanor.AnimationHelper>(Field<UISprite>(tag, "_stamp"));

			// the avatar thumbnails' camera rig and its sample textures
			var thumbs = SceneObject<LiveThumbTexture>();
			Rig(Field<AvatarController>(thumbs, "m_AvatarController"));
			Set(thumbs, "m_Sample", new Texture2D(300, 300));
			Set(thumbs, "m_SmallSample", new Texture2D(50, 50));
		}

		// a menu navigation item: the prefab at a Resources path (or a new one) carrying its item, identifier and parts
		static GameObject NavItem(string path, params System.Type[] parts)
		{
			var item = path != null ? Resources.Load<GameObject>(path) : Prefab(parts[0].Name);
			foreach (var part in new[] { typeof(UINavigationItem), typeof(NavigationItemIndentifier) }.Concat(parts))
				if (item.GetComponent(part) == null) item.AddComponent(part);
			return item;
		}

		// a table's cell prefab, carrying the cell's controller
		static GameObject CellPrefab(Component table, System.Type cell, string field = "_prefabTableViewCell")
		{
			var prefab = Shelved(cell.Name, cell);
			Link(table, field, prefab);
			return prefab;
		}

		// new buttons on the parent ("Name:Handler"), each tap calling that handler of the target's
		static void Taps(GameObject parent, MonoBehaviour target, params string[] buttons)
		{
			foreach (var b in buttons) Tap(NewChild(parent.transform, b.Split(':')[0]), target, b.Split(':')[1]);
		}

		// a button whose tap calls a handler of the scene's (its UIButton's On Click list)
		static GameObject Tap(GameObject button, MonoBehaviour target, string handler)
		{
			(button.GetComponent<UIButton>() ?? button.AddComponent<UIButton>()).onClick.Add(new EventDelegate(target, handler));
			return button;
		}
	}
}
