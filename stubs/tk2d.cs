// Stand-in for the 2D toolkit's renderer parts (tk2dSprite, tk2dTextMesh, tk2dCamera): there is no
// renderer here, so they keep their values; a text mesh's committed text is what the host shows.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	/// <summary>The text as last committed: what the screen would show.</summary>
	public string committedText = "";

	public void Commit() { committedText = text; }
}

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 1920;
	public int nativeResolutionHeight = 1080;

	public void UpdateCameraMatrix() { }
}
