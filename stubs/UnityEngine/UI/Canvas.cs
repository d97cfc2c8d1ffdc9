// Stand-ins for UnityEngine.Canvas, CanvasGroup and CanvasRenderer. Nothing is drawn: the Canvas keeps
// its settings (scaleFactor is what the scene sets, there is no CanvasScaler), a CanvasGroup's
// blocksRaycasts and interactable are read by PointerInput and Selectable, and the CanvasRenderer keeps
// nothing (no one reads the alpha Graphic.CrossFadeAlpha would fade).

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode m_RenderMode;
        Camera m_Camera;
        float m_ScaleFactor = 1f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        bool m_Interactable = true;
        bool m_BlocksRaycasts = true;
        bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        // Whether the enabled groups from t upward (to the first that ignores its parents) let raycasts
        // through (interaction false) or allow interaction (interaction true).
        internal static bool Allows(Transform t, bool interaction)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!(interaction ? g.m_Interactable : g.m_BlocksRaycasts)) return false;
                    stop |= g.m_IgnoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }
    }

    public sealed class CanvasRenderer : Component { }
}
