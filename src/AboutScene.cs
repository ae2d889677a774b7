using UnityEngine;

/// <summary>
/// About screen; back or continue returns to the main menu.
/// </summary>
public class AboutScene : MonoBehaviour
{
    private SceneManager sceneManager;

	// Use this for initialization
	void Start () {
        sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
	}
	
	// Update is called once per frame
	void Update () {
        if (sceneManager.backInput() || sceneManager.continueInput()) {
            if (!sceneManager.changingScenes()) {
                sceneManager.SwitchScenes("menu", Color.white, 1, 1);
            }
        }
	}
}
