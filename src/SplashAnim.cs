/*
 * On start, activates the Logo and Text children after a zero-second wait, then plays the attached
 * AudioSource a quarter second later.
 */
using UnityEngine;
using System.Collections;

public class SplashAnim : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(SetAnime());
	}


	void Update ()
	{
	
	
	}
	IEnumerator SetAnime(){

		yield return new WaitForSeconds(0f);

		transform.FindChild ("Logo").gameObject.SetActive (true);
		transform.FindChild ("Text").gameObject.SetActive (true);
		yield return new WaitForSeconds (0.25f);
		GetComponent<AudioSource> ().Play ();
	}

}
