using UnityEngine;

/// <summary>
/// This script can be used on buttons that you want to be able to replace items.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// Equipment should be perhaps best reached through a singleton.
	/// In this example I've reference it directly, so you need to specify it.
	/// </summary>

	public InvEquipment equipment;

	/// <summary>
	/// Slot that will be observed for changes.
	/// </summary>

	public InvBaseItem.Slot slot;

	/// <summary>
	/// Observe the appropriate equipment slot.
	/// </summary>

	protected override  InvGameItem observedItem
	{
		get
		{
			// With no equipment assigned, the slot shows no item.
			return (equipment != null) ? equipment.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Try to replace the equipment in the specified slot.
	/// </summary>

	protected override  InvGameItem Replace (InvGameItem item)
	{
		// Without equipment, the offered item is handed back unchanged, so nothing is swapped.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
