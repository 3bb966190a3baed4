/*
 * Exposes a scene-assigned items GameObject through a static Instance, which stays null until
 * Awake runs.
 */
using UnityEngine;

public class PoolItems : MonoBehaviour
{
    private static PoolItems instance;

    public static PoolItems Instance
    {
        get { return instance; }
    }

    public GameObject items;

    void Awake ( )
    {
        instance = this;
    }
}
