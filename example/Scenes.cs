// The game's two scenes, built in code the way the Unity scenes hold them: the game's components on
// named, tagged objects with their fields set, prefabs for what gets instantiated, and blank
// placeholder art (named sprites, textures, meshes and clips).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Layer number given to spawn regions, collectors, planet atmospheres and the ship. The
	/// camera's touch mask clears exactly this bit: 1 &lt;&lt; 2 is 4, and ~4 (-5) has every other
	/// bit set.
	/// </summary>
	const int IgnoreRaycast = 2;
	/// <summary>
	/// Shared by PlanetPrefab and ShipPrefab, which pair each entry with its index. Reordering it
	/// changes which planet sprite gets which atmosphere bounds and which orbit radius.
	/// </summary>
	static readonly string[] planetSprites = { "planet01", "planet02", "planet03" };

	/// <summary>
	/// Tag, active state and parent are set before the local position, so x and y are relative to
	/// the parent when one is given. An object left Untagged is skipped by the host's show listing
	/// of tagged transforms.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
	{
		var go = new GameObject(name);
		go.tag = tag;
		go.SetActive(active);
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static GameObject Prefab(string name, string tag, float scale)
	{
		GameObject go = Make(name, tag: tag);
		// Engine.IsLive is false for a prefab. Its scripts never get Awake or Update, and
		// Engine.Active leaves it out; it only serves as the template the game copies.
		go.isPrefab = true;
		go.transform.localScale = new Vector3(scale, scale, scale);
		return go;
	}

	/// <summary>
	/// Blank placeholder art: the sprite and its texture carry only the shared name.
	/// </summary>
	static Sprite Art(string name) { return new Sprite { name = name, texture = new Texture { name = name } }; }

	static T Asset<T>(string name) where T : Object, new() { return new T { name = name }; }

	static GameObject Tk2d(string name, Transform parent, string sprite, bool active = true)
	{
		GameObject go = Make(name, parent, active: active);
		// The sprite is picked by name only, and this name is what the host's show command prints
		// for it.
		go.AddComponent<tk2dSprite>().SetSprite(sprite);
		return go;
	}

	static GUIText Label(string name, Transform parent, string text, int fontSize, bool active = true)
	{
		GUIText label = Make(name, parent, active: active).AddComponent<GUIText>();
		label.text = text;
		label.fontSize = fontSize;
		return label;
	}

	static BoxCollider2D Box(string name, Transform parent, float x, float y, float width, float height, string tag = "Untagged")
	{
		GameObject go = Make(name, parent, x, y, tag);
		// Putting the box on the IgnoreRaycast layer keeps it out of the UITouchManager mask.
		go.layer = IgnoreRaycast;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>
	/// Kept across level loads by its UITouchManager; the copy in a later scene destroys itself.
	/// </summary>
	static void MainCamera()
	{
		GameObject go = Make("Main Camera", tag: "MainCamera");
		go.transform.position = new Vector3(0, 0, -10);
		// Half the view height, so the camera at the origin sees y from -10 to 10. At z -10 it
		// sits in front of the play plane at z 0 and the background at z 10.
		go.AddComponent<Camera>().orthographicSize = 10;
		go.AddComponent<FixCameraAspectRatio>();
		// Every layer but IgnoreRaycast is in this mask.
		go.AddComponent<UITouchManager>().Layers = ~(1 << IgnoreRaycast);
	}

	/// <summary>
	/// Builder registered by Host.Boot and run by Engine.LoadPending with its loading flag set. No
	/// Awake or OnEnable runs until the whole scene exists, so fields assigned after AddComponent
	/// are already in place when scripts wake.
	/// </summary>
	public static void Menu()
	{
		MainCamera();
		Make("GameCenter").AddComponent<GameCenter>();

		MenuManager menu = Make("MenuManager").AddComponent<MenuManager>();
		menu.mainUI = Make("MainUI");
		menu.openInfoButton = Tk2d("InfoButton", menu.mainUI.transform, "UI_menu_help_off01");
		menu.SoundButton = Tk2d("SoundButton", menu.mainUI.transform, "UI_menu_sound_on01");
		menu.GameCenterGraphic = Tk2d("GameCenterButton", menu.mainUI.transform, "gp_button");
		Label("TapToPlay", menu.mainUI.transform, "Tap anywhere to play", 20);

		menu.infoUI = Make("InfoUI");
		Label("InfoText", menu.infoUI.transform, "Tap a planet to jump to it, an asteroid to mine it.", 14);
		GameObject back = Make("BackButton", menu.infoUI.transform, 0, -7);
		// Unlike the tk2d buttons, Back is built from plain parts: a 4 by 1.5 collider, a sprite
		// renderer and a text mesh. UIButtonColor gets these and the two styles below, and
		// UIButtonLoadLevelAction sits beside them on the same object.
		back.AddComponent<BoxCollider2D>().size = new Vector2(4, 1.5f);
		SpriteRenderer backGround = back.AddComponent<SpriteRenderer>();
		backGround.sprite = Art("UI_button_back");
		UIButtonColor button = back.AddComponent<UIButtonColor>();
		button.BGRender = backGround;
		button.TextRender = Make("BackText", back.transform).AddComponent<TextMesh>();
		button.NormalStateStyle = new UIButtonColor.CustomStyle { BGColor = Color.white, TextColor = Color.black };
		button.PressedStateStyle = new UIButtonColor.CustomStyle { BGColor = new Color(0.5f, 0.5f, 0.5f), TextColor = Color.white };
		back.AddComponent<UIButtonLoadLevelAction>();

		// Parentless label whose GameoverManager is pointed at the GUIText on its own object.
		GUIText lastScore = Label("LastScore", null, "", 24);
		lastScore.gameObject.AddComponent<GameoverManager>().guiTxScore = lastScore;

		GameObject planet = Make("MenuPlanet", null, 0, 2);
		planet.AddComponent<SpriteRenderer>().sprite = Art("planet01");
		GameObject decoration = Make("MenuShip", null, 0, 5);
		decoration.AddComponent<SpriteRenderer>().sprite = Art("ship");
		// The ship sprite starts 3 units above the planet and is given the planet's transform as
		// its Orbit target.
		decoration.AddComponent<Orbit>().target = planet.transform;
	}

	/// <summary>
	/// Same loading rule as Menu. Containers made inactive here keep their children hidden, and any
	/// scripts below them stay unawakened, until game code activates them.
	/// </summary>
	public static void Gameplay()
	{
		MainCamera();
		GameplayManager manager = Make("GameplayManager", tag: "GameplayManager").AddComponent<GameplayManager>();
		UIManager ui = Make("UIManager").AddComponent<UIManager>();

		// The in-game HUD (score, energy bar, pause button) lives under this inactive container.
		manager.InGameContainer = Make("InGame", active: false);
		Transform inGame = manager.InGameContainer.transform;
		ui.PointsContainerGO = Make("Points", inGame);
		Transform points = ui.PointsContainerGO.transform;
		manager.guiTxScore = Label("Score", points, "0", 20);
		manager.guiTxHighScore = Label("HighScore", points, "", 14);
		manager.greenColor = new Color(0, 1, 0);
		manager.redColor = new Color(1, 0, 0);
		// Both clipped bars sit at (0, 9) under Points, one over the other. The top cap is at (1,
		// 9); it and the main bar start green.
		manager.mainEnergyIndicator = Make("EnergyBar", points, 0, 9).AddComponent<tk2dClippedSprite>();
		manager.feedbackEnergyIndicator = Make("EnergyFeedback", points, 0, 9).AddComponent<tk2dClippedSprite>();
		manager.mainEnergyIndicator.SetSprite("UI_energy_bar");
		manager.feedbackEnergyIndicator.SetSprite("UI_energy_feedback");
		manager.mainEnergyIndicator.color = manager.greenColor;
		manager.energyIndicatorTop = Tk2d("EnergyTop", points, "UI_energy_top");
		manager.energyIndicatorTop.transform.localPosition = new Vector3(1, 9, 0);
		manager.energyIndicatorTop.GetComponent<tk2dSprite>().color = manager.greenColor;
		ui.PauseButtonContainer = Make("PauseButtons", inGame);
		ui.pauseButton = Tk2d("PauseButton", ui.PauseButtonContainer.transform, "UI_menu_pause_off01");

		Transform top = Make("TopButtons").transform;
		ui.menuButton = Tk2d("MenuButton", top, "UI_menu_menu_off01");
		ui.soundButton = Tk2d("SoundButton", top, "UI_menu_sound_on01");

		// The pause, exit, ad and game-over panels below are all built inactive.
		ui.PausedGameGO = Make("Paused", active: false);
		ui.unpauseButton = Tk2d("UnpauseButton", ui.PausedGameGO.transform, "UI_menu_paused_off01");
		ui.unpauseButton.AddComponent<MeshRenderer>();
		ui.unpauseBigButton = Make("UnpauseBigButton", ui.PausedGameGO.transform);
		ui.unpauseBigButton.AddComponent<BoxCollider>();

		ui.ExitConfirmationGO = Make("ExitConfirmation", active: false);
		Tk2d("ExitDialog", ui.ExitConfirmationGO.transform, "UI_menu_exit");
		// The yes/no sprites start inactive inside their dialog, which itself starts inactive.
		ui.confirmButton = Tk2d("ConfirmExitPressed", ui.ExitConfirmationGO.transform, "UI_menu_yes_on01", false);
		ui.cancelButton = Tk2d("CancelExitPressed", ui.ExitConfirmationGO.transform, "UI_menu_no_on01", false);
		ui.AdContainerGO = Make("AdContainer", active: false);
		Tk2d("AdDialog", ui.AdContainerGO.transform, "UI_menu_ad");
		ui.confirmAdButton = Tk2d("ConfirmAdPressed", ui.AdContainerGO.transform, "UI_menu_watch_on01", false);
		ui.dismissAdButton = Tk2d("DismissAdPressed", ui.AdContainerGO.transform, "UI_menu_no_on01", false);

		manager.GameOverContainer = Make("GameOver", active: false);
		Transform gameOver = manager.GameOverContainer.transform;
		manager.GameOverOutOfEnergyGraphic = Tk2d("OutOfEnergy", gameOver, "UI_gameover_energy");
		manager.GameOverOutOfBoundsGraphic = Tk2d("OutOfBounds", gameOver, "UI_gameover_bounds");
		// One GUIText serves both GameplayManager and UIManager, so text set through either shows
		// in the same label.
		manager.FinalScoreGUI = ui.FinalScoreGUI = Label("FinalScore", gameOver, "", 30);
		manager.HighScoreGUI = Label("FinalHighScore", gameOver, "", 20);
		ui.retryButton = Tk2d("RetryButton", gameOver, "UI_menu_playagain_off01");
		ui.GameCenterGraphic = Tk2d("GameCenterButton", gameOver, "gp_button");

		// Inactive from the start; only its GameObject is kept.
		manager.FeedbackScore = Label("FeedbackScore", null, "", 18, false).gameObject;
		manager.uiManagerRef = ui;
		manager.JumpInitiatedPrefab = Prefab("JumpEffect", "Untagged", 1);
		manager.JumpInitiatedPrefab.AddComponent<SpriteRenderer>().sprite = Art("jump_effect");
		manager.JumpInitiatedPrefab.AddComponent<Move>();

		GameObject background = Make("Background", tag: "Background");
		// At z 10 it lies behind everything at z 0, seen from the camera at z -10.
		background.transform.position = new Vector3(0, 0, 10);
		background.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("space") { mainTexture = Asset<Texture>("space") } };
		ui.bgCollider = background.AddComponent<BoxCollider2D>();
		// 20 units tall, the full view height from orthographicSize 10.
		ui.bgCollider.size = new Vector2(12, 20);
		background.AddComponent<ScrollingUVs>().uvAnimationRate = new Vector2(0, 0.05f);

		SpawnerManager spawner = Make("SpawnerManager").AddComponent<SpawnerManager>();
		Transform regions = spawner.transform;
		// The regions lie at the view's edges. Top spans y 11 to 15 and bottom -15 to -11, each 12
		// wide; left spans x -11 to -7 and right 7 to 11, each 20 tall.
		spawner.SpawnRegionTop = Box("SpawnRegionTop", regions, 0, 13, 12, 4);
		spawner.SpawnRegionBottom = Box("SpawnRegionBottom", regions, 0, -13, 12, 4);
		spawner.SpawnRegionLeft = Box("SpawnRegionLeft", regions, -9, 0, 4, 20);
		spawner.SpawnRegionRight = Box("SpawnRegionRight", regions, 9, 0, 4, 20);
		// Arguments are prefab, min and max frequency, start count, max active and optional Y
		// positions. Only the planet entry passes positions (-6, -1, 3).
		spawner.ObjectsToSpawn = new[] {
			Spawn(PlanetPrefab(), 6, 10, 3, 4, new List<float> { -6, -1, 3 }),
			Spawn(RockPrefab("Asteroid1", 20, 40, 5, 35, "asteroid01", "asteroid02"), 1, 3, 3, 6),
			Spawn(RockPrefab("Asteroid2", 40, 80, 10, 40, "asteroid03", "asteroid04"), 2, 5, 1, 3),
			Spawn(RockPrefab("MagicCristal", 0, 1, 0, 1, "crystal01"), 8, 14, 0, 1),
			Spawn(RockPrefab("AdSign", 0, 1, 0, 1, "ad_sign"), 10, 16, 0, 1),
		};

		Triggers triggers = Make("Triggers").AddComponent<Triggers>();
		triggers.audioCenter = Make("AudioCenter", triggers.transform).AddComponent<AudioSource>();
		triggers.sourceEngine = Make("Engine", triggers.transform).AddComponent<AudioSource>();
		triggers.sourceEngine.clip = Asset<AudioClip>("engine_loop");
		triggers.sourceEngine.volume = 0.5f;
		triggers.clipBeamFailed = Asset<AudioClip>("beam_failed");
		triggers.clipBeamSuccess = Asset<AudioClip>("beam_success");
		triggers.clipJump = Asset<AudioClip>("jump");
		triggers.clipGameOver = Asset<AudioClip>("game_over");
		triggers.clipScoreGain = Asset<AudioClip>("score_gain");
		triggers.clipHighScore = Asset<AudioClip>("high_score");
		triggers.SpawnManagerRef = spawner;

		Make("GameCenter").AddComponent<GameCenter>();
		Make("ExternalManagers").AddComponent<ExternalManagers>();

		GuiScaleUtil scale = Make("GuiScaleUtil").AddComponent<GuiScaleUtil>();
		scale.guiTxScore = manager.guiTxScore;
		scale.guiTxHighScore = manager.guiTxHighScore;
		// FeedbackScore is the object Label made, so this is that label's own GUIText.
		scale.guiFeedbackScore = manager.FeedbackScore.guiText;
		scale.guiFinalScore = manager.FinalScoreGUI;
		scale.guiHighScore = manager.HighScoreGUI;

		// Tagged SpawnCollector boxes sit farther out than the spawn regions. Top spans y 17 to 19
		// and left x -16 to -14; each pair is 34 or 40 long.
		Box("SpawnCollectorTop", null, 0, 18, 34, 2, "SpawnCollector");
		Box("SpawnCollectorBottom", null, 0, -18, 34, 2, "SpawnCollector");
		Box("SpawnCollectorLeft", null, -15, 0, 2, 40, "SpawnCollector");
		Box("SpawnCollectorRight", null, 15, 0, 2, 40, "SpawnCollector");
		// 40 wide, spanning y -13 to -11 below the view, and tagged apart from the spawn
		// collectors.
		Box("GameOverCollector", null, 0, -12, 40, 2, "GameOverCollector");

		BootstrapGameplay bootstrap = Make("Bootstrap").AddComponent<BootstrapGameplay>();
		// A prefab, not a live ship: it has no Awake or Update and only serves as a template.
		bootstrap.PlayerShip = ShipPrefab();
		// Starts inactive, showing 3.
		bootstrap.guiTxtCountdown = Label("Countdown", null, "3", 60, false);
		bootstrap.guiTxtHighScore = manager.guiTxHighScore;
		bootstrap.gameplayManager = manager;
		bootstrap.SpawnManagerRef = spawner;
	}

	static OjectDataSpawner Spawn(GameObject prefab, float minFrequency, float maxFrequency, int startWith, int maxActive, List<float> yPositions = null)
	{
		// UseDefaltsRandomYPosition is true exactly when a position list is passed. Otherwise both
		// it and RandomYPositions stay unset (false and null).
		return new OjectDataSpawner {
			Object = prefab, MinFrequency = minFrequency, MaxFrequency = maxFrequency, StartWith = startWith,
			MaxActiveObjects = maxActive, UseDefaltsRandomYPosition = yPositions != null, RandomYPositions = yPositions
		};
	}

	static GameObject PlanetPrefab()
	{
		GameObject planet = Prefab("Planet", "Planet", 0.7f);
		SpriteRenderer body = planet.AddComponent<SpriteRenderer>();
		// Starts as the first planet sprite; Planet gets all three as choices.
		body.sprite = Art(planetSprites[0]);
		planet.AddComponent<CircleCollider2D>().radius = 2;
		planet.AddComponent<Planet>().planetSprites = planetSprites.Select(Art).ToArray();
		PlanetAdditionalGraphic graphic = planet.AddComponent<PlanetAdditionalGraphic>();
		graphic.atmoSprites = new[] { Art("atmo01"), Art("atmo02") };
		// Bounds grow by 0.1 per sprite index: planet01 1.3, planet02 1.4, planet03 1.5 on both
		// axes.
		graphic.graphicsBounds = planetSprites.Select((sprite, i) => new PlanetAdditionalGraphic.GraphicBounds { planetSprite = sprite, spriteBounds = new Vector2(1.3f + i / 10f, 1.3f + i / 10f) }).ToArray();
		planet.AddComponent<AndroidSpriteFix>();
		planet.AddComponent<SpawnCollector>();
		// Renderer with no sprite yet.
		Make("Atmo", planet.transform).AddComponent<SpriteRenderer>();
		GameObject atmosphere = Make("Atmosphere", planet.transform, tag: "Atmosphere");
		atmosphere.layer = IgnoreRaycast;
		// 3.5 against the body's radius of 2, so this ring reaches well past the planet. It sits
		// on IgnoreRaycast, outside the touch mask.
		atmosphere.AddComponent<CircleCollider2D>().radius = 3.5f;
		return planet;
	}

	/// <summary>
	/// Asteroids, crystals and ad signs: they drift, are mined by the laser and go back to the pool.
	/// </summary>
	static GameObject RockPrefab(string tag, int minMinerals, int maxMinerals, int minEnergy, int maxEnergy, params string[] sprites)
	{
		// The tag doubles as the prefab's name.
		GameObject rock = Prefab(tag, tag, 0.7f);
		// No sprite is set here; RandomSprite holds the choices.
		rock.AddComponent<SpriteRenderer>();
		rock.AddComponent<CircleCollider2D>().radius = 1;
		rock.AddComponent<RandomSprite>().sprites = sprites.Select(Art).ToArray();
		Asteroid asteroid = rock.AddComponent<Asteroid>();
		asteroid.MinMinerals = minMinerals;
		asteroid.MaxMinerals = maxMinerals;
		asteroid.MinEnergy = minEnergy;
		asteroid.MaxEnergy = maxEnergy;
		rock.AddComponent<SpawnCollector>();
		// Inactive child with a three-mesh animation already flagged as playing, shown only once
		// activated.
		GameObject effect = Make("Asteroid_FX", rock.transform, tag: "Asteroid_FX", active: false);
		effect.AddComponent<MeshFilter>();
		effect.AddComponent<MeshRenderer>();
		MeshAnimator animator = effect.AddComponent<MeshAnimator>();
		animator.Meshs = new[] { Asset<Mesh>("laser_fx01"), Asset<Mesh>("laser_fx02"), Asset<Mesh>("laser_fx03") };
		animator.IsPlaying = true;
		return rock;
	}

	static GameObject ShipPrefab()
	{
		GameObject ship = Prefab("Ship", "Player", 0.5f);
		// Tagged Player and on IgnoreRaycast, so the ship is outside the touch mask.
		ship.layer = IgnoreRaycast;
		ship.AddComponent<SpriteRenderer>().sprite = Art("ship");
		ship.AddComponent<CircleCollider2D>().radius = 0.5f;
		ship.AddComponent<SpawnCollector>();
		Ship pilot = ship.AddComponent<Ship>();
		// Radius grows by 0.25 per planet sprite: planet01 2, planet02 2.25, planet03 2.5.
		pilot.orbitRadiusArray = planetSprites.Select((sprite, i) => new Ship.OrbitRadiusEntry { planetSprite = sprite, orbitRadius = 2 + i / 4f }).ToArray();

		GameObject beam = Make("LaserBeam", ship.transform);
		ShipLaserBeam laser = beam.AddComponent<ShipLaserBeam>();
		laser.Laser1 = beam.AddComponent<LineRenderer>();
		laser.Laser2 = Make("Laser2", beam.transform).AddComponent<LineRenderer>();
		// Both beams start hidden, in the Laser sorting layer at order 5.
		laser.Laser1.enabled = laser.Laser2.enabled = false;
		laser.LaserTexture = new[] { Asset<Texture>("laser01"), Asset<Texture>("laser02"), Asset<Texture>("laser03") };
		laser.StartColor1 = laser.StartColor2 = new Color(1, 0.2f, 0.2f);
		laser.EndColor1 = laser.EndColor2 = new Color(1, 0.6f, 0.2f);
		foreach (LineRenderer line in new[] { laser.Laser1, laser.Laser2 }) {
			SortingOrder order = line.gameObject.AddComponent<SortingOrder>();
			order.SortingLayer = "Laser";
			order.OrderInLayer = 5;
		}
		pilot.LaserBeam = laser;
		pilot.LaserPoint = Make("LaserPoint", ship.transform);
		// Trail particles start with emission off; the jump system keeps its default.
		Make("Ship_Trails", ship.transform).AddComponent<ParticleSystem>().enableEmission = false;
		Make("Ship_Jump", ship.transform).AddComponent<ParticleSystem>();
		return ship;
	}
}
