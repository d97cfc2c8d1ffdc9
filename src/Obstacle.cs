using UnityEngine;

/// <summary>
/// One piece a tile lays out from its layouts: a plain obstacle, a coin, a chest, a launcher or a
/// teleport. obstacleType must match the piece, and its collider (or a child's) gives bounds.
/// </summary>
public class Obstacle : MonoBehaviour {
    public enum Type {
        Obstacle,
        Coin,
        Chest,
        Launcher,
        Teleport
    }

    public Type obstacleType;
    public Material transparentMat;
    public Material defMat;

    /// <summary>
    /// Whether the layout spot it stands on gives way to a teleport when one is due.
    /// </summary>
    public bool replaceWithTeleport { get; private set; }

    public Tile.Cell parentCell { get; set; }

    public Transform cachedTransform { get; private set; }

    public Destructible chest { get; private set; }

    public Coin coin { get; private set; }

    public Launcher launcher { get; private set; }

    public bool m_isVisible { get; protected set; }

    public bool IsVisible {
        get { return m_isVisible; }
    }

    public Bounds bounds {
        get { return _collider.bounds; }
    }

    private Collider _collider;
    private float _height;
    private bool _hiddenByTry;

    public virtual void Init() {
        cachedTransform = transform;
        _height = cachedTransform.position.y;
        _collider = GetComponentInChildren<Collider>();
        chest = this as Destructible;
        launcher = this as Launcher;
        coin = GetComponent<Coin>();
    }

    /// <summary>
    /// Stands on the tile at the layout's tile-local point and turned by its angle, at the height
    /// it had when it was made.
    /// </summary>
    public virtual void Place(Tile tile, ProceduralGround.Layout.LayoutObject layout) {
        replaceWithTeleport = layout.replaceWithTeleport;

        Vector3 pos = tile.CachedTransform.TransformPoint(layout.position);
        pos.y = _height;
        cachedTransform.position = pos;
        cachedTransform.rotation = tile.CachedTransform.rotation * Quaternion.Euler(0, layout.angle, 0);
    }

    /// <summary>
    /// A hidden launcher stops firing, and a hidden coin can't be picked up.
    /// </summary>
    public void Hide(bool hide) {
        gameObject.SetActive(!hide);

        if (launcher) launcher.isActive = !hide;
        if (hide && coin) coin.isActive = false;
    }

    /// <summary>
    /// Hides one in two shown obstacles that are farther than sqrt(sqrDist) from the player.
    /// </summary>
    public void TryToHide(Vector3 playerPos, float sqrDist) {
        if (gameObject.activeSelf && (cachedTransform.position - playerPos).sqrMagnitude > sqrDist && Random.value < 0.5f) {
            _hiddenByTry = true;
            Hide(true);
        }
    }

    /// <summary>
    /// Shows again what TryToHide hid, once it is as far from the player.
    /// </summary>
    public void ShowBack(Vector3 playerPos, float sqrDist) {
        if (_hiddenByTry && (cachedTransform.position - playerPos).sqrMagnitude > sqrDist) {
            _hiddenByTry = false;
            Hide(false);
        }
    }

    public virtual void SetMaterialTransparent(bool transparent) {
        GetComponent<MeshRenderer>().sharedMaterial = transparent ? transparentMat : defMat;
    }
}
