/*
 * Pooled falling bomb. Drop activates it 40 units above a point with downward force and random
 * spin, the first collision schedules Explode 0.2 seconds later, and Explode hides it, plays
 * effects and kills the player if within radius. Init must run first to cache components and park
 * the bomb hidden.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {

    private Rigidbody body;
    private MeshRenderer rend;
    private Collider box;
    private bool exploding;
    public float radius = 5f;
    public float dropForce = 1000;

    private ParticleSystem trail;
    public float time;
    public bool isActive { get; private set; }

    public Transform cachedTransform { get; private set; }

    public Material smokeMat;

    public void Init() {
        box = GetComponent<Collider>();
        rend = GetComponentInChildren<MeshRenderer>();
        trail = GetComponentInChildren<ParticleSystem>();
        body = GetComponent<Rigidbody>();
        cachedTransform = transform; 
        reset();
    }

    public void Drop(Vector3 point) {
        isActive = true;
        gameObject.SetActive(true);
        cachedTransform.eulerAngles = new Vector3(0, 45, 0);
        rend.enabled = true;
        trail.Play();
        cachedTransform.position = point + Vector3.up * 40;
        body.isKinematic = false;
        box.enabled = true;

        body.AddForce(Vector3.down * dropForce);
        body.AddTorque(ColliderUtility.RandomVector3(500, 1000));
        exploding = false;
        time = 0;
        Game.Sound.Play(Game.Sound.bombDrop);
    }

    void Update() {
        // time counts seconds only while physics drives the bomb, from Drop until Explode makes it
        // kinematic.
        if (!body.isKinematic) {
            time += Time.deltaTime;
        }
    }

    public void reset() {
        body.isKinematic = true;
        cachedTransform.position = EnvironmentManager.hiddenPos;
    }


    private void Explode() {
        box.enabled = false;

        isActive = false;

        Vector3 playerPos = Game.Player.cachedTransform.position;

        rend.enabled = false;
        trail.Stop();
        body.isKinematic = true;
        Game.ParticleManager.bombExplosion.Play(cachedTransform.position);
        Game.Environment.PlaceSmoke(cachedTransform.position, smokeMat);
        // Uses full 3D distance: with radius 5, a bomb exploding 4 units from a living player
        // kills it; otherwise only the explosion sound plays.
        if ((cachedTransform.position - playerPos).magnitude < radius && !Game.Player.dead) {
            Game.Player.ForceKill();
            Game.Sound.Play(Game.Sound.missileHitTarget);
        }
        else {
            Game.Sound.Play(Game.Sound.bombExp);
        }
    }

    public void OnCollisionEnter(Collision coll) {
        // Drop clears this flag; it stops repeated contacts during the delay from scheduling more
        // explosions.
        if (exploding)
            return;
        Invoke("Explode", 0.2f);
        exploding = true;
    }

}
