/*
 * Holds a player's shared identity and score fields, which subclasses fill through the two
 * abstract Deserialize methods. ToString lists every field except picture, one per line.
 */
using UnityEngine;
using AlviRexInternetTools;

public abstract class AbstractPlayer 
{
    public string ID;

    public int IDSocial;

    public string IDJusAPI;

    public string username;

    public Texture2D picture;

    public string urlpicture;

    public int hscore;

    public int position;

    public override string ToString()
    {
        return "ID: " + ID + "\nIDSocial: "+IDSocial +"\nIDJusAPI: " +IDJusAPI +"\nusername: " + username + "\nurlpicture: " + urlpicture +
            "\nhscore: " + hscore + "\nposition: "  + position;
    }

    public abstract void Deserialize(object data);

    public abstract void DeserializeFromFB(object data);
   
}
