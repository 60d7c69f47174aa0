/*
 * An item that can be clicked, and dragged with the pointer while it is in the bag; on release it
 * is handed to the drop detectors. Every handler returns early while the game manager's blockInput
 * is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Prop : Interactable, IDragHandler, IPointerUpHandler
{
    public string type;
    public Image image;
    public float movingTime = 0.5f;

    private PropState _state = PropState.InBag;
    /// <summary>
    /// Setting the state also sets the image alpha: 0 while InBag, opaque white otherwise.
    /// </summary>
    public PropState state
    {
        get => _state;
        set
        {
            _state = value;

            if (_state == PropState.InBag)
            {
                image.color = new Color(1, 1, 1, 0);
            }
            else
            {
                image.color = Color.white;
            }
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if(Singleton<GameManager>.instance.blockInput)
        {
            return;
        }

        // Clicks are forwarded to the enclosing GameScene only while the prop is InBag.
        if (state == PropState.InBag)
        {
            GetComponentInParent<GameScene>().OnPropClicked(this);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Singleton<GameManager>.instance.blockInput)
        {
            return;
        }

        if (state == PropState.InBag)
        {
            // Only props in the bag follow the pointer.
            transform.position = eventData.position;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(Singleton<GameManager>.instance.blockInput)
        {
            return;
        }

        // On release, a drop is attempted at the pointer position. The bag board is then refreshed
        // whether or not the drop landed.
        Singleton<DropDetectorManager>.instance.TryDrop(eventData.position, this);
        Singleton<BagBoard>.instance.Refresh();
    }
}

public enum PropState
{
    InBag,
    InScene
}
