// Scene data of the solo games (Pac-Pac, Yokai Sweeper, Word Bomb) area. See SceneData.cs.
using System.Linq;
using Com.Soft.Samurai.Oosouji;
using UnityEngine;

namespace Player
{
	static partial class SceneData
	{
		static void SoloGames()
		{
			Pacman();
			Yokai();
			WordBomb();
		}

		// Pac-Pac's page: the HUD, the player, the map (cookies, fruit, monsters, lives), the sounds, the time, the score
		static void Pacman()
		{
			var page = Page<PacmanController>();
			var root = page.gameObject;
			SingleHud(page.m_Define);
			var map = Field<PacmanMapController>(page, "m_Map");
			var sound = Field<PacmanSoundController>(page, "m_Sound");
			var time = Field<PacmanTimeCount>(page, "m_Time");
			var score = Field<PacmanScore>(page, "m_Score");
			for (int i = 0; i < 12; i++) sound.gameObject.AddComponent<AudioSource>();
			foreach (var maze in new[] { "pacman_map_easy", "pacman_map_normal", "pacman_map_hard" })
				((GameObject)Resources.Load(maze)).AddComponent<Animator>(); // the maze prefabs' flashing
			var cookies = map.gameObject.AddComponent<CreateCookie>();
			foreach (var cookie in new[] { cookies.cookiePrefab, cookies.powerCookiePrefab })
			{
				cookie.SetActive(false);
				cookie.AddComponent<UISprite>();
			}
			map.gameObject.AddComponent<CreateFluits>().fluitsPrefab = Enumerable.Range(0, 4).Select(i => Prefab("pacman_fluits_" + i, typeof(UISprite))).ToArray();
			// the monsters and the lives sit on the map, where the player's scripts look for them
			Object.DestroyImmediate(Field<MonsterMoveController>(page, "m_Monsters").gameObject);
			Object.DestroyImmediate(Field<PacmanLife>(page, "m_Life").gameObject);
			var monsters = map.gameObject.AddComponent<MonsterMoveController>();
			var life = map.gameObject.AddComponent<PacmanLife>();
			Set(page, "m_Monsters", monsters);
			Set(page, "m_Life", life);
			Link(map, "PacmanController", root);
			var pac = Field<GameObject>(page, "pacmanObj");
			// the player, the monsters and the map are laid in pixels on a stage of 100 pixels a world unit (the maze prefab is
			// laid at a scale of 100 in it), through which they move in world units
			var stage = NewChild(root.transform, "Stage");
			stage.transform.localScale = Vector3.one * 0.01f;
			pac.transform.SetParent(stage.transform, false);
			map.transform.SetParent(stage.transform, false);
			pac.AddComponent<Animator>();
			pac.AddComponent<CircleCollider2D>().radius = 32f;
			var move = pac.AddComponent<PacmanMove>();
			var skills = pac.AddComponent<PacmanSkillController>();
			Link(move, "pacmanScene", root);
			Link(move, "pacmanMap", map.gameObject);
			Link(move, "pacmanSounds", sound.gameObject);
			Link(skills, "pacmanControllerObj", root);
			Link(skills, "pacmanMapObj", map.gameObject);
			Link(skills, "pacmanTime", time.gameObject);
			skills.skill = Enumerable.Range(0, 3).Select(i => NewChild(pac.transform, "skill" + i, typeof(PacmanSkill), typeof(Animator))).ToArray();
			Link(time, "pacmanSoundControllerObj", sound.gameObject);
			Link(time, "pacmanController", root);
			Link(life, "hpAndTimeScr", time.hpAndTimeObj.AddComponent<LifeAndTime>());
			Link(score, "m_Define", page.m_Define);
			Digits(page.m_Define.m_MenuStatus, "m_ScoreNum");
			Link(monsters, "pacmanScene", root);
			Link(monsters, "pacmanSounds", sound.gameObject);
			Link(monsters, "pacmanScoreObj", score.gameObject);
			Link(monsters, "TextPointPrefab", Shelved("TextPoint", typeof(UILabel)));
			monsters.monsterObj = new[] { "red", "pink", "blue", "yellow" }.Select(c => NewChild(map, "pacman_chara_monster_" + c + "_0", typeof(Animator), typeof(CircleCollider2D), typeof(MonsterMove))).ToArray();
			foreach (var m in monsters.monsterObj)
			{
				m.GetComponent<CircleCollider2D>().radius = 32f;
				var mm = m.GetComponent<MonsterMove>();
				Link(mm, "pacmanScene", root);
				Link(mm, "pacmanObj", pac);
				Link(mm, "monsterRed", monsters.monsterObj[0]);
				Link(mm, "pacmanMapObj", map.gameObject);
			}
		}

		// Yokai Sweeper's page: the game root and its parts (singletons found by Instance), the block prefabs, the skill effects
		// and the treasure with their animations' events, the bin. The stand-in's plain fall piles the blocks in one column
		// under the fall point, so the blocks are half a unit wide (a line joins those within 1.5, about as many as touch one
		// in a heap) and the bin is laid 80 blocks deep to the dead line (about what a heap spread over it would hold)
		static void Yokai()
		{
			var page = Page<YokaiSweeperController>();
			SingleHud(page.m_Define);
			// the game's camera over the bin (24 pixels a unit, the bin's floor near the screen's foot), its finger on the blocks'
			// 2D colliders
			var eye = Eye(page, "Camera", Screen.height / 48f);
			eye.transform.localPosition = new Vector3(0f, -9f, -10f);
			eye.eventType = UICamera.EventType.World_2D;
			var root = Field<GameRootController>(page, "m_GameRoot");
			Link(root, "_yokaiSweeperController", page);
			var parts = new[] { typeof(MasterDataManager), typeof(GameResourceManager), typeof(ReadyGoController), typeof(PopBlockController), typeof(MainGameController),
				typeof(BlockDragController), typeof(PlayerController), typeof(DeadZoneController), typeof(GameOverController), typeof(ComboController) };
			foreach (var t in parts) NewChild(root, t.Name, t);
			// the yokai's sprites in the master asset (blank art named after each)
			foreach (var yokai in Field<OosoujiMasterBlockData>(root.GetComponentInChildren<MasterDataManager>(true), "_masterBlockData").masterBlockList)
				yokai.sprite = new Sprite { name = "yokai_" + yokai.name };
			Clip(Field<GameObject>(root.GetComponentInChildren<ReadyGoController>(true), "_readyGoAnimationGameObject"), "AnimationComplete", 1.5f).gameObject.AddComponent<ReadyGoAnimationController>();
			var pop = root.GetComponentInChildren<PopBlockController>(true);
			Field<GameObject>(pop, "_blockMoveStartPoint").transform.localPosition = new Vector3(-3f, 12f, 0f);
			Field<GameObject>(pop, "_blockFallPoint").transform.localPosition = new Vector3(0f, 12f, 0f);
			var normal = Field<GameObject>(pop, "_normalBlock");
			normal.SetActive(false);
			Block(normal, typeof(NormalBlockController), 0.25f);
			Block(Resources.Load<GameObject>("Prefabs/MainGame/Block/BigBlock"), typeof(BaseBlockController), 0.5f);
			Set(Block(Resources.Load<GameObject>("Prefabs/MainGame/Block/RainbowBlock"), typeof(BaseBlockController), 0.25f), "_blockId", BaseBlockController.RAINBOW_BLOCK_ID);
			Field<GameObject>(root.GetComponentInChildren<DeadZoneController>(true), "_deadLine").transform.localPosition = new Vector3(0f, 10f, 0f);
			var bin = Field<GameObject>(root.GetComponentInChildren<GameOverController>(true), "_gomibakoAnimationGameObject");
			bin.AddComponent<Animator>();
			bin.transform.localPosition = new Vector3(0f, -30.5f, 0f);
			bin.AddComponent<BoxCollider2D>().size = new Vector2(4f, 1f);
			Digits(Field<YokaiSweeperMenuStatus>(root.GetComponentInChildren<MainGameController>(true), "m_ScoreNum"), "m_ScoreNum");
			var avatar = Field<CharacterAnimeController>(root.GetComponentInChildren<PlayerController>(true), "m_Avatar");
			avatar.charaObj.AddComponent<Animation>();
			avatar.characterEmo.AddComponent<Animation>();
			// the skill effects: their animations pop the skill's blocks or act on the circle, then end the skill
			Effect<SkillBigBlockAnimation>("SkillBigBlock", "PopBlock");
			Effect<SkillRainbowAnimation>("SkillRainbow", "PopBlock");
			Effect<SkillDeleteAnimation>("SkillDelete", "DeleteBlock");
			Effect<SkillColorChangeAnimation>("SkillColorChange", "ColorChange");
			var treasure = Resources.Load<GameObject>("Prefabs/MainGame/Treasure");
			treasure.AddComponent<TreasureController>();
			Clip(treasure, "AnimationComplete", 0.5f);
		}

		// a block prefab: its controller, its body and round collider of that radius, the tag the skills look for
		static BaseBlockController Block(GameObject block, System.Type controller, float radius)
		{
			block.tag = "OosoujiBlock";
			block.AddComponent<Rigidbody2D>();
			block.AddComponent<CircleCollider2D>().radius = radius;
			return (BaseBlockController)block.AddComponent(controller);
		}

		// a skill effect prefab: its script, and its animation's event at 1 s (the skill's act) and its end at 2 s; the circle
		// it acts on (its target point) over the bottom of the bin
		static void Effect<T>(string name, string act) where T : Component
		{
			var effect = Resources.Load<GameObject>("Prefabs/MainGame/SkillEffect/" + name);
			var script = effect.AddComponent<T>();
			Clip(effect, "AnimationComplete", 2f).clip.AddEvent(new AnimationEvent { functionName = act, time = 1f });
			var target = typeof(T).GetField("_targetPoint", Instance);
			if (target != null) ((GameObject)target.GetValue(script)).transform.localPosition = new Vector3(0f, -29f, 0f);
		}

		// a one-player game's HUD (the frame's, Mission.cs): its skill bar's two buttons of the frame's placeholders, each
		// tapped on its own collider (the one it turns off while asleep)
		static void SingleHud(MiniGameSingleDefine define)
		{
			var skills = Field<SkillUIBase>(Field<MinigameSingleHUD>(define, "m_MinigameHUD"), "m_Skill");
			var buttons = Field<SkillButton[]>(skills, "m_SkillButtons");
			foreach (var extra in buttons.Skip(2)) Object.DestroyImmediate(extra.gameObject);
			foreach (var button in buttons.Take(2))
			{
				Object.DestroyImmediate(Field<BoxCollider>(button, "m_BoxCollider").gameObject);
				Set(button, "m_BoxCollider", button.gameObject.AddComponent<BoxCollider>());
			}
			Set(skills, "m_SkillButtons", buttons.Take(2).ToArray());
		}

		// a score display: its digit grid and digit prefab
		static void Digits(Component owner, string field)
		{
			var digits = Child<NumberDisplayController>(owner, field);
			Child<UIGrid>(digits, "m_Grid");
			Link(digits, "m_NumberPrefab", Digit());
		}

		// Word Bomb's SSSystem scenes: the scene manager in the boot scene, as SSSystem's own scene holds it; the game scene's
		// field, its node pool with the tile prefab (the tile's explosion a two-frame run whose end counts down the field's
		// moving tiles), the result mark
		static void WordBomb()
		{
			var manager = new GameObject("SSSceneManager");
			manager.transform.SetParent(scene.transform, false);
			manager.AddComponent<SSSceneManager>();

			var game = (WordBombSceneController)Resources.Load("WordBombSceneController", typeof(SSController));
			var field = Field<FieldManager>(game, "m_FieldManager");
			// its UI camera (a unit a pixel) and the hint's buttons
			Eye(game, "UICamera", Screen.height / 2f);
			Tap(NewChild(field.transform, "NextHint"), field, "OnNextHintTap");
			Tap(NewChild(field.transform, "PrevHint"), field, "OnPrevHintTap");
			var pool = (NodePool)NewPart(game, "NodePool", typeof(NodePool));
			var node = Field<GameObject>(pool, "m_FieldNodePrefab");
			node.SetActive(false);
			node.AddComponent<UISprite>();
			node.AddComponent<BoxCollider>().size = new Vector3(FieldManager.NODE_DISTANCE, FieldManager.NODE_DISTANCE, 1f);
			var tile = node.AddComponent<NodeController>();
			var sprite = Field<UISprite>(tile, "m_SpriteAnimation");
			sprite.atlas = Prefab("Atlas", typeof(UIAtlas)).GetComponent<UIAtlas>();
			sprite.atlas.spriteList.Add(new UISpriteData { name = "bomb_1" });
			sprite.atlas.spriteList.Add(new UISpriteData { name = "bomb_2" });
			var explosion = sprite.gameObject.AddComponent<UISpriteAnimationExt>();
			explosion.namePrefix = "bomb_";
			explosion.loop = false;
			explosion.onFinished.Add(new EventDelegate(field, "UpdateOperatingNode"));
			Set(tile, "m_Animation", explosion);
			var result = ((Component)NewPart(game, "Result", typeof(UISprite))).gameObject;
			result.AddComponent<ResultManager>();
			Clip(result, "AnimationCompleted", 1f);
		}

		// a scene's camera with NGUI's events: orthographic, half the screen's height that many units, its near plane behind
		static UICamera Eye(Component parent, string name, float size)
		{
			var camera = NewChild(parent, name).AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = size;
			camera.nearClipPlane = -10f;
			return camera.gameObject.AddComponent<UICamera>();
		}

		// the object's animation: a clip of that length whose closing event calls `end` on the object's scripts
		static Animation Clip(GameObject go, string end, float length)
		{
			var animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
			animation.clip = new AnimationClip { name = end, length = length };
			animation.clip.AddEvent(new AnimationEvent { functionName = end, time = length });
			return animation;
		}
	}
}
