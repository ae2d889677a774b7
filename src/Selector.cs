/*
 * Drives the main menu's highlight bar. Up and down inputs move a target index clamped to 0..3, so
 * menuItems needs at least four entries. The bar slides toward that item's height each frame and
 * swaps the highlight when it arrives. Continue switches to the chosen item's scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class Selector : MonoBehaviour 
{
	public List<MenuSelection> menuItems;
	SceneManager sceneManager;
	
	public GameObject background;
	int currentItem = 0;
	int targetItem = 0;
	
	private float moveSpeed = 750;

	void Start ()
	{
		sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
	}

	void Update () 
	{
		if (sceneManager.downInput() && !sceneManager.changingScenes())
		{
			// The sound plays only when the index actually changes; presses past either end are
			// clamped silently.
			targetItem++;
			if (targetItem > 3)
				targetItem = 3;
			else
				sceneManager.audio.menuChangeSelection.Play();
		}
		
		if (sceneManager.upInput() && !sceneManager.changingScenes())
		{
			targetItem--;
			if (targetItem < 0)
				targetItem = 0;
			else
				sceneManager.audio.menuChangeSelection.Play();
		}

		// Moves at 750 units per second with z pinned to -1. When a step overshoots, the bar snaps
		// to the item and the highlight moves from currentItem to targetItem.
		if (gameObject.transform.position.y > menuItems[targetItem].transform.position.y)
		{
			gameObject.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y - moveSpeed * Time.deltaTime,-1);
			
			if (gameObject.transform.position.y < menuItems[targetItem].gameObject.transform.position.y)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x,menuItems[targetItem].gameObject.transform.position.y,-1);
				menuItems[currentItem].Lowlight();
				menuItems[targetItem].Highlight();
				currentItem = targetItem;
			}
		}
		else if (gameObject.transform.position.y < menuItems[targetItem].transform.position.y)
		{
			gameObject.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y + moveSpeed * Time.deltaTime,-1);
			
			if (gameObject.transform.position.y > menuItems[targetItem].gameObject.transform.position.y)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x,menuItems[targetItem].gameObject.transform.position.y,-1);
				menuItems[currentItem].Lowlight();
				menuItems[targetItem].Highlight();
				currentItem = targetItem;
			}
		}
		
		if (sceneManager.continueInput() && !sceneManager.changingScenes())
		{
			// The selection uses targetItem, so confirming mid-slide picks where the bar is
			// heading. Item 2 starts the tutorial against AI level 1.
			sceneManager.SwitchScenes(menuItems[targetItem].destination, Color.white, 1.5f, 1.5f);
			
			if (targetItem == 2)
			{
				sceneManager.isTutorial = true;
				sceneManager.preferredAILevel = 1;
			}
			else
				sceneManager.isTutorial = false;
				
			sceneManager.audio.menuSelect.Play();
		}
	}
}
