/*
 * An expanding blast ring. Each physics step adds the current speed to the radius and multiplies
 * the speed by 0.8, and alpha follows the speed's fraction of its start. A 90000 force starts at
 * speed 22.5; alpha = ratio*1.1-0.1 reaches zero after about a dozen steps, and the ring is then
 * destroyed.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	private float currentRadius;
	private float startingRadius;
	private float naturalradius = 250;
	
	private float expandSpeed = 15;
	private float startingSpeed;
	private float alpha = 1;
	
	private tk2dSprite sprite;
	public float initialForce;
	
	// Use this for initialization
	void Start () 
	{
	    sprite = gameObject.GetComponentInChildren<tk2dSprite>();
		currentRadius = startingRadius;
		SetRadius(currentRadius);
		
		expandSpeed = initialForce * forceSpeedConversion;
		
		startingSpeed = expandSpeed;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(alpha <= 0 || expandSpeed < 0.1f)
		{
			Destroy(gameObject);
		}
	}
	
	void FixedUpdate()
	{
		SetRadius(currentRadius + expandSpeed);
		expandSpeed *= (float)0.8f;
	}
	
	public void SetStartingRadius(float r)
	{
		startingRadius = r;
	}
	
	public void SetRadius(float r)
	{
		currentRadius = r;
		
	    // A radius of 250 gives scale 1.
	    gameObject.transform.localScale = Vector3.one * (r / naturalradius);
		
		alpha = (expandSpeed / startingSpeed) * 1.1f - 0.1f;
		
		sprite.color = new Color(1,1,1,alpha);
	}
	
	float forceSpeedConversion = 0.00025f;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.name.StartsWith("Ball"))
		{
			Ball b = other.gameObject.GetComponent<Ball>();
			// Any touch makes both players drop the ball. This runs before the push below, so the
			// ball's mass is already back to 1.
			b.player1.LoseBall();
			b.player2.LoseBall();
			b.player1.explosionGrabPenaltyCountdown = 0.05f;
			b.player2.explosionGrabPenaltyCountdown = 0.05f;
		}
		
        if ((alpha > 0) && (other.gameObject.rigidbody != null) && (other.gameObject.rigidbody.mass > 0.1f))
		{
            // Dividing the speed by the conversion factor turns it back into force, so a fresh
            // 90000 blast pushes with 90000, fading as the ring slows.
            other.gameObject.rigidbody.AddForce((other.gameObject.transform.position - gameObject.transform.position).normalized * expandSpeed / forceSpeedConversion);
		}
	}
}
