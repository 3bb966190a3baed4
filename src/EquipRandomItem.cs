using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sample script showing how easy is it to implement a weapon swap.
/// You just attach this script to any object that has a collider, and assign a valid 'weapon' game object.
/// Every time you click on the object: it creates a clone of the assigned weapon, attaches it to the
/// attachment point, parents the attachment point to the previously equipped weapon's attachment point,
/// deletes the old weapon, then un-parents this attachment point.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	// Reference to the equipment that will receive the items
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Draws only from the first database in InvDatabase.list. If that database has no items,
		// clicks do nothing.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int q = (int)InvGameItem.Quality._LAST;

		// Random base item
		int index = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[index];

		// Wrap it in an equippable item
		InvGameItem gi = new InvGameItem(index, baseItem);
		// The upper bound q is exclusive, so _LAST itself is never picked.
		gi.quality = (InvGameItem.Quality)Random.Range(0, q);
		gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the item
		equipment.Equip(gi);
	}
}
