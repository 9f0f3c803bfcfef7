// The example: the engine's part for one play-through. It builds the scenes (Scenes.cs), plays as a
// player would (Player.cs) and prints what the game's own objects then show.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Player;

// A fresh data folder, so that every run starts with fresh progress.
NewGame();
// Application.Quit here only raises quitting, so this flag is what the last line reports to show
// that the Quit button reached it.
bool quit = false;
Application.quitting += () => quit = true;

// Load steps the frame at whose end the home scene is built; the short wait then runs that scene's
// first Start and Update.
Load(MenuManager.HomeScene);
Wait(0.1f);
Console.WriteLine($"{Scene}: buttons {string.Join(", ", MenuManager.Instance.transform.Find("Canvas").GetComponentsInChildren<Button>().Select(b => b.gameObject.name))}");

// Click invokes the button's listener directly and then waits half a second, so
// SceneManager.Instance is read only once the level has been built.
Click("Play");
var level = SceneManager.Instance;
Console.WriteLine($"Play -> {Scene}, tutorial stage {level.tutorialStage}");

var torch = level.GetComponentInChildren<BeamSource>();
// Five clicks through the tutorial: each image's visibility is read before its click, and only the
// second click lands on the torch at (-4, -4); the others hit the origin.
for (int stage = 1; stage <= 5; stage++)
{
	bool shown = level.transform.Find($"Canvas/TutorialPanel/Context/Image{stage}").gameObject.activeSelf;
	ClickAt(stage == 2 ? Scenes.TorchPosition : Vector3.zero);
	Console.WriteLine($"Tutorial image {stage} shown: {shown}; clicked {(stage == 2 ? "the torch" : "on")} -> stage {level.tutorialStage}");
}

// The renderer's property block can only be read by copying it into a fresh block.
var block = new MaterialPropertyBlock();
torch.GetComponent<SpriteRenderer>().GetPropertyBlock(block);
Console.WriteLine($"Torch picked: outline {block.GetFloat("_Outline")}, played {torch.GetComponent<AudioSource>().lastOneShot?.name}, beam towards {torch.transform.up}");

var target = level.GetComponentInChildren<BeamTarget>();
var monster = target.GetComponent<MonsterAnimation>();
// The drag runs from the handle, one unit above the torch, to (0, -4), level with the torch and to
// its right; the 45° mirror centred at (4, -3.5) spans y from about -4.2 to -2.8, so that line
// meets it.
Drag(Scenes.TorchHandle, new Vector3(0, Scenes.TorchPosition.y));
Console.WriteLine($"Torch handle dragged: torch points {torch.transform.up}");
foreach (var beam in torch.GetComponentsInChildren<Beam>())
{
	var line = beam.lineRenderer;
	Console.WriteLine($"  beam depth {beam.depth}: {string.Join(" -> ", Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i)))}");
}

Console.WriteLine($"Target lit: {target.activated}; level complete: {level.levelCompleted}");
Console.WriteLine($"Monster: eyelids {monster.eyelidClosedSpriteRenderer.sprite?.name}, cackling {monster.audioSource.isPlaying}, music now {GameObject.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().First(a => a.gameObject.name == "Music").clip.name}");
var popUp = level.transform.Find("Canvas/NextLevelPopUp").gameObject;
Wait(2f);
Console.WriteLine($"2 s later: body shown {monster.bodySpriteRenderer.enabled}, baguettes {monster.baguettesRB[0].bodyType}, lit sprite alpha {monster.litMonsterSprites[0].color.a}; next-level popup {popUp.activeSelf}");
Wait(0.6f);
Console.WriteLine($"2.5 s later: next-level popup {popUp.activeSelf}");

popUp.GetComponent<Button>().onClick.Invoke();
Wait(0.1f);
string saveFile = Application.persistentDataPath + "/Transmission.json";
// Searches the whole saved JSON for the first object named Level 1.1; First throws if the save
// holds none.
var saved = JObject.Parse(File.ReadAllText(saveFile)).Descendants().OfType<JObject>().First(o => (string)o["name"] == "Level 1.1");
Console.WriteLine($"Next: saved {saveFile}, Level 1.1 cleared: {saved["cleared"]}; now in {Scene}");

Press(KeyCode.Escape);
// Read again rather than reusing level, since the popup's button ran between and the scene printed
// above may be another one with its own objects.
var quitPopUp = SceneManager.Instance.transform.Find("Canvas/QuitLevelPopUp");
Console.WriteLine($"Escape: quit popup {quitPopUp.gameObject.activeSelf}");
quitPopUp.Find("Yes").GetComponent<Button>().onClick.Invoke();
Wait(0.1f);
Console.WriteLine($"Yes -> {Scene}");

Click("Levels");
var content = MenuManager.Instance.transform.Find("Canvas/Background/Content");
Console.WriteLine($"Levels -> {Scene}: buttons {string.Join(", ", content.GetComponentsInChildren<Image>().Select(i => i.sprite.name))}");
Press(KeyCode.Escape);
// Waits the same half second that Click allows before printing the scene.
Wait(0.5f);
Console.WriteLine($"Escape -> {Scene}");

Click("Quit");
Console.WriteLine($"Quit: game asked to quit {quit}");
