// Stand-in for the pad input plug-in (OuyaInput, and the older OuyaInputManager): pads are a
// device, so this keeps each player's sticks, triggers and buttons as the host feeds them, and
// whether a pad is plugged in. A press is "down" for one frame.
using System.Collections.Generic;
using UnityEngine;

public enum OuyaPlayer
{
	P01,
	P02
}

public enum OuyaButton
{
	O,
	A,
	LB,
	RB,
	DU,
	DD,
	START
}

public enum OuyaAxis
{
	LX,
	LY,
	RX,
	RY,
	LT,
	RT
}

public enum EditorWorkPlatform
{
	Windows
}

public static class OuyaInput
{
	static readonly HashSet<OuyaPlayer> plugged = new HashSet<OuyaPlayer>();
	static readonly Dictionary<(OuyaPlayer, OuyaButton), int> pressedFrame = new Dictionary<(OuyaPlayer, OuyaButton), int>();
	static readonly HashSet<(OuyaPlayer, OuyaButton)> held = new HashSet<(OuyaPlayer, OuyaButton)>();
	static readonly Dictionary<(OuyaPlayer, OuyaAxis), float> axes = new Dictionary<(OuyaPlayer, OuyaAxis), float>();

	public static void Reset()
	{
		plugged.Clear();
		pressedFrame.Clear();
		held.Clear();
		axes.Clear();
	}

	/// <summary>Host: plugs a player's pad in or out.</summary>
	public static void Plug(OuyaPlayer player, bool pluggedIn)
	{
		if (pluggedIn)
			plugged.Add(player);
		else
			plugged.Remove(player);
	}

	/// <summary>Host: the button goes down before the next frame and stays held until released.</summary>
	public static void Hold(OuyaButton button, OuyaPlayer player)
	{
		if (held.Add((player, button)))
			pressedFrame[(player, button)] = Time.frameCount + 1;
	}

	public static void Release(OuyaButton button, OuyaPlayer player) { held.Remove((player, button)); }

	/// <summary>Host: sets a stick axis (-1 to 1, up is positive) or a trigger (0 to 1).</summary>
	public static void SetAxis(OuyaAxis axis, OuyaPlayer player, float value) { axes[(player, axis)] = value; }

	public static void SetEditorPlatform(EditorWorkPlatform platform) { }

	public static void SetPlugCheckInterval(float seconds) { }

	public static void UpdateControllers() { }

	/// <summary>True when any pad is plugged in.</summary>
	public static bool GetControllerConnection() { return plugged.Count > 0; }

	public static bool GetButtonDown(OuyaButton button, OuyaPlayer player)
	{
		return pressedFrame.TryGetValue((player, button), out int frame) && frame == Time.frameCount;
	}

	public static float GetAxis(OuyaAxis axis, OuyaPlayer player)
	{
		return axes.TryGetValue((player, axis), out float value) ? value : 0;
	}
}

public static class OuyaInputManager
{
	/// <summary>The older call: a button of player 1's pad by name, read from the same pads.</summary>
	public static bool GetButtonDown(string button, OuyaSDK.OuyaPlayer player)
	{
		return OuyaInput.GetButtonDown((OuyaButton)System.Enum.Parse(typeof(OuyaButton), button), OuyaPlayer.P01);
	}
}
