/*
 * Teleport obstacle that acts only while the player is riding and the environment reports it is
 * ready to teleport. In that state it bobs its arrow child and triggers a theme change once the
 * player comes within 5 units. Init caches the arrow, the starting scale and the player's height.
 * Spawn and Place clear the teleporting flag so a reused object can fire again.
 */
using UnityEngine;

public class Teleport : Obstacle {
    public float appearTimer = 1f;
    public Transform reflectionProbe;
    public float scaleTime = 2f;
    public float maxScale = 4f;
    public AnimationCurve scaleCurve;
    public AnimationCurve appearAnimation;
    public float scaleToSwitch = 56f;

    bool m_isTeleporting;

    Vector3 m_initialScale;

    private float m_yPlayerPos;

    public float timeToStartRiding = 0.7f;

    public int theme;
    public bool isActive;

    public Transform center;

    private Transform arrow;

    public override void Init() {
        base.Init();
        arrow = transform.FindChild("arrow");
        m_initialScale = cachedTransform.localScale;
        // The player's height is sampled once here. The distance check later places the teleport's
        // position at this height, so only horizontal separation counts.
        m_yPlayerPos = Game.Player.cachedTransform.position.y;
        yArrowPosMin = arrow.localPosition.y;
    }

    public void Spawn(Vector3 pos) {
        cachedTransform.localScale = m_initialScale;
        // Keeps the current height, so only x and z are taken from pos.
        pos.y = cachedTransform.position.y;
        cachedTransform.position = pos;
       
        m_isTeleporting = false;

        cachedTransform.localScale = Vector3.zero;

        isActive = true;

        gameObject.SetActive(true);
    }

    private void Hide() {
    }

    private void Disable() {
        gameObject.SetActive(false);
        isActive = false;
    }

    public override void Place(Tile tile, ProceduralGround.Layout.LayoutObject layout) {
        base.Place(tile, layout);

        m_isTeleporting = false;
    }

    private float arrowPhase;


    private float yArrowPosMin;

    private void Update() {
        if (Game.Player.isRiding && Game.Environment.isReadyToTeleport) {

            arrowPhase += Time.deltaTime * 10f;
            if (arrowPhase > 360)
                arrowPhase = 0f;

            var p = arrow.localPosition;
            // Moves the arrow up to 1 unit above or below its resting height, with arrowPhase used
            // as radians.
            p.y = yArrowPosMin + Mathf.Sin(arrowPhase);
            arrow.localPosition = p;

            var plPos = cachedTransform.position;
            plPos.y = m_yPlayerPos;

            if (!m_isTeleporting) {
                if ((plPos - Game.Player.cachedTransform.position).magnitude < 5f) {
                    // The flag is set before TeleportToTheme, so the trigger fires once until
                    // Spawn or Place clears it.
                    m_isTeleporting = true;
                    Game.Environment.proceduralGround.TeleportToTheme(theme, this);
                    isActive = false;
                }
            }
        }
    }

    
}
