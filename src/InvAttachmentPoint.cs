using UnityEngine;

/// <summary>
/// Simple example script showing how it's possible to attach various object to the player.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// The item type must match this value. You should create one attachment point per equipment type.
	/// </summary>

	public InvBaseItem.Slot slot;
	// Previous prefab used to create these contents
	GameObject mPrefab;
	// Contents on this attachment point
	GameObject mChild;

	/// <summary>
	/// Attach such items to the equipped weapons.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the same prefab again returns the existing child untouched. A null prefab only
		// destroys the current child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;
			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;

				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform trans = mChild.transform;
				trans.parent = t;
				// Resets the local transform after parenting so the item sits exactly on the point
				// at unit scale.
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.identity;
				trans.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
