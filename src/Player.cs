/*
 * Drives the rider each frame: Update eases currentSpeed, turns the player from one-touch taps,
 * screen-half touches or the horizontal axis, moves it along its facing, keeps the camera at
 * camOffset from it and tests a box against layer 13 for obstacles. Init caches components and
 * gore parts, and SetCharacter fills the board, mesh and trail fields, so both must run before
 * reset. A hit costs a life and starts flickering, which pauses hit tests; the hit that leaves no
 * lives ends the run through Pancake. ForceKill instead scatters the board and gore, and reset
 * puts every piece back for a new run.
 */
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Wraps one limb of the gore rig: the pose its transform has when wrapped is saved, so Reset
    /// can put it back after Rip has thrown it.
    /// </summary>
    protected class GorePart
    {
        public Rigidbody body;
        public ParticleSystem[] particles;

        private PositionData3 pos;

        public GorePart(Rigidbody body)
        {
            this.body = body;
            pos = new PositionData3(body.transform);
            // Particles anywhere under the limb are gathered once, so Rip and Reset always reach
            // the same set.
            particles = body.GetComponentsInChildren<ParticleSystem>();
        }

        public void Rip()
        {
            // The limb must stop being kinematic before the random push and spin, because forces
            // on a kinematic body have no effect.
            body.isKinematic = false;
            foreach (var item in particles)
            {
                item.Play();
            }
            body.AddForce(ColliderUtility.RandomVector3(200f, 400f));
            body.AddTorque(ColliderUtility.RandomVector3(200f, 400f));
        }

        public void Reset()
        {
            // The pose goes back first, and the body becomes kinematic again so physics leaves it
            // in place until the next Rip.
            pos.Restore();
            body.isKinematic = true;

            foreach (var item in particles)
            {
                item.Stop();
                item.gameObject.SetActive(false);
                item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turn rate in degrees per second at full input; Update rotates by x * radius * deltaTime.
    /// </summary>
    public float radius = 250f;
    public float speed = 20f;
    public float camspeed = 5f;
    public float maxTilt = 25;
    public float steerSpeed = 5;
    /// <summary>
    /// The one-touch mode alternates between this yaw and its negative; Init copies it into angle.
    /// </summary>
    public float steerAngle = 45;
    public bool isRiding { get; set; }

    public bool isSteering { get; private set; }

    public bool dead { get; private set; }

    /// <summary>
    /// Subtracted from the player's ground position to place the camera; its y is negated to give
    /// the camera's fixed height.
    /// </summary>
    public Vector3 camOffset;

    public bool pauseRide = false;

    protected Transform _cachedTransform;

    protected Rigidbody _camBody;
    protected Vector3 vel;
    protected Collider _collider;
    protected Rigidbody _body;

    protected Transform _camTransform;

    protected GorePart[] _goreParts;

    protected Transform _gore;
    public Rigidbody _board;


    protected float _moveDamping = 1;

    public float cameraSpeed = 25;

    public bool immortal = false;

    public Material regularMat, transparentMat;

    public Rigidbody meshesRoot;

    private RigidbodyPosition _boardPos;

    private float currentJoystickDelta;

    public Transform cachedTransform
    {
        get { return _cachedTransform; }
    }
    public float targetHeight = 2;
    /// <summary>
    /// Multiplies the forward step and is eased back toward 1 each frame while mortal.
    /// </summary>
    private float speedDamp = 1;


    private int isRidingHash;
    private int isJumpingHash;
    private Animator anim;

    /// <summary>
    /// Bounce cycles per second: jumpT wraps every 1 / jumpRate seconds, so 0.1 s at 10.
    /// </summary>
    public float jumpRate =
    10;

    public bool safe = false;

    /// <summary>
    /// Fixed buffers for the non-allocating physics queries, so each query sees at most five
    /// results.
    /// </summary>
    private Collider[] colliderCache = new Collider[5];
    private RaycastHit[] raycastCache = new RaycastHit[5];

    public LayerMask hitMask;

    /// <summary>
    /// True only when immortal and the box test overlapped layer 13 that frame; it is left
    /// unchanged while flickering or powered up.
    /// </summary>
    public bool isInsideObstacle
    {
        get;
        private set;
    }

    /// <summary>
    /// While true, Update eases currentSpeed toward 1.6 times speed.
    /// </summary>
    public bool speedUp
    {
        get;
        set;
    }

    private bool isSafe = false;

    /// <summary>
    /// True for the whole flickering coroutine; Update skips obstacle tests meanwhile, giving the
    /// rider time to leave the obstacle after a hit.
    /// </summary>
    public bool isFlickering
    {
        get;
        private set;
    }

    public bool readyToBecomeMortal = false;

    public Character character { get; private set; }

    private float currentSpeed;

    private MeshRenderer _rend;
    private MeshRenderer _boardRend;
    public TrailRenderer trail;
    private BoxCollider boxCollider;

    private float trailTime = 0;

    /// <summary>
    /// Last turn direction seen, compared with the new input to grow or drain the circle-around
    /// timer.
    /// </summary>
    int dir = 0;

    /// <summary>
    /// Seconds of shake left, shared by MoveCam and ShakingCam.
    /// </summary>
    private float shakeTimer = 0.5f;
    /// <summary>
    /// Seconds spent turning one way without a break; it drives the bomb drops.
    /// </summary>
    private float circleAroundTimer = 0;
    private float prevAxis = 0;

    /// <summary>
    /// Current one-touch target yaw; each tap flips its sign.
    /// </summary>
    float angle = 45;

    /// <summary>
    /// How many bombs of the three-bomb sequence have fallen; it is not cleared when the timer
    /// drains, so the next circle continues from there.
    /// </summary>
    private int bombsDropped = 0;

    public GameObject armedMesh, defaultMesh;
    public Transform _meshTransform;

    private RigidbodyPosition meshRootPos;

    public int lifes = 3;

    /// <summary>
    /// The active character's prefab instance; null until the first SetCharacter.
    /// </summary>
    private GameObject current;

    /// <summary>
    /// Cleared 0.3 s after StartRide by Invoke and set again by reset.
    /// </summary>
    private bool pauseSteering = true;

    /// <summary>
    /// Needs a BoxCollider, Rigidbody, Animator and a child named gore on this object, and a main
    /// camera.
    /// </summary>
    public virtual void Init()
    {
        boxCollider = GetComponent<BoxCollider>();

        _body = GetComponent<Rigidbody>();
        _collider = GetComponent<Collider>();
        _cachedTransform = transform;
        _camTransform = Camera.main.transform;
        _gore = transform.FindChild("gore");

        // One GorePart per direct child of gore; each child needs a Rigidbody, because the
        // constructor reads its transform at once.
        _goreParts = new GorePart[_gore.childCount];
        for (int i = 0; i < _goreParts.Length; i++)
        {
            _goreParts[i] = new GorePart(_gore.GetChild(i).GetComponent<Rigidbody>());
        }


        FocusCamOnPlayer();

        _gore.gameObject.SetActive(true);

        _camBody = _camTransform.GetComponent<Rigidbody>();

        // Every run starts facing 45 degrees; ResetPos may flip this to -45.
        cachedTransform.eulerAngles = new Vector3(0, 45, 0);

        anim = GetComponent<Animator>();

        // The hashes are computed once, so the SetBool calls avoid string lookups.
        isRidingHash = Animator.StringToHash("isRiding");
        isJumpingHash = Animator.StringToHash("isJumping");

        angle = steerAngle;
    }

    public void SetArmed(bool armed)
    {
        armedMesh.SetActive(armed);
        defaultMesh.SetActive(!armed);
        // _meshTransform follows the visible mesh, so the bounce scale, tilt and hiding in Update
        // and Exploding act on it.
        _meshTransform = armed ? armedMesh.transform : defaultMesh.transform;
    }

    private bool forceImmortality = false;

    public void SetForceImmortality(bool immortal)
    {
        forceImmortality = immortal;
    }

    public void SetCharacter(Character character)
    {
        // A previous character is made kinematic and its board and mesh poses are restored before
        // it is hidden, so it comes back intact if chosen again.
        if (current)
        {
            meshesRoot.isKinematic = true;
            _board.isKinematic = true;

            _boardPos.Restore();
            meshRootPos.Restore();

            current.gameObject.SetActive(false);
        }

        this.character = character;

        current = character.prefab;
        current.SetActive(true);
        // The prefab becomes a child at the player's origin with no rotation, so its meshes move
        // with the rider.
        current.transform.SetParent(transform);
        current.transform.localPosition = Vector3.zero;
        current.transform.localEulerAngles = Vector3.zero;

        // The prefab needs children named board, defaultMesh and armedMesh, and armedMesh needs a
        // child named gun; each lookup result is used directly.
        _board = current.transform.FindChild("board").GetComponent<Rigidbody>();
        _boardPos = new RigidbodyPosition(_board);
        _boardRend = _board.GetComponent<MeshRenderer>();
        _boardRend.enabled = true;

        _meshTransform = current.transform.FindChild("defaultMesh");

        armedMesh = current.transform.FindChild("armedMesh").gameObject;
        defaultMesh = _meshTransform.gameObject;
        meshesRoot = _meshTransform.GetComponent<Rigidbody>();
        trail = current.GetComponentInChildren<TrailRenderer>();

        // The poses saved here are the ones that reset and a later SetCharacter restore.
        meshRootPos = new RigidbodyPosition(meshesRoot);

        meshesRoot.isKinematic = true;

        // The shared gun moves under the new armed mesh and copies the local pose of its gun
        // marker.
        Game.Environment.gun.transform.SetParent(armedMesh.transform);
        var t = armedMesh.transform.FindChild("gun");

        Game.Environment.gun.transform.localEulerAngles = t.localEulerAngles;
        Game.Environment.gun.transform.localPosition = t.localPosition;

        // Characters start unarmed; only trailer mode with the power-up on shows the armed mesh.
        SetArmed(false);

        if (Game.Instance.trailerMode && Game.Environment.isPowerUpEnabled)
        {
            SetArmed(true);
        }
    }

    public void StartRun()
    {
        anim.SetBool(isRidingHash, true);
        StartRide();
    } 

    public void SetImmortal(bool immortal)
    {
        // Switching immortality off also clears readyToBecomeMortal.
        this.immortal = immortal;

        if (!immortal)
        {
            readyToBecomeMortal = false;
            immortal = false;
        }
    }

    private void StartRide()
    {
        isRiding = true;
        // Steering stays paused for 0.3 s after the ride starts.
        Invoke("UnpauseSteering", 0.3f);
    }

    private void UnpauseSteering()
    {
        pauseSteering = false;
    }

    public bool IsSafeToLand()
    {
        // Casts a sphere of radius 5 straight down for up to 20 units, from 3 units ahead of the
        // rider, against layer 13 only; landing is safe when nothing is hit.
        int count = Physics.SphereCastNonAlloc(new Ray(cachedTransform.position + cachedTransform.forward * 3, Vector3.down), 5, raycastCache, 20, 1 << 13);

        return count == 0;
    }

    public void FocusCamOnPlayer()
    {
        var p = _cachedTransform.position;
        var ppos = new Vector3(p.x, 0, p.z);

        var newCamPos = ppos - camOffset;

        _camTransform.position = newCamPos;
    }

    /// <summary>
    /// Picks 45 or -45 degrees with equal chance and moves to the origin on x and z, keeping the
    /// height.
    /// </summary>
    public void ResetPos()
    {
        cachedTransform.eulerAngles = (Random.value < 0.5f) ? new Vector3(0, 45, 0) : new Vector3(0, -45, 0);
        cachedTransform.position = new Vector3(0, transform.position.y, 0);
    }

    public void reset()
    {
        circleAroundTimer = 0;

        // Stopping coroutines first keeps a running flicker, explosion or shake from changing the
        // pieces after they are restored below.
        StopAllCoroutines();

        meshesRoot.isKinematic = true;
        // The mesh root goes back under its saved parent before its pose is restored, and the
        // bounce scale is cleared in between.
        meshRootPos.RestoreParent();
        _meshTransform.localScale = Vector3.one;
        meshRootPos.Restore();

        immortal = false;

        ClearTrails();

        pauseSteering = true;

        currentSpeed = speed;

        // Gore is moved 10 units below the rider, its limbs are reset and it is then hidden, so it
        // waits out of sight until Exploding.
        _gore.localPosition = new Vector3(0, -10, 0);
        for (int i = 0; i < _goreParts.Length; i++)
        {
            _goreParts[i].Reset();
        }
        _collider.enabled = true;


        dead = false;

        SetArmed(false);

        FocusCamOnPlayer();

        _gore.gameObject.SetActive(false);

        var p = _cachedTransform.position;
        var ppos = new Vector3(p.x, 0, p.z);

        var newCamPos = ppos - camOffset;

        _camTransform.position = newCamPos;

        _board.isKinematic = true;

        _boardPos.Restore();

        anim.SetBool(isRidingHash, false);

        // The on-screen joystick starts at an equal diagonal.
        Game.UI.joystick.SetDelta(new Vector2(0.7f, 0.7f));

        SetImmortal(false);

        currentSpeed = speed;

        Game.Camera.SetDefSizeImmediatly();

        _meshTransform.gameObject.SetActive(true);

        // The character idles with the jumping flag set and the riding flag cleared until
        // StartRun.
        anim.SetBool(isJumpingHash, true);

        camIsShaking = false;

        // Stale touch sides are cleared so the new run starts with no turn.
        tr = false;
        tl = false;
    }

    private void SetReadyToFlip()
    {
    }

    public void SetKinematic(bool kinematic)
    {
        _body.isKinematic = kinematic;
    }

    /// <summary>
    /// Scaling by mass makes the force act as a fixed acceleration, whatever the body's mass.
    /// </summary>
    void AddForce(Vector3 dir, float force)
    {
        _body.AddForce(dir * force * _body.mass);
    }

    public void Kill()
    {
        // Kill honours immortal; ForceKill skips that check and is stopped only by teleporting or
        // forced immortality.
        if (immortal) return;

        ForceKill();
    }

    public void SetTrailWidth(float w)
    {
    }

    public void ClearTrails()
    {
        trail.Clear();
    }

    private void ShakeCam()
    {
        // Only sets the timer; MoveCam applies the shake while the rider moves.
        shakeTimer = 0.3f;
        camIsShaking = true;
    }

    public void SetTransparent(bool transparent)
    {
        _boardRend.enabled = !transparent;
        trail.enabled = !transparent;
    }

    public void ShakeCamera()
    {
        // Unlike ShakeCam, the coroutine jitters the camera around where it is now, even while the
        // rider stands still.
        StartCoroutine(ShakingCam());
    }

    /// <summary>
    /// Ends the run by flattening: riding stops, the mesh root is freed and rolled hard about its
    /// local z axis, and the board slides off forward.
    /// </summary>
    public void Pancake()
    {
        StartCoroutine(ShakingCam());

        isRiding = false;
        dead = true;

        anim.SetBool(isJumpingHash, false);

        meshesRoot.isKinematic = false;
        meshesRoot.AddRelativeTorque(new Vector3(0, 0, -55000));
        meshesRoot.AddRelativeForce(new Vector3(-100, 100, 0));

        _board.isKinematic = false;
        _board.AddForce(cachedTransform.forward * 100f);

        Game.PreEndRun(true);
    }

    public void SetLifeCount(int count)
    {
        lifes = count;
        // Keeps the life bar in step with lifes.
        Game.UI.lifebar.SetLifes(count);
    }

    /// <summary>
    /// Toggles the default mesh, board and trail every rate seconds, count + 1 times: with 6 and
    /// 0.3 that is seven toggles over 2.1 s, then a final 0.3 s wait before isFlickering clears.
    /// </summary>
    IEnumerator flickering(int count, float rate)
    {
        isFlickering = true;
        while (count >= 0)
        {

            count--;
            bool visible = !defaultMesh.activeSelf;

            defaultMesh.SetActive(visible);
            _boardRend.enabled = visible;
            trail.GetComponent<Renderer>().enabled = visible;

            // With the power-up on, the default mesh stays hidden, the board and trail are shown,
            // and the blinking ends at once.
            if (Game.Environment.isPowerUpEnabled)
            {
                defaultMesh.SetActive(false);
                _boardRend.enabled = true;
                trail.GetComponent<Renderer>().enabled = true;
                break;
            }
            yield return new WaitForSeconds(rate);
        }

        // Afterwards everything is visible again, except the default mesh while the power-up is
        // on.
        if (!Game.Environment.isPowerUpEnabled)
            defaultMesh.SetActive(true);

        _boardRend.enabled = true;
        trail.GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(rate);
        isFlickering = false;
    }

    /// <summary>
    /// Forced immortality ignores the hit entirely, with no sound and no lost life.
    /// </summary>
    public void OnObstacleHit()
    {
        if (forceImmortality) return;

        int flickeringCount = 6;
        float flickeringRate = .3f;
        Game.Sound.Play(Game.Sound.hoverboardCrash, 1f);
        lifes--;

        Game.ParticleManager.blueSpark.Play(cachedTransform.position);

        ShakeCam();
        // Example: with 3 lives, a hit leaves 2 and flickers heart 3, the one just lost; the hit
        // that leaves 0 goes to Pancake.
        if (lifes >= 1)
        {
            // StartCoroutine runs flickering up to its first wait, so isFlickering is already true
            // when Update continues and the same overlap is not counted again.
            StartCoroutine(flickering(flickeringCount, flickeringRate));
            Game.UI.lifebar.StartFlickeringHeart(lifes + 1, flickeringCount, flickeringRate);
        }
        else
        {
            Game.UI.lifebar.SetLifes(0);
            Pancake();
        }
    }

    void DropBoard()
    {
        _board.isKinematic = false;
        _board.AddForce(ColliderUtility.RandomVector3(500, 1000));
        _board.AddTorque(ColliderUtility.RandomVector3(100, 300));
    }

    public void ForceKill()
    {
        if (Game.Environment.proceduralGround.teleporting || forceImmortality) return;

        StartCoroutine(Exploding());
    }

    /// <summary>
    /// PreEndRun comes first; the rider keeps moving for 0.1 s, because dead is set only
    /// afterwards, then the board flies off and the gore limbs burst from the player's position.
    /// </summary>
    IEnumerator Exploding()
    {
        Game.PreEndRun(true);

        yield return new WaitForSeconds(.1f);

        DropBoard();

        _gore.localPosition = Vector3.zero;
        _gore.gameObject.SetActive(true);
        for (int i = 0; i < _goreParts.Length; i++)
        {
            _goreParts[i].Rip();
        }

        Game.ParticleManager.gore.Play(_cachedTransform.position);

        // Disabling the collider and hiding the mesh leave only the gore and the board visible.
        _collider.enabled = false;
        dead = true;

        _meshTransform.gameObject.SetActive(false);

        ShakeCam();

        isRiding = false;
    }

    /// <summary>
    /// With several touches, only touches that begin or end change the sides: a new touch takes its
    /// side alone and a lifted touch frees its side. One touch sets its side without clearing the
    /// other, and no touch clears both. Right wins when both are set, and a change to a nonzero
    /// value plays a move sound.
    /// </summary>
    private float GetDuetInput()
    {
        float input = 0;

        if (Input.touchCount > 1)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);

                if (t.phase == TouchPhase.Began)
                {
                    circleAroundTimer = 0;
                    if (t.position.x < Screen.width / 2)
                    {
                        tl = true;
                        tr = false;
                    }
                    else
                    {
                        tr = true;
                        tl = false;
                    }
                }
                else if (t.phase == TouchPhase.Ended)
                {
                    circleAroundTimer = 0;
                    if (t.position.x < Screen.width / 2)
                    {
                        tl = false;
                    }
                    else
                    {
                        tr = false;
                    }
                }
            }
        }
        else if (Input.touchCount == 1)
        {
            Touch t = Input.GetTouch(0);

            if (t.position.x < Screen.width / 2)
            {
                tl = true;
            }
            else
            {
                tr = true;
            }
        }
        else
        {
            tr = false;
            tl = false;
        }

        if (tl)
        {
            input = -1;
        }

        if (tr)
        {
            input = 1;
        }

        if (prevAxis != input)
        {
            if (input != 0)
                Game.Sound.Play(Game.Sound.hoverboardMove.Random(), 1f);
        }

        prevAxis = input;
        return input;
    }

    /// <summary>
    /// Rebuilt from the current touches on each call: one side held gives -1 or 1, both or neither
    /// give 0, and a touch exactly at mid-screen counts for neither side.
    /// </summary>
    private float GetStandardInput()
    {
        tl = false;
       tr = false;
        float input = 0;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);

            if (t.position.x < Screen.width / 2)
            {
                tl = true;
            }
            if (t.position.x > Screen.width / 2)
            {
                tr = true;
            }
        }

        if (tl)
        {
            input = -1;
        }

        if (tr)
        {
            input = 1;
        }
        if (tl && tr || !tl && !tr)
        {
            input = 0;
        }

        if (prevAxis != input)
        {
            if (input != 0)
                Game.Sound.Play(Game.Sound.hoverboardMove.Random(), 1f);
        }

        prevAxis = input;
        return input;
    }

    public AnimationCurve jumpCurve;
    private float jumpT = 0;

    void Update()
    {
        // The mesh bounces by scaling its height from jumpCurve, while jumpT climbs jumpRate per
        // second and wraps at 1.
        if (!dead && _meshTransform)
        {
            jumpT += Time.deltaTime * jumpRate;
            if (jumpT >= 1)
            {
                jumpT = 0;
            }

            _meshTransform.localScale = new Vector3(1, jumpCurve.Evaluate(jumpT), 1);

        }
        // Speed eases toward its target even when dead or paused: each frame closes deltaTime * 5
        // of the gap, about a twelfth at 60 fps.
        currentSpeed = speedUp ? Mathf.Lerp(currentSpeed, speed * 1.6f, Time.deltaTime * 5) : Mathf.Lerp(currentSpeed, speed, Time.deltaTime * 5);
        if (dead || pauseRide || !isRiding) return;

        var prevPos = _cachedTransform.position;

        if (Game.SaveData.useOneTouchControls)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Game.Sound.Play(Game.Sound.hoverboardMove.Random(), 1f);
                // Each tap flips the target yaw between angle and -angle, for example 45 and -45,
                // and the yaw then eases toward it at steerSpeed.
                angle *= -1;
            }

            _cachedTransform.eulerAngles = new Vector3(0, Mathf.LerpAngle(_cachedTransform.eulerAngles.y, angle, Time.deltaTime * steerSpeed));
        }
        else
        {
            float x = 0;
            if (Application.isMobilePlatform)
            {
                x = GetStandardInput();
            }
            else
            {
                // On other platforms the raw horizontal axis gives the turn input.
                x = Input.GetAxisRaw("Horizontal");
            }

            // The rider turns x * radius degrees per second: with radius 250 and full input, that
            // is about 4.2 degrees per frame at 60 fps.
            if (x != 0)
                _cachedTransform.Rotate(new Vector3(0, x * Time.deltaTime * radius));

            var meshEuler = _meshTransform.localEulerAngles;

            // The mesh leans in proportion to the input: x of -1 maps to -maxTilt, 0 to 0 and 1 to
            // maxTilt, eased in at deltaTime * 5.
            meshEuler.x = Mathf.LerpAngle(_meshTransform.localEulerAngles.x, InterfaceUtilily.Remap(x, -1, 1, -maxTilt, maxTilt), Time.deltaTime * 5);
            _meshTransform.localEulerAngles = meshEuler;

            // Turning the same way builds circleAroundTimer in real seconds; a change of
            // direction, no input or an active power-up drains it ten times as fast.
            if (x != 0 && !Game.Environment.isPowerUpEnabled)
            {
                if (dir != (int)x)
                {
                    if (circleAroundTimer > 0)
                        circleAroundTimer -= Time.deltaTime * 10;
                }
                else
                {
                    circleAroundTimer += Time.deltaTime;
                }

                dir = (int)x;

                // A sustained circle drops three bombs: past 3.2 s beside the rider on the turning
                // side, then past 3.6 s and 4 s ahead of it, after which the sequence starts over.
                if (circleAroundTimer > 3.2f && bombsDropped == 0)
                {
                    Game.RocketManager.DropBomb(cachedTransform.position + cachedTransform.right * 3 * x);
                    bombsDropped++;
                }
                else if (circleAroundTimer > 3.6f && bombsDropped == 1)
                {
                    Game.RocketManager.DropBomb(cachedTransform.position + cachedTransform.forward * 3);
                    bombsDropped++;
                }
                else if (circleAroundTimer > 4f && bombsDropped == 2)
                {
                    Game.RocketManager.DropBomb(cachedTransform.position + cachedTransform.forward * 3);
                    bombsDropped = 0;
                    circleAroundTimer = 0;
                }
            }
            else
            {
                if (circleAroundTimer > 0)
                    circleAroundTimer -= Time.deltaTime * 10;
            }
        }

        var dirvec = _cachedTransform.TransformDirection(Vector3.forward);
        // The forward step is speed * deltaTime scaled by speedDamp: at 20 units per second and 60
        // fps, that is a third of a unit per frame.
        var newPos = cachedTransform.position + dirvec * (currentSpeed * Time.deltaTime * speedDamp);

        cachedTransform.position = newPos;

        MoveCam();

        if (!immortal)
            speedDamp = Mathf.Lerp(speedDamp, 1, Time.deltaTime);

        // Obstacle tests pause while flickering and while the power-up is on.
        if (!isFlickering)
        {
            if (!Game.Environment.isPowerUpEnabled)
            {
                // The box uses the BoxCollider's centre, half its size and the rider's rotation,
                // and only layer 13 is queried.
                int count = Physics.OverlapBoxNonAlloc(cachedTransform.TransformPoint(boxCollider.center), boxCollider.size * 0.5f, colliderCache, cachedTransform.rotation, 1 << 13);
                isInsideObstacle = false;
                bool insideObs = false;
                for (int i = 0; i < count; i++)
                {
                    var col = colliderCache[i];
                    if (col.gameObject.layer == 13)
                    {
                        // A mortal rider takes one hit per frame and stops scanning; an immortal
                        // one only notes that it overlaps.
                        if (!immortal)
                        {
                            OnObstacleHit();
                            break;
                        }
                        else
                        {
                            insideObs = true;
                        }
                    }
                }

                isInsideObstacle = insideObs;
            }
        }
        // vel is the reverse of this frame's movement: the previous position minus the new one.
        vel = prevPos - _cachedTransform.position;
    }

    IEnumerator ShakingCam()
    {
        // The camera jitters about the point it had when the shake began and stays there
        // afterwards, without following the rider.
        var p = cachedTransform.position;
        var ppos = new Vector3(p.x - camOffset.x, -camOffset.y, p.z - camOffset.z);
        shakeTimer = 0.3f;
        while (shakeTimer > 0)
        {
            shakeTimer -= Time.deltaTime;

            _camTransform.position = ppos + ColliderUtility.RandomVector3(0.1f, 0.6f);
            yield return null;
        }

        _camTransform.position = ppos;
    }

    bool camIsShaking = false;

    void MoveCam()
    {
        var p = cachedTransform.position;
        // Example: a rider at (10, 5, 20) with camOffset (5, -30, 5) puts the camera at (5, 30,
        // 15); the camera's height never follows the rider's.
        var newCamPos = new Vector3(p.x - camOffset.x, -camOffset.y, p.z - camOffset.z);

        // While the timer runs, a random offset is added each frame; once it runs out, the flag
        // clears and the plain position holds.
        if (camIsShaking)
        {
            if (shakeTimer > 0)
            {
                shakeTimer -= Time.deltaTime;
                newCamPos += ColliderUtility.RandomVector3(0.1f, 0.6f);
            }
            else
            {
                camIsShaking = false;
                _camTransform.position = newCamPos;
            }
        }


        _camTransform.position = newCamPos;
    }

    /// <summary>
    /// Touch-side flags, kept between frames by GetDuetInput and cleared by reset.
    /// </summary>
    private bool tl = false, tr = false;
}
