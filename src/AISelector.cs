/*
 * Runs the difficulty menu. Up and down input move a target index clamped to 1 through 3, and the
 * cursor glides vertically toward that entry at moveSpeed units per second. On arrival the
 * highlight swaps, and continue loads the entry's scene with the index stored as preferredAILevel.
 * Index 0 of menuItems is never selected. All input waits while the sell screen shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISelector : MonoBehaviour
{
    public List<MenuSelection> menuItems;
    private SceneManager sceneManager;
    private int currentItem;
    private int targetItem;
    private float moveSpeed = 750f;
	// Use this for initialization
	void Start () {
        sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManager>();
        sceneManager.AIgame = true;
        // Starts on item 1 and marks the coming game as an AI game.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, menuItems[1].gameObject.transform.position.y, -1);
        currentItem = 1;
        targetItem = 1;
	}
	
	// Update is called once per frame
	void Update () {
        if (sceneManager.showingSellScreen) {
            //don't do shit
        } else {
            if (sceneManager.downInput() && !sceneManager.changingScenes()) {
                targetItem ++;
                // Clamped at the last item; the sound plays only when the index actually moved.
                if (targetItem > 3) {
                    targetItem = 3;
                } else {
                    sceneManager.audio.menuChangeSelection.Play();
                }
            }
            if (sceneManager.upInput() && !sceneManager.changingScenes()) {
                targetItem --;
                if (targetItem < 1) {
                    targetItem = 1;
                } else {
                    sceneManager.audio.menuChangeSelection.Play();
                }
            }

            // When a step overshoots, the cursor snaps to the item's y, and only then does the
            // highlight move, so it lags until the cursor arrives.
            if (gameObject.transform.position.y > menuItems[targetItem].transform.position.y) {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - moveSpeed * Time.deltaTime, -1);
                if (gameObject.transform.position.y < menuItems[targetItem].gameObject.transform.position.y) {
                    gameObject.transform.position = new Vector3(gameObject.transform.position.x, menuItems[targetItem].gameObject.transform.position.y, -1);
                    menuItems[currentItem].Lowlight();
                    menuItems[targetItem].Highlight();
                    currentItem = targetItem;
                }
            } else if (gameObject.transform.position.y < menuItems[targetItem].transform.position.y) {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + moveSpeed * Time.deltaTime, -1);
                if (gameObject.transform.position.y > menuItems[targetItem].gameObject.transform.position.y) {
                    gameObject.transform.position = new Vector3(gameObject.transform.position.x, menuItems[targetItem].gameObject.transform.position.y, -1);
                    menuItems[currentItem].Lowlight();
                    menuItems[targetItem].Highlight();
                    currentItem = targetItem;
                }
            }

            if (sceneManager.continueInput() && !sceneManager.changingScenes()) {
                // Item 3 does nothing without the full version.
                if (targetItem == 3 && !sceneManager.fullVersion) {
                } else {
                    sceneManager.SwitchScenes(menuItems[targetItem].destination, Color.white, 1, 1);
                    // The menu index becomes the AI level that AI.Start passes to SetLevel.
                    sceneManager.preferredAILevel = targetItem;
                    sceneManager.audio.menuSelect.Play();
                    // Zero means no game has ended yet, so no gap is reported.
                    if (sceneManager.lastGameEndTime != 0) {
                        GA.API.Design.NewEvent("SecondsBetweenGames", (Time.realtimeSinceStartup - sceneManager.lastGameEndTime));
                    }
                }
            }

            if (sceneManager.backInput() && !sceneManager.changingScenes()) {
                sceneManager.SwitchScenes("menu", Color.white, 1, 1);
            }
        }
	}
}
