using System;

using UnityEngine;

/// <summary>
/// This class is used to animate police cars. Please placed script on 
/// any object you wish to animate, it does not need to be on the police cart
/// </summary>
public class AnimatePolice: MonoBehaviour
{
	//Texture scrol size.
	private Vector2 _size;
	//Object render.
	private Renderer _myRenderer;
	// uve division on x. Difference of cols number.
	public int _uvTieX = 1;
	// uve division on y. Difference of rows number.
	public int _uvTieY = 1;
	// Count of drame per second.
	public int _fps = 10;

	//Last frame index.
	private int _lastIndex = -1;

	// Use this for initialization
	void Start ()
	{

		//Calc size of one frame.
		this._size = new Vector2 (1.0f / this._uvTieX, 1.0f / this._uvTieY);

		//Get render component.
		this._myRenderer = renderer;
		
		//If there is no, disable object.
		if (null == this._myRenderer) {
			this.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

		//Current frame index.
		int index = (int)(Time.timeSinceLevelLoad * this._fps) % (this._uvTieX * this._uvTieY);
		if (index != this._lastIndex) {
						//Cols number.
						int u = index % this._uvTieX;
						//Rows number.
						int v = index / this._uvTieX;

						//Shift ffsset.
						Vector2 offset = new Vector2 (u * this._size.x, 1.0f - this._size.y - v * this._size.y);
						//Set new frame.
						this._myRenderer.material.SetTextureOffset ("_MainTex", offset);
						//Set new size.
						this._myRenderer.material.SetTextureScale ("_MainTex", this._size);

						//Remember last frame number.
						this._lastIndex = index;
				}
	
	}

}
