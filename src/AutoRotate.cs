using UnityEngine;

/// <summary>
/// Simple example script that rotates the attached game object.
/// </summary>

public class AutoRotate : MonoBehaviour
{
	public float speed = 1f;

	void Update ()
	{
		// Adds speed degrees around z once per frame, so the turning rate depends on frame rate.
		gameObject.transform.eulerAngles = new Vector3 (gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y, gameObject.transform.eulerAngles.z+speed);
	}
}
