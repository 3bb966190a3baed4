/*
 * Circles this object around target at orbitDistance and orbitHeight, advancing orbitSpeed degrees
 * per second, and keeps it facing the target each frame.
 */
using UnityEngine;

public class Camera_Orbit : MonoBehaviour 
{
	public GameObject target;
	public float orbitDistance;
	public float orbitHeight;
	public float orbitSpeed;
	
	private float _angle;
	
	void Update () 
	{
		_angle+=orbitSpeed * Time.deltaTime;
		
		var offsetX = Mathf.Cos (_angle * Mathf.Deg2Rad) * orbitDistance;
		var offsetZ = Mathf.Sin (_angle * Mathf.Deg2Rad) * orbitDistance;
		
		Vector3 pos = new Vector3(target.transform.position.x + offsetX,target.transform.position.y + orbitHeight,target.transform.position.z + offsetZ);
		
		transform.position = pos;
		transform.LookAt (target.transform.position);
		
	}
}
