// Stands in for the Unity engine's UI: a Text and an Image on a RectTransform.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
