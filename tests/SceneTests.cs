/*
 * Drives the game's older scenes through the shared host with scripted key and pad presses, then
 * checks the printed scene switches, sounds and analytics lines and the state left on found
 * objects. Each test gets a new instance with its own prefs file, and Start reseeds random on
 * every call. Tests that need earlier stats write them with Saved before Start. Output() clears
 * what it returns, so each check sees only what was printed since the last read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The older scenes, the frame readout, the HUD slot and the decoration.</summary>
public class SceneTests : Play
{
	[Fact]
	public void TitlePlaysTheMenuMusicThenSwitchesToPlaying()
	{
		Start("title", 90);
		// Start has already waited 90 frames with nothing pressed, so the title must not have
		// moved on by itself.
		Assert.DoesNotContain("scene: playing", Output());
		Run("press Space\nwait 90");
		string output = Output();
		Assert.Contains("sound: music (menu music)", output);
		Assert.Contains("scene: playing", output);
	}

	[Fact]
	public void MenuEntriesOpenTheirScenesAndTheTutorialEntrySetsTheFlag()
	{
		Start("menu");
		// Four Downs and one Up leave the highlight on Tutorial, whose tint is brighter than the
		// unselected About entry's.
		Run("press Down\npress Down\npress Down\npress Down\npress Up\nwait 30");
		Assert.Equal(new Color(.5f, .5f, .5f, .5f).ToString(), Find<Renderer>("Tutorial").material.GetColor("_TintColor").ToString());
		Assert.Equal(new Color(.39f, .39f, .39f, .5f).ToString(), Find<Renderer>("About").material.GetColor("_TintColor").ToString());
		Run("press Space\nwait 60");
		Assert.True(Manager.isTutorial);
		Assert.Contains("scene: howtoplay", Output());

		// Starting again puts the highlight back on the top entry, which opens match mode and
		// leaves the flag off.
		Start("menu");
		Run("press Space\nwait 60");
		Assert.False(Manager.isTutorial);
		Assert.Contains("scene: matchmode", Output());
	}

	[Fact]
	public void MatchModeStartsBestOfFiveWithinTheFreeGameLimit()
	{
		// Ten games played reaches the free limit, so best of five is refused; with nine it
		// starts.
		Saved(("MultiplayerGamesPlayed", 10));
		Start("matchmode");
		Run("press Down\nwait 20\npress Space\nwait 60");
		Assert.DoesNotContain("scene: playing", Output());

		Run("press Back\nwait 60");
		Assert.Contains("scene: menu", Output());

		Saved(("MultiplayerGamesPlayed", 9));
		Start("matchmode");
		Run("press Down\nwait 20\npress Space\nwait 60");
		string output = Output();
		Assert.Contains("analytics: BestOfFiveStarted", output);
		Assert.Contains("scene: playing", output);
		// Best of five is played as first to three wins.
		Assert.Equal(3, Manager.firstToNum);
	}

	[Fact]
	public void TheMatchRecordIsShownWhenPlayingFirstToThree()
	{
		Start("matchmode");
		Run("press Down\nwait 20\npress Space\nwait 120");
		Choose(0);
		// One point for player 1 before the clock runs out makes the record read 1 - 0.
		Round.player1score = 1;
		FinishRound();
		Assert.Contains("RecordLine: The score so far: 1  -  0", Screen());
	}

	[Fact]
	public void AILevelSceneNeedsTheFullVersionForLevelThree()
	{
		Start("ailevel");
		// Three Downs reach level three, which is refused; one Up back to level two starts play.
		Run("press Down\npress Down\npress Down\nwait 40\npress Space\nwait 60");
		Assert.DoesNotContain("scene: playing", Output());

		Run("press Up\nwait 40\npress Space\nwait 60");
		Assert.Contains("scene: playing", Output());
		Assert.Equal(2, Manager.preferredAILevel);
	}

	[Fact]
	public void AboutReturnsToTheMenuScene()
	{
		Start("about");
		Run("press Space\nwait 60");
		Assert.Contains("scene: menu", Output());
	}

	[Fact]
	public void HowToPlayStepsThroughItsSlidesOnceEachHasComeIn()
	{
		// Each press is followed by 40 frames so the slide has come in; the fourth press leaves
		// for the menu.
		Start("howtoplay", 10);
		Run("pad1 press O\nwait 40");
		Assert.Contains("slide 1", Screen());
		Run("pad1 press O\nwait 40\npad1 press O\nwait 40");
		Assert.Contains("slide 3", Screen());
		Run("pad1 press O\nwait 60");
		Assert.Contains("scene: menu", Output());
	}

	[Fact]
	public void TheHUDWindowShowsTheFrameTime()
	{
		Start();
		// 16.7 ms is one frame at 60 frames a second.
		Assert.Contains("label: 16.7 ms", Screen());
		Assert.Equal(Color.green, GUI.color);
	}

	[Fact]
	public void HudSlotLightsTheSpriteOfTheHeldItem()
	{
		Start();
		Find<HudSlot>("HudSlot").UpdateHUD(PickupType.ProxBomb);
		// Only the held item's sprite is lit; the blast sprite has zero alpha.
		Assert.Equal(Color.white, Find<tk2dSprite>("ProxSprite").color);
		Assert.Equal(0, Find<tk2dSprite>("BlastSprite").color.a);
	}

	[Fact]
	public void SpinnerTurnsAndPrismRaysFollowTheirTargets()
	{
		Start();
		float angle = Find<Transform>("Spinner").eulerAngles.z;
		Run("wait 60");
		// Over 60 frames the spinner's angle drops by 5 degrees, checked to two decimal places.
		Assert.Equal(angle - 5, Find<Transform>("Spinner").eulerAngles.z, 2);
		Transform bomber = Round.player1.transform;
		// Every ray's third vertex sits on player 1's position.
		foreach (Triangle ray in GameObject.Find("Prism1").GetComponentsInChildren<Triangle>())
			Assert.Equal(bomber.position, ray.GetComponent<MeshFilter>().mesh.vertices[2]);

		// At half strength the rays are drawn at half their .2 to .45 alpha, and stay so.
		Find<Prism>("Prism1").totalAlpha = .5f;
		Run("wait 60");
		Assert.InRange(GameObject.Find("Prism1").GetComponentsInChildren<Triangle>().Max(ray => ray.GetComponent<MeshFilter>().mesh.colors[0].a), .1f, .23f);
	}
}
