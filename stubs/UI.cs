// Unity engine stand-in: UnityEngine.UI.Image (a colour only).
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        [SerializeField] Color _color = new Color(1, 1, 1);
        public Color color { get => _color; set => _color = value; }
    }
}
