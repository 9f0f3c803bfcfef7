using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Player;

// The engine stand-in is one world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test begins from NewGame's fresh state.
	/// </summary>
	public LevelTests() => NewGame();

	/// <summary>Opens a scene as MenuManager would; arrange runs once it is built, before it starts.</summary>
	public static Transform Open(string name, Action<Transform> arrange = null)
	{
		// Only names beginning with "Level " count as levels; for them arrange gets the
		// SceneManager's transform, for menus it gets null.
		bool level = name.StartsWith("Level ");
		MenuManager.CurrentScene = name;
		Load(name);
		arrange?.Invoke(level ? SceneManager.Instance.transform : null);
		// This frame starts the scene, so whatever arrange added is in place from the start; the
		// return is the SceneManager's transform for a level and the MenuManager's for a menu.
		Engine.Step(Frame);
		return level ? SceneManager.Instance.transform : MenuManager.Instance.transform;
	}

	/// <summary>
	/// Compares by the length of the difference: (0, 1) against (0.005, 1) passes, against (0.02,
	/// 1) fails.
	/// </summary>
	internal static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");

	static BeamSource Torch(Transform level) => level.GetComponentInChildren<BeamSource>();

	/// <summary>
	/// Reads "_Outline" from the renderer's property block; the tests expect 1 for the picked
	/// object and 0 otherwise.
	/// </summary>
	static float Outline(Component sceneObject)
	{
		var block = new MaterialPropertyBlock();
		sceneObject.GetComponent<SpriteRenderer>().GetPropertyBlock(block);
		return block.GetFloat("_Outline");
	}

	/// <summary>Turns the torch to the right, so that the mirror sends its beam into the monster.</summary>
	static Transform LitLevel(string name = "Level 1.2", Action<Transform> arrange = null)
	{
		var level = Open(name, arrange);
		// Euler(0, 0, -90) turns the torch's up from (0, 1) to (1, 0), so its beam leaves pointing
		// right.
		Torch(level).transform.rotation = Quaternion.Euler(0, 0, -90);
		Engine.Step(Frame);
		return level;
	}

	static GameObject AddFilter(Transform level, string kind)
	{
		// (-4, 0) lies on the untouched beam, which runs straight up x = -4, so the filter sits in
		// its path.
		var filter = Scenes.Make(kind, level, new Vector3(-4, 0), Layer.Filters);
		filter.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.2f);
		filter.AddComponent<SpriteRenderer>();
		switch (kind)
		{
			case "reflector":
				// At 45° the upward beam reflects to (1, 0): the normal is (-0.707, 0.707), and
				// (0, 1) - 2 × 0.707 × (-0.707, 0.707) = (1, 0).
				filter.transform.rotation = Quaternion.Euler(0, 0, 45);
				filter.AddComponent<ReflectorFilter>().reflector = new ReflectorModifier();
				break;
			case "refractor":
			case "total internal reflection":
				// The expected results fit Snell's law with refractiveIndex as the ratio: at 30°
				// with 0.5, sin t = 0.5 × sin 30° = 0.25; at 60° with 1.5, 1.5 × sin 60° ≈ 1.3
				// exceeds 1, so no refracted beam leaves and the beam is expected to end.
				filter.transform.rotation = Quaternion.Euler(0, 0, kind == "refractor" ? 30 : 60);
				filter.AddComponent<RefractorFilter>().refractor = new RefractorModifier { refractiveIndex = kind == "refractor" ? 0.5f : 1.5f };
				break;
			case "colour switch":
				// Switching the white beam to red gives a child of (1, 0, 0).
				filter.AddComponent<ColorFilter>().colorModifier = new ColorModifier { mode = ColorModifier.MODE.COLORSWITCH, targetColor = Color.red };
				break;
			case "colour mask":
				// Keeping only red and blue turns white into (1, 0, 1).
				filter.AddComponent<ColorFilter>().colorModifier = new ColorModifier { mode = ColorModifier.MODE.COLORMASK, keepR = true, keepB = true };
				break;
			case "funnel":
				filter.transform.rotation = Quaternion.Euler(0, 0, -90);
				filter.AddComponent<FunnelFilter>().funnel = new FunnelModifier();
				break;
			case "block":
				// No modifier: this filter only stops the beam.
				filter.AddComponent<BlockFilter>();
				break;
		}
		return filter;
	}

	[Fact]
	public void Beam_IsCastFromTheTorchEdgeAndDrawnOnePastTheWall()
	{
		// With nothing in its way the torch's beam is one line of three points from (-4, -3.5) up
		// to (-4, 6.5), with no child beams.
		var beam = Torch(Open("Level 1.2")).GetComponentInChildren<Beam>();

		Assert.Equal(3, beam.lineRenderer.positionCount);
		Near(new Vector3(-4, -3.5f), beam.lineRenderer.GetPosition(0));
		Near(new Vector3(-4, 6.5f), beam.lineRenderer.GetPosition(2));
		Assert.Null(beam.children);
	}

	/// <summary>
	/// The numbers after the kind are the child's expected direction (x, y) and colour (r, g, b).
	/// </summary>
	[Theory]
	[InlineData("reflector", 1, 0, 1, 1, 1)]
	[InlineData("refractor", -0.268f, 0.964f, 1, 1, 1)]
	[InlineData("colour switch", 0, 1, 1, 0, 0)]
	[InlineData("colour mask", 0, 1, 1, 0, 1)]
	[InlineData("funnel", 1, 0, 1, 1, 1)]
	public void Filter_SendsAChildBeamOnAsItsKindSays(string kind, float x, float y, float r, float g, float b)
	{
		var torch = Torch(Open("Level 1.2", level => AddFilter(level, kind)));
		Wait(0.1f);

		var beams = torch.GetComponentsInChildren<Beam>();
		Assert.Equal(2, beams.Length);
		// The torch's own beam is depth 0, so its one child is at depth 1.
		var child = beams.Single(beam => beam.depth == 1);
		// For the refractor, t ≈ 14.5° from a normal leaning 30° left gives 15.5° left of up:
		// (-sin 15.5°, cos 15.5°) = (-0.268, 0.964).
		Near(new Vector3(x, y), child.transform.up);
		Assert.Equal((r, g, b), (child.color.r, child.color.g, child.color.b));
		if (kind == "funnel") Near(new Vector3(-3, 0), child.origin);
	}

	[Theory]
	[InlineData("block")]
	[InlineData("total internal reflection")]
	public void Filter_EndsTheBeam(string kind)
	{
		var torch = Torch(Open("Level 1.2", level => AddFilter(level, kind)));

		Assert.Single(torch.GetComponentsInChildren<Beam>());
		// The end point lies between y = -0.5 and 0, at the filter centred on y = 0, instead of at
		// 6.5.
		Assert.InRange(torch.GetComponentInChildren<Beam>().lineRenderer.GetPosition(2).y, -0.5f, 0);
	}

	[Fact]
	public void Filter_ChainStopsPastDepth100()
	{
		var torch = Torch(Open("Level 1.2", level =>
		{
			// The first funnel sends the beam right; the second, at the origin and turned 90°,
			// faces it, so beams pass between them until the depth limit.
			AddFilter(level, "funnel");
			var back = AddFilter(level, "funnel").transform;
			back.position = Vector3.zero;
			back.rotation = Quaternion.Euler(0, 0, 90);
		}));

		var beams = torch.GetComponentsInChildren<Beam>();
		// 102 beams are depths 0 to 101: the chain goes one level past 100 and then stops.
		Assert.Equal(102, beams.Length);
		Assert.Equal(101, beams.Max(beam => beam.depth));
	}

	[Fact]
	public void Target_LightsAndTheNextLevelPopUpFollows()
	{
		int changes = 0;
		// The handler is added before the scene's first frame, so it sees every change; lighting
		// once must raise exactly one.
		var level = LitLevel(arrange: l => l.GetComponentInChildren<BeamTarget>().onBeamTargetStateChanged += lit => changes++);

		Assert.True(level.GetComponentInChildren<BeamTarget>().activated);
		Assert.Equal(1, changes);
		Assert.True(SceneManager.Instance.levelCompleted);
		var popUp = level.Find("Canvas/NextLevelPopUp").gameObject;
		// The pop-up must still be hidden 2.4 s after the target lights and shown by 2.6 s.
		Wait(2.4f);
		Assert.False(popUp.activeSelf);
		Wait(0.2f);
		Assert.True(popUp.activeSelf);
	}

	[Fact]
	public void Level_IsNotCompleteWhileAnyTargetIsDark()
	{
		LitLevel(arrange: level =>
		{
			var dark = Scenes.Make("Dark", level, new Vector3(-6, 4), Layer.Targets);
			dark.AddComponent<BoxCollider2D>();
			dark.AddComponent<BeamTarget>();
		});

		Assert.False(SceneManager.Instance.levelCompleted);
	}

	[Fact]
	public void Picking_OutlinesTheObjectAndArrowKeysTurnIt()
	{
		var level = Open("Level 1.2");
		var torch = Torch(level);
		var mirror = level.GetComponentInChildren<ReflectorFilter>();

		// A click on the torch picks it; holding LeftArrow for 60 frames is then expected to turn
		// it 22.5° anticlockwise.
		ClickAt(Scenes.TorchPosition);
		Assert.Equal(1, Outline(torch));
		Input.SetKey(KeyCode.LeftArrow, true);
		for (int frame = 0; frame < 60; frame++) Engine.Step(Frame);
		Input.SetKey(KeyCode.LeftArrow, false);
		Near(Quaternion.Euler(0, 0, 22.5f) * Vector3.up, torch.transform.up);

		ClickAt(mirror.transform.position);
		// Picking the mirror drops the torch's outline, and Escape drops the mirror's.
		Assert.Equal((0f, 1f), (Outline(torch), Outline(mirror)));
		Press(KeyCode.Escape);
		Assert.Equal(0, Outline(mirror));
	}

	[Fact]
	public void Torch_OncePickedClicksAndPointsAtTheDraggedHandle()
	{
		var torch = Torch(Open("Level 1.2"));
		var aim = new Vector3(0, Scenes.TorchPosition.y);

		// Before the torch has been clicked, dragging its handle leaves it pointing up.
		Drag(Scenes.TorchHandle, aim);
		Near(Vector3.up, torch.transform.up);

		// After the click, which plays the click-on sound, the same drag turns the torch to point
		// right, toward aim.
		ClickAt(Scenes.TorchPosition);
		Assert.Equal("ggj18flashlightclickon", torch.GetComponent<AudioSource>().lastOneShot.name);
		Drag(Scenes.TorchHandle, aim);
		Near(Vector3.right, torch.transform.up);
	}

	[Fact]
	public void RotateInput_TurnsByTheCursorsChangeOfAngle()
	{
		var mirror = Open("Level 1.2").GetComponentInChildren<RotateInput>();

		// The mirror starts at 135° (45 + 90); 33.69° is atan(2 / 3) in degrees, the change of
		// cursor angle the test expects this drag to make.
		Drag(Scenes.MirrorHandle, new Vector3(4, -2));

		Near(Quaternion.Euler(0, 0, 45 + 90 + 33.69f) * Vector3.right, mirror.transform.right);
		Assert.True(mirror.audioSource.isPlaying);
		Assert.Equal("ggj18objectSelected", mirror.audioSource.clip.name);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(180)]
	public void DragInput_SlidesAlongItsRightAxisWithinItsMargins(float angle)
	{
		DragInput slider = null;
		Open("Level 1.2", level =>
		{
			// Turned 0° or 180°, the slider's right axis is +x or -x; the result must be the same
			// either way.
			var gameObject = Scenes.Make("Slider", level);
			gameObject.transform.rotation = Quaternion.Euler(0, 0, angle);
			// The handle sits at the slider's origin on the Input layer with a collider, where the
			// first drag starts.
			Scenes.Make("Handle", gameObject.transform, default, (Layer)LayerMask.NameToLayer("Input")).AddComponent<BoxCollider2D>();
			slider = gameObject.AddComponent<DragInput>();
		});

		// Only the part of the drag along the right axis counts: (1.5, 3) moves the slider to
		// (1.5, 0), and a drag toward x = 5 stops at x = 2.
		Drag(Vector3.zero, new Vector3(1.5f, 3));
		Near(new Vector3(1.5f, 0), slider.transform.position);
		Drag(new Vector3(1.5f, 0), new Vector3(5, 1));
		Near(new Vector3(2, 0), slider.transform.position);
	}

	[Fact]
	public void Tutorial_MovesOnByClicksAndTheSecondStageWantsTheTorch()
	{
		var level = Open("Level 1.1");
		var manager = SceneManager.Instance;
		var beam = Torch(level).GetComponentInChildren<Beam>();
		Assert.True(level.Find("Canvas/TutorialPanel/Context/Image1").gameObject.activeSelf);

		// Two clicks anywhere reach the second stage, where the beam is drawn with two points.
		ClickAt(Vector3.zero);
		ClickAt(Vector3.zero);
		Assert.Equal(SceneManager.TutorialStage.SecondStage, manager.tutorialStage);
		Assert.Equal(2, beam.lineRenderer.positionCount);

		// The second stage moves on only for a click on the torch; the beam then has three points,
		// and three more clicks finish the tutorial.
		ClickAt(Scenes.TorchPosition);
		Assert.Equal(SceneManager.TutorialStage.ThirdStage, manager.tutorialStage);
		Assert.Equal(3, beam.lineRenderer.positionCount);
		for (int stage = 3; stage <= 5; stage++) ClickAt(Vector3.zero);
		Assert.Equal(SceneManager.TutorialStage.Complete, manager.tutorialStage);
	}

	[Fact]
	public void Input_IsIgnoredBeforeTheTutorialEndsAndAfterTheLevelIsComplete()
	{
		// The same checks run on the tutorial level and on a completed level.
		foreach (var open in new Func<Transform>[] { () => Open("Level 1.1"), () => LitLevel() })
		{
			var level = open();
			var mirror = level.GetComponentInChildren<ReflectorFilter>();
			var right = mirror.transform.right;

			ClickAt(mirror.transform.position);
			Drag(Scenes.MirrorHandle, new Vector3(4, -2));

			Assert.Equal(0, Outline(mirror));
			Near(right, mirror.transform.right);
		}
	}

	[Fact]
	public void Escape_TogglesTheQuitPopUpWhoseButtonsHideItOrGoHome()
	{
		var popUp = Open("Level 1.2").Find("Canvas/QuitLevelPopUp");

		// Escape opens and closes the pop-up; No hides it.
		Press(KeyCode.Escape);
		Assert.True(popUp.gameObject.activeSelf);
		Press(KeyCode.Escape);
		Assert.False(popUp.gameObject.activeSelf);
		Press(KeyCode.Escape);
		popUp.Find("No").GetComponent<Button>().onClick.Invoke();
		Assert.False(popUp.gameObject.activeSelf);

		// Yes is invoked with the pop-up hidden by No, and still goes home and writes
		// Transmission.json.
		popUp.Find("Yes").GetComponent<Button>().onClick.Invoke();
		Wait(0.1f);
		Assert.Equal(MenuManager.HomeScene, Scene);
		Assert.True(File.Exists(Application.persistentDataPath + "/Transmission.json"));
	}

	[Theory]
	[InlineData("Level 1.2", "Level 2.1")]
	[InlineData("Level 2.2", MenuManager.HomeScene)]
	public void NextLevel_MarksTheLevelClearedSavesAndLoadsTheNext(string level, string next)
	{
		LitLevel(level);
		// 2.6 s covers the pop-up's delay checked in Target_LightsAndTheNextLevelPopUpFollows.
		Wait(2.6f);

		SceneManager.Instance.transform.Find("Canvas/NextLevelPopUp").GetComponent<Button>().onClick.Invoke();
		Wait(0.1f);

		Assert.Equal(next, Scene);
		Assert.Contains(SceneManager.GameInformation.blocks.SelectMany(b => b.levels), l => l.name == level && l.cleared);
	}

	[Fact]
	public void Monster_BlinksThenReactsToItsTarget()
	{
		var level = Open("Level 1.2");
		var monster = level.GetComponentInChildren<MonsterAnimation>();
		bool blinked = false;
		// Over 360 frames the half-open eyelid must show at least once.
		for (int frame = 0; frame < 360; frame++, Engine.Step(Frame)) blinked |= monster.eyelidMidOpenSpriteRenderer.enabled;
		Assert.True(blinked);

		Torch(level).transform.rotation = Quaternion.Euler(0, 0, -90);
		Engine.Step(Frame);
		Assert.Same(monster.litEyelidClosedSprite, monster.eyelidClosedSpriteRenderer.sprite);
		Assert.True(monster.audioSource.isPlaying);
		Assert.Equal("ggj18levelCompletedJingle", GameObject.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Single(a => a.gameObject.name == "Music").clip.name);
		// The body shows 1.5 s after lighting; by 2.1 s the lit sprites are fully opaque, the body
		// is hidden again and the first baguette falls under physics.
		Wait(1.5f);
		Assert.True(monster.bodySpriteRenderer.enabled);
		Wait(0.6f);
		Assert.Equal(1, monster.litMonsterSprites[0].color.a);
		Assert.False(monster.bodySpriteRenderer.enabled);
		Assert.Equal(RigidbodyType2D.Dynamic, monster.baguettesRB[0].bodyType);
	}

	[Fact]
	public void Pupils_FollowTheHeldCursorWithinRangeAndReturn()
	{
		var pupil = Open("Level 1.2").GetComponentInChildren<MonsterPupils>().pupil;

		// The cursor is held far off at (8, 3.2); after 6 s the pupil sits at (0.5, 0), its reach
		// that way, and returns to rest 6 s after release.
		Input.mousePosition = new Vector3(8, 3.2f);
		Input.SetKey(KeyCode.Mouse0, true);
		Wait(6);
		Near(new Vector3(0.5f, 0), pupil.localPosition);
		Input.SetKey(KeyCode.Mouse0, false);
		Wait(6);
		Near(Vector3.zero, pupil.localPosition);
	}

	[Fact]
	public void NoiseScroll_MovesUpEveryFrameAndWrapsPastThirty()
	{
		var background = Open("Level 1.2").GetComponentInChildren<NoiseScroll>().transform;
		background.position = new Vector3(2, 29.85f);

		// A one-second step moves it 0.1 up, to 29.95; the next frame takes it past 30 and back to
		// (0, 0), x included.
		Engine.Step(1);
		Near(new Vector3(2, 29.95f), background.position);
		Engine.Step(Frame);
		Near(Vector3.zero, background.position);
	}
}
