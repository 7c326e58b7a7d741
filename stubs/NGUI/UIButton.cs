// Stand-in for NGUI's UIButton: only referenced by the scripts; taps reach the object as OnClick messages.
using UnityEngine;

public class UIButton : MonoBehaviour {
}
