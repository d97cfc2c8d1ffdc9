using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The endless ground: a 3 by 3 grid of tiles kept centred on the rider. Each time the rider
/// crosses into another tile, the row or column left behind moves ahead and onTileChange tells
/// which three tiles moved, so that their obstacles are laid out anew.
/// Scene setup fills themes (the worlds in order, each with one or more groups of obstacle prefabs
/// and layouts) and tilePrefab (a Tile with a MeshFilter and a MeshRenderer; its mesh, scaled by
/// the theme's tileScale, is one tile).
/// </summary>
public class ProceduralGround : MonoBehaviour {
    private const int SIZE = 3;

    public List<ThemeContainer> themes = new List<ThemeContainer>();
    public Tile tilePrefab;

    public readonly GameEvent<Tile, Tile, Tile> onTileChange = new GameEvent<Tile, Tile, Tile>();

    public Tile[,] tilePool { get; private set; }

    public int currentTheme { get; private set; }

    public bool teleporting { get; private set; }

    private float _meshSize;
    private float _tileSize;
    private int _centerX;
    private int _centerZ;
    private Tile[] _moved = new Tile[SIZE];

    /// <summary>
    /// A set of obstacles and the layouts that place them: each layout has one object per pool
    /// obstacle, and its object i places pool[i].
    /// </summary>
    [System.Serializable]
    public class LayoutGroup {
        public List<Obstacle> pool = new List<Obstacle>();
        public List<Layout> layouts = new List<Layout>();
    }

    [System.Serializable]
    public class Layout {
        public LayoutObject[] objects = new LayoutObject[0];

        [System.Serializable]
        public class LayoutObject {
            /// <summary>
            /// In the tile's own space; y is not used.
            /// </summary>
            public Vector3 position;
            public float angle;
            public bool replaceWithTeleport;
            public bool canBeHidden;
        }
    }

    public ThemeContainer GetCurrentTheme() {
        return themes[currentTheme];
    }

    /// <summary>
    /// Makes the tiles, each with a copy of one of every theme's groups, and takes the start theme.
    /// </summary>
    public void Init() {
        _meshSize = tilePrefab.GetComponent<MeshFilter>().sharedMesh.bounds.size.x;
        tilePool = new Tile[SIZE, SIZE];

        for (int x = 0; x < SIZE; x++) {
            for (int z = 0; z < SIZE; z++) {
                Tile tile = Instantiate(tilePrefab, transform);
                tile.Init();
                tile.groups = new LayoutGroup[themes.Count];
                for (int t = 0; t < themes.Count; t++) {
                    tile.groups[t] = CopyGroup(themes[t].groups.Random(), t);
                }
                tilePool[x, z] = tile;
            }
        }
        tilePrefab.gameObject.SetActive(false);

        BeginFromStartTheme();
    }

    /// <summary>
    /// -1 (or a theme that doesn't exist) starts each run in a random theme.
    /// </summary>
    public void SetStartTheme(int theme) {
        Game.SaveData.currentWorld = theme;
    }

    public void BeginFromStartTheme() {
        int theme = Game.SaveData.currentWorld;
        if (theme < 0 || theme >= themes.Count) {
            theme = Random.Range(0, themes.Count);
        }
        SetTheme(theme);
    }

    /// <summary>
    /// A new run: the grid gathers round the rider, whose tile is the empty start tile, and every
    /// tile lays out its obstacles.
    /// </summary>
    public void OnPrepare() {
        StopAllCoroutines();
        teleporting = false;
        Game.Player.pauseRide = false;

        LayTiles();
        foreach (Tile tile in tilePool) {
            tile.empty = tile.x == _centerX && tile.z == _centerZ;
        }
        ShuffleAll();
    }

    public void TeleportToTheme(int theme, Teleport teleport) {
        StartCoroutine(Teleporting(theme, teleport));
    }

    /// <summary>
    /// The rider stops while the world around turns into the next one, with its obstacles laid out
    /// anew but for those close by, then rides on.
    /// </summary>
    private IEnumerator Teleporting(int theme, Teleport teleport) {
        teleporting = true;
        Game.Player.pauseRide = true;

        EnvironmentManager env = Game.Environment;
        env.isReadyToTeleport = false;
        env.searchingForTeleport = false;
        env.ResetScoreCounter();
        Game.Sound.PauseTeleport();
        Game.Sound.Play(Game.Sound.teleportEnter, 1f);

        SetTheme(theme);
        ShuffleAll();

        Vector3 playerPos = Game.Player.cachedTransform.position;
        float sqrDist = env.camSize.y * env.camSize.y;
        for (int i = 0; i < env.allObstacles.Count; i++) {
            if ((env.allObstacles[i].cachedTransform.position - playerPos).sqrMagnitude < sqrDist) {
                env.allObstacles[i].Hide(true);
            }
        }

        Game.Sound.PlayMusic(themes[theme].music);
        Game.Sound.SetMusicPitch(themes[theme].musicPith);

        yield return new WaitForSeconds(teleport.timeToStartRiding);

        Game.Player.pauseRide = false;
        teleporting = false;
    }

    private void Update() {
        Vector3 p = transform.InverseTransformPoint(Game.Player.cachedTransform.position) / _tileSize;
        int x = Mathf.RoundToInt(p.x);
        int z = Mathf.RoundToInt(p.z);

        if (x != _centerX) {
            Shift(x > _centerX ? 1 : -1, 0);
        }
        if (z != _centerZ) {
            Shift(0, z > _centerZ ? 1 : -1);
        }
    }

    /// <summary>
    /// Moves the row or column behind the rider one grid length ahead.
    /// </summary>
    private void Shift(int dx, int dz) {
        int moved = 0;
        foreach (Tile tile in tilePool) {
            if (dx != 0 ? tile.x == _centerX - dx : tile.z == _centerZ - dz) {
                tile.x += dx * SIZE;
                tile.z += dz * SIZE;
                PlaceTile(tile);
                ShowGroup(tile);
                _moved[moved++] = tile;
            }
        }
        _centerX += dx;
        _centerZ += dz;

        onTileChange.RaiseEvent(_moved[0], _moved[1], _moved[2]);

        for (int i = 0; i < SIZE; i++) {
            _moved[i].empty = false;
        }
    }

    /// <summary>
    /// Turns and scales the ground for the theme, gives the tiles its ground and the sun its angle,
    /// and shows only the theme's obstacles; its teleports are the environment's.
    /// </summary>
    private void SetTheme(int theme) {
        currentTheme = theme;
        ThemeContainer container = themes[theme];
        List<Teleport> teleports = Game.Environment.allTeleports;
        teleports.Clear();

        transform.rotation = Quaternion.Euler(0, container.euler, 0);
        Game.Environment.sunTransform.eulerAngles = container.sunEuler;
        _tileSize = _meshSize * container.tileScale;

        foreach (Tile tile in tilePool) {
            tile.CachedTransform.localScale = Vector3.one * container.tileScale;
            tile.SetMaterial(container.groundMat);
            for (int t = 0; t < tile.groups.Length; t++) {
                foreach (Obstacle obstacle in tile.groups[t].pool) {
                    obstacle.Hide(t != theme);
                    if (t == theme && obstacle is Teleport) teleports.Add((Teleport)obstacle);
                }
            }
        }
        LayTiles();
    }

    /// <summary>
    /// Centres the grid on the rider's tile.
    /// </summary>
    private void LayTiles() {
        Vector3 p = transform.InverseTransformPoint(Game.Player.cachedTransform.position) / _tileSize;
        _centerX = Mathf.RoundToInt(p.x);
        _centerZ = Mathf.RoundToInt(p.z);

        for (int x = 0; x < SIZE; x++) {
            for (int z = 0; z < SIZE; z++) {
                Tile tile = tilePool[x, z];
                tile.x = _centerX + x - 1;
                tile.z = _centerZ + z - 1;
                PlaceTile(tile);
            }
        }
    }

    private void PlaceTile(Tile tile) {
        tile.Spawn(transform.TransformPoint(new Vector3(tile.x, 0, tile.z) * _tileSize));
    }

    /// <summary>
    /// Shows the tile's obstacles of the current theme before it lays them out, which hides again
    /// what must stay hidden.
    /// </summary>
    private void ShowGroup(Tile tile) {
        foreach (Obstacle obstacle in tile.currentGroup.pool) {
            obstacle.Hide(false);
        }
    }

    private void ShuffleAll() {
        foreach (Tile tile in tilePool) {
            ShowGroup(tile);
            tile.ShuffleObstacles();
        }
    }

    /// <summary>
    /// Copies the group's obstacles for one tile, and lists them with the environment; a copied
    /// teleport leads to the next theme.
    /// </summary>
    private LayoutGroup CopyGroup(LayoutGroup source, int theme) {
        EnvironmentManager env = Game.Environment;
        LayoutGroup group = new LayoutGroup();
        group.layouts = source.layouts;

        foreach (Obstacle prefab in source.pool) {
            Obstacle obstacle = Instantiate(prefab);
            obstacle.Init();
            group.pool.Add(obstacle);

            env.allObstacles.Add(obstacle);
            if (obstacle.chest) env.allChests.Add(obstacle);
            if (obstacle.launcher) env.launchers.Add(obstacle.launcher);
            if (obstacle.coin) env.coinPool.Add(obstacle.coin);

            Teleport teleport = obstacle as Teleport;
            if (teleport) teleport.theme = (theme + 1) % themes.Count;
        }
        return group;
    }
}
