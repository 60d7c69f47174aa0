using UnityEngine.EventSystems;

public partial class Interactable
{
    /// <summary>
    /// Does nothing by default; a subclass decides what a click does.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
    }
}
