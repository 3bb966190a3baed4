// Replaces NGUI: the inventory example classes (InvBaseItem, InvGameItem, InvDatabase,
// InvEquipment, UIItemSlot, UIItemStorage) used by the example scripts EquipItems,
// EquipRandomItem, UIEquipmentSlot, UIStorageSlot and InvAttachmentPoint.
using UnityEngine;
using System.Collections.Generic;

/// <summary>An item definition kept in an InvDatabase.</summary>
[System.Serializable]
public class InvBaseItem {

	public enum Slot {
		None,
		Weapon,
		Shield,
		Body,
		Shoulders,
		Bracers,
		Boots,
		Trinket,
	}

	/// <summary>The item's id inside its database (the low 16 bits of a 32-bit id).</summary>
	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	/// <summary>Prefab shown on the InvAttachmentPoint of the slot while the item is equipped.</summary>
	public GameObject attachment;
	public string iconName = "";
}

/// <summary>An item someone owns: a base item with a quality and a level.</summary>
[System.Serializable]
public class InvGameItem {

	/// <summary>Qualities from worst to best; _LAST counts them.</summary>
	public enum Quality {
		Broken,
		Cursed,
		Damaged,
		Worn,
		Sturdy,
		Polished,
		Improved,
		Crafted,
		Superior,
		Enchanted,
		Epic,
		Legendary,
		_LAST,
	}

	[SerializeField] int mBaseItemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	InvBaseItem mBaseItem;

	public InvGameItem (int id, InvBaseItem bi) {
		mBaseItemID = id;
		mBaseItem = bi;
	}

	/// <summary>The 32-bit id given at creation: database id &lt;&lt; 16 | item id.</summary>
	public int baseItemID {
		get { return mBaseItemID; }
	}

	/// <summary>The base item given at creation, else looked up by baseItemID.</summary>
	public InvBaseItem baseItem {
		get {
			if(mBaseItem == null) {
				mBaseItem = InvDatabase.FindByID(mBaseItemID);
			}
			return mBaseItem;
		}
	}

	/// <summary>E.g. "Sturdy Sword"; null without a base item.</summary>
	public string name {
		get { return (baseItem != null) ? quality.ToString() + " " + baseItem.name : null; }
	}
}

/// <summary>
/// A database of base items. Every enabled database is in InvDatabase.list; a 32-bit item id is
/// databaseID &lt;&lt; 16 | id16.
/// </summary>
public class InvDatabase : MonoBehaviour {

	static List<InvDatabase> mLive = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>The enabled databases, in the order they were enabled.</summary>
	public static InvDatabase[] list {
		get {
			mLive.RemoveAll(db => db == null);
			return mLive.ToArray();
		}
	}

	protected void OnEnable () {
		if(!mLive.Contains(this)) {
			mLive.Add(this);
		}
	}

	protected void OnDisable () {
		mLive.Remove(this);
	}

	InvBaseItem GetItem (int id16) {
		foreach(InvBaseItem item in items) {
			if(item != null && item.id16 == id16) {
				return item;
			}
		}
		return null;
	}

	/// <summary>The base item with that 32-bit id, or null.</summary>
	public static InvBaseItem FindByID (int id32) {
		int dbID = (id32 >> 16) & 0xFFFF;
		foreach(InvDatabase db in list) {
			if(db.databaseID == dbID) {
				return db.GetItem(id32 & 0xFFFF);
			}
		}
		return null;
	}
}

/// <summary>
/// What a character wears: one item per slot. Equipping or replacing also updates the
/// InvAttachmentPoint children of the same slot with the item's attachment prefab.
/// </summary>
public class InvEquipment : MonoBehaviour {

	InvGameItem[] mItems;

	public InvGameItem[] equippedItems {
		get { return mItems; }
	}

	static int Index (InvBaseItem.Slot slot) {
		return (int)slot - 1;
	}

	/// <summary>
	/// Puts the item (or nothing, for null) in the slot and returns what was there. An item whose
	/// base item does not fit that slot is handed back and nothing changes.
	/// </summary>
	public InvGameItem Replace (InvBaseItem.Slot slot, InvGameItem item) {
		InvBaseItem baseItem = (item != null) ? item.baseItem : null;
		if(slot == InvBaseItem.Slot.None || (item != null && (baseItem == null || baseItem.slot != slot))) {
			return item;
		}
		if(mItems == null) {
			mItems = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length - 1];
		}
		InvGameItem prev = mItems[Index(slot)];
		mItems[Index(slot)] = item;

		foreach(InvAttachmentPoint ap in GetComponentsInChildren<InvAttachmentPoint>()) {
			if(ap.slot == slot) {
				ap.Attach((baseItem != null) ? baseItem.attachment : null);
			}
		}
		return prev;
	}

	/// <summary>Puts the item in its base item's slot and returns what was there.</summary>
	public InvGameItem Equip (InvGameItem item) {
		if(item == null) {
			return null;
		}
		InvBaseItem baseItem = item.baseItem;
		if(baseItem == null) {
			Debug.LogWarning("Can't equip an item without a base item");
			return item;
		}
		return Replace(baseItem.slot, item);
	}

	public InvGameItem GetItem (InvBaseItem.Slot slot) {
		if(mItems == null || slot == InvBaseItem.Slot.None) {
			return null;
		}
		return mItems[Index(slot)];
	}
}

/// <summary>
/// A clickable slot showing one item. A click with nothing in hand picks the slot's item up; a
/// click with an item in hand puts it in (Replace) and keeps whatever came back in hand. The icon
/// shows the item's iconName and the label its name (or the label's own text when empty).
/// </summary>
public abstract class UIItemSlot : MonoBehaviour {

	public UISprite icon;
	public UILabel label;

	static InvGameItem mDraggedItem;

	string mEmptyText;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace (InvGameItem item);

	protected void OnClick () {
		if(mDraggedItem != null) {
			mDraggedItem = Replace(mDraggedItem);
		}
		else if(observedItem != null) {
			mDraggedItem = Replace(null);
		}
		UpdateView();
	}

	protected void Update () {
		UpdateView();
	}

	void UpdateView () {
		InvGameItem item = observedItem;
		InvBaseItem bi = (item != null) ? item.baseItem : null;
		if(icon != null) {
			icon.spriteName = (bi != null) ? bi.iconName : "";
			icon.enabled = bi != null;
		}
		if(label != null) {
			if(mEmptyText == null) {
				mEmptyText = label.text;
			}
			label.text = (item != null) ? item.name : mEmptyText;
		}
	}
}

/// <summary>A storage of maxItemCount places, each empty (null) or holding an item.</summary>
public class UIItemStorage : MonoBehaviour {

	public int maxItemCount = 8;

	List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> items {
		get {
			while(mItems.Count < maxItemCount) {
				mItems.Add(null);
			}
			return mItems;
		}
	}

	public InvGameItem GetItem (int slot) {
		return (slot >= 0 && slot < items.Count) ? mItems[slot] : null;
	}

	/// <summary>Puts the item in that place and returns what was there; out of range it is handed back.</summary>
	public InvGameItem Replace (int slot, InvGameItem item) {
		if(slot < 0 || slot >= items.Count) {
			return item;
		}
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}
