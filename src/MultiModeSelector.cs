/*
 * Slides a cursor between menu entries and starts a multiplayer match from the chosen one. Each
 * Update clamps up/down input to a target index of 0 or 1, moves the cursor toward that entry and
 * swaps highlights only once it arrives. Confirm switches to the entry's destination with a
 * first-to count of 1 or 3, provided free games remain or the full version is owned; back returns
 * to the menu.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class MultiModeSelector : MonoBehaviour
{
	#region Fields
	public List<MenuSelection> menuItems;

	private SceneManager sceneManager;

	private int currentItem;
	private int targetItem;
	private int minLevel;
	/// <summary>
	/// With maxLevel at 1 only menuItems[0] and [1] can be reached; any further entries in the list
	/// are never selected.
	/// </summary>
	private int maxLevel = 1;
	/// <summary>
	/// Units per second; at 60 fps the cursor moves 12.5 units a frame.
	/// </summary>
	private float moveSpeed = 750f;
	#endregion
	
	#region Unity Callbacks
	// Use this for initialization
	void Start () 
	{
		sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
		sceneManager.AIgame = (false);
		
		currentItem = minLevel;
		targetItem = minLevel;
		
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, menuItems[minLevel].gameObject.transform.position.y, -1);
	}
	
	// Update is called once per frame
	void Update () 
	{

		if (sceneManager.showingSellScreen)
			return;

		if (sceneManager.downInput() && !sceneManager.changingScenes())
		{
			targetItem += 1;
			
			// Clamping before the sound means pressing down on the last entry stays silent.
			if (targetItem > maxLevel)
				targetItem = maxLevel;
			else
				sceneManager.audio.menuChangeSelection.Play();
		}
				
		if (sceneManager.upInput() && !sceneManager.changingScenes())
		{
			targetItem -= 1;
			
			if (targetItem < minLevel)
				targetItem = minLevel;
			else
				sceneManager.audio.menuChangeSelection.Play();
		}
		
		
		if (gameObject.transform.position.y > menuItems[targetItem].transform.position.y )
		{			
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - (moveSpeed * Time.deltaTime), -1);
			
			// Overshoot check: once a step passes the entry, the cursor snaps exactly onto it, so
			// next frame neither comparison holds and movement stops.
			if (gameObject.transform.position.y < menuItems[targetItem].gameObject.transform.position.y)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x, menuItems[targetItem].gameObject.transform.position.y, -1);
				menuItems[currentItem].Lowlight();
				menuItems[targetItem].Highlight();
				currentItem = targetItem;
			}
		}
		else if (gameObject.transform.position.y < menuItems[targetItem].transform.position.y )
		{			
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + (moveSpeed * Time.deltaTime), -1);
			
			if (gameObject.transform.position.y > menuItems[targetItem].gameObject.transform.position.y)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x, menuItems[targetItem].gameObject.transform.position.y, -1);
				menuItems[currentItem].Lowlight();
				menuItems[targetItem].Highlight();
				currentItem = targetItem;
			}
		}
				
		if (sceneManager.continueInput() && !sceneManager.changingScenes())
        {
            // With neither condition met, confirm does nothing: no scene switch, sound or record
            // reset.
            if (sceneManager.multiplayerGamesPlayed < sceneManager.freeGamesBeforeLock || sceneManager.fullVersion)
            {
                sceneManager.SwitchScenes(menuItems[targetItem].destination, Color.white, 1, 1);
                if (targetItem == 0)
                {
                    sceneManager.firstToNum = 1;
		            GA.API.Design.NewEvent("SingleGameStarted");
                }
                else
                {
		            GA.API.Design.NewEvent("BestOfFiveStarted");
                    sceneManager.firstToNum = 3;
                }
                sceneManager.currentRecordPlayer1 = 0;
                sceneManager.currentRecordPlayer2 = 0;
                sceneManager.audio.menuSelect.Play();

                float currentTime = Time.realtimeSinceStartup;
                // A zero lastGameEndTime is taken as no game having ended yet, so no gap is
                // reported.
                if (sceneManager.lastGameEndTime != 0)
                {
                    GA.API.Design.NewEvent("SecondsBetweenGames", currentTime - sceneManager.lastGameEndTime);
                }
            }
        }
				
		if (sceneManager.backInput() && !sceneManager.changingScenes())
		{
			sceneManager.SwitchScenes("menu", Color.white, 1, 1);
			
		}
	}
	#endregion

}
