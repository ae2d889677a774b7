/*
 * Plays whole matches through the Play base: a test seeds prefs with Saved where needed, starts
 * the game, picks menu entries with Choose and feeds command scripts (the same words as in Goal)
 * to Run. It then checks the Round and Manager fields, the printed Output, the Screen text and the
 * Prefs file text. FinishRound is used to jump to a round's end, and fields such as scores,
 * pickups and positions are set directly to reach a case without playing up to it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rounds, goals, items, the AI, records, the tutorial, music and analytics.</summary>
public class MatchTests : Play
{
	/// <summary>Player 1 grabs the ball at the centre and blasts it into the right goal.</summary>
	const string Goal = "wait 90\npad2 axis LY 1\nhold Right\nwait 62\nrelease Right\npad2 axis LY 0\npress Space\nwait 200";

	/// <summary>
	/// Counts the non-overlapping occurrences of part. For example, "beep x beep" split on "beep"
	/// gives three pieces, so the count is 2. Text without part gives 0.
	/// </summary>
	static int Count(string text, string part) { return text.Split(part).Length - 1; }

	[Fact]
	public void TwoPlayerMatchScoresAGoalAndEndsWithTheScoreboard()
	{
		Start();
		Choose(0);
		Assert.Contains("sound: music (game music 1)", Output());
		// Physics.Step does not move a kinematic body, so the ball holds still until play begins.
		Assert.True(Round.ball.rigidbody.isKinematic);
		Ball first = Round.ball;

		Run(Goal);
		Assert.Equal(1, Round.player1score);
		Assert.Contains("sound: goal", Output());
		// A goal replaces the ball with a new object rather than moving the old one back.
		Assert.NotEqual(first, Round.ball);
		Assert.Contains("Score1: 01", Screen());

		FinishRound();
		Assert.Equal(1, Manager.multiplayerGamesPlayed);
		// PlayerPrefs.Save writes each int as "int", key and value joined by tabs, so this matches
		// the saved count of 1.
		Assert.Contains("MultiplayerGamesPlayed\t1", Prefs);
		string screen = Screen();
		Assert.Contains("> Rematch", screen);
		Assert.Contains("Headline: Player 1 Wins!", screen);
		Assert.DoesNotContain("Countdown:", screen);
	}

	[Fact]
	public void AfterTenGamesMultiplayerOpensThePurchaseMenu()
	{
		// Ten played games is the stored count at which the free multiplayer entry sends the
		// player to the purchase menu instead.
		Saved(("MultiplayerGamesPlayed", 10));
		Start();
		Choose(0);
		Assert.Contains("> Purchase the full version", Screen());
	}

	[Fact]
	public void TheClockStartsAfterTheDelayCountsDownWithBeepsAndTheMenuWaitsThreeSeconds()
	{
		Start();
		Choose(0);
		Run("wait 60");
		// After 60 steps the clock is still at its full 120, and it only starts to fall during the
		// next 60.
		Assert.Equal(120, Round.secondsLeftInRound);

		Run("wait 60");
		Assert.True(Round.secondsLeftInRound < 120);
		Round.secondsLeftInRound = 10.4f;
		Run("wait 1");
		Assert.Equal("", Find<tk2dTextMesh>("Countdown").text);
		Run("wait 3");
		Assert.Equal("10", Find<tk2dTextMesh>("Countdown").text);
		// The text is read and dropped so that the ten beeps counted below come only from the run
		// that follows.
		Output();

		Run("wait 660");
		Assert.Equal("0", Find<tk2dTextMesh>("Countdown").text);
		// The countdown goes from "10" to "0" in this run, with one beep for each of the ten
		// counts.
		Assert.Equal(10, Count(Output(), "sound: countdownBeep"));
		// At zero the bombers leave player control, but the end menu is held back for a while
		// longer.
		Assert.False(Round.player1.playerControlled);
		Assert.DoesNotContain("Rematch", Screen());

		Run("wait 160");
		Assert.Contains("> Rematch", Screen());
	}

	[Fact]
	public void ItemsSpawnInMirroredPairsUpToTheCap()
	{
		Start();
		Choose(0);
		Run("wait 200");
		GameObject[] pair = GameObject.FindGameObjectsWithTag("pickup");
		Assert.Equal(2, pair.Length);
		// The two positions sum to the 1920 by 1080 screen, so each pickup mirrors the other
		// through the centre (960, 540). A pickup at (500, 300) pairs with one at (1420, 780).
		Assert.Equal(new Vector3(1920, 1080, 0), pair[0].transform.position + pair[1].transform.position);
		Assert.Equal(pair[0].GetComponent<Pickup>().type, pair[1].GetComponent<Pickup>().type);

		Run("wait 1200");
		// After 1200 more steps two pairs stand, which is the cap.
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("pickup").Length);
	}

	[Fact]
	public void ABomberPicksUpAnItemAndUsesIt()
	{
		Start();
		Choose(0);
		Run("wait 200");
		GameObject pickup = GameObject.FindGameObjectsWithTag("pickup").OrderBy(p => Vector3.Distance(p.transform.position, Round.player1.transform.position)).First();
		// The type is forced so the test knows which sound, slot value and counter follow the
		// pickup.
		pickup.GetComponent<Pickup>().type = PickupType.SpeedBoost;
		Steer(pickup.transform.position);
		Assert.Equal(PickupType.SpeedBoost, Round.player1.myPickup);
		Assert.Contains("sound: pickUp", Output());

		Run("press Enter");
		Assert.Equal(PickupType.Empty, Round.player1.myPickup);
		Assert.Contains("sound: speedBoost", Output());
		Assert.Equal(1, Round.player1SpeedBoostsUsed);
	}

	[Fact]
	public void AMineArmsAfterASecondPullsTheBallAndABomberSetsOneOff()
	{
		Start();
		Choose(0);
		Run("wait 90");
		Steer(new Vector3(960, 620, 0));
		Round.player1.myPickup = PickupType.ProxBomb;
		// Player 1 drops the mine and moves up out of its range. Nothing arms before about a
		// second has gone by.
		Run("press Enter\nhold Up\nwait 30\nrelease Up");
		Assert.Contains("sound: mineSet", Output());
		Assert.Single(GameObject.FindGameObjectsWithTag("mine"));
		Assert.DoesNotContain("mineArm", Output());

		// In the next 40 steps the mine arms and goes off, with the ball near it.
		Run("wait 40");
		string output = Output();
		Assert.Contains("sound: mineArm", output);
		Assert.Contains("sound: mineDetonate", output);
		Run("wait 30");
		Assert.Empty(GameObject.FindGameObjectsWithTag("mine"));

		Round.player1.myPickup = PickupType.ProxBomb;
		// This second mine is dropped and left by moving down, and it still stands 60 steps later.
		Run("press Enter\nhold Down\nwait 20\nrelease Down\nwait 60");
		Assert.Single(GameObject.FindGameObjectsWithTag("mine"));
		// Steering the bomber onto the armed mine sets it off within two steps.
		Steer(GameObject.FindGameObjectWithTag("mine").transform.position);
		Run("wait 2");
		Assert.Empty(GameObject.FindGameObjectsWithTag("mine"));
		Assert.Contains("sound: explode", Output());
	}

	[Fact]
	public void ABlasterShotKnocksTheBallLoose()
	{
		Start();
		Choose(0);
		Run("wait 90\nhold Right\nwait 62\nrelease Right");
		Assert.True(Round.player1.grabbingball);

		Round.player2.myPickup = PickupType.Bullet;
		// A brief left push turns player 2 toward player 1 before RB fires the blaster.
		Run("pad2 axis LX -1\nwait 2\npad2 axis LX 0\npad2 press RB\nwait 20");
		Assert.Contains("sound: blasterFire", Output());
		Assert.False(Round.player1.grabbingball);
		Assert.Equal(1, Round.player2BlastersUsed);
	}

	[Fact]
	public void AgainstTheAIEasyIsFreeAndTheEndRecordsTheWin()
	{
		Start();
		Choose(1);
		Choose(1);
		// Without the full version the second AI level leads to the purchase menu. Down and Space
		// then leave it, and the free first level is picked.
		Assert.Contains("> Purchase the full version", Screen());
		Run("press Down\npress Space\nwait 60");
		Choose(1);
		Choose(0);
		Assert.Equal("AIlevel1", Round.levelName);
		Vector3 before = Round.player2.transform.position;
		Run("wait 300");
		Assert.True(Round.player2.GetComponent<AI>().AIIsOn);
		Assert.NotEqual(before, Round.player2.transform.position);

		Round.player1score = 2;
		FinishRound();
		string screen = Screen();
		Assert.Contains("Headline: You Beat Easy AI!", screen);
		// A 2 to 0 win with no earlier record sets the spread record to 2.
		Assert.Contains("RecordLine: New record! You beat this AI by 2 points.", screen);
		Assert.Contains("EasyAIGamesPlayed\t1", Prefs);
		Assert.Contains("EasyAISpreadRecord\t2", Prefs);
	}

	[Fact]
	public void RecordsAndSpreadsAreKeptPerLevelAndOnlyWinsSetThem()
	{
		Saved(("FullVersionUnlocked", "unlocked"), ("NormalAISpreadRecord", 3));
		Start();
		Choose(1);
		Choose(1);
		Round.player1score = 2;
		FinishRound();
		Assert.Contains("RecordLine: You beat this AI by 2 points. Your record: 3", Screen());
		// The middle level keeps its spread under "NormalAISpreadRecord" but its games played
		// under "MediumAIGamesPlayed". The stored 3 stays, because a 2 point win does not beat it.
		Assert.Contains("NormalAISpreadRecord\t3", Prefs);
		Assert.Contains("MediumAIGamesPlayed\t1", Prefs);

		Run("press Down\npress Space\nwait 60");
		Choose(1);
		Choose(2);
		Round.player2score = 1;
		FinishRound();
		Assert.Contains("Headline: You Lost to Hard AI", Screen());
		// A loss writes a record of 0 for the level rather than a negative spread.
		Assert.Contains("HardAISpreadRecord\t0", Prefs);
		Assert.Contains("HardAIGamesPlayed\t1", Prefs);
	}

	[Fact]
	public void TheAIRunsBackForABallNearItsGoalPastAnItem()
	{
		// The AI draws its distances for the level picked when the arena loads, so Hard is picked
		// first in the older scene.
		Saved(("FullVersionUnlocked", "unlocked"));
		Start("ailevel");
		Run("press Down\nwait 40\npress Down\nwait 40\npress Space\nwait 120");
		Choose(1);
		Choose(2);
		Run("wait 300");
		Round.player2.myPickup = PickupType.Empty;
		// The AI starts left of the ball, which rests near the right goal at x 1650. Player 1 and
		// the pickup are moved far to the left, and within 20 steps the AI must head right past x
		// 950.
		Round.player2.transform.position = new Vector3(900, 540, 0);
		Round.player2.rigidbody.velocity = Vector3.zero;
		Round.player1.transform.position = new Vector3(300, 900, 0);
		GameObject ball = Round.player2.ball;
		ball.transform.position = new Vector3(1650, 540, 0);
		ball.rigidbody.velocity = Vector3.zero;
		GameObject.FindGameObjectWithTag("pickup").transform.position = new Vector3(300, 300, 0);
		Run("wait 20");
		Assert.True(Round.player2.transform.position.x > 950);
	}

	[Fact]
	public void FirstWinsAreRecordedOnlyOnAWin()
	{
		Start();
		Choose(1);
		Choose(0);
		Round.player2score = 1;
		FinishRound();
		Assert.Contains("BeatEasyAI\t0", Prefs);
		Assert.DoesNotContain("BeforeFirstWin", Output());

		// Space on the end menu is a rematch of the same level.
		Run("press Space\nwait 200");
		Round.player1score = 1;
		FinishRound();
		Assert.Contains("BeatEasyAI\t1", Prefs);
		// The count of 2 takes in the earlier loss as well as this first win.
		Assert.Contains("analytics: TotalGamesPlayedBeforeFirstWin:AIlevel1 = 2", Output());
	}

	[Fact]
	public void TheTutorialStepsThroughItsPhasesInOrderAndEndsInTheMainMenu()
	{
		Start();
		Choose(2);
		Run("wait 240\npress Space\nwait 80");
		Assert.Contains("keys to move around", Screen());

		// The player moves left then right to pass the movement phase. Each later phase is entered
		// by its own input or event, so the steps below must keep this order.
		Run("hold Left\nwait 70\nrelease Left\nhold Right\nwait 70\nrelease Right\nwait 80");
		Assert.Contains("Press Space to explode.", Screen());
		Run("press Space\nwait 80");
		Assert.Contains("Grab the ball", Screen());

		Steer(new Vector3(880, 540, 0));
		Run("hold Right\nwait 30\nrelease Right\npress Space\nwait 200");
		Assert.Equal(1, Round.player1score);
		// Each item phase is passed by steering onto its pickup, moving a little and pressing
		// Enter to use it.
		foreach (string text in new[] { "Move over the mine", "The next type of item", "The last type of item" })
		{
			Run("wait 80");
			Assert.Contains(text, Screen());
			Steer(GameObject.FindGameObjectWithTag("pickup").transform.position);
			Run("wait 80\nhold Up\nwait 10\nrelease Up\npress Enter\nwait 30");
		}
		Run("wait 80");
		Assert.Contains("Here is an AI opponent.", Screen());
		Assert.True(Round.player2.GetComponent<AI>().AIIsOn);

		// Scoring directly ends the AI phase without playing it.
		Round.ScoreGoal(1);
		Run("wait 80");
		Assert.Contains("That's all there is to know!", Screen());
		Run("wait 200");
		Assert.Contains("analytics: Plays:Tutorial:BeforeAllElse", Output());
		Assert.Contains("TutorialPlayed\t1", Prefs);
		// Settled is used to read the screen only after the menu has finished changing.
		string menu = Settled();
		Assert.Contains("> Multiplayer", menu);
		Assert.DoesNotContain("That's all", menu);
	}

	[Fact]
	public void TutorialTextsFollowThePadsInputStyle()
	{
		Start();
		Run("pad1 plug\nwait 70");
		// Two presses of DD and one of O pick the tutorial by pad, as Choose(2) does in the
		// keyboard test above. The texts then name the joystick and A instead of the keys and
		// Space.
		Run("pad1 press DD\npad1 press DD\npad1 press O\nwait 300");
		Assert.Contains("Use the left joystick", Screen());
		Run("pad1 axis LX 1\nwait 130\npad1 axis LX 0\nwait 80");
		Assert.Contains("Press A to explode.", Screen());
	}

	[Fact]
	public void MusicMovesFromMenuToShuffledGameMusicToWaitingMusicAndBack()
	{
		Start();
		Assert.Contains("sound: music (menu music)", Output());
		Choose(0);
		Assert.Contains("sound: music (game music 1)", Output());
		FinishRound();
		Assert.Contains("sound: scoreMusic (waiting music", Output());
		Run("press Space\nwait 100");
		// The regex accepts track 2 or 3, since the order of the game music is shuffled after the
		// first round.
		Assert.Matches("sound: music \\(game music [23]\\)", Output());
		FinishRound();
		Run("press Down\npress Space\nwait 60");
		Assert.Contains("sound: music (menu music)", Output());
	}

	[Fact]
	public void EndOfRoundMetricsAndMenuEventsGoToAnalytics()
	{
		Start();
		Choose(0);
		FinishRound();
		string output = Output();
		Assert.Contains("analytics: Plays:BasicMultiplayer", output);
		Assert.Contains("analytics: GamesPlayedSinceStartup = 1", output);
		Assert.Contains("TotalGamesPlayed\t1", Prefs);

		// The scene switch leads back to play, and starting a new game there reports the seconds
		// since the last one.
		Manager.SwitchScenes("ailevel", Color.white, 2, 2);
		Run("wait 60\npress Space\nwait 10");
		Assert.Contains("analytics: SecondsBetweenGames", Output());
	}
}
