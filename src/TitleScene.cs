/*
 * On the title screen, starts the menu music when the title music ends or continue is pressed,
 * then switches scenes 0.75 s later.
 */
using UnityEngine;

public class TitleScene : MonoBehaviour
{
	private SceneManager sceneManager;
	
	private float countdown = 1f;
	private bool switched = false;

    void Start()
    {
		sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
    }
	
	void Update()
	{
		if (!sceneManager.audio.music.isPlaying || sceneManager.continueInput())
		{
			// Dropping countdown to 0.75 makes this block run once, and the switched flag below
			// likewise makes the scene switch fire only once.
			if (!sceneManager.changingScenes() && countdown > 0.75f)
			{
				countdown = 0.75f;
				sceneManager.audio.music.clip = sceneManager.menuMusic;
				sceneManager.audio.music.Play(2646);
				sceneManager.audio.music.loop = true;
			}
		}
		// The countdown to the switch only runs once the menu music has started.
		if (countdown <= 0.75f)
			countdown -= Time.deltaTime;
		if (!switched && countdown < 0)
		{
			switched = true;
			sceneManager.SwitchScenes("playing", new Color(1,0.5f,0), 15, 0.5f);
		}
	}
}
