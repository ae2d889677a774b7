using UnityEngine;

/// <summary>
/// One ray of a Prism: a triangle from its two anchor vertices (world positions) to a roving
/// vertex, tinted by color. Its vertices and colour are kept in the mesh of its MeshFilter.
/// </summary>
public class Triangle : MonoBehaviour
{
	public Vector3[] anchorVertices = new Vector3[2];

	public float targetAlpha;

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
		filter.mesh.colors = new Color[] { tint, tint, tint };
		filter.mesh.triangles = new int[] { 0, 1, 2 };
	}
}
