/*
 * Pops an object in from zero scale after a delay with an overshooting sine ease. When goingOut is
 * set, it shrinks the object linearly to zero, then either destroys it or resets and deactivates
 * it for reuse.
 */
using UnityEngine;

public class BounceIn : MonoBehaviour {
	public bool goingIn = true;
	public bool goingOut = false;
	private float scale = 0;
	
	public float time = 0;
	public float timeIn = 2;
	public float timeOut = 2;
	
	public float delay = 0;
	private float originalDelay = 0;
	
	public float nativeScale = 1;
	
	public bool destroyedOnFinish = true;
	
	// Use this for initialization
	void Start () {
		gameObject.transform.localScale = Vector3.zero;
		originalDelay = delay;
	}
	
	// Update is called once per frame
	void Update () {
		delay -= Time.deltaTime;
		
		if(goingIn && delay <= 0)
		{
	        time += Time.deltaTime;
			
			// For t from 0 to 1, sin(2.4t) peaks at 1 near t=0.65 and ends at about 0.6755.
			// Dividing by 0.67546 lands the final scale at 1 with a peak of about 1.48.
			scale = Mathf.Sin((time / (timeIn)) * 2.4f);
			
			scale /= 0.67546f;
			
			if(time > timeIn)
			{
				goingIn = false;
				gameObject.transform.localScale = new Vector3(nativeScale,nativeScale,1);
				// The shrink counts down from timeOut, so it starts at full size.
				time = timeOut;
			}
			else
			{
		        gameObject.transform.localScale = new Vector3(scale * nativeScale,scale * nativeScale,1);
			}
		}
		
		else if(goingOut)
		{
	        time -= Time.deltaTime;
		
			scale = time / timeOut;
			
			if(time < 0)
			{
				goingOut = false;
				gameObject.transform.localScale = Vector3.zero;
				
				if(destroyedOnFinish)
				{
					Destroy(gameObject);
				}
				else
				{
					// Restores the starting state so reactivating the object replays the pop-in.
					time = 0;
					goingIn = true;
					scale = 0;
					delay = originalDelay;


                    gameObject.SetActive(false);
				}
			}
			else
			{
		        gameObject.transform.localScale = new Vector3(scale * nativeScale,scale * nativeScale,1);
			}
		}
	}
}
