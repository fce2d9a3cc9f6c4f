/*
 * Shared asset of outline settings that SetOutlineValues copies onto an Outline component, adding
 * one to the given object when none is passed or found.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "OutlineData", menuName = "ScriptableObjects/OutlineData", order = 1)]
public class OutlineData : ScriptableObject
{
    [SerializeField] private Color _outlineColour = new Color(0f, 0.646f, 0.839f);
    [SerializeField] private float _outlineWidth = 6f;
    [SerializeField] private Outline.Mode _outlineMode = Outline.Mode.OutlineAll;

    [SerializeField] private bool _isDisableOnStart = true;


    public void SetOutlineValues(Outline outlineComponent, GameObject outlineObject)
    {
        if(outlineComponent == null)
        {
            // Not ??, which the editor's placeholder for a missing component would pass unnoticed.
            if (!outlineObject.TryGetComponent(out outlineComponent)) { outlineComponent = outlineObject.AddComponent<Outline>(); }
        }

        outlineComponent.OutlineColor = _outlineColour;
        outlineComponent.OutlineWidth = _outlineWidth;
        outlineComponent.OutlineMode = _outlineMode;
        // With the default _isDisableOnStart of true, the outline is configured but left switched
        // off, so it shows only once something enables the component.
        outlineComponent.enabled = !_isDisableOnStart;
    }
}
