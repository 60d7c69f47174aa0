/*
 * Keeps one bag copy of each prop type and places it in a numbered socket on this board. The add
 * methods clone a scene prop the first time its type appears and reuse that clone after that,
 * giving the type the lowest free slot. RemoveProp frees the slot and hides the clone. SaveState
 * and RestoreState carry only the type-to-slot map, and Refresh rebuilds the visible bag from that
 * map and the cached clones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BagBoard : Singleton<BagBoard>
{
    public float movingTime = 0.5f;

    public AudioSource audioSource;

    [SerializeField]
    private TRS[] propSockets;

    /// <summary>
    /// One clone per prop type, parented under this board, hidden rather than destroyed on removal.
    /// </summary>
    Dictionary<string, Prop> cachedProps = new Dictionary<string, Prop>();
    /// <summary>
    /// A type is in the bag exactly when it has a key here.
    /// </summary>
    Dictionary<string, int> propIndexes = new Dictionary<string, int>();

    public BagState SaveState()
    {
        return new BagState(propIndexes);
    }

    public void RestoreState(BagState bagState)
    {
        // Copies the map, so later adds and removals leave the snapshot on the undo stack
        // unchanged.
        propIndexes = new Dictionary<string, int>(bagState.propIndexes);
        Refresh();
    }

    public void Refresh()
    {
        // Stops a running add animation so it cannot move a prop after the prop has been placed
        // here.
        StopAllCoroutines();

        foreach (var prop in cachedProps.Values)
            prop.gameObject.SetActive(false);

        // Every type in the map must already have a clone in cachedProps.
        foreach (var (type, index) in propIndexes)
        {
            var dstTRS = propSockets[index];
            var prop = cachedProps[type];

            prop.gameObject.SetActive(true);
            prop.transform.SetLocalTRS(dstTRS);
        }
    }

    public void AddProp(Prop srcProp)
    {
        StopAllCoroutines();

        var type = srcProp.type;

        if (!cachedProps.ContainsKey(type))
        {
            cachedProps[type] = Instantiate(srcProp);
            cachedProps[type].transform.SetParent(transform);
            cachedProps[type].state = PropState.InBag;
        }
        var prop = cachedProps[type];


        if (!propIndexes.ContainsKey(type))
        {
            // Takes the lowest free slot: with types in slots 0 and 2, a new type gets slot 1.
            for (int i = 0; i < 100; ++i)
            {
                if (!propIndexes.ContainsValue(i))
                {
                    propIndexes[type] = i;
                    break;
                }
            }
        }

        var dstIndex = propIndexes[type];
        var dstTRS = propSockets[dstIndex];
        prop.transform.SetLocalTRS(dstTRS);
        prop.gameObject.SetActive(true);
    }

    public void AddPropWithAnimation(Prop prop)
    {
        Refresh();
        StartCoroutine(_AddPropWithAnimation(prop));
    }

    IEnumerator _AddPropWithAnimation(Prop srcProp)
    {
        var type = srcProp.type;

        if (!cachedProps.ContainsKey(type))
        {
            // Created under the source's parent and then reparented, which keeps its world
            // placement, so the flight starts where the scene prop stood.
            cachedProps[type] = Instantiate(srcProp, srcProp.transform.parent);
            cachedProps[type].transform.SetParent(transform);
            cachedProps[type].state = PropState.InBag;
        }
        else cachedProps[type].transform.SetTRS(srcProp.transform.GetTRS());
        var prop = cachedProps[type];



        if (!propIndexes.TryGetValue(type, out var dstIndex))
        {
            for (int i = 0; i < 100; ++i)
            {
                if (!propIndexes.ContainsValue(i))
                {
                    propIndexes[type] = i;
                    break;
                }
            }
        }
        prop.gameObject.SetActive(true);
        dstIndex = propIndexes[type];

        var srcTRS = prop.transform.GetLocalTRS();
        var dstTRS = propSockets[dstIndex];
        // Steps toward the slot once per frame over movingTime seconds, and then snaps to the
        // exact slot because t stops short of movingTime.
        for (var t = 0f; t < movingTime; t += Time.deltaTime)
        {
            var middleTRS = TRS.Lerp(srcTRS, dstTRS, t / movingTime);
            prop.transform.SetLocalTRS(middleTRS);
            yield return 0;
        }
        prop.transform.SetLocalTRS(dstTRS);
    }

    public void RemoveProp(Prop srcProp)
    {
        StopAllCoroutines();

        var type = srcProp.type;

        // Frees this slot for the next type that is added.
        propIndexes.Remove(type);
        cachedProps[type].gameObject.SetActive(false);
    }


}

public struct BagState
{
    public Dictionary<string, int> propIndexes;
    public BagState(Dictionary<string, int> propIndexes)
    {
        this.propIndexes = new Dictionary<string, int>(propIndexes);
    }
}
