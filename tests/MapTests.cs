/*
 * Drives the map scene through Example commands and checks what it shows. The checks cover flags
 * and stars placed from a save, the map scrolling, dragging and pinching within its bounds, the
 * current flag dropping with its hint, the intro effect fading, and flag clicks turning into level
 * loads. The constructor gives each test its own empty save folder, so every test starts with no
 * save unless it writes one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine, the tweens, the service factory and the gold are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MapTests
{
	private readonly Example example = new Example();

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs once per test. Each test gets a
	/// fresh temporary persistent data path, and LevelController finds no save there until a save
	/// command writes one.
	/// </summary>
	public MapTests()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
	}

	/// <summary>
	/// Compares to two decimal places, so tweened positions that land a hair off still match.
	/// </summary>
	private static void At(Component shown, float x, float y)
	{
		Assert.Equal(x, shown.transform.localPosition.x, 2);
		Assert.Equal(y, shown.transform.localPosition.y, 2);
	}

	[Fact]
	public void FlagsArePlacedFromTheSave()
	{
		// A save command's first number is the current level and the rest are stars per level, as
		// ProgressIsSavedAndLoaded shows; here that is level 3, with 3 and 2 stars for levels 0
		// and 1.
		example.Run("save 3 3 2");
		example.Run("map");
		// Flags 0 through the current level index 3 are shown, four in all, and the other six stay
		// hidden.
		Assert.Equal(new[] { true, true, true, true, false, false, false, false, false, false }, example.flags.Select(flag => flag.gameObject.activeSelf));
		var stars = example.flags.Select(flag => flag.transform.GetChild(0)).ToList();
		// Each flag's first child holds three star images: levels 0 and 1 light their saved 3 and
		// 2, and level 2, with nothing saved, lights none.
		Assert.Equal(new[] { 3, 2, 0 }, stars.Take(3).Select(panel => Enumerable.Range(0, 3).Count(i => panel.GetChild(i).gameObject.activeSelf)));
		Assert.False(stars[3].gameObject.activeSelf);
		Assert.Equal(("flag", "current flag"), (example.flags[2].GetComponent<Image>().sprite.name, example.flags[3].GetComponent<Image>().sprite.name));
		// Star is the saved 3 plus 2.
		var message = Assert.IsType<UpdateStarMessage>(Assert.Single(example.messages));
		Assert.Equal((5, 30), (message.Star, message.TotalStar));
		example.Run("wait 1");
		// With current level 3 the map settles at 340,170 instead of the 600,360 it reaches with
		// no save.
		At(example.map, 340, 170);
	}

	[Fact]
	public void TheCurrentFlagDropsThenTheHintPulsesFiveTimes()
	{
		example.Run("save 2");
		example.Run("map");
		example.Run("wait 1.5");
		// Flag 2 is the current one. At 1.5 seconds it is still 400 above the spot it lands on at
		// 2 seconds, and the hint appears only once it has landed, 11 to the right of it and 53
		// above.
		At(example.flags[2], -560, 120);
		Assert.False(example.hint.gameObject.activeSelf);
		example.Run("wait 0.5");
		At(example.flags[2], -560, -280);
		At(example.hint, -549, -227);
		Assert.Equal("hint", example.hint.sprite.name);
		example.Run("wait 0.5");
		// Half a second later the hint is mid pulse at scale 1.1.
		Assert.Equal(1.1f, example.hint.transform.localScale.x, 3);
		// The hint is still on at 6.9 seconds and off by 7.1, about five seconds after it
		// appeared.
		example.Run("wait 4.4");
		Assert.True(example.hint.gameObject.activeSelf);
		example.Run("wait 0.2");
		Assert.False(example.hint.gameObject.activeSelf);
	}

	[Fact]
	public void WithNoSaveTheHintKeepsPulsingWithTheStartSprite()
	{
		example.Run("map");
		// With no save the hint never stops: it is still shown twenty seconds in, and it uses the
		// start sprite rather than hint.
		example.Run("wait 20");
		Assert.True(example.hint.gameObject.activeSelf);
		Assert.Equal("start", example.hint.sprite.name);
	}

	[Fact]
	public void ProgressIsSavedAndLoaded()
	{
		// With the constructor's empty folder there is no save yet, and loading returns level 0
		// with no stars instead of failing.
		Assert.False(LevelController.CheckSaveGame());
		var empty = LevelController.LoadGame();
		Assert.Equal(0, empty.CurrentLevel);
		Assert.Empty(empty.StarDictionary);
		example.Run("save 4 3 1 2");
		Assert.True(LevelController.CheckSaveGame());
		var save = LevelController.LoadGame();
		Assert.Equal(4, save.CurrentLevel);
		// Stars are keyed by level index from 0, with one entry for each number after the level.
		Assert.Equal(new Dictionary<int, int> { { 0, 3 }, { 1, 1 }, { 2, 2 } }, save.StarDictionary);
	}

	[Fact]
	public void DraggingMovesTheMapWithinItsBoundsThenEasesBackInside()
	{
		example.Run("map");
		example.Run("wait 1");
		// With no save the map rests at 600,360, which is also the bound it eases back to.
		At(example.map, 600, 360);
		example.Run("drag -40 -8");
		// A drag of -40,-8 moves the map by -50,-10, which is 1.25 times the drag.
		At(example.map, 550, 350);
		example.Run("drag 1000 1000");
		// A huge drag stops at 700,420, past the 600,360 bound, and the next second eases the map
		// back inside.
		At(example.map, 700, 420);
		example.Run("wait 1");
		At(example.map, 600, 360);
	}

	[Fact]
	public void PinchingZoomsWithinItsLimitsAndTheBoundsFollow()
	{
		example.Run("map");
		example.Run("pinch 100");
		// The canvas scaler's reference height holds the zoom, and ZoomSize is that height over
		// 480, so 500 gives about 1.042.
		Assert.Equal(500, example.scaler.referenceResolution.y);
		Assert.Equal(500 / 480f, Assert.IsType<ZoomMapMessage>(example.messages.Last()).ZoomSize, 3);
		example.Run("pinch 200");
		// The height settles at 480 and 900 at the two ends, and 900 gives a ZoomSize of 1.875.
		Assert.Equal(480, example.scaler.referenceResolution.y);
		example.Run("pinch -900");
		Assert.Equal(900, example.scaler.referenceResolution.y);
		Assert.Equal(1.875f, Assert.IsType<ZoomMapMessage>(example.messages.Last()).ZoomSize, 3);
		example.Run("drag 1000 1000");
		// At height 900 the same huge drag stops at 450,270 instead of 700,420, so the bounds
		// scale with the zoom.
		At(example.map, 450, 270);
	}

	[Fact]
	public void TheIntroEffectClearsAfterTwoAndAHalfSeconds()
	{
		example.Run("map");
		example.Run("wait 0.5");
		// The aberration holds at 1 for the first half second, is 0.25 at 1.5 seconds and is 0 by
		// 2.5.
		Assert.Equal(1, example.aberration.intensity);
		example.Run("wait 1");
		Assert.Equal(0.25f, example.aberration.intensity, 3);
		example.Run("wait 1");
		Assert.Equal(0, example.aberration.intensity);
	}

	[Fact]
	public void ClickingAFlagLoadsItsLevel()
	{
		example.Run("save 3");
		example.Run("map");
		example.Run("flag 2");
		Assert.Equal(2, Assert.IsType<LoadLevelMessage>(example.messages.Last()).Level);
	}
}
