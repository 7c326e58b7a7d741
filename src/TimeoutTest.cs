/*
 * Times one GET request with caching and gzip turned off and a three-second timeout. It waits
 * frame by frame until the request finishes, then logs the elapsed time and whether the request
 * succeeded, failed or timed out.
 */
using HTTP;
using UnityEngine;
using System.Collections;

public class TimeoutTest : MonoBehaviour {
	IEnumerator Start() {
		// Uses real time, so Time.timeScale does not affect the measurement.
		float initialTime = Time.realtimeSinceStartup;

		Request webRequest = new Request("GET", "http://files.example/wp-content/uploads/2011/09/earth-huge.png");
		webRequest.acceptGzip = false;
		webRequest.useCache = false;
		webRequest.timeout = 3f; // Seconds

		webRequest.Send();

		while (!webRequest.isDone) {
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("Time: " + (Time.realtimeSinceStartup - initialTime) + "s");

		// A missing response without an exception is treated as a timeout.
		if (webRequest.response == null && webRequest.exception == null) {
			Debug.Log("Request timeout");
		}
		else if (webRequest.exception != null) {
			Debug.Log("Exception: " + webRequest.exception);
		}
		else {
			Debug.Log("Success");
			Debug.Log(webRequest.response.Text);
		}
	}
}
