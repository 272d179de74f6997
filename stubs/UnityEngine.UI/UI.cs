// Stand-in for uGUI's components (UnityEngine.UI): Graphic's colour, Image (sprite, fill amount), Text,
// Selectable's interactable flag, Button (onClick, pressed by the player's click through StandIn.Scenes.Click:
// only when active, enabled and interactable), AspectRatioFitter and GraphicRaycaster (settings only: there
// is no layout or rendering). Values a prefab carries into its clones are serialized fields; a Button's
// listeners added at run time are not (a clone starts with none, as in Unity).
namespace UnityEngine.UI
{
    public partial class AspectRatioFitter : global::UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField] private AspectMode m_AspectMode;
        public AspectRatioFitter.AspectMode aspectMode { get => m_AspectMode; set => m_AspectMode = value; }
        /// <summary>
        /// Unity's None (0), which is this field's default, and its other modes are not declared
        /// here.
        /// </summary>
        public enum AspectMode : int { WidthControlsHeight = 1 }
    }

    public partial class Button : global::UnityEngine.UI.Selectable
    {
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public Button.ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public partial class ButtonClickedEvent : global::UnityEngine.Events.UnityEvent
        {
        }

        // A click on the button: nothing happens unless the player can use it
        internal bool Press()
        {
            // Only this button's own flag counts here; uGUI also honours an enclosing CanvasGroup
            // that is not interactable.
            if (!enabled || !gameObject.activeInHierarchy || !interactable) return false;
            m_OnClick.Invoke();
            return true;
        }
    }

    public abstract partial class Graphic : global::UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public partial class GraphicRaycaster : global::UnityEngine.EventSystems.UIBehaviour
    {
    }

    public partial class Image : global::UnityEngine.UI.MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public abstract partial class MaskableGraphic : global::UnityEngine.UI.Graphic
    {
    }

    public partial class Selectable : global::UnityEngine.EventSystems.UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public partial class Text : global::UnityEngine.UI.MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
