using UnityEngine;
using System.Collections;

public class HUDPing : MonoBehaviour
{
	public Rect startRect = new Rect(10, 10, 75, 50);
	public bool updateColor = true;
	public bool allowDrag = true;
	public float frequency = 0.5f;
	public int nbDecimal = 1;

	float accum = 0f;
	int frames = 0;
	Color color = Color.white;
	string sFPS = string.Empty;
	GUIStyle style;
	
	void Start()
	{
		StartCoroutine(FPS());
	}
	
	void Update()
	{
		// Adds this frame's rate in scaled frames per second, e.g. timeScale 1 and deltaTime 0.02
		// adds 50.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
	}
	
	IEnumerator FPS()
	{
		for(;;)
		{
			// Shows the mean frame time of the window just ended, green at 30 frames a second or
			// more, yellow above 10 and red below, then clears the sums every frequency seconds,
			// so they only cover the current window.
			if (frames > 0)
			{
				sFPS = (1000f * frames / accum).ToString("F" + nbDecimal);
				color = (accum / frames >= 30) ? Color.green : ((accum / frames > 10) ? Color.yellow : Color.red);
			}
			accum =0;
			frames = 0;

			yield return new WaitForSeconds(frequency);
		}
	}
	
	void OnGUI()
	{
		if (style == null)
		{
			// Built lazily here because GUI.skin can only be read inside OnGUI.
			style = new GUIStyle(GUI.skin.label);
			style.normal.textColor = Color.white;
			style.alignment = TextAnchor.MiddleCenter;
		}

		GUI.color = updateColor ? color : Color.white;
		// Storing the returned rect keeps the position the window was dragged to.
		startRect = GUI.Window(0, startRect, DoMyWindow, string.Empty);
	}
	
	void DoMyWindow(int windowID) 
	{
		GUI.Label(new Rect(0, 0, startRect.width, startRect.height), sFPS + " ms", style);
		if (allowDrag)
			GUI.DragWindow(new Rect(0,0, Screen.width, Screen.height));
	}
}
