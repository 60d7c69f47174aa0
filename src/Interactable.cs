/*
 * Gives the component's transform as a RectTransform, or null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class Interactable : UIBehaviour, IPointerClickHandler
{
    public RectTransform rectTransform => transform as RectTransform;
}
