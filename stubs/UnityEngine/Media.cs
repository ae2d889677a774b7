// Stand-in for the game engine (UnityEngine): sound, rendering and GUI parts. There is no sound
// device, screen or renderer here, so these keep their state; plays are reported to the host and
// GUI labels kept where the host can show them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool playOnAwake;
		public bool isPlaying { get; private set; }
		internal bool woken;

		public void Play()
		{
			isPlaying = true;
			EngineHost.SoundPlayed?.Invoke(this);
		}

		/// <summary>Plays after a delay given in samples.</summary>
		public void Play(ulong delay) { Play(); }

		public void PlayDelayed(float seconds) { Play(); }

		public void PlayOneShot(AudioClip oneShot, float volumeScale) { EngineHost.SoundPlayed?.Invoke(this); }

		public void Stop() { isPlaying = false; }

		public void Pause() { isPlaying = false; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { }

		public Material(Material source) { colors = new Dictionary<string, Color>(source.colors); }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class TrailRenderer : Renderer
	{
		public float time;
		public float startWidth = 1;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public enum TextAnchor
	{
		MiddleCenter
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			normal.textColor = other.normal.textColor;
			alignment = other.alignment;
		}
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();

		/// <summary>Draws the window's contents at once and returns its rectangle.</summary>
		public static Rect Window(int id, Rect rect, WindowFunction function, string title)
		{
			function(id);
			return rect;
		}

		public static void Label(Rect rect, string text, GUIStyle style) { EngineHost.Labels.Add(text); }

		public static void DragWindow(Rect rect) { }
	}
}
