/*
 * From its "restore" context menu, writes the stored verts array back into this object's mesh;
 * zScale is not read here.
 */
using UnityEngine;

public class MeshVerts : MonoBehaviour {
	public Vector3[] verts;
	public float zScale;
	[ContextMenu("restore")]
	public void Restore(){
		MeshFilter Filter = GetComponent<MeshFilter> ();
		// MeshFilter.mesh returns an instance owned by this object, so the shared mesh asset stays
		// unchanged.
		Mesh mesh = Filter.mesh;
		mesh.vertices = verts;
	}
}
