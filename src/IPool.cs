using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fixed-size pool of prefab instances, as Pool offers it.
/// </summary>
public interface IPool
{
	GameObject prefab { get; }
	List<IPoolItem> items { get; }
	int itemsMax { get; }
	int itemsFree { get; }
	int itemsUsed { get; }

	void initialise(int maxItems, GameObject prefab);
	void destroy();
	IPoolItem fetch();
	void release(int index);
	void release(IPoolItem item);
	void releaseAll();
}
