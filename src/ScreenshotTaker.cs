/*
 * Renders this camera into a square temporary render texture and copies that image into a caller's
 * texture. TakeScreen activates the object and starts a coroutine that runs the before-callback,
 * waits for end of frame, renders, reads the pixels, passes the texture on, runs the
 * after-callback and deactivates the object again. The caller's texture should come from
 * CreateSnapShot so its size matches resWidth.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenshotTaker : MonoBehaviour
{
  private Camera cam;
  private RenderTexture rt;
  private int resWidth = 2550;

  private void Awake()
  {
    cam = GetComponent<Camera>();
    resWidth = Screen.width;
    // The side is the screen width capped at 512, so a 1080-wide screen gives a 512×512 target.
    resWidth = Mathf.Clamp(resWidth, 0, 512);
    rt = RenderTexture.GetTemporary(resWidth, resWidth, 24);
    cam.targetTexture = rt;
  }

  private void OnDestroy()
  {
    // Returns the temporary texture taken in Awake.
    RenderTexture.ReleaseTemporary(rt);
  }

  public Texture2D CreateSnapShot()
  {
    resWidth = Screen.width;
    resWidth = Mathf.Clamp(resWidth, 0, 512);
    return new Texture2D(resWidth, resWidth, TextureFormat.ARGB32, false);
  }

  public void TakeScreen(Texture2D source, Action<Texture2D> textureHandler, Action actionBeforeShot, Action actionAfterShot)
  {
    gameObject.SetActive(true);
    StartCoroutine(SaveScreen(source, textureHandler, actionBeforeShot, actionAfterShot));
  }

  private IEnumerator SaveScreen(Texture2D source, Action<Texture2D> textureHandler, Action actionBeforeShot, Action actionAfterShot)
  {
    actionBeforeShot();

    yield return new WaitForEndOfFrame();
    cam.Render();

    RenderTexture.active = rt;
    source.ReadPixels(new Rect(0f, 0f, resWidth, resWidth), 0, 0);
    source.Apply();

    textureHandler(source);

    actionAfterShot();

    gameObject.SetActive(false);
  }
}
