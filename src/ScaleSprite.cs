/*
 * Context-menu tool that bakes this transform's x and y scale into child sprites and labels, then
 * resets the scale to 1.
 */
using UnityEngine;
public class ScaleSprite : MonoBehaviour {
	[ContextMenu("Scale")]
	void scale(){
		float w = transform.localScale.x;
		float h = transform.localScale.y;
		UISprite[] sprites = GetComponentsInChildren<UISprite> ();
		foreach (UISprite sprite in sprites) {
			// Positions and sizes are multiplied by the scale, and sizes are truncated to int, so
			// 0.5 × 25 gives 12.
			sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x * w,sprite.transform.localPosition.y*h,sprite.transform.localPosition.z);
			sprite.width = (int)(sprite.width * w);
			sprite.height = (int)(sprite.height * h);
		}

		UILabel[] labels = GetComponentsInChildren<UILabel> ();
		foreach (UILabel label in labels) {
			// Font size follows only the x scale.
			label.fontSize = (int)(label.fontSize*w);
		}
		// After the reset, running the tool again multiplies by 1 and changes nothing.
		transform.localScale = new Vector3 (1, 1, 1);
	}
}
