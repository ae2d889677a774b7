/*
 * Runs scene transitions, music, input and saved progress from one object that survives scene
 * loads. Start loads counters and settings from PlayerPrefs and shuffles the track lists. Update
 * then advances a fade that loads the target scene once alpha passes 1, polls controllers,
 * requests OUYA receipts once and re-detects the input scheme each second. Other components call
 * its edge-triggered input methods and SwitchScenes, and changingScenes() reports a switch by
 * comparing the target scene with the current one. The music methods share the AudioManager's
 * music and scoreMusic sources, and several chain through iTween oncomplete callbacks that name
 * methods on this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour, OuyaSDK.IMenuAppearingListener, OuyaSDK.IPauseListener, OuyaSDK.IResumeListener, OuyaSDK.IGetReceiptsListener
{
	public tk2dCamera camera;
	public AudioManager audio;
	public AudioClip menuMusic;
	public AudioClip firstPlayingMusic;
	public List<AudioClip> playingMusic = new List<AudioClip>();
	public List<AudioClip> waitingMusic = new List<AudioClip>();
	public int preferredAILevel = 1;
	
	/// <summary>
	/// Index into playingMusic of the next clip PlayGameMusic plays; it goes back to 0 whenever the
	/// list is reshuffled.
	/// </summary>
	private int musicSelection;

	private bool fadingIn;
	/// <summary>
	/// The starting state is fully faded (alpha 1) and fading out from "base" toward "playing". The
	/// first Update with a nonzero deltaTime pushes alpha past 1, loads "playing" and begins fading
	/// in.
	/// </summary>
	private float fadeAlpha = 1f;
	private bool fadingOut = true;
	private string currentScene = "base";
	private string targetScene = "playing";
	private float fadeOutSpeed = 2f;
	private float fadeInSpeed = 2f;
	private Color fadeColor = Color.white;
	
	public bool AIgame;
	public bool isTutorial;
	
	public bool onlineMP;
	public bool rematching;
	
	public int firstToNum = 1;
	
	public int beatEasyAI = 0;
	public int beatMediumAI = 0;
	public int beatHardAI = 0;
	
	/// <summary>
	/// Latches for downInput and upInput: true means the next held direction counts as a fresh
	/// press.
	/// </summary>
	private bool downListening = true; 
	private bool upListening = true; 
	
	public int currentRecordPlayer1 = 0;
	public int currentRecordPlayer2 = 0;
	
	
	public int multiplayerGamesPlayed = 0;
	public int easyAIGamesPlayed = 0;
	public int mediumAIGamesPlayed = 0;
	public int hardAIGamesPlayed = 0;
	
	public int totalGamesPlayed = 0;
	
	public int tutorialPlayed = 0;
	
	public int freeGamesBeforeLock = 10;
	
	public int gamesPlayedSinceStartup = 0;
	
	public float lastGameEndTime = 0;
	
	public bool setInitialColor;
	public ColorScheme initialColor;
	public bool setInitialSafeZoneSetting;
	public bool safeZoneEnabled;
	
	private float fadeOutQuadAlpha = 1;
	public Quad fadeOutQuad;
	
	private void Awake()
	{
        OuyaSDK.registerPauseListener(this);
        OuyaSDK.registerResumeListener(this);
        OuyaSDK.registerMenuAppearingListener(this);
		OuyaSDK.registerGetReceiptsListener(this);
	}
	
	private void OnDestroy()
	{
        OuyaSDK.unregisterPauseListener(this);
        OuyaSDK.unregisterResumeListener(this);
        OuyaSDK.unregisterMenuAppearingListener(this);
		OuyaSDK.unregisterGetReceiptsListener(this);
	}
	
	private void Start()
	{
		// The camera and this object outlive Application.LoadLevel, so fade state, music position
		// and counters carry across scene switches.
		DontDestroyOnLoad(camera);
		DontDestroyOnLoad(gameObject);
		
		LoadFromPlayerPrefs();
		
		if (OuyaSDK.IsOUYA())
			Screen.SetResolution(1280, 720, true);
		
		// Shuffling before the insert makes the first game open with firstPlayingMusic. Later
		// reshuffles in PlayGameMusic mix it in with the rest.
		Shuffle(playingMusic);
		playingMusic.Insert(0, firstPlayingMusic);
		
		Shuffle(waitingMusic);
		
		OuyaInput.SetEditorPlatform(EditorWorkPlatform.Windows);
		
		OuyaInput.SetPlugCheckInterval(1f);
		// An initial poll runs so the checkInputStyle call below sees the current connection
		// state.
		OuyaInput.UpdateControllers();
		
		checkInputStyle();
	}
	
	/// <summary>
	/// Each key is read into its field if present; otherwise it is written with its default, so
	/// later Get calls (Scoreboard reads the spread records) find a value. The spread records are
	/// only seeded here, never loaded into fields.
	/// </summary>
	private void LoadFromPlayerPrefs()
	{
		if (PlayerPrefs.HasKey("MultiplayerGamesPlayed"))
			multiplayerGamesPlayed = PlayerPrefs.GetInt("MultiplayerGamesPlayed");
		else
			PlayerPrefs.SetInt("MultiplayerGamesPlayed", 0);
		
		if (PlayerPrefs.HasKey("EasyAIGamesPlayed"))
			easyAIGamesPlayed = PlayerPrefs.GetInt("EasyAIGamesPlayed");
		else
			PlayerPrefs.SetInt("EasyAIGamesPlayed", 0);
		
		if (PlayerPrefs.HasKey("MediumAIGamesPlayed"))
			mediumAIGamesPlayed = PlayerPrefs.GetInt("MediumAIGamesPlayed");
		else
			PlayerPrefs.SetInt("MediumAIGamesPlayed", 0);
		
		if (PlayerPrefs.HasKey("HardAIGamesPlayed"))
			hardAIGamesPlayed = PlayerPrefs.GetInt("HardAIGamesPlayed");
		else
			PlayerPrefs.SetInt("HardAIGamesPlayed", 0);
		
		if (PlayerPrefs.HasKey("TotalGamesPlayed"))
			totalGamesPlayed = PlayerPrefs.GetInt("TotalGamesPlayed");
		else
			PlayerPrefs.SetInt("TotalGamesPlayed", 0);
		
		if (PlayerPrefs.HasKey("TutorialPlayed"))
			tutorialPlayed = PlayerPrefs.GetInt("TutorialPlayed");
		else
			PlayerPrefs.SetInt("TutorialPlayed", 0);
		
		if (PlayerPrefs.HasKey("BeatEasyAI"))
			beatEasyAI = PlayerPrefs.GetInt("BeatEasyAI");
		else
			PlayerPrefs.SetInt("BeatEasyAI", 0);

		if (PlayerPrefs.HasKey("BeatMediumAI"))
			beatMediumAI = PlayerPrefs.GetInt("BeatMediumAI");
		else
			PlayerPrefs.SetInt("BeatMediumAI", 0);

		if (PlayerPrefs.HasKey("BeatHardAI"))
			beatHardAI = PlayerPrefs.GetInt("BeatHardAI");
		else
			PlayerPrefs.SetInt("BeatHardAI", 0);
		
		if (!PlayerPrefs.HasKey("EasyAISpreadRecord"))
			PlayerPrefs.SetInt("EasyAISpreadRecord", 0);
		
		if (!PlayerPrefs.HasKey("NormalAISpreadRecord"))
			PlayerPrefs.SetInt("NormalAISpreadRecord", 0);

		if (!PlayerPrefs.HasKey("HardAISpreadRecord"))
			PlayerPrefs.SetInt("HardAISpreadRecord", 0);
		
		// The full version counts as unlocked only when the stored string is exactly "unlocked"; a
		// first run stores "nope".
		if (PlayerPrefs.HasKey("FullVersionUnlocked"))
			fullVersion = PlayerPrefs.GetString("FullVersionUnlocked") == "unlocked";
		else
			PlayerPrefs.SetString("FullVersionUnlocked", "nope");
			
			// Runs whichever branch the full-version check took. A stored "enabled" turns
			// safeZoneEnabled on and any other stored string turns it off; a first run writes
			// "enabled" but leaves the field at its current value.
			if (PlayerPrefs.HasKey("SafeZoneEnabled"))
				safeZoneEnabled = PlayerPrefs.GetString("SafeZoneEnabled") == "enabled";
		else
			PlayerPrefs.SetString("SafeZoneEnabled", "enabled");
		
		
		// An unrecognised stored name leaves initialColor unchanged; a first run stores "CyanPink"
		// without setting the field.
		if (PlayerPrefs.HasKey("ColorScheme"))
			switch (PlayerPrefs.GetString("ColorScheme"))
		{
			case "CyanPink":
				initialColor = ColorScheme.CyanPink;
				break;
			case "RedGreen":
				initialColor = ColorScheme.RedGreen;
				break;
			case "TealOrange":
				initialColor = ColorScheme.TealOrange;
				break;
			case "YellowPurple":
				initialColor = ColorScheme.YellowPurple;
				break;
			case "CyanRed":
				initialColor = ColorScheme.CyanRed;
				break;
			case "GreenBlue":
				initialColor = ColorScheme.GreenBlue;
				break;
		}
		else
			PlayerPrefs.SetString("ColorScheme", "CyanPink");
		
		PlayerPrefs.Save();
	}

	private void Update()
	{
		// After one second of real time the overlay's alpha drops by 2 per second, so it is gone
		// in about half a second and is then deactivated. It uses scaled deltaTime, so it stalls
		// while timeScale is 0.
		if (Time.realtimeSinceStartup > 1 && fadeOutQuadAlpha > 0)
		{
			fadeOutQuadAlpha -= Time.deltaTime * 2;

			fadeOutQuad.color = new Color(1, 1, 1, fadeOutQuadAlpha);

			if (fadeOutQuadAlpha <= 0)
			{
				fadeOutQuad.gameObject.SetActive(false);
			}
		}
		
		OuyaInput.UpdateControllers();

		// checkedReceipts makes the receipt request go out once per run, on the first frame that
		// IAP reports ready on OUYA hardware.
		if (OuyaSDK.IsOUYA() && OuyaSDK.isIAPInitComplete() && !checkedReceipts)
		{
			checkedReceipts = true;
			OuyaSDK.requestReceiptList();
		}
		
		// Fading in takes priority. Alpha falls at fadeInSpeed per second, so a speed of 0.5 takes
		// two seconds from 1 to 0, and both fades stall while Time.timeScale is 0.
		if (fadingIn)
		{
			fadeAlpha -= Time.deltaTime * fadeInSpeed;
			
			if (fadeAlpha < 0)
			{
				fadeAlpha = 0f;
				fadingIn = false;
			}
		}
		else if (fadingOut)
		{
			fadeAlpha += Time.deltaTime * fadeOutSpeed;
			
			// Once fully faded out, the target scene loads and currentScene catches up, which ends
			// changingScenes() while the fade-in is still running.
			if (fadeAlpha > 1)
			{
				fadeAlpha = 1f;
				Application.LoadLevel(targetScene);
				currentScene = targetScene;
				fadingOut = false;
				fadingIn = true;
			}
		}
		
		// Re-detects the input scheme about once per second of scaled time; this stops during a
		// pause because Time.time does not advance at timeScale 0.
		if (Time.time - lastInputCheckTime > 1)
		{
			lastInputCheckTime = Time.time;
			checkInputStyle();
		}
	}
	
	/// <summary>
	/// Plays the clips in list order without looping and reshuffles once all have played. With four
	/// clips, after index 3 plays musicSelection reaches 4, which equals Count, so the list is
	/// shuffled and the index resets to 0.
	/// </summary>
	public void PlayGameMusic()
	{
		audio.music.Stop();
		audio.music.clip = playingMusic[musicSelection];
		audio.music.Play();
		audio.music.loop = false;
		
		musicSelection++;
		if (musicSelection == playingMusic.Count)
		{
			Shuffle(playingMusic);
			musicSelection = 0;
			
			//check to make sure that the first piece in the shuffled playingMusic list differs from the current song playing (its end marks the start of the first replay)
			if (playingMusic[0] == audio.music.clip)
			{
				AudioClip temp = playingMusic[0];
				playingMusic.RemoveAt(0);
				playingMusic.Add(temp);
			}
		}
	}

	public void PlayMenuMusic()
	{
		audio.music.Stop();
		audio.music.clip = menuMusic;
		audio.music.Play();
		audio.music.loop = true;
	}
	
	/// <summary>
	/// Plays the head of waitingMusic and moves it to the tail, cycling the shuffled order: [A,B,C]
	/// plays A and leaves [B,C,A]. An empty list throws at the index.
	/// </summary>
	public void PlayWaitingMusic()
	{
		audio.scoreMusic.volume = 1;
		audio.scoreMusic.clip = waitingMusic[0];
		audio.scoreMusic.Play();
		audio.scoreMusic.loop = true;
		
		AudioClip temp = waitingMusic[0];
		waitingMusic.RemoveAt(0);
		waitingMusic.Add(temp);  //so music won't play the same song twice
	}
	
	public void FadeFromGameToMenuMusic()
	{
		// Tweens the volume to 0 over 0.5 s, after which iTween calls FadeInMenuMusic on this
		// object by name, so renaming that method breaks the chain.
		iTween.AudioTo(audio.music.gameObject, iTween.Hash("volume", 0, "time", 0.5f, "oncomplete", "FadeInMenuMusic", "onCompleteTarget", gameObject));
	}
	
	public void StartGameMusic()  //since we fade in song at the end of a game, for rematches, this restarts music and resets volume
	{
		audio.music.volume = 1;
		PlayGameMusic();
	}
	
	public void FadeOutMusic()
	{
		iTween.AudioTo(audio.music.gameObject, iTween.Hash("volume", 0, "time", 0.5f));
	}
	
	public void FadeInWaitingMusic()
	{
		PlayWaitingMusic();
		// PlayWaitingMusic has set the volume to 1, so this tweens it to 0.4 over half a second;
		// the name identifies the tween for iTween calls that act on tweens by name.
		iTween.AudioTo(audio.scoreMusic.gameObject, iTween.Hash("volume", 0.4f, "time", 0.5f, "name", "waitingMusicFadeIn"));
	}
	
	public void FadeOutWaitingMusic()
	{
		// Same callback pattern: after a one-second fade to 0, iTween calls HardStopWaitingMusic
		// by name.
		iTween.AudioTo(audio.scoreMusic.gameObject, iTween.Hash("volume", 0, "time", 1f, "oncomplete", "HardStopWaitingMusic", "onCompleteTarget", gameObject));
	}
	
	public void HardStopWaitingMusic()
	{
		audio.scoreMusic.Stop();
	}
	
	/// <summary>
	/// PlayMenuMusic leaves the volume alone, so after FadeFromGameToMenuMusic the menu clip starts
	/// at 0 and tweens up to 1.
	/// </summary>
	public void FadeInMenuMusic()
	{
		PlayMenuMusic();
		iTween.AudioTo(audio.music.gameObject, iTween.Hash("volume", 1, "time", 0.5f));
	}
	
	#region For in-app menu called SDK functions
	/// <summary>
	/// Any receipt whose identifier begins with "FullVersion" unlocks the game. The unlock is
	/// persisted, so a later failed or cancelled request keeps the stored state, and every one of
	/// the three callbacks clears sdkMsgBlock.
	/// </summary>
	public void OuyaGetReceiptsOnSuccess (List<OuyaSDK.Receipt> receipts) 
	{
		foreach(OuyaSDK.Receipt r in receipts)
		{
			if (r.identifier.StartsWith("FullVersion"))
			{
				UnlockFullVersion();
			}
		}
		
		sdkMsgBlock = false;
	}
	
	public void UnlockFullVersion()
	{
		PlayerPrefs.SetString("FullVersionUnlocked", "unlocked");  //just in case ouya fails the next time we check server
		PlayerPrefs.Save();
		fullVersion = true;
	}
	
	public void OuyaGetReceiptsOnFailure (int errorCode, string errorMessage)
	{
		Debug.LogError(string.Format("OuyaGetReceiptsOnFailure: error={0} errorMessage={1}", errorCode, errorMessage));
		sdkMsgBlock = false;
	}
	
	public void OuyaGetReceiptsOnCancel ()
	{
		Debug.LogError("OuyaGetReceiptsOnCancel:");
		sdkMsgBlock = false;
	}
	#endregion
		
	
	#region Input related functions
	public InputScheme inputStyle = InputScheme.OUYAStyle;
	
	public bool fullVersion = false;
	
	public bool showingSellScreen = false;
	public bool cancelledPurchase = false;
	
	public bool sdkMsgBlock;  //make sure more than one of the ouya messages doesn't get sent at a time, as that causes problems
	
	private bool checkedReceipts = false;  //so we ask the server for the receipts on first update
	
	private float lastInputCheckTime = 0;
	
	/// <summary>
	/// With a controller connected, OUYA hardware selects OUYA style and any other platform selects
	/// Xbox 360 style; with none connected the keyboard scheme applies. It is called from Start,
	/// once a second from Update and on each SwitchScenes.
	/// </summary>
	public void checkInputStyle()
	{
		if (OuyaInput.GetControllerConnection())
		{
			if (OuyaSDK.IsOUYA())
				inputStyle = InputScheme.OUYAStyle;
			else
				inputStyle = InputScheme.Xbox360Style;
		}
		else
		{
			inputStyle = InputScheme.KeyboardStyle;
		}
	}
	
	bool myPause = false;
 
	/// <summary>
	/// Stops gameplay by setting timeScale to 0 and pausing only the game music source.
	/// </summary>
	public void BombballPause()
	{
		audio.music.Pause();
		Time.timeScale = 0;
		myPause = true;
	}
 
	public void BombballUnpause()
	{
		if (!audio.scoreMusic.isPlaying && !audio.music.isPlaying)  //if the player pauses the unity editor, his music shouldn't play
			audio.music.Play();
		Time.timeScale = 1;
		myPause = false;
	}
 
	/// <summary>
	/// The SDK's pause and resume events go through the same methods as the in-game pause.
	/// </summary>
	public void OuyaOnPause ()
	{
		BombballPause();
	}
 
	public void OuyaOnResume ()
	{
		BombballUnpause();
	}
 
	public void OuyaMenuAppearing ()
	{
	}

	/// <summary>
	/// Set from outside this class. pauseInput consumes it in OUYA style, so each time it is set
	/// yields exactly one pause.
	/// </summary>
	public bool gotPaused = false;
	
	/// <summary>
	/// In keyboard style the pause key is the same "Back" button that backInput reads, so one
	/// keypress reports both.
	/// </summary>
	public bool pauseInput()
	{
		if (inputStyle == InputScheme.Xbox360Style)
		{
			if (OuyaInput.GetButtonDown(OuyaButton.START, OuyaPlayer.P01) || OuyaInput.GetButtonDown(OuyaButton.START, OuyaPlayer.P02))
				return true;
		}
		else if (inputStyle == InputScheme.OUYAStyle)
		{
			if (gotPaused)
			{
				gotPaused = false;
				return true;
			}
		}
		else if (inputStyle == InputScheme.KeyboardStyle)
			if (Input.GetButtonDown("Back")) 
				return true;
				
		return false;
	}
	
	/// <summary>
	/// The O button on either controller counts in every style; Fire1 and Fire2 count only in
	/// keyboard style.
	/// </summary>
	public bool continueInput()
	{
		if (OuyaInput.GetButtonDown(OuyaButton.O, OuyaPlayer.P01) || OuyaInput.GetButtonDown(OuyaButton.O, OuyaPlayer.P02))
			return true;
		
		if (inputStyle == InputScheme.KeyboardStyle)
			if (Input.GetButtonDown("Fire1") || Input.GetButtonDown("Fire2"))
				return true;
		
		return false;
	}
	
	public bool backInput()
	{
		if (OuyaInput.GetButtonDown(OuyaButton.A, OuyaPlayer.P01) || OuyaInput.GetButtonDown(OuyaButton.A, OuyaPlayer.P02))
			return true;
		
		if (inputStyle == InputScheme.KeyboardStyle)
			if (Input.GetButtonDown("Back")) 
				return true;
		
		return false;
	}
	
	/// <summary>
	/// Edge-triggered: the stick or keyboard below -0.5, or d-pad down, returns true once and then
	/// false until every source is released. A stick held at -0.8 for ten frames gives one true,
	/// and a d-pad press while the stick is still held is swallowed.
	/// </summary>
	public bool downInput()
	{
		if (OuyaInput.GetAxis(OuyaAxis.LY, OuyaPlayer.P01) < -0.5f || OuyaInput.GetAxis(OuyaAxis.LY, OuyaPlayer.P02) < -0.5f || 
			(inputStyle == InputScheme.KeyboardStyle && Input.GetAxisRaw("Vertical") < -0.5f) ||
			OuyaInput.GetButtonDown(OuyaButton.DD, OuyaPlayer.P01) || OuyaInput.GetButtonDown(OuyaButton.DD, OuyaPlayer.P02))
		{
			if (downListening)
			{
				downListening = false;
				
				return true;
			}
		}	
		else
		{
			downListening = true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Mirror of downInput with a +0.5 threshold and d-pad up, sharing its one-press-per-hold
	/// behaviour through upListening.
	/// </summary>
	public bool upInput()
	{
		if (OuyaInput.GetAxis(OuyaAxis.LY, OuyaPlayer.P01) > 0.5f || OuyaInput.GetAxis(OuyaAxis.LY, OuyaPlayer.P02) > 0.5f || 
			(inputStyle == InputScheme.KeyboardStyle && Input.GetAxisRaw("Vertical") > 0.5f) ||
			OuyaInput.GetButtonDown(OuyaButton.DU, OuyaPlayer.P01) || OuyaInput.GetButtonDown(OuyaButton.DU, OuyaPlayer.P02))

		{
			if (upListening)
			{
				upListening = false;
				
				return true;
			}
		}	
		else
		{
			upListening = true;
		}
		
		return false;
	}
	#endregion
	
	#region Scene switching functions
	/// <summary>
	/// True from SwitchScenes until the fade-out finishes and the load is issued.
	/// </summary>
	public bool changingScenes()
	{
		return currentScene != targetScene;
	}
	
	public void SwitchScenes(string newScene, Color color, float speedOut, float speedIn)
	{
		// Restarts a fade-out from the current alpha, so a call made during a fade-in reverses it.
		// The speeds are alpha units per second: a speedOut of 15 needs at most about 1/15 s to go
		// from 0 to 1.
		fadingOut = true;
		fadingIn = false;
		targetScene = newScene;
		fadeColor = color;
		fadeOutSpeed = speedOut;
		fadeInSpeed = speedIn;
		
		// Plays the back sound on returns to the menu, except when leaving the title scene.
		if (newScene == "menu" && currentScene != "title")
		{
			audio.menuBack.Play();
		}
		
		checkInputStyle();
	}
	#endregion
	
	#region Shuffle method
	//fisher-yates shuffle
	public static void Shuffle<T>(IList<T> list)
	{
		// Fisher–Yates in place: the integer Random.Range excludes its max, so k lies in [0,n] and
		// each slot swaps with itself or an earlier slot. Lists of 0 or 1 items are left
		// unchanged.
		int n = list.Count;
		while (n > 1) {
			n--;
			int k = UnityEngine.Random.Range(0, n + 1);
			
			T tempValue = list[k];
			list[k] = list[n];
			list[n] = tempValue;
		}
	}
	#endregion
}
