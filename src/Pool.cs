/*
 * Fixed-size object pool base: initialise records the size and prefab and creates an empty list
 * that subclasses fill, fetch hands out the first item not in use, and the release methods free
 * items by calling reset on them. After a fetch or a single release, the free count is recounted
 * from every item's inUse flag instead of being adjusted by one, so it follows the flags.
 * initialise must run before any other member, because _items is null until then and again after
 * destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Pool : IPool
{
	#region Protected Variables
	protected GameObject _prefab;
	protected List<IPoolItem> _items;
	protected int _itemsMax;
	#endregion

	#region Private Variables
	private int _itemsFree;
	#endregion



	#region Accessors
	public GameObject prefab
	{get{ return _prefab;}}
	
	public List<IPoolItem> items
	{get{ return _items;}}
	
	public int itemsMax
	{get{ return _itemsMax;}}
	
	public int itemsFree
	{get{ return _itemsFree;}}
	
	/// <summary>
	/// Derived from the cached free count: with 3 max and 1 free this gives 2 used.
	/// </summary>
	public int itemsUsed
	{get {return _itemsMax - _itemsFree;}}
	#endregion




	public virtual void initialise(int maxItems, GameObject prefab)
	{
		_itemsMax = maxItems;
		_itemsFree = maxItems;
		_items = new List<IPoolItem> (_itemsMax);
		_prefab = prefab;
	}
	
	
	public virtual void destroy()
	{
		foreach (IPoolItem current in _items) 
		{
			current.destroy();	
		}
		_items = null;
	}
	
	
	/// <summary>
	/// Scans from index 0, so the lowest-index free item is always handed out first; returns null
	/// when every item is in use, and callers must check for that.
	/// </summary>
	public virtual IPoolItem fetch()
	{
		for (int i = 0; i < _items.Count; i++) 
		{
			if (!_items[i].inUse) 
			{
				_items[i].inUse = true;
				_itemsFree = _items.FindAll (delegate (IPoolItem p) {return !p.inUse;}).Count;
				return _items[i];
			}	
		}

		return null;
	}
	
	
	public virtual void release(int index)
	{	
		_items[index].reset();	
		_itemsFree = _items.FindAll (delegate (IPoolItem i) {return !i.inUse;}).Count;
	}
	
	
	public virtual void release(IPoolItem item)
	{
		if (item != null)
		{
			item.reset();
			_itemsFree = _items.FindAll (delegate (IPoolItem i) {return !i.inUse;}).Count;
		}
	}


	public virtual void releaseAll()
	{
		foreach (IPoolItem current in _items) 
		{
			current.reset();
		}
		
		// Set straight to the maximum rather than recounted, since reset has just cleared every
		// item's flag.
		_itemsFree = _itemsMax;
	}
}
