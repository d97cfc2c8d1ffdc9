/*
 * Bundles a scene-wide helper component with static utilities for a Unity 2D or UI game:
 * screen-to-world cursor conversion, Physics2D point and circle queries that return components,
 * angle wrapping, random picks, number and time formatting, and coroutine launchers. Awake records
 * the one instance in main, resets the shared unit vector and cursor plane, and finds an optional
 * "fps" text child. Update then averages frame rate over updateInterval and, when enabled, keeps
 * reapplying the inspector time scale. The cursor helpers share static scratch state (plane, ray,
 * distance, mousePos), so MovePlaneZ or TouchToWorld changes the depth that later perspective
 * GetMouse calls project onto. The coroutine methods are instance methods and run on main, so they
 * stop if that object is disabled or destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InterfaceUtilily : MonoBehaviour {
    #region Switches
    /// <summary>
    /// Static delegate; no method shown here raises or clears it.
    /// </summary>
    public static Sender<bool> onSwitchButton;
    #endregion

    #region Event classes
    /// <summary>
    /// Static event that outlives scene objects, so OnDestroy and RemoveMouseScroll set it to null
    /// to drop every subscriber at once.
    /// </summary>
    public static event MouseScroll onMouseScroll;
    #endregion

    #region Statics

    /// <summary>
    /// True on any frame where the scroll axis is nonzero, in either direction.
    /// </summary>
    public static bool scrollingWheel {
        get {
            return Input.GetAxis("Mouse ScrollWheel") != 0f;
        }
    }

    /// <summary>
    /// Reads EventSystem.current, so a scene without an EventSystem has no object to query here.
    /// </summary>
    public static bool onGUI {
        get {
            return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }
    }

    /// <summary>
    /// Set in Awake; with several instances, the last one to wake wins.
    /// </summary>
    private static InterfaceUtilily _main;

    public static Transform cursorObject { get; set; }

    #endregion

    #region Gets/Sets

    /// <summary>
    /// Filled in Awake from this object's own RectTransform, so it is null unless the component
    /// sits on a UI object such as the canvas.
    /// </summary>
    public RectTransform mainCanvasRect { get; set; }

    public static InterfaceUtilily main {
        get {
            return _main;
        }
    }

    #endregion

    #region PublicVars

    /// <summary>
    /// Returns (1,1,1) once any instance has run Awake, and the zero vector before that.
    /// </summary>
    public static Vector3 standartVector3 {
        get {
            return _standartVector3;
        }
    }
    public static bool clampedDrag { get; set; }
    /// <summary>
    /// Chooses the source GetMouse reads: Touch uses the first touch, Mouse the mouse position.
    /// </summary>
    public static InputModule currentInput { get; set; }
    public AudioClip clickSound { get; set; }

    /// <summary>
    /// Applied only when changeTimeScale is set, and Awake resets it to 1, so the serialized value
    /// is overwritten at startup.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    private float _timeScale = 1;
    public float timeScale {
        get { return _timeScale; }
        set { _timeScale = value; }
    }

    /// <summary>
    /// Average of the per-frame rate 1/unscaledDeltaTime across one interval, not frames divided by
    /// elapsed time.
    /// </summary>
    public static float fps { get; private set; }

    /// <summary>
    /// Seconds between fps updates; timeleft starts at 0, so the first frame publishes at once.
    /// </summary>
    public float updateInterval = 0.5F;
    #endregion

    #region Privates

    private static Vector3 _standartVector3;
    [SerializeField]
    private bool changeTimeScale;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    /// <summary>
    /// Static, so every instance writes to the text found by the last Awake; null when no "fps"
    /// child exists.
    /// </summary>
    private static Text fpsText;
    #endregion

    /// <summary>
    /// Initializes the statics every other helper depends on; GetMouse and the coroutine methods
    /// assume this has run.
    /// </summary>
    private void Awake() {
        _standartVector3 = new Vector3(1, 1, 1);
        _main = GetComponent<InterfaceUtilily>();
        // Cursor plane faces along Z through the origin; MovePlaneZ later shifts its depth.
        plane = new Plane(Vector3.forward, new Vector3(0, 0, 0));
        mainCanvasRect = GetComponent<RectTransform>();
        Transform child = transform.FindChild("fps");
        fpsText = child != null ? child.GetComponent<Text>() : null;
        _timeScale = 1f;
    }

    private void OnDestroy() {
        onMouseScroll = null;
    }

    /// <summary>
    /// Uses unscaled time so the FPS reading stays correct when the time scale is 0 or slowed.
    /// </summary>
    private void Update() {
        timeleft -= Time.unscaledDeltaTime;
        accum += 1F / Time.unscaledDeltaTime;
        frames++;
        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0) {
            // Example: three frames at 0.02, 0.025 and 0.02 s add 50+40+50, so fps becomes 140/3,
            // about 46.7.
            fps = accum / frames;
            if (fpsText)
                fpsText.text = "" + fps;
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
        if (changeTimeScale) {
            // Reapplied every frame, so while changeTimeScale is on, any other SetTimeScale call
            // lasts for one frame only.
            SetTimeScale(_timeScale);
        }
    }

    #region Statics
    /// <summary>
    /// Shared by GetMouse, TouchToWorld and MovePlaneZ; the depth set by the last MovePlaneZ
    /// applies to all later raycasts.
    /// </summary>
    private static Plane plane;
    /// <summary>
    /// Scratch values reused by every cursor conversion, so results must be copied before the next
    /// call.
    /// </summary>
    private static Ray ray = new Ray();
    private static float distance;
    private static Vector3 mousePos;

    /// <summary>
    /// Linear map between two ranges, e.g. 5 from [0,10] to [0,100] gives 50; equal from1 and to1
    /// divide by zero.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2) {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    /// <summary>
    /// Treats value as a 0..1 fraction of [from,to], e.g. 0.25 over [10,20] gives 12.5.
    /// </summary>
    public static float Remap(float value, float from, float to) {
        return value * (to - from) + from;
    }

    public static void PauseEditor() {
    }

    public static string RusEncoding(string text) {
        return string.Empty;
    }

    public static string ConvertLoRelativePath(string absolutepath) {
        // Drops the Application.dataPath prefix and prepends "Assets", so the input must start
        // with dataPath, e.g. dataPath + "/Art/a.png" becomes "Assets/Art/a.png".
        return "Assets" + absolutepath.Substring(Application.dataPath.Length);
    }

    /// <summary>
    /// Hue rotation through a luma/chroma matrix: the .299/.587/.114 terms keep brightness, and vsu
    /// and vsw rotate the chroma by H degrees, scaled by saturation S and value V. With H=0, S=1
    /// and V=1, vsu is 1 and vsw 0, so each channel maps to itself; alpha is always passed through.
    /// </summary>
    public static Color TransformHSV(Color input, float H, float S, float V) {
        float vsu = V * S * Mathf.Cos(H * Mathf.PI / 180);
        float vsw = V * S * Mathf.Sin(H * Mathf.PI / 180);
        Color result = new Color();
        result.r = (.299f * V + .701f * vsu + .168f * vsw) * input.r
            + (.587f * V - .587f * vsu + .330f * vsw) * input.g
            + (.114f * V - .114f * vsu - .497f * vsw) * input.b;
        result.g = (.299f * V - .299f * vsu - .328f * vsw) * input.r
            + (.587f * V + .413f * vsu + .035f * vsw) * input.g
            + (.114f * V - .114f * vsu + .292f * vsw) * input.b;
        result.b = (.299f * V - .300f * vsu + 1.25f * vsw) * input.r
            + (.587f * V - .588f * vsu - 1.05f * vsw) * input.g
            + (.114f * V + .886f * vsu - .203f * vsw) * input.b;
        result.a = input.a;
        return result;
    }

    /// <summary>
    /// Without translation, plain clamping to [min,max]. With translation the range wraps past 360
    /// (min &gt; max), and only angles in the gap between max and min move, to the nearer bound:
    /// min 300, max 60, angle 100 gives 200 &gt; 40, so 60.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max, bool isTranslationNecessary) {
        if (!isTranslationNecessary) {
            if (angle < min)
                return min;
            if (angle > max)
                return max;
        }
        else if (angle > max && angle < min) {
            if (min - angle > angle - max)
                return max;
            return min;
        }
        return angle;
    }

    public static void ChangePivotFromSprite(Sprite sprite, RectTransform rect) {
        // Sprite.pivot is in pixels; dividing by the rect size gives the 0..1 pivot RectTransform
        // expects, e.g. (32,16) on a 64x64 sprite gives (0.5,0.25).
        Vector2 pivot = sprite.pivot;
        pivot.x /= sprite.rect.width;
        pivot.y /= sprite.rect.height;
        rect.pivot = pivot;
    }

    public static void ChangeAnchorFromSprite(Sprite sprite, RectTransform rect) {
        Vector2 pivot = sprite.pivot;
        pivot.x /= sprite.rect.width;
        pivot.y /= sprite.rect.height;
        // Same normalized pivot as ChangePivotFromSprite, but it collapses both anchors onto that
        // point.
        rect.anchorMax = pivot;
        rect.anchorMin = pivot;
    }

    public static void Restart() {
        // Reloads by build index, so the active scene must be in the build settings.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Each channel is drawn on its own from 0..1; only alpha is fixed by the caller.
    /// </summary>
    public static Color RandomColor(float a = 1) {
        return new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), a);
    }

    /// <summary>
    /// Возвращает позицию мыши в мировых координатах.
    /// </summary>
    /// <param name="z">Позиция по Z, по умолчанию 0</param>
    /// <returns></returns>
    public static Vector3 GetMouse(float z = 0) {
        // A perspective camera needs a ray hit on the cursor plane to get depth; an orthographic
        // one maps straight through ScreenToWorldPoint.
        if (!Camera.main.orthographic) {
            switch (currentInput) {
                case InputModule.Touch:
                    ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    break;
                case InputModule.Mouse:
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    break;
            }
            // If currentInput is neither Touch nor Mouse, the ray from the previous call is used
            // again.
            plane.Raycast(ray, out distance);
            mousePos = ray.GetPoint(distance);
            // Z is always replaced by the argument, whatever depth the plane hit had.
            mousePos.z = z;
            return mousePos;
        }
        switch (currentInput) {
            case InputModule.Touch:
                mousePos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                mousePos.z = z;
                return mousePos;
            case InputModule.Mouse:
                mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mousePos.z = z;
                return mousePos;
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Moves the shared plane to z before casting, and that depth then stays in effect for later
    /// GetMouse calls.
    /// </summary>
    public static Vector3 TouchToWorld(Vector3 position, float z = 0) {
        ray = Camera.main.ScreenPointToRay(position);
        MovePlaneZ(z);
        plane.Raycast(ray, out distance);
        mousePos = ray.GetPoint(distance);
        mousePos.z = z;
        return mousePos;
    }

    public static string GetGameObjectPath(GameObject obj) {
        // Walks up to the scene root, giving "/Root/Child/Leaf"; the scene name is not included.
        string path = "/" + obj.name;
        while (obj.transform.parent != null) {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }
        return path;
    }

    public static void WriteLine(string format, object obj1) {
        print(String.Format(format, obj1));
    }

    public static void WriteLine(string format, object obj1, object obj2) {
        print(String.Format(format, obj1, obj2));
    }

    public static void WriteLine(string format, object obj1, object obj2, object obj3) {
        print(String.Format(format, obj1, obj2, obj3));
    }

    public static void WriteLine(string format, object obj1, object obj2, object obj3, object obj4) {
        print(String.Format(format, obj1, obj2, obj3, obj4));
    }

    public static float To360Angle(float angle) {
        // Wraps into [0,360) by whole turns, e.g. -30 becomes 330 and 725 becomes 5.
        for (; angle < 0; angle += 360) {
        }
        for (; angle >= 360; angle -= 360) {
        }
        return angle;
    }

    public static float To90Angle(float angle) {
        // Wraps into [0,90), e.g. 200 becomes 20 and -10 becomes 80.
        for (; angle < 0; angle += 90) {
        }
        for (; angle >= 90; angle -= 90) {
        }
        return angle;
    }

    public static float To180Angle(float angle) {
        // Wraps into [-180,180), e.g. 270 becomes -90 and 180 becomes -180.
        for (; angle < -180; angle += 360) {
        }
        for (; angle >= 180; angle -= 360) {
        }
        return angle;
    }

    /// <summary>
    /// Wraps into [-offset,offset) in steps of offset, e.g. offset 90 turns -200 into -20; offset 0
    /// returns the angle unchanged.
    /// </summary>
    public static float ToAngle(float angle, float offset) {
        if (offset == 0)
            return angle;
        for (; angle < -offset; angle += offset) {
        }
        for (; angle >= offset; angle -= offset) {
        }
        return angle;
    }

    public static T RandomItem<T>(T[] array) {
        if (array.Length == 0)
            return default(T);
        // Random.Range with int arguments excludes the maximum, so every index 0..Length-1 is
        // possible.
        return array.Length > 1 ? array[UnityEngine.Random.Range(0, array.Length)] : array[0];
    }

    public static T RandomEnum<T>() {
        string[] enums = Enum.GetNames(typeof(T));
        // Picks a name uniformly, so enum members that share a value are more likely to give that
        // value.
        return (T)Enum.Parse(typeof(T), enums[UnityEngine.Random.Range(0, enums.Length)]);
    }

    public static T RandomItem<T>(List<T> array) {
        if (array.Count == 0)
            return default(T);
        return array.Count > 1 ? array[UnityEngine.Random.Range(0, array.Count)] : array[0];
    }

    /// <summary>
    /// Returns null for an empty array or when nothing passes the filter; otherwise picks uniformly
    /// among the items that pass.
    /// </summary>
    public static T RandomItem<T>(T[] array, FilterHandler<T> isMatchesFilter) where T : Component {
        if (array.Length == 0)
            return null;
        if (array.Length < 2) {
            return isMatchesFilter.Invoke(array[0]) ? array[0] : null;
        }
        var values = new List<T>(array);
        // The filter runs on every element before the pick, so its cost grows with the array
        // length.
        var filtered = values.FindAll(i => isMatchesFilter.Invoke(i));
        return filtered.Count > 0 ? filtered[UnityEngine.Random.Range(0, filtered.Count)] : null;
    }

    public static T RandomItem<T>(List<T> array, FilterHandler<T> isMatchesFilter) where T : Component {
        if (array.Count == 0)
            return null;
        if (array.Count < 2) {
            return isMatchesFilter.Invoke(array[0]) ? array[0] : null;
        }
        var filtered = array.FindAll(i => isMatchesFilter.Invoke(i));
        return filtered.Count > 0 ? filtered[UnityEngine.Random.Range(0, filtered.Count)] : null;
    }

    public static float CathetusLenght(float hypotenuse, float cathetus) {
        // Pythagoras, e.g. hypotenuse 5 and cathetus 3 give 4; a cathetus longer than the
        // hypotenuse gives NaN.
        return (float)Math.Sqrt(hypotenuse * hypotenuse - cathetus * cathetus);
    }

    public static void SetTimeScale(float scale) {
        Time.timeScale = scale;
        // Scales the physics step with time, e.g. scale 0.5 gives 0.01, keeping the count of
        // physics steps per scaled second constant.
        Time.fixedDeltaTime = scale * 0.02f;
    }

    /// <summary>
    /// Плавно перетаскивает объект по экрану с учётом местоположения объекта, в который вы нажали.
    /// </summary>
    /// <param name="clickedMouse">Координаты курсора, в который нажали.</param>
    /// <param name="clickedObject">Координаты объекта, в который нажали.</param>
    /// <returns></returns>
    public static Vector3 SmoothDrag(Vector3 clickedMouse, Vector3 clickedObject) {
        Vector3 newVector = GetMouse();
        // Keeps the grab offset: click at (2,1) on an object at (5,5), cursor now at (3,1), gives
        // (6,5); z comes from GetMouse, so it is 0.
        newVector.x = clickedObject.x + (GetMouse().x - clickedMouse.x);
        newVector.y = clickedObject.y + (GetMouse().y - clickedMouse.y);
        return newVector;
    }

    /// <summary>
    /// Плавно перетаскивает объект по экрану с учётом местоположения объекта, в который вы нажали.
    /// </summary>
    /// <param name="clickedMouse">Координаты курсора, в который нажали.</param>
    /// <param name="clickedObject">Координаты объекта, в который нажали.</param>
    /// <returns></returns>
    public static Vector3 SmoothDrag(Vector3 clickedMouse, Vector3 clickedObject, Vector3 mouse) {
        mouse.x = clickedObject.x + (mouse.x - clickedMouse.x);
        mouse.y = clickedObject.y + (mouse.y - clickedMouse.y);
        // Unlike the other overload, it keeps the object's own z.
        mouse.z = clickedObject.z;
        return mouse;
    }

    public static void RemoveMouseScroll() {
        onMouseScroll = null;
    }

    public static bool Chance(int percent) {
        // Integer draw in 0..99, so percent 30 succeeds for 30 of 100 values; 0 never succeeds and
        // 100 always does.
        return UnityEngine.Random.Range(0, 100) < percent;
    }

    public static bool Chance(float percent) {
        // The draw is still an integer, so 12.5 succeeds for draws 0..12, 13 values out of 100.
        return UnityEngine.Random.Range(0, 100) < percent;
    }

    public static void MovePlaneZ(float depth) {
        plane.SetNormalAndPosition(Vector3.forward, new Vector3(0, 0, depth));
    }

    public static GameObject Copy(GameObject source) {
        // The copy gets the source's world position and rotation but no parent, so it is placed at
        // the scene root.
        return Instantiate(source, source.transform.position, source.transform.rotation);
    }

    public static GameObject Copy(GameObject source, string name) {
        var result = Instantiate(source, source.transform.position, source.transform.rotation);
        result.name = name;
        return result;
    }

    public static List<T> LoadAssetsOfType<T>(string path) {
        // Loads every GameObject under a Resources folder and returns components of the assets
        // themselves, not scene instances; changing them changes the loaded asset.
        var assets = Resources.LoadAll<GameObject>(path);
        var result = new List<T>();
        foreach (var item in assets) {
            if (item.GetComponent<T>() != null) {
                result.Add(item.GetComponent<T>());
            }
        }
        return result;
    }

    public static string SecondsTo_hh_mm_ss(int seconds) {
        if (seconds >= 3600)
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        if (seconds >= 60)
            return string.Format("{0:00}:{1:00}", seconds / 60 % 60, seconds % 60);
        return string.Format("0:{0:00}", seconds);
    }

    public static List<T> InstantiateAssetsOfType<T>(string path) {
        var assets = Resources.LoadAll<GameObject>(path);
        // All instances go under a new root named after the path, which is deactivated at the end
        // so they stay inactive until moved or reactivated.
        var parent = new GameObject(path);
        var result = new List<T>();
        foreach (var item in assets) {
            if (item.GetComponent<T>() != null) {
                var temp = Instantiate(item);
                // Instantiate adds "(Clone)" to names; copying the asset name keeps lookups by
                // name working.
                temp.name = item.name;
                temp.transform.SetParent(parent.transform);
                result.Add(temp.GetComponent<T>());
            }
        }
        parent.SetActive(false);
        return result;
    }

    public static float EulerToTarget(Vector2 origin, Vector2 target, bool normalize = false) {
        target.x -= origin.x;
        target.y -= origin.y;
        // Degrees measured counterclockwise from +X, e.g. origin (0,0) and target (0,1) give 90;
        // normalize maps 180 to -180.
        float result = Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg;
        return normalize ? To180Angle(result) : result;
    }

    public static float EulerToMouse(Vector2 origin, bool normalize = false) {
        Vector3 mouse = GetMouse();
        mouse.x -= origin.x;
        mouse.y -= origin.y;
        float result = Mathf.Atan2(mouse.y, mouse.x) * Mathf.Rad2Deg;
        return normalize ? To180Angle(result) : result;
    }

    /// <summary>
    /// Sorts the caller's list in place by squared distance to target, so its order changes after
    /// the call.
    /// </summary>
    public static T ClosestItem<T>(List<T> items, Transform target) where T : MonoBehaviour {
        if (items.Count == 0)
            return null;
        if (items.Count == 1)
            return items[0];
        items.Sort((T p1, T p2) => ((p1.transform.position - target.position).sqrMagnitude).CompareTo((p2.transform.position - target.position).sqrMagnitude));
        return items[0];
    }

    public static T FarestItem<T>(List<T> items, Transform target) where T : MonoBehaviour {
        if (items.Count == 0)
            return null;
        if (items.Count == 1)
            return items[0];
        // Same in-place ascending sort as ClosestItem; the last element is the farthest.
        items.Sort((T p1, T p2) => ((p1.transform.position - target.position).sqrMagnitude).CompareTo((p2.transform.position - target.position).sqrMagnitude));
        return items[items.Count - 1];
    }

    /// <summary>
    /// Adds only x and y; the target's z is kept.
    /// </summary>
    public static Vector3 Offset(Vector3 targetPosition, Vector3 offset) {
        targetPosition.x += offset.x;
        targetPosition.y += offset.y;
        return targetPosition;
    }

    public static string NormalizeFloat(float target) {
        if (target >= 1000000f) {
            target /= 1000000f;
            // K and M are copied as literal suffixes: 2500 gives "2.5K" and 3400000 gives "3.4M".
            return target.ToString("0.0M");
        }
        else
        if (target >= 1000f) {
            target /= 1000f;
            return target.ToString("0.0K");
        }
        // Zero gives an empty string; negative values are never shortened and go through the "0"
        // format.
        if (target == 0)
            return string.Empty;
        return target.ToString("0");
    }

    public static T OverlapPoint<T>() {
        // OverlapPoint returns one collider under the cursor; if it lacks T the result is default,
        // even when a lower collider has one.
        Collider2D c = Physics2D.OverlapPoint(GetMouse());
        return c != null ? c.GetComponent<T>() : default(T);
    }

    public static T OverlapPoint<T>(string tag) {
        Collider2D c = Physics2D.OverlapPoint(GetMouse());
        // Requires the collider to carry T and have the tag; any failed check gives default(T).
        return c != null && c.GetComponent<T>() != null && c.CompareTag(tag) ? c.GetComponent<T>() : default(T);
    }

    public static T OverlapPoint<T>(int layer) {
        Collider2D c = Physics2D.OverlapPoint(GetMouse());
        // Compares the layer index, not a LayerMask bit pattern.
        return c != null && c.GetComponent<T>() != null && c.gameObject.layer == layer ? c.GetComponent<T>() : default(T);
    }

    public static T OverlapPoint<T>(CoroutineCondition<T> condition) {
        Collider2D c = Physics2D.OverlapPoint(GetMouse());
        if (c != null) {
            T i = c.GetComponent<T>();
            // The condition runs only when the component exists, so it never receives null.
            if (i != null && condition.Invoke(i)) {
                return i;
            }
        }
        return default(T);
    }

    public static T OverlapFirstPoint<T>(Vector3 pos) {
        // Same single-collider lookup as OverlapPoint<T>() but at a given world position.
        Collider2D c = Physics2D.OverlapPoint(pos);
        var target = c != null ? c.GetComponent<T>() : default(T);
        return target != null ? target : default(T);
    }

    public static T OverlapFirstPoint<T>() {
        Collider2D c = Physics2D.OverlapPoint(GetMouse());
        var target = c != null ? c.GetComponent<T>() : default(T);
        return target != null ? target : default(T);
    }

    public static T OverlapPoint<T>(Vector3 pos) {
        // Checks every collider at the point and returns the first that has T, so a top collider
        // without T does not hide ones below it.
        Collider2D[] overlap = Physics2D.OverlapPointAll(pos);
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null) {
                return i;
            }
        }
        return default(T);
    }

    public static T OverlapPoint<T>(Vector3 pos, CoroutineCondition<T> condition) {
        Collider2D[] overlap = Physics2D.OverlapPointAll(pos);
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            // A null condition is accepted here and treated as always true.
            if (i != null && (condition == null || condition.Invoke(i))) {
                return i;
            }
        }
        return default(T);
    }

    /// <summary>
    /// An iterator: the physics query runs when enumeration starts, not when this method is called,
    /// so the cursor position used is the one at enumeration time.
    /// </summary>
    public static IEnumerable<T> OverlapPointAll<T>() {
        Collider2D[] overlap = Physics2D.OverlapPointAll(GetMouse());
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null) {
                yield return i;
            }
        }
    }

    public static IEnumerable<T> OverlapPointAll<T>(CoroutineCondition<T> condition) {
        Collider2D[] overlap = Physics2D.OverlapPointAll(GetMouse());
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null && condition.Invoke(i))
                yield return i;
        }
    }

    public static IEnumerable<T> OverlapPointAll<T>(Vector2 pos) {
        Collider2D[] overlap = Physics2D.OverlapPointAll(pos);
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null) {
                yield return i;
            }
        }
    }

    public static IEnumerable<T> OverlapPointAll<T>(Vector2 pos, CoroutineCondition<T> condition) {
        Collider2D[] overlap = Physics2D.OverlapPointAll(pos);
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null && condition.Invoke(i))
                yield return i;
        }
    }

    public static float[] KeepSum(float sum, float[] edited, float[] original) {
        // Finds the first entry that differs between edited and original, copies it into original,
        // and spreads the change over the other entries; only that first change is handled. The
        // original array is changed in place and returned.
        for (int i = 0; i < original.Length; i++) {
            if (edited[i] != original[i]) {
                float coef = edited[i] - original[i];
                original[i] = original[i] + coef;
                // Example: sum 1, original [0.5,0.3,0.2], edited [0.7,0.3,0.2]: change 0.2, share
                // 0.1, others become 0.2 and 0.1, total 1, so the correction passes are skipped.
                coef /= (edited.Length - 1);
                int times = 10;
                for (int j = 0; j < original.Length; j++)
                    if (j != i)
                        if (original[j] >= coef)
                            original[j] -= coef;
                        else {
                            // An entry too small to give its share is left as is, and its value is
                            // added to the share carried to the next entries.
                            coef += original[j];
                        }
                coef = Mathf.Abs(sum - FindSum(original));
                // Up to 10 correction passes, each spreading the remaining gap to sum over the
                // positive entries whose value differs from the edited one.
                for (; coef > 0.0001f && times > 0; times--) {
                    float[] others = Array.FindAll(original, (float n) => n != original[i] && n > 0);
                    coef /= (others.Length + 1);
                    for (int j = 0; j < others.Length; j++) {
                        // Entries are found by value, so equal values always resolve to the first
                        // matching index.
                        int index = Array.FindIndex(original, (float n) => n == others[j]);
                        if (original[index] >= coef)
                            original[index] -= coef;
                        else {
                            coef += original[index];
                        }
                    }
                    coef = Mathf.Abs(sum - FindSum(original));
                }
                break;
            }
        }
        return original;
    }

    public static float FindSum(float[] numbers) {
        float result = 0;
        for (int i = 0; i < numbers.Length; i++) {
            result += numbers[i];
        }
        return result;
    }

    public static int FindSum(int[] numbers) {
        int result = 0;
        for (int i = 0; i < numbers.Length; i++) {
            result += numbers[i];
        }
        return result;
    }

    public static float FindSum(List<float> numbers) {
        float result = 0;
        for (int i = 0; i < numbers.Count; i++) {
            result += numbers[i];
        }
        return result;
    }

    public static int FindSum(List<int> numbers) {
        int result = 0;
        for (int i = 0; i < numbers.Count; i++) {
            result += numbers[i];
        }
        return result;
    }

    public static T OverlapCircle<T>(float radius) {
        // Returns the first collider in the circle that carries T; the order comes from Physics2D,
        // not from distance.
        Collider2D[] overlap = Physics2D.OverlapCircleAll(GetMouse(), radius);
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null) {
                return i;
            }
        }
        return default(T);
    }

    public static T OverlapCircle<T>(float radius, Vector3 pos) {
        Collider2D[] overlap = Physics2D.OverlapCircleAll(pos, radius);
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null) {
                return i;
            }
        }
        return default(T);
    }

    public static IEnumerable<T> OverlapCircleAll<T>(float radius) {
        Collider2D[] overlap = Physics2D.OverlapCircleAll(GetMouse(), radius);
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null) {
                yield return i;
            }
        }
    }

    public static IEnumerable<T> OverlapCircleAll<T>(float radius, Vector2 pos) {
        Collider2D[] overlap = Physics2D.OverlapCircleAll(pos, radius);
        foreach (Collider2D col in overlap) {
            T i = col.GetComponent<T>();
            if (i != null) {
                yield return i;
            }
        }
    }

    public static bool HasExeptionType(GameObject target, Type[] exeptions) {
        bool result = false;
        foreach (var item in exeptions) {
            // GetComponentInParent also checks the target itself; the loop goes through every type
            // even after a match.
            if (target.GetComponent(item) != null || target.GetComponentInParent(item) != null) {
                result = true;
            }
        }
        return result;
    }

    public static float DistanceToLine(Ray ray, Vector3 point) {
        // Ray keeps its direction normalized, so the length of this cross product is the
        // perpendicular distance from point to the line.
        return Vector3.Cross(ray.direction, point - ray.origin).magnitude;
    }

    public static void Debug(string message) {
    }

    #endregion

    /// <summary>
    /// Call once per frame: press stores the start, hold draws a debug line visible in the Scene
    /// view, release writes A and B and returns true for that frame only.
    /// </summary>
    public static bool DrawABLine(ref Vector3 A, ref Vector3 B, int button = 0) {
        Vector3 mouse = GetMouse();
        if (Input.GetMouseButtonDown(button)) {
            // pressedMouse is a Vector2, so A always comes back with z = 0.
            pressedMouse = mouse;
        }
        if (Input.GetMouseButton(button)) {
            UnityEngine.Debug.DrawLine(pressedMouse, mouse);
        }
        if (Input.GetMouseButtonUp(button)) {
            A = pressedMouse;
            B = mouse;
            return true;
        }
        return false;
    }

    #region Coroutines

    private static Vector2 pressedMouse;
    private static bool switched;
    private static string tempString;

    public void RunCoroutine(CoroutineAction e, CoroutineCondition condition) {
        StartCoroutine(Coroutine(e, condition, () => { }));
    }

    public void MoveTowards(float from, float to, Sender<float> setter, float speed) {
        // When no callback is given, the setter gets the exact target value once more on arrival.
        StartCoroutine(MovingTowards(from, to, setter, () => { setter.Invoke(to); }, speed));
    }

    public void MoveTowards(float from, float to, Sender<float> setter, CoroutineAction onReach, float speed) {
        StartCoroutine(MovingTowards(from, to, setter, onReach, speed));
    }

    public void RunCoroutine(IEnumerator corourtine) {
        StartCoroutine(corourtine);
    }

    public void RunCoroutine(CoroutineAction e, CoroutineCondition condition, CoroutineAction onFinish) {
        StartCoroutine(Coroutine(e, condition, onFinish));
    }

    public void DelayFunction(CoroutineAction delayed, float time) {
        StartCoroutine(Delaying(delayed, time));
    }

    public void WaitForFrame(CoroutineAction delayed) {
        StartCoroutine(WaitingForFrame(delayed));
    }

    public void StartTimer(Sender<int> onClick, int time, Sender<int> onFinish) {
        StartCoroutine(Timer(onClick, onFinish, time));
    }

    public void StartTimer(Sender<int> onClick, int time) {
        StartCoroutine(Timer(onClick, x => { }, time));
    }

    /// <summary>
    /// Example: time 3 calls e(3), e(2), e(1) about one real second apart, then onFinish(0); a
    /// start value of 0 or less goes straight to onFinish with that value.
    /// </summary>
    private IEnumerator Timer(Sender<int> e, Sender<int> onFinish, int time) {
        while (time > 0) {
            e.Invoke(time);
            // Realtime wait, so the countdown ignores the time scale; the extra yield after it
            // adds one frame to each tick.
            yield return new WaitForSecondsRealtime(1);
            time--;
            yield return null;
        }
        onFinish.Invoke(time);
    }

    private IEnumerator Coroutine(CoroutineAction e, CoroutineCondition condition, CoroutineAction onFinish) {
        // The condition is checked before each step; if it is false at the start, onFinish runs on
        // the first step without calling e.
        while (condition()) {
            e();
            yield return null;
        }
        onFinish();
    }

    private IEnumerator MovingTowards(float from, float to, Sender<float> setter, CoroutineAction onReach, float speed) {
        while (from != to) {
            // Uses scaled deltaTime, so the move stalls while Time.timeScale is 0; speed is in
            // units per second.
            from = Mathf.MoveTowards(from, to, speed * Time.deltaTime);
            setter(from);
            yield return null;
        }
        onReach();
    }

    private IEnumerator Delaying(CoroutineAction delayed, float time) {
        // Realtime wait, so the delay still runs out while the game is paused.
        yield return new WaitForSecondsRealtime(time);
        delayed();
    }

    private IEnumerator WaitingForFrame(CoroutineAction delayed) {
        // Runs after the frame has finished rendering, not at the start of the next frame.
        yield return new WaitForEndOfFrame();
        delayed();
    }
    #endregion
}
