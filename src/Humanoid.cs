/*
 * A ragdoll character that owns its BodyPart children. Start initializes each part. Burst, and
 * Kill through it, make the parts non-kinematic, rip and burn them and throw them with force
 * scaled by mass. LateUpdate makes the main camera follow the character at ground level. A
 * collision with layer 13 while alive reloads scene 0 four seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Humanoid : MonoBehaviour
{
    private BodyPart[] _bodyParts;
    private Transform _cachedTransform;
    public Transform ground;

    public float radius = 50;
    public float speed = 50;
    public float camspeed = 1;

    public bool dead = false;

    private Vector3 vel;
    public Vector3 camOffset;
    private Collider _collider;
    private Transform _camTransform;

    void Start()
    {
        _collider = GetComponent<Collider>();
        _cachedTransform = transform;
        _bodyParts = GetComponentsInChildren<BodyPart>();
        for (int i = 0; i < _bodyParts.Length; i++) {
            _bodyParts[i].Init();
        }
        _camTransform = Camera.main.transform;
    }

    void OnCollisionEnter(Collision coll) 
    {
        // Each qualifying collision while alive schedules its own Restart call.
        if (coll.gameObject.layer == 13) 
        {
            if (!dead) 
            { 
                Invoke("Restart", 4f);
            }
        }
    }

    public void Restore() 
    {
        for (int i = 0; i < _bodyParts.Length; i++)
        {
            _bodyParts[i].Restore();
        }
    }

    public void SetKinematic(bool kinematic)
    {
        for (int i = 0; i < _bodyParts.Length; i++)
        {
            _bodyParts[i].SetKinematic(kinematic);
        }
    }

    void AddForce(Vector3 dir, float force)
    {
        for (int i = 0; i < _bodyParts.Length; i++)
        {
            // Scaling the force by each part's mass gives every part the same acceleration.
            _bodyParts[i].body.AddForce(dir * force * (_bodyParts [i].body.mass));
        }
    }

    public void Burst(Vector3 dir, float force)
    {
        SetKinematic(false);
        // Disabling this component stops LateUpdate, so the camera stays where it was after the
        // burst; the root collider is also turned off.
        this.enabled = false;
        _collider.enabled = false;
        for (int i = 0; i < _bodyParts.Length; i++)
        {
            BodyPart b = _bodyParts[i];
            b.Rip();
            b.Burn();
            // The offsets, x from -0.5 to 0.5 and y from -0.1 to 0.9, spread the parts and mostly
            // push them upward; for a forward direction, each part gets (x, y, 1) × force × mass.
            b.body.AddForce((dir + new Vector3(Random.Range(-0.5f,0.5f), Random.Range(-0.1f,0.9f),0)) * force * (b.body.mass));
        }

        dead = true;
    }

    void Restart()
    {
        SceneManager.LoadScene(0);
    }

    void LateUpdate()
    {
        // The camera aims at the character's x and z with y set to 0, minus camOffset, and eases
        // toward it at camspeed × deltaTime.
        Vector3 targetPos = new Vector3(_cachedTransform.position.x,0,_cachedTransform.position.z) - camOffset;
        _camTransform.position = Vector3.Lerp(_camTransform.position, targetPos, Time.deltaTime * camspeed);
    }

    public void Kill() 
    {
        dead = true;
        // Kill throws the parts along the character's forward direction with a force of 3000.
        Burst(_cachedTransform.TransformDirection(Vector3.forward), 3000);
    }
}
