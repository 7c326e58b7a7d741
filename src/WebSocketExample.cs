using UnityEngine;
using HTTP;
using System.Collections.Generic;
using System.Collections;

public class WebSocketExample : MonoBehaviour 
{
	IEnumerator Start ()
	{		
		// Wait for Unity to initialize first
		yield return null;

		WebSocket ws = new WebSocket();

		// WebSocket dispatcher also runs coroutines
		// Unity disallows starting coroutines before the normal Start() method
		StartCoroutine(ws.Dispatcher());
		
		Debug.Log(ws);
		ws.Connect("http://echo.websocket.org");
		// The handler logs each text reply. The three messages go out right after Connect, in the
		// order written.
		ws.OnTextMessageRecv += (e)=>{
			Debug.Log("Reply came from server -> " + e);
		};
		
		ws.Send ("Hello");
		ws.Send ("Hello again!");
		ws.Send ("Goodbye");
	}
}
