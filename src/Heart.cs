/*
 * A heart pickup built on Coin. Init records the spawn height and hides the heart. Show places it
 * again at a given x and z at that height. Update animates it while it is active. Picking it up
 * raises the player's lives to at least two, unless the player is dead.
 */
using UnityEngine;

public class Heart : Coin
{
    private float yPos;

    public bool isShown { get; set; }

    public override void Init() 
    {
        base.Init();

        // Show reuses this height, so a heart always appears at its original y whatever pos.y is
        // passed in.
        yPos = transform.position.y;
        gameObject.SetActive(false);
    }

    public override void OnPickUp()
    {
        if (Game.Player.dead)
            return;

        Game.Sound.Play(Game.Sound.heartSound);
        Game.ParticleManager.heartSpark.Play(cachedTransform.position);
        // Lives are only raised to 2: a count of 1 becomes 2, and a count of 2 or more stays as it
        // is.
        if (Game.Player.lifes < 2)
        {
            Game.Player.SetLifeCount(2);
        }
    }

    public void Show(Vector3 pos)
    {
        gameObject.SetActive(true);
        _curveValue = 0;
        cachedTransform.SetParent(null);
        cachedTransform.localScale = Vector3.one;
        isPickedUp = false;
        pos.y = yPos;
        cachedTransform.position = pos;

        isShown = true;
        isActive = true;
    }

    void Update() 
    {
        if (isActive)
        {
            Animate(Game.Player.cachedTransform.position);
        }
    }

    public override void Animate(Vector3 playerPos) 
    {
        base.Animate(playerPos);

        Vector3 scale = isShown ? Vector3.one : Vector3.zero;
        // The exact equality test keeps the scale lerping at 10 × deltaTime until it reaches one
        // (shown) or zero (hidden).
        if (cachedTransform.localScale != scale)
        {
            cachedTransform.localScale = Vector3.Lerp(cachedTransform.localScale, scale, Time.deltaTime * 10);
        }
    }
}
