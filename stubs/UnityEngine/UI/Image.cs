// Stand-in for Unity UI's Image. Unity does not run here: it keeps its fill and sprite, nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }
}
