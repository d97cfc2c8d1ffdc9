/*
 * A singleton that owns an array of decal pools. Instance finds the scene object the first time it
 * is read and calls its Awake directly, so the pools are ready even before Unity runs Awake. The
 * loaded flag stops Init from running on the pools twice.
 */
using UnityEngine;

public class DecalManager : MonoBehaviour
{
	private static DecalManager _instance;
	public static DecalManager Instance{
		get
		{
			if(_instance == null){
				_instance = FindObjectOfType<DecalManager>();
				_instance.Awake();
			}
			return _instance;
		}
	}
	private bool loaded = false;
	public DecalPool[] pools;
	public void ClearAll(){
		for(int i = 0; i < pools.Length; i++){
			pools[i].Clear();
		}
	}
	public DecalPool GetPool(int index){
		return pools[index];
	}
	public void Awake(){
		if(!loaded){
			for(int i = 0; i < pools.Length; i++){
				pools[i].Init();
			}
			_instance = this;
			loaded = true;
		}
	}
}
