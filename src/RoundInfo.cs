/*
 * Runs one round of a two-player ball game. It resets the arena, starts singleplayer, multiplayer
 * or tutorial play, runs the clock, spawns balls and paired pickups, and keeps score. When the
 * round ends it saves counters to PlayerPrefs and sends analytics events. A round goes ResetAll,
 * then one Initialize method, then Update drives it frame by frame until the clock passes -3 and
 * the menu is changed. gameRunning, started, secondsLeftInRound and the tutorial phase fields are
 * the state shared by Update and by the public ScoreGoal, SpawnNewBall and RegisterTutorialEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Implements the Ouya SDK menu-button listener, so releasing that button raises the scene
/// manager's gotPaused flag; Awake and OnDestroy register and unregister it.
/// </summary>
public class RoundInfo : MonoBehaviour, OuyaSDK.IMenuButtonUpListener
{
    public GameObject pickupPrefab;
    public GameObject ballPrefab;
    public StartingPoint startingPoint;
    public Ball ball;
    public Bomber player1;
    public Bomber player2;
    public Goal goal1, goal2;
    public Prism BallPrism;
    /// <summary>
    /// The HUD text meshes are found by child name in Start, so they are null until Start has run,
    /// and ResetAll and SetPlayerColor depend on them.
    /// </summary>
    private tk2dTextMesh score1, score2;
    private tk2dTextMesh timer;
    private tk2dTextMesh countdown;
	public bool started;
    public int player1score;
    public int player2score;
    /// <summary>
    /// Round length in seconds. It counts down only after the ball is released, goes negative
    /// during the end-of-round wait, and is pinned to 0, or -1 when the tutorial ends, by the end
    /// step in Update.
    /// </summary>
    public float secondsLeftInRound = 120;
    public int numPickups;
    /// <summary>
    /// Seconds from an Initialize call until the ball is released; Update subtracts frame time from
    /// it in every unpaused running frame.
    /// </summary>
    private float startDelay = 2;
    /// <summary>
    /// Delay before the next paired spawn once a pair has been placed; a failed placement leaves
    /// itemSpawnTimer below zero, so it retries on the next frame.
    /// </summary>
    private float timeBetweenSpawns = 3.5f;
	public float itemSpawnTimer = 1;
    private bool spawningItems = true;
    /// <summary>
    /// Set to 3 by ScoreGoal and counted down in every started frame; ResetAll sets it back to 0.
    /// </summary>
    public float timeTilNextBallPops = 0;
    public GameObject Scoreboard;
    private tk2dTextMesh scoreText;
    private tk2dTextMesh tutorialText;
    /// <summary>
    /// tutorialAlpha moves between 0 and 0.5. switchedTutorialPhase false means the old text is
    /// still fading out and the new phase's text and side effects are not yet applied.
    /// </summary>
    private TutorialPhase tutPhase;
    private bool tutorialOver = false;
    private float tutorialAlpha = .5f;
    private bool switchedTutorialPhase = true;
    /// <summary>
    /// realtimeSinceStartup at the moment a mode was initialized; LogMetrics uses it to time the
    /// tutorial.
    /// </summary>
    private float levelStartTime;
	public bool paused;
	public SceneManager sceneManager;
	/// <summary>
	/// Possession time goes to whichever player is grabbing the ball, and side time goes by the
	/// ball's distance to each goal; both accumulate only while the round is started.
	/// </summary>
	public float player1PossessionTime;
	public float player2PossessionTime;
	public float player1SideTime;
	public float player2SideTime;
	public int player1Explosions;
	public int player1SpeedBoostsUsed;
	public int player1ProxBombsUsed;
	public int player1BlastersUsed;
	public int player2Explosions;
	public int player2SpeedBoostsUsed;
	public int player2ProxBombsUsed;
	public int player2BlastersUsed;
	/// <summary>
	/// LogMetrics adds entries here for items still held or lying on the field at round end, then
	/// sends every entry; ResetAll replaces all six with empty lists.
	/// </summary>
	public List<float> TimesTilProxBombUsed = new List<float>();
	public List<float> TimesTilProxBombPickup = new List<float>();
	public List<float> TimesTilBlasterUsed = new List<float>();
	public List<float> TimesTilBlasterPickup = new List<float>();
	public List<float> TimesTilSpeedBoostUsed = new List<float>();
	public List<float> TimesTilSpeedBoostPickup = new List<float>();
	public string levelName;
	/// <summary>
	/// metricsLogged and gameMarkedPlayed limit the end-of-round logging and the multiplayer play
	/// count to once per round. gameRunning is false from ResetAll until an Initialize method runs,
	/// and in between Update does only the idle orbit.
	/// </summary>
	private bool metricsLogged;
	private bool gameMarkedPlayed;
	private bool gameRunning;
	public MainMenu mainMenu;
	
    // Use this for initialization
	void Awake(){
		// Paired with the unregister call in OnDestroy, so the listener stays registered for
		// exactly this component's lifetime.
		OuyaSDK.registerMenuButtonUpListener(this);
	}
	
	void OnDestroy() {
		OuyaSDK.unregisterMenuButtonUpListener(this);
	}
	
    void Start()
    {
		// Every lookup here is by name; a missing object or child makes the chained GetComponent
		// call throw, so the scene needs SceneManager and the five named HUD children.
		sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
        score1 = transform.Find("Score1").GetComponent<tk2dTextMesh>();
        score2 = transform.Find("Score2").GetComponent<tk2dTextMesh>();
        timer = transform.Find("Timer").GetComponent<tk2dTextMesh>();
        countdown = transform.Find("Countdown").GetComponent<tk2dTextMesh>();
        tutorialText = transform.Find("TutorialText").GetComponent<tk2dTextMesh>();
        // Tutorial text starts invisible and the timer half transparent; a time of 0 applies each
        // fade at once.
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("namedcolorvalue","_TintColor","alpha", 0, "time", 0));
        iTween.FadeTo(timer.gameObject, iTween.Hash("namedcolorvalue","_TintColor","alpha", 0.5f, "time", 0));
        // Starts the idle orbit that Update draws before any round; ResetAll turns it off when a
        // round is prepared.
        idleAnimation = true;
        player1.GetComponentInChildren<TrailRenderer>().time = 1.4f;
        player2.GetComponentInChildren<TrailRenderer>().time = 1.4f;

    }

    /// <summary>
    /// Returns all round state to its starting values and animates the arena back into place. It
    /// leaves gameRunning false, so nothing plays until InitializeSingleplayer,
    /// InitializeMultiplayer or InitializeTutorial is called, as StartRematch does.
    /// </summary>
    public void ResetAll()
    {
        idleAnimation = false;
        gameMarkedPlayed = false;
		metricsLogged = false;
        sceneManager.isTutorial = false;
		
		player1PossessionTime = 0;
		player2PossessionTime = 0;
		player1SideTime = 0;
		player2SideTime = 0;
		player1Explosions = 0;
		player1SpeedBoostsUsed = 0;
		player1ProxBombsUsed = 0;
		player1BlastersUsed = 0;
		player2Explosions = 0;
		player2SpeedBoostsUsed = 0;
		player2ProxBombsUsed = 0;
		player2BlastersUsed = 0;
		TimesTilProxBombUsed = new List<float>();
		TimesTilProxBombPickup = new List<float>();
		TimesTilBlasterUsed = new List<float>();
		TimesTilBlasterPickup = new List<float>();
		TimesTilSpeedBoostUsed = new List<float>();
		TimesTilSpeedBoostPickup = new List<float>();
		
		paused = false;
		gameRunning = false;
		// Restored before SpawnNewBall below, whose guard needs secondsLeftInRound above 0; after
		// a finished round it is 0 or less and no ball would be made.
		secondsLeftInRound = 120;
        startDelay = 2;
        started = false;
		
        player1score = 0;
        player2score = 0;
        // D2 pads to two digits, so a score of 0 shows as 00 and 7 as 07.
        score1.text = player1score.ToString("D2");
        score1.Commit();
        score2.text = player2score.ToString("D2");
        score2.Commit();

        countdown.text = "";
        countdown.Commit();
        // Undoes the shrink to zero that Update applies to the countdown at the end of the
        // previous round.
        iTween.ScaleTo(countdown.gameObject, Vector3.one, 0);

        TimeSpan t = TimeSpan.FromSeconds(secondsLeftInRound);
        // Shows 120 seconds as 2:00.00; milliseconds divided by 10 give hundredths, so 1.5 seconds
        // shows 0:01.50.
        string answer = string.Format("{0}:{1:D2}.{2:D2}", t.Minutes, t.Seconds, t.Milliseconds / 10);
        timer.text = answer;
        timer.Commit();
        numPickups = 0;

        // destroy all pickups and bombs
        GameObject[] bombs = GameObject.FindGameObjectsWithTag("mine");
        foreach (GameObject bomb in bombs)
        {
            // Each mine shrinks over one second, and then DestroyObject on this object removes it,
            // because the callback target is this gameObject and the mine is passed as its
            // argument.
            iTween.ScaleTo(bomb, iTween.Hash("scale", Vector3.zero,
                                             "time", 1,
                                             "oncomplete", "DestroyObject",
                                             "onCompleteTarget", gameObject,
                                             "onCompleteParams", bomb));
        }

        GameObject[] pickups = GameObject.FindGameObjectsWithTag("pickup");
        foreach (GameObject pickup in pickups)
        {
            iTween.ScaleTo(pickup, iTween.Hash("scale", Vector3.zero,
                             "time", 1,
                             "oncomplete", "DestroyObject",
                             "onCompleteTarget", gameObject,
                             "onCompleteParams", pickup));
        }
        itemSpawnTimer = 1;

        timeTilNextBallPops = 0;

        // Only player 1's tween has a completion callback, so ReturnCollisionToBombers runs once
        // after two seconds, when both equal-length moves have finished.
        iTween.MoveTo(player1.gameObject, iTween.Hash("position", new Vector3(660, 541, 0), "time", 2, "oncomplete", "ReturnCollisionToBombers", "onCompleteTarget", gameObject));
        iTween.MoveTo(player2.gameObject, new Vector3(1260, 539, 0), 2);
        // Trigger colliders let the players pass through each other and anything else while they
        // slide home; ReturnCollisionToBombers makes them solid again.
        player1.collider.isTrigger = true;
        player2.collider.isTrigger = true;

        player2.gameObject.SetActive(true);
        // Player 2 may have been shrunk to zero by the tutorial path, so it is grown back when its
        // scale is below one.
        if (player2.transform.localScale.x < 1) iTween.ScaleTo(player2.gameObject, iTween.Hash("time",1,"scale",Vector3.one));
        player1.Reset();
        player2.Reset();



        

        // Set before SpawnNewBall, whose guard rejects the End phase during the tutorial.
        tutPhase = TutorialPhase.MoveAround;
        tutorialOver = false;

        // The new ball is hidden at once and given a 1.75 second BounceIn delay; the scored
        // Initialize methods activate it, while the tutorial waits for its GrabShootBall phase.
        SpawnNewBall(ball);
        ball.gameObject.SetActive(false);
        ball.gameObject.GetComponent<BounceIn>().delay = 1.75f;

        startingPoint.activated = false;

        BallPrism.TrackBackToStartingPoint();

        if (tutPhase == TutorialPhase.End)
        {
            iTween.FadeTo(tutorialText.gameObject, iTween.Hash("namedcolorvalue", "_TintColor", "alpha", 0, "time", 3, "delay", 2));
        }
        else
        {
            iTween.FadeTo(tutorialText.gameObject, iTween.Hash("namedcolorvalue", "_TintColor", "alpha", 0, "time", 1, "delay", 0));
        }

        SetPlayerColor(1,player1.color);
        SetPlayerColor(2,player2.color);
        // The timer parks off-screen at y -100; the scored Initialize methods slide it to y 30.
        iTween.MoveTo(timer.gameObject, new Vector3(875, -100, -7.5f), 1);
    }

    /// <summary>
    /// Completion target of the shrink tweens in ResetAll; it receives the object passed as
    /// onCompleteParams.
    /// </summary>
    private void DestroyObject(GameObject go)
    {
        Destroy(go);
    }

    /// <summary>
    /// Runs when player 1's homing tween from ResetAll finishes. Zeroing idleRotation restarts the
    /// idle orbit at angle 0, and trail length follows the mode: 1.4 seconds while idle, 0.6 in
    /// play. isTutorial is read here, after the move, so a tutorial flag set after ResetAll still
    /// shrinks player 2 away and deactivates it.
    /// </summary>
    void ReturnCollisionToBombers()
    {
        player1.collider.isTrigger = false;
        player2.collider.isTrigger = false;
        idleRotation = 0;
        if (idleAnimation) {
            player1.GetComponentInChildren<TrailRenderer>().time = 1.4f;
            player2.GetComponentInChildren<TrailRenderer>().time = 1.4f;
        }
        else
        {
            player1.GetComponentInChildren<TrailRenderer>().time = 0.6f;
            player2.GetComponentInChildren<TrailRenderer>().time = 0.6f;
        }

        if (sceneManager.isTutorial)
        {
            iTween.ScaleTo(player2.gameObject, iTween.Hash("time",1,"scale",Vector3.zero,"oncomplete","DeactivatePlayer2","onCompleteTarget",this.gameObject));

        }
    }

    /// <summary>
    /// Resets the arena, then restarts in the mode chosen by the scene manager's AIgame flag.
    /// </summary>
    public void StartRematch()
    {
        ResetAll();
        
        if (sceneManager.AIgame)
        {
            InitializeSingleplayer();
        }
        else
        {
            InitializeMultiplayer();
        }
    }

    public void InitializeSingleplayer()
    {
        // levelName becomes, for example, AIlevel2 for AI level 2; it is the suffix of every
        // analytics event name sent by LogMetrics.
        levelStartTime = Time.realtimeSinceStartup;
        sceneManager.audio.ballSpawn.PlayDelayed(1.5f);
		levelName = "AIlevel" + sceneManager.preferredAILevel;
        player2.playerControlled = false;
        player1.playerControlled = true;
        // Player 2 is driven by its AI component at the chosen level instead of by input.
        player2.gameObject.GetComponent<AI>().TurnAIOn();
        player2.gameObject.GetComponent<AI>().SetLevel(sceneManager.preferredAILevel);
        startingPoint.activated = true;
        ball.gameObject.SetActive(true);
        spawningItems = true;
		gameRunning = true;
		paused = false;

        // Slides the timer from its parked spot at y -100 onto the screen.
        iTween.MoveTo(timer.gameObject, new Vector3(875, 30, -7.5f), 1);
    }

    public void InitializeMultiplayer()
    {
        levelStartTime = Time.realtimeSinceStartup;
        sceneManager.audio.ballSpawn.PlayDelayed(1.5f);
        levelName = "BasicMultiplayer";
        player1.playerControlled = true;
        player2.playerControlled = true;
        startingPoint.activated = true;
        ball.gameObject.SetActive(true);
        spawningItems = true;
		gameRunning = true;
		paused = false;

        iTween.MoveTo(timer.gameObject, new Vector3(875, 30, -7.5f), 1);
    }

    /// <summary>
    /// Starts the tutorial with the ball hidden, item spawning off and player 2 idle; the AI is set
    /// to level 1 but stays off until the ScoreAgainstOpponent phase turns it on. The clock never
    /// runs here, so secondsLeftInRound stays at the 120 left by ResetAll and the tutorial ends
    /// only through tutorialOver.
    /// </summary>
    public void InitializeTutorial()
    {
        levelStartTime = Time.realtimeSinceStartup;
        ball.gameObject.SetActive(false);
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("namedcolorvalue", "_TintColor", "alpha", 0.5f, "time", 1));
        spawningItems = false;

        if (sceneManager.inputStyle == InputScheme.KeyboardStyle)
        {
            tutorialText.text = "Use the WASD or arrow\nkeys to move around.";
            tutorialText.Commit();
        }
        else
        {
            tutorialText.text = "Use the left joystick\nto move around.";
            tutorialText.Commit();
        }
        player2.playerControlled = false;
        player2.gameObject.GetComponent<AI>().AIIsOn = false;
        sceneManager.preferredAILevel = 1;
        player2.gameObject.GetComponent<AI>().SetLevel(sceneManager.preferredAILevel);
        player1.playerControlled = true;
		levelName = "Tutorial";
		gameRunning = true;
		paused = false;
        iTween.MoveTo(timer.gameObject, new Vector3(875, -100, -7.5f), 1);   
    }

    /// <summary>
    /// Completion callback of the tutorial's shrink tween in ReturnCollisionToBombers; the
    /// ScoreAgainstOpponent phase brings player 2 back.
    /// </summary>
    private void DeactivatePlayer2()
    {
        player2.gameObject.SetActive(false);
    }

    /// <summary>
    /// True only between Start and the next ResetAll; it selects the orbit in Update and the long
    /// trail in ReturnCollisionToBombers.
    /// </summary>
    public bool idleAnimation;
    float idleRotation;
    
    void Update()
    {
        // The orbit waits while player 1's collider is a trigger, which is during the homing
        // tween. Players sit opposite each other 300 units from (960, 540) and turn 30 degrees per
        // second, one lap every 12 seconds; at angle 0 player 1 is at (660, 540) and player 2 at
        // (1260, 540).
        if (idleAnimation && !player1.collider.isTrigger)
        {
            idleRotation += Time.deltaTime*30;
            player1.transform.position = new Vector3(960, 540, 0) + new Vector3(Mathf.Cos(idleRotation*Mathf.Deg2Rad),Mathf.Sin(idleRotation*Mathf.Deg2Rad),0)*-300;
            player2.transform.position = new Vector3(960, 540, 0) + new Vector3(Mathf.Cos(idleRotation * Mathf.Deg2Rad), Mathf.Sin(idleRotation * Mathf.Deg2Rad), 0) * 300;
        }

		if (gameRunning) {

            // Whole seconds show only below 10.36. Adding 0.64 before truncating makes each digit
            // change 0.36 past a whole second: 10.35 shows 10, 1.35 shows 1 and 0.35 shows 0.
            // Truncation goes toward zero, so values down to about -1.64 also give 0, and the
            // clamp covers anything lower.
            if (!sceneManager.isTutorial)
            {
                string oldcountdown = countdown.text;
                if (secondsLeftInRound < 10.36f)
                {
                    int a = (int)(secondsLeftInRound + .64f);
                    if (a < 0) a = 0;
                    countdown.text = "" + a;
                    if (secondsLeftInRound < -1) iTween.ScaleTo(countdown.gameObject, Vector3.zero, 2);
                }
                else
                {
                    countdown.text = "";
                }

                // Each new digit pops in from triple size over 0.3 seconds, and PlayCountdownBeep
                // runs when the pop finishes.
                if (countdown.text != oldcountdown)
                {
                    iTween.ScaleFrom(countdown.gameObject, iTween.Hash("scale", Vector3.one*3, "time", .3f, "easetype", iTween.EaseType.easeInSine,"oncomplete","PlayCountdownBeep","oncompletetarget",this.gameObject));
                    countdown.Commit();
                }
            }
			

			if (paused) {
				if (sceneManager.backInput() && !sceneManager.changingScenes()) {
					
				}
				
			}
			else {

                // End-of-round wait: the clock keeps falling below zero, and once it passes -3 the
                // round is logged and the menu changes. A scored round enters this branch at 0, so
                // the wait is three seconds; the tutorial enters at -1, so it is two.
                if (secondsLeftInRound <= 0 && (!sceneManager.isTutorial || tutorialOver))
                {
                    secondsLeftInRound -= Time.deltaTime;
                    if (secondsLeftInRound < -3) {
						// metricsLogged keeps the saves, LogMetrics and the end-game menu to the
						// first frame past -3.
						if (!metricsLogged && !sceneManager.isTutorial) {
							if (sceneManager.AIgame) {
								if (sceneManager.preferredAILevel == 1) {
									sceneManager.easyAIGamesPlayed++;
									PlayerPrefs.SetInt("EasyAIGamesPlayed",sceneManager.easyAIGamesPlayed);
									// Each AI level keeps its largest player1score minus
									// player2score. GetInt returns 0 for an unset key, so only a
									// win can set the first record; a 5 to 2 result stores 3 when
									// the saved record is below 3.
									if (player1score-player2score > PlayerPrefs.GetInt("EasyAISpreadRecord")) {
										PlayerPrefs.SetInt("EasyAISpreadRecord",player1score-player2score);
									}
								}
								else if (sceneManager.preferredAILevel == 2) {
									sceneManager.mediumAIGamesPlayed++;
									PlayerPrefs.SetInt("MediumAIGamesPlayed",sceneManager.mediumAIGamesPlayed);
									if (player1score-player2score > PlayerPrefs.GetInt("NormalAISpreadRecord")) {
										PlayerPrefs.SetInt("NormalAISpreadRecord",player1score-player2score);
									}
								}
								else if (sceneManager.preferredAILevel == 3) {
									sceneManager.hardAIGamesPlayed++;
									PlayerPrefs.SetInt("HardAIGamesPlayed",sceneManager.hardAIGamesPlayed);
									if (player1score-player2score > PlayerPrefs.GetInt("HardAISpreadRecord")) {
										PlayerPrefs.SetInt("HardAISpreadRecord",player1score-player2score);
									}
								}
								PlayerPrefs.Save();
							}
							metricsLogged = true;
							LogMetrics();
							// The "DoNothing" argument is passed to the menu as a callback name.
							mainMenu.ChangeMenuPhase(MenuPhase.EndGameMenu, "DoNothing");
						}
						// The tutorial is also logged only once, but it returns to the main menu
						// instead of the end-game menu.
						if (sceneManager.isTutorial) {
							if (!metricsLogged) {
								metricsLogged = true;
								LogMetrics();
							}
							mainMenu.ChangeMenuPhase(MenuPhase.MainMenu, "DoNothing");
						}
					}
                }
                else {

                    // Pausing needs the pause input and the menu's input lock time to have passed;
                    // BombballPause and the pause menu take over from there.
                    if (sceneManager.pauseInput() && Time.realtimeSinceStartup > mainMenu.inputLockTime)
                    {
                        paused = true;
						sceneManager.BombballPause();
						mainMenu.ChangeMenuPhase(MenuPhase.PauseMenu,"DoNothing");
                    }
					
                    // The ball is released once, on the first frame that startDelay reaches zero,
                    // by deactivating the starting point and making the ball's rigidbody dynamic.
                    startDelay -= Time.deltaTime;
                    if (startDelay <= 0 && !started && ball != null)
                    {
                        started = true;
                        startingPoint.activated = false;
                        ball.rigidbody.isKinematic = false;
                    }

					if (started) {

                        // The clock runs only in local scored games; in the tutorial and in online
                        // play it stays where it is.
                        if (!sceneManager.isTutorial && !sceneManager.onlineMP)
                        {
                            secondsLeftInRound -= Time.deltaTime;
							if (!sceneManager.AIgame) {
								// A local two-player game counts as played once fewer than 60
								// seconds remain, and gameMarkedPlayed keeps that to one count per
								// round.
								if (secondsLeftInRound < 60 && !gameMarkedPlayed) {
									sceneManager.multiplayerGamesPlayed++;
									gameMarkedPlayed = true;
									PlayerPrefs.SetInt("MultiplayerGamesPlayed",sceneManager.multiplayerGamesPlayed);
									PlayerPrefs.Save();
								}
							}
						}

                        timeTilNextBallPops -= Time.deltaTime;


                        // At most one player gains possession time per frame; if both report
                        // grabbing, player 1 gets it.
                        if (player1.grabbingball) {
                            player1PossessionTime += Time.deltaTime;
                        }
                        else if (player2.grabbingball) {
                            player2PossessionTime += Time.deltaTime;
                        }

                        if (ball != null) {
                            // Within 600 units of goal1 counts as player 1's side and is checked
                            // first; otherwise, within 600 of goal2 counts as player 2's side.
                            if (Vector3.Distance(ball.transform.position, goal1.transform.position) < 600) {
                                player1SideTime += Time.deltaTime;
                            }
                            else if (Vector3.Distance(ball.transform.position, goal2.transform.position) < 600) {
                                player2SideTime += Time.deltaTime;
                            }
                        }
						
                        // Round end step. It runs on a single frame, because it pins the clock at
                        // 0 or below, so the next frame takes the wait branch above. Controls
                        // stop, both players coast to a halt under drag 3, and player 2's AI is
                        // switched off.
                        if (secondsLeftInRound <= 0 || tutorialOver)
                        {
                            player1.playerControlled = false;
                            player2.playerControlled = false;
                            player1.movementDir = Vector3.zero;
                            player2.movementDir = Vector3.zero;
                            player1.rigidbody.drag = 3f;
                            player2.rigidbody.drag = 3f;
                            
                            // GetComponent returns null when there is no AI component, and the
                            // resulting exception is caught so the rest of the end step still
                            // runs.
                            try {
                                player2.gameObject.GetComponent<AI>().AIIsOn = false;
                            }
                            catch {
                                print("ERROR: NO AI ON PLAYER 2");
                            }

                            player2.movementDirAI = Vector3.zero;

                            if (!sceneManager.isTutorial)
                            {
                                // With firstToNum above 1, the round's winner adds to a running
                                // series tally; a draw adds nothing.
                                if (sceneManager.firstToNum > 1)
                                {
                                    if (player1score > player2score)
                                        sceneManager.currentRecordPlayer1++;
                                    else if (player2score > player1score)
                                        sceneManager.currentRecordPlayer2++;
                                }

                            }

                            // Pinning to 0 stops a scored round at exactly zero even when the last
                            // frame overshot it; the tutorial's -1 starts its wait one second
                            // closer to -3.
                            secondsLeftInRound = 0;
                            if (tutorialOver) {
                                secondsLeftInRound = -1;
                            }
                            if (!sceneManager.isTutorial)
                            {
                                sceneManager.audio.endOfGame.Play();
                                sceneManager.FadeInWaitingMusic();
                            }
                            Scoreboard.GetComponent<Scoreboard>().SetValues();
                        }
                        // Uses the same m:ss.hh format as ResetAll, so 59.987 seconds shows
                        // 0:59.98.
                        TimeSpan t = TimeSpan.FromSeconds(secondsLeftInRound);
                        string answer = string.Format("{0}:{1:D2}.{2:D2}",t.Minutes, t.Seconds, t.Milliseconds / 10);
                        timer.text = answer;
                        timer.Commit();
						// Pickups spawn only while fewer than four are counted and spawning is on;
						// otherwise the timer is left alone and resumes from where it stopped.
						if (numPickups < 4 && spawningItems) {
							
							itemSpawnTimer -= Time.deltaTime;
							if (itemSpawnTimer < 0) trySpawningPickups();
						}
						
					}
				}
			}
			
			
			
			// The tutorial text fade runs in every running frame, paused or not.
			UpdateTutorialDisplay();
		} // end if game running
    }

    /// <summary>
    /// Beeps for each countdown digit except 0: the 0 appears at 0.36 seconds and its 0.3 second
    /// pop ends near 0.06, below the threshold, while the pop for 1 ends near 1.06.
    /// </summary>
    void PlayCountdownBeep()
    {
        if (secondsLeftInRound > .5f)
        {
            sceneManager.audio.countdownBeep.Play();
        }
    }
	
	/// <summary>
	/// Any playernum other than 1 colours player 2, and both goals refresh their colours after
	/// every change.
	/// </summary>
	public void SetPlayerColor(int playernum,Color c) {
        if (playernum == 1)
        {
            player1.SetColor(c);
            score1.color = c;
            score1.Commit();
        }
        else
        {
            player2.SetColor(c);
            score2.color = c;
            score2.Commit();
        }
        goal1.SetColors();
        goal2.SetColors();
    }

    /// <summary>
    /// Same effect as SetPlayerColor(1, c).
    /// </summary>
    public void SetPlayer1Color(Color c)
    {
        player1.SetColor(c);
        score1.color = c;
        score1.Commit();
        goal1.SetColors();
        goal2.SetColors();
    }
    /// <summary>
    /// Same effect as SetPlayerColor(2, c).
    /// </summary>
    public void SetPlayer2Color(Color c)
    {
        player2.SetColor(c);
        score2.color = c;
        score2.Commit();
        goal1.SetColors();
        goal2.SetColors();
    }

	/// <summary>
	/// Only raises the scene manager's gotPaused flag; nothing here pauses the round directly.
	/// </summary>
	public void OuyaMenuButtonUp() {
		sceneManager.gotPaused = true;
	}
	
	/// <summary>
	/// Update calls it once at the end of each round, the tutorial's included. In the tutorial it records just
	/// the first completion and the time taken. Otherwise it sends score and item data under
	/// levelName.
	/// </summary>
	void LogMetrics() {
		print ("logging metrics");
		// The first-completion event is split by totalGamesPlayed, where zero means the tutorial
		// came before any scored game.
		if (sceneManager.isTutorial) {
            if (sceneManager.tutorialPlayed == 0)
            {
                if (sceneManager.totalGamesPlayed == 0)
                {
                    GA.API.Design.NewEvent("Plays:Tutorial:BeforeAllElse");
                }
                else
                {
                    GA.API.Design.NewEvent("Plays:Tutorial:After");
                }
            }
            sceneManager.tutorialPlayed = 1;
			PlayerPrefs.SetInt("TutorialPlayed",1);
            GA.API.Design.NewEvent("TimeToFinishTutorial", Time.realtimeSinceStartup - levelStartTime);
		}
		else {
			// The difference is signed from player 1's side, so 3 to 5 sends -2, while the spread
			// sends 2.
			GA.API.Design.NewEvent("PointDifference:" + levelName,player1score-player2score);
			GA.API.Design.NewEvent("PointSpread:" + levelName,Mathf.Abs(player1score-player2score));
			GA.API.Design.NewEvent("Plays:" + levelName);
			GA.API.Design.NewEvent("TotalPointsScored:" + levelName,player1score + player2score);
			sceneManager.totalGamesPlayed++;
			PlayerPrefs.SetInt("TotalGamesPlayed",sceneManager.totalGamesPlayed);
			// These counts are sent before the held items below are added, so an item still held
			// at the end appears in the timing events but not in these counts.
			GA.API.Design.NewEvent("ItemUsed:BlasterUsed:" + levelName,TimesTilBlasterUsed.Count);
			GA.API.Design.NewEvent("ItemUsed:ProxBombUsed:" + levelName,TimesTilProxBombUsed.Count);
			GA.API.Design.NewEvent("ItemUsed:SpeedBoostUsed:" + levelName,TimesTilSpeedBoostUsed.Count);
			
			// An item still held when the round ends is recorded as used now, timed from the
			// bomber's pickupTime.
			if (player1.myPickup == PickupType.ProxBomb) {
				TimesTilProxBombUsed.Add(Time.realtimeSinceStartup - player1.pickupTime);
			}
			else  if (player1.myPickup == PickupType.Bullet) {
				TimesTilBlasterUsed.Add(Time.realtimeSinceStartup - player1.pickupTime);
			}
			else if (player1.myPickup == PickupType.SpeedBoost) {
				TimesTilSpeedBoostUsed.Add(Time.realtimeSinceStartup - player1.pickupTime);
			}
			if (player2.myPickup == PickupType.ProxBomb) {
				TimesTilProxBombUsed.Add(Time.realtimeSinceStartup - player2.pickupTime);
			}
			else  if (player2.myPickup == PickupType.Bullet) {
				TimesTilBlasterUsed.Add(Time.realtimeSinceStartup - player2.pickupTime);
			}
			else if (player2.myPickup == PickupType.SpeedBoost) {
				TimesTilSpeedBoostUsed.Add(Time.realtimeSinceStartup - player2.pickupTime);
			}
			// Pickups still lying on the field add their time since spawn to the pickup lists;
			// each object tagged pickup needs a Pickup component, or reading its type throws.
			GameObject[] pickups = GameObject.FindGameObjectsWithTag("pickup");
			foreach (GameObject mypickup in pickups)
			{
				Pickup myscript = mypickup.GetComponent<Pickup>();
				if (myscript.type == PickupType.ProxBomb) {
					TimesTilProxBombPickup.Add(Time.realtimeSinceStartup - myscript.spawnTime);
				}
				else  if (myscript.type == PickupType.Bullet) {
					TimesTilBlasterPickup.Add(Time.realtimeSinceStartup - myscript.spawnTime);
				}
				else if (myscript.type == PickupType.SpeedBoost) {
					TimesTilSpeedBoostPickup.Add(Time.realtimeSinceStartup - myscript.spawnTime);
				}
			}
			foreach (float f in TimesTilProxBombUsed) {
				GA.API.Design.NewEvent("ItemTimeTilUsed:ProxBombTimeTilUsed:" + levelName,f);
			}
			foreach (float f in TimesTilSpeedBoostUsed) {
				GA.API.Design.NewEvent("ItemTimeTilUsed:SpeedBoostTimeTilUsed:" + levelName,f);
			}
			foreach (float f in TimesTilBlasterUsed) {
				GA.API.Design.NewEvent("ItemTimeTilUsed:BlasterTimeTilUsed:" + levelName,f);
			}
			foreach (float f in TimesTilProxBombPickup) {
				GA.API.Design.NewEvent("ItemTimeTilPickup:ProxBombTimeTilPickup:" + levelName,f);
			}
			foreach (float f in TimesTilSpeedBoostPickup) {
				GA.API.Design.NewEvent("ItemTimeTilPickup:SpeedBoostTimeTilPickup:" + levelName,f);
			}
			foreach (float f in TimesTilBlasterPickup) {
				GA.API.Design.NewEvent("ItemTimeTilPickup:BlasterTimeTilPickup:" + levelName,f);
			}
			// Unlike totalGamesPlayed, this counter is not written to PlayerPrefs.
			sceneManager.gamesPlayedSinceStartup++;
			GA.API.Design.NewEvent("GamesPlayedSinceStartup",sceneManager.gamesPlayedSinceStartup);
			// The first-win flags are set only when player 1 won the game against the AI.
			if (sceneManager.AIgame && player1score > player2score) {
				if (sceneManager.preferredAILevel == 1 && sceneManager.beatEasyAI == 0) {
					sceneManager.beatEasyAI = 1;
					PlayerPrefs.SetInt("BeatEasyAI",1);
					GA.API.Design.NewEvent("TotalGamesPlayedBeforeFirstWin:" + levelName,sceneManager.totalGamesPlayed);
					GA.API.Design.NewEvent("GamesPlayedOnThisDifficultyBeforeFirstWin:" + levelName,sceneManager.easyAIGamesPlayed);
				}
				else if (sceneManager.preferredAILevel == 2 && sceneManager.beatMediumAI == 0) {
					sceneManager.beatMediumAI = 1;
					PlayerPrefs.SetInt("BeatMediumAI",1);
					GA.API.Design.NewEvent("TotalGamesPlayedBeforeFirstWin:" + levelName,sceneManager.totalGamesPlayed);
					GA.API.Design.NewEvent("GamesPlayedOnThisDifficultyBeforeFirstWin:" + levelName,sceneManager.mediumAIGamesPlayed);
				}
				else if (sceneManager.preferredAILevel == 3 && sceneManager.beatHardAI == 0) {
					sceneManager.beatHardAI = 1;
					PlayerPrefs.SetInt("BeatHardAI",1);
					GA.API.Design.NewEvent("TotalGamesPlayedBeforeFirstWin:" + levelName,sceneManager.totalGamesPlayed);
					GA.API.Design.NewEvent("GamesPlayedOnThisDifficultyBeforeFirstWin:" + levelName,sceneManager.hardAIGamesPlayed);
				}
			}
			

		}
        // One save covers the PlayerPrefs writes from both branches.
        PlayerPrefs.Save();
		sceneManager.lastGameEndTime = Time.realtimeSinceStartup;
		
	}

    /// <summary>
    /// Pickups always spawn in pairs with one for each player.
    /// </summary>
    void trySpawningPickups()
    {
        float space = 100;
        // loc1 is uniform over x from 150 to 1770 and y from 175 to 905, and loc2 is its mirror
        // through (960, 540), so loc2 lands in the same box.
        Vector3 loc1 = new Vector3(Random.value * 1620 + 150, Random.value * 730 + 175, 0);
        Vector3 loc2 = new Vector3(1920, 1080, 0) - loc1;
        // The pair is placed only if neither spot has a collider within 100 and the spots are more
        // than 200 apart. For example, loc1 (900, 500) mirrors to (1020, 580), about 144 away, so
        // nothing spawns and the still-negative timer retries next frame.
        if (!Physics.CheckSphere(loc1, space) && !Physics.CheckSphere(loc2, space) && Vector3.Distance(loc1,loc2) > space*2) {
            itemSpawnTimer = timeBetweenSpawns;
            numPickups += 2;
            GameObject p = Instantiate(pickupPrefab, loc1, gameObject.transform.rotation) as GameObject;
            Pickup newPickup1 = p.GetComponent<Pickup>();

            p = Instantiate(pickupPrefab, loc2, gameObject.transform.rotation) as GameObject;
            Pickup newPickup2 = p.GetComponent<Pickup>();
            // Both pickups get one shared type: 55% mines, 25% speed boosts (0.55 up to 0.8), and
            // 20% blasters.
            float rand = Random.value;
            if (rand < 0.55) {
                newPickup1.type = PickupType.ProxBomb;
                newPickup2.type = PickupType.ProxBomb;
            } 
            else if (rand < 0.8) {
                newPickup1.type = PickupType.SpeedBoost;
                newPickup2.type = PickupType.SpeedBoost;
            }
            else {
                newPickup1.type = PickupType.Bullet;
                newPickup2.type = PickupType.Bullet;
            }
        }
    }

    /// <summary>
    /// Places one pickup of a given type, as the tutorial phases need. It retries random spots with
    /// y from 125 to 775 until one has no collider within 150, up to 10000 times, and then spawns
    /// at the last spot tried anyway.
    /// </summary>
    void SpawnSpecificPickup(PickupType type) {
        Vector3 loc = new Vector3(Random.value * 1620 + 150, Random.value * 650 + 125, 0);
        int stop = 0;
        while (Physics.CheckSphere(loc, 150)) {
            loc = new Vector3(Random.value * 1620 + 150, Random.value * 650 + 125, 0);
            stop++;
            if (stop > 10000) {
                print ("huge error bro");
                break;
            }
        }

        numPickups++;
        GameObject p = Instantiate(pickupPrefab, loc, gameObject.transform.rotation) as GameObject;
        Pickup newPickup = p.GetComponent<Pickup>();
        newPickup.type = type;
    }

    /// <summary>
    /// A point for team 1 also drives the tutorial, because each Register call advances only the
    /// phase that is current: in GrabShootBall the first call moves to PickUpBomb and the second
    /// does nothing. Goals at or after time 0 are ignored, though timeTilNextBallPops is reset
    /// either way.
    /// </summary>
    public void ScoreGoal(int team) {
        timeTilNextBallPops = 3f;

        if (secondsLeftInRound > 0)
        {
            if (team == 1)
            {
                player1score++;
                score1.text = player1score.ToString("D2");
                score1.Commit();
                RegisterTutorialEvent(TutorialPhase.GrabShootBall);
                RegisterTutorialEvent(TutorialPhase.ScoreAgainstOpponent);
            }
            else if (team == 2)
            {
                player2score++;
                score2.text = player2score.ToString("D2");
                score2.Commit();
            }

            if (!sceneManager.isTutorial || tutPhase != TutorialPhase.End)
            {
                // The spawn sound is skipped once the tutorial reaches End, matching the guard in
                // SpawnNewBall.
                sceneManager.audio.ballSpawn.PlayDelayed(2.5f);
            }
        }
        
    }

    /// <summary>
    /// Replaces the ball only while time remains and, in the tutorial, before the End phase. The
    /// new ball appears at the starting point, and both goals, both players and this class's ball
    /// field are pointed at it.
    /// </summary>
    public void SpawnNewBall(Ball oldball)
    {
        if (secondsLeftInRound > 0)
        {
            if (!sceneManager.isTutorial || tutPhase != TutorialPhase.End)
            {

                // An inactive old ball is destroyed at once; an active one is only flagged
                // goingOut here and has its trail start width set to 5.
                oldball.gameObject.GetComponent<BounceIn>().goingOut = true;

                if (!oldball.gameObject.activeSelf)
                {
                    Destroy(oldball.gameObject);
                }

                TrailRenderer oldball_tr = oldball.GetComponentInChildren<TrailRenderer>();
                if (oldball_tr != null) oldball_tr.startWidth = 5;



                GameObject ballgo = Instantiate(ballPrefab, startingPoint.transform.position, gameObject.transform.rotation) as GameObject;
                Ball newball = ballgo.GetComponent<Ball>();
                newball.player1 = player1;
                newball.player2 = player2;
                goal1.ball = newball;
                goal2.ball = newball;
                player1.ball = newball.gameObject;
                player2.ball = newball.gameObject;
                ball = newball;
            }
        }
    }

    /// <summary>
    /// Advances the tutorial one step when the reported phase equals the current one, in the fixed
    /// order MoveAround, Explode, GrabShootBall, PickUpBomb, DropBomb, PickUpSpeedBoost,
    /// UseSpeedBoost, PickUpBlaster, UseBlaster, ScoreAgainstOpponent, End. Reports for any other
    /// phase, and all reports outside the tutorial, are ignored, and End has no successor.
    /// </summary>
    public void RegisterTutorialEvent(TutorialPhase phase)
    {
        if (sceneManager.isTutorial)
        {
            if (phase == tutPhase)
            {
                switch (phase)
                {
                    case TutorialPhase.MoveAround:
                        SwitchTutorialPhase(TutorialPhase.Explode);
                        break;

                    case TutorialPhase.Explode:
                        SwitchTutorialPhase(TutorialPhase.GrabShootBall);
                        break;

                    case TutorialPhase.GrabShootBall:
                        SwitchTutorialPhase(TutorialPhase.PickUpBomb);
                        break;

                    case TutorialPhase.PickUpBomb:
                        SwitchTutorialPhase(TutorialPhase.DropBomb);
                        break;

                    case TutorialPhase.DropBomb:
                        SwitchTutorialPhase(TutorialPhase.PickUpSpeedBoost);
                        break;

                    case TutorialPhase.PickUpSpeedBoost:
                        SwitchTutorialPhase(TutorialPhase.UseSpeedBoost);
                        break;

                    case TutorialPhase.UseSpeedBoost:
                        SwitchTutorialPhase(TutorialPhase.PickUpBlaster);
                        break;

                    case TutorialPhase.PickUpBlaster:
                        SwitchTutorialPhase(TutorialPhase.UseBlaster);
                        break;

                    case TutorialPhase.UseBlaster:
                        SwitchTutorialPhase(TutorialPhase.ScoreAgainstOpponent);
                        break;

                    case TutorialPhase.ScoreAgainstOpponent:
                        SwitchTutorialPhase(TutorialPhase.End);
                        break;

                    default:
                        print("error: bad tutorialphase");
                        break;


                }
            }
        }
    }

    /// <summary>
    /// Only records the target and clears switchedTutorialPhase; UpdateTutorialDisplay applies the
    /// new text and side effects once the old text has faded.
    /// </summary>
    void SwitchTutorialPhase(TutorialPhase target)
    {
        switchedTutorialPhase = false;
        tutPhase = target;
    }

    /// <summary>
    /// Fades the text out at 0.25 alpha per second, which takes two seconds from 0.5, then applies
    /// the new phase once and fades back in to 0.5 over another two seconds.
    /// </summary>
    void UpdateTutorialDisplay()
    {
        // get rid of current tutphase
        // or show if our new phase is here
        if (!switchedTutorialPhase)
        {
            if (tutorialAlpha <= 0)
            {
                tutorialAlpha = 0;
                switchedTutorialPhase = true;

                switch (tutPhase)
                {
                    case TutorialPhase.Explode:
                        if (sceneManager.inputStyle == InputScheme.KeyboardStyle)
                        {
                            tutorialText.text = "Press Space to explode.";
                        }
                        else if (sceneManager.inputStyle == InputScheme.Xbox360Style)
                        {
                            tutorialText.text = "Press A to explode.";
                        }
                        else
                        {
                            tutorialText.text = "Press O to explode.";
                        }
                        break;

                    case TutorialPhase.GrabShootBall:
                        tutorialText.text = "Grab the ball and shoot\nit into the opposing goal.";
                        // ResetAll left the tutorial ball hidden; it appears now with no bounce-in
                        // delay.
                        ball.gameObject.SetActive(true);
                        ball.gameObject.GetComponent<BounceIn>().delay = 0;
                        sceneManager.audio.ballSpawn.Play();
                        break;

                    case TutorialPhase.PickUpBomb:
                        tutorialText.text = "Items can be useful.\n\nMove over the mine to pick it up.";
                        // SpawnSpecificPickup also adds to numPickups, which the paired spawner
                        // checks once spawning is turned on in ScoreAgainstOpponent.
                        SpawnSpecificPickup(PickupType.ProxBomb);
                        break;

                    case TutorialPhase.DropBomb:
                        if (sceneManager.inputStyle == InputScheme.KeyboardStyle)
                        {
                            tutorialText.text = "Use Enter or Shift to aim the mine in the\ndirection you're moving. When the ball reaches\nthe mine, it will shoot the ball in that direction.";
                        }
                        else
                        {
                            tutorialText.text = "Flick the right stick in any direction to\nplace the mine. When the ball reaches the mine,\nit will shoot the ball in that direction.";

                        }
                        break;

                    case TutorialPhase.PickUpSpeedBoost:
                        tutorialText.text = "The next type of item is a speed boost.\n\nPick it up by moving over it.";
                        SpawnSpecificPickup(PickupType.SpeedBoost);
                        break;

                    case TutorialPhase.UseSpeedBoost:
                        if (sceneManager.inputStyle == InputScheme.KeyboardStyle)
                        {
                            tutorialText.text = "Now use the speed boost\nby pressing Enter or\nShift and try moving around.";
                        }
                        else
                        {
                            tutorialText.text = "Now use the speed boost\nby flicking the right stick\nand try moving around.";
                        }
                        break;

                    case TutorialPhase.PickUpBlaster:
                        tutorialText.text = "The last type of item is a blaster.";
                        SpawnSpecificPickup(PickupType.Bullet);
                        break;

                    case TutorialPhase.UseBlaster:
                        if (sceneManager.inputStyle == InputScheme.KeyboardStyle)
                        {
                            tutorialText.text = "Press Enter or Shift to fire.";
                        }
                        else
                        {
                            tutorialText.text = "Flick the right stick to fire.";
                        }
                        break;

                    case TutorialPhase.ScoreAgainstOpponent:
                        tutorialText.text = "Here is an AI opponent.\n\nTry to score a point against it.";
                        // Player 2 was shrunk away and deactivated by ReturnCollisionToBombers;
                        // here it is restored with its AI on, and paired item spawning begins.
                        player2.gameObject.SetActive(true);
                        iTween.ScaleTo(player2.gameObject, Vector3.one, 1);
                        player2.gameObject.GetComponent<AI>().TurnAIOn();
                        spawningItems = true;
                        break;

                    case TutorialPhase.End:
                        tutorialText.text = "That's all there is to know!\n\nNow go play.";
                        // tutorialOver lets the end step in Update stop play and start the wait
                        // back to the main menu.
                        tutorialOver = true;
                        break;

                    default:
                        print("error: bad tutorialphase");
                        break;


                }
            }
            else
            {
                tutorialAlpha -= Time.deltaTime /2;
            }
            tutorialText.color = new Color(0, 0, 0, tutorialAlpha);
            tutorialText.Commit();
        }
        else
        {
            // The fade-in clamps at 0.5, the same ceiling the fade-out starts from.
            if (tutorialAlpha < .5f)
            {
                tutorialAlpha += Time.deltaTime/2;
                if (tutorialAlpha > .5f) tutorialAlpha = .5f;
                tutorialText.color = new Color(0, 0, 0, tutorialAlpha);
                tutorialText.Commit();
            }
        }
    }
}
