/*
 * The build settings: the scenes in build order, each with the code that builds it, and the
 * library examples after them.
 */
using UnityEngine.SceneManagement;

public static class Scenes
{
	public static void Register()
	{
		SceneManager.RegisterScene("Splash", SplashScene.Build);
		SceneManager.RegisterScene("MainScene", MainScene.Build);
		Examples.Register();
	}
}
