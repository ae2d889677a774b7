using UnityEngine;

/// <summary>
/// One ray of a Prism: a triangle from its two anchor vertices (world positions) to a roving
/// vertex, tinted by color, whose alpha is drawn scaled by alphaScale. Its vertices and colour are
/// kept in the mesh of its MeshFilter.
/// </summary>
public class Triangle : MonoBehaviour
{
	public Vector3[] anchorVertices = new Vector3[2];

	public float targetAlpha;

	public float alphaScale = 1;

	private Color tint = Color.white;
	private Vector3 rovingVertex;

	public Color color
	{
		get { return tint; }
		set
		{
			tint = value;
			UpdateMesh();
		}
	}

	public void SetRovingVertex(Vector3 vertex)
	{
		rovingVertex = vertex;
		UpdateMesh();
	}

	void UpdateMesh()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();

		filter.mesh.vertices = new Vector3[] { anchorVertices[0], anchorVertices[1], rovingVertex };
		Color drawn = new Color(tint.r, tint.g, tint.b, tint.a * alphaScale);
		filter.mesh.colors = new Color[] { drawn, drawn, drawn };
		filter.mesh.triangles = new int[] { 0, 1, 2 };
	}
}
