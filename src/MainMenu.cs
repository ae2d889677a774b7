/*
 * Runs the game's front-end menus. It reads up, down and continue input from SceneManager, moves a
 * highlight bar over the active list of items, and on confirm either switches between the main, AI
 * difficulty, pause, end-game, purchase and color-selection phases or closes the menu to start
 * play. ChangeMenuPhase is where phases change: it animates the panels with iTween and passes a
 * method name as the tween's oncomplete callback, so game-starting methods run only after the fade
 * ends. The realtime deadline in inputLockTime and the playing flag together gate input while
 * animations run. Color and safe-zone choices are saved to PlayerPrefs, and OuyaSDK purchase
 * results unlock the full version.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awake registers this component as the OuyaSDK purchase listener, so the three callbacks at the
/// end of the class receive the results of purchase requests.
/// </summary>
public class MainMenu : MonoBehaviour, OuyaSDK.IPurchaseListener 
{
	/// <summary>
	/// Each list holds the selectable items of one phase in on-screen order. selectedItem indexes
	/// into the list and SelectMenuOption maps indices to actions, so reordering items in the
	/// inspector changes what each choice does.
	/// </summary>
	public List<GameObject> mainMenuItems = new List<GameObject>();
	public List<GameObject> AIMenuItems = new List<GameObject>();
	public List<GameObject> PauseMenuItems = new List<GameObject>();
	public List<GameObject> EndGameMenuItems = new List<GameObject>();
	public List<GameObject> PurchaseMenuItems = new List<GameObject>();
	public List<GameObject> ColorSelectionItems = new List<GameObject>();

	/// <summary>
	/// Parent objects of each phase's items. ChangeMenuPhase and IntroNewMenu tint whole groups in
	/// and out at once, while Update tints single items from the lists above to mark the selection.
	/// </summary>
	public GameObject MainMenuOptions;
	public GameObject AIMenuOptions;
	public GameObject PauseOptions;
	public GameObject EndGameOptions;
	public GameObject PurchaseOptions;
	public GameObject ColorSelectionOptions;

	/// <summary>
	/// Points at one of the item lists rather than a copy, so removing an entry from mainMenuItems
	/// also changes this list while the main menu is shown.
	/// </summary>
	List<GameObject> currentMenu;

	GameObject selectionHighlight;
	GameObject FadeOuts;
	GameObject SlideDown;
	GameObject Flag;
	GameObject Upsell;

	/// <summary>
	/// Index into currentMenu. Update keeps it between 0 and Count - 1, and ChangeMenuPhase resets
	/// it to 0 for every new menu.
	/// </summary>
	int selectedItem = 0;

	/// <summary>
	/// Deadline in Time.realtimeSinceStartup seconds. Navigation, selection and phase changes are
	/// ignored until the clock passes it, and because realtime is used the lock still expires when
	/// the time scale is zero.
	/// </summary>
	public float inputLockTime;

	SceneManager sceneManager;
	RoundInfo roundInfo;

	/// <summary>
	/// True while a game runs or the menu is closing; Update skips all menu navigation while it is
	/// set.
	/// </summary>
	bool playing;

	/// <summary>
	/// Phase currently on screen; Closed means no menu is shown.
	/// </summary>
	MenuPhase currentPhase = MenuPhase.Closed;

	public GameObject Scoreboard;

	public GameObject BGSafeZone;
	public GameObject BGFull;

	/// <summary>
	/// Makes sure the purchase item is removed from mainMenuItems only once, whether Update or the
	/// purchase success callback gets there first.
	/// </summary>
	bool deletedPurchaseOption = false;

	void Awake()
	{
		// Paired with the unregister call in OnDestroy, so a destroyed menu stops receiving
		// purchase callbacks.
		OuyaSDK.registerPurchaseListener (this);
	}

	void OnDestroy()
	{
		OuyaSDK.unregisterPurchaseListener (this);
	}

	// Use this for initialization
	void Start ()
	{
		// The child paths are fixed. Find returns null for a missing child, so reading .gameObject
		// here throws if one of these objects is renamed.
		selectionHighlight = transform.Find ("SlideDown/SelectionHighlight").gameObject;
		Flag = transform.Find ("Flag").gameObject;
		Upsell = transform.Find ("Upsell").gameObject;
		FadeOuts = transform.Find ("FadeOuts").gameObject;
		SlideDown = transform.Find ("SlideDown").gameObject;
		sceneManager = GameObject.Find ("SceneManager").GetComponent<SceneManager> ();
		roundInfo = GameObject.Find ("RoundInfo").GetComponent<RoundInfo> ();

		// Dims every main menu item to the unselected grey (.39), then brightens the selected one
		// to .5. Update uses the same two tints when the selection moves.
		currentMenu = mainMenuItems;
		foreach( GameObject gO in currentMenu )
		{
			iTween.ColorTo( gO, iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .39F, .39F, .39F, .5F ), 
			                                         "time", 1, "ignoretimescale", true ) );
		}

		iTween.ColorTo( currentMenu[selectedItem], iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .5F, .5F, .5F, .5F ), 
		                                                       "time", 1, "ignoretimescale", true ) );
		iTween.MoveTo( selectionHighlight, iTween.Hash( "y", currentMenu[selectedItem].transform.position.y, 
		                                               "time", 0.2F, "easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true ) );
		currentPhase = MenuPhase.MainMenu;
		// A time of 0 places the scoreboard at its parked position at once.
		iTween.MoveTo( Scoreboard, new Vector3( 1260, 540, -9 ), 0 ); 
		#region Intro Animations
		// The zero-time fades set the backdrop pieces to half alpha at once; only the highlight
		// fades in over one second. ignoretimescale keeps these tweens running while the time
		// scale is zero.
		iTween.FadeTo(selectionHighlight, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.3f, 
		                                              "time", 1, "ignoretimescale", true ) );
		iTween.FadeTo(FadeOuts, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.5f, 
		                                    "time", 0, "ignoretimescale", true ) );
		iTween.FadeTo(Flag, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.5f, 
		                                              "time", 0, "ignoretimescale", true ) );
		iTween.FadeTo(Upsell, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.5f, 
		                                    "time", 0, "ignoretimescale", true ) );
		iTween.FadeTo(GameObject.Find ("Arena"), iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.5f, 
		                                            "time", 0, "ignoretimescale", true ) );
		#endregion
	}

	// Update is called once per frame
	void Update () 
	{
		// Delete full version only option after purchasing
		if( sceneManager.fullVersion && !deletedPurchaseOption )
		{
			// Runs on the first frame that fullVersion is seen, which also covers a full version
			// that was already unlocked when the scene loaded.
			DeletePurchaseOption();
		}
		
		// Set player colors based on player prefs
		if( !sceneManager.setInitialColor )
		{
			// A time of 0 applies the saved scheme without a visible blend. The flag lives on
			// SceneManager, so this runs only until that flag is set.
			Colorize( sceneManager.initialColor, 0 );
			sceneManager.setInitialColor = true;
		}

		// Set the safezone setting in the sceneManager based on player prefs
		if( !sceneManager.setInitialSafeZoneSetting )
		{
			// Applies the saved safe-zone choice once. Both branches write the setting back to
			// PlayerPrefs and SceneManager.
			if( sceneManager.safeZoneEnabled )
			{
				EnableSafeZone();
			}
			else
			{
				DisableSafeZone();
			}
			sceneManager.setInitialSafeZoneSetting = true;
		}

		// Escape quits the application from any open menu but is ignored while the menu is Closed.
		if( currentPhase != MenuPhase.Closed && Input.GetKeyDown( KeyCode.Escape ) )
		{
			Application.Quit(); 
		}

		// Navigation runs only when a menu is showing and the lock deadline has passed.
		if( !playing && Time.realtimeSinceStartup > inputLockTime )
		{
			// Up and down are exclusive within a frame, and the bounds checks keep selectedItem in
			// range. With three items, down at index 2 or up at index 0 does nothing and plays no
			// sound.
			if( sceneManager.downInput() && selectedItem < currentMenu.Count - 1 )
			{
				// The order is: dim the old item, step the index, slide the highlight to the new
				// item's y, then brighten that item. The index must change between the two tints.
				iTween.ColorTo( currentMenu[selectedItem], iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .39F, .39F, .39F, .5F ), 
				                                                       "time", 0.1f, "ignoretimescale", true ) );
				selectedItem++;
				iTween.MoveTo( selectionHighlight, iTween.Hash( "y", currentMenu[selectedItem].transform.position.y, 
				                                               "time", 0.2F, "easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true ) );
				iTween.ColorTo( currentMenu[selectedItem], iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .5F, .5F, .5F, .5F ), 
				                                                       "time", 0.1f, "ignoretimescale", true ) );
				sceneManager.audio.menuChangeSelection.Play();
				
			}
			else if( sceneManager.upInput() && selectedItem > 0 )
			{
				iTween.ColorTo( currentMenu[selectedItem], iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .39F, .39F, .39F, .5F ), 
				                                                       "time", 0.1f, "ignoretimescale", true ) );
				selectedItem--;
				iTween.MoveTo( selectionHighlight, iTween.Hash( "y", currentMenu[selectedItem].transform.position.y, 
				                                               "time", 0.2F, "easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true ) );
				iTween.ColorTo( currentMenu[selectedItem], iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .5F, .5F, .5F, .5F ), 
				                                                       "time", 0.1f, "ignoretimescale", true ) );
				sceneManager.audio.menuChangeSelection.Play();
			}

			// Checked after movement, so a move and a confirm in the same frame act on the newly
			// selected item.
			if( sceneManager.continueInput() )
			{
				SelectMenuOption();
			}
		}
	}

	/// <summary>
	/// Reached by name as the oncomplete callback of the closing fade in ChangeMenuPhase, 0.75 s
	/// after the choice. SelectMenuOption set preferredAILevel before the menu closed.
	/// </summary>
	public void StartSingleplayer()
	{
		roundInfo.gameObject.SetActive( true );
		roundInfo.ResetAll();
		playing = true;
		sceneManager.AIgame = true;
		sceneManager.isTutorial = false;
		roundInfo.InitializeSingleplayer();
		UnpauseGame();
		sceneManager.StartGameMusic();
	}

	/// <summary>
	/// Same sequence as StartSingleplayer, with AIgame cleared before InitializeMultiplayer runs.
	/// </summary>
	public void StartMultiplayer()
	{
		roundInfo.gameObject.SetActive( true );
		roundInfo.ResetAll();
		playing = true;
		sceneManager.isTutorial = false;
		sceneManager.AIgame = false;
		roundInfo.InitializeMultiplayer();
		UnpauseGame();
		sceneManager.StartGameMusic();
	}

	/// <summary>
	/// Tutorial start. ChangeMenuPhase adds 2 s to the input lock when this is the callback.
	/// </summary>
	public void StartTutorial()
	{
		roundInfo.gameObject.SetActive( true );
		roundInfo.ResetAll();
		playing = true;
		sceneManager.AIgame = false;
		sceneManager.isTutorial = true;
		roundInfo.InitializeTutorial();
		UnpauseGame();
		sceneManager.StartGameMusic();
	}
	
	/// <summary>
	/// Unlike the other start methods, this skips ResetAll and leaves the AIgame and isTutorial
	/// flags as they are, so the previous game's mode carries into the rematch.
	/// </summary>
	public void StartRematch()
	{
		roundInfo.gameObject.SetActive( true );
		playing = true;
		roundInfo.StartRematch();
		sceneManager.StartGameMusic();
		UnpauseGame();
	}

	/// <summary>
	/// No-op target for tween oncomplete callbacks when a phase change needs no follow-up action.
	/// </summary>
	public void DoNothing()
	{

	}

	/// <summary>
	/// Maps selectedItem to an action for the current phase. Every branch goes through
	/// ChangeMenuPhase except the purchase request.
	/// </summary>
	void SelectMenuOption()
	{
		// The same lock test as ChangeMenuPhase, so a confirm pressed during an animation does
		// nothing.
		if( Time.realtimeSinceStartup <= inputLockTime )
		{
			return;
		}

		// MAIN MENU
		if( currentPhase == MenuPhase.MainMenu )
		{
			// Multiplayer Option Selected
			if( selectedItem == 0 )
			{
				// Multiplayer is free until multiplayerGamesPlayed reaches freeGamesBeforeLock,
				// and after that only with fullVersion. For example, with a limit of 3 and 3 games
				// played, the purchase menu opens instead.
				if( sceneManager.multiplayerGamesPlayed >= sceneManager.freeGamesBeforeLock && !sceneManager.fullVersion )
				{
					ChangeMenuPhase( MenuPhase.PurchaseMenu, "DoNothing" );
				}
				else
				{
					ChangeMenuPhase( MenuPhase.Closed, "StartMultiplayer"  );
					sceneManager.FadeOutMusic();
					// idleAnimation is cleared only when player1's collider is a trigger. The same
					// test is repeated for each AI difficulty.
					if( roundInfo.player1.collider.isTrigger )
					{
						roundInfo.idleAnimation = false;
					}
				}
			}
			// AI Option Selected
			else if( selectedItem == 1 )
			{
				ChangeMenuPhase( MenuPhase.AISelection, "DoNothing" );
			}
			// Tutorial Option Selected
			else if( selectedItem == 2 )
			{
				ChangeMenuPhase( MenuPhase.Closed, "StartTutorial" );
				sceneManager.FadeOutMusic();
			}
			// Color Selection
			else if( selectedItem == 3 )
			{
				ChangeMenuPhase( MenuPhase.ColorSelection, "DoNothing" );
			}
			// Purchase Option Selected
			else
			{
				// Any index above 3 lands here.
				ChangeMenuPhase( MenuPhase.PurchaseMenu, "DoNothing" );
			}
		}
		// AI MENU
		else if( currentPhase == MenuPhase.AISelection )
		{
			// Easy
			if( selectedItem == 0 )
			{
				// Easy is open to all players. Medium and hard need fullVersion and otherwise open
				// the purchase menu.
				sceneManager.preferredAILevel = 1;
				ChangeMenuPhase( MenuPhase.Closed, "StartSingleplayer" );
				sceneManager.FadeOutMusic();
				if( roundInfo.player1.collider.isTrigger )
				{
					roundInfo.idleAnimation = false;
				}
			}
			// Medium
			else if( selectedItem == 1 )
			{
				if( sceneManager.fullVersion )
				{
					sceneManager.preferredAILevel = 2;
					ChangeMenuPhase( MenuPhase.Closed, "StartSingleplayer" );
					sceneManager.FadeOutMusic();
					if( roundInfo.player1.collider.isTrigger )
					{
						roundInfo.idleAnimation = false;
					}
				}
				else
				{
					ChangeMenuPhase( MenuPhase.PurchaseMenu, "DoNothing" );
				}
			}
			// Hard
			else if( selectedItem == 2 )
			{
				if( sceneManager.fullVersion )
				{
					sceneManager.preferredAILevel = 3;
					ChangeMenuPhase( MenuPhase.Closed, "StartSingleplayer" );
					sceneManager.FadeOutMusic();
					if( roundInfo.player1.collider.isTrigger )
					{
						roundInfo.idleAnimation = false;
					}
				}
				else
				{
					ChangeMenuPhase( MenuPhase.PurchaseMenu, "DoNothing" );
				}
			}
			// Back
			else
			{
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
			}
		}
		// PAUSE MENU
		else if( currentPhase == MenuPhase.PauseMenu )
		{
			// Continue
			if( selectedItem == 0 )
			{
				// UnpauseGame runs as the fade callback, so play resumes only after the menu has
				// faded.
				ChangeMenuPhase( MenuPhase.Closed, "UnpauseGame" );
			}

			// Quit
			else
			{
				// Quitting from pause goes straight to the main menu. The MainMenu branch of
				// ChangeMenuPhase resets a round that has started.
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
				sceneManager.FadeOutWaitingMusic();
				sceneManager.FadeInMenuMusic();
			}
		}
		// PURCHASE MENU
		else if( currentPhase == MenuPhase.PurchaseMenu )
		{
			// Purchase
			if( selectedItem == 0 )
			{
				// Only sends the request. The phase stays PurchaseMenu and sdkMsgBlock stays set
				// until one of the Ouya callbacks clears it.
				OuyaSDK.requestPurchase( new OuyaSDK.Purchasable( "FullVersion1" ) );
				// DEBUG
				Debug.Log("requesting purchase");
				sceneManager.sdkMsgBlock = true;
			}
			
			// Quit
			else
			{
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
			}
		}
		// END GAME MENU
		else if( currentPhase == MenuPhase.EndGameMenu )
		{
			// Rematch
			if( selectedItem == 0 )
			{
				// The free-game limit applies only to multiplayer rematches; AI and tutorial
				// rematches go to StartRematch without this check.
				if( sceneManager.multiplayerGamesPlayed >= sceneManager.freeGamesBeforeLock && 
				   !sceneManager.fullVersion && !sceneManager.AIgame && !sceneManager.isTutorial )
				{
					ChangeMenuPhase( MenuPhase.PurchaseMenu, "DoNothing" );
					sceneManager.FadeOutWaitingMusic();
					sceneManager.FadeInMenuMusic();
				}
				else
				{
					ChangeMenuPhase( MenuPhase.Closed, "StartRematch" );
					sceneManager.FadeOutWaitingMusic();
				}
				// The scoreboard fades out whichever way the rematch choice goes.
				iTween.FadeTo(Scoreboard, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.0f, 
				                                                "time", 1, "ignoretimescale", true ) );
			}
			
			// Quit
			else
			{
				sceneManager.FadeOutWaitingMusic();
				sceneManager.FadeInMenuMusic();
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
				iTween.FadeTo(Scoreboard, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.0f, 
			                                                "time", 1, "ignoretimescale", true ) );
			}
		}
		// COLOR SELECTION
		else if( currentPhase == MenuPhase.ColorSelection )
		{			
			// Item 0 toggles the safe zone, items 1 to 4 pick a scheme, and any higher index picks
			// CyanRed. Every choice returns to the main menu, with a one-second color blend.
			switch( selectedItem )
			{
			case 0:
				ToggleSafeZone();
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
				break;
			case 1:
				Colorize( ColorScheme.CyanPink, 1f );
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
				break;
			case 2:
				Colorize( ColorScheme.TealOrange, 1f );
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
				break;
			case 3:
				Colorize( ColorScheme.YellowPurple, 1f );
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
				break;
			case 4:
				Colorize( ColorScheme.GreenBlue, 1f );
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
				break;
			default:
				Colorize( ColorScheme.CyanRed, 1f );
				ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
				break;
			}

		}
	}

	/// <summary>
	/// Expects the purchase item at index 4 of mainMenuItems. It is hidden, then removed, so the
	/// list shrinks by one and any later items shift down an index.
	/// </summary>
	public void DeletePurchaseOption()
	{
		// Delete switch to full version
		mainMenuItems[4].gameObject.SetActive( false );
		mainMenuItems.RemoveAt( 4 );
		deletedPurchaseOption = true;
	}

	/// <summary>
	/// Full-frame mode uses a native resolution of 1920x1080 with the camera at the origin.
	/// UpdateCameraMatrix is called only after both size and position are set.
	/// </summary>
	public void DisableSafeZone()
	{
		BGFull.SetActive( true );
		BGSafeZone.SetActive( false );
		sceneManager.camera.nativeResolutionWidth = 1920;
		sceneManager.camera.nativeResolutionHeight = 1080;
		sceneManager.camera.transform.position = new Vector3( 0, 0, -10 );
		sceneManager.camera.UpdateCameraMatrix();
		PlayerPrefs.SetString( "SafeZoneEnabled", "disabled" );
		PlayerPrefs.Save();
		sceneManager.safeZoneEnabled = false;
	}

	/// <summary>
	/// Safe-zone mode enlarges the native area by 10% to 2112x1188 and moves the camera by half of
	/// each increase: (2112 - 1920) / 2 = 96 and (1188 - 1080) / 2 = 54.
	/// </summary>
	public void EnableSafeZone()
	{
		BGFull.SetActive( false );
		BGSafeZone.SetActive( true );
		sceneManager.camera.nativeResolutionWidth = 2112;
		sceneManager.camera.nativeResolutionHeight = 1188;
		sceneManager.camera.transform.position = new Vector3( -96, -54, -10 );
		sceneManager.camera.UpdateCameraMatrix();
		PlayerPrefs.SetString( "SafeZoneEnabled", "enabled" );
		PlayerPrefs.Save();
		sceneManager.safeZoneEnabled = true;
	}

	/// <summary>
	/// Decides from sceneManager.safeZoneEnabled, which the enable and disable methods keep in step
	/// with PlayerPrefs.
	/// </summary>
	public void ToggleSafeZone()
	{
		if( sceneManager.safeZoneEnabled )
		{
			DisableSafeZone();
		}
		else
		{
			EnableSafeZone();
		}
	}

	/// <summary>
	/// Blends both player colors from their current values to the scheme's targets over time
	/// seconds. iTween calls SetPlayer1Color and SetPlayer2Color on the RoundInfo object as the
	/// value changes. The scheme name is saved to PlayerPrefs; any scheme not listed gets the
	/// CyanPink colors and is saved as CyanPink.
	/// </summary>
	public void Colorize( ColorScheme cs, float time )
	{
		if( cs == ColorScheme.CyanPink )
		{
			// Color32 channels are bytes, and the cast to Color divides each by 255, so 97 becomes
			// about 0.38.
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player1.color,
				"to", (Color)new Color32( 0, 255, 255, 255 ),
				"time", time,
				"onupdate", "SetPlayer1Color"));
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player2.color,
				"to", (Color)new Color32( 255, 97, 255, 255 ),
				"time", time,
				"onupdate", "SetPlayer2Color"));
			PlayerPrefs.SetString( "ColorScheme", "CyanPink" );
		}
		else if( cs == ColorScheme.RedGreen )
		{
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player1.color,
				"to", (Color)new Color32( 255, 80, 80, 255 ),
				"time", time,
				"onupdate", "SetPlayer1Color"));
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player2.color,
				"to", (Color)new Color32( 74, 255, 110, 255 ),
				"time", time,
				"onupdate", "SetPlayer2Color"));
			PlayerPrefs.SetString( "ColorScheme", "RedGreen" );
		}
		else if( cs == ColorScheme.TealOrange )
		{
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player1.color,
				"to", (Color)new Color32( 0, 160, 255, 255 ),
				"time", time,
				"onupdate", "SetPlayer1Color"));
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player2.color,
				"to", (Color)new Color32( 255, 179, 26, 255 ),
				"time", time,
				"onupdate", "SetPlayer2Color"));
			PlayerPrefs.SetString( "ColorScheme", "TealOrange" );
		}
		else if( cs == ColorScheme.YellowPurple )
		{
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player1.color,
				"to", (Color)new Color32( 220, 220, 0, 255 ),
				"time", time,
				"onupdate", "SetPlayer1Color"));
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player2.color,
				"to", (Color)new Color32( 183, 83, 255, 255 ),
				"time", time,
				"onupdate", "SetPlayer2Color"));
			PlayerPrefs.SetString( "ColorScheme", "YellowPurple" );
		}
		else if( cs == ColorScheme.CyanRed )
		{
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player1.color,
				"to", (Color)new Color32( 255, 46, 46, 255 ),
				"time", time,
				"onupdate", "SetPlayer1Color"));
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player2.color,
				"to", (Color)new Color32( 0, 255, 255, 255 ),
				"time", time,
				"onupdate", "SetPlayer2Color"));
			PlayerPrefs.SetString( "ColorScheme", "CyanRed" );
		}
		else if( cs == ColorScheme.GreenBlue )
		{
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player1.color,
				"to", (Color)new Color32( 83, 250, 0, 255 ),
				"time", time,
				"onupdate", "SetPlayer1Color"));
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player2.color,
				"to", (Color)new Color32( 0, 168, 252, 255 ),
				"time", time,
				"onupdate", "SetPlayer2Color"));
			PlayerPrefs.SetString( "ColorScheme", "GreenBlue" );
		}
		else
		{
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player1.color,
				"to", (Color)new Color32( 0, 255, 255, 255 ),
				"time", time,
				"onupdate", "SetPlayer1Color"));
			iTween.ValueTo( roundInfo.gameObject, iTween.Hash(
				"from", roundInfo.player2.color,
				"to", (Color)new Color32( 255, 97, 255, 255 ),
				"time", time,
				"onupdate", "SetPlayer2Color"));
			PlayerPrefs.SetString( "ColorScheme", "CyanPink" );
		}
		// One Save covers whichever branch ran.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The only place phases change. The function name is handed to iTween as oncomplete with this
	/// object as target, so it must name a method on this component, and it is called by name once
	/// the 0.75 s fade finishes.
	/// </summary>
	public void ChangeMenuPhase( MenuPhase newPhase, string function )
	{
		// While the lock is active this returns with no change at all, so any request made before
		// the deadline is dropped.
		if( Time.realtimeSinceStartup <= inputLockTime )
		{
			return;
		}

		// Close Menu
		if( newPhase == MenuPhase.Closed )
		{
			sceneManager.audio.menuSelect.Play(); 
			// Set at once so Update stops navigation while the closing animations run.
			playing = true;

			// Menu Fade
			iTween.FadeTo(FadeOuts, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0, 
			                                              "time", 0.75f, "oncomplete", function, "onCompleteTarget", gameObject, 
			                                              "delay", 0, "ignoretimescale", true ) );
			// Menu Down
			iTween.MoveTo(SlideDown, iTween.Hash( "y", -1500, "speed", 2000, 
			                                               "easetype", iTween.EaseType.easeInSine, "ignoretimescale", true ) );
			// Flag Up
			iTween.MoveTo(Flag, iTween.Hash( "y", 2000, "speed", 2000, 
			                                               "easetype", iTween.EaseType.easeInSine, "ignoretimescale", true ) );
			// Upsell Up
			iTween.MoveTo(Upsell, iTween.Hash( "y", 2000, "speed", 2000, 
			                                   "easetype", iTween.EaseType.easeInSine, "ignoretimescale", true ) );
			// Fade Sub-Menu
			iTween.ColorTo(AIMenuOptions, iTween.Hash( "namedcolorvalue", "_TintColor", "color", 
			                                                 new Color( .39F, .39F, .39F, 0), "time", 0.75f, "ignoretimescale", true ) );
			iTween.ColorTo(PauseOptions, iTween.Hash( "namedcolorvalue", "_TintColor", "color", 
			                                                new Color( .39F, .39F, .39F, 0), "time", 0.75f, "ignoretimescale", true ) );
			iTween.ColorTo(PurchaseOptions, iTween.Hash( "namedcolorvalue", "_TintColor", "color", 
			                                                  new Color( .39F, .39F, .39F, 0), "time", 0.75f, "ignoretimescale", true ) );
			iTween.ColorTo(EndGameOptions, iTween.Hash( "namedcolorvalue", "_TintColor", "color", 
			                                                  new Color( .39F, .39F, .39F, 0), "time", 0.75f, "ignoretimescale", true ) );
			iTween.ColorTo(MainMenuOptions, iTween.Hash( "namedcolorvalue", "_TintColor", "color", 
			                                                   new Color( .39F, .39F, .39F, 0), "time", 0.75f, "ignoretimescale", true ) );
			iTween.ColorTo(ColorSelectionOptions, iTween.Hash( "namedcolorvalue", "_TintColor", "color", 
			                                                   new Color( .39F, .39F, .39F, 0), "time", 0.75f, "ignoretimescale", true ) );
			// The lock length depends on the phase being left: 1.05 s after the pause menu, 2.76 s
			// otherwise, plus 2 s for the tutorial. Starting the tutorial from the main menu
			// therefore locks input for 4.76 s.
			if( currentPhase == MenuPhase.PauseMenu )
			{
				inputLockTime = 1.05F + Time.realtimeSinceStartup;
			}
			else
			{
				inputLockTime = 2.76F + Time.realtimeSinceStartup;
			}
			if( function == "StartTutorial" )
			{
				inputLockTime += 2f;
			}
			// Set last because the lock lengths above read the phase being left.
			currentPhase = newPhase;
		}
		// New Menu
		else
		{
			// Fade Arena
			iTween.FadeTo(FadeOuts, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.5f, 
			                                              "time", 0.75f, "oncomplete", function, "onCompleteTarget", gameObject, 
			                                              "ignoretimescale", true ) );
			// Allows menu input again, though the inputLockTime set below still delays it.
			playing = false;

			// The outgoing item group, picked from currentPhase before that is overwritten. It
			// stays null when leaving Closed, because that phase has no case.
			GameObject currentMenuItems = null;

			switch( currentPhase )
			{
			case( MenuPhase.MainMenu ):
				currentMenuItems = MainMenuOptions;
				break;
			case( MenuPhase.AISelection ):
				currentMenuItems = AIMenuOptions;
				break;
			case( MenuPhase.PauseMenu ):
				currentMenuItems = PauseOptions;
				break;
			// Leaving the purchase menu sends Upsell away and brings the Flag back to its resting
			// y of 832.
			case( MenuPhase.PurchaseMenu ):
				currentMenuItems = PurchaseOptions;
				// Upsell Up
				iTween.MoveTo(Upsell, iTween.Hash( "y", 2000, "speed", 2000, 
				                                   "easetype", iTween.EaseType.easeInSine, "ignoretimescale", true ) );

				iTween.MoveTo(Flag, iTween.Hash( "y", 832.0f, "time", 0.5f, 
				                                   "easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true ) );
				break;
			case( MenuPhase.EndGameMenu ):
				currentMenuItems = EndGameOptions;
				break;
			case( MenuPhase.ColorSelection ):
				currentMenuItems = ColorSelectionOptions;
				break;
			}

			// Picks the incoming list of items and the per-phase side effects.
			switch( newPhase )
			{
			case( MenuPhase.MainMenu ):
				// Music changes from game to menu only when a tutorial ends straight into the main
				// menu.
				if( sceneManager.isTutorial && currentPhase == MenuPhase.Closed )
				{
					sceneManager.FadeFromGameToMenuMusic();
				}
				currentMenu = mainMenuItems;
				// UnpauseGame sets playing to true, so playing is cleared again below to keep the
				// menu usable.
				UnpauseGame();
				if( roundInfo.started )
				{
					roundInfo.ResetAll();
				}
				roundInfo.idleAnimation = true;
				playing = false;
				sceneManager.audio.menuBack.Play();
				break;
			case( MenuPhase.AISelection ):
				currentMenu = AIMenuItems;
				sceneManager.audio.menuBack.Play();
				break;
			case( MenuPhase.PauseMenu ):
				currentMenu = PauseMenuItems;
				sceneManager.audio.menuBack.Play();
				break;
			// Entering the purchase menu reverses that swap: the Flag leaves and Upsell takes the
			// 832 position.
			case( MenuPhase.PurchaseMenu ):
				currentMenu = PurchaseMenuItems;
				// Flag Up
				iTween.MoveTo(Flag, iTween.Hash( "y", 2000, "speed", 2000, 
				                                   "easetype", iTween.EaseType.easeInSine, "ignoretimescale", true ) );

				iTween.MoveTo(Upsell, iTween.Hash( "y", 832.0f, "time", 0.5f, 
				                                   "easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true ) );
				sceneManager.audio.menuBack.Play();
				break;
			// No menuBack sound for this phase; the scoreboard fades in to half alpha instead.
			case( MenuPhase.EndGameMenu ):
				currentMenu = EndGameMenuItems;
				iTween.FadeTo(Scoreboard, iTween.Hash( "namedcolorvalue", "_TintColor", "alpha", 0.5f, 
				                                             "time", 1, "ignoretimescale", true ) );
				break;
			case( MenuPhase.ColorSelection ):
				currentMenu = ColorSelectionItems;
				sceneManager.audio.menuBack.Play();
				break;
			}
			selectedItem = 0;
			currentPhase = newPhase;

			// Coming from a closed menu there is nothing to fade out, so the highlight snaps into
			// place and the new menu appears at once, with a 0.56 s lock. Otherwise the old group
			// fades over 0.15 s, IntroNewMenu runs when that fade completes, and the lock is 0.31
			// s.
			if( currentMenuItems == null )
			{
				iTween.MoveTo( selectionHighlight, iTween.Hash( "y", currentMenu[selectedItem].transform.position.y, 
				                                               "time", 0.0f, "easetype", iTween.EaseType.easeInOutSine, "ignoretimescale", true ) );
				IntroNewMenu();
				inputLockTime = .56f + Time.realtimeSinceStartup;
			}
			else
			{
				iTween.ColorTo( currentMenuItems, iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .39f, .39f, .39f, 0 ), 
				                                              "time", 0.15f, "ignoretimescale", true, "oncomplete", "IntroNewMenu", "onCompleteTarget", gameObject ) );
				inputLockTime = .31F + Time.realtimeSinceStartup;
				iTween.MoveTo( selectionHighlight, iTween.Hash( "y", currentMenu[selectedItem].transform.position.y, 
				                                               "time", 0.15F, "easetype", iTween.EaseType.easeInOutSine, "ignoretimescale", true ) );
			}
		}
	}

	/// <summary>
	/// Reads currentPhase, which ChangeMenuPhase has already set to the incoming phase, so it picks
	/// the new group. Closed falls back to MainMenuOptions.
	/// </summary>
	void IntroNewMenu()
	{
		GameObject newMenuItems = MainMenuOptions;

		// Fade in new menu items
		switch( currentPhase )
		{
		case( MenuPhase.MainMenu ):
			newMenuItems = MainMenuOptions;
			break;
		case( MenuPhase.AISelection ):
			newMenuItems = AIMenuOptions;
			break;
		case( MenuPhase.PauseMenu ):
			newMenuItems = PauseOptions;
			break;
		case( MenuPhase.PurchaseMenu ):
			newMenuItems = PurchaseOptions;
			break;
		case( MenuPhase.EndGameMenu ):
			newMenuItems = EndGameOptions;
			break;
		case( MenuPhase.ColorSelection ):
			newMenuItems = ColorSelectionOptions;
			break;
		}
		// The group fades in to the unselected tint, and the selected item is brightened below.
		iTween.ColorTo( newMenuItems, iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .39f, .39f, .39f, .5f ), 
		                                          "time", 0.15f, "ignoretimescale", true, "oncomplete", "DoNothing", "onCompleteTarget", gameObject ) );

		// Menu Up
		iTween.MoveTo(SlideDown, iTween.Hash( "y", 498.0f, "time", 0.5f, 
		                                                 "easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true ) );
		// Flag Down
		if( currentPhase != MenuPhase.PurchaseMenu )
		{
			// In the purchase menu Upsell holds the Flag's spot, so the Flag stays away.
			iTween.MoveTo(Flag, iTween.Hash( "y", 832.0f, "time", 0.5f, 
			                                 "easetype", iTween.EaseType.easeOutSine, "ignoretimescale", true ) );
		}

		// selectedItem is 0 here, because ChangeMenuPhase resets it before this runs.
		iTween.ColorTo( currentMenu[selectedItem], iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .5F, .5F, .5F, .5F ), 
		                                                       "time", 0.1f, "ignoretimescale", true ) );
	}

	public void SlideInMenu()
	{

	}

	/// <summary>
	/// Called directly by the start methods and by name as the pause menu's Continue callback. It
	/// sets playing, so any caller that then shows a menu must clear playing again.
	/// </summary>
	public void UnpauseGame()
	{
		sceneManager.BombballUnpause();
		playing = true;
		roundInfo.paused = false;
	}

	#region Ouya Purchase Callbacks
	public void OuyaPurchaseOnSuccess( OuyaSDK.Product product ) 
	{
		// Debug
		Debug.Log("purchase successful");
		
		// Unlocks the full version, removes the purchase item and returns to the main menu. The
		// flag set by DeletePurchaseOption keeps Update from removing a second item.
		sceneManager.UnlockFullVersion();
		sceneManager.sdkMsgBlock = false;
		DeletePurchaseOption();
		ChangeMenuPhase( MenuPhase.MainMenu, "DoNothing" );
	}
	
	/// <summary>
	/// Clears sdkMsgBlock and leaves the purchase menu open, so the player can try again or quit.
	/// </summary>
	public void OuyaPurchaseOnFailure( int errorCode, string errorMessage ) 
	{
		Debug.LogError (string.Format("OuyaPurchaseOnFailure: error={0} errorMessage={1}", errorCode, errorMessage)); 
		sceneManager.sdkMsgBlock = false;

	}
	
	/// <summary>
	/// Handled like a failure: the block is cleared and the purchase menu stays open.
	/// </summary>
	public void OuyaPurchaseOnCancel() 
	{
		Debug.LogError ("OuyaPurchaseOnCancel");
		sceneManager.sdkMsgBlock = false;
	}
	#endregion

}
