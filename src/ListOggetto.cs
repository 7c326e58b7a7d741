/*
 * A list of objects whose lookup returns the first entry with the given ID, or null.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


public class ListOggetto : List<Oggetto>{

	public Oggetto getOggettoByID(int ID) {

		for(int i = 0; i < this.Count; i++) {

			if(this[i].ID == ID) {

				return this[i];
								
			}

		}


		return null;

	}	

}
