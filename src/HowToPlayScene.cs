/*
 * Steps through a slide sequence on player one's O button: Start hides every slide and shows the
 * first, and each accepted press sends the current slide out through its TeeveeIn and activates
 * the next, switching to the menu scene after the last.
 */
using UnityEngine;
using System.Collections.Generic;

public class HowToPlayScene : MonoBehaviour {
    private SceneManager sceneManager;
    public List<GameObject> slides = new List<GameObject>();
    private List<GameObject> mySlides;
    private int currentSlide = 0;

    public List<GameObject> altslides = new List<GameObject>();


	// Use this for initialization
	void Start () {
        sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
        foreach(GameObject o in slides)
        {
            o.SetActive(false);
        }
        foreach(GameObject o in altslides)
        {
            o.SetActive(false);
        }

        // mySlides refers to the same list as slides, and an empty list makes the next line throw.
        mySlides = slides;
        mySlides[0].SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
        // Past the last slide the menu switch is already requested, so later presses are ignored.
        if (currentSlide >= mySlides.Count)
        {
            return;
        }
        // Presses are ignored while the current slide is still coming in.
        if (OuyaInputManager.GetButtonDown("O", OuyaSDK.OuyaPlayer.player1) && !mySlides[currentSlide].gameObject.GetComponent<TeeveeIn>().goingIn)
        {
            mySlides[currentSlide].gameObject.GetComponent<TeeveeIn>().goingOut = true;
            currentSlide++;
            if(currentSlide >= mySlides.Count)
            {
                sceneManager.SwitchScenes("menu", Color.white, 1f, 1f);
            }
            else
            {
                mySlides[currentSlide].SetActive(true);
            }
        }
	}
}
