using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// The player's save: a JSON file under Application.persistentDataPath (User.SerializeItem) signed
/// with a hash of its fields, and its sync with the game server, which keeps one save per Facebook
/// ID and answers a different one when it holds it.
/// </summary>
public class FileLog {
	
	public delegate void CallBack(string data);
	public delegate void SendedCallBack(bool isSended);
	
	private const string fileName = "filelog.dat";
	private const string api = "FileLog";
	
	//numero del salvataggio (Iter): cresce a ogni Save
	public int _incremento;
	
	private CallBack callBack;
	private long lastTicks;
	
	private static FileLog _instance;
	
	public static FileLog Instance {
		get {
			if(_instance == null)
				_instance = new FileLog();
			return _instance;
		}
	}
	
	private string FilePath {
		get { return Path.Combine(Application.persistentDataPath, fileName); }
	}
	
	public bool FileExist(){
		return File.Exists(FilePath);
	}
	
	/// <summary>
	/// Writes the first save and reads it in.
	/// </summary>
	public void CreateFile(){
		Write(getFirstSerialize());
		ReadFile();
	}
	
	/// <summary>
	/// Reads the local save. When its hash holds, the characters and boosts read become the user's;
	/// otherwise the save is refused: the user's fields go back as they were and a new first save
	/// is made.
	/// </summary>
	public void ReadFile(){
		User u = Core.Instance.utente;
		string timeStamp = u.TimeStamp, uid = u.UiD, username = u.username, id = u.ID, nonce = u.Nonce;
		int idSocial = u.IDSocial, money = u.money, incremento = _incremento;
		bool full = u.isFull;
		
		u.listaBoostReadFile.Clear();
		u.listaCharacterReadFile.Clear();
		bool valid;
		try {
			valid = u.DeserializeItem(File.ReadAllText(FilePath), FileLogType.LocalFile);
		} catch(Exception){
			valid = false;
		}
		
		if(valid){
			for(int i = 0; i < u.listaCharacterReadFile.Count; i++){
				//aggiunto e poi tolto se c'era già
				u.listaCharacter.Add(u.listaCharacterReadFile[i]);
				u.listaCharacter.Replace(u.listaCharacterReadFile[i]);
			}
			for(int i = 0; i < u.listaBoostReadFile.Count; i++){
				//Replace toglie il boost dell'utente se il livello è diverso: allora vale quello del file
				int count = u.listaBoost.Count;
				if(!u.listaBoost.Replace(u.listaBoostReadFile[i], true) || u.listaBoost.Count < count)
					u.listaBoost.Add(u.listaBoostReadFile[i]);
			}
			//un salvataggio senza account social non toglie quello appena collegato
			if(string.IsNullOrEmpty(u.UiD))
				u.UiD = uid;
		}else{
			Debug.Log("FileLog: the saved game failed its check and was refused");
			u.TimeStamp = timeStamp; u.UiD = uid; u.username = username; u.ID = id; u.Nonce = nonce;
			u.IDSocial = idSocial; u.money = money; _incremento = incremento;
			u.isFull = full;
			u.listaBoostReadFile.Clear();
			u.listaCharacterReadFile.Clear();
			CreateFile();
		}
	}
	
	/// <summary>
	/// Writes the user's save as the next iteration and gives back its bytes.
	/// </summary>
	public byte[] Save(){
		_incremento++;
		byte[] data = Core.Instance.utente.SerializeItem(_incremento);
		Write(data);
		return data;
	}
	
	private void Write(byte[] data){
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(FilePath, data);
	}
	
	/// <summary>
	/// The first save: the user with a new time stamp and, when he has none, the catalogue's first
	/// character.
	/// </summary>
	public byte[] getFirstSerialize(){
		User u = Core.Instance.utente;
		u.TimeStamp = GetTimeStamp();
		if(u.listaCharacter.Count == 0)
			u.listaCharacter.Add(new ItemCharacter(Core.Instance.market.characters[0]));
		return u.SerializeItem(_incremento);
	}
	
	/// <summary>
	/// A new time stamp (UTC, to the tenth of a microsecond), later than any given before.
	/// </summary>
	public string GetTimeStamp(){
		long ticks = DateTime.UtcNow.Ticks;
		if(ticks <= lastTicks)
			ticks = lastTicks + 1;
		lastTicks = ticks;
		return new DateTime(ticks, DateTimeKind.Utc).ToString("yyyyMMddHHmmssfffffff", CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// SHA-256 (hex) of the save's fields joined by '|': time stamp, social user id, social id,
	/// money, game (full/free), Iter, nonce, boosts' and characters' ids. The lists are the ones
	/// just read for LocalFile and the user's own otherwise.
	/// </summary>
	public string GenerateHash(FileLogType type){
		User u = Core.Instance.utente;
		ListItemBoost boosts = type == FileLogType.LocalFile ? u.listaBoostReadFile : u.listaBoost;
		ListItemCharacter characters = type == FileLogType.LocalFile ? u.listaCharacterReadFile : u.listaCharacter;
		string s = string.Join("|", u.TimeStamp, u.UiD, u.IDSocial, u.money, u.isFull ? "full" : "free", _incremento, u.Nonce,
			boosts.getIDforEncryption(), characters.getIDforEncryption());
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
	}
	
	public bool checkHashKey(string hash){
		return hash == GenerateHash(FileLogType.LocalFile);
	}
	
	/// <summary>
	/// Online with a Facebook ID, posts the save to the server and calls sended(true); the answer
	/// goes to callBack: "" when the server took it, the server's own save when it keeps a
	/// different one, "TimeOut" when no answer came. Otherwise calls sended(false) and not callBack.
	/// </summary>
	public void SendData(byte[] data, CallBack callBack, SendedCallBack sended = null){
		if(Core.Instance.isConnected && !string.IsNullOrEmpty(Core.Instance.utente.ID)){
			this.callBack = callBack;
			if(sended != null)
				sended(true);
			HTTPRequest.Instance.Send(api, MetodoHTTP.POST, data, null, Answer, null, false);
		}else if(sended != null){
			sended(false);
		}
	}
	
	private void Answer(BSResponse response){
		string data = response.Status >= 200 && response.Status < 300 ? response.Text : "TimeOut";
		if(callBack != null)
			callBack(data);
	}
	
	public void setNullCallBack(){
		callBack = null;
	}
	
	/// <summary>
	/// The player's choice between the local save and the server's one. Keeping the local one makes
	/// the next save's Iter pass the server's; taking the server's merges it into the user and
	/// saves it here.
	/// </summary>
	public void SceltaFileLog(string serverSave, bool keepLocal){
		if(keepLocal){
			Dictionary<string, object> save = GSJson.Deserialize(serverSave) as Dictionary<string, object>;
			object iter;
			if(save != null && save.TryGetValue("Iter", out iter)){
				int serverIter = Convert.ToInt32(iter);
				if(serverIter > _incremento)
					_incremento = serverIter;
			}
		}else{
			Core.Instance.utente.DeserializeItem(serverSave, FileLogType.ReadFromServer);
			Save();
		}
	}
}
