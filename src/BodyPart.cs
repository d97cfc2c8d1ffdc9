/*
 * Wraps one rigidbody part of a jointed body. Init caches components and saves the local pose,
 * CalculateVelocity tracks movement between calls, and SetKinematic hands that motion back to
 * physics. Collisions and Rip play blood effects, and Burn turns on fire effects.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(PositionSaver3))]
public class BodyPart : MonoBehaviour {
   
    public ParticleSystem bloodSplash;

    private Rigidbody _body;
    private PositionSaver3 _posSaver;

    public Rigidbody body {
        get { return _body; }
    }

    public Transform cachedTransform {
        get { return _cachedTransform; }
    }

    private Vector3 _prevPosition;
    private Vector3 _prevEuler;
    public Vector3 _currentVelocity;
    private Vector3 _currentAngularVelocity;
    private Transform _cachedTransform;
    private ConfigurableJoint _joint;
    private ParticleSystem[] _fire;

    private Transform _bloodFlow;

    /// <summary>
    /// Must run before any other method, because every cached field stays null until this runs.
    /// </summary>
    public void Init() {
        _body = GetComponent<Rigidbody>();
        _cachedTransform = transform;
        _posSaver = GetComponent<PositionSaver3>();
        _joint = GetComponent<ConfigurableJoint>();
        _posSaver.Init();
        _posSaver.SaveLocal();
        _bloodFlow = transform.FindChild("blood");
        _fire = GetComponentsInChildren<ParticleSystem>(true);
    }

    public void CalculateVelocity() {
        Vector3 currentPosition = _cachedTransform.position;
        // Gives displacement since the previous call, not per second; _prevPosition starts at
        // zero, so the first call returns the position itself.
        _currentVelocity = currentPosition - _prevPosition;
        _prevPosition = currentPosition;
    }

    public void Burn() {
        for (int i = 0; i < _fire.Length; i++) {
            _fire[i].gameObject.SetActive(true);
        }
    }

    public void Rip() {
        if (_joint) {
            bloodSplash.transform.position = transform.position;
            bloodSplash.Play();
            Destroy(_joint);

            if (_bloodFlow) {
                _bloodFlow.gameObject.SetActive(true);
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        float force = collision.relativeVelocity.magnitude;
        // A relative speed above 3 plays a splash at the first contact point.
        if (force > 3)
        {
            bloodSplash.transform.position = collision.contacts[0].point;
            bloodSplash.Play();
        }

        Decal decal = collision.collider.GetComponent<Decal>();
        if (decal) {
            decal.PlaceSmudge(collision.contacts[0].point, Color.red, 1f);
        }
    }
    
    public void KeepLocalPosition() {
        _body.MovePosition(_cachedTransform.TransformPoint(_posSaver.savedLocalPosition));
    }

    public void Restore() {
        _posSaver.RestoreLocal();
    }

    public void SetKinematic(bool kinematic) {
        _body.isKinematic = kinematic;
        // Scales the stored displacement by 50 to get a per-second velocity when calls come 50
        // times per second: 0.1 units per call becomes 5 units per second.
        _body.velocity = _currentVelocity * 50;
    }
}
