/*
 * Drives the start screen, the main, options, pause, end and purchase menus through the same Play
 * helpers as the match tests. Menu entries are picked by index with Choose or by scripted Up,
 * Down, Space, Back and Escape presses, and results are read from Screen, Output, Prefs and the
 * Manager and Round fields. Several tests set the console and store behaviour through the OuyaSDK
 * test hooks before Start.
 */
using UnityEngine;
using Xunit;

/// <summary>The start, the menus, pause, options and the full version.</summary>
public class MenuTests : Play
{
	/// <summary>
	/// Colours are compared by their printed form, so a Color32 literal converted to Color matches
	/// the colour the game set when both print the same.
	/// </summary>
	static string Shade(Color c) { return c.ToString(); }

	[Fact]
	public void StartReadsSavedStatsAndSettingsAndShowsTheMainMenuOverTheIdleArena()
	{
		Saved(("MultiplayerGamesPlayed", 3), ("ColorScheme", "RedGreen"), ("SafeZoneEnabled", "disabled"));
		Start();

		Assert.Contains("scene: playing", Output());
		Assert.Equal(3, Manager.multiplayerGamesPlayed);
		Assert.Equal(InputScheme.KeyboardStyle, Manager.inputStyle);
		// The saved "RedGreen" scheme gives player 1 this red, and the saved "disabled" safe zone
		// keeps the camera at the plain 1920 width.
		Assert.Equal(Shade(new Color32(255, 80, 80, 255)), Shade(Round.player1.color));
		Assert.Equal(1920, Manager.camera.nativeResolutionWidth);
		Assert.Contains("> Multiplayer", Screen());

		// A misspelt command and a command without its word are reported in the output, and the
		// script goes on.
		Run("shwo\npress");
		string said = Output();
		Assert.Contains("no such command: shwo", said);
		Assert.Contains("a word is missing: press", said);
		Vector3 before = Round.player1.transform.position;
		Run("wait 30");
		Assert.NotEqual(before, Round.player1.transform.position);
		// With an int precision, xUnit rounds both values to one decimal place, so the idle bomber
		// must stay 300 from the centre.
		Assert.Equal(300, Vector3.Distance(Round.player1.transform.position, new Vector3(960, 540, 0)), 1);
	}

	[Fact]
	public void APluggedPadTurnsTheInputStyleFromTheKeyboard()
	{
		Start();
		Run("pad1 plug\nwait 70");
		Assert.Equal(InputScheme.Xbox360Style, Manager.inputStyle);
	}

	[Fact]
	public void MainMenuHighlightStopsAtTheEndsWithASoundPerStepAndOpensTheChosenMenu()
	{
		Start();
		Run("press Up");
		// Up on the first entry neither moves the highlight nor plays a sound.
		Assert.DoesNotContain("menuChangeSelection", Output());

		for (int i = 0; i < 6; i++)
			Run("press Down");
		// Five entries allow only four steps down, so the extra presses make no sound.
		Assert.Equal(4, Output().Split("sound: menuChangeSelection").Length - 1);
		Assert.Contains("> Purchase", Settled());

		// Up from Purchase reaches the options entry, the fourth, which opens the options menu.
		Run("press Up\npress Space\nwait 60");
		Assert.Contains("> Safe zone on/off", Screen());
		// Escape in the options menu sets the host's quit flag.
		Run("press Escape");
		Assert.True(host.Quit);
	}

	[Fact]
	public void InputIsLockedWhileAMenuChanges()
	{
		Start();
		// The last Down comes while the menu is still changing and is dropped, so the first
		// options entry stays highlighted until a later Down.
		Run("press Down\npress Down\npress Down\npress Space\npress Down");
		Assert.Contains("> Safe zone on/off", Settled());
		Run("press Down");
		Assert.Contains("> Cyan / Pink", Settled());
	}

	[Fact]
	public void PauseStopsTimeUntilContinueAndQuitReturnsToTheMainMenu()
	{
		Start();
		Choose(0);
		// Back during play opens the pause menu and sets timeScale to 0, which freezes the round
		// clock.
		Run("wait 200\npress Back\nwait 40");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("> Continue", Screen());
		float clock = Round.secondsLeftInRound;
		Run("wait 60");
		Assert.Equal(clock, Round.secondsLeftInRound);

		Run("press Space\nwait 120");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Round.secondsLeftInRound < clock);

		// Down then Space in the pause menu picks quit and returns to the main menu with the round
		// stopped.
		Run("press Back\nwait 40\npress Down\npress Space\nwait 60");
		Assert.Contains("> Multiplayer", Screen());
		Assert.False(Round.started);
	}

	[Fact]
	public void TheConsolesEventsPauseAndItsMenuButtonOpensThePauseMenu()
	{
		OuyaSDK.TestRunsOnConsole();
		Start();
		Run("pad1 plug\nwait 70\npad1 press O\nwait 200\nconsole pause");
		Assert.Equal(0, Time.timeScale);
		// The console's pause and resume events change timeScale without a menu, while its menu
		// button opens the pause menu.
		Run("console resume\nwait 10");
		Assert.Equal(1, Time.timeScale);

		Run("console menu\nwait 40");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("> Continue", Screen());
	}

	[Fact]
	public void EndGameMenuOffersRematchOfTheSameModeOrQuit()
	{
		Start();
		Choose(0);
		FinishRound();
		Assert.Contains("sound: scoreMusic (waiting music", Output());
		Assert.Contains("> Rematch", Screen());

		Run("press Space\nwait 200");
		// A rematch starts a fresh clock of 120, so more than 110 seconds are left after 200
		// steps.
		Assert.True(Round.secondsLeftInRound > 110);
		Assert.Equal("BasicMultiplayer", Round.levelName);

		FinishRound();
		Run("press Down\npress Space\nwait 60");
		string screen = Screen();
		Assert.Contains("> Multiplayer", screen);
		Assert.DoesNotContain("Timer:", screen);
	}

	[Fact]
	public void RematchIsHeldToTheFreeGameLimitInMultiplayerOnly()
	{
		Saved(("MultiplayerGamesPlayed", 9));
		Start();
		Choose(1);
		Choose(0);
		FinishRound();
		// After an AI match, a rematch goes ahead even with nine multiplayer games stored, as the
		// limit applies to multiplayer only.
		Run("press Space\nwait 200");
		Assert.True(Round.started);

		FinishRound();
		Run("press Down\npress Space\nwait 60");
		Choose(0);
		FinishRound();
		// This multiplayer game brings the count to the limit of 10, so its rematch opens the
		// purchase menu.
		Assert.Equal(10, Manager.multiplayerGamesPlayed);
		Run("press Space\nwait 60");
		Assert.Contains("> Purchase the full version", Screen());
	}

	[Fact]
	public void ColoursAndSafeZoneAreSavedAndRestoredAtTheNextStart()
	{
		Start();
		// With the safe zone on, the camera's native size is 10% larger, 1920 by 1.1 is 2112 and
		// 1080 by 1.1 is 1188, and it is moved by half the extra (96, 54) so the play area stays
		// centred.
		Assert.Equal(2112, Manager.camera.nativeResolutionWidth);
		Assert.Equal(1188, Manager.camera.nativeResolutionHeight);
		Assert.Equal(new Vector3(-96, -54, -10), Manager.camera.transform.position);

		// Choose(3) twice opens the options menu and picks a colour scheme, and Choose(3),
		// Choose(0) reopens it and switches the safe zone off.
		Choose(3);
		Choose(3);
		Run("wait 60");
		Assert.Contains("colour " + Shade(new Color32(220, 220, 0, 255)), Screen());
		Choose(3);
		Choose(0);
		Assert.Contains("camera: 1920x1080", Screen());

		Start();
		// The second Start reads back the chosen scheme and the safe zone setting from the saved
		// prefs.
		Assert.Equal(Shade(new Color32(183, 83, 255, 255)), Shade(Round.player2.color));
		Assert.Equal(1920, Manager.camera.nativeResolutionWidth);
		Assert.True(Round.mainMenu.BGFull.activeSelf);
		Assert.False(Round.mainMenu.BGSafeZone.activeSelf);
	}

	[Fact]
	public void PurchaseAsksTheStoreWhichAnswersUnpaid()
	{
		Start();
		Choose(4);
		Run("press Space\nwait 30");
		string output = Output();
		Assert.Contains("log: requesting purchase", output);
		Assert.Contains("error: OuyaPurchaseOnCancel", output);
		Assert.False(Manager.fullVersion);
		Assert.Contains("> Purchase the full version", Screen());
		// A cancelled purchase is saved as "nope", and the Purchase entry stays.
		Assert.Contains("FullVersionUnlocked\tnope", Prefs);
	}

	[Fact]
	public void APaidPurchaseUnlocksTheFullVersionAndRemovesThePurchaseEntry()
	{
		OuyaSDK.TestStorePays();
		Start();
		Choose(4);
		Run("press Space\nwait 60");
		Assert.True(Manager.fullVersion);
		Assert.Contains("FullVersionUnlocked\tunlocked", Prefs);
		string screen = Screen();
		Assert.Contains("> Multiplayer", screen);
		Assert.DoesNotContain("Purchase", screen);
	}

	[Fact]
	public void OnTheConsoleOwnedReceiptsUnlockTheFullVersionAtStart()
	{
		OuyaSDK.TestRunsOnConsole();
		OuyaSDK.TestOwnsReceipt("FullVersion1");
		Start();
		Assert.True(Manager.fullVersion);
		// An owned receipt on the console unlocks the full version at Start, leaving four main
		// menu entries without Purchase.
		Assert.Equal(4, Round.mainMenu.mainMenuItems.Count);
		Assert.DoesNotContain("Purchase", Screen());
	}
}
