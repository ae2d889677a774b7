// The host's part of the scenes: engine scene files are not written, so this builds in code the
// objects each scene's scripts look up by name, tag or field, on a 1920x1080 field with y up.
// Art and sound are blank placeholders: empty sprites and text meshes, clips with a name only.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds every scene's objects in code. Start resets the engine, hands Build to it as the scene
/// builder and loads "base". Each later load calls Build with the scene's name.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The root objects of the scene being built. Root adds each one, Build wakes them all after
	/// the switch, and the next Build clears the list.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// So large that each wall's surface is nearly straight along an edge. For the bottom wall,
	/// centred at (960, -100000), the surface meets y = 0 at x = 960 and lies only about 4.6 units
	/// lower at x = 0 or x = 1920.
	/// </summary>
	const float wallRadius = 100000;

	/// <summary>Starts the engine from "base"; a named scene is then opened at once, as the editor would.</summary>
	public static void Start(string scene)
	{
		// The builder is put in place after the reset and before the first load, so "base" is
		// built by Build.
		EngineHost.Reset();
		EngineHost.SceneBuilder = Build;
		EngineHost.LoadScene("base");
		// With no name only "base" runs. A named scene is opened through the SceneManager object
		// that Base built.
		if (scene != null)
			Find<SceneManager>("SceneManager").SwitchScenes(scene, Color.white, 2, 2);
	}

	/// <summary>
	/// Looks the object up by name, then the component by type. The caller must name an object that
	/// exists in the current scene.
	/// </summary>
	public static T Find<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>Builds a scene with its roots inactive, then wakes them together, as a scene load does.</summary>
	public static void Build(string scene)
	{
		// Without this, the roots of the previous scene would be woken again.
		roots.Clear();
		// An unknown name builds nothing, so nothing is woken.
		switch (scene)
		{
			case "base": Base(); break;
			case "playing": Playing(); break;
			case "title": Root("Title").AddComponent<TitleScene>(); break;
			case "about": Root("About").AddComponent<AboutScene>(); break;
			case "menu": Menu(); break;
			case "matchmode": MatchMode(); break;
			case "ailevel": AILevel(); break;
			case "howtoplay": HowToPlay(); break;
		}
		// No root wakes before every object of the scene exists. Children wake with their roots,
		// since only roots are inactive.
		foreach (GameObject root in roots)
			root.SetActive(true);
	}

	/// <summary>
	/// Every scene object that is not a child goes through here: it starts inactive and is
	/// registered for Build to wake.
	/// </summary>
	static GameObject Root(string name, float x = 0, float y = 0)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		g.transform.position = new Vector3(x, y, 0);
		roots.Add(g);
		return g;
	}

	/// <summary>
	/// The offset is added to the parent's world position when the child is made. Children are not
	/// in roots.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.position = parent.transform.position + new Vector3(x, y, 0);
		return g;
	}

	/// <summary>
	/// Used for both sprites and text meshes, each on its own named child.
	/// </summary>
	static T Sprite<T>(GameObject parent, string name) where T : Component, new()
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// Every collider here is a sphere. The walls, balls and bombers are solid; the others are
	/// triggers.
	/// </summary>
	static Collider Sphere(GameObject g, float radius, bool trigger)
	{
		Collider c = g.AddComponent<Collider>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	static Rigidbody Body(GameObject g, float drag, bool kinematic)
	{
		Rigidbody r = g.AddComponent<Rigidbody>();
		r.drag = drag;
		r.isKinematic = kinematic;
		return r;
	}

	/// <summary>A renderer whose "_TintColor" starts at the given colour, for the menus' fades.</summary>
	static void Tint(GameObject g, Color tint)
	{
		// Show skips any object whose "_TintColor" alpha is 0.01 or less, so a tint with alpha 0
		// keeps its texts hidden until a fade raises it.
		g.AddComponent<Renderer>().material.SetColor("_TintColor", tint);
	}

	static void Base()
	{
		GameObject camera = Root("Camera", 0, 0);
		SceneManager sceneManager = Root("SceneManager").AddComponent<SceneManager>();
		AudioManager audio = sceneManager.gameObject.AddComponent<AudioManager>();
		// One AudioSource child per public field of AudioManager, with the child and its clip both
		// named after the field. A public field of any other type would make SetValue throw.
		foreach (FieldInfo field in typeof(AudioManager).GetFields())
		{
			AudioSource source = Child(sceneManager.gameObject, field.Name).AddComponent<AudioSource>();
			source.clip = new AudioClip(field.Name);
			field.SetValue(audio, source);
		}
		// Show finds this camera by the object name "Camera".
		sceneManager.camera = camera.AddComponent<tk2dCamera>();
		sceneManager.audio = audio;
		sceneManager.menuMusic = new AudioClip("menu music");
		sceneManager.firstPlayingMusic = new AudioClip("game music 1");
		sceneManager.playingMusic = new List<AudioClip> { new AudioClip("game music 2"), new AudioClip("game music 3") };
		sceneManager.waitingMusic = new List<AudioClip> { new AudioClip("waiting music 1"), new AudioClip("waiting music 2") };
		audio.music.clip = sceneManager.menuMusic;
		audio.music.loop = true;
		audio.music.playOnAwake = true;
		// The Renderer must come first, since Quad.color reads and writes that Renderer's
		// material.
		GameObject fade = Child(camera, "FadeQuad");
		fade.AddComponent<Renderer>();
		sceneManager.fadeOutQuad = fade.AddComponent<Quad>();
		// The scene's setting until a saved one is read: the safe zone is on, as the saved default says.
		sceneManager.safeZoneEnabled = true;
	}

	static void Playing()
	{
		// Prefabs: kept out of the scene, cloned by the scripts.
		GameObject explosion = EngineHost.NewPrefab("Explosion");
		Sprite<tk2dSprite>(explosion, "Sprite");
		Sphere(explosion, 250, true);
		explosion.AddComponent<Explosion>();

		GameObject bullet = EngineHost.NewPrefab("Bullet");
		Body(bullet, 0, false).mass = 4;
		Sphere(bullet, 8, true);
		bullet.AddComponent<Bullet>();

		GameObject mine = EngineHost.NewPrefab("ProxBomb");
		mine.tag = "mine";
		foreach (string part in new[] { "CoreSprite", "RingSprite", "CenterSprite" })
			Sprite<tk2dSprite>(mine, part);
		Sphere(mine, 60, true);
		mine.AddComponent<ProxBomb>().explosionPrefab = explosion;

		GameObject pickup = EngineHost.NewPrefab("Pickup");
		pickup.tag = "pickup";
		foreach (string part in new[] { "ProxSprite", "BoostSprite", "BlasterSprite", "ProxSpriteBG", "BoostSpriteBG", "BlasterSpriteBG" })
			Sprite<tk2dSprite>(pickup, part);
		Sphere(pickup, 40, true);
		pickup.AddComponent<Pickup>();

		GameObject triangle = EngineHost.NewPrefab("Triangle");
		triangle.AddComponent<Triangle>();

		GameObject ballPrefab = EngineHost.NewPrefab("Ball");
		Ball(ballPrefab);

		// The round, its texts and the field.
		RoundInfo round = Root("RoundInfo").AddComponent<RoundInfo>();
		// Goal looks up Score1 and Score2 by these names under RoundInfo, so they must not be
		// renamed.
		foreach (string text in new[] { "Score1", "Score2", "Timer", "Countdown", "TutorialText" })
			Tint(Sprite<tk2dTextMesh>(round.gameObject, text).gameObject, Color.white);
		round.pickupPrefab = pickup;
		round.ballPrefab = ballPrefab;

		GameObject bgFull = Root("BGFull");
		GameObject bgSafeZone = Root("BGSafeZone");
		Tint(bgFull, Color.white);
		Tint(bgSafeZone, Color.white);
		GameObject arena = Root("Arena");
		Tint(arena, Color.white);
		// The arena's walls: static spheres so large that their surfaces lie along the field's edges.
		foreach (Vector3 centre in new[] { new Vector3(960, -wallRadius), new Vector3(960, 1080 + wallRadius), new Vector3(-wallRadius, 540), new Vector3(1920 + wallRadius, 540) })
			Sphere(Child(arena, "Wall", centre.x, centre.y), wallRadius, false);
		Root("Spinner", 960, 540).AddComponent<Rotating>();
		Root("HUDPing").AddComponent<HUDPing>();
		GameObject hudSlot = Root("HudSlot");
		foreach (string part in new[] { "ProxSprite", "BoostSprite", "BlastSprite" })
			Sprite<tk2dSprite>(hudSlot, part);
		hudSlot.AddComponent<HudSlot>();

		StartingPoint start = Root("StartingPoint", 960, 540).AddComponent<StartingPoint>();
		start.sprite = Sprite<tk2dSprite>(start.gameObject, "Sprite");
		Sphere(start.gameObject, 100, true);
		round.startingPoint = start;

		GameObject ball = Root("Ball", 960, 540);
		round.ball = Ball(ball);
		Root("BallTracker", 960, 540);

		// The bombers start 300 units on either side of the centre (960, 540). An AI component is
		// added to both of them.
		round.player1 = Bomber("Bomber1", 1, 660, new Color(0, 1, 1), explosion, bullet, mine, ball);
		round.player2 = Bomber("Bomber2", 2, 1260, new Color(1, 0.38f, 1), explosion, bullet, mine, ball);
		// The links run both ways: each bomber's enemy is the other, and the ball knows both.
		round.player1.enemy = round.player2;
		round.player2.enemy = round.player1;
		round.ball.player1 = round.player1;
		round.ball.player2 = round.player2;
		// Prism1 is anchored at the top-left corner, Prism2 at the bottom-right and BallPrism at
		// the top-right.
		round.player1.prism = Prism("Prism1", round.player1.gameObject, triangle, 0, 1080);
		round.player2.prism = Prism("Prism2", round.player2.gameObject, triangle, 1920, 0);
		round.BallPrism = Prism("BallPrism", ball, triangle, 1920, 1080);

		// Team 1's goal is on the right, where player 1 scores and the AI defends.
		round.goal1 = Goal(round, 1, 1890, round.transform.Find("Score1"), round.transform.Find("Score2"));
		// Goal 2 stands at the left edge, and its own display is Score2.
		round.goal2 = Goal(round, 2, 30, round.transform.Find("Score2"), round.transform.Find("Score1"));

		// The menus.
		MainMenu menu = Root("MainMenu").AddComponent<MainMenu>();
		round.mainMenu = menu;
		GameObject slideDown = Child(menu.gameObject, "SlideDown", 0, 498);
		// World height 498 + 262 = 760, the height of each list's first item, so Show marks that
		// item with "> ".
		Tint(Child(slideDown, "SelectionHighlight", 960, 262), Color.white);
		Tint(Child(menu.gameObject, "Flag", 960, 832), Color.white);
		// At y = 2000 it is above the field's top at 1080, so Show leaves it out while it stays
		// there.
		Tint(Child(menu.gameObject, "Upsell", 960, 2000), Color.white);
		Tint(Child(menu.gameObject, "FadeOuts"), Color.white);
		menu.MainMenuOptions = Menu(slideDown, "MainMenuOptions", menu.mainMenuItems, "Multiplayer", "vs AI", "Tutorial", "Colours", "Purchase");
		menu.AIMenuOptions = Menu(slideDown, "AIMenuOptions", menu.AIMenuItems, "Easy", "Medium", "Hard", "Back");
		menu.PauseOptions = Menu(slideDown, "PauseOptions", menu.PauseMenuItems, "Continue", "Quit");
		menu.EndGameOptions = Menu(slideDown, "EndGameOptions", menu.EndGameMenuItems, "Rematch", "Quit");
		menu.PurchaseOptions = Menu(slideDown, "PurchaseOptions", menu.PurchaseMenuItems, "Purchase the full version", "Back");
		// The entries are filled into the menu's own item lists, in the order given here.
		menu.ColorSelectionOptions = Menu(slideDown, "ColorSelectionOptions", menu.ColorSelectionItems,
			"Safe zone on/off", "Cyan / Pink", "Teal / Orange", "Yellow / Purple", "Green / Blue", "Cyan / Red");
		menu.BGFull = bgFull;
		menu.BGSafeZone = bgSafeZone;

		Scoreboard scoreboard = Root("Scoreboard", 1260, 540).AddComponent<Scoreboard>();
		// An alpha of 0 keeps the scoreboard hidden until its tint is raised.
		Tint(scoreboard.gameObject, new Color(1, 1, 1, 0));
		scoreboard.roundInfo = round;
		scoreboard.headline = Text(scoreboard.gameObject, "Headline");
		scoreboard.player1Values = Text(scoreboard.gameObject, "Player1Values");
		scoreboard.player2Values = Text(scoreboard.gameObject, "Player2Values");
		scoreboard.recordLine = Text(scoreboard.gameObject, "RecordLine");
		scoreboard.player1Label = Text(scoreboard.gameObject, "Player1Label");
		scoreboard.player2Label = Text(scoreboard.gameObject, "Player2Label");
		round.Scoreboard = scoreboard.gameObject;
		menu.Scoreboard = scoreboard.gameObject;
	}

	static tk2dTextMesh Text(GameObject parent, string name)
	{
		GameObject g = Child(parent, name);
		// The tint is added before the text mesh and starts at alpha 0, so the text is hidden from
		// Show.
		Tint(g, new Color(1, 1, 1, 0));
		return g.AddComponent<tk2dTextMesh>();
	}

	/// <summary>A menu's items at distinct heights, each a text with a tint that starts hidden.</summary>
	static GameObject Menu(GameObject slideDown, string name, List<GameObject> items, params string[] labels)
	{
		// Each item's position is then set absolutely, so SlideDown's offset does not move the
		// items. The items are at y 760, 670, 580 and so on; item 2, for example, is at 760 - 180
		// = 580.
		GameObject options = Child(slideDown, name);
		for (int i = 0; i < labels.Length; i++)
		{
			tk2dTextMesh item = Text(options, labels[i]);
			item.transform.position = new Vector3(960, 760 - 90 * i, 0);
			item.text = labels[i];
			item.Commit();
			// The grey tint has alpha 0, so the items are hidden until a menu fades them in.
			item.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(.39f, .39f, .39f, 0));
			items.Add(item.gameObject);
		}
		return options;
	}

	static Ball Ball(GameObject g)
	{
		g.tag = "ball";
		// The ball's body is kinematic with drag 1.5, and its solid sphere has a radius of 23.
		Body(g, 1.5f, true);
		Sphere(g, 23, false);
		Ball ball = g.AddComponent<Ball>();
		ball.glowSprite = Sprite<tk2dSprite>(g, "GlowSprite");
		ball.darkSprite = Sprite<tk2dSprite>(g, "DarkSprite");
		Child(g, "Trail").AddComponent<TrailRenderer>().startWidth = 20;
		g.AddComponent<BounceIn>();
		return ball;
	}

	static Bomber Bomber(string name, int playerNum, float x, Color color, GameObject explosion, GameObject bullet, GameObject mine, GameObject ball)
	{
		// Both bombers stand at mid-height, y 540; only x and colour differ.
		GameObject g = Root(name, x, 540);
		Body(g, 15, false);
		Sphere(g, 33.75f, false);
		foreach (string part in new[] { "Sprite", "SpriteFill", "BoostSprite", "BlasterIcon", "ProxBombIcon", "BoostIcon" })
			Sprite<tk2dSprite>(g, part);
		Child(g, "Trail").AddComponent<TrailRenderer>();
		Bomber bomber = g.AddComponent<Bomber>();
		bomber.playerNum = playerNum;
		bomber.color = color;
		bomber.explosionPrefab = explosion;
		bomber.bulletPrefab = bullet;
		bomber.proxBombPrefab = mine;
		bomber.ball = ball;
		g.AddComponent<AI>();
		return bomber;
	}

	/// <summary>A prism of two rays anchored at a corner of the field, aimed at its target.</summary>
	static Prism Prism(string name, GameObject target, GameObject trianglePrefab, float cornerX, float cornerY)
	{
		Prism prism = Root(name).AddComponent<Prism>();
		prism.target = target;
		prism.TrianglePrefab = trianglePrefab;
		// The rays run toward the field's middle. For Prism2 at (1920, 0), along is -150, so its
		// triangles are anchored at (1920, 0)–(1770, 0) and (1770, 0)–(1620, 0).
		float along = cornerX > 960 ? -150 : 150;
		foreach (float offset in new[] { 0f, along })
		{
			Triangle t = Child(prism.gameObject, "Triangle").AddComponent<Triangle>();
			t.anchorVertices[0] = new Vector3(cornerX + offset, cornerY, 0);
			t.anchorVertices[1] = new Vector3(cornerX + offset + along, cornerY, 0);
		}
		return prism;
	}

	static Goal Goal(RoundInfo round, int team, float x, Transform display, Transform otherDisplay)
	{
		GameObject g = Root("Goal" + team, x, 540);
		Sprite<tk2dSprite>(g, "Sprite");
		// The goal's own trigger has a radius of 100. Its GoalZone child has a wider trigger of
		// 150, which carries the GoalCollider.
		Sphere(g, 100, true);
		GameObject zone = Child(g, "GoalZone");
		Sphere(zone, 150, true);
		zone.AddComponent<GoalCollider>();
		Goal goal = g.AddComponent<Goal>();
		goal.team = team;
		goal.roundInfo = round;
		goal.ball = round.ball;
		goal.player1 = round.player1;
		goal.player2 = round.player2;
		goal.startingPoint = round.startingPoint;
		// The displays are read from the Score objects that Playing built under RoundInfo.
		goal.display = display.GetComponent<tk2dTextMesh>();
		goal.otherdisplay = otherDisplay.GetComponent<tk2dTextMesh>();
		return goal;
	}

	/// <summary>
	/// A list of labelled entries, each naming the scene it opens, from the top down; the entry the
	/// cursor starts on is lit, the others dim.
	/// </summary>
	static List<MenuSelection> Entries(GameObject parent, string[] labels, int lit, params string[] destinations)
	{
		List<MenuSelection> entries = new List<MenuSelection>();
		// The count comes from destinations, so labels must have at least as many entries.
		for (int i = 0; i < destinations.Length; i++)
		{
			// Entries stand 120 apart, from y = 700 down: 700, 580, 460, 340.
			MenuSelection entry = Root(labels[i], 960, 700 - 120 * i).AddComponent<MenuSelection>();
			entry.destination = destinations[i];
			// Both tints have alpha 0.5, above Show's 0.01 limit, so every entry is listed. Only
			// the lit one is brighter.
			Tint(entry.gameObject, i == lit ? new Color(.5f, .5f, .5f, .5f) : new Color(.39f, .39f, .39f, .5f));
			tk2dTextMesh text = entry.gameObject.AddComponent<tk2dTextMesh>();
			// The shown text names the destination, for example "vs AI (ailevel)".
			text.text = labels[i] + " (" + destinations[i] + ")";
			text.Commit();
			entries.Add(entry);
		}
		return entries;
	}

	static void Menu()
	{
		// The selector starts at y 700, the first entry's height, so Show marks "Multiplayer" at
		// first.
		Selector selector = Root("Selector", 760, 700).AddComponent<Selector>();
		selector.menuItems = Entries(selector.gameObject, new[] { "Multiplayer", "vs AI", "Tutorial", "About" }, 0, "matchmode", "ailevel", "howtoplay", "about");
		selector.background = Root("Background");
	}

	static void MatchMode()
	{
		MultiModeSelector selector = Root("MatchModeSelector", 760, 700).AddComponent<MultiModeSelector>();
		selector.menuItems = Entries(selector.gameObject, new[] { "Single game", "Best of five" }, 0, "playing", "playing");
	}

	static void AILevel()
	{
		AISelector selector = Root("AILevelSelector", 760, 700).AddComponent<AISelector>();
		// The selector starts at y 700, the height of "Choose a level", while the lit tint is on
		// "Easy" at y 580. All four entries open "playing".
		selector.menuItems = Entries(selector.gameObject, new[] { "Choose a level", "Easy", "Medium", "Hard" }, 1, "playing", "playing", "playing", "playing");
	}

	static void HowToPlay()
	{
		HowToPlayScene scene = Root("HowToPlay").AddComponent<HowToPlayScene>();
		// Three slides are added to scene.slides in order, each with 0.5 s in and out on its
		// TeeveeIn.
		for (int i = 1; i <= 3; i++)
		{
			GameObject slide = Child(scene.gameObject, "Slide" + i);
			slide.AddComponent<TeeveeIn>().timeIn = 0.5f;
			slide.GetComponent<TeeveeIn>().timeOut = 0.5f;
			tk2dTextMesh text = Sprite<tk2dTextMesh>(slide, "Text");
			text.text = "How to play, slide " + i;
			text.Commit();
			scene.slides.Add(slide);
		}
	}
}
