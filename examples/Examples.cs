/*
 * The library examples: one scene each for the UI kit and the loose gameplay components, loaded
 * with `--scene NAME`.
 */
public static class Examples
{
	public static void Register()
	{
		UnityEngine.SceneManagement.SceneManager.RegisterScene("UIKit", UIKitScene.Build);
		UnityEngine.SceneManagement.SceneManager.RegisterScene("Components", ComponentsScene.Build);
	}
}
