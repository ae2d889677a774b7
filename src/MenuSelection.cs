using UnityEngine;

/// <summary>
/// Menu entry the selector cursor moves between; destination is the scene name loaded when this
/// entry is chosen.
/// </summary>
public class MenuSelection : MonoBehaviour {

	public string destination;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Highlight()
	{
	}

	public void Lowlight()
	{
	}
}
