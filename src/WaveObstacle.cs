/*
 * Creates count copies of tilePrefab under this obstacle, placed end to end along local z one
 * collider depth apart and lowered by half its height, then hides the prefab. With a z extent of
 * 0.5, tiles sit at z 0.5, 1.5 and 2.5.
 */
using UnityEngine;

public class WaveObstacle : Obstacle {

    private Transform[] tiles;
    public int count;
    public GameObject tilePrefab;
	public AnimationCurve curve;
	public float maxWidth = 1f;
	public float offset = 5;
	public WaveType type;

    public override void Init()
    {
        base.Init();
        tiles = new Transform[count];
        Bounds b = tilePrefab.GetComponent<Collider>().bounds;
        for (int i = 0; i < count; ++i)
        {
            Transform ob = Instantiate(tilePrefab).transform;
            ob.SetParent(transform);
            ob.localPosition = new Vector3(0, -b.extents.y, (b.extents.z + b.extents.z * i * 2));
            tiles[i] = ob;
        }
        tilePrefab.SetActive(false);
    }

    public enum WaveType
    {
        Sin,
        Tan,
        CustomCurve
    }
}
