/*
 * Holds the serialized character roster and copies each character's unlocked and hidden flags to
 * and from saved data arrays. Array slots match roster positions, so the order of the list decides
 * which saved entry each character gets. Init drops one pack's entries, sets each index from its
 * list position, and replaces each prefab with an inactive scene instance. RemoveAds stores a
 * single unlocked flag through the same Load and Save pattern.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
public class Database : MonoBehaviour
{
	[SerializeField]
	private List<Character> _charachters = new List<Character>();
	public List<Character> charachters{
		get{
			return _charachters;
		}
	}
	public VoxelSelector selector;
	public RemoveAds removeads;
	/// <summary>
	/// Drops characters flagged remove, then resizes the array to the roster count. For example,
	/// with 5 saved entries and 7 characters, slots 0 to 4 load into characters and slots 5 and 6
	/// are built from the characters' current flags. With 9 saved entries, the last two are cut
	/// off. Resize allocates a new array, so callers must keep the returned array.
	/// </summary>
	public Character.Data[] LoadCharacters(Character.Data[] data){
		_charachters.RemoveAll(c => c.remove);
		int dataLen = data.Length;
		if(_charachters.Count != data.Length)
			System.Array.Resize(ref data, _charachters.Count);
		for(int i = 0; i < _charachters.Count; i++){
			if(i < dataLen)
				_charachters[i].Load(data[i]);
			else
				data[i] = new Character.Data(){hidden = _charachters[i].hidden, unlocked = _charachters[i].unlocked};
		}
		return data;
	}
	
	/// <summary>
	/// Needs an array at least as long as the roster with no null entries, such as the one
	/// LoadCharacters returns. Each Data object is updated in place.
	/// </summary>
	public Character.Data[] SaveCharacters(Character.Data[] data){
		for(int i = 0; i < _charachters.Count; i++){
			data[i] = _charachters[i].Save(data[i]);
		}
		return data;
	}
	public void Init(){
		charachters.RemoveAll(c=> c.productID == "com.ixnolix.games.twistyboard.halloweenPack");
		for(int i = 0; i < _charachters.Count; i++){
			_charachters[i].index = i;
			// Rewrites the old ID prefix so every product ID uses the current one.
			_charachters[i].productID = _charachters[i].productID.Replace("com.LorvoRix.TwistyBoard", "com.ixnolix.games.twistyboard");
			// The asset reference is replaced by its clone, so a second Init call would clone the
			// clone.
			_charachters[i].prefab = Instantiate(_charachters[i].prefab);
			var board = _charachters[i].prefab.transform.FindChild("board");
			// Characters with no child named board keep boardPos unset.
			if(board)
				_charachters[i].boardPos = new RigidbodyPosition(board.GetComponent<Rigidbody>());
			_charachters[i].prefab.SetActive(false);
		}
	}
}
[System.Serializable]
public class Character : Purchaser.GameProduct, VoxelObject
{
	public string name;
	public bool remove;
	public GameObject prefab;
	public GameObject preview;
	public Material lockedMat;
	public string productID;
	[HideInInspector]
	public int index;
	public int order;
	public bool special;
	public bool random;
	public bool unlocked;
	public bool hidden;
	public bool halloweenPack;
	public bool halloween;
	public bool packAll;
	public RigidbodyPosition boardPos;
	public int Order{
		get{return order;}
	}
	public UnityEngine.GameObject Prefab{
		get{return prefab;}
	}
	public UnityEngine.GameObject Preview{
		get{return preview;}
	}
	public UnityEngine.Material LockedMat{
		get{return lockedMat;}
	}
	public bool Unlocked{
		get{return unlocked;}
	}
	public void Load(Data data){
		unlocked = data.unlocked;
		hidden = data.hidden;
	}
	
	public Data Save(Data data){
		data.unlocked = unlocked;
		data.hidden = hidden;
		return data;
	}
	public bool Hidden{
		get{
			return hidden;
		}
	}
	public int Index{
		get{
			return index;
		}
	}
	public string ProductID{
		get{
			return productID;
		}
	}
	[System.Serializable]
	public class Data{
		public bool unlocked;
		public bool hidden;
	}
}
[System.Serializable]
public class RemoveAds : Purchaser.GameProduct
{
	public int index;
	public string name;
	public string productID;
	public bool unlocked;
	public int Index{
		get
		{
			return index;
		}
	}
	public bool Unlocked{
		get{
			return unlocked;
		}
	}
	public void Load(Data data){
		unlocked = data.unlocked;
	}
	
	public Data Save(Data data){
		data.unlocked = unlocked;
		return data;
	}
	public string ProductID{
		get{
			return productID;
		}
	}
	[System.Serializable]
	public class Data{
		public bool unlocked;
	}
}
