/*
 * Power-up gun. While the environment's power-up is on and the gun is shown, FixedUpdate fires a
 * fan of pooled bullets on a timer and tests every live bullet for overlaps on each physics step.
 * A hit restarts a launcher or explodes a chest, plays a spark, leaves smoke in the bullet's color
 * and parks the bullet at a hidden position. Init must run first, because it builds the pool, the
 * timer and the renderer that every other method uses. reset, which is also run when an
 * environment load starts, parks the whole pool.
 */
using System;
using UnityEngine;

public class Gun : MonoBehaviour
{
    public Bullet projectile;
    public Material[] colors;

    public LayerMask mask;

    public int ammoCount = 10;
    public float arcAngle = 90f;
    public int poolSize = 50;
    public float fireRate = 0.5f;
    public float shotSpeed = 50f;

    private Bullet[] pool;
    private int poolIndex;
    private Timer fireTimer;

    private Collider[] raycastCache = new Collider[5];
    private Color prevColor;
    private MeshRenderer _rend;
    private Material prevMat;
    private bool isShown;

    private Transform cachedTransform;

    public void Init() 
    {
        fireTimer = new Timer(fireRate);
        pool = new Bullet[poolSize];

        EventManager.onEnvironmentLoadDidStart.AddListener(reset);

        for (int i = 0; i < poolSize; i++) 
        {
            Bullet b = Instantiate<Bullet>(projectile);
           
            b.Init();

            b.gameObject.SetActive(true);
            // Bullets are parented to the gun's parent rather than to the gun, so they do not
            // follow the gun's own transform.
            b.cachedTransform.SetParent(transform.parent);
            pool[i] = b;
        }
        _rend = transform.parent.GetComponentInChildren<MeshRenderer>(true);
        cachedTransform = transform;
        projectile.gameObject.SetActive(false);
    }

    public void SetTransparent(bool transparent) 
    {
        _rend.enabled = !transparent;
    }

    public void reset() 
    {
        for (int i=0; i< pool.Length; i++) 
        {
            // exploded = true marks the bullet as idle, and
            // FixedUpdate skips idle bullets in its overlap checks.
            pool[i].exploded = true;
            pool[i].cachedTransform.position = EnvironmentManager.hiddenPos;
            pool[i].cachedTransform.SetParent(cachedTransform);
        }
    }

    public void Show(bool show) 
    {
        gameObject.SetActive(show);
        isShown = show;
    }

    void Shoot() 
    {
        Vector3 dir = cachedTransform.forward;
        Vector3 pos = cachedTransform.position;

        Material mat = colors.Random();

        // The material is redrawn until it differs from the last volley's, so colors needs at
        // least two distinct materials for this loop to end.
        while (mat == prevMat) 
        {
            mat = colors.Random();
        }

        prevMat = mat;

        for (int j = 0; j < ammoCount; j++) 
        {

            // The pool is a ring; with poolSize 50 and ammoCount 10, five volleys go out before
            // the oldest bullets are taken again, even if they are still flying.
            if (poolIndex >= poolSize)
                poolIndex = 0;

            Bullet b = pool[poolIndex++];
            // The body is kinematic while it is moved and then made non-kinematic just before
            // AddForce, so physics does not act on the teleport.
            b.body.isKinematic = true;

            b.cachedTransform.SetParent(null);
            b.cachedTransform.position = pos;
            b.rend.sharedMaterial = mat;
            b.cachedTransform.localScale = Vector3.one;

            // The angle is (j / ammoCount) * arcAngle minus half the arc; with 10 bullets and 90°,
            // j=0 gives -45° and j=9 gives 36°, in 9° steps.
            Vector3 newDir = Quaternion.AngleAxis(((float)j / ammoCount) * arcAngle - arcAngle * 0.5f, Vector3.up) * dir;
            b.cachedTransform.LookAt(pos + newDir);
            b.body.isKinematic = false;
            b.body.AddForce(newDir * shotSpeed);
            b.exploded = false;
        }
    }

    public void DisableBullets(float delay)
    {
        // Calls reset by name after the delay, parking every bullet, including any still in
        // flight.
        Invoke("reset", delay);
    }

    void FixedUpdate()
    {

        if (Game.Environment.isPowerUpEnabled)
        {
            if (isShown)
            {
                if (fireTimer.Wait())
                {
                    // Firing stops while the player is inside an obstacle, but bullets already
                    // fired are still tested for hits.
                    if (!Game.Player.isInsideObstacle)
                    {
                        Shoot();
                    }
                }

                for (int i = 0; i < pool.Length; i++)
                {
                    Bullet b = pool[i];
                    if (!b.exploded)
                    {
                        Vector3 origin = b.cachedTransform.position;
                        // The overlap has a radius of 2 and holds at most 5 colliders; only the
                        // first collider is handled.
                        int hits = Physics.OverlapSphereNonAlloc(origin, 2, raycastCache, mask);

                        if (hits > 0)
                        {
                            Collider col = raycastCache[0];

                            if (col.CompareTag("Launcher"))
                            {
                                col.GetComponent<Launcher>().Restart();
                            }

                            if (col.CompareTag("Chest"))
                            {
                                col.GetComponent<Destructible>().Explode();
                            }

                            Game.ParticleManager.spark.Play(origin);

                            // The bullet is parked under the gun, made kinematic and moved to the
                            // hidden position; marking it exploded then keeps it out of these
                            // checks until it is fired again.
                            b.cachedTransform.SetParent(cachedTransform);
                            b.body.isKinematic = true;
                            b.cachedTransform.position = EnvironmentManager.hiddenPos;

                            // The smoke uses the bullet's material, so its color matches the
                            // volley.
                            Game.Environment.PlaceSmoke(origin, b.rend.sharedMaterial);

                            b.exploded = true;
                        }
                    }
                }
            }
        }
    }
}
