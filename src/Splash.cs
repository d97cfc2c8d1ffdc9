/*
 * Waits one second after LoadMainScene is called, then loads the scene named MainScene from a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour 
{

	public void Start () 
	{

	}
	

	public void LoadMainScene()
	{
		StartCoroutine(LoadMain());
	}




	IEnumerator LoadMain(){
		yield return new WaitForSeconds(1f);
		SceneManager.LoadScene ("MainScene");
	}
}
