/*
 * Runs one level scene. It gathers and initializes the beam sources, targets and filters under
 * this object. Each frame it lets the player pick a SceneObject with the mouse and updates every
 * beam object, marking the level complete once all targets are activated. After a 2.5 second delay
 * a next-level pop-up leads on through MenuManager, while Escape toggles a quit pop-up that saves
 * and returns home. The scene named Level 1.1 first walks through a five-image tutorial. Static
 * helpers save and load progress as JSON and load assets from Resources.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SceneManager : SingletonManager<SceneManager>
{
	/// <summary>
	/// Values rise in play order, so Update gates features with &gt;= comparisons.
	/// </summary>
	public enum TutorialStage
	{
		FirstStage = 1,
		SecondStage = 2,
		ThirdStage = 3,
		FourthStage = 4,
		FifthStage = 5,
		Complete = 6
	}

	/////////////////////////////////////////////////////////////
	// Constants
	/////////////////////////////////////////////////////////////

	public const float LevelTransitionTimer = 2.5f;
	/// <summary>
	/// Pause in seconds between tutorial images before the next stage reacts to a click.
	/// </summary>
	public const float TutorialTransitionTimer = 0.025f;

	/////////////////////////////////////////////////////////////
	// Variables
	/////////////////////////////////////////////////////////////

	// Inspector

	public AudioSource audioSource;

	// Scene
	private SceneObject pickedObject;
	/// <summary>
	/// Filled once in Start from this object's children; only those objects are updated each frame.
	/// </summary>
	private List<BeamSource> sources;
	private List<BeamTarget> targets;
	private List<Filter> filters;

	// Level
	public bool levelCompleted;
	private float levelTransitionTimer;
	private Transform nextLevelPopUp;
	private Transform quitLevelPopUp;

	// Tutorial
	public TutorialStage tutorialStage;
	private float tutorialTransitionTimer;
	private Transform tutorialPanel;

	/////////////////////////////////////////////////////////////
	// Static
	/////////////////////////////////////////////////////////////

	public static GameInformation GameInformation;

	/////////////////////////////////////////////////////////////
	// Methods
	/////////////////////////////////////////////////////////////

	// shared

	public void Start()
	{
		bool tutorialMode;

		// Scene
		{
			levelCompleted = false;
			levelTransitionTimer = LevelTransitionTimer;

			// Only this scene name enables the tutorial; every other level starts with
			// tutorialStage at Complete.
			tutorialMode = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Level 1.1";

			sources = GetComponentsInChildren<BeamSource>().ToList();
			targets = GetComponentsInChildren<BeamTarget>().ToList();
			filters = GetComponentsInChildren<Filter>().ToList();

			// Each beam object gets InitializeObject here, before Update makes any UpdateObject
			// call.
			foreach (var source in sources)
				source.InitializeObject();

			foreach (var target in targets)
				target.InitializeObject();

			foreach (var filter in filters)
				filter.InitializeObject();
		}

		// Level
		{
			nextLevelPopUp = LoadGameObject<Transform>("Interface/NextLevelPopUp");
			// The pop-ups are built from prefabs, parented to the Canvas child at its origin, and
			// hidden until needed.
			nextLevelPopUp.SetParent(transform.Find("Canvas"));
			nextLevelPopUp.localPosition = Vector3.zero;
			nextLevelPopUp.gameObject.SetActive(false);

			var nextLevelPopUpButton = nextLevelPopUp.GetComponentInChildren<Button>();
			nextLevelPopUpButton.onClick.AddListener(() =>
			{
				NextLevel();
			});

			quitLevelPopUp = LoadGameObject<Transform>("Interface/QuitLevelPopUp");
			quitLevelPopUp.SetParent(transform.Find("Canvas"));
			quitLevelPopUp.localPosition = Vector3.zero;
			quitLevelPopUp.gameObject.SetActive(false);

			var quitLevelPopUpYesButton = quitLevelPopUp.Find("Yes").GetComponentInChildren<Button>();
			quitLevelPopUpYesButton.onClick.AddListener(() =>
			{
				QuitLevel();
			});

			var quitLevelPopUpNoButton = quitLevelPopUp.Find("No").GetComponentInChildren<Button>();
			quitLevelPopUpNoButton.onClick.AddListener(() =>
			{
				HideQuitLevelPopUp();
			});
		}

		// Tutorial
		{
			if (tutorialMode)
			{
				tutorialPanel = transform.Find("Canvas/TutorialPanel");
				tutorialPanel.gameObject.SetActive(true);
				tutorialStage = TutorialStage.FirstStage;
				tutorialTransitionTimer = 0.0f;
			}
			else
			{
				tutorialStage = TutorialStage.Complete;
				tutorialTransitionTimer = 0.0f;
			}
		}

		// Any AudioSource set in the inspector is replaced by a new component that plays the start
		// melody.
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = LoadAudioClip("ggj18gamestartmelody");
		audioSource.Play();
	}

	public void Update()
	{
		// Tutorial
		if (tutorialStage == TutorialStage.Complete || tutorialTransitionTimer == 0.0f)
		{
			// A stage acts only while the pause timer is zero; otherwise the else branch below
			// drains it. Each accepted click hides the current image, sets the 0.025 second pause
			// and moves one stage on.
			switch (tutorialStage)
			{
				case TutorialStage.FirstStage:
					tutorialPanel.Find("Context/Image1").gameObject.SetActive(true);

					if (Input.GetKeyDown(KeyCode.Mouse0))
					{
						tutorialPanel.Find("Context/Image1").gameObject.SetActive(false);
						tutorialTransitionTimer = TutorialTransitionTimer;
						tutorialStage = TutorialStage.SecondStage;
					}

					break;

				case TutorialStage.SecondStage:
					tutorialPanel.Find("Context/Image2").gameObject.SetActive(true);

					if (Input.GetKeyDown(KeyCode.Mouse0))
					{
						// The second stage advances only when the click hits a collider on the
						// Sources layer, and that source becomes the picked object.
						var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						var hit = Physics2D.Raycast(mousePosition, Vector3.back, float.MaxValue, LayerManager.GetLayerMask(Layer.Sources));

						if (hit.collider != null)
						{
							if (pickedObject != null)
							{
								pickedObject.DisableControls();
								pickedObject = null;
							}

							pickedObject = hit.collider.GetComponent<SceneObject>();

							if (pickedObject != null)
								pickedObject.EnableControls();

							tutorialPanel.Find("Context/Image2").gameObject.SetActive(false);
							tutorialTransitionTimer = TutorialTransitionTimer;
							tutorialStage = TutorialStage.ThirdStage;
						}
					}

					break;

				case TutorialStage.ThirdStage:
					tutorialPanel.Find("Context/Image3").gameObject.SetActive(true);

					if (Input.GetKeyDown(KeyCode.Mouse0))
					{
						tutorialPanel.Find("Context/Image3").gameObject.SetActive(false);
						tutorialTransitionTimer = TutorialTransitionTimer;
						tutorialStage = TutorialStage.FourthStage;
					}

					break;

				case TutorialStage.FourthStage:
					tutorialPanel.Find("Context/Image4").gameObject.SetActive(true);

					if (Input.GetKeyDown(KeyCode.Mouse0))
					{
						tutorialPanel.Find("Context/Image4").gameObject.SetActive(false);
						tutorialTransitionTimer = TutorialTransitionTimer;
						tutorialStage = TutorialStage.FifthStage;
					}

					break;

				case TutorialStage.FifthStage:
					tutorialPanel.Find("Context/Image5").gameObject.SetActive(true);

					if (Input.GetKeyDown(KeyCode.Mouse0))
					{
						tutorialPanel.Find("Context/Image5").gameObject.SetActive(false);
						tutorialTransitionTimer = TutorialTransitionTimer;
						tutorialStage = TutorialStage.Complete;
					}

					break;

				default:
					break;
			}
		}
		else if (tutorialTransitionTimer > 0.0f)
		{
			tutorialTransitionTimer -= Time.deltaTime;

			if (tutorialTransitionTimer < 0.0f)
				tutorialTransitionTimer = 0.0f;
		}

		// Level
		if (!levelCompleted)
		{
			// Picking and the quit pop-up work only once the tutorial is over.
			if (tutorialStage >= TutorialStage.Complete)
			{
				if (Input.GetKeyDown(KeyCode.Mouse0))
				{
					var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					var hit = Physics2D.Raycast(mousePosition, Vector3.back, float.MaxValue, LayerManager.PickingLayerMask);

					if (hit.collider != null)
					{
						// Only one object is controlled at a time: the previous pick is released
						// first, and a hit without a SceneObject leaves nothing picked.
						if (pickedObject != null)
						{
							pickedObject.DisableControls();
							pickedObject = null;
						}

						pickedObject = hit.collider.GetComponent<SceneObject>();

						if (pickedObject != null)
							pickedObject.EnableControls();
					}
				}

				// Escape releases the picked object's controls but keeps the reference; the same
				// key press also toggles the quit pop-up.
				if (Input.GetKeyDown(KeyCode.Escape) && pickedObject != null)
				{
					pickedObject.DisableControls();
				}

				if (Input.GetKeyDown(KeyCode.Escape))
				{
					if (!quitLevelPopUp.gameObject.activeInHierarchy)
						ShowQuitLevelPopUp();
					else
						HideQuitLevelPopUp();
				}
			}

			// Beam objects update from the third tutorial stage on: targets first, then sources,
			// then filters.
			if (tutorialStage >= TutorialStage.ThirdStage)
			{
				foreach (var target in targets)
					target.UpdateObject();

				foreach (var source in sources)
					source.UpdateObject();

				foreach (var filter in filters)
					filter.UpdateObject();

				// TrueForAll is true on an empty list, so a level with no targets completes on its
				// first update.
				if (targets.TrueForAll(target => target.activated))
					levelCompleted = true;
			}
		}
		else
		{
			// Counts the 2.5 second delay down to zero; after that the next-level pop-up is shown
			// again every frame.
			if (levelTransitionTimer > 0.0f)
			{
				levelTransitionTimer -= Time.deltaTime;

				if (levelTransitionTimer < 0.0f)
					levelTransitionTimer = 0.0f;
			}

			if (levelTransitionTimer == 0.0f)
				ShowNextLevelPopUp();
		}
	}

	// level manipulation

	public void ShowNextLevelPopUp()
	{
		nextLevelPopUp.gameObject.SetActive(true);
	}

	public void HideNextLevelPopUp()
	{
		// Closing this pop-up goes through MenuManager.Quit, which saves and exits the
		// application.
		SingletonManager<MenuManager>.Instance.Quit();
	}

	public void NextLevel()
	{
		// Asks the progress data for the level after the active scene, saves, then loads it at
		// once without a fade; MenuManager.StartLevel falls back to Home on an empty name from a
		// level scene.
		var nextLevelName = GameInformation.GetNextLevel(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		SaveGameInformation();

		SingletonManager<MenuManager>.Instance.StartLevel(nextLevelName, true);
	}

	public void ShowQuitLevelPopUp()
	{
		quitLevelPopUp.gameObject.SetActive(true);
	}

	public void HideQuitLevelPopUp()
	{
		quitLevelPopUp.gameObject.SetActive(false);
	}

	public void QuitLevel()
	{
		SaveGameInformation();

		// Saves first, then loads Home with force, so no fade runs.
		SingletonManager<MenuManager>.Instance.ShowHome(true);
	}

	// static

	public static void LoadGameInformation()
	{
		// The save file lives in Application.persistentDataPath, which stays writable where the
		// install folder is not; with no file a fresh GameInformation is built.
		if (File.Exists(Application.persistentDataPath + "/Transmission.json"))
		{
			// Reference preservation restores objects written once with $id and reused through
			// $ref as shared instances.
			using var reader = File.OpenText(Application.persistentDataPath + "/Transmission.json");

			var jsonSerializer = JsonSerializer.Create(new JsonSerializerSettings
			{
				Formatting = Formatting.Indented,
				TypeNameHandling = TypeNameHandling.None,
				NullValueHandling = NullValueHandling.Include,
				PreserveReferencesHandling = PreserveReferencesHandling.Objects,
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
			});

			GameInformation = (GameInformation)jsonSerializer.Deserialize(reader, typeof(GameInformation));
		}
		else
		{
			GameInformation = GameInformation.CreateGameInformation();
		}
	}

	public static void SaveGameInformation()
	{
		// CreateText overwrites any earlier save, and the using declaration closes the file when
		// the method returns; TypeNameHandling.All writes a $type entry for each object.
		using var writer = File.CreateText(Application.persistentDataPath + "/Transmission.json");

		var jsonSerializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			Formatting = Formatting.Indented,
			TypeNameHandling = TypeNameHandling.All,
			NullValueHandling = NullValueHandling.Include,
			PreserveReferencesHandling = PreserveReferencesHandling.Objects,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
		});

		jsonSerializer.Serialize(writer, GameInformation);
	}

	public static ComponentType LoadGameObject<ComponentType>(string prefabName) where ComponentType : Component
	{
		try
		{
			// Instantiates the prefab found under Resources/Prefabs and returns the requested
			// component; any failure is logged with the prefab name and thrown on.
			return LoadGameObject(prefabName).GetComponent<ComponentType>();
		}
		catch (Exception e)
		{
			Debug.LogError($"Error loading GameObject [{prefabName}]: {e.Message}");
			throw e;
		}
	}

	public static GameObject LoadGameObject(string prefabName)
	{
		try
		{
			return Instantiate(Resources.Load($"Prefabs/{prefabName}")) as GameObject;
		}
		catch (Exception e)
		{
			Debug.LogError($"Error loading GameObject [{prefabName}]: {e.Message}");
			throw e;
		}
	}

	public static Material LoadMaterial(string materialName)
	{
		try
		{
			// Resources.Load returns null for a missing asset, so callers get null here rather
			// than an exception.
			return Resources.Load<Material>($"Materials/{materialName}");
		}
		catch (Exception e)
		{
			Debug.LogError($"Error loading Material [{materialName}]: {e.Message}");
			throw e;
		}
	}

	public static Sprite LoadSprite(string spriteName)
	{
		try
		{
			// Sprites are looked up under Resources/Sprites; MenuManager passes Menu/ plus a
			// level's image name.
			return Resources.Load<Sprite>($"Sprites/{spriteName}");
		}
		catch (Exception e)
		{
			Debug.LogError($"Error loading Sprite [{spriteName}]: {e.Message}");
			throw e;
		}
	}

	public static AudioClip LoadAudioClip(string clipName)
	{
		try
		{
			// Clips are looked up by name under Resources/Sounds, with no file extension.
			return Resources.Load<AudioClip>($"Sounds/{clipName}");
		}
		catch (Exception e)
		{
			Debug.LogError($"Error loading AudioClip [{clipName}]: {e.Message}");
			throw e;
		}
	}
}
