/*
 * Sends one GET request at start and polls it once per frame; the loop exits only when the request
 * reports an exception, which is logged.
 */
using UnityEngine;
using System.Collections;

public class FetchStream : MonoBehaviour {
	string url = "http://nodes.differentmethods.com:1337/";

	IEnumerator Start() {
		HTTP.Request request = new HTTP.Request("GET", url);
		request.Send();

		while (true) {
			if (request.exception != null) {
				Debug.Log(request.exception.ToString());
				break;
			}

			yield return new WaitForEndOfFrame();
		}

		Debug.Log("Stream has finished");
	}
}
