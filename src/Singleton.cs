/*
 * Awake stores the component in instance; the latest Awake wins.
 */
using UnityEngine.EventSystems;

public class Singleton<T> : UIBehaviour where T : Singleton<T>
{
    public static T instance { get; private set; }

    protected override void Awake()
    {
        instance = (T)this;
    }
}
