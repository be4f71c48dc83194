// Stand-in for the editor's scenes and prefabs, built in code: blank placeholder art and the inspector values.
using System.Collections.Generic;
using UnityEngine;
using Save = ProgressionManager.ProgressionSaveInfo;

public static partial class Scenes
{
	const float S = 10f; // LevelBuilder.mRoomSize; Door.MoveCollider puts the boss trigger 5 units in, at the room's centre
	const float Gap = 5f; // the opening in a wall, where a door sits
	/// <summary>
	/// Layer indices that Box writes onto objects; pickups pass 0 to Box instead of a named layer.
	/// </summary>
	const int Interactive = 9, Floor = 10, Wall = 11, Player = 13, Enemy = 14;

	// kits by opening: up = -x, down = +x, left = -z, right = +z (LevelBuilder's flags)
	static GameObject s_Up, s_Down, s_Left, s_Right, s_UpJoust, s_DownJoust, s_LeftJoust, s_RightJoust;
	static GameObject s_LR, s_UD, s_DL, s_DR, s_UL, s_UR, s_T, s_D, s_L, s_R, s_All;
	static GameObject s_Ogre, s_Boss, s_Giant, s_Knight, s_Forest, s_Empty, s_Feedback;
	/// <summary>
	/// Filled in BuildPrefabs from five names in order, and read by Gameplay by index: 0 to 3 for
	/// the four deaths, 4 for the rest.
	/// </summary>
	static GameObject[] s_Kills = new GameObject[5];

	/// <summary>
	/// Builds every prefab and window at once, then registers the three scenes as callbacks.
	/// Gameplay reads the static kits built here, so it must not run before Register.
	/// </summary>
	public static void Register(int level)
	{
		// The flag is raised only while the prefabs and windows are built, and it is lowered
		// before any scene is registered.
		Host.BuildingAssets = true;
		BuildPrefabs();
		BuildWindows();
		Host.BuildingAssets = false;
		// The lambda captures the start level, so the launcher scene can hand it to
		// ProgressionManager whenever that scene is built.
		Host.RegisterScene("ApplicationLauncher", () => Launcher(level));
		Host.RegisterScene("Gameplay", Gameplay);
		Host.RegisterScene("Navigation", () => { });
	}

	// ---- building blocks ----

	static GameObject Go(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		// Parenting comes before the position, so x, y and z are relative to the parent; with no
		// parent they are world coordinates.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static BoxCollider Box(GameObject go, int layer, Vector3 center, Vector3 size, bool trigger = false)
	{
		// The layer is set on the whole object, not only on the collider, so a later Box on the
		// same object overwrites it.
		go.layer = layer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static Animation Anim(GameObject go, params string[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in clips) anim.AddClip(clip, 1f);
		return anim;
	}

	static MecanimControl Mecanim(GameObject go, int state)
	{
		MecanimControl m = go.AddComponent<MecanimControl>();
		m.m_Anim = go.AddComponent<Animator>();
		// The int is a start state chosen by the caller, cast from whichever enum fits the model.
		m.m_Anim.defaultState = state;
		return m;
	}

	static GameObject[] Items(string name, GameObject parent)
	{
		// Always four children, name_0 to name_3, the same count as the four-entry mesh, texture
		// and price arrays in Launcher.
		GameObject[] items = new GameObject[4];
		for (int i = 0; i < 4; i++) items[i] = Go(name + "_" + i, parent);
		return items;
	}

	static SkinnedMeshRenderer Skin(string name, GameObject parent) { return Go(name, parent).AddComponent<SkinnedMeshRenderer>(); }

	static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Go(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UIButton Button(GameObject parent, string name)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<UISprite>();
		return go.AddComponent<UIButton>();
	}

	static TweenAlpha Tween(GameObject go, int group, string call, float from, float to)
	{
		// Each tween lasts 0.3 and starts disabled, so nothing fades until something enables it;
		// it names the method to call on its own object when it finishes.
		TweenAlpha t = go.AddComponent<TweenAlpha>();
		t.tweenGroup = group;
		t.duration = 0.3f;
		t.from = from;
		t.to = to;
		t.eventReceiver = go;
		t.callWhenFinished = call;
		t.enabled = false;
		return t;
	}

	static T Window<T>(string group, string id) where T : Window
	{
		// Each window gets a fade-in tween in group 1 and a fade-out tween in group 3, and is
		// registered under group/id, for example Windows/Hud.
		GameObject go = Go(id);
		T w = go.AddComponent<T>();
		Tween(go, 1, "OnFadeInComplete", 0f, 1f);
		Tween(go, 3, "OnFadeOutComplete", 1f, 0f);
		Host.RegisterPrefab(group + "/" + id, go);
		return w;
	}

	static TutorialPanel[] Panels(string prefix, int count)
	{
		TutorialPanel[] panels = new TutorialPanel[count];
		for (int i = 0; i < count; i++)
		{
			// Names are 1-based: Panels("help", 3) gives help_1 to help_3, with instruction and
			// description strings such as help_1_instruction.
			GameObject go = Go(prefix + "_" + (i + 1));
			panels[i] = go.AddComponent<TutorialPanel>();
			panels[i].m_Label_Instruction = prefix + "_" + (i + 1) + "_instruction";
			panels[i].m_Label_Description = prefix + "_" + (i + 1) + "_description";
			panels[i].m_Sprite = go.AddComponent<UISprite>();
		}
		return panels;
	}

	// ---- the launcher scene: the managers that last the whole run ----

	static void Launcher(int level)
	{
		// One object holds every manager of the run, and the level from the command line goes into
		// ProgressionManager.
		GameObject app = Go("ApplicationManager");
		app.AddComponent<ApplicationManager>();
		app.AddComponent<ProgressionManager>().m_CurrentLevel = level;
		app.AddComponent<LevelInfoManager>().m_LevelInfo = Levels();
		EquipmentManager em = app.AddComponent<EquipmentManager>();
		// Four meshes and four textures each, matching the four entries of every price and value
		// array below.
		em.m_KnightMeshs = new[] { new Mesh(), new Mesh(), new Mesh(), new Mesh() };
		em.m_KnightTextures = new[] { new Texture(), new Texture(), new Texture(), new Texture() };
		em.m_HorseTextures = new[] { new Texture(), new Texture(), new Texture(), new Texture() };
		// Index 0 of each price array is 0, so the first tier costs nothing. The value arrays use
		// the same indexes; for example, sword tier 2 costs 450 and gives 5.
		em.mPriceHelmet = new[] { 0, 150, 400, 900 };
		em.mPriceArmor = new[] { 0, 200, 500, 1000 };
		em.mPriceSword = new[] { 0, 150, 450, 950 };
		em.mPriceHorse = new[] { 0, 100, 300, 600 };
		em.mValueHelmet = new[] { 0, 1, 2, 3 };
		em.mValueArmor = new[] { 10, 14, 18, 24 };
		em.mValueSword = new[] { 2, 3, 5, 7 };
		em.mValueHorse = new[] { 1, 2, 3, 4 };
		app.AddComponent<WindowsManager>();
		app.AddComponent<FabricManager>();
		app.AddComponent<LocalizationManager>();
		app.AddComponent<SaveGameManager>();
		app.AddComponent<FlurryManager>();
	}

	static LevelInfoManager.LevelInfo[] Levels()
	{
		// After the name come the jousting flag, maze size, rooms, side paths, doors and boss
		// tier, then the counts of ogres, giants and knights (enemy types 1 to 3). For example,
		// Caves has maze 5, 6 rooms, 2 side paths, 2 doors, a tier-2 boss, 2 ogres and 2 giants.
		return new[]
		{
			Level("Tutorial", false, 4, 4, 1, 1, 1, 1, 0, 0, new LevelInfoManager.LevelReward { m_Gold = 50, m_Sword = Save.Sword.Sword_2, m_Title = Save.Title.Squire }),
			Level("Forest", false, 5, 6, 2, 2, 1, 3, 0, 0, new LevelInfoManager.LevelReward { m_Gold = 100, m_Armor = Save.Armor.Armor_2 }),
			Level("Caves", false, 5, 6, 2, 2, 2, 2, 2, 0, new LevelInfoManager.LevelReward { m_Gold = 150, m_Helmet = Save.Helmet.Helmet_2, m_Title = Save.Title.Knight }),
			Level("Tournament", true, 4, 2, 0, 0, 0, 0, 0, 1, new LevelInfoManager.LevelReward { m_Gold = 200, m_Sword = Save.Sword.Sword_3, m_Title = Save.Title.Baron }),
			Level("Keep", false, 6, 8, 3, 3, 3, 3, 2, 0, new LevelInfoManager.LevelReward { m_Gold = 250, m_Armor = Save.Armor.Armor_3 }),
			Level("Final Tournament", true, 4, 3, 0, 0, 0, 0, 0, 2, new LevelInfoManager.LevelReward { m_Gold = 500, m_Helmet = Save.Helmet.Helmet_3, m_Title = Save.Title.Champion }),
		};
	}

	/// <summary>
	/// The boss tier becomes one of three 0/1 flags: 1 sets Bronze, 2 sets Silver and 3 sets Gold,
	/// while 0 or any other value sets none. The gold range of 10 to 40 and the drop rate of 40 are
	/// the same for every level. Only a level named exactly Tutorial gets tutorial type 1.
	/// </summary>
	static LevelInfoManager.LevelInfo Level(string name, bool joust, int maze, int rooms, int side, int doors, int boss, int ogres, int giants, int knights, LevelInfoManager.LevelReward reward)
	{
		return new LevelInfoManager.LevelInfo
		{
			m_LevelName = name, m_JoustingRoom = joust, m_MazeSize = maze, m_Room = rooms, m_SidePath = side, m_Door = doors,
			m_BossEnemy_Bronze = boss == 1 ? 1 : 0, m_BossEnemy_Silver = boss == 2 ? 1 : 0, m_BossEnemy_Gold = boss == 3 ? 1 : 0,
			m_Enemy_1 = ogres, m_Enemy_2 = giants, m_Enemy_3 = knights, m_GoldMin = 10, m_GoldMax = 40, m_EnemyDropRate = 40,
			m_Reward = reward, m_TutorialType = name == "Tutorial" ? 1 : 0,
		};
	}

	// ---- the gameplay scene ----

	static void Gameplay()
	{
		GameObject camGo = Go("GameCamera");
		Camera cam = camGo.AddComponent<Camera>();
		camGo.transform.rotation = Quaternion.LookRotation(new Vector3(11f, -20f, 11f));
		camGo.AddComponent<CameraController>();

		GameObject managers = Go("Managers");
		managers.AddComponent<InputManager>().m_DetectionCamera = cam;
		managers.AddComponent<GameplayManager>().m_GameCamera = cam;

		GameObject holder = Go("LevelBuilder");
		LevelBuilder lb = holder.AddComponent<LevelBuilder>();
		lb.mRoomSize = S;
		lb.oCamera = camGo.GetComponent<CameraController>();
		lb.Door1_Room_Up = new[] { s_Up }; lb.Door1_Room_Down = new[] { s_Down };
		// The kit variables are named by opening and the kits by slot. So the Left slot gets
		// s_Right, the kit named Door1_Room_Left with its gap on +z, and the Right slot gets
		// s_Left, whose gap is on -z.
		lb.Door1_Room_Left = new[] { s_Right }; lb.Door1_Room_Right = new[] { s_Left };
		lb.Door1_Room_Up_Jousting = new[] { s_UpJoust }; lb.Door1_Room_Down_Jousting = new[] { s_DownJoust };
		lb.Door1_Room_Left_Jousting = new[] { s_RightJoust }; lb.Door1_Room_Right_Jousting = new[] { s_LeftJoust };
		// There are no straight jousting kits, so this slot gets an empty array rather than null.
		lb.Door2_Room_Straith_LR = new[] { s_LR }; lb.Door2_Room_Straith_UD = new[] { s_UD }; lb.Door2_Room_Straith_Joust = new GameObject[0];
		lb.Door2_Room_Corner_DL = new[] { s_DL }; lb.Door2_Room_Corner_DR = new[] { s_DR };
		lb.Door2_Room_Corner_UL = new[] { s_UL }; lb.Door2_Room_Corner_UR = new[] { s_UR };
		lb.Door3_Room_T = new[] { s_T }; lb.Door3_Room_D = new[] { s_D }; lb.Door3_Room_L = new[] { s_L }; lb.Door3_Room_R = new[] { s_R };
		lb.Door4_Room = new[] { s_All };
		// All three boss tiers use the same ogre prefab; the flags set in Level choose which tier
		// slot a level asks for.
		lb.oBoss_enemy_Bronze = s_Boss; lb.oBoss_enemy_Silver = s_Boss; lb.oBoss_enemy_Gold = s_Boss;
		// Slots 3 and 4 both take the knight, and slots 5 to 8 take the ogre; Level fills counts
		// only for types 1 to 3.
		lb.o_enemy_1 = s_Ogre; lb.o_enemy_2 = s_Giant; lb.o_enemy_3 = s_Knight; lb.o_enemy_4 = s_Knight;
		lb.o_enemy_5 = s_Ogre; lb.o_enemy_6 = s_Ogre; lb.o_enemy_7 = s_Ogre; lb.o_enemy_8 = s_Ogre;
		lb.oForestTile = s_Forest;
		lb.oEmptyTile = s_Empty;

		TutorialManager tm = Go("TutorialManager").AddComponent<TutorialManager>();
		// Each tutorial group gets two panels, named tuto_movement_1, tuto_movement_2 and so on.
		tm.m_TutoPanelsMovement = Panels("tuto_movement", 2);
		tm.m_TutoPanelsCombat = Panels("tuto_combat", 2);
		tm.m_TutoPanelsFeatures = Panels("tuto_features", 2);
		tm.m_TutoPanelsTournament = Panels("tuto_tournament", 2);

		FeedbackManager fm = Go("FeedbackManager").AddComponent<FeedbackManager>();
		fm.oFeedback = s_Feedback; fm.oFeedback_Pos = s_Feedback; fm.oFeedback_Neg = s_Feedback;
		fm.oDeath_Ice = s_Kills[0]; fm.oDeath_Rock = s_Kills[1]; fm.oDeath_Storm = s_Kills[2]; fm.oDeath_Fire = s_Kills[3];
		// s_Kills[4], the object named Fx, is reused for the default death, the vanish and the
		// charge hit.
		fm.oDeath_Default = s_Kills[4]; fm.oVanishFx = s_Kills[4]; fm.oChargeHitFx = s_Kills[4];

		ShaderManager sm = Go("ShaderManager").AddComponent<ShaderManager>();
		sm.m_ShaderModifier = new ShaderManager.ShaderModifier[0];
		sm.oLevelHolder = holder;
	}

	// ---- prefabs ----

	static void BuildPrefabs()
	{
		s_Up = Kit("Door1_Room_Up", true, false, false, false);
		s_Down = Kit("Door1_Room_Down", false, true, false, false);
		s_Left = Kit("Door1_Room_Right", false, false, true, false);
		s_Right = Kit("Door1_Room_Left", false, false, false, true);
		s_UpJoust = Kit("Door1_Room_Up_Jousting", true, false, false, false);
		s_DownJoust = Kit("Door1_Room_Down_Jousting", false, true, false, false);
		s_LeftJoust = Kit("Door1_Room_Right_Jousting", false, false, true, false);
		s_RightJoust = Kit("Door1_Room_Left_Jousting", false, false, false, true);
		s_LR = Kit("Door2_Room_Straith_LR", false, false, true, true);
		s_UD = Kit("Door2_Room_Straith_UD", true, true, false, false);
		s_DL = Kit("Door2_Room_Corner_DL", false, true, true, false);
		s_DR = Kit("Door2_Room_Corner_DR", false, true, false, true);
		s_UL = Kit("Door2_Room_Corner_UL", true, false, true, false);
		s_UR = Kit("Door2_Room_Corner_UR", true, false, false, true);
		s_T = Kit("Door3_Room_T", false, true, true, true);
		s_D = Kit("Door3_Room_D", true, false, true, true);
		s_L = Kit("Door3_Room_L", true, true, false, true);
		s_R = Kit("Door3_Room_R", true, true, true, false);
		s_All = Kit("Door4_Room", true, true, true, true);
		s_Forest = Go("ForestTile");
		s_Empty = Go("EmptyTile");
		for (int i = 1; i <= 3; i++) Host.RegisterPrefab("Interactive/Scenery/Scenery_" + i, Go("Scenery_" + i));

		Host.RegisterPrefab("donjonBlock/Door/DoorBlock", Door("DoorBlock"));
		Host.RegisterPrefab("donjonBlock/Door/DoorBoss", Door("DoorBoss"));
		Host.RegisterPrefab("Interactive/Breakable/objFern", Breakable("objFern", InteractiveObject.Type.breakable));
		Host.RegisterPrefab("Interactive/Breakable/objChest", Breakable("objChest", InteractiveObject.Type.chest));
		Host.RegisterPrefab("Collectable/CoinLow", Coin("CoinLow"));
		Host.RegisterPrefab("Collectable/CoinMedium", Coin("CoinMedium"));
		Host.RegisterPrefab("Collectable/CoinHigh", Coin("CoinHigh"));

		GameObject key = Go("Key");
		// Layer 0 and a trigger collider, so this box does not block movement; the potion and the
		// coins use the same shape.
		Box(key, 0, new Vector3(0f, 0.5f, 0f), Vector3.one, true);
		Key k = key.AddComponent<Key>();
		k.mAnimCollect = Anim(key, "Key_Collect");
		k.m_FxKeyCollect = Go("FxKeyCollect", key);
		k.m_FxKeyCollect.SetActive(false);
		Host.RegisterPrefab("Collectable/Key", key);

		GameObject potion = Go("HpPotion");
		Box(potion, 0, new Vector3(0f, 0.5f, 0f), Vector3.one, true);
		potion.AddComponent<HpPotion>().mAnimCollect = Anim(potion, "Potion_Out");
		Host.RegisterPrefab("Collectable/HpPotion", potion);

		s_Feedback = Go("Feedback");
		s_Feedback.AddComponent<Feedback>().m_Label = Label(s_Feedback, "Text");
		string[] kills = { "DeathIce", "DeathRock", "DeathStorm", "DeathFire", "Fx" };
		for (int i = 0; i < kills.Length; i++) s_Kills[i] = Go(kills[i]).AddComponent<Feedback>().gameObject;

		// One charge object is built and handed to both the player and the enemy knight.
		GameObject charge = JoustingCharge();
		Host.RegisterPrefab("Interactive/Player/PlayerCharacter", PlayerCharacter(charge));
		// The numbers are hp, attack and defense. The boss has the giant's type, hp and attack,
		// but defense 0 instead of 1.
		s_Ogre = Ogre("Ogre", EnemyController.Types.NormalOgre, 6, 2, 0);
		s_Giant = Ogre("GiantOgre", EnemyController.Types.GiantOgre, 8, 3, 1);
		s_Boss = Ogre("BossOgre", EnemyController.Types.GiantOgre, 8, 3, 0);
		s_Knight = EnemyKnight(charge);
	}

	// A room: floor, walls with a gap on each open side, the random positions and the tree positions.
	static GameObject Kit(string name, bool up, bool down, bool left, bool right)
	{
		GameObject kit = Go(name);
		RoomInfo info = kit.AddComponent<RoomInfo>();
		info.oGround = Go("Ground", kit);
		// The ground is an S by S slab, 1 thick and centred at y -0.5, so its top is at y 0.
		Box(info.oGround, Floor, new Vector3(0f, -0.5f, 0f), new Vector3(S, 1f, S));
		info.oCenterTile = Go("CenterTile", kit).transform;
		Go("Index", kit, 0f, 0.1f, 0f).AddComponent<TextMesh>();
		info.oRandomPosList = new List<Transform>();
		// A 3 by 3 grid of random positions 3 apart: x and z each take -3, 0 and 3, nine positions
		// in all.
		for (int x = -1; x <= 1; x++)
			for (int z = -1; z <= 1; z++) info.oRandomPosList.Add(Go("Pos", kit, x * 3f, 0f, z * 3f).transform);
		info.oRandomTreePosList = new List<Transform>();
		// Four tree positions, one per corner at ±4.3 on x and z, inside the room's half-width of
		// 5.
		for (int x = -1; x <= 1; x += 2)
			for (int z = -1; z <= 1; z += 2) info.oRandomTreePosList.Add(Go("TreePos", kit, x * 4.3f, 0f, z * 4.3f).transform);
		// Each side gets a full wall or a wall with a gap, chosen by its matching flag.
		Walls(kit, new Vector3(-1f, 0f, 0f), up);
		Walls(kit, new Vector3(1f, 0f, 0f), down);
		Walls(kit, new Vector3(0f, 0f, -1f), left);
		Walls(kit, new Vector3(0f, 0f, 1f), right);
		return kit;
	}

	static void Walls(GameObject kit, Vector3 side, bool open)
	{
		// along runs parallel to the wall and thick runs across it, while edge puts the wall's
		// centre on the room's border, 0.6 up. For side (-1,0,0), along is (0,0,1), thick is
		// (0.4,0,0) and edge is (-5,0.6,0).
		Vector3 along = new Vector3(Mathf.Abs(side.z), 0f, Mathf.Abs(side.x));
		Vector3 thick = new Vector3(Mathf.Abs(side.x), 0f, Mathf.Abs(side.z)) * 0.4f;
		Vector3 edge = side * (S / 2f) + Vector3.up * 0.6f;
		if (!open)
		{
			// A closed side is one box spanning the whole side: 0.4 thick, 1.2 high and S long.
			Box(Go("Wall", kit), Wall, edge, thick + along * S + Vector3.up * 1.2f);
			return;
		}
		// An open side is two boxes, each (10 - 5) / 2 = 2.5 long and centred at ±(5 + 2.5) / 2 =
		// ±3.75 along the wall. They cover 2.5 to 5 at each end and leave the 5-wide gap in the
		// middle.
		float length = (S - Gap) / 2f;
		for (int i = -1; i <= 1; i += 2)
			Box(Go("Wall", kit), Wall, edge + along * (i * (Gap + length) / 2f), thick + along * length + Vector3.up * 1.2f);
	}

	// A door in a wall gap: an Interactive trigger, the door that swings, and the lock that blocks the gap until it opens.
	static GameObject Door(string name)
	{
		GameObject go = Go(name);
		// The trigger is 3.5 high and Gap deep, so it spans the whole opening; the boss door's
		// trigger is 2 across the wall, against 0.8 for a plain door.
		Box(go, Interactive, new Vector3(0f, 1.75f, 0f), new Vector3(name == "DoorBoss" ? 2f : 0.8f, 3.5f, Gap), true);
		Door door = go.AddComponent<Door>();
		door.m_Type = InteractiveObject.Type.door;
		door.m_InteractRange = 2.5f;
		door.oRigidDoor = Go("Door", go);
		Anim(door.oRigidDoor, "Doors_Open", "Doors_OpenINV");
		door.oRigidLock = Go("Lock", go);
		// The lock is a solid Wall-layer box as wide as the gap and as high as the walls (1.2).
		Box(door.oRigidLock, Wall, new Vector3(0f, 0.6f, 0f), new Vector3(0.3f, 1.2f, Gap));
		door.oKeyFx = Anim(Go("KeyFx", go, 0f, 3f, 0f), "fxKeyMissingIN", "fxKeyMissingOUT");
		// The face-camera script sits on the key-missing effect object and is kept in m_KeyScript.
		door.m_KeyScript = door.oKeyFx.gameObject.AddComponent<FaceCamera>();
		return go;
	}

	static GameObject Breakable(string name, InteractiveObject.Type type)
	{
		GameObject go = Go(name);
		Box(go, Interactive, new Vector3(0f, 0.6f, 0f), Vector3.one);
		Breakable b = go.AddComponent<Breakable>();
		b.m_Type = type;
		b.m_InteractRange = 2f;
		b.oAnim = Anim(go, "Break");
		b.oActiveFx = Go("ActiveFx", go);
		b.oActiveFx.SetActive(false);
		// Only the chest type gets a Gold child, which starts inactive.
		if (type == InteractiveObject.Type.chest)
		{
			b.oGold = Go("Gold", go);
			b.oGold.SetActive(false);
		}
		return go;
	}

	static GameObject Coin(string name)
	{
		GameObject go = Go(name);
		Box(go, 0, new Vector3(0f, 0.5f, 0f), Vector3.one, true);
		Coin coin = go.AddComponent<Coin>();
		// The amount label sits on a holder 1 unit up that carries the face-camera script.
		GameObject holder = Go("AmountHolder", go, 0f, 1f, 0f);
		holder.AddComponent<FaceCamera>();
		coin.m_Amount = Label(holder, "Amount");
		coin.mAnimCollect = Anim(go, "Coin_Collect");
		return go;
	}

	static GameObject JoustingCharge()
	{
		GameObject go = Go("JoustingCharge");
		JoustingTimeAdjust j = go.AddComponent<JoustingTimeAdjust>();
		Anim(go, "fxJoustingCharge", "fxJoustingCancel");
		j.m_Waves = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			j.m_Waves[i] = Go("Wave_" + i, go);
			Anim(j.m_Waves[i], "fxWave");
		}
		return go;
	}

	static GameObject Meter<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Go(name);
		UISlider slider = go.AddComponent<UISlider>();
		T meter = go.AddComponent<T>();
		// Only DamageMeter and ChargeMeter get the slider wired; any other T gets a slider that
		// nothing points to.
		if (meter is DamageMeter d) d.oSlider = slider;
		if (meter is ChargeMeter c) c.oSlider = slider;
		return go;
	}

	static GameObject PlayerCharacter(GameObject charge)
	{
		GameObject go = Go("PlayerCharacter");
		Box(go, Player, new Vector3(0f, 0.8f, 0f), new Vector3(1f, 1.4f, 1.6f));
		go.AddComponent<Rigidbody>();
		PlayerController p = go.AddComponent<PlayerController>();
		p.m_MaxHP = 10;
		p.m_AttackPower = 2;
		GameObject horse = Go("Horse", go);
		Mecanim(horse, (int)chaHorse_Controller.Base_Layer.Idle);
		p.m_HorseRenderer = Skin("HorseMesh", horse);
		GameObject rider = Go("Knight", go);
		Mecanim(rider, (int)chaKnight_Controller.Base_Layer.Idle);
		p.m_Knight = rider.AddComponent<Knight>();
		p.m_KnightRenderer = Skin("KnightMesh", rider);
		p.m_SwordGameObj = Items("Sword", rider);
		p.m_ShieldGameObjs = Items("Shield", rider);
		// The end camera object sits 2 up and 3 along +z from the player.
		p.m_EndCamSequence = Go("EndCam", go, 0f, 2f, 3f);
		p.m_FloorMarker = Go("FloorMarker", go);
		Anim(p.m_FloorMarker, "fxFloorMarker");
		p.m_FloorInteract = Go("FloorInteract", go);
		Anim(p.m_FloorInteract, "fxInteractiveMarkerAction", "fxInteractiveMarkerAttack");
		p.m_SlashFx = Anim(Go("SlashFx", go, 0f, 1f, 1f), "fxSlash");
		Go("Slash", p.m_SlashFx.gameObject).AddComponent<FaceCamera>();
		p.m_JoustingTrail = Anim(Go("JoustingTrail", go), "fxJoustingTrailIN", "fxJoustingTrailOUT");
		p.m_JoustingChargeOriginal = charge;
		p.mDamageBarRef = Meter<DamageMeter>("DamageMeter");
		return go;
	}

	static GameObject Ogre(string name, EnemyController.Types type, float hp, int attack, int defense)
	{
		// Shared by the normal, giant and boss ogres: only type, hp, attack and defense vary, and
		// the ranges and wants are the same for all three.
		GameObject go = Go(name);
		Box(go, Enemy, new Vector3(0f, 1.1f, 0f), new Vector3(1.2f, 2f, 1.2f));
		go.AddComponent<Rigidbody>();
		EnemyController e = go.AddComponent<EnemyController>();
		e.m_Types = type;
		e.m_MaxHP = hp;
		e.m_AttackPower = attack;
		e.m_Defense = defense;
		e.m_DetectRange = 8f;
		e.m_AttackRange = 2.2f;
		e.m_StartFreeroamRange = 12f;
		e.m_FreeroamWanted = 1.5f;
		e.m_AttackWanted = 3.5f;
		e.oMecanimEnemy = Mecanim(Go("Model", go), MecanimControl.Animations.ENEMY_IDLE);
		e._HipsTr = Go("Hips", go, 0f, 1f, 0f).transform;
		e.oEmiter = Go("StunFx", go, 0f, 2f, 0f).AddComponent<ParticleSystem>();
		e.oShadow = Go("Shadow", go);
		return go;
	}
}
