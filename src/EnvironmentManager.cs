/*
 * Runs the level's moment-to-moment rules around the player: it pools coins, chest coins and
 * smoke, and it swaps launchers between firing and reloading phases on escalating timers. It also
 * drops bombs on a player who lingers near the world origin, and it arms the teleport to the next
 * world once enough score has built up. Coin pickups fill a counter that spawns the power-ups, and
 * collecting one runs a timed super-power phase that ends with a flickering shield. Init must run
 * before Update or any public method, because the pools, timers, camera box and event listeners
 * are all created there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentManager : MonoBehaviour {
	/// <summary>
	/// Parking spot for pooled chest coins while they are not in use.
	/// </summary>
	public static readonly Vector3 hiddenPos = new Vector3(0, -1000, 0);
	/// <summary>
	/// Passed to the rocket manager as drag in reset, not as a speed.
	/// </summary>
	public const float ROCKET_SPEED = 0.427f;
	public ParticleSystem decalPrefab;
	/// <summary>
	/// Filled with five inactive coins by Init. PlaceStartCoins reads indices 0 to 4, so Init must
	/// run before it.
	/// </summary>
	public List<Coin> coinPool = new List<Coin>();
	public PowerUp[] powerUpPrefabs;
	public ProceduralGround proceduralGround;
	public AnimationCurve coinPickupCurve;
	public float powerUpRate = 5;
	public float powerUpChance = 0.1f;
	public Destructible chest;
	public Gun gun;
	public Transform shield;
	public Transform shieldHalo;
	private float barWidth;
	public Transform teleportGlow;
	public Transform sunTransform;
	public Material teleportMat;

	public Vector2 scale = new Vector2(1, 1);
	public bool isPowerUpEnabled { get; private set; }
	public bool disableRockets { get; private set; }

	/// <summary>
	/// Counts coins placed by PlaceStartCoins and is cleared in reset.
	/// </summary>
	public int spawndedCoins { get; set; }

	/// <summary>
	/// Pickups needed before the power-ups spawn. OnCoinPickedUp caps coinCounter at this value.
	/// </summary>
	public int superPowerCoinAmount = 20;
	public int obstaclesPerTile = 5;
	public float lancherRadius = 1;

	public BoxCollider camBox {
		get { return _camBox; }
	}

	public Vector3 bounds {
		get { return _bounds; }
	}

	private Vector2 _camSize;

	public bool isInsideEmptyArea { get; private set; }

	/// <summary>
	/// Scratch buffer for OverlapSphereNonAlloc. Only whether the hit count is above zero is used,
	/// so ten slots are enough.
	/// </summary>
	private Collider[] colliderCache = new Collider[10];

	public Vector2 camSize {
		get { return _camSize; }
	}

	public Vector3 playerPosition { get; private set; }

	public List<Launcher> launchers { get; set; }

	public List<Obstacle> allChests = new List<Obstacle>();

	public void Init() {
		for (int i = 0; i < 5; i++) {
			// The loop count of five matches the fixed indices used later by PlaceStartCoins.
			Coin coin = GameObject.Instantiate(coinPrefab);
			coin.gameObject.SetActive(false);
			coinPool.Add(coin);
		}
		heart.Init();
		launchers = new List<Launcher>();

		cam = Camera.main;
		coinRect = Game.UI.transform.FindChild("topBar/coin_text/Image").GetComponent<RectTransform>();
		// The smoke pool is built from the decal prefab, and the prefab itself is then deactivated
		// so only pooled copies appear.
		smokePool = new ParticlePool(decalPrefab, 100);
		decalPrefab.gameObject.SetActive(false);
		gun.Init();
		_powerUpTimer = new Timer(powerUpRate);
		// The overall super-power timer runs three seconds longer than powerUpRate. Update shows
		// its remaining fraction in the coin bar.
		superPowerOverallTimer = new Timer(powerUpRate + 3, false);

		// Chest coins are physics coins kept kinematic and parked at hiddenPos until BurstCoins
		// throws them.
		for(int i = 0; i < chestCoinPool.Length; i++) {
			Coin coin = Instantiate(rigidCoinPrefab);
			coin.Init();
			coin.body.isKinematic = true;
			coin.cachedTransform.position = hiddenPos;

			chestCoinPool[i] = coin;
		}

		camTransform = Camera.main.transform;
		_camSize = CameraMovement.cameraSize;
		_camBox = cam.GetComponent<BoxCollider>();
		// Sizes the camera collider to the orthographic view. For example, orthographic size 10
		// and aspect 1.5 give a box of 30 by 20 by 200, so bounds becomes (15, 10, 100).
		_camBox.size = new Vector3(cam.orthographicSize * cam.aspect * 2, cam.orthographicSize * 2, 200);
		_camBox.center = new Vector3(0, 0, 50);
		_bounds = _camBox.size * 0.5f;

		// The listener is added before proceduralGround.Init so a tile change raised during that
		// call would still reach OnTilesChange.
		proceduralGround.onTileChange.AddListener(OnTilesChange);

		proceduralGround.Init();

		shield.gameObject.SetActive(false);

		foreach(PowerUp pw in powerUpPrefabs) {
			pw.Init();
			pw.HideWarningIcon();
			pw.gameObject.SetActive(false);
		}

		EventManager.onGameOver.AddListener(OnGameOver);
		EventManager.onScoreDidChange.AddListener(OnScoreChanged);
		gun.Show(false);

		EventManager.onCoinPickedUp.AddListener(OnCoinPickedUp);
		EventManager.onRunDidStart.AddListener(OnRunDidStart);
		// Stores the halo's starting rotation so Update can pin it in place while a power-up is
		// active.
		shieldRot = shieldHalo.rotation;
		Game.Camera.onSizeChange.AddListener(OnCamChange);

		for(int i = 0; i < startLaunchers.Length; i++) {
			startLaunchers[i].Init();
		}

		teleportWarningIcon.Init();
		teleportWarningIcon.Show(false);

		useBullets = true;
		SetUpTimers(Game.SaveData.missileActionTime);

		// Created last, yet Update reads it as soon as isPowerUpSpawned is set, so Init has to
		// finish before power-ups can spawn.
		superPowerExireTimer = new Timer(12);
	}

	/// <summary>
	/// Walks every tile in the pool, looking only at each tile's current layout group. Teleport
	/// obstacles outside the camera view get Hide(false) and ones on screen are left as they are,
	/// while obstacles flagged replaceWithTeleport get Hide(true). Both flags are then set, so
	/// OnScoreChanged will not call this again and Update starts guiding the player to a teleport.
	/// </summary>
	private void SetReadyToTeleport() {
		Tile tile;
		Tile[,] tilePool = proceduralGround.tilePool;
		int x;
		int xLength = tilePool.GetLength(0);
		int z;
		int zLength = tilePool.GetLength(1);

		for(x = 0; x < xLength; x++) {
			for(z = 0; z < zLength; z++) {
				tile = tilePool[x,z];
				foreach(ProceduralGround.LayoutGroup group in new[] { tile.currentGroup }) {
					foreach(Obstacle obstacle in group.pool) {
						if(obstacle.obstacleType == Obstacle.Type.Teleport) {
							if(!Game.Camera.IsVisible(obstacle.bounds)) {
								obstacle.Hide(false);
							}
						} else if(obstacle.obstacleType == Obstacle.Type.Obstacle && obstacle.replaceWithTeleport) {
							obstacle.Hide(true);
						}
					}
				}
			}
		}

		searchingForTeleport = true;
		isReadyToTeleport = true;
	}

	/// <summary>
	/// Score only counts toward the next world while the player is riding and no teleport search is
	/// under way. In classic mode, reaching the theme's threshold arms the teleport once. If a
	/// power-up is active the check fails, and the next score change tries again.
	/// </summary>
	private void OnScoreChanged(int score) {
		if(Game.Player.isRiding) {
			if(!searchingForTeleport) {
				scoreCounter++;
			}
			if(Game.SaveData.classicMode && scoreCounter >= proceduralGround.GetCurrentTheme().scoreNeededToNextWorld && !isReadyToTeleport && !isPowerUpEnabled) {
				SetReadyToTeleport();
			}
		}
	}

	private struct ObstacleSpot {
		public bool occupied;
		public Vector3 point;
	}

	private ObstacleSpot[] obstacleGrid;
	private Vector3[,] obstacleSpotChunks;

	private float _disableRocketsTimer;

	public List<Obstacle> allObstacles = new List<Obstacle>();

	private Timer _powerUpTimer;
	public int coinCounter;
	private float actionTime;
	public int scoreToNextTheme = 20;

	private Timer powerUpSpawnDelay = new Timer(2, false);

	private Transform camTransform;

	public ParticlePool smokePool;
	public bool isFlashing;

	public Launcher[] startLaunchers;

	public Coin rigidCoinPrefab;
	public bool useBullets;
	private Timer launcherActiveTimer = new Timer(5);
	private Timer launcherBreakTimer = new Timer(5);
	private Coroutine reloadingSoundRoutine;

	private Vector3 _bounds;
	private bool powerUpEnding;
	private BoxCollider _camBox;

	private int _rocketPosIndex;
	private bool readyToSpawnSuperPower;

	public List<Teleport> allTeleports = new List<Teleport>();
	private Camera cam;
	private float _timeSinceLastDrop;
	public RectTransform coinRect;
	public RectTransform heartRect;
	public int activeRocketCount;

	public int scoreCounter;

	public Coin coinPrefab;

	private Timer superPowerExireTimer;
	private Timer superPowerOverallTimer;
	private Quaternion shieldRot;
	public Heart heart;
	private int bombsDropped;
	private float timerBetween3bombs;
	private bool pauseDroppingBombs;
	private bool isChestAvailable;
	public bool searchingForTeleport;
	public WarningIcon teleportWarningIcon;
	public bool diedhavingSuperPowerSpawned;

	public bool hasPowerUp { get; set; }
	public bool isPowerUpSpawned { get; set; }
	public bool isReadyToTeleport { get; set; }

	public Vector3 coinSpot { get; private set; }
	public Vector3 heartSpot {
		get {
			Vector3 sp = cam.ScreenToWorldPoint(RectTransformUtility.WorldToScreenPoint(null, heartRect.position));
			return camTransform.InverseTransformPoint(sp);
		}
	}

	public float isnsideEmptyAreaTimer { get; set; }

	public int nextWorldScore { get; private set; }

	/// <summary>
	/// Integer percentage of the way to the next world. For example, scoreCounter 15 against a
	/// threshold of 60 gives 0.25 times 100, which is 25.
	/// </summary>
	public int percentsToNextWorld {
		get { return (int)((float)scoreCounter / proceduralGround.GetCurrentTheme().scoreNeededToNextWorld * 100); }
	}

	private void OnCamChange(Vector2 size) {
		_camSize = size;
	}

	/// <summary>
	/// Each prefab is placed by its own coroutine at i times 110 degrees around a point ahead of
	/// the player, so the first three land at 0, 110 and 220 degrees.
	/// </summary>
	private void SpawnPowerUps() {
		if(isPowerUpEnabled) {
			return;
		}
		isPowerUpSpawned = true;
		for(int i = 0; i < powerUpPrefabs.Length; i++) {
			StartCoroutine(SpawnPowerUp(powerUpPrefabs[i], i * 110));
		}
	}

	/// <summary>
	/// Pickups are ignored during a power-up or outside play. Once the counter reaches the cap,
	/// readyToSpawnSuperPower is armed and the spawn delay restarts. For example, 19 becomes 20 and
	/// arms it, and Update then spawns the power-ups after the delay.
	/// </summary>
	private void OnCoinPickedUp(Coin coin) {
		if(isPowerUpEnabled || !Game.isPlaying) {
			return;
		}
		if(!readyToSpawnSuperPower && coinCounter < superPowerCoinAmount) {
			coinCounter++;
			Game.UI.SetCoinCount(coinCounter, superPowerCoinAmount);
		}
		if(coinCounter >= superPowerCoinAmount && !readyToSpawnSuperPower) {
			readyToSpawnSuperPower = true;
			powerUpSpawnDelay.Reset();
		}
	}

	public void SetUpTimers(float time) {
		actionTime = time;
	}

	public void ResetScoreCounter() {
		scoreCounter = 0;
	}

	public void UpdatePools() {

	}

	/// <summary>
	/// Converts the coin icon's UI position to a screen point with a null camera, as for an overlay
	/// canvas. It then projects that point into the world and returns it in camera-local space.
	/// heartSpot does the same for the heart icon.
	/// </summary>
	public Vector3 GetCoinSpot() {
		Vector3 sp = cam.ScreenToWorldPoint(RectTransformUtility.WorldToScreenPoint(null, coinRect.position));
		return camTransform.InverseTransformPoint(sp);
	}

	public void PlaceSmoke(Vector3 point, Material mat) {
		Transform trn = smokePool.Pick(mat);
		// Turning the object off and then on makes any activation behaviour run again, even when
		// the picked object was still active.
		trn.gameObject.SetActive(false);
		trn.gameObject.SetActive(true);
		trn.position = point;
	}

	public void DisableSmoke() {
		smokePool.Reset();
	}

	/// <summary>
	/// A heart is offered only when the player has fewer than two lives. Every chest coin is
	/// respawned at height 2 and kicked in a random direction with a force of 500 to 1000. It is
	/// then made inactive for one second.
	/// </summary>
	public void BurstCoins(Vector3 pos) {
		if(Game.Player.lifes < 2) {
			heart.Show(pos);
		}
		for(int i = 0; i < chestCoinPool.Length; i++) {
			Coin coin = chestCoinPool[i];
			coin.reset();
			coin.cachedTransform.localScale = Vector3.one;
			coin.cachedTransform.rotation = Quaternion.Euler(new Vector3(0, 45, 0));
			pos.y = 2;
			coin.Spawn(pos);
			// Ends with isKinematic false so the body is simulated when the force is added.
			coin.body.isKinematic = true;
			coin.body.isKinematic = false;
			coin.body.AddForce(ColliderUtility.RandomDirection(UnityEngine.Random.Range(500, 1000)));
			coin.SetInnactiveForTime(1);
		}
	}

	/// <summary>
	/// Re-arms every launcher and starts with a two-second break before the first ten-second firing
	/// phase. The coin check at the end lets a counter carried over from the last run spawn the
	/// power-ups straight away, because reset does not always clear it.
	/// </summary>
	public void OnRunDidStart() {
		Game.Instance.highscoreCanvas.gameObject.SetActive(false);
		heart.gameObject.SetActive(false);
		Game.UI.ShowBars(true);
		for(int i = 0; i < startLaunchers.Length; i++) {
			startLaunchers[i].gameObject.SetActive(true);
			startLaunchers[i].isActive = true;
			startLaunchers[i].reset();
			startLaunchers[i].SetDefFireRate();
		}
		for(int i = 0; i < launchers.Count; i++) {
			launchers[i].reset();
			launchers[i].SetDefFireRate();
		}
		readyToSpawnSuperPower = false;
		actionTime = 10;
		launcherActiveTimer.SetRate(actionTime);
		launcherActiveTimer.Reset();
		isLancherOnBreak = true;
		launcherBreakTimer.SetRate(2);
		launcherBreakTimer.Reset();
		Game.UI.ShowReloadingBar(true);
		if(coinCounter >= superPowerCoinAmount && !readyToSpawnSuperPower) {
			readyToSpawnSuperPower = true;
			powerUpSpawnDelay.Reset();
		}
	}

	/// <summary>
	/// Runs after the power-up timer elapses. Twelve quarter-second toggles over three seconds
	/// flash the frame and shield, and then speed and camera size return to normal. Eight more
	/// toggles over two seconds flash only the shield, and DisablePowerUp ends the phase.
	/// </summary>
	private IEnumerator FlickeringBorder() {
		bool transparent = true;
		float rate = 0.25f;
		float passed = 0;

		while(passed < 3f) {
			transparent = !transparent;
			Game.UI.FlashSuperPowerFrame(transparent);
			shield.gameObject.SetActive(!transparent);
			passed += rate;
			yield return new WaitForSeconds(rate);
		}
		Game.UI.FlashSuperPowerFrame(false);
		passed = 0;
		Game.Player.speedUp = false;
		Game.Camera.SetDefSize();
		if(useBullets) {
			gun.Show(false);
		}
		while(passed < 2f) {
			transparent = !transparent;
			shield.gameObject.SetActive(!transparent);
			passed += rate;
			yield return new WaitForSeconds(rate);
		}
		shield.gameObject.SetActive(false);
		isFlashing = false;
		DisablePowerUp();
	}

	private void HideHalfOfObstacles() {
		Vector3 playerPos = Game.Player.cachedTransform.position;
		// The squared camera height is passed as the distance limit so obstacles can compare
		// squared distances.
		float dist = camSize.y * camSize.y;
		for(int i = 0; i < allObstacles.Count; i++) {
			allObstacles[i].TryToHide(playerPos, dist);
		}
	}

	private void ShowHalfOfObstacles() {
		Vector3 playerPos = Game.Player.cachedTransform.position;
		float dist = camSize.y * camSize.y;
		for(int i = 0; i < allObstacles.Count; i++) {
			allObstacles[i].ShowBack(playerPos, dist);
		}
	}

	private void Update() {

		if(this.isPowerUpSpawned) {
			// The teleport material scrolls while power-ups are out and wraps to zero once the
			// offset reaches 100.
			teleportMat.mainTextureOffset += Vector2.up * Time.deltaTime * 0.5f;
			if(teleportMat.mainTextureOffset.y >= 100) {
				teleportMat.mainTextureOffset = Vector2.zero;
			}
		}
		Vector3 playerPos = Game.Player.cachedTransform.position;
		Vector3 playerForw = Game.Player.cachedTransform.forward;
		float distToCamBound = camSize.x * camSize.x;
		playerPosition = playerPos;
		if(Game.Player.isRiding) {

			if(searchingForTeleport) {
				bool isVisible = false;
				Vector3 nearestTeleport = Vector3.zero;
				float sqLength = float.MaxValue;
				// The loop stops at the first teleport on screen, so nearestTeleport only covers
				// the teleports checked before that one. If none is visible, the warning icon
				// follows the nearest active teleport. If none is active, the icon stays hidden.
				for(int i = 0; i < allTeleports.Count; i++) {

					Teleport tp = allTeleports[i];
					if(tp.gameObject.activeSelf) {
						Vector3 tpPos = tp.cachedTransform.position;
						float sqDist = (tp.cachedTransform.position - playerPos).sqrMagnitude;
						if(sqDist < sqLength) {
							sqLength = sqDist;
							nearestTeleport = tpPos;
						}

						if(Game.Camera.IsVisible(tp.bounds)) {
							isVisible = true;
							break;
						}
					}
				}
				teleportWarningIcon.Show(!isVisible);
				if(isVisible) {
					Game.Sound.PlayTeleport();
				} else if(nearestTeleport != Vector3.zero) {
					teleportWarningIcon.Follow(nearestTeleport);
					Game.Sound.PauseTeleport();
				} else {
					teleportWarningIcon.Show(false);
				}
			} else {
				teleportWarningIcon.Show(false);
			}
			if(!isPowerUpEnabled) {
				if(!isLancherOnBreak) {
					// Each firing phase that ends lengthens the next one: 10 becomes 20, then 30,
					// then 35, then 40, and 40 stays. Between phases a break is started.
					if(launcherActiveTimer.Wait()) {
						isLancherOnBreak = true;
						if(launcherActiveTimer.rate == 10) {
							launcherActiveTimer.SetRate(20);
						} else if(launcherActiveTimer.rate == 20) {
							launcherActiveTimer.SetRate(30);
						} else if(launcherActiveTimer.rate == 30) {
							launcherActiveTimer.SetRate(35);
						} else if(launcherActiveTimer.rate == 35) {
							launcherActiveTimer.SetRate(40);
						}

						launcherActiveTimer.Reset();

						StartLauncherBreak();
					}
					if(launcherActiveTimer.currentTimeNormalized > 0 && launcherActiveTimer.currentTimeNormalized < 1) {
						// During firing the reloading bar drains as 1 minus progress. During a
						// break it fills with the break timer's progress, on both the UI and each
						// visible launcher.
						float perc = 1 - launcherActiveTimer.currentTimeNormalized;
						Game.UI.SetReloadingBar(perc);
					}
				} else {
					float perc = launcherBreakTimer.currentTimeNormalized;
					if(perc < 1) {
						Game.UI.SetReloadingBar(perc);
					}
					for(int i = 0; i < launchers.Count; i++) {
						Launcher l = launchers[i];
						if(l.m_isVisible) {
							l.reloadingBar.SetBar(perc);
						}
					}

					for(int i = 0; i < startLaunchers.Length; i++) {
						Launcher l = startLaunchers[i];
						if(l.m_isVisible) {
							l.reloadingBar.SetBar(perc);
						}
					}

					// Later breaks last five seconds, replacing the two-second first break or the
					// four-second break after a power-up.
					if(launcherBreakTimer.Wait()) {
						isLancherOnBreak = false;
						launcherBreakTimer.SetRate(5);
						launcherBreakTimer.Reset();
						EndLauncherBreak();
					}
				}
			} else {
				shieldHalo.rotation = shieldRot;
			}
			float sqrDistFromOrigin = playerPos.sqrMagnitude;
			coinSpot = GetCoinSpot();
			// The empty area is anywhere within about 70.7 units of the origin, because 70.7
			// squared is about 5000.
			isInsideEmptyArea = sqrDistFromOrigin < 5000;

			if(isInsideEmptyArea && !isPowerUpEnabled) {//player inside empty area logic
				isnsideEmptyAreaTimer += Time.deltaTime;
				// After ten seconds in the empty area, a bomb falls every 0.8 seconds. After three
				// bombs, dropping pauses. The pause counter only advances once 0.8 seconds have
				// passed since the last drop, so the pause lasts about 5.8 seconds, and the next
				// bomb falls on the frame it ends.
				if(isnsideEmptyAreaTimer > 10) {
					_timeSinceLastDrop += Time.deltaTime;
					if(_timeSinceLastDrop >= 0.8f) {
						if(!pauseDroppingBombs) {
							Game.RocketManager.DropBombOnPlayer();
							bombsDropped++;
							_timeSinceLastDrop = 0;
							if(bombsDropped >= 3) {
								pauseDroppingBombs = true;
								timerBetween3bombs = 0;
							}
						} else {
							timerBetween3bombs += Time.deltaTime;
							if(timerBetween3bombs > 5) {
								pauseDroppingBombs = false;
								bombsDropped = 0;
							}
						}
					}
				} else {
					pauseDroppingBombs = false;
					bombsDropped = 0;
				}
			} else if(isnsideEmptyAreaTimer > 0) {
				pauseDroppingBombs = false;
				bombsDropped = 0;
				// Leaving the area drains the timer five times faster than it filled. Ten seconds
				// inside take two seconds outside to clear.
				isnsideEmptyAreaTimer -= Time.deltaTime * 5;
			}
		}
		if(readyToSpawnSuperPower && powerUpSpawnDelay.Wait()) {
			readyToSpawnSuperPower = false;
			SpawnPowerUps();
			Game.Sound.Play(Game.Sound.powerUpAvailable, 1);
		}
		// The Space key clears the coin counter and spawns the power-ups directly.
		if(Input.GetKeyDown(KeyCode.Space)) {
			coinCounter = 0;
			Game.UI.SetCoinCount(0, 20);
			SpawnPowerUps();
		}

		if(isPowerUpSpawned) {
			// When the spawned power-ups expire, the frame returns early, so this frame skips the
			// rocket timer, power-up timer, coin and launcher updates. While the power-ups are
			// still out but none is visible, they are placed ahead of the player again.
			if(superPowerExireTimer.Wait()) {
				isPowerUpSpawned = false;
				return;
			} else {
				bool isVisible = false;
				for(int i = 0; i < powerUpPrefabs.Length; i++) {
					if(powerUpPrefabs[i].isVisible) {
						isVisible = true;
						break;
					}
				}
				if(!isVisible) {
					SpawnPowerUps();
				}
			}
		}

		// Rockets stay disabled for three seconds after DisablePowerUp sets this flag.
		if(disableRockets) {
			_disableRocketsTimer += Time.deltaTime;
			if(_disableRocketsTimer >= 3) {
				disableRockets = false;
				_disableRocketsTimer = 0;
			}
		}

		if(isPowerUpEnabled) {
			// The isFlashing guard starts FlickeringBorder only once per power-up, even though the
			// elapsed timer may be checked on later frames.
			if(_powerUpTimer.Wait() && !isFlashing) {
				StartCoroutine(FlickeringBorder());
				isFlashing = true;
			}
			if(_powerUpTimer.currentTimeLeft < Game.Sound.powerUpEnd.length && !powerUpEnding) {
				powerUpEnding = true;
			}
			superPowerOverallTimer.Wait();
			if(superPowerOverallTimer.currentTimeNormalized != 0) {
				Game.UI.SetCoinCount(1 - superPowerOverallTimer.currentTimeNormalized);
			}
		}


		//-- coin animation
		for(int i = 0; i < coinPool.Count; i++) {
			Coin coin = coinPool[i];
			if(coin.isActive) {
				coin.Animate(playerPos);
			}
		}

		//-- cannons animation
		if(Game.isPlaying) {
			for(int i = 0; i < startLaunchers.Length; i++) {
				startLaunchers[i].Process(playerPos, playerForw, distToCamBound);
			}
			for(int i = 0; i < launchers.Count; i++) {
				launchers[i].Process(playerPos, playerForw, distToCamBound);
			}

			for(int i = 0; i < powerUpPrefabs.Length; i++) {
				powerUpPrefabs[i].Animate(playerPos);
			}

			for(int i = 0; i < chestCoinPool.Length; i++) {
				chestCoinPool[i].Animate(playerPos);
			}
		} else {
			teleportWarningIcon.Show(false);
		}
	}

	/// <summary>
	/// Stops the reloading-sound coroutine, whose handle is kept by StartLauncherBreak.
	/// </summary>
	private void OnGameOver() {
		Game.Sound.SetMusicPitch(1);
		if(reloadingSoundRoutine != null) {
			StopCoroutine(reloadingSoundRoutine);
		}
		gun.DisableBullets(0);
		gun.Show(false);
		teleportWarningIcon.Show(false);
	}

	/// <summary>
	/// Work that applies even to a dead player, such as the timers, music, armed state and frame,
	/// happens before the early return. The rest speeds up launchers with useRadius and hides
	/// off-screen teleports while a teleport is armed. It also makes the player immortal, enlarges
	/// the camera to 28, and ends any launcher break. DisablePowerUp undoes most of this.
	/// </summary>
	public void ActivatePoweUp() {
		superPowerOverallTimer.Reset();

		Game.UI.SetReloadingBar(1);
		Game.Sound.Play(Game.Sound.powerUpStart, 1);
		Game.Sound.PauseMusic();
		Game.Sound.PlayMusicDelayed(Game.Sound.powerUpLoop, Game.Sound.powerUpStart.length);
		if(reloadingSoundRoutine != null) {
			StopCoroutine(reloadingSoundRoutine);
		}

		superPowerExireTimer.Reset();

		Game.Player.SetArmed(true);
		Game.UI.ShowSuperPowerFrame(true);
		_disableRocketsTimer = 0;
		coinCounter = 0;
		if(Game.Player.dead) {
			return;
		}

		for(int i = 0; i < launchers.Count; i++) {
			launchers[i].SetFireRate(0.1f);
			launchers[i].SetFireRate(0.1f);
			launchers[i].useRadius = true;
		}

		if(isReadyToTeleport) {
			for(int i = 0; i < allTeleports.Count; i++) {
				Teleport tp = allTeleports[i];
				if(!Game.Camera.IsVisible(tp.bounds)) {
					allTeleports[i].gameObject.SetActive(false);
				}
			}
		}
		if(useBullets) {
			gun.Show(true);
		}
		Game.Player.speedUp = true;
		// Cancels any pending Invoke of ResetGun so it cannot fire during the new power-up.
		base.CancelInvoke("ResetGun");
		isPowerUpEnabled = true;

		_powerUpTimer.Reset();
		hasPowerUp = false;
		isPowerUpSpawned = false;
		Game.Player.SetImmortal(true);

		shield.gameObject.SetActive(true);
		for(int i = 0; i < powerUpPrefabs.Length; i++) {
			powerUpPrefabs[i].isShown = false;
			powerUpPrefabs[i].reset();
		}

		Game.Camera.SetSize(28);

		isLancherOnBreak = false;
		EndLauncherBreak();
	}

	/// <summary>
	/// Restores the current theme's music and pitch, and ends immortality. It destroys visible
	/// rockets and blocks new ones for three seconds. Teleports hidden by ActivatePoweUp are shown
	/// again, and a four-second launcher break follows.
	/// </summary>
	private void DisablePowerUp() {
		Game.Sound.Play(Game.Sound.powerUpEnd, 1);
		Game.Sound.PlayMusic(proceduralGround.themes[proceduralGround.currentTheme].music);
		Game.Sound.SetMusicPitch(proceduralGround.themes[proceduralGround.currentTheme].musicPith);
		isPowerUpEnabled = false;
		Game.Player.SetImmortal(false);
		shield.gameObject.SetActive(false);
		Game.RocketManager.BlowUpVisibleRockets();
		disableRockets = true;
		for(int i = 0; i < launchers.Count; i++) {
			launchers[i].SetDefFireRate();
			launchers[i].useRadius = false;
		}
		if(isReadyToTeleport) {
			for(int i = 0; i < allTeleports.Count; i++) {
				Teleport tp = allTeleports[i];
				if(!Game.Camera.IsVisible(tp.bounds)) {
					allTeleports[i].gameObject.SetActive(true);
				}
			}
		}
		_disableRocketsTimer = 0;

		launcherActiveTimer.Reset();
		launcherBreakTimer.SetRate(4);
		launcherBreakTimer.Reset();
		isLancherOnBreak = true;

		StartLauncherBreak();
		Game.Player.SetArmed(false);
		gun.DisableBullets(3);
		Game.UI.SetCoinCount(0);
	}

	private void OnSwipe(SwipeController.SwipeType swipe) {
		if(hasPowerUp) {
			if(swipe == SwipeController.SwipeType.Down) {
				Debug.Log(swipe);
			}
		}
	}

	/// <summary>
	/// The three tiles passed by proceduralGround's tile-change event each reshuffle their
	/// obstacles.
	/// </summary>
	private void OnTilesChange(Tile tile1, Tile tile2, Tile tile3) {
		tile1.ShuffleObstacles();
		tile2.ShuffleObstacles();
		tile3.ShuffleObstacles();
	}

	public bool isLancherOnBreak { get; private set; }

	/// <summary>
	/// The power-up starts at scale zero and is spawned 20 units ahead of the player, offset 8 to
	/// 11 units at the given angle because the integer Random.Range excludes 12. While the one-unit
	/// sphere overlaps something in the layer mask, the offset is multiplied by 2, 3 and so on.
	/// Each retry waits one frame, and the search stops after 100 tries.
	/// </summary>
	public IEnumerator SpawnPowerUp(PowerUp pw, float angle) {
		pw.isShown = true;
		pw.gameObject.SetActive(true);
		pw.reset();
		Vector3 playerPos = Game.Player.cachedTransform.position + Game.Player.cachedTransform.forward * 20;
		Vector3 dir = Quaternion.AngleAxis(angle, Vector3.up) * Vector3.forward * UnityEngine.Random.Range(8, 12);
		Vector3 pos = playerPos + dir;

		float reach = 1;

		int hits = Physics.OverlapSphereNonAlloc(pos, 1, colliderCache, 8192);
		int j = 0;
		while(hits > 0) {
			j++;
			if(j > 100) {
				Debug.Log("over");
				break;
			}

			reach++;
			pos = playerPos + dir * reach;
			hits = Physics.OverlapSphereNonAlloc(pos, 1, colliderCache, 8192);

			yield return null;
		}
		pw.cachedTransform.localScale = Vector3.zero;
		pw.Spawn(pos);
		pw.HideWarningIcon();
	}
	/// <summary>
	/// Same search as SpawnPowerUp but finished in one call, with a three-unit sphere moving one
	/// unit at a time along the player's facing. It begins 21 units ahead, then 22, and stops after
	/// 100 tries. The chosen position is returned.
	/// </summary>
	public Vector3 SpawnObjectAmongObstacles(Teleport obj) {
		obj.gameObject.SetActive(true);
		Vector3 playerForw = Game.Player.cachedTransform.forward;
		Vector3 playerPos = Game.Player.cachedTransform.position + playerForw * 20;
		Vector3 newPos = playerPos + playerForw;

		float reach = 1;

		int hits = Physics.OverlapSphereNonAlloc(newPos, 3, colliderCache, 8192);
		int j = 0;
		while(hits > 0) {
			j++;

			if(j > 100) {
				Debug.Log("ss");
				break;
			}

			reach++;
			newPos = playerPos + playerForw * reach;
			hits = Physics.OverlapSphereNonAlloc(newPos, 3, colliderCache, 8192);
		}

		obj.Spawn(newPos);
		return newPos;

	}

	public void PlaceStartCoins() {
		for(int i = 0; i < 5; i++) {
			Coin coin = coinPool[i];
			coin.reset();
			// Coins are spaced every two units from 10 to 18 units ahead of the player.
			Vector3 pos = Game.Player.cachedTransform.position + Game.Player.cachedTransform.forward * (i + 5) * 2;
			pos.y = Coin.HEIGHT;
			coin.Spawn(pos);
			spawndedCoins++;

		}
	}

	/// <summary>
	/// Resets every chest obstacle and parks the chest coins at hiddenPos as kinematic bodies,
	/// matching their state after Init.
	/// </summary>
	public void ResetChests() {
		foreach(Obstacle item in allChests) {
			item.chest.reset();
			item.Hide(true);
		}

		for(int i = 0; i < chestCoinPool.Length; i++) {
			Coin coin = chestCoinPool[i];
			coin.reset();
			coin.body.isKinematic = true;
			coin.cachedTransform.position = hiddenPos;
		}
	}


	private void ResetGun() {
		gun.reset();
	}

	private Coin[] chestCoinPool = new Coin[5];

	/// <summary>
	/// Prepares a new run. The coin counter is kept while totalSessionsPlayed is two or less, which
	/// lets OnRunDidStart spawn power-ups at once. Obstacles within about 83.7 units of the player
	/// are hidden, since that distance squared is about 7000.
	/// </summary>
	public void reset() {
		teleportWarningIcon.Show(false);
		heart.gameObject.SetActive(false);

		searchingForTeleport = false;
		isReadyToTeleport = false;
		nextWorldScore = 45;
		Game.Player.SetArmed(false);
		isnsideEmptyAreaTimer = 0;
		hasPowerUp = false;
		ResetChests();
		smokePool.Reset();
		Game.Sound.PauseTeleport();
		Game.Sound.PauseChest();
		scoreCounter = 0;
		if(Game.SaveData.totalSessionsPlayed > 2) {
			coinCounter = 0;
		}
		Game.Player.SetLifeCount(2);
		Game.UI.SetCoinCount(coinCounter, superPowerCoinAmount);
		_powerUpTimer.Reset();
		isPowerUpSpawned = false;
		// Cancels every pending Invoke on this component.
		CancelInvoke();
		spawndedCoins = 0;
		Game.RocketManager.SetRocketMass(0.45f);
		Game.RocketManager.SetRocketDrag(ROCKET_SPEED);
		Game.RocketManager.SetRocketForce(0.6f);
		isPowerUpEnabled = false;
		gun.reset();
		for(int i = 0; i < startLaunchers.Length; i++) {
			startLaunchers[i].gameObject.SetActive(false);
		}

		for(int i = 0; i < powerUpPrefabs.Length; i++) {
			powerUpPrefabs[i].gameObject.SetActive(false);
			powerUpPrefabs[i].reset();
			powerUpPrefabs[i].isShown = false;
		}
		_disableRocketsTimer = 0;
		disableRockets = false;
		Game.Sound.SetMusicPitch(1);

		Vector3 p = Game.Player.cachedTransform.position;
		float d = 7000;
		for(int i = 0; i < Game.Environment.allObstacles.Count; i++) {
			Obstacle obstacle = Game.Environment.allObstacles[i];
			if((obstacle.cachedTransform.position - p).sqrMagnitude < d) {
				obstacle.Hide(true);
			}
		}
	}

	/// <summary>
	/// Spreads ten reloading clips evenly over the current break. For example, a five-second break
	/// plays one every 0.5 seconds. missileReloading needs at least ten entries.
	/// </summary>
	private IEnumerator PlayingReloadingSound() {
		float interval = launcherBreakTimer.rate / 10;
		for(int i = 0; i < 10; i++) {
			Game.Sound.Play(Game.Sound.missileReloading[i], 1);
			yield return new WaitForSeconds(interval);
		}
	}

	private void StartLauncherBreak() {
		// The handle is stored so ActivatePoweUp and OnGameOver can stop the sound early.
		reloadingSoundRoutine = StartCoroutine(PlayingReloadingSound());
		for(int i = 0; i < launchers.Count; i++) {
			launchers[i].StartBreak();
		}
		for(int i = 0; i < startLaunchers.Length; i++) {
			startLaunchers[i].StartBreak();
		}
	}

	private void EndLauncherBreak() {
		for(int i = 0; i < launchers.Count; i++) {
			launchers[i].EndBreak();
		}
		for(int i = 0; i < startLaunchers.Length; i++) {
			startLaunchers[i].EndBreak();
		}
	}
	public void ShowStartLaunchers() {
	}

	public void HideStartLaunchers() {
		foreach(Launcher l in startLaunchers) {
			l.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// CancelInvoke here stops every pending Invoke, including ResetGun.
	/// </summary>
	public void StartSpawningCoins() {
		CancelInvoke();
	}

	/// <summary>
	/// The point is moved into the camera box, turned into camera-local space and clamped to the
	/// half extents widened by max, so it can sit up to max beyond the view. Height is then reset
	/// to the player's.
	/// </summary>
	public Vector3 GetRandomPointFromPlayer(float max) {
		Vector3 playerPos = Game.Player.cachedTransform.position;
		Vector3 point = playerPos + ColliderUtility.RandomDirection(UnityEngine.Random.Range(_camSize.y, _camSize.y));
		Vector3 closestPoint = _camBox.bounds.ClosestPoint(point);
		closestPoint.y = playerPos.y;
		Vector3 localPoint = camTransform.InverseTransformPoint(closestPoint);
		Vector3 limits = new Vector3(Mathf.Clamp(localPoint.x, -bounds.x - max, bounds.x + max), Mathf.Clamp(localPoint.y, -bounds.y - max, bounds.y + max), localPoint.z);
		Vector3 worldPoint = camTransform.TransformPoint(limits);
		worldPoint.y = playerPos.y;
		return worldPoint;
	}
	public Vector3 GetRocketPoint(float max) {
		Vector3 playerPos = Game.Player.cachedTransform.position;
		Vector3 dir = ColliderUtility.RandomDirection(1);
		Vector3 point = playerPos + dir * _camSize.y;
		Vector3 closestPoint = _camBox.bounds.ClosestPoint(point);
		closestPoint = point;
		closestPoint.y = playerPos.y;
		Vector3 localPoint = camTransform.InverseTransformPoint(closestPoint);
		Vector3 limits = new Vector3(Mathf.Clamp(localPoint.x, -bounds.x, bounds.x), Mathf.Clamp(localPoint.y, -bounds.y, bounds.y), localPoint.z);
		limits += dir * max;
		Vector3 newWorldPos = camTransform.TransformPoint(limits);
		newWorldPos.y = playerPos.y;
		return newWorldPos;
	}

	/// <summary>
	/// The point is camSize.y ahead of the player, clamped to the camera box and its half extents,
	/// shifted by the facing times max, and returned in world space at player height.
	/// </summary>
	public Vector3 GetPosOnPlayerWay(float max) {
		Vector3 playerPos = Game.Player.cachedTransform.position;
		Vector3 dir = Game.Player.cachedTransform.forward;
		Vector3 point = playerPos + dir * _camSize.y;
		Vector3 closestPoint = _camBox.bounds.ClosestPoint(point);
		closestPoint.y = playerPos.y;
		Vector3 localPoint = camTransform.InverseTransformPoint(closestPoint);
		Vector3 limits = new Vector3(Mathf.Clamp(localPoint.x, -bounds.x, bounds.x), Mathf.Clamp(localPoint.y, -bounds.y, bounds.y), localPoint.z);
		limits += dir * max;
		Vector3 newWorldPos = camTransform.TransformPoint(limits);
		newWorldPos.y = playerPos.y;
		return newWorldPos;
	}

	/// <summary>
	/// Half of the calls aim along the player's facing and the rest in a random direction,
	/// camSize.y away. The result is in camera-local space, and ToWorld turns it back into a world
	/// point at player height.
	/// </summary>
	public Vector3 GetLocalRocketPoint(float max) {
		Vector3 playerPos = Game.Player.cachedTransform.position;
		Vector3 dir = UnityEngine.Random.value < 0.5f ? Game.Player.cachedTransform.forward : ColliderUtility.RandomDirection(1);
		Vector3 point = playerPos + dir * _camSize.y;
		point.y = playerPos.y;
		return camTransform.InverseTransformPoint(point);
	}

	public Vector3 ToWorld(Vector3 local) {
		Vector3 v = camTransform.TransformPoint(local);
		v.y = Game.Player.cachedTransform.position.y;
		return v;
	}
}
