/*
 * Displays one tile of a shared atlas image on this object's UITexture, either a full background
 * or a divider strip, and sizes its collider to match. setBackgroundType records the tile kind and
 * image, then applies the atlas region at once. OnDisable releases the material and OnEnable
 * rebuilds it, with isReady passing the state between them. When the player touches a divider past
 * the first pattern, the gameplay manager's level label and geisha animation are shown.
 */
using UnityEngine;



public class BackgroundPrefab : MonoBehaviour {

	private UITexture mtexture; 
	private BoxCollider2D box;

	public BackgroundType Tipo;
	public bool isReady = false; 
	public Texture2D immagine;

	/// <summary>
	/// Stays -1 until set from outside; the level label appears only for 1 or more and shows
	/// nPattern + 1, so pattern 1 reads "Level 2".
	/// </summary>
	public int nPattern = -1;

	/// <summary>
	/// Atlas size in pixels; getUVRect divides by these two values to turn pixel rectangles into
	/// 0–1 UV coordinates.
	/// </summary>
	private int width = 1024;
	private int height = 2048;


	private Rect Background;
	private Rect Divisore;

	void Awake() {
		mtexture = this.gameObject.GetComponent<UITexture>();
		box = this.gameObject.GetComponent<BoxCollider2D>();
		// The background is the top 1280 pixel rows of the atlas, 864 wide, and the divider is the
		// 426 rows below it (1280 to 1706). Both are drawn at double size: 1728×2560 and 1728×852.
		Background = new Rect(0, 0, 864, 1280);
		Divisore = new Rect (0, 1280, 864, 426);
	}
	
	private void SetUVRect (BackgroundType type) {
		// The material is created here on demand because OnDisable destroys it and sets it to
		// null.
		if (mtexture.material == null) {
			mtexture.material = new Material(Shader.Find ("Unlit/Transparent Colored"));
		}
		mtexture.mainTexture = immagine;
		
		if(type == BackgroundType.Divisore){
			mtexture.uvRect = this.getUVRect(Divisore);
			mtexture.width = 1728;
			mtexture.height = 852;
			// A divider tagged "Base" keeps its existing collider size.
			if(this.gameObject.tag != "Base")
				box.size = new Vector2(1728,852);
		}
		else{
			mtexture.uvRect = this.getUVRect(Background);
			mtexture.width = 1728;
			mtexture.height = 2560;
			box.size = new Vector2(1728,2560);
		}
	}

	void OnTriggerEnter2D( Collider2D collision ){
		if(Tipo == BackgroundType.Divisore && collision.gameObject.tag == "Player")
		{
			if(nPattern >= 1){
				((GameplayManager)Core.Instance.manager).prefabAnimation(((GameplayManager)Core.Instance.manager).geishaAnim,"geisha", true, false, 7);
				int numero = nPattern + 1;
				((GameplayManager)Core.Instance.manager).LivelloLbl.gameObject.SetActive(true);
				((GameplayManager)Core.Instance.manager).LivelloLbl.text = "Level " + numero;
			}
		}	
	}	

	void OnCollisionEnter2D( Collision2D collision ){
		if(Tipo == BackgroundType.Divisore && collision.gameObject.tag == "Player")
		{
			if(nPattern >= 1){
				((GameplayManager)Core.Instance.manager).prefabAnimation(((GameplayManager)Core.Instance.manager).geishaAnim,"geisha", true, false, 7);
				int numero = nPattern + 1;
				((GameplayManager)Core.Instance.manager).LivelloLbl.gameObject.SetActive(true);
				((GameplayManager)Core.Instance.manager).LivelloLbl.text = "Level " + numero;
			}
		}	
	}

	/// <summary>
	/// Must match the heights set in SetUVRect; these getters return the same constants rather than
	/// reading the widget.
	/// </summary>
	public int getBackgroundHeight(){
		return 2560;
	}

	public int getDivisoreHeight(){
		return 852;
	}

	public void setBackgroundType(BackgroundType type, Texture2D img = null){


		Tipo = type;
		if(img != null)
			immagine = img;
		isReady = true;
		this.SetUVRect (type);


	}

	/// <summary>
	/// Rebuilds the material only when a type was set earlier and an image exists, then clears
	/// isReady so the next OnDisable releases the material again.
	/// </summary>
	void OnEnable(){
		if (isReady) {
			if(immagine != null)
				SetUVRect(Tipo);
			isReady = false;
		}
	}

	/// <summary>
	/// isReady flips so OnEnable reapplies the texture after the material is destroyed here.
	/// </summary>
	void OnDisable(){
		if (!isReady) {
			mtexture.mainTexture = null;
			Destroy(mtexture.material);
			mtexture.material = null;
			isReady = true;
		}
	}
	
	/// <summary>
	/// Pixel rectangles count y from the atlas top, while UVs count from the bottom, so y is
	/// flipped. For Divisore (0,1280,864,426): xMin 0, xMax 864/1024 = 0.84375, yMin 1 − 1706/2048
	/// ≈ 0.167, yMax 1 − 1280/2048 = 0.375.
	/// </summary>
	private Rect getUVRect(Rect rectangle)
	{
		Rect newRect = rectangle;
		newRect.xMin = rectangle.xMin / width;
		newRect.xMax = rectangle.xMax / width;
		newRect.yMin = 1 - rectangle.yMax / height;
		newRect.yMax = 1 - rectangle.yMin / height;
		return newRect;
	}


}
