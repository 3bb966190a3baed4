using UnityEngine;

/// <summary>
/// This script can be used on buttons that you want to be able to replace items.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// Storage should be perhaps best reached through a singleton.
	/// In this example I've reference it directly, so you need to specify it.
	/// </summary>

	public UIItemStorage storage;

	/// <summary>
	/// Slot that will be observed for changes.
	/// </summary>

	public int slot = 0;

	/// <summary>
	/// Observe the appropriate storage slot.
	/// </summary>

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Try to replace the item in the specified slot.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
