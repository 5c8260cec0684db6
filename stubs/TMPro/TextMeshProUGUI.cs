// Stand-in for TextMesh Pro's UI text. Unity does not run here: it keeps its text and colour, nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
