/*
 * Ground tile with a 4×4 grid of cells used to place obstacles. BuildGrid needs the transform
 * cached by Init and fills the cells in local space. The random-cell methods pick unoccupied
 * cells, optionally far from and ahead of the player. ShuffleObstacles places the current theme's
 * pooled obstacles by a randomly chosen layout. No method in this class clears a cell's occupied
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tile : MonoBehaviour {

    public Transform connector;

	public int theme;
    public int layout;

    private Transform _cachedTransform;
    private MeshRenderer _rend;
    public int x;
    public int z;

	public bool empty;

    public List<Obstacle> attachedObstacles = new List<Obstacle>();

    private Cell[] _grid;

    public Cell[] grid {
        get { return _grid; }
    }

    public ProceduralGround.LayoutGroup[] groups { get; set; }

    public MeshRenderer meshRenderer {
        get { return _rend; }
    }

    private Vector3 _zeroPos;

    public ProceduralGround.LayoutGroup currentGroup {
        // Indexed by the current theme number, so groups needs an entry for every theme index.
        get { return groups[Game.Environment.proceduralGround.currentTheme]; }
    }

    public Transform CachedTransform {
        get {
            return _cachedTransform;
        }
    }

    public void SetMaterial(Material mat) {
        _rend.sharedMaterial = mat;
    }

    public void Spawn(Vector3 pos) {
        transform.position = pos;
    }

    public void Init() {
        _cachedTransform = transform;
        _rend = GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// Marks the cell taken as a side effect and converts its local point to world space.
    /// </summary>
    public Vector3 GetCellPoint(Cell cell)
    {
        cell.occupied = true;
        return CachedTransform.TransformPoint(cell.point);
    }

    public Vector3 GetCellPointAwayFromPlayer(Cell cell)
    {
        cell.occupied = true;

        var point = CachedTransform.TransformPoint(cell.point); // world space...

        point.y = 0;

        var playerPos = Game.Player.cachedTransform.position;
        // One direction from ColliderUtility.RandomDirection is taken before the loop and added on
        // every step.
        var dirToBody = ColliderUtility.RandomDirection(5f);

        // Squared threshold so it can be compared with SqrMagnitude without a square root.
        var minDist = Game.Environment.camSize.y * Game.Environment.camSize.y;

        // Pushes the point along that direction until it is at least camSize.y from the player.
        // The point's y was zeroed, but the player's y still counts in the distance.
        while (Vector3.SqrMagnitude(point - playerPos) < minDist)
        {
            point += dirToBody;
        }

        return point;
    }

    /// <summary>
    /// Redraws until it finds an unoccupied cell. After 101 redraws it logs the tile name and
    /// returns the last pick even if that cell is occupied, so a full grid still yields a cell.
    /// </summary>
    public Cell GetRandomFreeCell() {
        Cell c = grid.Random();

        int i = 0;
        while (c.occupied) {
            i++;
            c = grid.Random();

            if (i > 100) {
                Debug.Log(name);
                break;
            }
        }

        return c;
    }

    public Cell GetRandomFreeCellAwayFromPlayer() {
        Cell c = grid.Random();

        int i = 0;
        var playerPos = Game.Player.cachedTransform.position;
        var minDist = Game.Environment.camSize.y * Game.Environment.camSize.y;
        // Also rejects cells closer than camSize.y to the player, measured as full 3D distance in
        // world space.
        while (c.occupied || (CachedTransform.TransformPoint(c.point) - playerPos).sqrMagnitude < minDist) {
            i++;
            c = grid.Random();

            if (i > 100) {
                Debug.Log(name);
                break;
            }
        }

        return c;
    }

    public Cell GetRandomFreeCellAwayFromPlayerOnTop()
    {
        Cell c = grid.Random();

        int i = 0;
        var playerPos = Game.Player.cachedTransform.position;
        var minDist = Game.Environment.camSize.y * Game.Environment.camSize.y;
        // Adds one more rule: the cell's world z must be at least the player's z.
        while (c.occupied || (CachedTransform.TransformPoint(c.point) - playerPos).sqrMagnitude < minDist || CachedTransform.TransformPoint(c.point).z < playerPos.z)
        {
            i++;
            c = grid.Random();

            if (i > 100)
            {
                Debug.Log(name);
                break;
            }
        }

        return c;
    }

    /// <summary>
    /// Returns the tile to the local position captured by BuildGrid.
    /// </summary>
    public void ResetPos() {
        CachedTransform.localPosition = _zeroPos;
    }

    /// <summary>
    /// Uses the same retry limit as GetRandomFreeCell, then links the cell and the obstacle, places
    /// the obstacle, and gives it one of four diagonal yaw angles.
    /// </summary>
    private void AttachObstacleToGrid(Obstacle o) {
        Cell c = _grid.Random();

        int i = 0;
        while (c.occupied) {
            i++;
            c = _grid.Random();

            if (i > 100) {
                Debug.Log(name);
                break;
            }
        }
        c.occupied = true;
        o.parentCell = c;
        // GetCellPointAwayFromPlayer marks the cell occupied again and moves the point away from
        // the player before the obstacle is placed there.
        o.cachedTransform.position = GetCellPointAwayFromPlayer(c);
        int angle = 0;
        // Random.Range with int bounds excludes the maximum, so the result is 0 to 3 and one case
        // always applies.
        switch(Random.Range(0, 4))
        {
            case 0:
                angle = 45;
                break;
            case 1:
                angle = -45;
                break;
            case 2:
                angle = 135;
                break;
            case 3:
                angle = -135;
                break;
        }
        o.cachedTransform.eulerAngles = new Vector3(0, angle, 0);
    }

    public void AttachObstacles(Obstacle[] obstacles, int count) {
        // Replaces the list, so obstacles attached earlier are no longer tracked here but are not
        // destroyed.
        attachedObstacles = new List<Obstacle>();

        for (int i = 0; i < count; i++) {

            Obstacle o = Instantiate<Obstacle>(obstacles.Random());
            o.Init();
            // Parented so it moves with the tile; its world position is set afterwards.
            o.cachedTransform.SetParent(CachedTransform);
            AttachObstacleToGrid(o);

            attachedObstacles.Add(o);
        }
    }

    /// <summary>
    /// Both axes use the mesh's x extent. For example, with halfSize 5 the step is 2.5 and the cell
    /// centers fall at −3.75, −1.25, 1.25 and 3.75 on each axis.
    /// </summary>
    public void BuildGrid(float scale)
    {
        var size = 4;
        _grid = new Cell[size * size];

        var halfSize = GetComponent<MeshFilter>().sharedMesh.bounds.extents.x;
        var step = halfSize * 2 / (size);

        int index = 0;

        // Captures the current local position as the target for ResetPos.
        _zeroPos = CachedTransform.localPosition;

        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                // Cell index is x*4 + y, and each point is the center of its square in local
                // space.
                _grid[index] = new Cell(new Vector3(x * step - halfSize + step / 2, 0, y * step - halfSize + step / 2), step);
                index++;
            }
        }
    }

    public void ShuffleObstacles() {
        if (empty) {
            Game.Environment.HideStartLaunchers();
        }

        // Picks a random layout from the current theme's group; Range with int bounds never
        // returns Count.
        int theme = Game.Environment.proceduralGround.currentTheme;
        var group    = this.groups[theme];

        layout = Random.Range(0, group.layouts.Count);

        var chosenLayout = group.layouts[layout];
        for (int i = 0; i < chosenLayout.objects.Length; i++)
        {
            ProceduralGround.Layout.LayoutObject data = chosenLayout.objects[i];

            // Pool entry i pairs with layout object i, so the pool needs at least as many entries
            // as the largest layout.
            Obstacle g = group.pool[i];

            if (g.obstacleType == Obstacle.Type.Coin)
            {
                g.coin.reset();
                g.coin.isActive = true;

            }
            else if (g.obstacleType == Obstacle.Type.Chest)
            {
                g.chest.reset();
                // Chests stay hidden while the score is below 10.
                g.Hide(Game.score < 10);
            }
            else if(g.obstacleType == Obstacle.Type.Launcher)
            {
                g.launcher.ResetRadius();
            }

            // When a teleport may appear and no power-up is on, teleport obstacles are shown and
            // entries marked replaceWithTeleport are hidden; otherwise it is the reverse. An entry
            // matching both checks ends up in the state set by the later one.
            if (Game.Environment.isReadyToTeleport && !Game.Environment.isPowerUpEnabled)
            {
                if (g.obstacleType == Obstacle.Type.Teleport)
                {
                    g.gameObject.SetActive(true);
                }

                if (data.replaceWithTeleport)
                {
                    g.gameObject.SetActive(false);
                }
            }
            else
            {
                if (g.obstacleType == Obstacle.Type.Teleport)
                {
                    g.gameObject.SetActive(false);
                }

                if (data.replaceWithTeleport)
                {
                    g.gameObject.SetActive(true);
                }
            }

            // Placement happens after the visibility changes above.
            g.Place(this, data);

            if (g.obstacleType == Obstacle.Type.Obstacle)
            {
                // Below a score of 15, plain obstacles whose layout entry allows it are hidden.
                if (Game.score < 15 && data.canBeHidden)
                    g.Hide(true);
            }
        }
    }

    /// <summary>
    /// point is local to the tile, and step is the side length of the cell's square.
    /// </summary>
    public class Cell {
        public Vector3 point;
        public bool occupied;
        public float step;

        public Cell(Vector3 point, float step) {
            this.point = point;
            occupied = false;
            this.step = step;
        }
    }
    [System.Serializable]
    public class LayoutPoint {
        public int objectIndex;
        public Vector3 point;
    }

    [System.Serializable]
    public class Layout {
        public int index;
    }
}
