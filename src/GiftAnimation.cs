/*
 * Plays the gift-opening reward. Open shows the gift and moves the camera back by CAM_DEPTH.
 * StartPopping plays the pop animation and schedules Pop one second later. The Poping coroutine
 * then flashes the background, runs the onPop callback and the confetti, scatters the pooled coins
 * across the view, and starts one FlyToCam coroutine per coin toward the coin spot. Awake builds
 * the coins once, as clones of a hidden prefab, and every opening reuses them. Close undoes the
 * camera move, so each Open should be paired with one Close.
 */
using System;
using System.Collections;
using UnityEngine;

public class GiftAnimation : MonoBehaviour
{
    /// <summary>
    /// Wraps one pooled coin transform together with its lerp endpoints and its own random blink
    /// threshold.
    /// </summary>
    public class Coin
    {
        public Transform transform;

        private Vector3 targetPos, startPos;
        private Animator anim;
        public float hideOffset;

        private bool hidden;

        public Coin(Transform t) 
        {
            transform = t;
            // The random threshold of 0.1 to 1 makes coins blink at different moments; Hide
            // compares the progress value against it.
            hideOffset = UnityEngine.Random.Range(0.1f, 1f);
            anim = t.GetComponent<Animator>();
        }

        /// <summary>
        /// Vector3.Lerp clamps c to the range 0 to 1, so a curve value above 1 leaves the coin at
        /// its target.
        /// </summary>
        public void Move(float c)
        {
            transform.localPosition = Vector3.Lerp(startPos, targetPos, c);
        }

        public void Hide(float c)
        {
            // The blink fires only once per start position, because only SetStartPos clears
            // hidden; with hideOffset 0.4, a c of 0.5 triggers it.
            if (c > hideOffset && !hidden)
            {
                hidden = true;
                anim.SetTrigger("blink");
            }
        }

        public void SetTargetPos(Vector3 pos)
        {
            targetPos = pos;
        }

        /// <summary>
        /// Sets the position and startPos together, so a later Move(0) does not make the coin jump.
        /// </summary>
        public void SetStartPos(Vector3 pos) 
        {
            transform.localPosition = pos;
            startPos = pos;
            hidden = false;
        }
    }

    public Animator anim;
    public GameObject background;
    public Transform coinPrefab;
    public ParticleSystem confetti;
    public AnimationCurve coinCurve, coinHideCurve;

    private Coin[] coinPool;
    private Action onPop;

    public int coinPoolSize = 10;
    /// <summary>
    /// Multiplies deltaTime in the scatter loop; at 10, the loop's 0.7 of curve time passes in
    /// about 0.07 seconds.
    /// </summary>
    public float coinAnimationSpeed = 10f; 
    /// <summary>
    /// Open subtracts this depth and Close adds it back, so the two calls cancel out.
    /// </summary>
    public const float CAM_DEPTH = 100f; 
    public float soundDelay;

    public bool isReadyToPop { get; set; }
    public bool isActive { get; private set; }

    void Awake() {
        // The pool size is fixed here, and every later loop indexes coinPool by coinPoolSize, so
        // that value must not change after Awake.
        coinPool = new Coin[coinPoolSize];

        // The prefab is hidden before cloning, so the clones start inactive until Poping turns
        // them on.
        coinPrefab.gameObject.SetActive(false);

        for (int i = 0; i < coinPoolSize; i++) {
            Transform newCoin = Instantiate(coinPrefab);
            // The clones share the prefab's parent, so their localPosition values are in the same
            // space as the prefab's.
            newCoin.SetParent(coinPrefab.parent);
            newCoin.localRotation = coinPrefab.localRotation;
            coinPool[i] = new Coin(newCoin);
        }
    }

    public void StartPopping(Action onPop) {
        Game.Sound.Play(Game.Sound.giftOpen);
        anim.SetTrigger("pop");
        Invoke("Pop", 1f);
        // Storing the callback after Invoke still works because Pop runs a second later; Poping
        // calls onPop without a null check, so it must be set.
        this.onPop = onPop;
    }

    public void Open() {
        Game.Sound.PlayDelayed(Game.Sound.giftFall, soundDelay);
        isActive = true;
        gameObject.SetActive(true);

        Camera cam = Camera.main;
        // orthographicSize is half the view height, and multiplying by aspect gives half the
        // width; for size 5 and aspect 2 the coins start at the corner (10, 5).
        Vector3 camSize = new Vector3(cam.orthographicSize * cam.aspect, cam.orthographicSize);
        Vector3 coinPos = new Vector3(camSize.x, camSize.y);
        coinPos.z = coinPrefab.localPosition.z;

        for (int i = 0; i < coinPoolSize; i++) 
        {
            coinPool[i].SetStartPos(coinPos);
        }
        Game.Camera.MoveDepth(-CAM_DEPTH);
        Game.UI.ShowBars(false);
    }

    public void Close() {
        isActive = false;
        gameObject.SetActive(false);
        background.SetActive(false);
        Game.Camera.MoveDepth(CAM_DEPTH);
    }

    void Pop() {
        StartCoroutine(Poping());
    }

    /// <summary>
    /// Turns the gift model back on after Poping hid it, so the next Open shows it again.
    /// </summary>
    void OnDisable() {
        anim.gameObject.SetActive(true);
    }

    IEnumerator Poping() {
        Game.UI.backroundImage.color = Color.white;
        // The white background stays on for only 0.2 seconds, giving a flash.
        Game.UI.backroundImage.gameObject.SetActive(true);
        anim.gameObject.SetActive(false);

        onPop();
        confetti.Play();

        yield return new WaitForSeconds(0.2f);
        Game.UI.backroundImage.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.7f);

        Camera cam = Camera.main;
        Vector3 camSize = new Vector3(cam.orthographicSize * cam.aspect, cam.orthographicSize);
        Vector3 coinPos = new Vector3(camSize.x, camSize.y);
        coinPos.z = coinPrefab.localPosition.z;

        for (int i = 0; i < coinPoolSize; i++) {
            // Each target lies inside the view's half extents; for (10, 5), x is drawn from -10 to
            // 10 and y from -5 to 5.
            Vector3 p = new Vector3(UnityEngine.Random.Range(-camSize.x, camSize.x),UnityEngine.Random.Range(-camSize.y, camSize.y));
            p.z = coinPos.z;
            Coin c = coinPool[i];
            // Scale and rotation are reset because FlyToCam spins each coin and leaves it at zero
            // scale.
            c.transform.localScale = Vector3.one;
            c.transform.localRotation = Quaternion.identity;
            c.transform.gameObject.SetActive(true);
            c.SetTargetPos(p);
        }

        float animTime = 0;
        while (animTime < 0.7f) 
        {
            animTime += Time.deltaTime * coinAnimationSpeed;
            float c = coinCurve.Evaluate(animTime);

            for (int i = 0; i < coinPoolSize; i++) 
            {
                coinPool[i].Move(c);
            }
            yield return null;
        }

        animTime = 0;

        // The coin spot is given relative to the camera; it is turned into a world position
        // because FlyToCam moves coins in world space.
        Vector3 coinRectPos = Camera.main.transform.TransformPoint(Game.Environment.GetCoinSpot());

        for (int i = 0; i < coinPoolSize; i++) 
        {
            Coin coin = coinPool[i];
            // A random speed of 10 to 20 and a delay of 0 to 1 second make the coins arrive one
            // after another.
            StartCoroutine(FlyToCam(coin.transform, UnityEngine.Random.Range(10f,20f), UnityEngine.Random.Range(0f, 1f), coinRectPos));
        }
    }

    IEnumerator FlyToCam(Transform t, float speed, float delay, Vector3 coinSpot)
    {
        yield return new WaitForSeconds(delay);
        // Squared distance avoids a square root; the loop stops once the coin is within 1 unit.
        float d = Vector3.SqrMagnitude(coinSpot - t.position);
        bool played = false;
        while (d > 1) 
        {
            t.Rotate(new Vector3(0, Time.deltaTime * 1000, 0), Space.Self);
            // Lerping from the current position gives an easing approach; at speed 15 and 60 fps,
            // each frame closes 25% of the remaining gap.
            t.position = Vector3.Lerp(t.transform.position, coinSpot, Time.deltaTime * speed);
            d = Vector3.SqrMagnitude(coinSpot - t.position);

            // Within about 3.16 units (a squared distance of 10), the coin sound plays once and
            // the coin shrinks toward half size.
            if (d < 10) 
            {
                if (!played) 
                {
                    played = true;
                    Game.Sound.PlayCoin();
                }
                t.localScale = Vector3.Lerp(t.localScale, new Vector3(0.5f,0.5f,0.5f), Time.deltaTime * 25);
            }
            yield return null;
        }
        t.localScale = Vector3.zero;
    }
}
