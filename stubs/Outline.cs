// Replacement for the QuickOutline component: the outline settings, shown while the component is enabled.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode { OutlineAll }

    [field: SerializeField] public Color OutlineColor { get; set; } = new Color(1, 1, 1);
    [field: SerializeField] public float OutlineWidth { get; set; } = 2f;
    [field: SerializeField] public Mode OutlineMode { get; set; }
}
