/*
 * Runs a squash-and-stretch scale animation. After the delay, x grows from 0 to 1 while y shrinks
 * toward 1, and goingOut plays the reverse before the object is destroyed or reset for reuse.
 */
using UnityEngine;

public class TeeveeIn : MonoBehaviour
{	
	float yScale = 100;
	float xScale;
	float time;

	public float delay;
	float originalDelay;
	
	public bool goingIn = true;
	public bool goingOut = false;
	
	public float timeIn = 2f;
	public float timeOut = 2f;
	public float nativeScale = 1f;
	
	public bool destroyedOnFinish = true;

	void Start () 
	{
		gameObject.transform.localScale = new Vector3(0,0,0);
		originalDelay = delay;
	}
	
	void Update () 
	{
		delay -= Time.deltaTime;
		
		if (goingIn && delay <= 0)
		{	
			time += Time.deltaTime;
			
			// With timeIn 2 and time 0.5, x is 0.25 and y is 4, each times nativeScale.
			yScale = timeIn/time;
			xScale = time/timeIn;
			
			if (time > timeIn)
			{
				goingIn = false;
				gameObject.transform.localScale = new Vector3(nativeScale,nativeScale,1);
				time = timeOut;
			}
			else
				gameObject.transform.localScale = new Vector3(xScale * nativeScale,yScale * nativeScale,1);
		}
		else if (goingOut)
		{
			time -= Time.deltaTime;
			
			yScale = time/timeOut;
			xScale = timeOut/time;
			
			if (time < 0)
			{
				goingOut = false;
				gameObject.transform.localScale = new Vector3(0,0,0);
				
				if (destroyedOnFinish)
					Destroy(gameObject);
				else
				{
					// Restores the state from Start and deactivates, so the next activation
					// replays the animation from its original delay.
					time = 0;
					goingIn = true;
					yScale = 100;
					xScale = 0;
					delay = originalDelay;
					gameObject.SetActive(false);
				}
			}
			else
				gameObject.transform.localScale = new Vector3(xScale * nativeScale,yScale * nativeScale,1);
		}
	}
}
