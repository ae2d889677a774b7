// The host's part at run time: it reports what the game does (scene loads, logs, analytics events,
// sounds) and turns typed commands into frames and input. No game rule lives here.
//   wait N                  run N frames of 1/60 s
//   press|hold|release KEY  (a press: one frame down, one up) Space (Fire1), Enter or Shift (Fire2), Back, Escape, Up, Down, Left, Right
//   padN plug|unplug        plug pad 1 or 2 in or out
//   padN press|hold|release BUTTON   O, A, LB, RB, DU, DD, START
//   padN axis AXIS VALUE    LX, LY, RX, RY (-1..1, up is positive), LT, RT (0..1)
//   console menu|pause|resume   the console's menu button and its pause and resume events
//   show                    the camera's size, texts on screen, GUI labels, bombers, balls, pickups and mines
using System;
using System.Linq;
using UnityEngine;

public class Host
{
	public const float FrameTime = 1f / 60;

	public bool Quit { get { return EngineHost.QuitRequested; } }

	public void Start(string scene)
	{
		EngineHost.SoundPlayed = source => EngineHost.Print("sound: " + source.name + (source.clip != null ? " (" + source.clip.name + ")" : ""));
		Scenes.Start(scene);
	}

	public void Wait(int frames)
	{
		for (int i = 0; i < frames && !Quit; i++)
			EngineHost.Frame(FrameTime);
	}

	/// <summary>Runs each line of a script of commands.</summary>
	public void Run(string script)
	{
		foreach (string line in script.Split('\n'))
			Execute(line);
	}

	public void Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		string verb = words[0].ToLowerInvariant();
		string second = words.Length > 1 ? words[1].ToLowerInvariant() : "";
		// The words each command needs, its own included; none for a command that is not known.
		int needed = verb switch
		{
			"wait" or "show" => 1,
			"console" or "press" or "hold" or "release" => 2,
			"pad1" or "pad2" => second == "axis" ? 4 : second == "plug" || second == "unplug" ? 2 : 3,
			_ => 0
		};
		if (words.Length < needed || needed == 0)
			EngineHost.Print((needed > 0 ? "a word is missing: " : "no such command: ") + line.Trim());
		else if (verb == "wait")
			Wait(words.Length > 1 ? int.Parse(words[1]) : 1);
		else if (verb == "show")
			Show();
		else if (verb == "console")
			Console(words[1]);
		else if (verb.StartsWith("pad"))
			Pad(verb == "pad2" ? OuyaPlayer.P02 : OuyaPlayer.P01, words);
		else
			Key(verb, words[1]);
	}

	void Key(string verb, string key)
	{
		string axis = null;
		float value = 0;
		switch (key.ToLowerInvariant())
		{
			case "space": key = "Fire1"; break;
			case "enter": case "shift": key = "Fire2"; break;
			case "up": axis = "Vertical"; value = 1; break;
			case "down": axis = "Vertical"; value = -1; break;
			case "left": axis = "Horizontal"; value = -1; break;
			case "right": axis = "Horizontal"; value = 1; break;
		}
		if (verb != "release")
		{
			if (axis != null)
				Input.SetAxis(axis, value);
			else
				Input.Hold(key);
		}
		if (verb == "press")
			Wait(1);
		if (verb != "hold")
		{
			if (axis != null)
				Input.SetAxis(axis, 0);
			else
				Input.Release(key);
		}
		if (verb == "press")
			Wait(1);
	}

	void Pad(OuyaPlayer player, string[] words)
	{
		string verb = words[1].ToLowerInvariant();
		if (verb == "plug" || verb == "unplug")
			OuyaInput.Plug(player, verb == "plug");
		else if (verb == "axis")
			OuyaInput.SetAxis(Enum.Parse<OuyaAxis>(words[2], true), player, float.Parse(words[3]));
		else
		{
			OuyaButton button = Enum.Parse<OuyaButton>(words[2], true);
			if (verb != "release")
				OuyaInput.Hold(button, player);
			if (verb == "press")
				Wait(1);
			if (verb != "hold")
				OuyaInput.Release(button, player);
			if (verb == "press")
				Wait(1);
		}
	}

	void Console(string what)
	{
		if (what == "menu")
			OuyaSDK.RaiseMenuButtonUp();
		else if (what == "pause")
			OuyaSDK.RaisePause();
		else
			OuyaSDK.RaiseResume();
	}

	/// <summary>
	/// Prints the camera's size, the visible texts (a faded-out, shrunk or off-screen one is not;
	/// "&gt;" marks the entry level with the menu's highlight or cursor), the GUI labels, and where
	/// the bombers (with their colours), balls, pickups and mines are.
	/// </summary>
	public void Show()
	{
		float[] cursors = EngineHost.ActiveObjects()
			.Where(g => g.name == "SelectionHighlight" || g.GetComponent<Selector>() != null || g.GetComponent<MultiModeSelector>() != null || g.GetComponent<AISelector>() != null)
			.Select(g => g.transform.position.y).ToArray();
		tk2dCamera camera = Scenes.Find<tk2dCamera>("Camera");
		Vector3 corner = camera.transform.position;
		EngineHost.Print("  camera: " + camera.nativeResolutionWidth + "x" + camera.nativeResolutionHeight);
		foreach (GameObject g in EngineHost.ActiveObjects())
		{
			tk2dTextMesh text = g.GetComponent<tk2dTextMesh>();
			Vector3 at = g.transform.position, scale = g.transform.localScale;
			if (text == null || text.committedText == "" || scale.x == 0 || scale.y == 0 || at.x < corner.x || at.y < corner.y ||
				at.x > corner.x + camera.nativeResolutionWidth || at.y > corner.y + camera.nativeResolutionHeight)
				continue;
			Renderer renderer = g.GetComponent<Renderer>();
			if (renderer != null && renderer.material.GetColor("_TintColor").a <= 0.01f)
				continue;
			bool marked = cursors.Any(y => Math.Abs(y - g.transform.position.y) < 1);
			EngineHost.Print((marked ? "> " : "  ") + g.name + ": " + text.committedText.Replace("\n", " / "));
		}
		foreach (string label in EngineHost.Labels)
			EngineHost.Print("  label: " + label);
		foreach (GameObject g in EngineHost.ActiveObjects().Where(o => o.name.StartsWith("Bomber") || o.tag == "ball" || o.tag == "pickup" || o.tag == "mine"))
		{
			Pickup pickup = g.GetComponent<Pickup>();
			Bomber bomber = g.GetComponent<Bomber>();
			string detail = pickup != null ? " " + pickup.type : bomber == null ? "" :
				" colour " + bomber.color + (bomber.myPickup != PickupType.Empty ? " holding " + bomber.myPickup : "") + (bomber.grabbingball ? " with the ball" : "");
			EngineHost.Print("  " + g.name + " at " + g.transform.position + detail);
		}
	}
}
