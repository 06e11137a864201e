/*
 * Drives Project Evade through Host.Run in xUnit facts and checks HUD text, active panels,
 * positions, materials, physics statics and the sound lines written to the captured console. The
 * constructor redirects Console and calls Host.Open, so each fact starts from a rebuilt MainMenu.
 * Parallel runs are off because Host, Engine, Input and Time are static. Play and Touch set up the
 * common steps: they put the player in a known spot, move a tagged item onto it and read the HUD
 * once the item is consumed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// Each test instance gets its own writer, so the sound lines checked with EndsWith come
		// from this test only.
		Console.SetOut(output);
		Host.Open();
	}

	static Transform Player => GameObject.FindWithTag("Player").transform;
	static string Hud => Host.Named("HUD").GetComponent<Text>().text;

	static void Run(params string[] commands) => Array.ForEach(commands, Host.Run);

	// Plays with the player lifted between the floors, out of the way of what spawns.
	static void Play()
	{
		Run("Play");
		Player.position = new Vector3(0, 5, 0);
		// One frame lets Update and the overlap pass run with the player already at y 5.
		Run("wait 1");
	}

	static string Touch(string tag, string material = null)
	{
		GameObject item = GameObject.FindGameObjectWithTag(tag);
		if (material != null)
		{
			// The stub keeps one object per loaded name, so any later Load of that name returns
			// this same Material instance.
			item.GetComponent<Renderer>().material = (Material)Resources.Load(material, typeof(Material));
		}
		item.transform.position = Player.position;
		// Two frames give time for the overlap to register and for the item's removal to apply;
		// the item must be gone afterwards.
		Run("wait 2");
		Assert.DoesNotContain(item, Engine.objects);
		return Hud;
	}

	[Fact]
	public void PlayLoadsGameplay()
	{
		Run("Play");
		Assert.NotNull(Player);
		Assert.Null(Host.Named("UIManager"));
	}

	[Fact]
	public void OptionsAndBackSwitchMenusAndCloseThePopups()
	{
		Run("Options");
		Assert.Contains("active: OptionsMenu |", Host.State());
		Run("HTPlay", "Credits", "BackToMainMenu");
		Assert.Contains("active: MainMenu |", Host.State());
	}

	[Fact]
	public void HowToPlayOpensAndCloses()
	{
		Run("Options", "HTPlay");
		Assert.Contains("active: OptionsMenu HTPpopup |", Host.State());
		Run("CloseHTPlay");
		Assert.Contains("active: OptionsMenu |", Host.State());
	}

	[Fact]
	public void CreditsOpensAndCloses()
	{
		Run("Options", "Credits");
		Assert.Contains("active: OptionsMenu CreditsPopup |", Host.State());
		Run("CloseCredits");
		Assert.Contains("active: OptionsMenu |", Host.State());
	}

	[Fact]
	public void MuteTogglesTheAudio()
	{
		Run("Mute");
		Assert.True(AudioListener.pause);
		Run("Mute");
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void QuitAndQuitGameEndTheProgram()
	{
		Run("Quit");
		Assert.True(Host.quit);
		Host.Open();
		Run("Play", "QuitGame");
		Assert.True(Host.quit);
	}

	[Fact]
	public void GameplayStartsWithMenusHiddenAndThePlayerRed()
	{
		Run("Play");
		Assert.Contains("player (0.00, 0.70, 0.00) RedMaterial | active: XButton cam1 | timeScale 1", Host.State());
		Assert.EndsWith("sound: gametheme\n", output.ToString());
		Run("wait 1");
		// The stub starts behaviours at the end of the Play frame and updates them from the next,
		// so the HUD text is read after one more frame.
		Assert.Equal("Score:  0\nHP: 3", Hud);
	}

	[Fact]
	public void RunningSpeedRisesBy5Each50Points()
	{
		Play();
		foreach (float speed in new[] { 20f, 25f, 30f })
		{
			float z = Player.position.z;
			Run("wait 10");
			// 10 frames are 0.2 s, so speed 20 moves z by 4; the five q presses add 50 points,
			// raising the speed for the next round.
			Assert.Equal(speed / 5, Player.position.z - z, 3);
			Run("q", "q", "q", "q", "q");
		}
	}

	[Fact]
	public void SteeringStopsAtTheEdgesAndUsesTheAxisWithOnScreenControls()
	{
		Play();
		Run("d 60");
		Assert.InRange(Player.position.x, 9.5f, 9.9f);
		Run("left 60");
		Assert.InRange(Player.position.x, -9.9f, -9.5f);
		Run("oscButton", "right 5");
		// From near -9.7, 5 frames (0.1 s) of right reach about -7.7, roughly 20 units a second;
		// at that rate 60 frames would run far past 9.9, so the earlier ranges show the edges
		// holding.
		Assert.InRange(Player.position.x, -7.9f, -7.5f);
	}

	[Fact]
	public void TwoFloorsAheadWithTheirItems()
	{
		Play();
		Run("wait 1");
		GameObject[] tiles = Engine.objects.Where(o => o.name == "top(Clone)" || o.name == "bot(Clone)").ToArray();
		Assert.Equal("(0.00, 10.00, 50.00) (0.00, 0.00, 50.00) (0.00, 10.00, 150.00) (0.00, 0.00, 150.00)", string.Join(" ", tiles.Select(t => t.transform.position)));
		foreach (GameObject tile in tiles)
		{
			GameObject[] items = Engine.objects.Where(o => o.transform.parent == tile.transform).ToArray();
			Assert.Equal("Obstacles Obstacles Collectibles Collectibles Collectibles Collectibles Healing", string.Join(" ", items.Select(o => o.tag)));
			// Items sit 1 unit inside their floor: y 1 on bot at 0 and y 9 on top at 10, whose
			// 180° turn sends offsets downward.
			Assert.All(items, o => Assert.Equal(tile.name == "top(Clone)" ? 9 : 1, o.transform.position.y, 3));
			Assert.All(items.Skip(2), o => Assert.Contains(o.GetComponent<Renderer>().sharedMaterial.name, o.CompareTag("Healing") ? "GreenMaterial" : "RedMaterial BlueMaterial YellowMaterial"));
		}
	}

	[Fact]
	public void TileDeathRemovesATileWithItsItems70BehindThePlayer()
	{
		Play();
		Run("wait 1");
		GameObject tile = Host.Named("bot(Clone)");
		GameObject item = Engine.objects.First(o => o.transform.parent == tile.transform);
		// At 0.4 units a frame, the two earlier frames and 295 more bring the player to about z
		// 118.8, near 69 past the tile at z 50; five more frames pass 70.
		Run("wait 295");
		Assert.Contains(tile, Engine.objects);
		Run("wait 5");
		Assert.DoesNotContain(tile, Engine.objects);
		Assert.DoesNotContain(item, Engine.objects);
	}

	[Fact]
	public void CameraSwitches()
	{
		Run("Play", "c");
		Assert.Contains("active: XButton cam2 |", Host.State());
		Run("SwitchCamera");
		Assert.Contains("active: XButton cam1 |", Host.State());
	}

	[Fact]
	public void ColourChangesAfter15sToAnotherColour()
	{
		Play();
		// Counting the two Play frames, 742 frames are 14.84 s and 762 are 15.24 s, which brackets
		// 15 s.
		Run("wait 740");
		Assert.Contains("RedMaterial", Host.State());
		Run("wait 20");
		Assert.Contains(GameObject.FindWithTag("Player").GetComponent<Renderer>().sharedMaterial.name, "BlueMaterial YellowMaterial");
		Assert.Contains("sound: clrChange", output.ToString());
	}

	[Fact]
	public void SpaceFlipsGravityAndTiltsTheCameraOnlyNearAFloor()
	{
		Run("Play", "space");
		Transform cam = Host.Named("cam1").transform;
		Assert.Equal("(0.00, 20.00, 0.00) (0.00, 0.20, -2.60) (0.00, 0.64, 0.77)", $"{Physics.gravity} {cam.position} {cam.forward}");
		Run("PlayerFlip");
		Assert.Equal("(0.00, -20.00, 0.00) (0.00, 1.20, -2.60) (0.00, 0.00, 1.00)", $"{Physics.gravity} {cam.position} {cam.forward}");
		Player.position = new Vector3(0, 5, 0);
		Run("space");
		Assert.Equal(-20, Physics.gravity.y);
	}

	[Fact]
	public void ObstaclesCostHpWithGraceThenKillAndEscapeIsIgnored()
	{
		Play();
		Run("wait 60");
		Assert.Equal("Score:  0\nHP: 2", Touch("Obstacles"));
		// A hit two frames after the last is ignored, while hits about 52 frames apart each take 1
		// HP, from 2 to 1 to 0.
		Assert.Equal("Score:  0\nHP: 2", Touch("Obstacles"));
		Run("wait 50");
		Touch("Obstacles");
		Run("wait 50");
		Assert.Equal("Score:  0\nHP: 0", Touch("Obstacles"));
		Run("wait 50");
		Touch("Obstacles");
		Run("escape");
		Assert.Contains("active: ShowOnDeath XButton cam1 | timeScale 0", Host.State());
		// 501 frames are 10.02 s, past the 10 s clip length, so the menu theme starts a second
		// time.
		Run("wait 501");
		Assert.EndsWith("sound: mmutheme\nsound: mmutheme\n", output.ToString());
	}

	[Fact]
	public void CollectiblesScoreByColourAndTheFlipReversesIt()
	{
		Play();
		// Score does not go below 0, so the first blue leaves it at 0. A red player gains 10 for
		// red and loses 5 for blue, and after PlayerFlip the two swap.
		Assert.Equal("Score:  0\nHP: 3", Touch("Collectibles", "BlueMaterial"));
		Assert.Equal("Score:  10\nHP: 3", Touch("Collectibles", "RedMaterial"));
		Assert.Equal("Score:  5\nHP: 3", Touch("Collectibles", "BlueMaterial"));
		Run("PlayerFlip");
		Assert.Equal("Score:  15\nHP: 3", Touch("Collectibles", "BlueMaterial"));
		Assert.Equal("Score:  10\nHP: 3", Touch("Collectibles", "RedMaterial"));
	}

	[Fact]
	public void HealingAddsHpUpTo3()
	{
		Play();
		Run("wait 60");
		Touch("Obstacles");
		Assert.Equal("Score:  0\nHP: 3", Touch("Healing"));
		Assert.Equal("Score:  0\nHP: 3", Touch("Healing"));
	}

	[Fact]
	public void HudFollowsTheScore()
	{
		Run("Play", "wait 1");
		Assert.Equal("Score:  0\nHP: 3", Hud);
		Run("q");
		Assert.Equal("Score:  10\nHP: 3", Hud);
	}

	[Fact]
	public void EscapePausesAndResumesWithTheMusic()
	{
		Play();
		Run("wait 500");
		Assert.EndsWith("sound: gametheme\nsound: gametheme\n", output.ToString());
		Run("escape");
		Assert.Contains("active: ShowOnPause cam1 | timeScale 0", Host.State());
		Assert.EndsWith("sound: stop\nsound: mmutheme\n", output.ToString());
		// AudioSource.Advance counts the unscaled frame seconds, so music keeps looping while
		// timeScale is 0.
		Run("wait 501");
		Assert.EndsWith("sound: mmutheme\nsound: mmutheme\n", output.ToString());
		Run("escape");
		Assert.Contains("active: XButton cam1 | timeScale 1", Host.State());
		Assert.EndsWith("sound: stop\nsound: gametheme\n", output.ToString());
		int heard = output.ToString().Length;
		Run("wait 501");
		Assert.Contains("sound: gametheme", output.ToString().Substring(heard));
	}

	[Fact]
	public void PauseHidesOnScreenControlsAndResumeRestoresThemOnlyIfShown()
	{
		Run("Play", "oscButton", "PauseGame");
		Assert.Contains("active: ShowOnPause cam1 |", Host.State());
		Run("ResumeGame");
		Assert.Contains("active: OnScreenControlsPanel XButton cam1 |", Host.State());
		// Toggled off before pausing, the panel stays off after resume.
		Run("oscButton", "PauseGame", "ResumeGame");
		Assert.Contains("active: XButton cam1 |", Host.State());
	}

	[Fact]
	public void OscButtonTogglesOnScreenControls()
	{
		Run("Play", "oscButton");
		Assert.Contains("active: OnScreenControlsPanel XButton", Host.State());
		Run("oscButton");
		Assert.Contains("active: XButton", Host.State());
	}

	[Fact]
	public void CheatsChangeColourAddHpAndScore()
	{
		Play();
		Run("r", "e", "q");
		Assert.DoesNotContain("RedMaterial", Host.State());
		// e takes HP to 4, above the 3 at which healing stops.
		Assert.Equal("Score:  10\nHP: 4", Hud);
	}

	[Fact]
	public void RestartStartsAfreshAndToMainMenuGoesBack()
	{
		// RestartGame drops the 10 points from q; the HUD shows the fresh 0 after one frame.
		Run("Play", "q", "RestartGame", "wait 1");
		Assert.Equal("Score:  0\nHP: 3", Hud);
		Run("toMainMenu");
		Assert.NotNull(Host.Named("UIManager"));
	}
}
