/*
 * Scene 1's world, everything but the UI canvas: the project's layers and collision matrix, the
 * isometric camera (with the screenshot camera, the gift animation and the character selector
 * under it), the sun, the rider, the rockets, Game with its managers, the prize machine, the
 * in-world highscore, localization, ads and the SDKs' objects. The roster and the worlds are in
 * MainSceneData.
 *
 * Sizes: the rider rides at about 29 units a second (SaveData.playerSpeed), 45 degrees left or
 * right of the camera's heading (the ground is turned 45 degrees, so its tiles are diamonds on the
 * screen); the camera sees about 13 units to each side of the rider and 40 ahead and behind on the
 * ground; a tile is 60 units.
 */
using System;
using System.IO;
using UnityEngine;
using ChartboostSDK;

public static class MainSceneWorld
{
	// Layers: the rider, the ground, rockets just launched, obstacles (what the rider crashes
	// into and rockets explode on), rockets and the gun's bullets.
	public const int PLAYER = 8, GROUND = 9, LAUNCHED = 10, OBSTACLE = 13, ROCKET = 14, BULLET = 15;

	public const float CAMERA_SIZE = 24f;
	public static readonly Quaternion view = Quaternion.Euler(35f, 0f, 0f);

	public static void Build()
	{
		Settings();

		Transform cam = MainCamera();
		Light sun = SceneKit.Add<Light>("Sun", null);
		sun.shadows = LightShadows.Hard;
		sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);

		Player player = Rider();
		Rockets();

		GameObject gameObject = SceneKit.Node("Game", null);
		Game game = gameObject.AddComponent<Game>();
		Transform root = gameObject.transform;
		Particles(root);
		Characters(root, cam);
		Sound(root);
		World(root, player.transform, sun.transform);
		SceneKit.Add<Purchaser>("Purchaser", root);

		SceneKit.Set(game, "_giftAnimation", Gift(cam));
		SceneKit.Set(game, "_prizeMachine", Prizes());
		SceneKit.Set(game, "_analytics", SceneKit.Add<GoogleAnalyticsV3>("GoogleAnalytics", null));
		Highscore(game);

		Local local = SceneKit.Add<Local>("Local", null);
		local.jsonData = new TextAsset(File.ReadAllText(DataFile("localization.json")));

		Ads();
		SceneKit.Add<FacebookManager>("FacebookManager", null);
		SceneKit.Add<ApplicationQuit>("ApplicationQuit", null);
		SceneKit.Add<UnityMainThreadDispatcher>("UnityMainThreadDispatcher", null);
		SceneKit.Add<Chartboost>("Chartboost", null);
	}

	/// <summary>
	/// A file of src/Scenes/Data, copied next to the program.
	/// </summary>
	public static string DataFile(string name)
	{
		return Path.Combine(AppContext.BaseDirectory, "Scenes", "Data", name);
	}

	/// <summary>
	/// The project settings: layer names, and rockets just launched pass through their launcher
	/// (and the other obstacles) and each other; bullets pass through the rider, each other and
	/// the default layer (they hit rockets and chests).
	/// </summary>
	static void Settings()
	{
		LayerMask.SetLayerName(PLAYER, "Player");
		LayerMask.SetLayerName(GROUND, "Ground");
		LayerMask.SetLayerName(LAUNCHED, "Launched");
		LayerMask.SetLayerName(OBSTACLE, "Obstacle");
		LayerMask.SetLayerName(ROCKET, "Rocket");
		LayerMask.SetLayerName(BULLET, "Bullet");
		Physics.IgnoreLayerCollision(LAUNCHED, OBSTACLE);
		Physics.IgnoreLayerCollision(LAUNCHED, LAUNCHED);
		Physics.IgnoreLayerCollision(BULLET, BULLET);
		Physics.IgnoreLayerCollision(BULLET, PLAYER);
		Physics.IgnoreLayerCollision(BULLET, 0);
	}

	static Transform MainCamera()
	{
		GameObject go = SceneKit.Node("Main Camera", null, typeof(Camera), typeof(CameraMovement), typeof(BoxCollider), typeof(Rigidbody));
		go.tag = "MainCamera";
		go.transform.rotation = view;
		Camera camera = go.GetComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = CAMERA_SIZE;
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<Rigidbody>().isKinematic = true;

		SceneKit.Node("ScreenshotCamera", go.transform, typeof(Camera), typeof(ScreenshotTaker));
		return go.transform;
	}

	static Player Rider()
	{
		GameObject go = SceneKit.Node("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator));
		go.layer = PLAYER;
		go.GetComponent<Rigidbody>().isKinematic = true;
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.center = new Vector3(0f, 1.25f, 0f);
		box.size = new Vector3(1.2f, 2.5f, 1.2f);

		Player player = go.AddComponent<Player>();
		player.speed = 29f;
		player.radius = 275f;
		player.camOffset = view * Vector3.forward * 100f;
		player.jumpCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.1f), new Keyframe(1f, 1f));

		Material gore = SceneKit.Paint("Gore");
		Transform parts = SceneKit.Node("gore", go.transform).transform;
		foreach (string part in new[] { "head", "body", "legs" })
			Body(Shape(part, parts, new Vector3(0.6f, 0.6f, 0.6f), gore), true);
		return player;
	}

	static void Rockets()
	{
		Material steel = SceneKit.Paint("Rocket");
		GameObject go = SceneKit.Node("Rocket", null, typeof(BoxCollider));
		go.layer = ROCKET;
		go.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 1.6f);
		Body(go, false).useGravity = false;
		Rocket rocket = go.AddComponent<Rocket>();
		rocket.torque = 300f;
		rocket.fireMat = SceneKit.Paint("Fire");
		Shape("mesh", go.transform, new Vector3(0.5f, 0.5f, 1.6f), steel);
		Effect("fire", go.transform, true).transform.localPosition = new Vector3(0f, 0f, -1f);
		GameObject cane = Shape("cane", go.transform, new Vector3(0.5f, 0.5f, 1.6f), steel);
		cane.SetActive(false);
		SceneKit.Set(rocket, "cane", cane);

		GameObject bombObject = SceneKit.Node("Bomb", null, typeof(BoxCollider));
		Body(bombObject, true);
		Bomb bomb = bombObject.AddComponent<Bomb>();
		bomb.smokeMat = SceneKit.Paint("Smoke");
		Shape("mesh", bombObject.transform, Vector3.one, steel);
		Effect("trail", bombObject.transform, true);

		RocketManager manager = SceneKit.Add<RocketManager>("RocketManager", null);
		manager.prefab = SceneKit.Prefab(rocket);
		manager.bombPrefab = SceneKit.Prefab(bomb);
	}

	static void Particles(Transform parent)
	{
		ParticleManager manager = SceneKit.Add<ParticleManager>("ParticleManager", parent);
		Transform t = manager.transform;
		SceneKit.Set(manager.blood, "particleSystem", Effect("blood", t));
		SceneKit.Set(manager.spark, "particleSystem", Effect("spark", t));
		SceneKit.Set(manager.gore, "particleSystem", Effect("gore", t));
		SceneKit.Set(manager.explosion, "particleSystem", Effect("explosion", t));
		SceneKit.Set(manager.chest, "particleSystem", Effect("chest", t));
		SceneKit.Set(manager.blueSpark, "particleSystem", Effect("blueSpark", t));
		SceneKit.Set(manager.bombExplosion, "particleSystem", Effect("bombExplosion", t));
		SceneKit.Set(manager.teleportSpark, "particleSystem", Effect("teleportSpark", t));
		SceneKit.Set(manager.heartSpark, "particleSystem", Effect("heartSpark", t));
	}

	/// <summary>
	/// The roster, and the character selector that shows the previews in front of the camera.
	/// </summary>
	static void Characters(Transform parent, Transform cam)
	{
		Database database = SceneKit.Add<Database>("Database", parent);
		SceneKit.Set(database, "_charachters", MainSceneData.Roster());
		database.removeads = new RemoveAds { name = "REMOVE ADS", productID = MainSceneData.PRODUCT + "removeads" };

		VoxelSelector selector = SceneKit.Add<VoxelSelector>("CharacterSelector", cam);
		selector.transform.localPosition = new Vector3(0f, 0f, 30f);
		Transform cell = SceneKit.Node("cell", selector.transform).transform;
		cell.localEulerAngles = new Vector3(-20f, 0f, 0f);
		GameObject root = SceneKit.Node("root", selector.transform);
		root.SetActive(false);
		GameObject background = Shape("background", selector.transform, new Vector3(1f, 1f, 0f), SceneKit.Paint("Background"));
		background.transform.localPosition = new Vector3(0f, 0f, 20f);
		background.SetActive(false);
		SceneKit.Set(selector, "cellPrefab", cell);
		SceneKit.Set(selector, "root", root.transform);
		SceneKit.Set(selector, "backgroundQuad", background.transform);
		SceneKit.Set(selector, "distanceBetweenCells", 4f);
		database.selector = selector;
	}

	static void Sound(Transform parent)
	{
		SoundManager sound = SceneKit.Add<SoundManager>("SoundManager", parent);
		sound.mainTheme = SceneKit.Silence("mainTheme", 60f);
		sound.endTheme = SceneKit.Silence("endTheme", 30f);
		sound.intro = SceneKit.Silence("intro", 30f);
		sound.missileReloading = Clips("missileReloading", 10);
		sound.characterSelection = Clips("characterSelection", 3);
		sound.launcherReloading = Clips("launcherReloading", 10);
		sound.hoverboardCrash = SceneKit.Silence("hoverboardCrash");
		sound.powerUpEnd = SceneKit.Silence("powerUpEnd", 2f);
		sound.powerUpLoop = SceneKit.Silence("powerUpLoop", 8f);
		sound.powerUpStart = SceneKit.Silence("powerUpStart", 1.5f);
		sound.bombDrop = SceneKit.Silence("bombDrop");
		sound.bombExp = SceneKit.Silence("bombExp");
		sound.burning = SceneKit.Silence("burning");
		sound.coin = SceneKit.Silence("coin", 0.3f);
		sound.guiButton = SceneKit.Silence("guiButton", 0.2f);
		sound.guiSlide = SceneKit.Silence("guiSlide", 0.3f);
		sound.hoverboardMove = Clips("hoverboardMove", 3);
		sound.missileHitObs = SceneKit.Silence("missileHitObs");
		sound.missileHitTarget = SceneKit.Silence("missileHitTarget");
		sound.missileLaunch = SceneKit.Silence("missileLaunch");
		sound.missileMove = SceneKit.Silence("missileMove");
		sound.powerUpAvailable = SceneKit.Silence("powerUpAvailable");
		sound.treasureAvailable = SceneKit.Silence("treasureAvailable", 2f);
		sound.teleportEnter = SceneKit.Silence("teleportEnter");
		sound.teleportLoop = SceneKit.Silence("teleportLoop", 2f);
		sound.giftOpen = SceneKit.Silence("giftOpen");
		sound.giftFall = SceneKit.Silence("giftFall");
		sound.prizeMachine = SceneKit.Silence("prizeMachine", 2f);
		sound.heartSound = SceneKit.Silence("heartSound");
		sound.chestSource = Source("ChestSource", sound.transform, sound.treasureAvailable);
		sound.teleportSource = Source("TeleportSource", sound.transform, sound.teleportLoop);
	}

	static void World(Transform parent, Transform player, Transform sun)
	{
		EnvironmentManager env = SceneKit.Add<EnvironmentManager>("EnvironmentManager", parent);
		Transform t = env.transform;
		Material gold = SceneKit.Paint("Gold");
		env.sunTransform = sun;
		env.teleportMat = MainSceneData.teleportMat;
		// The smoke rockets, bombs and bullets leave: PlaceSmoke starts it by activating it.
		ParticleSystem smoke = Effect("Smoke", null, true);
		ParticleSystem.MainModule smokeMain = smoke.main;
		smokeMain.playOnAwake = true;
		env.decalPrefab = SceneKit.Prefab(smoke);

		Coin coin = Shape("Coin", null, new Vector3(1f, 1f, 0.2f), gold).AddComponent<Coin>();
		coin.transform.position = new Vector3(0f, Coin.HEIGHT, 0f);
		env.coinPrefab = SceneKit.Prefab(coin);
		Coin rigid = Shape("RigidCoin", null, new Vector3(1f, 1f, 0.2f), gold).AddComponent<Coin>();
		Body(rigid.gameObject, true);
		rigid.isRigid = true;
		env.rigidCoinPrefab = SceneKit.Prefab(rigid);

		Heart heart = Shape("Heart", t, new Vector3(1f, 1f, 0.2f), SceneKit.Paint("Heart")).AddComponent<Heart>();
		heart.type = Coin.Type.Heart;
		heart.transform.position = new Vector3(0f, Coin.HEIGHT, 0f);
		env.heart = heart;

		env.powerUpPrefabs = new PowerUp[3];
		for (int i = 0; i < env.powerUpPrefabs.Length; i++)
		{
			PowerUp power = SceneKit.Solid("PowerUp" + i, t, new Vector3(1.5f, 1.5f, 1.5f), SceneKit.Paint("PowerUp")).AddComponent<PowerUp>();
			power.type = Coin.Type.SuperPower;
			power.transform.position = new Vector3(0f, Coin.HEIGHT, 0f);
			env.powerUpPrefabs[i] = power;
		}

		// Gun: the power-up's weapon, which the rider holds in the armed mesh's "gun" spot.
		Gun gun = Shape("Gun", t, new Vector3(0.3f, 0.3f, 1f), SceneKit.Paint("Gun")).AddComponent<Gun>();
		gun.mask = 1 << OBSTACLE;
		gun.colors = new[] { SceneKit.Paint("Red"), SceneKit.Paint("Green"), SceneKit.Paint("Blue") };
		GameObject bullet = Shape("Bullet", null, new Vector3(0.4f, 0.4f, 0.4f), gun.colors[0]);
		bullet.layer = BULLET;
		bullet.AddComponent<SphereCollider>().radius = 0.2f;
		Rigidbody bulletBody = Body(bullet, true);
		bulletBody.useGravity = false;
		bulletBody.mass = 0.02f;
		gun.projectile = SceneKit.Prefab(bullet.AddComponent<Bullet>());
		env.gun = gun;

		// The power-up's shield round the rider.
		env.shield = Shape("Shield", player, new Vector3(3f, 3f, 3f), SceneKit.Paint("Shield")).transform;
		env.shieldHalo = Shape("Halo", env.shield, new Vector3(4f, 0f, 4f), SceneKit.Paint("Halo")).transform;

		Transform icon = Shape("WarningIcon", null, new Vector3(2f, 2f, 0f), SceneKit.Paint("Warning")).transform;
		SceneKit.Set(env.teleportWarningIcon, "prefab", SceneKit.Prefab(icon.gameObject).transform);

		// Launchers by the start, one along each way the rider may set off (yaw 45 or -45), that
		// come into view as the first launcher break ends.
		env.startLaunchers = new Launcher[2];
		for (int i = 0; i < 2; i++)
		{
			Launcher launcher = NewLauncher("StartLauncher" + i, MainSceneData.launcherMat);
			launcher.transform.SetParent(t, true);
			launcher.transform.position = Quaternion.Euler(0f, i == 0 ? 45f : -45f, 0f) * new Vector3(i == 0 ? 9f : -9f, 0f, 62f) + launcher.transform.position;
			env.startLaunchers[i] = launcher;
		}

		ProceduralGround ground = SceneKit.Add<ProceduralGround>("ProceduralGround", t);
		ground.themes = MainSceneData.Themes();
		ground.tilePrefab = MainSceneData.Tile();
		env.proceduralGround = ground;
	}

	/// <summary>
	/// A rocket launcher: the base (tagged and on the obstacle layer, as rockets and bullets check)
	/// and its head "launcher" that turns, with the barrel's shoot point, the three indicators of the
	/// countdown and the ten-bar reload "reloading" (bars named 0 to 9).
	/// </summary>
	public static Launcher NewLauncher(string name, Material material)
	{
		GameObject go = SceneKit.Solid(name, null, new Vector3(2.5f, 3f, 2.5f), material);
		go.tag = "Launcher";
		go.layer = OBSTACLE;
		go.transform.position = new Vector3(0f, 1.5f, 0f);
		go.AddComponent<EnvironmentObject>();
		Launcher launcher = go.AddComponent<Launcher>();
		launcher.obstacleType = Obstacle.Type.Launcher;
		launcher.fireRate = 0.25f;
		launcher.aimSpeed = 180f;

		Transform head = Shape("launcher", go.transform, new Vector3(1.2f, 1f, 2.4f), material).transform;
		head.localPosition = new Vector3(0f, 1f, 0f);
		Transform shootPoint = SceneKit.Node("shootPoint", head).transform;
		shootPoint.localPosition = new Vector3(0f, -0.2f, 1.8f);
		launcher.barrel.shootPoint = shootPoint;
		Transform bars = SceneKit.Node("bars", head).transform;
		launcher.barrel.indicators = new GameObject[3];
		for (int i = 0; i < 3; i++)
			launcher.barrel.indicators[i] = Bar("indicator" + i, bars, i);
		Transform reloading = SceneKit.Node("reloading", head).transform;
		for (int i = 0; i < 10; i++)
			Bar(i.ToString(), reloading, i);
		return launcher;
	}

	static GameObject Bar(string name, Transform parent, int i)
	{
		GameObject bar = Shape(name, parent, new Vector3(0.2f, 0.1f, 0.1f), MainSceneData.launcherMat);
		bar.transform.localPosition = new Vector3(-0.9f + 0.2f * i, 0.8f, 0f);
		return bar;
	}

	/// <summary>
	/// The free gift under the camera: the gift with its "pop" animation, the coins it scatters
	/// (each with its "blink" animation), the flash and the confetti.
	/// </summary>
	static GiftAnimation Gift(Transform cam)
	{
		GameObject go = SceneKit.Node("GiftAnimation", cam);
		go.SetActive(false);
		GiftAnimation gift = go.AddComponent<GiftAnimation>();
		Material gold = SceneKit.Paint("Gift");
		GameObject box = Shape("gift", go.transform, new Vector3(3f, 3f, 3f), gold);
		box.transform.localPosition = new Vector3(0f, 0f, 30f);
		gift.anim = box.AddComponent<Animator>();
		gift.background = SceneKit.Node("background", go.transform);
		gift.background.SetActive(false);
		GameObject coin = Shape("coin", go.transform, new Vector3(1f, 1f, 0.2f), gold);
		coin.AddComponent<Animator>();
		coin.transform.localPosition = new Vector3(0f, 0f, 25f);
		gift.coinPrefab = coin.transform;
		gift.confetti = Effect("confetti", go.transform);
		gift.coinCurve = AnimationCurve.EaseInOut(0f, 0f, 0.7f, 1f);
		gift.soundDelay = 0.3f;
		return gift;
	}

	public const float PRIZE_ANIMATION_LENGTH = 2f;

	/// <summary>
	/// The prize machine, hidden until the prize menu opens it: its "start" animation ends by
	/// calling Pop.
	/// </summary>
	static PrizeMachine Prizes()
	{
		GameObject go = Shape("PrizeMachine", null, new Vector3(4f, 6f, 4f), SceneKit.Paint("PrizeMachine"));
		go.transform.position = new Vector3(0f, 3f, 0f);
		go.SetActive(false);
		go.AddComponent<Animator>().AddClipEvent("start", PRIZE_ANIMATION_LENGTH, "Pop");
		PrizeMachine machine = go.AddComponent<PrizeMachine>();
		GameObject character = SceneKit.Node("character", go.transform, typeof(MeshFilter));
		character.transform.localPosition = new Vector3(0f, 4f, 0f);
		character.SetActive(false);
		machine.characterMeshFilter = character.GetComponent<MeshFilter>();
		machine.background = SceneKit.Node("background", go.transform);
		machine.background.SetActive(false);
		machine.confetti = Effect("confetti", go.transform);
		return machine;
	}

	/// <summary>
	/// The world-space "TOP n" sign that Game puts on the rider's way as the best score nears.
	/// </summary>
	static void Highscore(Game game)
	{
		RectTransform canvas = SceneKit.Rect("HighscoreCanvas", null, 400f, 100f);
		canvas.gameObject.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		canvas.rotation = view;
		canvas.localScale = Vector3.one * 0.05f;
		canvas.gameObject.SetActive(false);
		game.highscoreCanvas = canvas;
		game.highscoreText = SceneKit.Label("highscore_text", canvas);
	}

	/// <summary>
	/// The ad networks, videos first from Vungle, and the remote ad settings read from
	/// Data/ads.json.
	/// </summary>
	static void Ads()
	{
		GameObject go = SceneKit.Node("AdsService", null);
		AdmobController admob = go.AddComponent<AdmobController>();
		admob.bannerAdsOnBootup = true;
		admob.androidInterstitialId = "admob-interstitial";
		admob.androidBannerId = "admob-banner";
		go.AddComponent<AdmobVideoController>().androidInterstitialId = "admob-video";
		go.AddComponent<ChartboostController>();
		go.AddComponent<VungleController>().androidAppId = "vungle-app";
		AdsService ads = go.AddComponent<AdsService>();
		ads.adNetworkPriorityVideo = new[] { AdNetwork.VUNGLE, AdNetwork.ADMOB, AdNetwork.CHARTBOOST };
		ads.adNetworkPriorityStatic = new[] { AdNetwork.ADMOB, AdNetwork.CHARTBOOST };

		AdHTTPService http = SceneKit.Add<AdHTTPService>("AdHTTPService", null);
		http.url = new Uri(DataFile("ads.json")).AbsoluteUri;
	}

	// --- Tools ---

	/// <summary>
	/// A visible shape with no collider: MeshFilter and MeshRenderer.
	/// </summary>
	public static GameObject Shape(string name, Transform parent, Vector3 size, Material material)
	{
		GameObject go = SceneKit.Node(name, parent);
		go.AddComponent<MeshFilter>().sharedMesh = SceneKit.Box(size);
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return go;
	}

	public static Rigidbody Body(GameObject go, bool kinematic)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = kinematic;
		return body;
	}

	/// <summary>
	/// A particle effect that plays when told to, for a second (or, looping, until stopped).
	/// </summary>
	static ParticleSystem Effect(string name, Transform parent, bool loop = false)
	{
		ParticleSystem effect = SceneKit.Add<ParticleSystem>(name, parent);
		ParticleSystem.MainModule main = effect.main;
		main.loop = loop;
		main.playOnAwake = false;
		main.duration = 1f;
		return effect;
	}

	static AudioSource Source(string name, Transform parent, AudioClip clip)
	{
		AudioSource source = SceneKit.Add<AudioSource>(name, parent);
		source.clip = clip;
		source.playOnAwake = false;
		return source;
	}

	static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = SceneKit.Silence(name + i, 0.5f);
		return clips;
	}
}
