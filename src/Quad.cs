using UnityEngine;

/// <summary>
/// A flat quad whose color tints its renderer's material, such as the scene fade.
/// </summary>
public class Quad : MonoBehaviour
{
	public Color color
	{
		get { return GetComponent<Renderer>().material.color; }
		set { GetComponent<Renderer>().material.color = value; }
	}
}
