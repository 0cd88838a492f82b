// Stand-in for Unity's UI components and ParticleSystem: plain components that hold the values
// the game's scripts set. Nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying;

        /// <summary>
        /// The withChildren argument is ignored here, whereas Unity also plays the child particle
        /// systems when it is true.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        public float maxValue = 1f;
        public float value;
    }

    public class Toggle : Selectable
    {
        public bool isOn;
        public Graphic graphic;
    }

    public class ScrollRect : Component
    {
        public RectTransform content;
        public float verticalNormalizedPosition;
    }

    public class GridLayoutGroup : Component
    {
    }
}
