/*
 * Runs the character choice screen. OnAwake registers it as the core manager, reads the user's
 * character list and shows the first entry, and the arrow methods page through that list with
 * wraparound. Each character shown is sized from a fixed table keyed by icon name. GoToGameplay
 * stores the current icon as the chosen character before loading the gameplay scene for the
 * current resolution. Escape opens the exit dialog, whose cancel callback sets the time scale back
 * to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostChoiceManager : AbstractManager
{
	public GameObject GSCharacterChoosen;

	public GameObject GSExit;
	public GameObject GSPlay;

	public GameObject GSCollider;

    public GameObject ArrowDx;
    public GameObject ArrowSx;

	UISprite sprCharacterChoosen;

	ListItemCharacter listCharacter;

	/// <summary>
	/// Index of the character on show; it starts at 0.
	/// </summary>
	int pageCharacter;

    int CountCharacter = 0;

    string iconName;

    /// <summary>
    /// Sprite size for each icon name. Every icon in the user's list needs an entry here, since the
    /// dictionary indexer throws KeyNotFoundException for a missing key.
    /// </summary>
    public Dictionary<string,Vector2> SizeCharacter;

	public override void Init ()
	{

	}

	public override void OnAwake()
	{
        CountCharacter = 0;
        Core.Instance.manager = this;

		listCharacter = Core.Instance.utente.listaCharacter;

        SizeCharacter = new Dictionary<string, Vector2>();

        InitSizeCharacter();

        CountCharacter = listCharacter.Count;

		sprCharacterChoosen = GSCharacterChoosen.GetComponent<UISprite>();

		showCharacter(pageCharacter);

        (Dialog as ExitPopUp).setDelegate(CancelDialog);

		GSCollider.GetComponent<BoxCollider>().enabled = false;

        // With a single character the arrows are hidden, since paging would only show the same
        // one.
        if (CountCharacter == 1)
        {
            ArrowDx.SetActive(false);
            ArrowSx.SetActive(false);
 
        }
	}


    void CancelDialog(TypeExitPopUp type, bool isOverWrite = false)
    {
        Time.timeScale = 1;
    }

    void InitSizeCharacter() 
    {
        this.SizeCharacter.Add("oni_cappello", new Vector2(516, 485));
        this.SizeCharacter.Add("oni_ninja", new Vector2(644, 539));
        this.SizeCharacter.Add("oni_samurai", new Vector2(553, 453));
        this.SizeCharacter.Add("oni_sumo", new Vector2(458, 507));     
        this.SizeCharacter.Add("sushi_cappello", new Vector2(516, 485));
        this.SizeCharacter.Add("sushi_geisha",  new Vector2(474, 556));
        this.SizeCharacter.Add("sushi_ninja",  new Vector2(597,622));
        this.SizeCharacter.Add("sushi_normale",  new Vector2(481, 425));
        this.SizeCharacter.Add("sushi_vecchio",  new Vector2(474, 562));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Dialog.setActive(true, TypeExitPopUp.ExitPopUp, Localization.Get("Leaving"), string.Empty);
        }
    }

    public void NextCharacterChoice()
    {
        pageCharacter++;
        // Wraps past the last character: with three characters, page 2 goes to 0.
        if (pageCharacter == CountCharacter)
        {
            pageCharacter = 0;
        }
        showCharacter(pageCharacter);
    }

    void showCharacter(int pageCharacter)
    {
        iconName = listCharacter[pageCharacter].iconName;

        // The sprite shown is the icon name plus _player, so sushi_ninja shows sushi_ninja_player
        // sized 597 by 622.
        this.sprCharacterChoosen.spriteName = this.iconName + "_player";
        PixelPerfect(iconName, sprCharacterChoosen);
    }

    void PixelPerfect(string name, UISprite sprite)
    {
       sprite.width = (int)SizeCharacter[name].x;
       sprite.height = (int)SizeCharacter[name].y;
    }

    public void PreviousCharacterChoice()
    {
        pageCharacter--;
        if (pageCharacter == -1)
        {
            // Wraps below zero: with three characters, page 0 goes to 2.
            pageCharacter = CountCharacter - 1;
        }
        showCharacter(pageCharacter);
    }

    public void GoToGameplay()
    {
        // Plays clip 1 on the background source without looping.
        AudioManager.Instance.PlayAudio(1, false, ClipType.Background, 0);

        Core.Instance.utente.CharacterChoose = iconName;

        Application.LoadLevel("Gameplay" + ResolutionData.Instance.mainScreen.Resolution);
    }

    public void GoToStart()
    {
        Core.Instance.paginaCorrente = PageScene.ChoosePlayer;
        Application.LoadLevel("Start" + ResolutionData.Instance.mainScreen.Resolution);
    }
}
