/*
 * A shot that breaks grabs and pushes any non-kinematic body it passes through. It removes itself
 * 2 s after hitting a solid collider or once it is more than 5000 units from the origin.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	private bool wantToDie = false;
	private RoundInfo roundInfo;

	private float deathCountdown = 2f;
	// Use this for initialization
	void Start () {
        roundInfo = GameObject.Find("RoundInfo").GetComponent<RoundInfo>();

	}
	
	// Update is called once per frame
	void Update () {
		
		if(gameObject.transform.position.magnitude > 5000)
		{
			wantToDie = true;
		}
		
		if(wantToDie)
		{
			deathCountdown -= Time.deltaTime;
			if(deathCountdown < 0)
			{
				Destroy(gameObject);
			}
		}
	}
	
	void OnCollisionEnter(Collision collision)
    {
		wantToDie = true;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.rigidbody != null)
		{
			if(other.rigidbody.isKinematic == false)
			{
				if(other.gameObject.name.StartsWith("Ball"))
				{
					Ball b = other.gameObject.GetComponent<Ball>();
					b.ReleaseFromGrab();
				}
				
				if(other.gameObject.name.StartsWith("Bomber"))
				{
					Bomber b = other.gameObject.GetComponent<Bomber>();
					b.LoseBall();
					// Overrides the 0.05 s penalty that LoseBall sets, keeping the victim from
					// regrabbing for longer.
					b.explosionGrabPenaltyCountdown = 0.1f;
				}
				
				// The push is the bullet's velocity times 25.
				other.rigidbody.AddForce(gameObject.rigidbody.velocity * 25);
			}
		}
	}
}
