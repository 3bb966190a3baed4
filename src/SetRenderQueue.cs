/*
 * Gives this object's renderer, or its particle system's renderer, a material copy with
 * renderQueue set, and destroys that copy on destroy.
 */
using UnityEngine;


public class SetRenderQueue : MonoBehaviour
{
	public int       renderQueue = 3000;

	private Material mMat;

	void Start()
	{
		updateSetting ();
	}

	void FixUpdate()
	{
		updateSetting ();
	}

	void updateSetting()
	{
		// 如果有renderer。。来改变外观
		Renderer r = GetComponent<Renderer>();
		if (r == null)
		{
			ParticleSystem ps = GetComponent<ParticleSystem>();
			if (ps != null)
			{
				r = ps.GetComponent<Renderer>();
			}
		}
		if (r != null)
		{
			// Copying sharedMaterial keeps the change off the shared asset; each call builds a
			// fresh copy and overwrites mMat.
			mMat = new Material(r.sharedMaterial);
			mMat.renderQueue = this.renderQueue;   // 改变偏移值，让显示在最上层..
			r.material = mMat;
		}
	}

	void OnDestroy()
	{
		// The copy is not freed with the object, so it is destroyed here.
		if (mMat != null) 
		{
			Destroy (mMat);
		}
	}
}
