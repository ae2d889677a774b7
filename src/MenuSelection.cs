/*
 * Menu entry that stores a destination scene name and tweens its material's _TintColor between a
 * lighter grey when selected and a dimmer grey otherwise.
 */
using UnityEngine;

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
		// ignoretimescale lets the 0.1 second fade run even while game time is paused or scaled.
		iTween.ColorTo( gameObject, iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .5F, .5F, .5F, .5F ),
		                                        "time", 0.1f, "ignoretimescale", true ) );
	}

	public void Lowlight()
	{
		iTween.ColorTo( gameObject, iTween.Hash( "namedcolorvalue", "_TintColor", "color", new Color( .39F, .39F, .39F, .5F ),
		                                        "time", 0.1f, "ignoretimescale", true ) );
	}
}
