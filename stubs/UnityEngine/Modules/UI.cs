// Stand-in for Unity's UnityEngine.UI (Graphic, Image, RawImage, Button): plain, they hold what the game sets and draw nothing; a button's onClick listeners run for real.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
    }

    public class Image : Graphic { }

    public class RawImage : Graphic { }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
