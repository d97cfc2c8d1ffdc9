/*
 * Flips every Flippable under this object together along flipDirection. Init must run before Flip.
 * SetDirection flips only when dir differs from the current direction, which starts at 1 and
 * alternates with -1.
 */
using UnityEngine;

public class Flipper : MonoBehaviour
{
	Flippable[] nodes;
	public bool flipped;
	public Vector2 flipDirection = Vector2.left;

	int currentDirection = 1;

	public void Init()
	{
		nodes = GetComponentsInChildren<Flippable>();
	}

	public void Flip()
	{
		flipped = !flipped;

		for (int i = 0; i < nodes.Length; i++)
		{
			nodes[i].Flip(flipDirection);
		}

		currentDirection *= -1;
	}

	public bool SetDirection(int dir)
	{
		if (currentDirection != dir)
		{
			Flip();
			return true;
		}

		return false;
	}
}
