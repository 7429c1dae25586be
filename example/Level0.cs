/*
 * Builds the first scene in code as four trees: two cameras, the UI with its screens and message
 * box, the game object with its managers and tips, and the layered background with its pooled
 * spawners. The builders pass results along, so they must run in order: Ui needs the UI camera
 * that Cameras makes, and Game needs the UIController that Ui returns. Every tree hangs from a
 * root that Make leaves inactive, so nothing wakes until Build switches the roots on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level 0 as its scene file would hold it: the objects, their components and field values. Each
/// part is built inactive, its fields set, then activated, as a loading scene is.
/// </summary>
public static class Level0
{
	/// <summary>
	/// The stub camera maps one world unit to a pixel, so on the 640-wide default screen the main
	/// camera at x 0 sees -320 to 320. UI parts around 2000 stay out of its view, and only the UI
	/// camera sees them.
	/// </summary>
	public const float UI_X = 2000;

	public static void Build()
	{
		GameObject cameras = Cameras();
		// FindChild matches only a direct child's name, so this must stay "UI Camera" as it is in
		// Cameras; otherwise GetComponent runs on null.
		UIController ui = Ui(cameras.transform.FindChild("UI Camera").GetComponent<Camera>());
		GameObject game = Game(ui);
		GameObject background = Background();

		// Awake runs as each root is switched on, so the UI's scripts wake before the game's
		// (DataManager loading the save among them), and both wake before the background's.
		cameras.SetActive(true);
		ui.gameObject.SetActive(true);
		game.SetActive(true);
		background.SetActive(true);
	}

	public static GameObject Cameras()
	{
		GameObject cameras = Make("Cameras", null);
		GameObject main = Make("Main Camera", cameras.transform, 0, 0, -10);
		// Camera.main is the enabled camera with this tag; the UI camera below has no tag.
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		Make("UI Camera", cameras.transform, UI_X, 0, -10).AddComponent<Camera>();
		return cameras;
	}

	public static UIController Ui(Camera uiCamera)
	{
		GameObject root = Make("UI", null, UI_X);
		UIController ui = root.AddComponent<UIController>();
		ui.uiCamera = uiCamera;

		Transform main = UiScreen<UIMainMenu>("MainMenu", root, eUIScreenType.MAIN);
		Label("Title", main, "title", 0, 300);
		Label("PlayButton", main, "play", 0, 0);
		Label("UnlockablesButton", main, "unlockables", 0, -150);
		Sprite("SoundOff", main, "sound_off", 0, -300).gameObject.tag = "SoundButtonOFF";
		Sprite("MusicOff", main, "music_off", 0, -300).gameObject.tag = "SoundMusicOFF";
		Sprite("SoundOn", main, "sound_on", 0, -300).gameObject.tag = "SoundButtonON";

		Label("StoreTitle", UiScreen<UIScreen>("Store", root, eUIScreenType.STORE), "unlockables", 0, 300);

		Transform inGame = UiScreen<UIGame>("InGame", root, eUIScreenType.IN_GAME);
		Sprite("PauseButton", inGame, "pause", 250, 430);
		Sprite("PowerButton", inGame, "power", -250, -430);

		Transform pause = UiScreen<UIPauseScreen>("Pause", root, eUIScreenType.PAUSE);
		Label("PausedText", pause, "paused", 0, 100);
		Label("ResumeButton", pause, "resume", 0, -100);
		inGame.GetComponent<UIGame>().pauseScreen = pause.GetComponent<UIPauseScreen>();

		Transform end = UiScreen<UIEndScreen>("EndScreen", root, eUIScreenType.ENDGAME);
		UIEndScreen endScreen = end.GetComponent<UIEndScreen>();
		Label("GameOver", end, "game_over", 0, 380);
		endScreen.subdeathText = Text("Height", end, 0, 300);
		endScreen.LoadingSprite = Sprite("Loading", end, "loading", 0, 0).gameObject;
		endScreen.deathHintController = Sprite("DeathHint", end, "death_hint", 0, -200).gameObject.AddComponent<DeathHitController>();
		endScreen.BackgroundScore = Sprite("ScoreBackground", end, "score_background", 0, 100, 500, 300);
		// Scores sits at y 100, the centre of the score background. Its texts are 60 apart, from
		// 90 to -90 in its own space, so they land at 190, 130, 70 and 10 on the end screen,
		// inside the background's span of -50 to 250.
		ScoreTextContainer scores = Make("Scores", end, 0, 100).AddComponent<ScoreTextContainer>();
		scores.blandScoreText = Text("LastScore", scores.transform, 0, 90);
		scores.totalScoreText = Text("TotalScore", scores.transform, 0, 30);
		scores.levelText = Text("Level", scores.transform, 0, -30);
		scores.highScoreText = Text("HighScore", scores.transform, 0, -90);
		Sprite("TwitterButton", end, "twitter", -100, -400);
		Sprite("FacebookButton", end, "facebook", 100, -400);

		// At z -5 the box is 5 units nearer the cameras at z -10 than the screens are.
		// MessageBox.Awake looks up its text and background among these children, and both exist
		// before the UI root is switched on.
		GameObject box = Make("MessageBox", root.transform, 0, 0, -5);
		Text("Text", box.transform, 0, 0);
		Sprite("Background", box.transform, "message_box", 0, 0, 500, 200);
		box.AddComponent<MessageBox>();

		ui.demoText = Label("DemoText", root.transform, "demo", 0, -450).gameObject;
		ui.backgroundPurchase = Sprite("PurchaseOverlay", root.transform, "overlay", 0, 0, 640, 960).gameObject;
		return ui;
	}

	public static GameObject Game(UIController ui)
	{
		GameObject game = Make("Game", null);
		game.AddComponent<TimeManager>();
		GameManager manager = game.AddComponent<GameManager>();
		game.AddComponent<DataManager>();
		game.AddComponent<GameSettings>().level.demoMode = false;
		game.AddComponent<tk2dLocalization>();
		manager.touchController = game.AddComponent<TouchController>();
		manager.uiController = ui;

		TipsController tips = game.AddComponent<TipsController>();
		Transform holder = Make("Tips", game.transform, 0, 200).transform;
		// Key i gets tip type i through the cast below (MOVEMENT 0 to SPECIAL_ENEMY 3), so the
		// keys must follow the enum's order: "tip_rotate_enemy", at index 2, gets ROTATE_ENEMY.
		string[] keys = { "tip_movement", "tip_basic_enemy", "tip_rotate_enemy", "tip_special_enemy" };
		tips.gameTips = new GameTip[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			GameObject tip = Make("Tip" + i, holder);
			Label("Text", tip.transform, keys[i], 0, 0);
			Sprite("Background", tip.transform, "tip_box", 0, 0, 400, 150);
			tips.gameTips[i] = tip.AddComponent<GameTip>();
			tips.gameTips[i].data = new TipData { type = (eTipType)i };
		}
		return game;
	}

	public static GameObject Background()
	{
		GameObject background = Make("Background", null);

		Sprite("Scroll", background.transform, "sky", 0, 0, 640, 960, 10).gameObject.AddComponent<MoveBackground>().speed = 0.05f;

		GameObject colors = Make("Colors", background.transform, 0, 0, 8);
		Sprite("Child", colors.transform, "tile", 0, 0, 640, 56);
		ColorTileGenerator colorTiles = colors.AddComponent<ColorTileGenerator>();
		colorTiles.colors = new[] { new Color(0.9f, 0.3f, 0.2f), new Color(0.2f, 0.6f, 0.9f), new Color(0.3f, 0.8f, 0.4f) };
		colorTiles.colorVRange = new Vector2(0.4f, 1f);

		GameObject tiles = Make("Tiles", background.transform, 0, 0, 6);
		// Four 320-high wall tiles centred at y -480, -160, 160 and 480 meet edge to edge and
		// cover -640 to 640, more than the 960-high screen.
		for (int i = 0; i < 4; i++)
			Sprite("Tile", tiles.transform, "wall", 0, -480 + 320 * i, 640, 320).gameObject.AddComponent<TileGeneratorChild>();
		tiles.AddComponent<VerticalTileGenerator>();

		GameObject area = Make("Area", background.transform, 0, 0, 4);
		area.AddComponent<AreaGenerator>();
		// Pool adds no ObjectPool itself, so one must already be on the area by this point; the
		// pool then buffers six Cloud copies.
		Pool(area, new[] { "Cloud" }, 6);

		GameObject spawner = Make("Factory", background.transform, 0, 0, 2);
		Factory factory = spawner.AddComponent<Factory>();
		string[] minions = { Const.PREFAB_NAME_BASIC_MINION, Const.PREFAB_NAME_ROTATOR_MINION, Const.PREFAB_NAME_SPECIAL_MINION };
		Pool(spawner, minions, 2);
		factory.prefabDataList = new List<PrefabSpawnData>();
		// Each spawn entry repeats a template's name. ObjectPool finds a type only by its
		// template's name, so the two lists must agree.
		foreach (string minion in minions) factory.prefabDataList.Add(new PrefabSpawnData { prefabName = minion });
		return background;
	}

	/// <summary>Fills the pool that the owner's generator requires: inactive templates, count copies of each made at start.</summary>
	public static ObjectPool Pool(GameObject owner, string[] prefabNames, int count)
	{
		// The ObjectPool must already be on owner; without one, GetComponent gives null and the
		// next line throws.
		ObjectPool pool = owner.GetComponent<ObjectPool>();
		pool.objectPrefabs = new GameObject[prefabNames.Length];
		pool.amountToBuffer = new int[prefabNames.Length];
		for (int i = 0; i < prefabNames.Length; i++)
		{
			// Each template is a 64 by 64 sprite showing its lowercased name, so "BasicMinion"
			// shows "basicminion". With no parent it stays an inactive root that never wakes, and
			// ObjectPool names each copy after it.
			pool.objectPrefabs[i] = Sprite(prefabNames[i], null, prefabNames[i].ToLowerInvariant(), 0, 0, 64, 64).gameObject;
			pool.amountToBuffer[i] = count;
		}
		return pool;
	}

	/// <summary>An object at a local position; without a parent, an inactive root.</summary>
	public static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent == null) go.SetActive(false);
		else go.transform.parent = parent;
		// The position is set after parenting because the parent setter keeps the world position.
		// Set first, x, y and z would end up as world coordinates instead of offsets from the
		// parent.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static tk2dSprite Sprite(string name, Transform parent, string sprite, float x, float y, float width = 100, float height = 100, float z = 0)
	{
		tk2dSprite made = Make(name, parent, x, y, z).AddComponent<tk2dSprite>();
		made.SetSprite(sprite);
		made.boundsSize = new Vector3(width, height, 0);
		return made;
	}

	public static tk2dTextMesh Text(string name, Transform parent, float x, float y)
	{
		return Make(name, parent, x, y).AddComponent<tk2dTextMesh>();
	}

	/// <summary>A text mesh that takes its text from the localization table by key.</summary>
	public static tk2dTextMesh Label(string name, Transform parent, string key, float x, float y)
	{
		tk2dTextMesh text = Text(name, parent, x, y);
		text.gameObject.AddComponent<tk2dLocalize>().key = key;
		return text;
	}

	private static Transform UiScreen<T>(string name, GameObject root, eUIScreenType type) where T : UIScreen
	{
		GameObject screen = Make(name, root.transform);
		screen.AddComponent<T>().screenType = type;
		return screen.transform;
	}
}
