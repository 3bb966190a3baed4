/*
 * Wraps one instance of a prefab, created at the origin, with an in-use flag; clearing the flag or
 * calling reset marks it free and moves the instance to y = 1000. SetRenderers switches every
 * Renderer in an object's hierarchy on or off.
 */
using UnityEngine;

public abstract class PoolItem : IPoolItem
{
	private GameObject _prefabInstance;
	private bool _inUse;	
	
	public GameObject prefabInstance
	{ get { return _prefabInstance; } }
	
	public bool inUse
	{
		get { return _inUse; }
		// Setting false calls reset, and reset writes _inUse directly rather than through this
		// setter, so the two do not recurse.
		set 
		{ 
			_inUse = value;
			if (!_inUse) 
			{
				reset();
			}
		}
	}
	
	public virtual void initialise(GameObject prefab)
	{
		_prefabInstance = (GameObject)(UnityEngine.Object.Instantiate (prefab, Vector3.zero, Quaternion.identity));
		wakeMaterials(_prefabInstance);
	}
	
	
	public virtual void destroy()
	{
        UnityEngine.Object.Destroy(_prefabInstance);
    }
	
	
	public virtual void reset()
	{
		_inUse = false;
		// Only the position moves here; whether the object is active is left to the owning pool.
		_prefabInstance.transform.position = new Vector3(0, 1000, 0);
    }

    /// <summary>
    /// Walks the transform hierarchy depth-first; an object without a Renderer is skipped, but its
    /// children are still visited.
    /// </summary>
    public void SetRenderers(GameObject obj, bool state)
    {
        if (obj.GetComponent<Renderer>() != null)
        {
            obj.GetComponent<Renderer>().enabled = state;
        }

        foreach (Transform child in obj.transform)
        {
            SetRenderers(child.gameObject, state);
        }
    }

    private void wakeMaterials(GameObject obj)
    {
        if (obj.GetComponent<Renderer>() != null)
        {
            Material[] mats = obj.GetComponent<Renderer>().sharedMaterials;
            foreach (Material mat in mats)
            {
                if (mat != null && mat.mainTexture != null)
                {
                    Texture tex = mat.mainTexture;
                    if (tex.name == string.Empty)
                    {

                    }
                }
            }
        }

        foreach (Transform child in obj.transform)
        {
            wakeMaterials(child.gameObject);
        }
    }
}
