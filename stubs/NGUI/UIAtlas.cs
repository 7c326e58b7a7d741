// Stand-in for NGUI's UIAtlas: a sprite sheet; only referenced, never read.
using UnityEngine;

public class UIAtlas : MonoBehaviour {
}
