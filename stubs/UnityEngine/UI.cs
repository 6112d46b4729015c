// Stand-in for the Unity engine, not the engine: the UI components the HUD uses. They hold their
// colour, text and size; nothing draws.
namespace UnityEngine
{
    public class RectTransform
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        RectTransform m_rectTransform;
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return m_rectTransform ?? (m_rectTransform = new RectTransform()); }
        }
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
