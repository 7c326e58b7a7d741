/*
 * Sets the tint of any NGUI widget.
 */
using UnityEngine;

public static class ActionWidget {
	public static void ChangeColorWidget(UIWidget wdg, Color32 color){
		wdg.color = color;
	}
}
