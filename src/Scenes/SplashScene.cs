/*
 * Scene 0, "Splash": SplashAnim's logo and text, its sound, and the animation whose end calls
 * Splash.LoadMainScene.
 */
using UnityEngine;

public static class SplashScene
{
	public const float ANIMATION_LENGTH = 2f;

	public static void Build()
	{
		SceneKit.Node("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		RectTransform canvas = SceneKit.Rect("Canvas", null, Screen.width, Screen.height);
		canvas.gameObject.AddComponent<Canvas>();

		GameObject splash = SceneKit.Rect("Splash", canvas, Screen.width, Screen.height).gameObject;
		SceneKit.Picture("Logo", splash.transform, 400f, 400f).gameObject.SetActive(false);
		SceneKit.Label("Text", splash.transform, "PRESENTS").gameObject.SetActive(false);
		AudioSource audio = splash.AddComponent<AudioSource>();
		audio.clip = SceneKit.Silence("splash", 1.5f);
		audio.playOnAwake = false;
		splash.AddComponent<SplashAnim>();
		splash.AddComponent<Splash>();
		splash.AddComponent<Animator>().AddClipEvent(null, ANIMATION_LENGTH, "LoadMainScene");
	}
}
