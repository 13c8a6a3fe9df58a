// Scene data of the boot, core and net area: the title, registration, the home screen and the global UI, the common
// popups. See SceneData.cs.
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void Home()
		{
			// the title's sign-in button
			Field<GameObject>(Page<ZendeTra.TitleSceneController>(), "SignInBtn").AddComponent<UIButton>();

			// registration: the name typed into an input over the page's name label; the OK button
			var registration = Page<ZendeTra.RegistrationScene>();
			var name = Field<UILabel>(registration, "m_NameInputLabel");
			InputOn(name.gameObject.AddComponent<UIInput>(), name);
			var ok = Field<GameObject>(registration, "m_OKButton");
			ok.AddComponent<UIButton>();
			ok.AddComponent<UISprite>();

			// the global UI's popups (shortcut, community)
			var global = SceneObject<GlobalUIController>();
			Set(global, "m_Popups", new GlobalUIPopupBaseController[] { NewChild<GlobalUIShortcutPopupController>(global), NewChild<GlobalUICommuPopupController>(global) });

			// the home: its daily bonus square, its characters' animations, the player's avatar, the NPCs and their name tags
			var top = Page<ZendeTra.TopSceneController>();
			top.gameObject.AddComponent<DailyBonusController>();
			foreach (var chara in top.GetComponentsInChildren<CharacterAnimeController>(true))
				if (chara.charaObj != null && chara.charaObj.GetComponent<Animation>() == null) chara.charaObj.AddComponent<Animation>();
			var player = Field<AvatarController>(Field<TopSceneCharacter>(top, "m_CharaCtrl"), "m_AvatarCtrl");
			Rig(player);
			var npcs = Field<NPCManager>(top, "m_NPCManager");
			Set(npcs, "m_Player", player.gameObject);
			var npc = Field<GameObject>(npcs, "m_NPCPrefab");
			Rig(npc.AddComponent<AvatarController>());
			npc.AddComponent<NPC>();
			var tag = Field<GameObject>(npcs, "m_TagPrefab").AddComponent<CharaInfo>();
			OnBase<Teldanor.AnimationHelper>(Field<UILabel>(tag, "_message"));
			OnBase<Teldanor.AnimationHelper>(Field<UISprite>(tag, "_stamp"));

			// the avatar thumbnails' camera rig and its sample textures
			var thumbs = SceneObject<LiveThumbTexture>();
			Rig(Field<AvatarController>(thumbs, "m_AvatarController"));
			Set(thumbs, "m_Sample", new Texture2D(300, 300));
			Set(thumbs, "m_SmallSample", new Texture2D(50, 50));
		}

		static T NewChild<T>(Component parent) where T : Component
		{
			var obj = new GameObject(typeof(T).Name);
			obj.transform.SetParent(parent.transform, false);
			return obj.AddComponent<T>();
		}
	}
}
