/*
 * One leaderboard row. Given its player, it fills the name, position, score and square avatar and
 * shows itself, with a highlighted frame and animation when it is the user's own row.
 */
using UnityEngine;

public class Rank : MonoBehaviour
{

    public AbstractPlayer player { get; set; }
    public UILabel lblname;
    public UILabel rank;
    public UILabel score;
    public UISprite temple;
    public UITexture avatar;
    public UISpriteAnimation _animation;
    public bool isUser = false;

    /// <summary>
    /// player must be set before this call. Each call creates a new Material for the avatar, with
    /// the texture taken from the player's picture.
    /// </summary>
    public void Populate(int avatarSize)
    {
        if (isUser)
        {
            _animation.gameObject.SetActive(true);
            temple.spriteName = "rank-giocatore";
        }

        temple.gameObject.SetActive(true);

        this.score.text = this.player.hscore + string.Empty;
        this.score.gameObject.SetActive(true);

        this.rank.text = this.player.position + "";
        this.rank.gameObject.SetActive(true);

        this.lblname.text = this.player.username;
        this.lblname.gameObject.SetActive(true);

        this.avatar.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        this.avatar.mainTexture = this.player.picture;
        this.avatar.width = avatarSize;
        this.avatar.height = avatarSize;
        this.avatar.gameObject.SetActive(true);

        this.gameObject.SetActive(true);
    }

}
