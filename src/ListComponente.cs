/*
 * A list of components with a linear lookup that returns the first one whose Name matches, or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class ListComponente : List<Componente>{

	public Componente getComponenteByName(string name) {

		for(int i = 0; i < this.Count; i++) {

			if(this[i].Name == name) {

				return this[i];
				
			}

		}

		return null;

	}	

}
