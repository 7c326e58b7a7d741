/*
 * Runs one round of a vertical jumping game. On awake it sets up screen metrics and object pools,
 * then reacts to cup, stick and boundary collisions reported through collisionManager and to
 * iTween completion callbacks chained by method name. A jump tweens the player up to jumpLimit;
 * when the player is already high, the background is scrolled down by whole gaps instead, and
 * bounceCompleted then sends the player back down. Cups, coins, sticks and background tiles are
 * recycled from lists. Distance climbed, read from scoreObjectPosition, drives level changes,
 * stick frequency, the cup mix and the score saved before the leaderboard scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayManager : AbstractManager
{
	/// <summary>
	/// Enabled by Pausa and disabled only when the resume countdown reaches JUMP.
	/// </summary>
	public BoxCollider megaCollider;

	public GameObject flashCoin;

	public GameObject player;

	public BoxCollider2D playerColl;

	public GameObject tutorial;

	public GameObject bgTutorial;

	public GameObject block;

	public GameObject boost;

	public BoostManager boostM;

	public GameObject background;

	public GameObject stick;

	public GameObject readyGo;

	public GameObject scoreObject;

	public Transform scoreObjectPosition;

	public GameObject toggleAudioButton;

	public GameObject pauseScreen;

	public GameObject coin;

	public GameObject menuExtraLife;

	public GameObject menuCannon;

	public GameObject cannon;

	public GameObject colatura;

	public GameObject cannonButton;

	public GameObject extraLifeButton;

	public GameObject prefabBackground;

	public GameObject backgroundBase;

	public UISprite coinSprite;

	private UISprite playerSprite;

	private UISprite blockSprite;

	public UISprite animazioneBoost;

	public UISprite extraLifeCoin;

	public UISprite cannonCoin;

	public UISpriteAnimation geishaAnim;

	public UISprite geishaAnimSprite;

	private UISpriteAnimation playerAnim;

	public UILabel LivelloLbl;

	public UILabel scoreLabel;

	public UILabel coinLabel;

	public UILabel extraLifeTimer;

	public UILabel extraLifePriceLabel;

	private AudioButton playerSound;

	public UILabel cannonTimer;

	public UILabel cannonPriceLabel;

	public UILabel cannonInfoLabel;

	public bool isColliding;

	public bool pause;

	/// <summary>
	/// Set by hitBySticks and cleared again in startNewLife.
	/// </summary>
	public bool caughtBySticks;

	public bool wasabiActive;

	/// <summary>
	/// Set by a level change in updateLevel so that the per-level tuning switch runs once; it is
	/// cleared at the end of that method.
	/// </summary>
	private bool levelup;

	private bool Monete2Boost;

	private bool Saltox2Boost;

	private bool MagneteBoost;

	private bool ScudoBoost;

	private bool Cannon;

	/// <summary>
	/// Set when sticks catch the player while the background tween is still running. While it is
	/// true, bounceCompleted does not start the fall. startNewLife clears it.
	/// </summary>
	private bool backgroundMovement;

	public bool isSushi;

	/// <summary>
	/// Cleared while the extra-life menu is up so that level changes do not re-arm stick spawning;
	/// SpawnStickAfterRess sets it again.
	/// </summary>
	private bool willStickSpawn = true;

	private bool isPlaySound = true;

	public bool scudoAttivo;

	public bool monete2Attivo;

	/// <summary>
	/// Starts true and nothing in this class changes it, so wasabi is always part of the boost
	/// weights.
	/// </summary>
	private bool WasabiBoost = true;

	private int topScreen;

	private int bottomScreen;

	public int rightScreen;

	public int leftScreen;

	public int gapSize;

	public int spawnPos;

	/// <summary>
	/// Seconds between sticks. The starting 100 only matters if SpawnStickAfterRess runs before
	/// level 3 lowers it.
	/// </summary>
	private int stickTimer = 100;

	/// <summary>
	/// When spawnBlock finds this at 10 or more, it places a boost instead of a coin and resets it.
	/// Scroll completions and getTotalCountBoost raise it, and tempoBoost holds it at zero while a
	/// boost runs.
	/// </summary>
	private int boostCount;

	/// <summary>
	/// Countdown driven by TimeWaiting; WaitOneSecond lowers it, and that is what ends the loop.
	/// </summary>
	private int readyGoTimer;

	/// <summary>
	/// Index into LunghezzaPattern of the background pattern being laid; nPatternSpawned counts how
	/// many of its tiles have been placed so far.
	/// </summary>
	private int nPattern;

	private int nPatternSpawned;

	public float rightScreenLimit;

	public float leftScreenLimit;

	private float GetAxisH;

	public float sticksSpeed;

	public int timerBoostForPausa;

	/// <summary>
	/// Boost weights are wasabi 31 plus 23 for each of the three owned boosts, so all four together
	/// sum to 100, which matches the totals getPercentage handles.
	/// </summary>
	private int wasabiRate = 31;

	private int monete2Rate = 23;

	private int magneteRate = 23;

	private int scudoRate = 23;

	private int IDCup;

	private float jumpHeight;

	private List<AbstractCup> cups;

	private List<GameObject> sticks;

	private List<int> countPattern;

	private List<List<GameObject>> pooledBackground;

	private List<int> grandezzaPattern;

	private List<int> grandezzaDivisori;

	public int frameBoost = 15;

	public int jumpLimit = 60;

	/// <summary>
	/// Gaps scrolled per wasabi level in bounceCompletedBoost.
	/// </summary>
	private int boostPower = 12;

	/// <summary>
	/// Thresholds compared against Random.Range(0, 99) in getPooledObject. All three start at 0, so
	/// level 1 yields only plain, still cups.
	/// </summary>
	private int brokenCupRate;

	private int movingCupRate;

	private int movingHorizontalRate;

	/// <summary>
	/// Half the cup sprite width minus one, so a 100 px cup gives 49. Stick x positions are kept
	/// that far inside the screen edges.
	/// </summary>
	private int bordoTazzina;

	private List<GameObject> coins;

	public int prezzoVitaExtra;

	private bool purchaseLife;

	public List<int> prezzoCannone;

	/// <summary>
	/// Extra lives used this round; activeExtraLifeButton uses it to choose whether coins, the
	/// store or nothing is offered.
	/// </summary>
	private int ressTimes;

	private int level;

	/// <summary>
	/// Seconds for a one-gap background scroll. updateLevel shortens it by 0.025 per level, from
	/// 0.45 down to 0.225.
	/// </summary>
	private float scrollTime = 0.45f;

	public List<int> LunghezzaPattern;

	public List<int> AltezzaDivBack;

	public List<Texture2D> immaginiBG;

	private List<BackgroundPrefab> ListaBackGround;

	private int countBoost;

	/// <summary>
	/// Local y inside background where the next tile or divider goes; it is advanced by that
	/// piece's height after each placement.
	/// </summary>
	private float backgroundSpawnPos = -215f;

	private byte r;

	private byte g;

	private byte b;

	private Player _player;

	public override void Init()
	{
	}

	public override void OnAwake()
	{
		Core.Instance.manager = this;
		// Worked numbers for a 960 px tall screen: topScreen 480, bottomScreen -480, sticksSpeed
		// 3.84, gapSize 240.
		topScreen = ResolutionData.Instance.mainScreen.height / 2;
		sticksSpeed = 0.004f * ResolutionData.Instance.mainScreen.height;
		bottomScreen = topScreen * -1;
		playerSprite = player.GetComponent<UISprite>();
		_player = player.GetComponent<Player>();
		playerAnim = player.GetComponent<UISpriteAnimation>();
		// Sprite names elsewhere are built from CharacterChoose, so the character is applied
		// before anything animates.
		_player.setAnimationAndSprite(Core.Instance.utente.CharacterChoose);
		if (Core.Instance.utente.CharacterChoose.StartsWith("sushi"))
		{
			isSushi = true;
		}
		else
		{
			isSushi = false;
		}
		cups = new List<AbstractCup>();
		coins = new List<GameObject>();
		sticks = new List<GameObject>();
		backgroundBase.transform.localPosition = new Vector3(0f, bottomScreen, 0f);
		// The base is laid at the screen bottom, and the first tile sits one AltezzaDivBack[0]
		// above it.
		backgroundSpawnPos = bottomScreen + AltezzaDivBack[0];
		nPattern = 0;
		nPatternSpawned = 0;
		ListaBackGround = new List<BackgroundPrefab>();
		Application.targetFrameRate = 60;
		blockSprite = block.GetComponent<UISprite>();
		bordoTazzina = blockSprite.width / 2 - 1;
		playerSound = player.GetComponent<AudioButton>();
		level = 1;
		Core.Instance.utente.Score = 0;
		blockSprite.MakePixelPerfect();
		rightScreen = ResolutionData.Instance.mainScreen.width / 2;
		leftScreen = rightScreen * -1;
		gapSize = ResolutionData.Instance.mainScreen.height / 4;
		// Both values use integer division even though jumpHeight is a float. At 960 px height,
		// jumpHeight is 106 - 480 + 120 = -254 and spawnPos starts at 106 - 480 + 240 = -134.
		jumpHeight = ResolutionData.Instance.mainScreen.height / 9 - ResolutionData.Instance.mainScreen.height / 2 + gapSize / 2;
		spawnPos = ResolutionData.Instance.mainScreen.height / 9 - ResolutionData.Instance.mainScreen.height / 2 + gapSize;
		setScreenLimit();
		coinLabel.gameObject.SetActive(true);
		coinSprite.gameObject.SetActive(true);
		scoreLabel.transform.localPosition = new Vector3(-150f, -28f, 0f);
		// Boost ownership is read once per round here; getPooledObject and getBoostToSpawn work
		// from these cached flags.
		CheckBoostinList();
		AudioManager.Instance.PlayAudio(6, false, ClipType.Background, 0.5f);
		// The intro clip plays once, and the looping track starts 1.9 s later through StartMusic.
		Invoke("StartMusic", 1.9f);
		// Five cups are laid above the start, and each call raises spawnPos by one gapSize.
		for (int i = 0; i < 5; i++)
		{
			spawnBlock();
		}
		spawnBackground();
		spawnBackground();
		// The player stays hidden until the tutorial is tapped and the cannon menu shows it.
		playerSprite.enabled = false;
		tutorial.SetActive(true);
	}

	private void closedialog()
	{
		Time.timeScale = 1f;
	}

	private void Update()
	{
		// Metres are the score marker's world y times -54.5, so y = -10 shows 545 m. The same
		// formula feeds updateLevel and the saved score.
		scoreLabel.text = ((int)(scoreObjectPosition.position.y * -54.5f)).ToString() + " m";
		coinLabel.text = Core.Instance.utente.money.ToString() + string.Empty;
		string sprName = playerSprite.spriteName;
		// Once a jump animation has stopped, the first idle frame is restored, except while the
		// character shows its caught sprite.
		if (sprName != "anim_" + Core.Instance.utente.CharacterChoose + "1" && !playerAnim.isPlaying && sprName != Core.Instance.utente.CharacterChoose + "_preso")
		{
			playerSprite.spriteName = "anim_" + Core.Instance.utente.CharacterChoose + "1";
			_player.ResetSprite(Core.Instance.utente.CharacterChoose);
		}
		if (!geishaAnim.isPlaying)
		{
			geishaAnimSprite.spriteName = "geisha1";
		}
	}

	private void CheckBoostinList()
	{
		Monete2Boost = Core.Instance.utente.listaBoost.getTipoBoost(TipoBoost.Monete2);
		ScudoBoost = Core.Instance.utente.listaBoost.getTipoBoost(TipoBoost.Scudo);
		MagneteBoost = Core.Instance.utente.listaBoost.getTipoBoost(TipoBoost.Magnete);
		Saltox2Boost = Core.Instance.utente.listaBoost.getTipoBoost(TipoBoost.SaltoX2);
		Cannon = Core.Instance.utente.listaBoost.getTipoBoost(TipoBoost.Cannon);
	}

	/// <summary>
	/// Sums the weights of the boosts in play: wasabi alone gives 31, and wasabi with two owned
	/// boosts gives 31 + 23 + 23 = 77. Each call also raises boostCount once per owned boost.
	/// </summary>
	private int getTotalCountBoost()
	{
		int tot = 0;
		if (WasabiBoost)
		{
			tot += wasabiRate;
		}
		if (Monete2Boost)
		{
			tot += monete2Rate;
			boostCount++;
		}
		if (MagneteBoost)
		{
			tot += magneteRate;
			boostCount++;
		}
		if (ScudoBoost)
		{
			tot += scudoRate;
			boostCount++;
		}
		return tot;
	}

	/// <summary>
	/// Absent boosts are keyed with 0 so that getBoostToSpawn can index every key. Wasabi is added
	/// only when WasabiBoost is true.
	/// </summary>
	private Dictionary<string, int> getPercentageBoost()
	{
		Dictionary<string, int> percentages = new Dictionary<string, int>();
		int totalCountBoost = getTotalCountBoost();
		if (WasabiBoost)
		{
			percentages.Add("Wasabi", getPercentage(true, totalCountBoost));
		}
		if (ScudoBoost)
		{
			percentages.Add("Scudo", getPercentage(false, totalCountBoost));
		}
		else
		{
			percentages.Add("Scudo", 0);
		}
		if (MagneteBoost)
		{
			percentages.Add("Magnete", getPercentage(false, totalCountBoost));
		}
		else
		{
			percentages.Add("Magnete", 0);
		}
		if (Monete2Boost)
		{
			percentages.Add("Monetex2", getPercentage(false, totalCountBoost));
		}
		else
		{
			percentages.Add("Monetex2", 0);
		}
		return percentages;
	}

	/// <summary>
	/// Maps the weight total to a whole-number share. With a total of 77, wasabi gets 40 and each
	/// owned boost 30, summing to 100. Totals not listed give 0.
	/// </summary>
	private int getPercentage(bool isWasabi, int totale)
	{
		int result = 0;
		if (isWasabi)
		{
			switch (totale)
			{
			case 31:
				result = 100;
				break;
			case 54:
				result = 57;
				break;
			case 77:
				result = 40;
				break;
			case 100:
				result = 31;
				break;
			}
		}
		else
		{
			switch (totale)
			{
			case 54:
				result = 43;
				break;
			case 77:
				result = 30;
				break;
			case 100:
				result = 23;
				break;
			}
		}
		return result;
	}

	private TipoBoost getBoostToSpawn()
	{
		TipoBoost tipo = TipoBoost.Wasabi;
		Dictionary<string, int> percentageBoost = getPercentageBoost();
		// Random.Range with int bounds excludes the upper one, so roll is 0 to 98. Whatever falls
		// past the wasabi, magnet and double-coin bands becomes a shield.
		int roll = UnityEngine.Random.Range(0, 99);
		// Example: owning only the magnet gives a total of 54, so rolls 0–56 pick wasabi and 57–98
		// pick the magnet. With no owned boosts, wasabi is 100 and every roll picks it.
		if (roll < percentageBoost["Wasabi"])
		{
			tipo = TipoBoost.Wasabi;
		}
		else if (roll < percentageBoost["Wasabi"] + percentageBoost["Magnete"])
		{
			tipo = TipoBoost.Magnete;
		}
		else if (roll < percentageBoost["Wasabi"] + percentageBoost["Magnete"] + percentageBoost["Monetex2"])
		{
			tipo = TipoBoost.Monete2;
		}
		else
		{
			tipo = TipoBoost.Scudo;
		}
		return tipo;
	}

	private void StartMusic()
	{
		AudioManager.Instance.PlayAudio(3, true, ClipType.Background, 0.4f);
	}

	/// <summary>
	/// Closes the tutorial overlays and starts the round through the cannon offer. The player is
	/// shown by activeCannonMenu and later dropped by startGameNormal or launched by
	/// startGameCannon.
	/// </summary>
	public void tutorialTap()
	{
		tutorial.SetActive(false);
		bgTutorial.SetActive(false);
		Cannon = true;
		if (Cannon)
		{
			activeCannonMenu();
		}
		else
		{
			playerSprite.enabled = true;
			playerColl.enabled = true;
			iTween.MovePlayer(player, iTween.Hash("y", bottomScreen, "time", 0.75f, "isLocal", true, "easetype", "easeInQuad"));
		}
	}

	/// <summary>
	/// Toggles pause. The first call freezes the player, background and moving cups and shows the
	/// pause screen. The second starts the three-second resume countdown, and play only resumes
	/// when it shows JUMP.
	/// </summary>
	public override void Pausa()
	{
		megaCollider.enabled = true;
		if (!pause)
		{
			pause = true;
			pauseScreen.SetActive(true);
			iTween.Pause(player);
			iTween.Pause(background);
			// Only moving cups run tweens, so only those need pausing.
			for (int i = 0; i < cups.Count; i++)
			{
				if (cups[i].gameObject.activeInHierarchy && cups[i].muovo)
				{
					iTween.Pause(cups[i].gameObject);
				}
			}
		}
		else
		{
			ResumePause();
			pauseScreen.SetActive(false);
			readyGo.SetActive(true);
		}
	}

	public void ResumePause()
	{
		readyGo.SetActive(true);
		readyGoTimer = 3;
		StartCoroutine(TimeWaiting());
	}

	/// <summary>
	/// Shows 3, 2 and 1 for a second each, then JUMP for a further second, four seconds in all. The
	/// actual unpause happens in WaitOneSecond after JUMP.
	/// </summary>
	private IEnumerator TimeWaiting()
	{
		while (readyGoTimer > 0)
		{
			yield return StartCoroutine(WaitOneSecond(readyGoTimer.ToString()));
		}
		StartCoroutine(WaitOneSecond("JUMP"));
	}

	private IEnumerator WaitOneSecond(string text)
	{
		UILabel timer = readyGo.GetComponent<UILabel>();
		timer.text = text;
		yield return new WaitForSeconds(1f);
		readyGoTimer--;
		if (text == "JUMP")
		{
			readyGo.gameObject.SetActive(false);
			megaCollider.enabled = false;
			pause = false;
			iTween.Resume(player);
			iTween.Resume(background);
			for (int i = 0; i < cups.Count; i++)
			{
				if (cups[i].gameObject.activeInHierarchy && cups[i].muovo)
				{
					iTween.Resume(cups[i].gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Re-parents only when tParent is given, then sets local position and scale, so lPosition is
	/// read in the new parent's space. bCollider is applied only for typeofObject 0, which the
	/// sticks use; backgrounds pass 1 and keep their collider state.
	/// </summary>
	public void SetPositionObject(GameObject obj, int typeofObject, Vector3 lPosition, Vector3 lScale, bool bCollider, Transform tParent = null)
	{
		if (tParent != null)
		{
			obj.transform.parent = tParent;
		}
		obj.transform.localPosition = lPosition;
		obj.transform.localScale = lScale;
		if (typeofObject == 0)
		{
			obj.collider2D.enabled = bCollider;
		}
	}

	/// <summary>
	/// Places one cup per call, together with either a coin or, once boostCount reaches 10, a
	/// boost. It then moves spawnPos up one gap and checks for a level change.
	/// </summary>
	public void spawnBlock()
	{
		if (boostCount >= 10)
		{
			boostM.setSpriteName(getBoostToSpawn(), isSushi);
			boostM.setPosition();
			boostCount = 0;
		}
		else
		{
			GameObject pooledCoin = getPooledCoin();
			pooledCoin.GetComponent<Coin>().setPosition();
			pooledCoin.GetComponent<UISpriteAnimation>().enabled = true;
		}
		getPooledObject().GetComponent<AbstractCup>().setPosition();
		spawnPos += gapSize;
		updateLevel();
	}

	public void spawnStick()
	{
		if (!pause)
		{
			GameObject pooledSticks = getPooledSticks();
			// x is drawn between the cup-half-width margins, with the upper bound excluded. y
			// -1200 is local to the background's parent.
			SetPositionObject(pooledSticks, 0, new Vector3(UnityEngine.Random.Range(leftScreen + bordoTazzina, rightScreen - bordoTazzina), -1200f, 0f), new Vector3(1f, 1f, 1f), true, background.transform.parent);
			pooledSticks.SetActive(true);
		}
	}

	public void SpawnStickAfterRess()
	{
		willStickSpawn = true;
		// stickTimer serves as both the first delay and the period, so sticks return one full
		// interval after a revived player starts.
		InvokeRepeating("spawnStick", stickTimer, stickTimer);
	}

	/// <summary>
	/// Lays background tiles pattern by pattern. Each pattern gets LunghezzaPattern[nPattern] tiles
	/// and then a divider from the next pattern; the last pattern repeats tiles indefinitely.
	/// Example with a 4-tile pattern 0: tiles 1–4 are placed, the texture for pattern 1 starts
	/// loading once two are down, and the fifth call places the divider and moves on to pattern 1.
	/// </summary>
	public void spawnBackground()
	{
		if (nPattern < LunghezzaPattern.Count - 1)
		{
			if (nPatternSpawned == LunghezzaPattern[nPattern] / 2)
			{
				LoadTexture(nPattern + 1);
			}
			if (nPatternSpawned < LunghezzaPattern[nPattern])
			{
				GameObject pooledBackground = getPooledBackground(nPattern, BackgroundType.Background);
				SetPositionObject(pooledBackground, 1, new Vector3(0f, backgroundSpawnPos, 0f), new Vector3(1f, 1f, 1f), false, background.transform);
				pooledBackground.SetActive(true);
				backgroundSpawnPos += AltezzaDivBack[1];
				nPatternSpawned++;
				if (LivelloLbl.gameObject.activeInHierarchy)
				{
					StartCoroutine(disattivaLivelloLbl());
				}
			}
			else
			{
				nPatternSpawned = 0;
				// The divider uses the next pattern's image, so it relies on the halfway
				// LoadTexture having finished; otherwise the lookup finds no match and passes
				// null.
				GameObject divider = getPooledBackground(nPattern + 1, BackgroundType.Divisore);
				SetPositionObject(divider, 1, new Vector3(0f, backgroundSpawnPos, 0f), new Vector3(1f, 1f, 1f), false, background.transform);
				divider.SetActive(true);
				backgroundSpawnPos += AltezzaDivBack[0];
				nPattern++;
			}
		}
		else
		{
			// On the last pattern, once two textures are held, the previous pattern's texture is
			// dropped.
			if (immaginiBG.Count == 2)
			{
				RemoveImgBgFromList(returnNameOfBG(nPattern - 1));
			}
			GameObject pooledBackground = getPooledBackground(nPattern, BackgroundType.Background);
			SetPositionObject(pooledBackground, 1, new Vector3(0f, backgroundSpawnPos, 0f), new Vector3(1f, 1f, 1f), false, background.transform);
			pooledBackground.SetActive(true);
			backgroundSpawnPos += AltezzaDivBack[1];
			nPatternSpawned++;
			if (LivelloLbl.gameObject.activeInHierarchy)
			{
				StartCoroutine(disattivaLivelloLbl());
			}
		}
	}

	/// <summary>
	/// Below jumpHeight, the player rises to jumpLimit in 0.6 s and falls back via bounceCompleted.
	/// From higher up, a quick 0.12 s hop is followed by bounceCompletedScroll, which scrolls the
	/// world one gap before the fall.
	/// </summary>
	public void CupJump(UISpriteAnimation collidingCupAnim, string namePrefix, bool benabled, bool loop, int framePerSecond)
	{
		playerSound.PlaySound();
		prefabAnimation(playerAnim, "anim_" + Core.Instance.utente.CharacterChoose, true, false, 7);
		prefabAnimation(collidingCupAnim, namePrefix, benabled, loop, framePerSecond);
		if (player.transform.localPosition.y < jumpHeight)
		{
			iTween.MovePlayer(player, iTween.Hash("y", jumpLimit, "time", 0.6f, "isLocal", true, "easetype", "easeOutQuad", "onComplete", "bounceCompleted", "onCompleteTarget", gameObject));
		}
		else
		{
			iTween.MovePlayer(player, iTween.Hash("y", jumpLimit, "time", 0.12f, "isLocal", true, "easetype", "linear", "onComplete", "bounceCompletedScroll", "onCompleteTarget", gameObject));
		}
	}

	public void baseJump()
	{
		playerSound.PlaySound();
		iTween.MovePlayer(player, iTween.Hash("y", jumpLimit, "time", 0.6f, "isLocal", true, "easetype", "easeOutQuad", "onComplete", "bounceCompleted", "onCompleteTarget", gameObject));
	}

	/// <summary>
	/// Final step of the jump chains. Unless sticks caught the player mid-scroll or wasabi is
	/// running, the player falls to 50 below the screen bottom and cup colliders are turned back on
	/// so the next landing registers.
	/// </summary>
	private void bounceCompleted()
	{
		if (!backgroundMovement && !wasabiActive)
		{
			playerColl.isTrigger = false;
			iTween.MovePlayer(player, iTween.Hash("y", bottomScreen - 50, "time", 0.6f, "isLocal", true, "easetype", "easeInQuad", "onComplete", "Deactivecollider"));
			ActivateBlockCollider(true);
		}
	}

	private void bounceCompletedRess()
	{
		iTween.Resume(background);
	}

	private void Deactivecollider()
	{
		isColliding = false;
	}

	private void bounceCompletedWas()
	{
		wasabiActive = false;
		playerColl.isTrigger = false;
		player.GetComponent<Player>().wasabiAnimation.SetActive(false);
		bounceCompleted();
	}

	private void bounceCompletedScroll()
	{
		if (!wasabiActive)
		{
			// Each normal scroll counts toward the next boost spawn in spawnBlock.
			boostCount++;
			iTween.MoveTo(background, iTween.Hash("y", background.transform.localPosition.y - gapSize, "time", scrollTime, "isLocal", true, "easetype", "easeOutQuad", "onComplete", "bounceCompleted", "onCompleteTarget", gameObject));
		}
	}

	private void bounceCompletedBoost()
	{
		// Scrolls boostPower gaps per wasabi level and snaps the target to a whole number of gaps,
		// truncating toward zero. Example: y -500, gapSize 240 and level 1 give (-500 - 2880) /
		// 240 = -14.08, so the target is -14 × 240 = -3360. The move takes 1.3 s per level and
		// ends in bounceCompletedWas.
		int targetGaps = (int)((background.transform.localPosition.y - gapSize * boostPower * Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Wasabi)) / gapSize);
		iTween.MoveTo(background, iTween.Hash("y", targetGaps * gapSize, "time", 1.3f * Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Wasabi), "isLocal", true, "easetype", "easeOutQuad", "onComplete", "bounceCompletedWas", "onCompleteTarget", gameObject));
	}

	private void bounceCompletedCannon()
	{
		// Cannon flight covers 37 gaps and 2.75 s per cannon level, for example 74 gaps over 5.5 s
		// at level 2. bounceCompletedCan then restores the collider and starts the fall.
		int gaps = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Cannon) * 37;
		float time = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Cannon) * 2.75f;
		iTween.MoveTo(background, iTween.Hash("y", background.transform.localPosition.y - gaps * gapSize, "time", time, "isLocal", true, "easetype", "easeOutQuad", "onComplete", "bounceCompletedCan", "onCompleteTarget", gameObject));
	}

	private void bounceCompletedCan()
	{
		playerColl.isTrigger = false;
		colatura.SetActive(false);
		bounceCompleted();
	}

	/// <summary>
	/// Only active cups are touched; inactive pooled ones keep their collider state until they are
	/// reused.
	/// </summary>
	private void activateListBlockCollider(List<AbstractCup> list, bool activate)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].gameObject.activeInHierarchy)
			{
				list[i].collider2D.enabled = activate;
			}
		}
	}

	public void ActivateBlockCollider(bool activate)
	{
		activateListBlockCollider(cups, activate);
	}

	/// <summary>
	/// Like CupJump, but it always scrolls afterward. The number of gaps is the SaltoX2 level, plus
	/// one when the jump started above jumpHeight.
	/// </summary>
	public void DoubleJump(UISpriteAnimation collidingCupAnim, string namePrefix, bool benabled, bool loop, int framePerSecond)
	{
		playerSound.PlaySound();
		prefabAnimation(playerAnim, "anim_" + Core.Instance.utente.CharacterChoose, true, false, 7);
		prefabAnimation(collidingCupAnim, namePrefix, benabled, loop, framePerSecond);
		if (player.transform.localPosition.y < jumpHeight)
		{
			iTween.MovePlayer(player, iTween.Hash("y", jumpLimit, "time", 0.22f, "isLocal", true, "easetype", "linear", "onComplete", "ScrollBackgroundNVolte", "onCompleteParams", Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.SaltoX2), "onCompleteTarget", gameObject));
		}
		else
		{
			iTween.MovePlayer(player, iTween.Hash("y", jumpLimit, "time", 0.12f, "isLocal", true, "easetype", "linear", "onComplete", "ScrollBackgroundNVolte", "onCompleteParams", Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.SaltoX2) + 1, "onCompleteTarget", gameObject));
		}
	}

	/// <summary>
	/// Time grows with distance: n = 2 at scrollTime 0.45 moves two gaps in 0.45 × 0.55 × 2 = 0.495
	/// s.
	/// </summary>
	public void ScrollBackgroundNVolte(int n)
	{
		iTween.MoveTo(background, iTween.Hash("y", background.transform.localPosition.y - gapSize * n, "time", scrollTime * 0.55f * n, "isLocal", true, "easetype", "easeOutQuad", "onComplete", "bounceCompleted", "onCompleteTarget", gameObject));
	}

	/// <summary>
	/// With the shield active, the stick is simply removed. Otherwise the player is frozen in its
	/// caught sprite with a trigger collider. If the background is still tweening,
	/// backgroundMovement stops the coming bounceCompleted from starting a fall.
	/// </summary>
	public void hitBySticks(GameObject sticks)
	{
		if (!scudoAttivo)
		{
			AudioManager.Instance.PlayAudio(5, false, ClipType.Background, 0f);
			caughtBySticks = true;
			sticks.SetActive(false);
			playerAnim.enabled = false;
			_player.PickPlayer(Core.Instance.utente.CharacterChoose);
			player.collider2D.isTrigger = true;
			player.GetComponent<Player>().CancelAnimationBoost();
			iTween.Stop(player);
			if (background.GetComponent<iTween>() != null)
			{
				backgroundMovement = true;
			}
		}
		else
		{
			sticks.SetActive(false);
		}
	}

	public void backToStart()
	{
		Application.LoadLevel("Start" + ResolutionData.Instance.mainScreen.Resolution);
	}

	/// <summary>
	/// Central handler for boundary colliders, keyed by the source's tag. ObjectDisabler removes
	/// and stops anything that reaches it except backgrounds, sticks, bases, the player and the
	/// magnet collider; the player reaching it ends the run. BackgroundDisabler retires tiles and
	/// the base. SpawnCollider clears sticks on entry and triggers the next tile when a tile exits.
	/// </summary>
	public void collisionManager(GameObject source, GameObject collision, CollisionType type)
	{
		if (source.tag == "ObjectDisabler")
		{
			if (collision.gameObject.tag != "BackgroundDisabler")
			{
				if (collision.gameObject.tag == "Background" || collision.gameObject.tag == "Bacchette" || collision.gameObject.tag == "Base" || collision.gameObject.tag == "Player" || collision.gameObject.tag == "MagneteCollider")
				{
					if (collision.tag == "Player")
					{
						AudioManager.Instance.PlayAudio(5, false, ClipType.Background, 0f);
						Core.Instance.setLocalScore = true;
						player.SetActive(false);
						Core.Instance.paginaCorrente = PageScene.Gameplay;
						CancelInvoke("spawnStick");
						activeExtraLifeButton();
					}
				}
				else
				{
					collision.SetActive(false);
					iTween.Stop(collision);
					// Each retired cup immediately spawns a new one above, keeping the number of
					// live cups steady during play.
					if (collision.gameObject.tag == "Block")
					{
						spawnBlock();
					}
				}
			}
		}
		else if (source.tag == "BackgroundDisabler")
		{
			if (collision.tag == "Background" || collision.tag == "Base")
			{
				collision.SetActive(false);
				if (collision.tag == "Base")
				{
					collision.GetComponent<BackgroundPrefab>().immagine = null;
				}
			}
		}
		else if (source.tag == "SpawnCollider")
		{
			if (type == CollisionType.Enter)
			{
				if (collision.tag == "Bacchette")
				{
					collision.SetActive(false);
				}
			}
			else if (type == CollisionType.Exit)
			{
				if (collision.tag == "Background")
				{
					spawnBackground();
				}
				else if (collision.tag == "Player")
				{
					Core.Instance.setLocalScore = true;
					Core.Instance.paginaCorrente = PageScene.Gameplay;
					CancelInvoke("spawnStick");
					activeExtraLifeButton();
				}
			}
		}
	}

	public void editRessTimes(int i)
	{
		ressTimes += i;
	}

	/// <summary>
	/// Waits six one-second steps, updating the label each time, then records the current metres as
	/// the score and loads the leaderboard. Buying or cancelling stops it first.
	/// </summary>
	private IEnumerator ExtraLifeTimer()
	{
		int count = 5;
		while (count >= 0)
		{
			yield return new WaitForSeconds(1f);
			count--;
			extraLifeTimer.text = count.ToString() + " sec";
		}
		menuExtraLife.SetActive(false);
		extraLifeTimer.text = "5 sec";
		Core.Instance.utente.Score = (int)(scoreObjectPosition.position.y * -54.5f);
		Application.LoadLevel("Classifica");
	}

	/// <summary>
	/// Halts stick spawning, resumes the background and shows the revive offer. The first revive
	/// costs prezzoVitaExtra coins if affordable and otherwise needs a store purchase; the second
	/// is store-only. From the third on, the round ends at once.
	/// </summary>
	public void activeExtraLifeButton()
	{
		CancelInvoke("spawnStick");
		bounceCompletedRess();
		willStickSpawn = false;
		menuExtraLife.SetActive(true);
		// Started by name so that StopCoroutine("ExtraLifeTimer") in the buy and cancel handlers
		// can stop it.
		StartCoroutine("ExtraLifeTimer");
		if (ressTimes == 0)
		{
			if (Core.Instance.utente.money < prezzoVitaExtra)
			{
				extraLifePriceLabel.text = "0,89€";
				purchaseLife = true;
			}
			else
			{
				extraLifePriceLabel.text = prezzoVitaExtra.ToString();
				purchaseLife = false;
			}
		}
		else if (ressTimes == 1)
		{
			extraLifePriceLabel.text = "0,89€";
			purchaseLife = true;
		}
		else
		{
			menuExtraLife.SetActive(false);
			Core.Instance.utente.Score = (int)(scoreObjectPosition.position.y * -54.5f);
			Application.LoadLevel("Classifica");
		}
	}

	public void cancelExtraLifeMenu()
	{
		StopCoroutine("ExtraLifeTimer");
		menuExtraLife.SetActive(false);
		Core.Instance.utente.Score = (int)(scoreObjectPosition.position.y * -54.5f);
		Application.LoadLevel("Classifica");
	}

	/// <summary>
	/// A store purchase only raises ressTimes here. The coin path deducts, saves and starts the
	/// revive countdown straight away.
	/// </summary>
	public void acquistaVita()
	{
		StopCoroutine("ExtraLifeTimer");
		menuExtraLife.SetActive(false);
		extraLifeTimer.text = "5 sec";
		if (purchaseLife)
		{
			Core.Instance.purchaseFromStore("jumpingsushi_life");
			ressTimes++;
		}
		else
		{
			Core.Instance.utente.money -= prezzoVitaExtra;
			ressTimes++;
			FileLog.Instance.Save();
			jumpAgain();
		}
	}

	/// <summary>
	/// Four one-second waits with the label stepping through 2, 1 and jump, then the player is
	/// revived.
	/// </summary>
	private IEnumerator jumpAgainTimer()
	{
		int count = 3;
		readyGo.GetComponent<UILabel>().text = "3";
		readyGo.SetActive(true);
		while (count >= 0)
		{
			yield return new WaitForSeconds(1f);
			count--;
			readyGo.GetComponent<UILabel>().text = ((count != 0) ? count.ToString() : "jump");
		}
		readyGo.SetActive(false);
		startNewLife();
	}

	public void jumpAgain()
	{
		StartCoroutine(jumpAgainTimer());
	}

	/// <summary>
	/// Puts the player back at the screen bottom with colliders reset and launches it two gaps up
	/// through ScrollBackgroundNVolte. SpawnStickAfterRess restarts the stick timer 15 s later.
	/// </summary>
	private void startNewLife()
	{
		StartMusic();
		animazioneBoost.gameObject.SetActive(true);
		player.transform.localPosition = new Vector3(0f, bottomScreen, 0f);
		// Cup colliders are off for the launch; bounceCompleted turns them back on.
		ActivateBlockCollider(false);
		_player.setAnimationAndSprite(Core.Instance.utente.CharacterChoose);
		player.SetActive(true);
		caughtBySticks = false;
		player.collider2D.isTrigger = false;
		iTween.MovePlayer(player, iTween.Hash("y", jumpLimit, "time", 0.3f, "isLocal", true, "easetype", "linear", "onComplete", "ScrollBackgroundNVolte", "onCompleteParams", 2, "onCompleteTarget", gameObject));
		backgroundMovement = false;
		Invoke("SpawnStickAfterRess", 15f);
	}

	/// <summary>
	/// Same six-second wait as the revive offer. If the player neither buys nor declines, the round
	/// starts without the cannon.
	/// </summary>
	private IEnumerator CannonTimer()
	{
		int count = 5;
		while (count >= 0)
		{
			yield return new WaitForSeconds(1f);
			count--;
			cannonTimer.text = count.ToString() + " sec";
		}
		startGameNormal();
	}

	/// <summary>
	/// The cannon level must be at least 1, since prices are read at index level - 1. pause is set
	/// so that sticks and boost timers hold while the menu is open.
	/// </summary>
	private void activeCannonMenu()
	{
		StartCoroutine("CannonTimer");
		menuCannon.SetActive(true);
		cannon.transform.localPosition = new Vector3(0f, bottomScreen, 0f);
		player.transform.localPosition = new Vector3(0f, bottomScreen + 280, 0f);
		cannon.SetActive(true);
		int cannonLevel = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Cannon);
		cannonPriceLabel.text = prezzoCannone[cannonLevel - 1].ToString();
		cannonInfoLabel.text = Localization.Get("Cannon") + 1000 * cannonLevel + " m? ( " + Localization.Get("Cannone") + "lv." + cannonLevel + " )";
		// An unaffordable shot greys the button and disables its collider, so acquistaCannone,
		// which deducts without checking, cannot be tapped.
		if (Core.Instance.utente.money < prezzoCannone[cannonLevel - 1])
		{
			cannonButton.GetComponent<BoxCollider>().enabled = false;
			cannonButton.GetComponent<UISprite>().color = new Color32(128, 128, 128, byte.MaxValue);
			cannonPriceLabel.color = new Color32(128, 128, 128, byte.MaxValue);
			cannonCoin.color = new Color32(128, 128, 128, byte.MaxValue);
		}
		pause = true;
		playerSprite.enabled = true;
		playerColl.enabled = true;
	}

	public void acquistaCannone()
	{
		StopCoroutine("CannonTimer");
		menuCannon.SetActive(false);
		cannonTimer.text = "5 sec";
		int cannonLevel = Core.Instance.utente.listaBoost.getLevelByTipoBoost(TipoBoost.Cannon);
		Core.Instance.utente.money -= prezzoCannone[cannonLevel - 1];
		FileLog.Instance.Save();
		startGameCannon();
	}

	/// <summary>
	/// Also reached from the decline button and from CannonTimer. It hides the cannon and drops the
	/// player from y -116 to the screen bottom.
	/// </summary>
	public void startGameNormal()
	{
		StopCoroutine("CannonTimer");
		pause = false;
		menuCannon.SetActive(false);
		cannonTimer.text = "5 sec";
		colatura.SetActive(false);
		cannon.SetActive(false);
		player.transform.localPosition = new Vector3(0f, -116f, 0f);
		iTween.MovePlayer(player, iTween.Hash("y", bottomScreen, "time", 0.75f, "isLocal", true, "easetype", "easeInQuad"));
	}

	/// <summary>
	/// Picks the launch sound by character from boostM.clipBoost slots 1–9; an unknown character
	/// keeps the newly created clip. The sound plays only when audio is on. After 0.4 s the player
	/// flies to jumpLimit, startCannon unpauses when the tween starts, and bounceCompletedCannon
	/// scrolls the distance.
	/// </summary>
	private void startGameCannon()
	{
		cannon.GetComponent<UISpriteAnimation>().enabled = true;
		// The trigger collider keeps cups from physically stopping the player during the flight;
		// bounceCompletedCan restores it.
		playerColl.isTrigger = true;
		AudioClip clip = new AudioClip();
		switch (Core.Instance.utente.CharacterChoose)
		{
		case "sushi_normale":
			clip = boostM.clipBoost[1];
			break;
		case "sushi_cappello":
			clip = boostM.clipBoost[2];
			break;
		case "sushi_ninja":
			clip = boostM.clipBoost[3];
			break;
		case "oni_cappello":
			clip = boostM.clipBoost[4];
			break;
		case "oni_sumo":
			clip = boostM.clipBoost[5];
			break;
		case "sushi_geisha":
			clip = boostM.clipBoost[6];
			break;
		case "sushi_vecchio":
			clip = boostM.clipBoost[7];
			break;
		case "oni_samurai":
			clip = boostM.clipBoost[8];
			break;
		case "oni_ninja":
			clip = boostM.clipBoost[9];
			break;
		}
		if (Core.Instance.AudioSet)
		{
			NGUITools.PlaySound(clip, 0.5f);
		}
		iTween.MovePlayer(player, iTween.Hash("y", jumpLimit, "delay", 0.4f, "time", 0.2f, "isLocal", true, "easetype", "linear", "onStart", "startCannon", "onStartTarget", gameObject, "onComplete", "bounceCompletedCannon", "onCompleteTarget", gameObject));
	}

	public void startCannon()
	{
		pause = false;
		colatura.SetActive(true);
	}

	/// <summary>
	/// Advances at most one level per call, and only from the level just below, using strict bounds
	/// on metres. For example, 500 m at level 1 gives level 2 and scrollTime 0.425. Between 10000
	/// and 12000 m no step applies, so level 6 waits until 12000 is passed. On a change, the switch
	/// below retunes cup rates and stick timing once.
	/// </summary>
	public void updateLevel()
	{
		int metres = (int)(scoreObjectPosition.position.y * -54.5f);
		if (metres > 450 && metres < 2750 && level == 1)
		{
			level = 2;
			levelup = true;
			scrollTime = 0.425f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		else if (metres > 2750 && metres < 4000 && level == 2)
		{
			level = 3;
			levelup = true;
			scrollTime = 0.4f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		else if (metres > 4000 && metres < 6000 && level == 3)
		{
			level = 4;
			levelup = true;
			scrollTime = 0.375f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		else if (metres > 6000 && metres < 8000 && level == 4)
		{
			level = 5;
			levelup = true;
			scrollTime = 0.35f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		else if (metres > 8000 && metres < 10000 && level == 5)
		{
			level = 6;
			levelup = true;
			scrollTime = 0.325f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		else if (metres > 12000 && metres < 14000 && level == 6)
		{
			level = 7;
			levelup = true;
			scrollTime = 0.3f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		else if (metres > 14000 && metres < 16000 && level == 7)
		{
			level = 8;
			levelup = true;
			scrollTime = 0.275f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		else if (metres > 16000 && metres < 18000 && level == 8)
		{
			level = 9;
			levelup = true;
			scrollTime = 0.25f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		else if (level == 9 && metres > 18000)
		{
			level = 10;
			levelup = true;
			scrollTime = 0.225f;
			prefabAnimation(geishaAnim, "geisha", true, false, 7);
		}
		if (!levelup)
		{
			return;
		}
		
	// Stick rounds restart after 4 s at the new period, and the CancelInvoke before each keeps a
	// single repetition alive. Nothing is armed while willStickSpawn is false during the revive
	// offer.
	switch (level)
		{
		case 2:
			brokenCupRate = 65;
			break;
		case 3:
			movingCupRate = 30;
			brokenCupRate = 30;
			stickTimer = 10;
			if (willStickSpawn)
			{
				InvokeRepeating("spawnStick", 4f, stickTimer);
			}
			break;
		case 4:
			CancelInvoke("spawnStick");
			brokenCupRate = 20;
			stickTimer = 9;
			if (willStickSpawn)
			{
				InvokeRepeating("spawnStick", 4f, stickTimer);
			}
			break;
		case 5:
			CancelInvoke("spawnStick");
			movingHorizontalRate = 85;
			stickTimer = 8;
			if (willStickSpawn)
			{
				InvokeRepeating("spawnStick", 4f, stickTimer);
			}
			break;
		case 6:
			movingCupRate = 60;
			break;
		case 7:
			CancelInvoke("spawnStick");
			stickTimer = 6;
			if (willStickSpawn)
			{
				InvokeRepeating("spawnStick", 4f, stickTimer);
			}
			break;
		case 8:
			CancelInvoke("spawnStick");
			brokenCupRate = 25;
			stickTimer = 5;
			if (willStickSpawn)
			{
				InvokeRepeating("spawnStick", 4f, stickTimer);
			}
			break;
		case 9:
			movingHorizontalRate = 65;
			break;
		case 10:
			CancelInvoke("spawnStick");
			stickTimer = 3;
			if (willStickSpawn)
			{
				InvokeRepeating("spawnStick", 4f, stickTimer);
			}
			brokenCupRate = 30;
			break;
		}
		levelup = false;
	}

	/// <summary>
	/// Picks the horizontal limit from the aspect ratio string. A ratio not listed leaves
	/// rightScreenLimit as it was, and the left limit always mirrors it.
	/// </summary>
	private void setScreenLimit()
	{
		switch (ResolutionData.Instance.mainScreen.aspectRatioS)
		{
		case "2_3":
			rightScreenLimit = 0.575f;
			break;
		case "3_4":
			rightScreenLimit = 0.664f;
			break;
		case "40_71":
			rightScreenLimit = 0.4753f;
			break;
		case "10_17":
			rightScreenLimit = 0.4882f;
			break;
		case "3_5":
			rightScreenLimit = 0.51f;
			break;
		case "1_2":
			rightScreenLimit = 0.41f;
			break;
		case "9_16":
			rightScreenLimit = 0.4754f;
			break;
		case "10_16":
			rightScreenLimit = 0.535f;
			break;
		case "4_5":
			rightScreenLimit = 0.6875f;
			break;
		}
		leftScreenLimit = rightScreenLimit * -1f;
	}

	/// <summary>
	/// Chooses the next cup type by chained rolls of 0–98. A roll under brokenCupRate gives a
	/// broken-type cup; otherwise a roll under movingCupRate gives a moving cup, split into
	/// horizontal or vertical by movingHorizontalRate; otherwise the cup is plain and still. The
	/// first inactive cup is reused with its flags and animation reset; if there is none, block is
	/// instantiated, added to cups and returned inactive.
	/// </summary>
	private GameObject getPooledObject()
	{
		int brokenRoll = UnityEngine.Random.Range(0, 99);
		if (brokenRoll < brokenCupRate)
		{
			// Without SaltoX2 the fixed 50 is not below 50, so a broken-type roll always gives a
			// broken cup. With SaltoX2, rolls 0–49 give a double-jump cup.
			int doubleJumpRoll = 50;
			if (Saltox2Boost)
			{
				doubleJumpRoll = UnityEngine.Random.Range(0, 99);
			}
			if (doubleJumpRoll < 50)
			{
				for (int i = 0; i < cups.Count; i++)
				{
					if (!cups[i].gameObject.activeInHierarchy)
					{
						cups[i].muovo = false;
						cups[i].setAnimation(TipoTazzina.TazzinaSaltox2);
						return cups[i].gameObject;
					}
				}
				GameObject doubleJumpObject = (GameObject)UnityEngine.Object.Instantiate(block);
				AbstractCup doubleJumpCup = doubleJumpObject.GetComponent<AbstractCup>();
				doubleJumpCup.muovo = false;
				doubleJumpCup.setAnimation(TipoTazzina.TazzinaSaltox2);
				cups.Add(doubleJumpCup);
				doubleJumpObject.SetActive(false);
				return doubleJumpObject;
			}
			for (int j = 0; j < cups.Count; j++)
			{
				if (!cups[j].gameObject.activeInHierarchy)
				{
					cups[j].muovo = false;
					cups[j].setAnimation(TipoTazzina.TazzinaRotta);
					return cups[j].gameObject;
				}
			}
			GameObject brokenObject = (GameObject)UnityEngine.Object.Instantiate(block);
			AbstractCup brokenCup = brokenObject.GetComponent<AbstractCup>();
			brokenCup.setAnimation(TipoTazzina.TazzinaRotta);
			cups.Add(brokenCup);
			brokenObject.SetActive(false);
			return brokenObject;
		}
		int movingRoll = UnityEngine.Random.Range(0, 99);
		if (movingRoll < movingCupRate)
		{
			int horizontalRoll = UnityEngine.Random.Range(0, 99);
			if (horizontalRoll < movingHorizontalRate)
			{
				for (int k = 0; k < cups.Count; k++)
				{
					if (!cups[k].gameObject.activeInHierarchy)
					{
						cups[k].muovo = true;
						cups[k].horiz = true;
						cups[k].setAnimation(TipoTazzina.TazzinaNormale);
						return cups[k].gameObject;
					}
				}
				GameObject horizontalObject = (GameObject)UnityEngine.Object.Instantiate(block);
				AbstractCup horizontalCup = horizontalObject.GetComponent<AbstractCup>();
				horizontalCup.muovo = true;
				horizontalCup.horiz = true;
				horizontalCup.setAnimation(TipoTazzina.TazzinaNormale);
				cups.Add(horizontalCup);
				horizontalObject.SetActive(false);
				return horizontalObject;
			}
			for (int l = 0; l < cups.Count; l++)
			{
				if (!cups[l].gameObject.activeInHierarchy)
				{
					cups[l].muovo = true;
					cups[l].horiz = false;
					cups[l].setAnimation(TipoTazzina.TazzinaNormale);
					return cups[l].gameObject;
				}
			}
			GameObject verticalObject = (GameObject)UnityEngine.Object.Instantiate(block);
			AbstractCup verticalCup = verticalObject.GetComponent<AbstractCup>();
			verticalCup.muovo = true;
			verticalCup.horiz = false;
			verticalCup.setAnimation(TipoTazzina.TazzinaNormale);
			cups.Add(verticalCup);
			verticalObject.SetActive(false);
			return verticalObject;
		}
		for (int m = 0; m < cups.Count; m++)
		{
			if (!cups[m].gameObject.activeInHierarchy)
			{
				cups[m].muovo = false;
				cups[m].setAnimation(TipoTazzina.TazzinaNormale);
				return cups[m].gameObject;
			}
		}
		GameObject plainObject = (GameObject)UnityEngine.Object.Instantiate(block);
		AbstractCup plainCup = plainObject.GetComponent<AbstractCup>();
		plainCup.muovo = false;
		plainCup.setAnimation(TipoTazzina.TazzinaNormale);
		cups.Add(plainCup);
		plainObject.SetActive(false);
		return plainObject;
	}

	private GameObject getPooledSticks()
	{
		for (int i = 0; i < sticks.Count; i++)
		{
			if (!sticks[i].activeInHierarchy)
			{
				return sticks[i];
			}
		}
		GameObject newStick = (GameObject)UnityEngine.Object.Instantiate(stick);
		sticks.Add(newStick);
		newStick.SetActive(false);
		return newStick;
	}

	/// <summary>
	/// Reuses the first inactive tile. Its texture is looked up only when the tile last served a
	/// different pattern; otherwise setBackgroundType gets null. New tiles are instantiated from
	/// prefabBackground, after dropping the previous pattern's texture if two are held.
	/// </summary>
	private GameObject getPooledBackground(int numeroPattern, BackgroundType type)
	{
		for (int i = 0; i < ListaBackGround.Count; i++)
		{
			if (!ListaBackGround[i].gameObject.activeInHierarchy)
			{
				if (ListaBackGround[i].nPattern != numeroPattern)
				{
					ListaBackGround[i].nPattern = numeroPattern;
					ListaBackGround[i].setBackgroundType(type, getImmagineBackGround(returnNameOfBG(numeroPattern)));
				}
				else
				{
					ListaBackGround[i].setBackgroundType(type, null);
				}
				return ListaBackGround[i].gameObject;
			}
		}
		if (immaginiBG.Count == 2)
		{
			RemoveImgBgFromList(returnNameOfBG(nPattern - 1));
		}
		GameObject newTile = UnityEngine.Object.Instantiate(prefabBackground) as GameObject;
		BackgroundPrefab tile = newTile.GetComponent<BackgroundPrefab>();
		tile.nPattern = numeroPattern;
		tile.setBackgroundType(type, getImmagineBackGround(returnNameOfBG(numeroPattern)));
		ListaBackGround.Add(tile);
		newTile.SetActive(false);
		return tile.gameObject;
	}

	public void LoadTexture(int numeroPattern)
	{
		StartCoroutine(LoadTexture(returnNameOfBG(numeroPattern)));
	}

	/// <summary>
	/// Patterns are zero-based and resource names one-based, so pattern 0 loads sfondo1.
	/// </summary>
	private string returnNameOfBG(int numeroPattern)
	{
		return "sfondo" + (numeroPattern + 1);
	}

	/// <summary>
	/// Loads the texture asynchronously from Resources. Once three are held, the previous pattern's
	/// texture is dropped and unused assets are unloaded, bringing the list back to two.
	/// </summary>
	private IEnumerator LoadTexture(string nameTexture)
	{
		ResourceRequest async = Resources.LoadAsync(nameTexture);
		yield return async;
		immaginiBG.Add(async.asset as Texture2D);
		if (immaginiBG.Count == 3 && RemoveImgBgFromList(returnNameOfBG(nPattern - 1)))
		{
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Removes only the first texture with that name and reports whether one was found.
	/// </summary>
	private bool RemoveImgBgFromList(string name)
	{
		for (int i = 0; i < immaginiBG.Count; i++)
		{
			if (immaginiBG[i].name == name)
			{
				immaginiBG[i] = null;
				immaginiBG.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	private Texture2D getImmagineBackGround(string name)
	{
		for (int i = 0; i < immaginiBG.Count; i++)
		{
			if (immaginiBG[i].name == name)
			{
				return immaginiBG[i];
			}
		}
		return null;
	}

	private GameObject getPooledCoin()
	{
		for (int i = 0; i < coins.Count; i++)
		{
			if (!coins[i].activeInHierarchy)
			{
				return coins[i];
			}
		}
		GameObject newCoin = (GameObject)UnityEngine.Object.Instantiate(coin);
		coins.Add(newCoin);
		newCoin.SetActive(false);
		return newCoin;
	}

	public void prefabAnimation(UISpriteAnimation sprAnim, string namePrefix, bool benabled, bool loop, int framePerSecond)
	{
		sprAnim.namePrefix = namePrefix;
		sprAnim.enabled = benabled;
		sprAnim.loop = loop;
		sprAnim.framesPerSecond = framePerSecond;
		// Reset restarts the animation with the new prefix and rate.
		sprAnim.Reset();
	}

	/// <summary>
	/// Counts timerBoostForPausa down one second per tempo step. It starts the alpha fade with
	/// three seconds left and holds boostCount at zero so no new boost spawns while this one runs.
	/// </summary>
	public IEnumerator tempoBoost(BoostManager man, TipoBoost type)
	{
		bool fadePending = true;
		while (timerBoostForPausa > 0)
		{
			if (timerBoostForPausa <= 3 && fadePending)
			{
				animazioneBoost.gameObject.GetComponent<TweenAlpha>().PlayForward();
				fadePending = false;
			}
			boostCount = 0;
			yield return StartCoroutine(tempo(man, type));
		}
		StartCoroutine(tempo(man, type));
	}

	/// <summary>
	/// Waits out any pause before counting the second, so boost time does not run while paused. The
	/// step that reaches zero disables the player's boost and its animation and tells the
	/// BoostManager.
	/// </summary>
	private IEnumerator tempo(BoostManager man, TipoBoost type)
	{
		while (pause)
		{
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		timerBoostForPausa--;
		if (timerBoostForPausa <= 0)
		{
			player.GetComponent<Player>().boost.enabled = false;
			animazioneBoost.gameObject.GetComponent<UISpriteAnimation>().enabled = false;
			animazioneBoost.gameObject.GetComponent<TweenAlpha>().PlayReverse();
			man.disattivaBoost(type);
		}
	}

	public void disattivaFlashCoin()
	{
		StartCoroutine(flash());
	}

	/// <summary>
	/// Hides the coin flash 0.1 s after disattivaFlashCoin is called.
	/// </summary>
	private IEnumerator flash()
	{
		yield return new WaitForSeconds(0.1f);
		flashCoin.SetActive(false);
	}

	/// <summary>
	/// spawnBackground starts this whenever the level label is visible, so several can run at once;
	/// each hides the label after a second.
	/// </summary>
	public IEnumerator disattivaLivelloLbl()
	{
		yield return new WaitForSeconds(1f);
		LivelloLbl.gameObject.SetActive(false);
	}
}
