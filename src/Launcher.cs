/*
 * Drives a rocket launcher obstacle that turns its head toward the player and fires on a staged
 * countdown. Process runs each frame with the player's position and facing. It decides whether the
 * launcher is engaged, by distance or by camera visibility, then steps the Barrel and turns the
 * head. The Barrel lights one indicator per finished stage timer and fires on the extra last stage
 * through OnShoot, which spawns rockets; a delay timer then restarts the cycle. Restart and the
 * break methods show a ReloadBar that fills over one to two seconds before firing resumes.
 */
using UnityEngine;
using System;

public class Launcher : Obstacle {
    
    public bool isActive = false;

    public float aimSpeed = 10f; 
    public float fireRate = 10f;
    public float radius = 1f;
    public float accuracy = 5f;

    private Transform head;
    public bool doubleSided;
    public Barrel barrel;

    Timer restartTimer = new Timer(2f, false);

    private float defRad;
    private EnvironmentObject env;
    private float defRate;

    public bool useRadius;
    public bool increaseFireRate;


    MeshRenderer[] _renderers;
    BoxCollider _box;

    /// <summary>
    /// Ten-segment bar whose child objects must be named 0 to 9.
    /// </summary>
    [System.Serializable]
    public class ReloadBar {

        MeshRenderer[] bars;
        GameObject root;

        public ReloadBar(Transform root) {
            this.root = root.gameObject;
            bars = new MeshRenderer[10];
            
            for (int i = 0; i < bars.Length; i++) {
                bars[i] = (root.FindChild(i.ToString())).GetComponent<MeshRenderer>();
            }

        }

        public void Show(bool show) {
            root.SetActive(show);
        }

        /// <summary>
        /// Example: 0.35 lights bars 0 to 3, since 0.0 to 0.3 are at or below it; 0 still lights
        /// bar 0, and 1 lights all ten.
        /// </summary>
        public void SetBar(float normalizedValue) {
            
            float c = bars.Length;
            for (int i = 0; i < c; i++) {
                bars[i].enabled = (i / c) <= normalizedValue;
            }
        }

    }
    public static float rateDump = 0f;

    public ReloadBar reloadingBar;

  

    /// <summary>
    /// Init must run first: it makes one stage timer per indicator plus one, all at the given rate,
    /// and a separate post-shot delay timer.
    /// </summary>
    [System.Serializable]
    public class Barrel {
        
        
        
        public Transform shootPoint;
        public GameObject[] indicators;
        GameObject root;

        Timer[] timers;
        public Timer shootDelayTimer;
        bool hasShot;
        int stage = 0;


        public Action<Barrel> onShoot;
      
        public bool readyToShoot = false;

        public Barrel() {
        }

        public void ShowBars(bool show) { 
            root.SetActive(show);
        }

        public bool IsAboutToShoot() { 
            return shootDelayTimer.IsRunning;
        }

        /// <summary>
        /// Jumps to the last stage with every indicator lit, so the shot comes when the final stage
        /// timer next completes instead of after the whole countdown.
        /// </summary>
        public void FillBars() {
            
            stage = timers.Length- 1;

            for (int i = 0; i < indicators.Length; i++) {
                indicators[i].SetActive(true);
            }
            

        }

        /// <summary>
        /// Example with three indicators: completed stages 0, 1 and 2 light indicators 0 to 2, and
        /// stage 3 calls Shoot. After a shot, completion of the delay timer restarts the cycle.
        /// </summary>
        public void WaitForShoot() {

            
            if (hasShot && shootDelayTimer.Wait()) {
                InitiateShoot();
                return;
            }

            if (timers[stage].Wait()) {
                if (stage == timers.Length - 1) {
                    Shoot();
                }else
                indicators[stage++].SetActive(true);
                
            }


        }

        /// <summary>
        /// hasShot is set so the next cycle starts only after this new delay, and readyToShoot is
        /// cleared so the head stops turning meanwhile.
        /// </summary>
        public void SetRate(float rate) {
            
            shootDelayTimer.SetRate(rate);
            shootDelayTimer.Reset();
            hasShot = true;
            readyToShoot = false;
        }



        /// <summary>
        /// Example: a 1.0 delay with delta 0.002 becomes 0.998; it never drops below 0.3.
        /// </summary>
        public void IncreaseRate(float delta) {
            float rate = shootDelayTimer.rate - delta;

            if (rate < 0.3f) rate = 0.3f;

            shootDelayTimer.SetRate(rate);
        }

        /// <summary>
        /// A barrel already at stage 0 with readyToShoot set is left alone, so its timers are not
        /// restarted twice. Otherwise it resets everything, and readyToShoot lets Process turn the
        /// head during the countdown.
        /// </summary>
        public void InitiateShoot() {
            if(stage == 0 && readyToShoot)
            return;

            hasShot = false;

            for (int i = 0; i < indicators.Length; i++) {
                indicators[i].SetActive(false);
            }

            for (int i = 0; i < timers.Length; i++) {
                timers[i].Reset();
            }
            shootDelayTimer.Reset();


            stage = 0;

            readyToShoot = true;
        }

        public void Shoot() { 
            onShoot.Invoke(this);
            hasShot = true;
            readyToShoot = false;
            shootDelayTimer.Reset();
        }  

        public void Init(float rate, float shootDelay, Action<Barrel> onShoot) {
            timers = new Timer[indicators.Length + 1];

            root = indicators[0].transform.parent.gameObject;

            this.onShoot = onShoot;

            for (int i = 0; i < timers.Length; i++) {
                timers[i] = new Timer(rate ,false);
            }

            shootDelayTimer = new Timer(shootDelay ,false);

        }

        

    }

    bool isRestarting = false;
    public float shootTime = 0;

    /// <summary>
    /// StartBreak swaps the indicators for an empty reload bar. EndBreak swaps back, restarts the
    /// countdown and, when on screen, fills it so the launcher fires on the next stage.
    /// </summary>
    public void StartBreak() { 
        isRestarting = false;
        reloadingBar.Show(true);
        reloadingBar.SetBar(0);
        barrel.ShowBars(false);
    }
    public void EndBreak() { 
        isRestarting = false;
        reloadingBar.Show(false);
        barrel.ShowBars(true);
        barrel.InitiateShoot();

        if (m_isVisible)
            barrel.FillBars();
    }

    public void ShootInPlayer(Vector3 playerPos) {
        Vector3 pos = barrel.shootPoint.position;
        float angle =  InterfaceUtilily.EulerToTarget(new Vector2(pos.z, pos.x), new Vector2(playerPos.z, playerPos.x));
        head.eulerAngles = new Vector3(0, angle, 0);
        barrel.Shoot();
    }

    public void Restart() {
        if (m_isVisible) {
            StartBreak();
            isRestarting = true;
            restartTimer.SetRate(UnityEngine.Random.Range(1f, 2f));
        }
    }

    /// <summary>
    /// Engagement is chosen here: by distance when Game.isTV is set, by camera visibility
    /// otherwise.
    /// </summary>
    public void reset() {
        isRestarting = false;
        useRadius = Game.isTV;
    }

    /// <summary>
    /// Must run before Process and SetMaterialTransparent. Each stage lasts fireRate and the delay
    /// is 1, which matches defRate so SetDefFireRate restores it; accuracy 0 aims the first shot at
    /// the player's current spot.
    /// </summary>
    public override void Init() {
        base.Init();

        
        _box = GetComponent<BoxCollider>();

        defRad = radius;
        head = transform.FindChild("launcher");


        barrel.Init(fireRate, 1, OnShoot);
        barrel.InitiateShoot();

        env = GetComponent<EnvironmentObject>();
        env.Init();
        env.isActive = true;
        accuracy = 0;
        defRate = 1;


        _renderers = GetComponentsInChildren<MeshRenderer>(true);

        reloadingBar = new ReloadBar(transform.FindChild("launcher/reloading"));

       
    }

    public override void SetMaterialTransparent(bool transparent) {

        for (int i = 0; i < _renderers.Length; i++) {
            _renderers[i].sharedMaterial = transparent ? transparentMat : defMat;
        }
    }

    public void SetFireRate(float rate) {
        barrel.SetRate(rate); 
    }

    public void SetRadius(float rad) { 
        radius = rad;
    }

    public void SetDefFireRate() {
        barrel.SetRate(defRate);
    }

    public void SetDefRadius() { 
        radius = defRad;
    }


    public void ResetRadius() { 
        radius = defRad;
    }

    /// <summary>
    /// The sound plays even when rockets are disabled. Once the score passes 15, a double-sided
    /// launcher adds a second rocket facing the other way. The lead used by Process is re-rolled to
    /// 0–15 after each shot.
    /// </summary>
    public void OnShoot(Barrel barrel) {
        if(IsVisible)
            Game.Sound.Play(Game.Sound.missileLaunch, 0.5f);
           
           
        if (Game.Environment.disableRockets) return;

        Game.RocketManager.SpawnRocketAtPoint(barrel.shootPoint.position, barrel.shootPoint.rotation); 
        if (Game.score > 15 && doubleSided)
            Game.RocketManager.SpawnRocketAtPoint(barrel.shootPoint.position,
                Quaternion.Euler(barrel.shootPoint.eulerAngles + new Vector3(0, 180, 0)));

        accuracy = UnityEngine.Random.Range(0f, 15f);
    }

    public void Process(Vector3 playerPos, Vector3 playerDir, float camSize) {
     
       
        if (isActive && !Game.Player.dead) {   


            m_isVisible = Game.Camera.IsVisible(_box.bounds);

            if (isRestarting && !Game.Environment.isLancherOnBreak)
            {
                reloadingBar.SetBar(restartTimer.currentTimeNormalized);
                if (restartTimer.Wait()) {
                    isRestarting = false;
                    EndBreak();
                }
                return;

            }

            if (Game.Environment.isLancherOnBreak) return;

            Vector3 pos = barrel.shootPoint.position;

            // Out of range this returns before engagement is decided, leaving env.isActive
            // unchanged.
            if (increaseFireRate) {
                if (Vector3.SqrMagnitude(playerPos - pos) < radius * camSize) 
                    barrel.IncreaseRate(Time.deltaTime * 0.1f);               
                else return;                   
            }


            // The squared distance is compared with radius times camSize, not its square; for
            // example, radius 1 and camSize 25 engage within 5 units.
            bool inRadius =
            useRadius ? Vector3.SqrMagnitude(playerPos - pos) < radius * camSize : m_isVisible;

            if (inRadius) {

                env.isActive = true;

                barrel.WaitForShoot();

                if (barrel.readyToShoot) {
                    // The target lies accuracy units ahead of the player along playerDir, with
                    // positions given to EulerToTarget as (z, x) pairs. The head turns toward it
                    // at aimSpeed degrees per second.
                    float angle = InterfaceUtilily.EulerToTarget(new Vector2(pos.z, pos.x),
                        new Vector2(playerPos.z, playerPos.x) + new Vector2(playerDir.z, playerDir.x) * accuracy);
                    head.eulerAngles = new Vector3(0, Mathf.MoveTowardsAngle(head.eulerAngles.y, angle, Time.deltaTime * aimSpeed), 0);
                }
                
                
            }
            else { 
                env.isActive = false;
            }
        } else
            env.isActive = false;
    }
}
