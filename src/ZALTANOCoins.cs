/*
 * Animates a count moving from one text label to another using pooled coin images. StartEmission
 * splits the from amount into per-coin shares. A coroutine then emits coins at randomized
 * real-time intervals and lowers the from label, while Update moves every coin toward the target
 * and each arrival raises the to label. Init must run before Update and StartEmission, since both
 * use the pool it builds.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ZALTANOCoins : ZALTANO.ZALTANOElement
{
    public class Coin
    {
        private RectTransform rect;
        private RectTransform target;
        private RectTransform origin;

        private System.Action onReachTarget;
        private bool reached;
        private bool emmited;
        private float speed, noise;

        public Coin(RectTransform rect, RectTransform target, RectTransform origin, float speed, System.Action onReachTarget)
        {
            this.rect = rect;
            rect.gameObject.SetActive(false);
            this.target = target;
            this.onReachTarget = onReachTarget;
            this.origin = origin;
            this.speed = speed;
        }

        public void Reset()
        {
            rect.gameObject.SetActive(false);
        }

        public void Emit()
        {
            rect.gameObject.SetActive(true);
            this.rect.position = origin.position;
            reached = false;
            emmited = true;
        }

        public void Fly()
        {
            if (!reached && emmited)
            {
                // Each frame the coin moves a fraction dt*speed of the remaining gap, so it slows
                // as it nears the target.
                rect.position = Vector2.Lerp(rect.position, target.position + new Vector3(Mathf.PerlinNoise(100, 100), Mathf.PerlinNoise(100, 100)), Time.unscaledDeltaTime * speed);
                float d = (target.position - rect.position).sqrMagnitude;
                // Arrival means a squared distance under 1, measured to the target itself and not
                // to the offset point.
                if (d < 1f)
                {
                    rect.gameObject.SetActive(false);
                    onReachTarget();
                    reached = true;
                    emmited = false;
                }
            }
        }
    }

    public RectTransform coin, emitTarget;
    public Text emitFromText, emitToText;

    public int poolSize = 10;
    public float emissionRate = 0.1f;
    public float emissionSpeed = 1;
    public float rateVariation = 0.3f;
    public float speedVariation;

    private Coin[] coinPool;
    private int currentCoinIndex;

    private int from, to, step, rest, reached;

    public override void Init()
    {
        coinPool = new Coin[poolSize];

        for (int i = 0; i < poolSize; i++)
        {
            RectTransform r = Instantiate(coin);
            r.SetParent(coin.parent);
            r.localScale = new Vector3(1, 1, 1);

            // Each clone shares the template's parent, starts at the template's position and gets
            // a random extra speed of up to speedVariation.
            coinPool[i] = new Coin(r, emitTarget, coin, emissionSpeed + Random.Range(0, speedVariation), OnCoinReached);
        }
    }

    protected override void Update()
    {
        for (int i = 0; i < coinPool.Length; i++)
        {
            coinPool[i].Fly();
        }
    }

    IEnumerator Emission(int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            yield return new WaitForSecondsRealtime(emissionRate + Random.Range(0, rateVariation));
            coinPool[currentCoinIndex++].Emit();
            from -= i < rest ? step + 1 : step;
            emitFromText.text = from.ToString();
        }
    }

    private void OnCoinReached()
    {
        // Shares follow the arrival count, not coin identity, so coins arriving out of order still
        // add the same total that Emission subtracted.
        to += reached++ < rest ? step + 1 : step;
        emitToText.text = to.ToString();
    }

    public void SetTexts(Text fromText, Text toText)
    {
        emitFromText = fromText;
        emitToText = toText;
    }

    public void ResetCoins()
    {
        foreach (var item in coinPool)
        {
            item.Reset();
        }
    }

    public void StartEmission(int steps, int from, int to)
    {
        currentCoinIndex = 0;
        emitFromText.text = from.ToString();
        emitToText.text = to.ToString();
        this.from = from;
        this.to = to;
        reached = 0;

        // Capped at poolSize so a single run of Emission stays within the pool.
        steps = Mathf.Clamp(steps, 1, poolSize);

        // Example: from 25 with 10 steps gives step 2 and rest 5; the first five coins carry 3 and
        // the others 2, totalling 25.
        step = from / steps;
        rest = from % steps;

        StartCoroutine(Emission(steps));
    }
}
