/*
 * On Start, equips every resolvable ID in itemIDs onto this object's InvEquipment, adding that
 * component if absent. Each item gets a random quality and a level between its base item's bounds.
 * IDs the database cannot resolve are logged, and the script then removes itself so it runs once.
 */
using UnityEngine;

/// <summary>
/// Example script that adds the specified items to the equipment on Start().
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// The integer Random.Range excludes its upper bound, so quality is drawn from 0 up to
			// but not including _LAST.
			int q = (int)InvGameItem.Quality._LAST;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem gi = new InvGameItem(id, baseItem);
					gi.quality = (InvGameItem.Quality)Random.Range(0, q);
					gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// Destroy(this) removes only this component, not the game object, and runs even when
		// itemIDs is null or empty.
		Destroy(this);
	}
}
