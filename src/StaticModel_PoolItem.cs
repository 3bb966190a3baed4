/*
 * Concrete PoolItem created by StaticModel_Pool; it keeps the base instantiation unchanged.
 */
using UnityEngine;

public class StaticModel_PoolItem : PoolItem
{	
	public override void initialise(GameObject prefab)
	{
		base.initialise(prefab);
	}
}
