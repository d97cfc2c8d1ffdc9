/*
 * Lays an endless road from pooled tiles, placing each one at the previous tile's connector. Awake
 * puts the first tile 50 units ahead of the camera and chains two more after it. Update adds one
 * tile per frame while the road ends within 100 units of the camera; for example, with the camera
 * at z 0 and the last connector at z 90, a tile is added.
 */
using UnityEngine;

public class RoadGenerator : MonoBehaviour {

  // References
  public Tile tile;
  public Obstacle[] obstacles;

  // Properties
  private Pool<Tile> tilePool;
  private Tile lastTile;

  // ----------------------------------------------
  void Awake() {
    // Initialize pool
    tilePool = new Pool<Tile>( this.tile, 10 );
    // The template is hidden so that it is not itself part of the road.
    this.tile.gameObject.SetActive( false );
    IPoolable<Tile> first = tilePool.Pick();

    // Spawn first tile
    lastTile = first.Object;
    first.Object.Spawn( new Vector3( 0, 0,
      Camera.main.transform.position.z + 50 ) );

      SpawnTile( 0 );
      SpawnTile( 0 );
  }


  // ----------------------------------------------
  private void SpawnTile( int obstacles ) {
    IPoolable<Tile> tile = tilePool.Pick();
    tile.Object.Spawn( lastTile.connector.position );
    lastTile = tile.Object;
  }

  // ----------------------------------------------
  void Update() {
    // Check if player is near end of current road
    if( Camera.main.transform.position.z + 100 > lastTile.connector.position.z ) {
      SpawnTile(Random.Range(1, 3));
    }
  }
}
