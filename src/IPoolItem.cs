/*
 * Contract for pooled items: initialise from a prefab, reset, destroy, and a settable inUse flag.
 */
using UnityEngine;

public interface IPoolItem
{
    GameObject prefabInstance
    {
        get;
    }
    bool inUse
    {
        get;
        set;
    }

    void initialise(GameObject prefab);

    void destroy();

    void reset();
}
