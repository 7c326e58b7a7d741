// Stand-in for the HTTP client library (namespace HTTP: Request, Response, WebSocket), done by HttpClient and ClientWebSocket, which honour the machine's proxy setting (http_proxy).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP {
	public class Request {
		string method;
		Uri uri;
		public bool acceptGzip = true;
		public bool useCache = false;   // nothing is cached here
		public float timeout = 0;       // seconds; 0 = none
		volatile bool done;
		volatile Exception error;
		volatile Response answer;

		public Request(string method, string uri) {
			this.method = method;
			this.uri = new Uri(uri);
		}

		public bool isDone { get { return done; } }
		public Exception exception { get { return error; } }
		public Response response { get { return answer; } }

		// Runs on a worker thread; past the timeout it ends done with response and exception both null; on any other failure exception says why.
		public void Send() {
			done = false;
			error = null;
			answer = null;
			Task.Run(Fetch);
		}

		async Task Fetch() {
			try {
				HttpClientHandler handler = new HttpClientHandler { AutomaticDecompression = acceptGzip ? DecompressionMethods.GZip | DecompressionMethods.Deflate : DecompressionMethods.None };
				using (HttpClient client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan })
				using (CancellationTokenSource timer = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
				using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri)) {
					try {
						using (HttpResponseMessage r = await client.SendAsync(message, timer.Token)) {
							byte[] bytes = await r.Content.ReadAsByteArrayAsync(timer.Token);
							answer = new Response(bytes);
						}
					} catch (OperationCanceledException) when (timer.IsCancellationRequested) {
						// timed out: response and exception stay null
					}
				}
			} catch (Exception e) {
				error = e;
			}
			done = true;
		}
	}

	public class Response {
		byte[] bytes;

		public Response(byte[] bytes) {
			this.bytes = bytes;
		}

		public string Text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class WebSocket {
		public delegate void OnTextMessageHandler(string message);
		public event OnTextMessageHandler OnTextMessageRecv;

		readonly ClientWebSocket socket = new ClientWebSocket();
		readonly Channel<string> outgoing = Channel.CreateUnbounded<string>();
		readonly ConcurrentQueue<Action> incoming = new ConcurrentQueue<Action>();   // run on the main thread by Dispatcher
		volatile bool closed;

		// An http:// address means ws://, https:// means wss://.
		public void Connect(string url) {
			if (url.StartsWith("http://")) url = "ws://" + url.Substring(7);
			else if (url.StartsWith("https://")) url = "wss://" + url.Substring(8);
			Uri uri = new Uri(url);
			Task.Run(() => Run(uri));
		}

		// Queued until connected, then sent in order.
		public void Send(string text) { outgoing.Writer.TryWrite(text); }

		// Coroutine: hands what arrived to the main thread, one frame at a time, until the socket closes.
		public IEnumerator Dispatcher() {
			while (true) {
				Action a;
				while (incoming.TryDequeue(out a))
					a();
				if (closed && incoming.IsEmpty)
					yield break;
				yield return null;
			}
		}

		async Task Run(Uri uri) {
			try {
				await socket.ConnectAsync(uri, CancellationToken.None);
				_ = SendAll();
				byte[] buffer = new byte[8192];
				MemoryStream message = new MemoryStream();
				while (socket.State == WebSocketState.Open) {
					WebSocketReceiveResult r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (r.MessageType == WebSocketMessageType.Close)
						break;
					message.Write(buffer, 0, r.Count);
					if (!r.EndOfMessage)
						continue;
					if (r.MessageType == WebSocketMessageType.Text) {
						string text = Encoding.UTF8.GetString(message.ToArray());
						incoming.Enqueue(() => { if (OnTextMessageRecv != null) OnTextMessageRecv(text); });
					}
					message.SetLength(0);
				}
			} catch (Exception e) {
				incoming.Enqueue(() => Engine.Print("WebSocket error: " + e.Message));
			}
			closed = true;
		}

		async Task SendAll() {
			try {
				await foreach (string text in outgoing.Reader.ReadAllAsync())
					await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
			} catch (Exception) {
			}
		}
	}
}
