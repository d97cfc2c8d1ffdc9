/*
 * Generic static holder for one ScriptableObject, null until SetIntance assigns it.
 */
using UnityEngine;

public abstract class EditorSettings<T> : ScriptableObject where T : ScriptableObject{
	private static T _instance;
	public static void SetIntance(T ins){
		_instance = ins;
	}
	public static T Instance{
		get{return _instance;}
	}
}
