/*
 * A list of scenes whose lookup returns the first scene with a matching Name, or null.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


public class ListScena : List<Scena>{

	public Scena getScenaByName(string NameScena) {

		for(int i = 0; i < this.Count; i++) {

			if(this[i].Name == NameScena) {

				return this[i];

			}

		}

		return null;

	}

}
