// Stand-in for the game engine's UI types (not the engine itself): canvases, rect transforms, texts and
// images only keep the values the game sets; nothing is laid out or drawn.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic { }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}
