// Replacement for TextMeshPro: TMPro.TextMeshProUGUI holds the text that the screen shows.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        [SerializeField] string _text = "";
        public string text { get => _text; set => _text = value; }
    }
}
