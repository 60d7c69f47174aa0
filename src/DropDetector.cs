/*
 * UI area that takes bag props of the listed types dropped on it and hands them to the GameScene
 * above it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropDetector : UIBehaviour
{
    public string[] acceptPropTypes;

    protected override void Start()
    {
        base.Start();
        // DropDetectorManager tries detectors in the order they registered here.
        Singleton<DropDetectorManager>.instance.RegisterDropDetector(this);
    }

    public bool TryTake(Vector3 position, Prop prop)
    {
        if (RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transform, position))
        {
            // A drop counts only if the point is inside this rect and the prop's type is listed.
            foreach (var type in acceptPropTypes)
            {
                if (prop.type == type)
                {
                    onPropDropped(prop);
                    return true;
                }
            }
        }

        return false;
    }

    public void onPropDropped(Prop prop)
    {
        GetComponentInParent<GameScene>().OnPropDropped(prop, this);
    }
}
