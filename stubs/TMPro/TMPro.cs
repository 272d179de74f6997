// Stand-in for TextMesh Pro's uGUI text (TMPro.TMP_Text, TextMeshProUGUI): the text it shows; nothing is
// rendered. The text is serialized, so a prefab's text is carried into its clones.
namespace TMPro
{
    public partial class TextMeshProUGUI : global::TMPro.TMP_Text
    {
    }

    public partial class TMP_Text : global::UnityEngine.UI.MaskableGraphic
    {
        [UnityEngine.SerializeField] protected string m_text = "";
        public string text { get => m_text; set => m_text = value ?? ""; }
    }
}
