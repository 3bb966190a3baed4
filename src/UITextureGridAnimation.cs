/*
 * Scrolls a tiled UITexture: Start optionally scales the uv rect by widget size over orgW and orgH
 * so the image repeats, e.g. width 200 over orgW 100 doubles uv width, and Update shifts the uv
 * offset by the speeds per second.
 */
using UnityEngine;

public class UITextureGridAnimation : MonoBehaviour {
	
    public bool setAspect;
	
	public int orgW;
	public int orgH;
	public float orgUVW;
	public float orgUVH;
	
	public float Xspeed = 0f;
	public float Yspeed = 0f;
	UITexture _tex;
	
    void Start () {
		_tex = GetComponent<UITexture>();
    
        if (setAspect) {
            float width = _tex.uvRect.width;
            float height = _tex.uvRect.height;
			
			
			float sizeWidth = (float)_tex.width / (float)orgW;
			float sizeHeight = (float)_tex.height / (float)orgH;
			
            _tex.uvRect = new Rect(0, 0, (sizeWidth * width), (sizeHeight*height));
        }
	}
	
	// Update is called once per frame
	void Update () {

        _tex.uvRect = new Rect(_tex.uvRect.x + Xspeed * Time.deltaTime, _tex.uvRect.y + Yspeed * Time.deltaTime, _tex.uvRect.width, _tex.uvRect.height);
    }
}
