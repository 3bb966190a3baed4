/*
 * Pool of static models. initialise creates maxItems instances of the prefab, parents them under
 * PoolItems.Instance.items when that object exists, and leaves them inactive. fetch activates the
 * instance it hands out, and each release path deactivates the instance before the base reset
 * runs.
 */
using UnityEngine;

public class StaticModel_Pool : Pool
{
	public override void initialise(int maxItems, GameObject prefab)
	{	
		base.initialise(maxItems, prefab);
		
		for (int i = 0; i < _itemsMax; i++)
		{
			StaticModel_PoolItem item = new StaticModel_PoolItem();
			item.initialise(prefab);
			
			GameObject obj = PoolItems.Instance.items; 
			
			if (obj != null)
			{
				item.prefabInstance.transform.parent = obj.transform; 
			}
	
			item.prefabInstance.SetActive(false);
			_items.Add(item); 
		}	
		
		// Moves every instance to y = 1000 and sets the free count to the full size.
		releaseAll();
	}
	
	
	public override IPoolItem fetch()
	{
		IPoolItem item = base.fetch();
		
		if (item != null)
		{
			item.prefabInstance.SetActive(true);
		}
		
		return item;
	}
	
	
	public override void release(IPoolItem item)
	{
		if (item != null)
		{
			// Deactivated before base.release, so the item is hidden by the time it counts as free
			// again.
			item.prefabInstance.SetActive(false);
		}
		
    	base.release(item);
	}
	
	
	public override void release(int index)
	{
		if (_items[index] != null)
		{
			_items[index].prefabInstance.SetActive(false);
		}
		
		base.release(index);
	}
	
	
	public override void releaseAll()
	{
		foreach (IPoolItem current in _items) 
		{
			if (current != null)
			{
				current.prefabInstance.SetActive(false);
			}
		}
		
		base.releaseAll();
	}
}
