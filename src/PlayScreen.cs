/*
 * Sets up the panel through the base Init, then calls two empty hooks.
 */
using UnityEngine;
using ZALTANO;

public class PlayScreen : ZALTANOPanel
{
	public override void Init()
	{
		base.Init();
		BindTramsforms();
		AddListeners();
	}

	void BindTramsforms()
	{
	}

	void AddListeners()
	{
	}
}
