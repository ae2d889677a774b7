/*
 * Proximity mine that arms one second after it appears and then reacts to bombers and the ball. An
 * armed mine detonates at once for a bomber within 43.75 units. A non-kinematic ball triggers it
 * instead: the ball is released from any grab and pulled toward the mine each physics step until,
 * 0.4 seconds later, the mine spawns an explosion and destroys itself.
 */
using UnityEngine;

public class ProxBomb : MonoBehaviour 
{
	#region Fields
	
	public GameObject explosionPrefab;
	
	private bool armed;

	private tk2dSprite sprite;
	private tk2dSprite RingSprite;
	private tk2dSprite CenterSprite;

	private RoundInfo roundInfo;	

	private bool triggered;

	private bool detonated;

	private float armingTime = 1;
	private float triggeredTime = .4f;	
	
	public Vector3 ballAimOffset = new Vector3(20, 0, 0);
	
	private Ball ball;
	
	private float rotSpeed = 20;
	#endregion
	#region Unity Callbacks
	// Use this for initialization
	void Start () 
	{
		sprite = transform.Find("CoreSprite").GetComponent<tk2dSprite>();
		RingSprite = transform.Find("RingSprite").GetComponent<tk2dSprite>();
    CenterSprite = transform.Find("CenterSprite").GetComponent<tk2dSprite>();
		
		roundInfo = GameObject.Find("RoundInfo").GetComponent<RoundInfo>();
		
		

		// Mines placed with a z angle below 180 degrees spin their ring the opposite way.
		if (gameObject.transform.eulerAngles.z < 180)
			rotSpeed *= -1;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (armed)
		{
			if (triggered)
			{
				triggeredTime -= Time.deltaTime;
				
				if (triggeredTime <= 0)
				{
					Detonate();
				}
			}
			else
			{
				RingSprite.transform.eulerAngles = new Vector3(0, 0, RingSprite.transform.eulerAngles.z - (rotSpeed * Time.deltaTime));
								
			}
		}
		else
		{
			armingTime -= Time.deltaTime;
			
			if (armingTime <= 0)
			{
				armed = true;
				CenterSprite.color = Color.white;
				roundInfo.sceneManager.audio.mineArm.Play();
			}
		}
	}
	
	void FixedUpdate()
	{
		// Pulls toward the mine plus ballAimOffset, scaled by 200, while halving the ball's
		// velocity each physics step to damp its speed.
		if (armed && triggered && ball != null && !ball.isGrabbed() && !ball.rigidbody.isKinematic)
		{
			Vector3 dirv = gameObject.transform.position - ball.transform.position;
			dirv += ballAimOffset;
							
			ball.rigidbody.AddForce(dirv * 200);
			ball.rigidbody.velocity *= .5f;
		}
	}

	public void Detonate()
	{
		// Destroy only takes effect at the end of the frame, so a mine set off twice before then
		// explodes once.
		if (detonated)
			return;
		detonated = true;
		GameObject newExplosion = Instantiate(explosionPrefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
		
		
		Explosion explosionComp = newExplosion.GetComponent<Explosion>();

		explosionComp.SetStartingRadius(19f);
		explosionComp.initialForce = 110000;
		
				
		Destroy(gameObject);
	}
	

	void OnTriggerStay(Collider other)
	{
		// 735/16.8 is 43.75 units; a bomber inside the trigger but farther than that does not set
		// it off.
		if (armed && !detonated && other.name.StartsWith("Bomber") && Vector3.Distance(other.gameObject.transform.position, gameObject.transform.position) < 735f/16.8f) 
		{	
			Detonate();
			
			roundInfo.sceneManager.audio.explode.Play();
		}
		
		// Repeats the OnTriggerEnter check so a ball already inside the trigger when the mine arms
		// still triggers it.
		if (!triggered && armed && other.name.StartsWith("Ball") && !other.rigidbody.isKinematic)
		{
			ball = other.gameObject.GetComponent<Ball> ();
			
			
			triggered = true;
			
			roundInfo.sceneManager.audio.mineDetonate.Play();
			
			ball.ReleaseFromGrab();
			
		}
	}


	void OnTriggerEnter(Collider other)
	{
		if (!triggered && armed && other.name.StartsWith("Ball") && !other.rigidbody.isKinematic)
		{
			ball = other.gameObject.GetComponent<Ball>();
			
			triggered = true;

			roundInfo.sceneManager.audio.mineDetonate.Play();

			ball.ReleaseFromGrab();
		}
	}
	#endregion

}
