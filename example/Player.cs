// The engine's part: input as a player gives it, fed frame by frame to the engine stand-in.
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	public const float Frame = 1f / 60f;

	/// <summary>Builds scenes from Scenes.cs and saves progress in a new, empty data folder.</summary>
	public static void NewGame()
	{
		Engine.SceneBuilder = Scenes.Build;
		Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory("transmission-").FullName;
	}

	public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	public static void Wait(float seconds)
	{
		for (float time = 0; time < seconds; time += Frame)
			Engine.Step(Frame);
	}

	/// <summary>Loads a scene as the game would; it is built at the end of the frame and starts on the next.</summary>
	public static void Load(string sceneName)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
		Engine.Step(Frame);
	}

	public static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Step(Frame);
		Input.SetKey(key, false);
		Engine.Step(Frame);
	}

	public static void ClickAt(Vector3 position)
	{
		Input.mousePosition = position;
		Press(KeyCode.Mouse0);
		Wait(0.1f);
	}

	/// <summary>Holds the button down at one point, moves to another, and lets go.</summary>
	public static void Drag(Vector3 from, Vector3 to)
	{
		Input.mousePosition = from;
		Input.SetKey(KeyCode.Mouse0, true);
		Wait(0.1f);
		Input.mousePosition = to;
		Wait(0.1f);
		Input.SetKey(KeyCode.Mouse0, false);
		Wait(0.1f);
	}

	/// <summary>Clicks a button under the menu's canvas, and waits for the fade.</summary>
	public static void Click(string path)
	{
		MenuManager.Instance.transform.Find("Canvas/" + path).GetComponent<Button>().onClick.Invoke();
		Wait(0.5f);
	}
}
