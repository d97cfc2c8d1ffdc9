/*
 * A chest obstacle that explodes once when it touches layer 14 or 15. It then hides its renderer
 * and collider, bursts coins, plays chest effects and hides every chest. reset makes it usable
 * again.
 */
using UnityEngine;

public class Destructible : Obstacle
{
	private bool exploded = false;
	private Collider _collider;
	public int coinCount = 10;
	public Mesh christmasMesh;
	private Mesh defaultMesh;
	private MeshRenderer rend;
	private MeshFilter filter;
	public override void Init(){
		filter = GetComponent<MeshFilter>();
		_collider = GetComponent<Collider>();
		rend = GetComponent<MeshRenderer>();
		defaultMesh = filter.sharedMesh;
		base.Init();
	}

	public void reset(){
		exploded = false;
		rend.enabled = true;
		_collider.enabled = true;
		// Theme 6 selects christmasMesh. Any other theme restores the mesh cached in Init.
		filter.sharedMesh = Game.Environment.proceduralGround.currentTheme == 6 ? christmasMesh : defaultMesh;
	}
	public void Explode(){
		// The exploded flag makes repeat collisions do nothing until reset clears it.
		if(exploded) return;
		rend.enabled = false;
		Game.Sound.PauseChest();
		_collider.enabled = false;
		Game.Environment.BurstCoins(cachedTransform.position);
		Game.ParticleManager.chest.Play(cachedTransform.position);
		exploded = true;
		// All chests in the environment list are hidden, this one included.
		foreach(Obstacle ob in Game.Environment.allChests){
			ob.Hide(true);
		}
	}
	void OnCollisionEnter(Collision coll){
		if(coll.gameObject.layer == 14 || coll.gameObject.layer == 15)
			Explode();
	}
}
