/*
 * Holds every registered DropDetector and gives a drop to the first active one, in registration
 * order, that takes it, returning false when none does.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropDetectorManager : Singleton<DropDetectorManager>
{
    public List<DropDetector> detectors = new List<DropDetector>();

    public void RegisterDropDetector(DropDetector detector)
    {
        detectors.Add(detector);
    }

    public bool TryDrop(Vector3 position, Prop prop)
    {
        foreach (var detector in detectors)
        {
            if (detector.IsActive() &&
                detector.TryTake(position, prop))
                return true;
        }

        return false;
    }
}
