// The engine's part: scene files are not written, so this builds each scene that the game loads by
// name from the game's own classes, as the scene would hold them.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// World coordinates double as screen coordinates: the camera sits at (0, 0, -10) and
	/// ScreenToWorldPoint adds its position, so a click at (-4, -4) lands at (-4, -4, -10), whose z
	/// the 2D queries ignore.
	/// </summary>
	public static readonly Vector3 TorchPosition = new Vector3(-4, -4), TorchHandle = new Vector3(-4, -3), MirrorHandle = new Vector3(5.5f, -4.5f);

	public static void Build(string name)
	{
		// Every scene, levels included, gets a MenuManager with its canvas and black fade image; a
		// name that is neither a level nor the home scene gets nothing more.
		var menu = Menu(name);

		if (name.StartsWith("Level "))
			Level(name);
		else if (name == MenuManager.HomeScene)
		{
			var canvas = menu.transform.Find("Canvas");
			AddButton(canvas, "Play", menu.StartGame);
			AddButton(canvas, "Levels", () => menu.ShowLevels());
			AddButton(canvas, "Credits", () => menu.ShowCredits());
			AddButton(canvas, "Quit", menu.Quit);
		}
	}

	static MenuManager Menu(string name)
	{
		var menu = new GameObject("MenuManager");
		var canvas = Make("Canvas", menu.transform);
		Make("FadeOutBackground", canvas.transform).AddComponent<Image>().color = Color.black;

		if (name == MenuManager.LevelsScene)
			Make("Content", Make("Background", canvas.transform).transform);

		// MenuManager is added last because AddComponent wakes it at once, so its Awake already
		// finds Canvas and the children below it.
		return menu.AddComponent<MenuManager>();
	}

	/// <summary>
	/// One layout for every level: a torch pointing up, a mirror to the right of it, a monster above
	/// the mirror, and the board's walls around them.
	/// </summary>
	static void Level(string name)
	{
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

		var music = new GameObject("Music").AddComponent<AudioSource>();
		music.clip = SceneManager.LoadAudioClip("ScaryAccordion");
		music.Play();

		var root = new GameObject("SceneManager");
		var canvas = Make("Canvas", root.transform);

		// Only Level 1.1 has the tutorial panel, with its five images made hidden.
		if (name == "Level 1.1")
		{
			var context = Make("Context", Make("TutorialPanel", canvas.transform).transform);

			for (int i = 1; i <= 5; i++)
				Make("Image" + i, context.transform).AddComponent<Image>().gameObject.SetActive(false);
		}

		// Input is layer 8, outside both BeamCastingLayerMask (bits 0 to 3) and PickingLayerMask,
		// so raycasts with those masks skip the handles; OverlapPointAll, which takes every layer,
		// still finds them.
		int input = LayerMask.NameToLayer("Input");

		var torch = Make("Torch", root.transform, TorchPosition, Layer.Sources);
		torch.AddComponent<BoxCollider2D>();
		torch.AddComponent<SpriteRenderer>();
		torch.AddComponent<AudioSource>().clip = SceneManager.LoadAudioClip("ggj18flashlightclickon");
		Make("Handle", torch.transform, TorchHandle, (Layer)input).AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		// BeamSource and the input script come after the collider, renderer, sound and handle, so
		// their Awake sees these already in place.
		torch.AddComponent<BeamSource>();
		torch.AddComponent<TorchRotateInput>().rotationOffset = -90;

		// Turned 45° with a 2 by 0.2 box, the mirror spans x about 3.3 to 4.7 and y about -4.2 to
		// -2.8, crossing the line y = -4 on which the torch sits; the monster at (4, 3) is
		// straight above it.
		var mirror = Make("Mirror", root.transform, new Vector3(4, -3.5f), Layer.Filters);
		mirror.transform.rotation = Quaternion.Euler(0, 0, 45);
		mirror.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.2f);
		mirror.AddComponent<SpriteRenderer>();
		Make("Handle", mirror.transform, MirrorHandle, (Layer)input).AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		mirror.AddComponent<ReflectorFilter>().reflector = new ReflectorModifier();
		mirror.AddComponent<RotateInput>();

		var monster = Make("Monster", root.transform, new Vector3(4, 3), Layer.Targets);
		monster.AddComponent<BoxCollider2D>();
		monster.AddComponent<BeamTarget>();
		var animation = monster.AddComponent<MonsterAnimation>();
		animation.bodySpriteRenderer = Make("Body", monster.transform).AddComponent<SpriteRenderer>();
		animation.eyelidMidOpenSpriteRenderer = Make("EyelidMidOpen", monster.transform).AddComponent<SpriteRenderer>();
		animation.eyelidClosedSpriteRenderer = Make("EyelidClosed", monster.transform).AddComponent<SpriteRenderer>();
		animation.litEyelidMidOpenSprite = new Sprite { name = "LitEyelidMidOpen" };
		animation.litEyelidClosedSprite = new Sprite { name = "LitEyelidClosed" };
		var lit = Make("Lit", monster.transform).AddComponent<SpriteRenderer>();
		// The lit sprite starts fully transparent; Program reads its alpha after the target is
		// lit.
		lit.color = new Color(1, 1, 1, 0);
		animation.litMonsterSprites = new[] { lit };
		var baguette = Make("Baguette", monster.transform).AddComponent<Rigidbody2D>();
		baguette.bodyType = RigidbodyType2D.Kinematic;
		animation.baguettesRB = new[] { baguette };
		var eyes = Make("Eyes", monster.transform, new Vector3(4, 3.2f)).AddComponent<MonsterPupils>();
		eyes.pupil = Make("Pupil", eyes.transform, new Vector3(4, 3.2f)).transform;

		// The four walls enclose the board out to x = ±7.5 and y = ±6.5 at their outer edges, so a
		// ray cast inside meets one of them.
		foreach (var (x, y, width, height) in new[] { (0f, 6f, 15f, 1f), (0f, -6f, 15f, 1f), (-7f, 0f, 1f, 13f), (7f, 0f, 1f, 13f) })
			Make("Wall", root.transform, new Vector3(x, y), Layer.Board).AddComponent<BoxCollider2D>().size = new Vector2(width, height);

		Make("Background", root.transform).AddComponent<NoiseScroll>();

		// Added last so that its Awake finds the whole level below it.
		root.AddComponent<SceneManager>();
	}

	/// <summary>
	/// The parent is set before the position, so position is taken as a world point; objects made
	/// without a layer go on Board, but only those given a collider take part in raycasts.
	/// </summary>
	public static GameObject Make(string name, Transform parent, Vector3 position = default, Layer layer = Layer.Board)
	{
		var gameObject = new GameObject(name) { layer = (int)layer };
		gameObject.transform.SetParent(parent);
		gameObject.transform.position = position;
		return gameObject;
	}

	static void AddButton(Transform canvas, string name, System.Action onClick) =>
		Make(name, canvas).AddComponent<Button>().onClick.AddListener(onClick);
}
