/*
 * Checks the menus and saved progress through the same scene helpers as the level tests: fading
 * scene changes, the level picker, where Play resumes, how GameInformation clears levels and
 * blocks, saving to and loading from Transmission.json, and quitting. The last two tests build the
 * Basics and Sequences behaviours in a level and check where they move their objects over time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LevelTests;
using static Player;

public class MenuTests
{
	public MenuTests() => NewGame();

	static void SaveProgress(params string[] clearedLevels)
	{
		// Replaces the progress with a fresh one, clears each named level by passing it to
		// GetNextLevel, and writes the save file.
		SceneManager.GameInformation = GameInformation.CreateGameInformation();
		foreach (string level in clearedLevels) SceneManager.GameInformation.GetNextLevel(level);
		SceneManager.SaveGameInformation();
	}

	/// <summary>
	/// Single throws if no level, or more than one, has the name.
	/// </summary>
	static bool Cleared(string level) => SceneManager.GameInformation.blocks.SelectMany(b => b.levels).Single(l => l.name == level).cleared;

	[Fact]
	public void Menus_ChangeWithAFadeAndEscapeGoesHome()
	{
		var fade = Open(MenuManager.HomeScene).Find("Canvas/FadeOutBackground").GetComponent<Image>();

		MenuManager.Instance.transform.Find("Canvas/Credits").GetComponent<Button>().onClick.Invoke();
		// Two frames after the click the fade is showing part way, alpha between 0.1 and 0.9;
		// within 0.5 s Credits is loaded with its own fade hidden.
		Engine.Step(Frame);
		Engine.Step(Frame);
		Assert.True(fade.gameObject.activeSelf);
		Assert.InRange(fade.color.a, 0.1f, 0.9f);
		Wait(0.5f);
		Assert.Equal(MenuManager.CreditsScene, Scene);
		Assert.False(MenuManager.Instance.transform.Find("Canvas/FadeOutBackground").gameObject.activeSelf);

		Press(KeyCode.Escape);
		Wait(0.5f);
		Assert.Equal(MenuManager.HomeScene, Scene);
	}

	[Fact]
	public void LevelsScreen_HasAPicturedButtonPerLevelThatStartsIt()
	{
		var buttons = Open(MenuManager.LevelsScene).Find("Canvas/Background/Content").GetComponentsInChildren<Button>();

		// Buttons come in level order, each pictured with a sprite named after its level; the
		// third starts Level 2.1.
		Assert.Equal(new[] { "Level 1.1", "Level 1.2", "Level 2.1", "Level 2.2" }, buttons.Select(b => b.GetComponent<Image>().sprite.name));
		buttons[2].onClick.Invoke();
		Wait(0.5f);
		Assert.Equal("Level 2.1", Scene);
	}

	[Fact]
	public void StartGame_GoesOnAtTheFirstLevelNotCleared()
	{
		SaveProgress("Level 1.1");
		Open(MenuManager.HomeScene);

		Click("Play");

		Assert.Equal("Level 1.2", Scene);
	}

	[Fact]
	public void StartGame_StartsOverWhenAllLevelsAreCleared()
	{
		SaveProgress("Level 1.1", "Level 1.2", "Level 2.1", "Level 2.2");
		Open(MenuManager.HomeScene);

		MenuManager.Instance.transform.Find("Canvas/Play").GetComponent<Button>().onClick.Invoke();
		// Play resets the progress at once, before the scene changes.
		Assert.False(Cleared("Level 2.2"));
		Wait(0.5f);

		Assert.Equal("Level 1.1", Scene);
	}

	[Fact]
	public void GameInformation_ClearsLevelsAndBlocksInOrder()
	{
		var progress = GameInformation.CreateGameInformation();
		Assert.Equal("Level 1.1", progress.GetNextLevel());

		// Naming a level clears it and returns the next; the block clears with its last level, the
		// last level gives "", and the plain call then returns Level 2.1, the first still
		// uncleared.
		Assert.Equal("Level 1.2", progress.GetNextLevel("Level 1.1"));
		Assert.False(progress.blocks[0].cleared);
		Assert.Equal("Level 2.1", progress.GetNextLevel("Level 1.2"));
		Assert.True(progress.blocks[0].cleared);
		Assert.Equal("", progress.GetNextLevel("Level 2.2"));
		Assert.Equal("Level 2.1", progress.GetNextLevel());
	}

	[Fact]
	public void Progress_IsSavedAsTransmissionJsonAndLoadedWhenAMenuStarts()
	{
		SaveProgress("Level 1.1");
		Assert.Contains("Level 1.1", File.ReadAllText(Application.persistentDataPath + "/Transmission.json"));
		// Clears the progress in memory so only loading the file can bring Level 1.1 back.
		SceneManager.GameInformation = GameInformation.CreateGameInformation();

		Open(MenuManager.HomeScene);

		Assert.True(Cleared("Level 1.1"));
		Assert.False(Cleared("Level 1.2"));
	}

	[Fact]
	public void Progress_IsFreshWithoutASaveFile()
	{
		SaveProgress("Level 1.1");
		File.Delete(Application.persistentDataPath + "/Transmission.json");

		Open(MenuManager.HomeScene);

		Assert.False(Cleared("Level 1.1"));
	}

	[Fact]
	public void Quit_SavesAndQuits()
	{
		bool quit = false;
		System.Action onQuit = () => quit = true;
		// The handler is removed after the click so later tests don't set this test's flag.
		Application.quitting += onQuit;
		Open(MenuManager.HomeScene);

		Click("Quit");
		Application.quitting -= onQuit;

		Assert.True(quit);
		Assert.True(File.Exists(Application.persistentDataPath + "/Transmission.json"));
	}

	[Fact]
	public void Basics_MovesBothCubesLeftAndUpAndBackForEver()
	{
		Transform cubeA = null, cubeB = null;
		Open("Level 1.2", level =>
		{
			var basics = Scenes.Make("Basics", level).AddComponent<Basics>();
			cubeA = basics.cubeA = Scenes.Make("CubeA", level, new Vector3(1, 1)).transform;
			cubeB = basics.cubeB = Scenes.Make("CubeB", level, new Vector3(3, 1)).transform;
		});

		// Offsets from each cube's start after 1, 1.25 and 2 s in total: (-2, 2), a quarter of the
		// way back, then home, as a 1-second move that plays back and forth.
		foreach (var (seconds, offset) in new[] { (1f, new Vector3(-2, 2)), (0.25f, new Vector3(-1.5f, 1.5f)), (0.75f, Vector3.zero) })
		{
			Engine.Step(seconds);
			Near(new Vector3(1, 1) + offset, cubeA.position);
			Near(new Vector3(3, 1) + offset, cubeB.position);
		}
	}

	[Fact]
	public void Sequences_MovesTurnsThenScalesWhileSlidingAndYoyos()
	{
		Transform target = null;
		Open("Level 1.2", level =>
		{
			target = Scenes.Make("Target", level).transform;
			Scenes.Make("Sequences", level).AddComponent<Sequences>().target = target;
		});

		// After 1 s the target is at (2, 2) and turned 135° about y; after 2 s it is at (4, 2)
		// with y scale 0.2; after 4 s it is back at the origin with its rotation undone, and still
		// there after 9 s.
		Engine.Step(1);
		Near(new Vector3(2, 2), target.position);
		Near(Quaternion.Euler(0, 135, 0) * Vector3.right, target.right);
		Engine.Step(1);
		Near(new Vector3(4, 2), target.position);
		Near(new Vector3(1, 0.2f, 1), target.localScale);
		Engine.Step(2);
		Near(Vector3.zero, target.position);
		Near(Vector3.right, target.right);
		Engine.Step(5);
		Near(Vector3.zero, target.position);
	}
}
