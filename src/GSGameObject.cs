/*
 * Each instance adds itself to a shared static list in Awake and removes itself in OnDestroy, so
 * lookups by ID and the next-free-ID calculation scan that list. Serialized builds a nested
 * dictionary of ID, name, local position, own active flag and, through getComponent, one
 * dictionary per UI or collider component cached in Awake. Deserialize(Oggetto) goes the other
 * way, writing stored values back into the cached components and then the local position and
 * active flag. Each vector-like value is stored as a single dictionary inside a one-element list.
 * Both directions read the references cached in Awake, so Awake must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ExecuteInEditMode makes Awake and OnDestroy run in the editor too, so the list is filled and
/// emptied outside play mode as well.
/// </summary>
[ExecuteInEditMode]
public class GSGameObject : MonoBehaviour {
    /// <summary>
    /// Shared registry of live instances; entries are added in Awake and removed in OnDestroy, and
    /// the ID lookups below scan it in order.
    /// </summary>
    static public List<GSGameObject> list = new List<GSGameObject>();
	
	public int ID;

	[HideInInspector]
	public Vector3 Position;
	[HideInInspector]
	public bool isPixelPerfect;

	/// <summary>
	/// Component references cached once in Awake; any that is null is skipped by both getComponent
	/// and Deserialize(Oggetto).
	/// </summary>
	private UISprite 			sprite;
	private UILabel 			label;
	private UIPanel 			panel;
	private UIWidget			widget;
	private UIGrid				grid;
	private BoxCollider			boxcollider;
	private BoxCollider2D		boxcollider2D;

	/// <summary>
	/// Returns one more than the largest ID in the list, or 0 when the list is empty. Example: IDs
	/// 3, 7 and 2 give 8. The int.MinValue start value marks the empty case.
	/// </summary>
	static public int nextUnusuedID{
		get{
			int maxID = int.MinValue;

			for(int i = 0; i < list.Count; i++){
				maxID = Mathf.Max( maxID, list[i].ID);
			}

			return maxID == int.MinValue ? 0 : maxID + 1;
		}
	}

	void Awake () {
		list.Add (this);

		sprite = GetComponent<UISprite>();
		label  = GetComponent<UILabel>();
		panel  = GetComponent<UIPanel>();
		grid   = GetComponent<UIGrid>();

		widget = GetComponent<UIWidget>();
		boxcollider = GetComponent<BoxCollider>();
		boxcollider2D = GetComponent<BoxCollider2D>();
	}

	/// <summary>
	/// Builds a nested dictionary of ID, GameObject name, local position as a one-element list
	/// holding an X/Y/Z dictionary, the active flag and, when any cached component exists, the
	/// component list.
	/// </summary>
	public object Serialized(){
		string ret = string.Empty;

		Dictionary<string, object> oggetto = new Dictionary<string, object>();

		oggetto.Add ("ID",ID);
		
		string name = this.gameObject.name;
		oggetto.Add ("Name",name);
		Dictionary<string,object> pos = new Dictionary<string,object>();
		pos.Add("X",transform.localPosition.x);
		pos.Add("Y",transform.localPosition.y);
		pos.Add("Z",transform.localPosition.z);
		List<object> listPos = new List<object>();
		listPos.Add(pos);
		
		oggetto.Add("Position",listPos);

		// Records the object's own flag, so a child of an inactive parent keeps it.
		bool attivo = this.gameObject.activeSelf;
		oggetto.Add("SetActive",attivo);

		// Null when none of the seven cached components is present, in which case the "Component"
		// key is left out.
		object comp = getComponent();
		if(comp != null)
			oggetto.Add("Component",comp);

		ret = MiniJSON.Json.Serialize(oggetto);

		return oggetto;
	}

	void OnDestroy(){
		list.Remove (this);
	}

	/// <summary>
	/// Linear scan returning the first instance with a matching ID, or null when none matches; with
	/// duplicate IDs the earliest-registered wins.
	/// </summary>
	static public GSGameObject getGsGameObject(int ID){
		List<GSGameObject> _list = list;
		GSGameObject gsGO = null;

		for(int i = 0 ; i < _list.Count; i++){
			if(_list[i].ID == ID){
				gsGO = _list[i];
				return gsGO;
			}
		}

		return gsGO;
	}

	/// <summary>
	/// Collects one dictionary per present component in a fixed order: sprite, label, panel, grid,
	/// widget, BoxCollider, BoxCollider2D. Returns null rather than an empty list when none is
	/// present. Each dictionary carries a "Name" key that Deserialize(Oggetto) later looks up.
	/// </summary>
	public object getComponent(){
		object spriteComp = null;
		object labelComp = null;
		object panelComp = null;
		object gridComp = null;
		object widgetComp = null;
		object boxCollider = null;
		object boxCollider2D = null;

		int numElement = 0;
		int count = 0;
		int spriteCount = 0;
		int labelCount = 0;
		int panelCount = 0;
		int gridCount = 0;
		int widgetCount = 0;
		int boxColliderCount = 0;
		int boxCollider2DCount = 0;

		if(sprite != null){
			spriteCount++;
			spriteComp = getSpriteComponent();
		}

		if(label != null){
			labelCount++;
			labelComp = getLabelComponent();
		}

		if(panel != null){
			panelCount++;
			panelComp = getPanelComponent();
		}

		if(grid != null){
			gridCount++;
			gridComp = getGridComponent();
		}

		if(widget != null){
			widgetCount++;
			widgetComp = getWidgetComponent();
		}
		
		if(boxcollider != null){
			boxColliderCount++;
			boxCollider = getBoxColliderComponent();
		}

		if(boxcollider2D != null){
			boxCollider2DCount++;
			boxCollider2D = getBoxCollider2DComponent();
		}
		// The sum counts present components; zero means no list is built and null is returned.
		numElement = spriteCount + labelCount + panelCount + gridCount + widgetCount + boxColliderCount + boxCollider2DCount;
		if(numElement != 0){
			List<object> comp = new List<object>();
			if(spriteCount != 0){
				comp.Add(spriteComp);
				count++;
			}
			if(labelCount != 0){
				comp.Add(labelComp);
				count++;
			}
			if(panelCount != 0){
				comp.Add(panelComp);
				count++;
			}
			if(gridCount != 0){
				comp.Add (gridComp);
				count++;
			}
			if(widgetCount != 0){
				comp.Add (widgetComp);
				count++;
			}
			if(boxColliderCount != 0){
				comp.Add (boxCollider);
				count++;
			}
			if(boxCollider2DCount != 0){
				comp.Add (boxCollider2D);
			}
			return comp;
		}
		return null;
	}
	
	/// <summary>
	/// Size and center are each stored as an X/Y dictionary inside a one-element list, the same
	/// shape used for Position.
	/// </summary>
	private object getBoxCollider2DComponent(){
		Dictionary<string,object> boxCollider2D = new Dictionary<string, object>();
		Dictionary<string,object> size = new Dictionary<string, object>();
		Dictionary<string,object> center = new Dictionary<string, object>();
		
		boxCollider2D.Add ("Name","BoxCollider2D");

		size.Add("X",this.boxcollider2D.size.x);
		size.Add("Y",this.boxcollider2D.size.y);
		List<object> injectSize = new List<object>();
		injectSize.Add(size);	
		boxCollider2D.Add ("Size",injectSize);

		
		center.Add("X",this.boxcollider2D.center.x);
		center.Add("Y",this.boxcollider2D.center.y);
		List<object> injectCenter = new List<object>();
		injectCenter.Add(center);	
		boxCollider2D.Add ("Center",injectCenter);

		return boxCollider2D;
	}

	/// <summary>
	/// Only X and Y of the 3D collider are kept; Deserialize(Oggetto) restores size z as 1 and
	/// center z as 0.
	/// </summary>
	private object getBoxColliderComponent(){
		Dictionary<string,object> boxCollider = new Dictionary<string, object>();
		Dictionary<string,object> size = new Dictionary<string, object>();
		Dictionary<string,object> center = new Dictionary<string, object>();
		
		boxCollider.Add ("Name","BoxCollider");

		size.Add("X",this.boxcollider.size.x);
		size.Add("Y",this.boxcollider.size.y);
		List<object> injectSize = new List<object>();
		injectSize.Add(size);
		
		boxCollider.Add ("Size",injectSize);

		center.Add("X",this.boxcollider.center.x);
		center.Add("Y",this.boxcollider.center.y);
		List<object> injectCenter = new List<object>();
		injectCenter.Add(center);	
		boxCollider.Add ("Center",injectCenter);

		return boxCollider;
	}

	private object getWidgetComponent(){
		Dictionary<string,object> cmp = new Dictionary<string, object>();
		
		cmp.Add ("Name","UIWidget");
		cmp.Add ("Width",this.widget.width);
		cmp.Add ("Height",this.widget.height);

		return cmp;
	}

	private object getGridComponent(){
		Dictionary<string,object> grid = new Dictionary<string, object>();
		
		grid.Add ("Name","UIGrid");
		grid.Add ("cellWidth",this.grid.cellWidth);
		grid.Add ("cellHeight",this.grid.cellHeight);

		return grid;
	}
	
	private object getSpriteComponent(){
		Dictionary<string,object> sprites = new Dictionary<string, object>();
		
		sprites.Add ("Name","UISprite");
		sprites.Add ("SpriteName",this.sprite.spriteName);
		sprites.Add ("Width",this.sprite.width);
		sprites.Add ("Height",this.sprite.height);

		return sprites;
	}

	private object getLabelComponent(){
		Dictionary<string,object> labels = new Dictionary<string, object>();
		
		labels.Add ("Name","UILabel");
		labels.Add ("fontSize",label.fontSize);
		labels.Add ("Width",label.width);
		labels.Add ("Height",label.height);

		return labels;
	}

	/// <summary>
	/// baseClipRegion packs center in x,y and size in z,w; for example (10, 20, 300, 200) is stored
	/// as Center X=10, Y=20 and Size X=300, Y=200.
	/// </summary>
	private object getPanelComponent(){
		Dictionary<string,object> panels = new Dictionary<string, object>();

		Dictionary<string,object> center = new Dictionary<string, object>();
		Dictionary<string,object> size = new Dictionary<string, object>();
		
		panels.Add ("Name","UIPanel");
		Vector4 baseClip = panel.baseClipRegion;
		
		size.Add("X",baseClip.z);
		size.Add("Y",baseClip.w);
		List<object> injectSize = new List<object>();
		injectSize.Add(size);			
		panels.Add ("Size",injectSize);

		List<object> injectCenter = new List<object>();
		center.Add("X",baseClip.x);
		center.Add("Y",baseClip.y);
		injectCenter.Add (center);
		panels.Add ("Center",injectCenter);

		return panels;
	}

	/// <summary>
	/// Applies to every instance whose ID matches, not just the first; it sets world position
	/// rather than local position, and makes the widget pixel perfect before moving it.
	/// </summary>
	[System.Obsolete()]
	static public void Deserialize(int _id,Vector3 _vettore, bool _isActive){
		List<GSGameObject> _list = list;
		for(int i = 0 ; i < _list.Count; i++){
			if(_list[i].ID == _id){

				UIWidget ui = _list[i].GetComponent<UIWidget>();
				if(ui != null)
					ui.MakePixelPerfect();
				_list[i].gameObject.transform.position = _vettore;
				_list[i].gameObject.SetActive(_isActive);
			}
		}
	}

	/// <summary>
	/// For each cached component, finds the entry with the same "Name" written by getComponent and
	/// copies its values back; components absent on this object are skipped whatever ogg holds.
	/// Position and active flag are applied after all components.
	/// </summary>
	public void Deserialize(Oggetto ogg){

		if(sprite != null){
			Componente comp = ogg.Componenti.getComponenteByName("UISprite");

			sprite.spriteName = comp.SpriteName;

			// MakePixelPerfect runs after the sprite name changes, so the size follows the new
			// sprite; the stored Width and Height are not applied.
			sprite.MakePixelPerfect();
		}
		
		if(label != null){
			Componente comp = ogg.Componenti.getComponenteByName("UILabel");

			label.width = comp.Width;
			label.height = comp.Height;
			label.fontSize = comp.fontSize;
		}
		
		if(grid != null){
			Componente comp = ogg.Componenti.getComponenteByName("UIGrid");

			grid.cellHeight = comp.cellHeight;
			grid.cellWidth = comp.cellWidth;
			// Reposition lays out the grid's children again with the new cell sizes.
			grid.Reposition();
		}

		if(widget != null){
			Componente comp = ogg.Componenti.getComponenteByName("UIWidget");

			widget.width = comp.Width;
			widget.height = comp.Height;
		}
		
		if(panel != null){
			Componente comp = ogg.Componenti.getComponenteByName("UIPanel");

			// Rebuilds the packed vector in the order getPanelComponent split it: center x,y then
			// size x,y.
			Vector4 vet = new Vector4(comp.Center.x, comp.Center.y, comp.Size.x, comp.Size.y);
			panel.baseClipRegion = vet;
		}
		
		if(boxcollider != null){
			Componente comp = ogg.Componenti.getComponenteByName("BoxCollider");
			// The stored data has only X and Y, so depth is fixed at 1 for size and 0 for center.
			Vector3 size = new Vector3(comp.Size.x, comp.Size.y, 1);
			Vector3 center = new Vector3(comp.Center.x, comp.Center.y, 0);
			boxcollider.size = size;
			boxcollider.center = center;
		}

		if(boxcollider2D != null){
			Componente comp = ogg.Componenti.getComponenteByName("BoxCollider2D");
			Vector2 size = new Vector2(comp.Size.x, comp.Size.y);
			Vector2 center = new Vector2(comp.Center.x, comp.Center.y);
			boxcollider2D.size = size;
			boxcollider2D.center = center;
		}
		// Position is local, matching what Serialized recorded; the active flag restores
		// activeSelf, not the hierarchy state.
		this.transform.localPosition = ogg.Position;
		this.gameObject.SetActive(ogg.isActive);
	}
}
