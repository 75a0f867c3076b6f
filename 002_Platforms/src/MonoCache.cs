/*
 * Keeps a static list of every enabled MonoCache, so one caller can walk allUpdate and call Tick
 * on each instance without each one needing its own Update. Subclasses put their per-frame work in
 * onTick.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonoCache : MonoBehaviour
{
    private void OnEnable()
    {
        DoCache(false);
    }

    private void OnDisable()
    {
        // OnDisable and OnDestroy both remove this instance, and a second removal of an absent
        // item does nothing.
        DoCache(true);
    }

    private void OnDestroy()
    {
        DoCache(true);
    }

    private void DoCache(bool remove)
    {
        if (remove)
        {
            allUpdate.Remove(this);
        }
        else
        {
            allUpdate.Add(this);
        }
    }

    public static List<MonoCache> allUpdate = new List<MonoCache>(100001);

    public void Tick()
    {
        onTick();
    }

    public virtual void onTick()
    {
        
    }
}
