using UnityEngine;
using System;
using System.Collections;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Talks to the game server, whose address is the text resource ServerURL. Made on first use and
/// kept across scenes; a request runs on the real clock and its answer is given back on the main
/// thread, in the first frame after it came.
/// </summary>
public class HTTPRequest : MonoBehaviour {
	
	public delegate void HttpRequest(BSResponse response);
	public delegate void ErrorServer(bool isError);
	public delegate void InternetConnection(bool isConnected);
	
	//secondi (tempo reale) oltre i quali una richiesta conta come senza risposta
	public const float TimeOut = 10f;
	
	private static HTTPRequest instance;
	private static readonly HttpClient client = new HttpClient();
	private string serverURL;
	
	public static HTTPRequest Instance {
		get {
			if(instance == null){
				GameObject go = new GameObject("HTTPRequest");
				instance = go.AddComponent<HTTPRequest>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}
	
	private string ServerURL {
		get {
			if(serverURL == null)
				serverURL = ((TextAsset) Resources.Load("ServerURL")).text.Trim();
			return serverURL;
		}
	}
	
	/// <summary>
	/// Sends api + query to the server. callback always gets the answer (status 1000 and an empty
	/// text when none came); error(true) is called first when the server answered with a server
	/// error (5xx): the callers handle 1000 themselves (DailyBonus offers a retry). The last flag has
	/// no use here.
	/// </summary>
	public void Send(string api, MetodoHTTP metodo, byte[] data, string query, HttpRequest callback, ErrorServer error, bool flag = true){
		StartCoroutine(Request(ServerURL + api + query, metodo, data, callback, error));
	}
	
	/// <summary>
	/// Calls back true when the game server answers at all, false when it cannot be reached.
	/// </summary>
	public void CheckInternetConnection(InternetConnection callback){
		StartCoroutine(Request(ServerURL, MetodoHTTP.GET, null, response => callback(response.Status != BSResponse.NoAnswer), null));
	}
	
	private IEnumerator Request(string url, MetodoHTTP metodo, byte[] data, HttpRequest callback, ErrorServer error){
		Task<BSResponse> task = Call(url, metodo, data);
		while(!task.IsCompleted)
			yield return null;
		BSResponse response = task.Result;
		if(response.Status >= 500 && response.Status != BSResponse.NoAnswer && error != null)
			error(true);
		if(callback != null)
			callback(response);
	}
	
	private static async Task<BSResponse> Call(string url, MetodoHTTP metodo, byte[] data){
		try {
			using(CancellationTokenSource timer = new CancellationTokenSource(TimeSpan.FromSeconds(TimeOut)))
			using(HttpRequestMessage message = new HttpRequestMessage(metodo == MetodoHTTP.POST ? HttpMethod.Post : HttpMethod.Get, url)){
				if(metodo == MetodoHTTP.POST){
					message.Content = new ByteArrayContent(data ?? new byte[0]);
					message.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
				}
				using(HttpResponseMessage answer = await client.SendAsync(message, timer.Token)){
					string text = await answer.Content.ReadAsStringAsync(timer.Token);
					return new BSResponse((int) answer.StatusCode, text);
				}
			}
		} catch(Exception){
			return new BSResponse(BSResponse.NoAnswer, string.Empty);
		}
	}
}
