/*
 * Moves the player between the Home, Levels and Credits scenes and into level scenes, fading a
 * full-screen image in before each scene load and out after it. ShowHome, ShowLevels, ShowCredits
 * and StartLevel set the shared CurrentScene. They then either load that scene at once when
 * forced, or arm the fade through SetUpTransition. Update runs the fade-in, loads CurrentScene
 * when it ends, then runs the fade-out. In the Levels scene, Start also builds one button for each
 * level listed in the loaded game information.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public sealed class MenuManager : SingletonManager<MenuManager>
{
	/////////////////////////////////////////////////////////////
	// Constants
	/////////////////////////////////////////////////////////////

	// misc
	public const float MenuChangedTransitionTimer = 0.125f / 2.0f;

	// scenes

	public const string HomeScene = "Home";
	public const string LevelsScene = "Levels";
	public const string CreditsScene = "Credits";

	/////////////////////////////////////////////////////////////
	// Variables
	/////////////////////////////////////////////////////////////

	// Static
	public static string CurrentScene = HomeScene;
	/// <summary>
	/// Static so the fade phase outlives the single-mode scene load at the end of the fade-in; a
	/// MenuManager in the loaded scene then carries on with the fade-out, its timers reset by its
	/// own Start.
	/// </summary>
	private static bool FadeInTransition;
	private static bool FadeOutTransition;

	// Unique
	private float menuChangedFadeInTransitionTimer;
	private float menuChangedFadeOutTransitionTimer;
	private Image menuChangedTransitionImage;

	/////////////////////////////////////////////////////////////
	// Methods
	/////////////////////////////////////////////////////////////

	// unique

	public void Start()
	{
		menuChangedFadeInTransitionTimer = MenuChangedTransitionTimer;
		menuChangedFadeOutTransitionTimer = MenuChangedTransitionTimer;

		// The fade Image is looked up under Canvas/FadeOutBackground and kept hidden until a
		// transition arms it.
		menuChangedTransitionImage = transform.Find("Canvas/FadeOutBackground").GetComponentInChildren<Image>();
		menuChangedTransitionImage.gameObject.SetActive(false);

		// Loads or creates the saved progress before the level list below reads it.
		SceneManager.LoadGameInformation();

		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == LevelsScene)
		{
			var content = transform.Find("Canvas/Background/Content");

			foreach (var block in SceneManager.GameInformation.blocks)
			{
				foreach (var level in block.levels)
				{
					var levelButton = SceneManager.LoadGameObject<Transform>("Menu/LevelButton");
					levelButton.SetParent(content, false);

					var levelButtonButton = levelButton.GetComponentInChildren<Button>();
					// Each foreach pass has its own level variable, so each button's listener
					// starts the level it was built for.
					levelButtonButton.onClick.AddListener(() =>
					{
						StartLevel(level.name);
					});

					var levelImage = levelButton.GetComponentInChildren<Image>();
					levelImage.sprite = SceneManager.LoadSprite($"Menu/{level.imageName}");
				}
			}
		}
	}

	public void Update()
	{
		if (FadeInTransition)
		{
			menuChangedTransitionImage.gameObject.SetActive(true);

			var color = menuChangedTransitionImage.color;
			// Alpha climbs from 0 to 1 as the timer runs down from 0.0625 seconds; with 0.03125
			// left the image is half opaque.
			color.a = 1.0f - (menuChangedFadeInTransitionTimer / MenuChangedTransitionTimer);
			menuChangedTransitionImage.color = color;

			if (menuChangedFadeInTransitionTimer > 0.0f)
				menuChangedFadeInTransitionTimer -= Time.deltaTime;

			// Clamping to exactly zero lets the equality test below fire; a timer left negative
			// would never load the scene.
			if (menuChangedFadeInTransitionTimer < 0.0f)
				menuChangedFadeInTransitionTimer = 0.0f;

			if (menuChangedFadeInTransitionTimer == 0.0f)
			{
				// The fade-out branch below starts in this same frame, so the image is fully
				// opaque when the new scene replaces this one.
				UnityEngine.SceneManagement.SceneManager.LoadScene(CurrentScene, LoadSceneMode.Single);
				FadeInTransition = false;
				FadeOutTransition = true;
			}
		}

		if (FadeOutTransition)
		{
			menuChangedTransitionImage.gameObject.SetActive(true);

			var color = menuChangedTransitionImage.color;
			// The reverse of the fade-in: alpha falls from 1 to 0 as the fade-out timer drains.
			color.a = menuChangedFadeOutTransitionTimer / MenuChangedTransitionTimer;
			menuChangedTransitionImage.color = color;

			if (menuChangedFadeOutTransitionTimer > 0.0f)
				menuChangedFadeOutTransitionTimer -= Time.deltaTime;

			if (menuChangedFadeOutTransitionTimer < 0.0f)
				menuChangedFadeOutTransitionTimer = 0.0f;

			if (menuChangedFadeOutTransitionTimer == 0.0f)
			{
				FadeInTransition = false;
				FadeOutTransition = false;

				menuChangedTransitionImage.gameObject.SetActive(false);
			}
		}
		else
		{
			// Escape from Levels or Credits goes back home, but only while no fade-out is running.
			switch (CurrentScene)
			{
				case LevelsScene:
				case CreditsScene:
					if (Input.GetKeyDown(KeyCode.Escape))
						ShowHome();
					break;
			}
		}
	}

	public void ShowHome(bool force = false)
	{
		CurrentScene = HomeScene;

		if (force)
			UnityEngine.SceneManagement.SceneManager.LoadScene(CurrentScene, LoadSceneMode.Single);
		else
			SetUpTransition();
	}

	public void ShowLevels(bool force = false)
	{
		CurrentScene = LevelsScene;

		if (force)
			UnityEngine.SceneManagement.SceneManager.LoadScene(CurrentScene, LoadSceneMode.Single);
		else
			SetUpTransition();
	}

	public void ShowCredits(bool force = false)
	{
		CurrentScene = CreditsScene;

		if (force)
			UnityEngine.SceneManagement.SceneManager.LoadScene(CurrentScene, LoadSceneMode.Single);
		else
			SetUpTransition();
	}

	public void StartGame()
	{
		string nextLevelName = SceneManager.GameInformation.GetNextLevel();

		// When no next level is found, progress is replaced by a fresh GameInformation and asked
		// again.
		if (String.IsNullOrEmpty(nextLevelName))
		{
			SceneManager.GameInformation = GameInformation.CreateGameInformation();

			nextLevelName = SceneManager.GameInformation.GetNextLevel();
		}

		StartLevel(nextLevelName);
	}

	public void StartLevel(string levelName, bool force = false)
	{
		// The prefix test matches both the Levels scene and level scenes named like Level 1.1;
		// from there an empty name falls back to Home, elsewhere the name is used as given.
		if (CurrentScene.StartsWith("Level"))
			CurrentScene = String.IsNullOrEmpty(levelName) ? HomeScene : levelName;
		else
			CurrentScene = levelName;

		if (force)
			UnityEngine.SceneManagement.SceneManager.LoadScene(CurrentScene, LoadSceneMode.Single);
		else
			SetUpTransition();
	}

	public void Quit()
	{
		// Progress is written before the application closes.
		SceneManager.SaveGameInformation();

		Application.Quit();
	}

	private void SetUpTransition()
	{
		// The fade is armed only once Start has found the image; before that only CurrentScene
		// changes. Both timers restart from full, so a new request restarts a transition already
		// running.
		if (menuChangedTransitionImage != null)
		{
			FadeInTransition = true;
			FadeOutTransition = false;

			menuChangedFadeInTransitionTimer = MenuChangedTransitionTimer;
			menuChangedFadeOutTransitionTimer = MenuChangedTransitionTimer;

			menuChangedTransitionImage.gameObject.SetActive(true);
		}
	}
}
