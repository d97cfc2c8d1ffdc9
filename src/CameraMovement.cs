/*
 * Drives an orthographic camera's zoom. SetSize sets a target that Update eases toward each frame
 * and reports through onSizeChange as world width and height, and the frustum planes are
 * recalculated every frame for IsVisible. Init must run first to cache the camera and record the
 * default size.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

    public float smoothDamp = 0.3f;
    public float zoomSpeed = 10f;
    public float minX, maxX;
    public readonly GameEvent<Vector2> onSizeChange = new GameEvent<Vector2>();
    public Vector3 camPosition {
        get { return _transform.position; }
    }

    public Camera Camera {
        get { return _cam; }
    }

    /// <summary>
    /// Width is orthographicSize times aspect times 2, so size 5 at aspect 1.6 gives 16 by 10; the
    /// z component is dropped when converting to Vector2.
    /// </summary>
    public static Vector2 cameraSize {
        get {
            Camera cam = Camera.main;
            return new Vector3(cam.orthographicSize * cam.aspect * 2, cam.orthographicSize * 2, 0);
        }
    }

    public float size {
        get { return targetSize; }
    }

    private Transform _transform;
    private Vector3 _vel;
    private Camera _cam;
    private float _camWidth;
    private float targetSize;
    private float currentSize;
    public Vector3 groundBounds;
    private float distanceToGround;
    private Vector2 _savedSize;

    private Vector3 _groundCenter;
    private Vector3[] corners;
    private Bounds _bounds;

    public MeshFilter cube;

    private Plane[] CachedPlanes = new Plane[6];

    private float defSize;

    public void Init() {
        _cam = GetComponent<Camera>();
        _camWidth = _cam.orthographicSize * _cam.aspect;
        _transform = transform;
        _savedSize = new Vector3(_cam.orthographicSize * _cam.aspect * 2, _cam.orthographicSize * 2, 0);
        SetSize(_cam.orthographicSize);
        defSize = _cam.orthographicSize;
    }

    public void MoveDepth(float depth) {
        _transform.position += _transform.forward * depth;
    }

    /// <summary>
    /// Tests against the planes from the latest Update, so results lag any camera move made later
    /// in the same frame.
    /// </summary>
    public bool IsVisible(Bounds bounds) {
        return GeometryUtility.TestPlanesAABB(CachedPlanes, bounds);
    }

    public void Shake() {
    }

    public void SetSize(float size) {
        this.targetSize = size;
    }

    /// <summary>
    /// currentSize is left unchanged, so the next Update still runs one step, which keeps the new
    /// size and raises onSizeChange.
    /// </summary>
    public void ForceSetSize(float size) {
        this.targetSize = size;
        _cam.orthographicSize = size;
    }

    public void SetDefSize() {
        this.targetSize = defSize;
    }

    public void SetDefSizeImmediatly() {
        this.targetSize = defSize;
        _cam.orthographicSize = defSize;
    }

    private void Update() {


        if (!Game.Environment.proceduralGround.teleporting) {
            if (targetSize != currentSize) {
                // Eases by a fraction each frame: from 5 toward 10 with zoomSpeed 10 and a 0.016
                // second frame, the factor is 0.16 and the size becomes 5.8.
                float size = Mathf.Lerp(_cam.orthographicSize, targetSize, zoomSpeed * Time.deltaTime);
                _cam.orthographicSize = size;
                currentSize = size;
                _savedSize = new Vector3(size * _cam.aspect * 2, size * 2, 0);
                onSizeChange.RaiseEvent(_savedSize);
            }
        }

        GeometryUtilityUser.CalculateFrustumPlanes(_cam, ref CachedPlanes);
    }

    /// <summary>
    /// b counts as inside when it overlaps _bounds along x and lies strictly within _bounds along
    /// z; y is ignored.
    /// </summary>
    public bool IsInside(Bounds b) {
        float bLeft = _bounds.center.x - _bounds.extents.x;
        float bRight = _bounds.center.x + _bounds.extents.x;
        float bTop = _bounds.center.z + _bounds.extents.z;
        float bBottom = _bounds.center.z - _bounds.extents.z;

        if (b.center.x + b.extents.x > bLeft && b.center.x - b.extents.x < bRight && b.center.z + b.extents.z < bTop && b.center.z - b.extents.z > bBottom)
            return true;
        return false;
    }

    public void SetTarget(Vector3 target) {
        target.z = _transform.position.z;
        target.x = Mathf.Clamp(target.x, minX - _camWidth, _camWidth + maxX);
    }
}
