/*
 * Homing rocket that turns its yaw toward the player, drops after a timed expiry and explodes on
 * contact. Spawn places a pooled rocket and schedules Expire. FixedUpdate then thrusts and steers
 * it until Expire turns on gravity and schedules Explode. Explode plays the effect, lowers
 * Game.RocketManager.activeRockets and hides the object shortly afterwards, leaving the mesh and
 * fire detached until reset re-parents them.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using Random = UnityEngine.Random;

public class Rocket : EnvironmentObject {

    [Space]
    [Header( "Speed" )]
    public float engineForce = 1;
    public float torque = 1;
    public float maxAngularVelocity = 1;

    [Space]
    [Header( "Derbies" )]
    public int derbiesCount = 5;
    public float startDrag = 25;

    public float derbiesForce;
    public float drag;

    private Transform _meshTransform;
    private Vector3 _direction;
    private Rigidbody _body;
    private ParticleSystem _fire;
    private bool _dead = false;
    private float _targetEuler;
    private int _rocketLayer;

    public bool dead {
        get { return _dead; }
    }

    public bool isReadyToPick { get; private set; }

    public Rigidbody body {
        get { return _body; }
    }

    private Vector2 _warningIconScale;
    private PositionData3 _meshPos, _firePos;

    public float currentDrag, currentTorque;
    private float additionalDrag = 0;
    private bool expired = false;
    private float defAngularDrag;

    public Bounds bounds { get { return m_collider.bounds; } }

    private Collider m_collider;

    public Material fireMat;

    public override void Init() {
        base.Init();

        m_collider = GetComponent<Collider>();
        _fire = GetComponentInChildren<ParticleSystem>();
        _body = GetComponent<Rigidbody>();
        // The mesh and fire positions are saved so that reset can restore them after Disable has
        // detached both.
        _meshTransform = transform.FindChild( "mesh" );
        defaultMesh = _meshTransform.gameObject;
        _meshPos = new PositionData3( _meshTransform );
        _firePos = new PositionData3( _fire.transform );
        _rocketLayer = gameObject.layer;
        isReadyToPick = true;
        _body.inertiaTensor = new Vector3(0.5f, 0.5f, 0.5f);
        defAngularDrag = body.angularDrag;

        canePos = new PositionData3(cane.transform);
        defaultPos = new PositionData3(_meshTransform);
         
         
    }

    public void Drop() {
        _body.drag = 0;
        isActive = false;
    }

    public void reset() {
        _fire.gameObject.SetActive(false);
        _dead = false;
        _meshTransform.SetParent( cachedTransform );
        _meshTransform.gameObject.SetActive( true );
        _fire.transform.SetParent( transform );
        _meshPos.Restore();
        _firePos.Restore();
        _body.drag = drag;
        isReadyToPick = true;
        gameObject.SetActive( false );
        isActive = false;
        _body.useGravity = false;
        additionalDrag = 0f;
    }

    #region custom drag

    public void SetDrag( float value ) {
        _body.drag = value;
        drag = value;
    }

    #endregion

    public override void Spawn( Vector3 p ) {
        if( _dead ) {
            reset();
        }

        _dead = false;
        CancelInvoke();
        gameObject.SetActive( true );
        // The height is fixed, and the rocket turns at once toward the player, using z and x as a
        // 2D point.
        p.y = 2.36f;
        cachedTransform.position = p;
        _fire.gameObject.SetActive( true );
        _fire.Play();
        isReadyToPick = false;
        // The rocket expires 1 to 3 seconds later; CancelInvoke above clears timers left from a
        // previous life.
        Invoke( "Expire", Random.Range( 1f, 3f ) );
        isActive = true;
        body.drag = drag;
        isVisible = false;
        // setting up the drag and torque. if power up enabled - rocket will be more slow, 
        // so player can collide with it
        Vector3 pos = cachedTransform.position;
        Vector3 playerPos = Game.Environment.playerPosition;
        _targetEuler =
            InterfaceUtilily.EulerToTarget( new Vector2( pos.z, pos.x ), new Vector2( playerPos.z, playerPos.x ), false );
        cachedTransform.eulerAngles = new Vector3( 0, _targetEuler, 0 );

        // Drag starts at startDrag, or 10 higher with the power-up, and FixedUpdate eases it
        // toward drag, so the rocket speeds up after launch.
        currentDrag = Game.Environment.isPowerUpEnabled ? startDrag + 10f : startDrag;

        additionalDrag = 0f;
        expired = false;

    }

    /// <summary>
    /// FixedUpdate stops steering expired rockets, so from here the rocket falls with light drag
    /// and free spin until Explode runs one second later.
    /// </summary>
    void Expire() {
        expired = true;
        body.drag = 2;
        body.angularDrag = 0;
        Invoke( "Explode", 1f );
        body.useGravity = true;
    }

    void SetLayer() {
        gameObject.layer = 14;
    }
    
    public void Spawn( Vector3 p, Quaternion rotation ) {
        CancelInvoke();
        // The rocket starts on layer 10, and SetLayer moves it to layer 14 after 0.5 s.
        gameObject.layer = 10;
        if( _dead ) {
            reset();
        }

        _dead = false;
        CancelInvoke();
        gameObject.SetActive( true );
        cachedTransform.position = p;
        _fire.gameObject.SetActive( true );
        // This variant expires 5 to 6 seconds later and keeps the given rotation, with a push of
        // 5% of engineForce, instead of facing the player.
        Invoke( "Expire", Random.Range( 5f, 6f ) );
        _fire.Play();
        isReadyToPick = false;
        isActive = true;
        body.drag = drag;
        isVisible = false;
        cachedTransform.rotation = rotation;
        currentDrag = Game.Environment.isPowerUpEnabled ? startDrag + 10f : startDrag;
        currentTorque = 0f;
        //add initial force
        _body.AddForce( cachedTransform.forward * engineForce * 0.05f );
        Invoke( "SetLayer", 0.5f );
        body.angularDrag = defAngularDrag;
        additionalDrag = 0f;
        expired = false;
        body.useGravity = false;

        // When currentTheme is 6, the cane replaces the default mesh. _meshTransform is pointed at
        // the visible one so that reset, Disable and DisableMesh act on it.
        bool useCane = Game.Environment.proceduralGround.currentTheme == 6;

        cane.SetActive(useCane);
        defaultMesh.SetActive(!useCane);

        _meshTransform = useCane ? cane.transform : defaultMesh.transform;

        _meshTransform.SetParent(cachedTransform);

        if(useCane) {
            canePos.Restore();
        } else{
            defaultPos.Restore();
        }
    }

    public void Explode() {
        // The _dead check lets a rocket explode only once per life, so activeRockets drops once
        // even if a collision and the timer both call this. Nothing happens while the game is
        // loading.
        if( !_dead && !Game.isLoading ) {
            _dead = true;
            isActive = false;

            CancelInvoke( "Disable" );

            Vector3 pos = cachedTransform.position;
            Game.ParticleManager.explosion.Play(pos);
            _body.drag = 50;


            Invoke( "SetReadyToPick", 3 );
            Invoke( "Disable", 0.2f );
            Game.RocketManager.activeRockets--;
        }
    }

    void SetReadyToPick() {
        isReadyToPick = true;
    }

    void DisableMesh() {
        _meshTransform.gameObject.SetActive( false );
    }

    void Disable() {
        // Detached children stay in the scene until reset re-parents them, and the fire effect
        // stays active meanwhile.
        transform.DetachChildren();
        _meshTransform.gameObject.SetActive( false );
        gameObject.SetActive( false );
    }

    void OnCollisionEnter( Collision coll ) {
        // check for collicion with player
        if( !_dead && !Game.isLoading ) {
            Player player = Game.Player;
            if( coll.gameObject == player.gameObject && !player.isFlickering ) {
                // A flickering player falls through to the layer checks below. Damage is skipped
                // for a dead player or while the power-up is on, although the rocket still
                // explodes. With more than one life the hit goes to OnObstacleHit; on the last
                // life the player is killed and the camera shakes.
                if( !player.dead && !Game.Environment.isPowerUpEnabled ) {
                    if( player.lifes > 1 ) {
                        player.OnObstacleHit();
                    } else {
                        player.Kill();
                        Game.Player.ShakeCamera();
                    }

                    Game.Sound.Play( Game.Sound.missileHitTarget );
                }

                // explode rocket
                Explode();
            } // check for other rockets and traficlights
            else if( coll.gameObject.layer == _rocketLayer || coll.gameObject.layer == 13 ) {
                Explode();
                bool visible = Game.Camera.IsVisible(bounds);
                // The sound plays only when the explosion timer allows it, passing 0.5 if this
                // rocket is on camera and 0.3 otherwise.
                if(Game.Sound.readyToPlayExpliosion) {
                    Game.Sound.Play( Game.Sound.missileHitObs, visible ? 0.5f : 0.3f);
                    Game.Sound.ResetExplosionTimer();
                }
                // check for house and launcher collision
                if( coll.gameObject.CompareTag( "House") ) {
                    ContactPoint contact = coll.contacts[0];
                    Game.Environment.PlaceSmoke( contact.point, fireMat);
                }else if(coll.gameObject.CompareTag("Launcher")) {
                    ContactPoint contact = coll.contacts[0];
                    Game.Environment.PlaceSmoke( contact.point, fireMat);
                    Launcher launcher = coll.gameObject.GetComponent<Launcher>();
                    launcher.Restart();
                } 
                
            }else if(coll.gameObject.layer == 15) {
                Explode();
                coll.gameObject.SetActive(false);
            }  
        }
    }

    void FixedUpdate() {
        if( isActive && !expired) {
            Vector3 pos = cachedTransform.position;

            // ease the drag back towards its base value
            currentDrag = Mathf.Lerp( currentDrag, drag, Time.fixedDeltaTime * 3 ) + additionalDrag;

            // While isLancherOnBreak is set, additionalDrag grows by 0.3 per second up to about
            // 0.6, and rockets that are off camera are reset.
            if( Game.Environment.isLancherOnBreak ) {

                if( additionalDrag < 0.6f ) {
                    additionalDrag += Time.deltaTime * 0.3f;
                }
                isVisible = Game.Camera.IsVisible( bounds );
                if( !isVisible ) {
                    reset();
                }
            }

            Player player = Game.Player;
            // calculate target angle
            Vector3 playerPos = Game.Environment.playerPosition;
            // After the player dies, the last target angle is kept.
            if( !player.dead ) {
                _targetEuler =
                    InterfaceUtilily.EulerToTarget( new Vector2( pos.z, pos.x ), new Vector2( playerPos.z, playerPos.x ), false );
            }

            // Turning strength ramps toward torque at 5 per second, or is set to 5 with the
            // power-up. LerpAngle then covers fixedDeltaTime*currentTorque of the remaining gap;
            // for example, 0.02*5 gives 10% per step.
            currentTorque = !Game.Environment.isPowerUpEnabled ? Mathf.MoveTowards(currentTorque, torque, Time.deltaTime * 5 ) : 5;
            float newEuler = Mathf.LerpAngle( cachedTransform.eulerAngles.y, _targetEuler, Time.fixedDeltaTime * currentTorque );
            _direction = cachedTransform.TransformDirection( Vector3.forward );

            body.drag = currentDrag;
            _body.AddForce( _direction * engineForce * Time.fixedDeltaTime );
            cachedTransform.rotation = Quaternion.Euler( new Vector3( 0, newEuler, 0 ) );
        }
    }

    [SerializeField] private GameObject cane;

    private GameObject defaultMesh;

    private PositionData3 canePos;
    private PositionData3 defaultPos;
}
