/*
 * Scrolls this renderer's material texture offset at scrollSpeed per second, applying accumulated
 * time in steps of at least 1/24 s.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour {
	private Material mat;
    private float acamulatedTime = 0f;

    public Vector2 scrollSpeed = Vector2.one;
	void Start () {	
		mat = renderer.material;	
	}
	
	void Update () {
        acamulatedTime += Time.deltaTime;
        if(acamulatedTime >= 1/24f)
        {
            mat.mainTextureOffset += scrollSpeed  *  acamulatedTime;
            acamulatedTime = 0;
        }
	}
}
