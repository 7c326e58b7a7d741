/*
 * Runs the game-over screen. On awake it shows the last score and a high score, starts background
 * audio, counts the game as played and updates achievements. Its public methods then move to other
 * scenes or run Facebook invite and score-share flows. The object behind Collider acts as a shared
 * blocking overlay: scene changes and Facebook actions switch it on, and the Facebook callbacks or
 * a failed connection check switch it off. Sharing runs from Connection through a connectivity
 * check to CondividiPunteggio and then FeedCallBack, which sets conta so later shares are refused.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class GameOverManager : AbstractManager
{
	/// <summary>
	/// Set to 1 by FeedCallBack; CondividiPunteggio only posts while it is 0, so a score is shared
	/// at most once per instance.
	/// </summary>
	private int conta = 0;

    public BoxCollider Collider;
    public UILabel lblScore, lblHighScore,lblStart;
    /// <summary>
    /// Cached in OnAwake from Collider; every method that uses it relies on OnAwake having run
    /// first.
    /// </summary>
    private GameObject GSCollider;

    public override void Init()
    {
    }

    public override void OnAwake()
    {
        // Without a Facebook login the Facebook button is tinted grey (125,125,125) and its
        // component disabled.
        if(SPFacebook.instance.IsLoggedIn==false)
        {
            lanternaFb.gameObject.GetComponent<UISprite>().color = new Color32(125, 125, 125, 255);
            lanternaFb.enabled = false;
        }
        generaFrasiCaricamento();
        GSCollider = Collider.gameObject;
        AudioManager.Instance.PlayAudio(4, false, ClipType.Background, 0);
		
		ExitPopUp dialog = Dialog as ExitPopUp;
		dialog.setDelegate(CancelDialog);

        // The score gets an " m" suffix, so 250 is shown as "250 m".
        lblScore.text = string.Empty + Core.Instance.utente.Score+" m";

        Core.Instance.gamePlayed();

        if (Core.Instance.isChallenge)
        {
            lblStart.text = Localization.Get("Challenge");
        }
        else
        {
            lblStart.text = Localization.Get("Retry");
        }

        // Logged-in players see the high score on the user object; others see the stored "Score0"
        // preference, which is 0 if it was never saved.
        if (SPFacebook.instance.IsLoggedIn)
        {
                lblHighScore.text = Core.Instance.utente.hscore+" m";
            new WaitForEndOfFrame();

        }
        else
        {
            lblHighScore.text = PlayerPrefs.GetInt("Score0") + " m";
        }
        Core.Instance.manageAchievements();

    }
	
	private void CheckInternetConnectionOnAwake(bool isInternet)
	{
		if(isInternet==false)
			lblHighScore.text = PlayerPrefs.GetInt("Score0")+ " m";
		else if(SPFacebook.instance.IsLoggedIn)
			lblHighScore.text = Core.Instance.utente.hscore+ " m";
		else
			lblHighScore.text = PlayerPrefs.GetInt("Score0")+ " m";
	}

    void Update()
    {
        // The back key goes to the challenge path during a challenge and to the start scene
        // otherwise.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Core.Instance.isChallenge)
                ReturnGameplay();
            else
                ReturnHome();
        }
    }

    void CancelDialog(TypeExitPopUp type, bool isOverwrite)
    {
        // Closing the exit dialog restores the normal time scale.
        Time.timeScale = 1;
    }

    public void ReturnHome()
    {
        Core.Instance.paginaCorrente = PageScene.GameOver;
        Application.LoadLevel("Start");
        GSCollider.SetActive(true);
    }

    public void ReturnGameplay()
    {
        
        // Outside a challenge the gameplay scene loads asynchronously; in a challenge, isChallenge
        // is cleared before the challenge scene loads synchronously.
        if (Core.Instance.isChallenge == false)
        {
            Core.Instance.paginaCorrente = PageScene.GameOver;
            AsyncOperation async = Application.LoadLevelAsync("Gameplay");
            GSCollider.SetActive(true);
            AudioManager.Instance.PlayAudio(2, true, ClipType.Background, 0);
            StartCoroutine(GamePlay(async));
        }
        else
        {
            Core.Instance.paginaCorrente = PageScene.GameOver;
            Core.Instance.isChallenge = false;
            AudioManager.Instance.PlayAudio(2, true, ClipType.Background, 0.5f);
            Application.LoadLevel("Challenge");
        }
    }

    public void ReturnRanking()
    {
        Core.Instance.paginaCorrente = PageScene.GameOver;
        Application.LoadLevel("Classifica");
        GSCollider.SetActive(true);      
    }

    public void GoMarketScene()
    {
        Core.Instance.paginaCorrente = PageScene.GameOver;
        AudioManager.Instance.PlayAudio(2, true, ClipType.Background, 0.5f);
        Application.LoadLevel("Market");
        GSCollider.SetActive(true);
    }
    IEnumerator GamePlay(AsyncOperation async)
    {
        // Yields once per frame until the load reports it is done.
        while (!async.isDone)
        {
            yield return null;
        }
    }
	public void InviteFriends()
    {
        GSCollider.SetActive(true);
		HTTPRequest.Instance.CheckInternetConnection(CheckConnectionInviteFriend);
	}
	
	private void CheckConnectionInviteFriend(bool isInternet)
	{
		if(isInternet)
		{
			Application.runInBackground = false;
			// Replacing each $ with a quote gives the JSON text ["app_non_users"], a one-element
			// list passed as the request filter.
			string s = "[$app_non_users$]";
			s = s.Replace("$","\"");
			string[] data = Core.Instance.InviteFriends.ToArray();
			// The overlay stays on until callback handles the response.
			FB.AppRequest(Localization.Get("FBplay"), null, Json.Deserialize(s) as List<object>, data, null, null,Localization.Get("FBinvite"), callback);
		}
		else
		{
			GSCollider.SetActive(false);
		}
	}

    private void callback(FBResult response)
    {
        Dictionary<string, object> json = Json.Deserialize(response.Text) as Dictionary<string, object>;
        object obj;
        List<string> id_friends = new List<string>();
        // A response that fails to parse or has a "cancelled" key ends the flow without recording
        // anyone.
        if (json == null || json.ContainsKey("cancelled"))
        {
            GSCollider.SetActive(false);
        }
        else
        {
            if (json.TryGetValue("to", out obj))
            {
                // Every id under "to" is collected and given to Core as an invited friend.
                IList ls = (IList)obj;
                foreach (string value in ls)
                {
                    id_friends.Add(value);
                }
                Core.Instance.AddInviteFriendList(id_friends);
            }
            GSCollider.SetActive(false);
        }
    }
	
	void PostInviteFriends(BSResponse response)
	{
	}
	
	void ErrorCallBack(bool isResponse)
	{
		
	}
	
    public void Connection()
    {
		HTTPRequest.Instance.CheckInternetConnection(CheckInternetCallBackConnection);
	}

	private void CheckInternetCallBackConnection(bool isInternet)
	{
		GSCollider.SetActive(true);
		// The overlay is shown while sharing is attempted and hidden again when there is no
		// connection.
		if(isInternet)
        {
			CondividiPunteggio();
        }
		else
		{
			GSCollider.SetActive(false);
		}
	}

    private void CondividiPunteggio()
    {
		// If the player is not logged in or has already shared, the overlay is just hidden.
		if(SPFacebook.instance.IsLoggedIn && conta==0)
        {
			// Depth 6 and an enabled BoxCollider let the overlay cover and block the UI while the
			// feed dialog is open.
			GSCollider.gameObject.GetComponent<UIWidget>().depth = 6;
			GSCollider.SetActive(true);
			GSCollider.GetComponent<BoxCollider>().enabled = true;
			Facebook.FacebookDelegate feedCallBack = FeedCallBack;
			FB.Feed(Core.Instance.utente.ID, "http://api.game.example/user/fb", "My Score:  "+Core.Instance.utente.Score.ToString(), "Play with Jumping Sushi, Download the App: ", String.Empty, "http://api.game.example/images/img-condivisione.png",string.Empty, string.Empty, string.Empty, string.Empty,null, feedCallBack);
        }
        else
            GSCollider.SetActive(false);
    }
	
	private void FeedCallBack(FBResult response)
	{
		// Runs for any response, including a cancel. It undoes the overlay changes from
		// CondividiPunteggio, restoring depth 3, and marks the score as shared.
		GSCollider.SetActive(false);
		GSCollider.GetComponent<BoxCollider>().enabled = false;
		GSCollider.gameObject.GetComponent<UIWidget>().depth = 3;
		conta = 1;
	}
}
