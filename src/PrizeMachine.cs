/*
 * Drives the prize reveal. Init builds one hidden preview per character; Open shows the machine
 * and shifts the camera; StartAnimation fires the animator and stores a callback that Pop later
 * invokes. StartPopping shows the won preview and runs a coroutine that zooms in, flashes white,
 * hides the machine and spins the prize without end. Close hides everything and shifts the camera
 * back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrizeMachine : MonoBehaviour
{
	Animator anim;

	public MeshFilter characterMeshFilter;
	public GameObject background;
	public ParticleSystem confetti;
	public float charScale = 2.3f;
	public float minSpinSpeed = 10;
	public float spinSpeed = 10;
	float currentSpinSpeed;

	System.Action onPop;
	Vector3 startPos;
	Transform charTransform;

	List<GameObject> prizes = new List<GameObject>();

	public void Init()
	{
		charTransform = characterMeshFilter.transform;
		startPos = transform.localPosition;
		anim = GetComponent<Animator>();

		for (int i = 0; i < Game.DB.charachters.Count; i++)
		{
			var c = Instantiate(Game.DB.charachters[i].Preview);
			c.SetActive(false);
			// Named by ProductID so StartPopping can find it by name; if no preview matches, Find
			// returns null and SetActive throws.
			c.name = Game.DB.charachters[i].ProductID;
			prizes.Add(c);
		}
	}

	public void Open()
	{
		transform.localPosition = startPos;
		background.SetActive(true);
		gameObject.SetActive(true);
		anim.SetTrigger("reset");
		confetti.gameObject.SetActive(true);
		// Open moves the camera depth by -100 and Close by +100, so the two calls must pair up or
		// the depth drifts.
		Game.Camera.MoveDepth(-100);
		Game.UI.ShowBars(false);
	}

	public void Close()
	{
		background.SetActive(false);
		confetti.gameObject.SetActive(false);
		gameObject.SetActive(false);
		characterMeshFilter.gameObject.SetActive(false);
		Game.Camera.MoveDepth(100);

		charTransform.gameObject.SetActive(false);
	}

	public void StartAnimation(System.Action onPop)
	{
		this.onPop = onPop;
		anim.SetTrigger("start");
	}

	public void Pop()
	{
		onPop();
	}

	public void StartPopping(Character character)
	{
		var prize = prizes.Find(pr=>pr.name == character.ProductID);
		prize.SetActive(true);
		prize.transform.position = characterMeshFilter.transform.position;
		charTransform = prize.transform;

		StartCoroutine(Popping());
	}

	IEnumerator Popping()
	{
		currentSpinSpeed = spinSpeed;

		var cam = Game.Camera;

		// Shrinks the size by 55 per second until it is 1 or less: starting from 5, this takes
		// about 4/55 ≈ 0.07 s.
		while (cam.Camera.orthographicSize > 1f)
		{
            cam.ForceSetSize(cam.Camera.orthographicSize - Time.deltaTime * 55);
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(-0.5f, 6.1f, -21.7f), Time.deltaTime * 15);
            yield return null;
		}

		Game.UI.backroundImage.color = Color.white;
		Game.UI.backroundImage.gameObject.SetActive(true);
		confetti.Play();
        charTransform.localScale = Vector3.zero;
        characterMeshFilter.gameObject.SetActive(true);
		transform.localPosition += Vector3.up * 1000;

		yield return new WaitForSeconds(0.1f);

		cam.SetDefSizeImmediatly();

		Game.UI.backroundImage.gameObject.SetActive(false);

		// This loop never ends; deactivating the object in Close is what stops it.
		while(true)
		{
			currentSpinSpeed = Mathf.Lerp(currentSpinSpeed, minSpinSpeed, Time.deltaTime * 2);

			charTransform.Rotate(new Vector3(0, Time.deltaTime * currentSpinSpeed, 0), Space.World);
			charTransform.localScale = Vector3.Lerp(charTransform.localScale, new Vector3(charScale,charScale,charScale), Time.deltaTime * 10);

			yield return null;
		}
	}
}
