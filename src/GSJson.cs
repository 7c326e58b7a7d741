using System.Text;
using MiniJSON;

/// <summary>
/// JSON of the server's requests and answers: MiniJSON's objects in, UTF-8 bytes out.
/// </summary>
public static class GSJson {
	public static object Deserialize(string json){
		return Json.Deserialize(json);
	}
	
	public static byte[] Serialize(object data){
		return Encoding.UTF8.GetBytes(Json.Serialize(data));
	}
}
