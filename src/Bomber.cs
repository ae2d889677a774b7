/*
 * A round participant that is pushed around by physics force from player input plus an AI
 * direction. It grabs the ball on contact and carries it pinned against its edge, sets off blasts
 * around itself, and holds one pickup at a time, spent as a mine, a shot or a timed speed boost.
 * Update reads input, animates the boost ring, sprite pulse and icons, and flags explosion
 * requests; FixedUpdate applies the force and carries out the flagged explosion. Usage counts and
 * timings go to the shared RoundInfo. Start must run before Reset or SetColor, because both use
 * sprites that Start caches.
 */
using UnityEngine;

public class Bomber : MonoBehaviour {
    [SerializeField]
    public int playerNum;
	
	/// <summary>
	/// Set from playerNum in Start: only 1 and 2 map to a controller, and any other value prints an
	/// error and leaves this at its default.
	/// </summary>
	OuyaPlayer myPlayer;
	
	[SerializeField]
	public GameObject ball;
	/// <summary>
	/// Set by OnCollisionEnter on a grab. Cleared by LetGoOfBall, LoseBall, Reset, and by
	/// FixedUpdate whenever the ball is kinematic.
	/// </summary>
	public bool grabbingball = false;
	private float grabAngle = 0;
	
	/// <summary>
	/// Explode fires only once this exceeds explosionDelay and then zeroes it, so there is at most
	/// one blast every half second.
	/// </summary>
	private float timeSinceLastExplosion = 0;
	private Vector3 grabbingOffset = Vector3.zero;
	private float explosionDelay = 0.5f;
	
	/// <summary>
	/// OnCollisionEnter refuses a grab while this is above zero. Releases set it to 0.05 s (0.1 s
	/// from a bullet hit). It keeps falling below zero harmlessly, since the test is &lt;= 0.
	/// </summary>
	public float explosionGrabPenaltyCountdown = 0;
	
	[SerializeField]
	public Bomber enemy;
	
	public GameObject explosionPrefab;
	public GameObject remoteBombPrefab;
	public GameObject bulletPrefab;
	public GameObject proxBombPrefab;
	
	public PickupType myPickup = PickupType.Empty;
	public float useItemInputThreshold = 0.75f;
	
	/// <summary>
	/// Seconds of boost left. Each boost used adds 2, so boosts stack, and Update clamps the value
	/// at zero.
	/// </summary>
	float speedBoostTimeLeft = 0;
	
	/// <summary>
	/// Realtime when the current item was taken, used to record how long the player waited before
	/// using it.
	/// </summary>
	public float pickupTime;
	
	public Vector3 MPinput = Vector3.zero;
	
	private RoundInfo roundInfo;
	
	private tk2dSprite sprite;
	private tk2dSprite spriteFill;
	
	private tk2dSprite boostSprite;
	
	private tk2dSprite proxBombIcon;
	private tk2dSprite blasterIcon;
	private tk2dSprite boostIcon;
	
	private float iconRotation = 0;
	
	public Prism prism;
	
	float speedBoostScale;
	float speedBoostTargetScale;
	
	private float speedBoostScaleDelta = 5f;
	
	/// <summary>
	/// Sprite pulse size: Explode sets it to 1.3, and Update shrinks it by 1 per second down to 1,
	/// so the pulse lasts 0.3 s.
	/// </summary>
	private float scale = 1;
	
	public Vector3 movementDir = Vector3.zero;
	/// <summary>
	/// Added to movementDir in FixedUpdate. Reset zeroes it.
	/// </summary>
	public Vector3 movementDirAI = Vector3.zero;
	
	public bool playerControlled = false;
	
	private float flickTime = 0;
	public bool exploding = false;
	
	/// <summary>
	/// Last non-zero left-stick direction, used by FireDirection as the aim fallback. It starts at
	/// zero, so firing before any movement gives a zero direction.
	/// </summary>
	Vector3 lastIndicatedDirection = Vector3.zero;
	
	/// <summary>
	/// Edge-detect flags: each input source reports a use once when it crosses its threshold, and
	/// re-arms only after it drops back below.
	/// </summary>
	private bool rightStickListening = true;
	private bool leftTriggerListening = true;
	private bool rightTriggerListening = true;
	
	private Vector3 lastMovementControlPosition = Vector3.zero;
	private Vector3 flickStartPosition = Vector3.zero;
	private Vector3 flickEndPosition = Vector3.zero;
	
	// 3 tutorial keeping track here
	private float tutMoved = 0;
	
	public Color color;
	
	private void Start () {
        // Children are looked up by these exact names, so each of them must exist under this
        // object.
        sprite = gameObject.transform.Find("Sprite").GetComponent<tk2dSprite>();
        spriteFill = gameObject.transform.Find("SpriteFill").GetComponent<tk2dSprite>();
        boostSprite = gameObject.transform.Find("BoostSprite").GetComponent<tk2dSprite>();

        roundInfo = GameObject.Find("RoundInfo").GetComponent<RoundInfo>();

        blasterIcon = gameObject.transform.Find("BlasterIcon").GetComponent<tk2dSprite>();
        proxBombIcon = gameObject.transform.Find("ProxBombIcon").GetComponent<tk2dSprite>();
        boostIcon = gameObject.transform.Find("BoostIcon").GetComponent<tk2dSprite>();

	    if(playerNum == 1)
		{
			myPlayer = OuyaPlayer.P01;
		}
		else if (playerNum == 2)
		{
			myPlayer = OuyaPlayer.P02;
		}
		else
		{
			print("ERROR: INVALID PLAYER NUM");
		}

		// Runs last because SetColor writes to the sprite cached above.
		SetColor(color);
	}
	
	/// <summary>
	/// Returns to an uncontrolled state with an empty slot and zeroed AI input, disabling AI and
	/// hiding all pickup icons.
	/// </summary>
	public void Reset()
	{
		grabbingball = false;
		speedBoostTimeLeft = 0;
		myPickup = PickupType.Empty;

		rigidbody.drag = 15f;
		playerControlled = false;
		
		GetComponent<AI>().AIIsOn = false;
		movementDirAI = Vector3.zero;

		tutMoved = 0f;

		proxBombIcon.color = new Color(0,0,0,0);
		blasterIcon.color = new Color(0,0,0,0);
		boostIcon.color = new Color(0,0,0,0);
	}
	
	public void SetColor(Color newColor)
	{
		color = newColor;
		sprite.color = color;
		prism.color = color;

        Material m = gameObject.transform.Find("Trail").GetComponent<TrailRenderer>().material;
        // The trail takes the average of the player colour and dark grey with alpha 1. For
        // example, red (1,0,0,1) becomes (0.625,0.125,0.125,1).
        m.color = (color + new Color(0.25f, 0.25f, 0.25f)) / 2;
        m.SetColor("_TintColor", (color + new Color(0.25f, 0.25f, 0.25f)) / 2);
	}
	// Update is called once per frame
	void Update () {
		
		timeSinceLastExplosion += Time.deltaTime;
		explosionGrabPenaltyCountdown -= Time.deltaTime;
		
		speedBoostTimeLeft -= Time.deltaTime;
		
		
		
		// Ring target size is 1.1 at base, +0.4 while carrying, and +(t*0.5+1) while boost time t
		// is left. A fresh 2 s boost without the ball gives 1.1+2 = 3.1.
		speedBoostTargetScale = 1.1f;
		
		if(grabbingball) { speedBoostTargetScale += 0.4f; }
		if(speedBoostTimeLeft < 0)
		{
			speedBoostTimeLeft = 0;
		}
		else if(speedBoostTimeLeft > 0)
		{
            speedBoostTargetScale += (speedBoostTimeLeft * 0.5f + 1);
		}
		
		speedBoostScale = Mathf.MoveTowards(speedBoostScale,speedBoostTargetScale,speedBoostScaleDelta * Time.deltaTime);
		
		boostSprite.transform.localScale = new Vector3(speedBoostScale,speedBoostScale,speedBoostScale);
		// Up to 1.25 the ring fades in linearly: 1.1 gives alpha 0 and 1.175 gives 0.5. Above that
		// it is fully opaque, which includes the whole time the ball is carried.
		if(speedBoostScale <= 1.25f)
		{
			boostSprite.color = new Color(1,1,1,(speedBoostScale - 1.1f) / 0.15f);
		}
		else
		{
			BeginSpeedBoostEffect();
		}
		
		scale -= Time.deltaTime;
		if(scale < 1){	scale = 1;	}
		transform.Find("Sprite").transform.localScale = new Vector3(scale,scale,scale);
		transform.Find("SpriteFill").transform.localScale = new Vector3(scale,scale,scale);

		// useItemInput is evaluated only while an item is held, so its edge flags stay frozen
		// while the slot is empty.
		if(myPickup != PickupType.Empty)
		{			
			if(playerControlled && useItemInput())
			{
				DropOff(FireDirection());
			}
		}
		
		movementDir = GetCorrectedLeftStickInput();
		
		if(movementDir != Vector3.zero)
		{
			lastIndicatedDirection = movementDir;
		}
		
		// Only a flag is set here; the blast itself runs in FixedUpdate. Requests are ignored
		// online, when uncontrolled, while paused, or while the collider is a trigger.
		if(!roundInfo.sceneManager.onlineMP && playerControlled && !roundInfo.paused)
		{
			if(!collider.isTrigger && explodeInput())
			{
				exploding = true;
			}
		}
		
		if(grabbingball)
		{			
			Vector3 toplayer = (gameObject.transform.position - ball.transform.position);
			Vector3 toplayerDir = toplayer.normalized;
			// The gap left beyond the two radii, 33.75 times own scale and 23 times ball scale.
			// Moving the ball distance+1 toward the player leaves the centres 1 unit closer than
			// the radii sum: at scale 1 the ball always ends 55.75 away (a ball at 80 moves
			// 24.25).
			float distance = toplayer.magnitude - 33.75f * gameObject.transform.localScale.x - 23 * ball.transform.localScale.x;
			ball.transform.position += toplayerDir * (distance + 1);
		}

		
		// Icons spin at 60 degrees per second.
		iconRotation += Time.deltaTime * 60;

		proxBombIcon.transform.eulerAngles = new Vector3(0, 0,iconRotation);
		boostIcon.transform.eulerAngles = new Vector3(0, 0,iconRotation);
		blasterIcon.transform.eulerAngles = new Vector3(0, 0,iconRotation);

	}
	
	
	
	void FixedUpdate ()
	{
		
		Vector3 totalMovementDir = movementDir + movementDirAI;
		
		// Base force 9000, times 1.2 while carrying and 1.625 while boosted; both together give
		// 17550.
		float coefficient = 9000f;
		
		if(grabbingball)
		{
			coefficient *= 1.2f;
		}
		
		if(speedBoostTimeLeft > 0)
		{
			coefficient *= 1.625f;
		}
		
		// Only inputs longer than 1 are shortened, so a partial stick push still gives partial
		// force.
		if(totalMovementDir.magnitude > 1)
		{
			totalMovementDir.Normalize();
		}
		
        rigidbody.AddForce(totalMovementDir * coefficient);
		
		// A kinematic ball cannot stay held, so the grab flag is dropped.
		if(ball.rigidbody.isKinematic)
		{
			grabbingball = false;
		}
		
		if(grabbingball)
		{
			// The ball's own velocity is zeroed, so only the pinning step in Update moves it.
			ball.rigidbody.velocity = (Vector3.zero);
		}
		
		if(exploding)
		{
			Explode();
			exploding = false;
		}
		
		// 5 tutorial keeping track here
		tutMoved += totalMovementDir.magnitude;
		if(tutMoved > 100)
		{
			roundInfo.RegisterTutorialEvent(TutorialPhase.MoveAround);
		}
	}
	
	void EndSpeedBoostEffect()
	{
		boostSprite.color = new Color(1,1,1,0);
	}
	
	void BeginSpeedBoostEffect()
	{
		boostSprite.color = new Color(1,1,1,1);
	}
	
	
	public void ShootInDirection(Vector3 dir)
	{
		dir = dir.normalized;
        roundInfo.sceneManager.audio.blasterFire.Play();

		// The shot is rotated so its local right axis points along dir; Atan2 turns the direction
		// into a z angle in degrees.
		GameObject temp = Instantiate(bulletPrefab,gameObject.transform.position,Quaternion.Euler(new Vector3(0,0,Mathf.Atan2(dir.y,dir.x) * Mathf.Rad2Deg))) as GameObject;
		// The shot ignores collisions with its shooter, so it does not hit them at spawn.
		Physics.IgnoreCollision(gameObject.collider,temp.collider);
		temp.rigidbody.AddForce(temp.transform.right * 200000f);
		myPickup = PickupType.Empty;
		roundInfo.numPickups--;
        roundInfo.RegisterTutorialEvent(TutorialPhase.UseBlaster);

		roundInfo.TimesTilBlasterUsed.Add(Time.realtimeSinceStartup - pickupTime);

		// Any playerNum other than 1 is counted as player 2, here and in Explode and DropOff.
		if(playerNum == 1)
		{
			roundInfo.player1BlastersUsed++;
		}
		else
		{
			roundInfo.player2BlastersUsed++;
		}
	}
	
	public void Explode()
	{

        if (timeSinceLastExplosion > explosionDelay)
        {
            if (playerNum == 1)
            {
                roundInfo.player1Explosions++;
            }
            else
            {
                roundInfo.player2Explosions++;
            }

            if (grabbingball)
            {
				//pushing the ball away to compensate for unity pointblank glitch
                Vector3 toplayer = (gameObject.transform.position - ball.transform.position);
                Vector3 toplayerDir = toplayer.normalized;
                // Moves the carried ball outward before release. At scale 1 it sits 55.75 away, so
                // distance = -12.25 and the move of -9.75 leaves it 65.5 (45+23-2.5) away.
                float distance = toplayer.magnitude - 45 * gameObject.transform.localScale.x - 23 * ball.transform.localScale.x;
                ball.transform.position += toplayerDir * (distance + 2.5f);
            }

            scale = 1.3f;

            // Releases the ball before spawning the blast, so its mass is back to 1 and collisions
            // are restored when the blast reaches it.
            LetGoOfBall();

            timeSinceLastExplosion = 0;
            GameObject temp = Instantiate(explosionPrefab, gameObject.transform.position, gameObject.transform.rotation) as GameObject;
            Physics.IgnoreCollision(collider, temp.collider);
            Explosion n = temp.GetComponent<Explosion>();
            // Starts at the body radius. Force 90000 gives the blast an expansion speed of 22.5
            // per step.
            n.SetStartingRadius(33.75f);
            n.initialForce = 90000f;

            roundInfo.sceneManager.audio.explode.Play();

            roundInfo.RegisterTutorialEvent(TutorialPhase.Explode);
        }
	}
	
	public void PickUp(Pickup p)
	{
		// When a held item is replaced, the old one is discarded, so the live pickup count drops
		// by one.
		if(myPickup != PickupType.Empty && p.type != PickupType.Empty)
		{
			roundInfo.numPickups--;
		}


        if (p != null)
        {
            if (p.type == PickupType.ProxBomb) {
                roundInfo.RegisterTutorialEvent(TutorialPhase.PickUpBomb);

                roundInfo.TimesTilProxBombPickup.Add(Time.realtimeSinceStartup - p.spawnTime);

                // Only the newest item's icon shows, in half-transparent black.
                proxBombIcon.color = new Color(0, 0, 0, 0.5f);
                boostIcon.color = new Color(0, 0, 0, 0);
                blasterIcon.color = new Color(0, 0, 0, 0);
            }
            else if (p.type == PickupType.Bullet) {
                roundInfo.RegisterTutorialEvent(TutorialPhase.PickUpBlaster);

                roundInfo.TimesTilBlasterPickup.Add(Time.realtimeSinceStartup - p.spawnTime);

                blasterIcon.color = new Color(0, 0, 0, 0.5f);
                proxBombIcon.color = new Color(0, 0, 0, 0);
                boostIcon.color = new Color(0, 0, 0, 0);
            }
            else if (p.type == PickupType.SpeedBoost) {
                roundInfo.RegisterTutorialEvent(TutorialPhase.PickUpSpeedBoost);

                roundInfo.TimesTilSpeedBoostPickup.Add(Time.realtimeSinceStartup - p.spawnTime);

                boostIcon.color = new Color(0, 0, 0, 0.5f);
                proxBombIcon.color = new Color(0, 0, 0, 0);
                blasterIcon.color = new Color(0, 0, 0, 0);
            }

            myPickup = p.type;

            pickupTime = Time.realtimeSinceStartup;

            roundInfo.sceneManager.audio.pickUp.Play();

            Destroy(p.gameObject);
        }
	}
	
	public void DropOff(Vector3 direction)
	{
		if(myPickup == PickupType.ProxBomb)
		{
            

            // LookRotation with forward as the view axis turns the mine's up axis toward
            // direction, and the mine is told to aim 20 units along it.
            GameObject temp = Instantiate(proxBombPrefab, gameObject.transform.position, Quaternion.LookRotation(Vector3.forward, direction)) as GameObject;
            myPickup = PickupType.Empty;
            roundInfo.numPickups--;
            ProxBomb proxBoomb = temp.GetComponent<ProxBomb>();

            proxBoomb.ballAimOffset = direction * 20;

            roundInfo.sceneManager.audio.mineSet.Play();

            roundInfo.RegisterTutorialEvent(TutorialPhase.DropBomb);

            roundInfo.TimesTilProxBombUsed.Add(Time.realtimeSinceStartup - pickupTime);


            if (playerNum == 1)
            {
                roundInfo.player1ProxBombsUsed++;
            }
            else
            {
                roundInfo.player2ProxBombsUsed++;
            }
            proxBombIcon.color = new Color(0, 0, 0, 0);
		}

		else if(myPickup == PickupType.Bullet)
		{
			// ShootInDirection itself clears the slot and updates the counters.
			ShootInDirection(direction);
			blasterIcon.color = new Color(0,0,0,0);
		}

		else if(myPickup == PickupType.SpeedBoost)
		{
            speedBoostTimeLeft += 2;
            myPickup = PickupType.Empty;
            roundInfo.numPickups--;
            roundInfo.sceneManager.audio.speedBoost.Play();
            roundInfo.RegisterTutorialEvent(TutorialPhase.UseSpeedBoost);
            roundInfo.TimesTilSpeedBoostUsed.Add(Time.realtimeSinceStartup - pickupTime);
			
			if(playerNum == 1) { roundInfo.player1SpeedBoostsUsed++; }
			else { roundInfo.player2SpeedBoostsUsed++; }
            boostIcon.color = new Color(0, 0, 0, 0);
		}

		else
		{
			// Reached when the slot is empty.
			print("wtferror");
		}
	}
	
	/// <summary>
	/// Checks the right stick, then RT, then LT; the first one newly past its threshold wins, and
	/// later flags skip their update that frame. Otherwise, player 1 on keyboard uses Fire2 while
	/// it is held, and others use a fresh RB or LB press.
	/// </summary>
	bool useItemInput()
	{
		if(GetCorrectedRightStickInput().magnitude > useItemInputThreshold)
		{
			if(rightStickListening)
			{
				rightStickListening = false;
				return true;
			}
		}
		else
		{
			rightStickListening = true;
		}
		
		if(OuyaInput.GetAxis(OuyaAxis.RT,myPlayer) > 0.5f)
		{
			if(rightTriggerListening)
			{
				
				rightTriggerListening = false;
				return true;
			}
		}
		else
		{
			rightTriggerListening = true;
		
		}
		
		if(OuyaInput.GetAxis(OuyaAxis.LT,myPlayer) > 0.5f)
		{
			if(leftTriggerListening)
			{
	
				leftTriggerListening = false;
				return true;
			}
		}
		else
		{
			leftTriggerListening = true;
		
		}
		
		if(roundInfo.sceneManager.inputStyle == InputScheme.KeyboardStyle && playerNum == 1)
		{
			return Input.GetButton("Fire2");
		}
		else
		{
			return OuyaInput.GetButtonDown(OuyaButton.RB,myPlayer) || OuyaInput.GetButtonDown(OuyaButton.LB,myPlayer);
		}
	}
	
	bool explodeInput()
	{
		if(roundInfo.sceneManager.inputStyle == InputScheme.KeyboardStyle && playerNum == 1)
		{
			// GetButton is true on every frame the key is held, so held Fire1 re-requests each
			// frame and Explode's half-second limit paces it.
			return Input.GetButton("Fire1");
		}
		else
		{
			
			return OuyaInput.GetButtonDown(OuyaButton.O,myPlayer);
		}
	}
	
	Vector3 FireDirection()
	{
		// Aims with the right stick when it is pushed past the use threshold and keyboard input is
		// off; otherwise uses the last movement direction.
		if(GetCorrectedRightStickInput().magnitude > useItemInputThreshold && roundInfo.sceneManager.inputStyle != InputScheme.KeyboardStyle)
		{
			return GetCorrectedRightStickInput().normalized;
		}
		else
		{
			return lastIndicatedDirection.normalized;
		}
	}
	
	/// <summary>
	/// Returns zero when uncontrolled or when the collider is a trigger. Player 1 on keyboard reads
	/// the Horizontal/Vertical axes.
	/// </summary>
	Vector3 GetCorrectedLeftStickInput()
	{
		Vector3 totalInput = Vector3.zero;
		
		if(playerControlled)
		{
			if(!collider.isTrigger)
			{
				if(roundInfo.sceneManager.inputStyle == InputScheme.KeyboardStyle && playerNum == 1)
				{
					totalInput = new Vector3(Input.GetAxis("Horizontal"),Input.GetAxis("Vertical"),0);
				}
				else
				{
					totalInput = new Vector3(OuyaInput.GetAxis(OuyaAxis.LX,myPlayer),OuyaInput.GetAxis(OuyaAxis.LY,myPlayer),0);
				}
			}
		}

		if(totalInput.magnitude > 1)
		{
			totalInput.Normalize();
		}
		
	    // Dead zone: magnitudes under 0.25 count as no input.
	    if(totalInput.magnitude < 0.25f)
		{
			return Vector3.zero;
		}
		
		// On OUYA hardware any push past the dead zone becomes full length.
		if(OuyaSDK.IsOUYA())
		{
			totalInput.Normalize();
			return totalInput;
		}
		
		
		// Rescales so the dead-zone edge maps to 0 and full tilt to 1: a magnitude of 0.625
		// becomes (0.625-0.25)/0.75 = 0.5.
		return (totalInput - (totalInput.normalized * 0.25f)) / (1f - 0.25f);
	}
	
	/// <summary>
	/// Always reads the controller axes, even for the keyboard player, with the same dead zone and
	/// rescale as the left stick.
	/// </summary>
	Vector3 GetCorrectedRightStickInput()
	{
		Vector3 totalInput = Vector3.zero;
		
		if(playerControlled)
		{
			totalInput = new Vector3(OuyaInput.GetAxis(OuyaAxis.RX,myPlayer),OuyaInput.GetAxis(OuyaAxis.RY,myPlayer),0);
		}

		if(totalInput.magnitude > 1)
		{
			totalInput.Normalize();
		}
		
	    if(totalInput.magnitude < 0.25f)
		{
			return Vector3.zero;
		}
		
		return (totalInput - (totalInput.normalized * 0.25f)) / (1f - 0.25f);
	}

	public void LetGoOfBall()
	{
		if(grabbingball)
		{
			// Undoes the grab: mass goes from 1000 back to 1, collisions return, and the ball
			// inherits fifteen times the bomber's velocity as force.
			ball.rigidbody.mass = 1;

            Physics.IgnoreCollision(gameObject.collider, ball.collider, false);
			ball.rigidbody.AddForce(gameObject.rigidbody.velocity * 15);
			grabbingball = false;
			explosionGrabPenaltyCountdown = 0.05f;
		}
	}
	
	public void LoseBall()
	{
		if(grabbingball)
		{
			ball.rigidbody.mass = 1;

            Physics.IgnoreCollision(gameObject.collider, ball.collider, false);
			ball.rigidbody.AddForce(gameObject.rigidbody.velocity * 15);
			grabbingball = false;
			// Unlike LetGoOfBall, this adds a 3500 push straight away from the bomber.
			ball.rigidbody.AddForce((ball.transform.position - gameObject.transform.position).normalized * 3500);

			explosionGrabPenaltyCountdown = 0.05f;
		}
	}
	
	void OnCollisionEnter(Collision c)
    {		
		if(c.other.name.StartsWith("Ball"))
		{
			Ball b = ball.GetComponent<Ball>();
			
			// The checks read the assigned ball field, while the velocity reset below acts on the
			// object that was hit.
			if(explosionGrabPenaltyCountdown <= 0 && !b.scored && !b.rigidbody.isKinematic
			&& !grabbingball)
			{
				c.other.rigidbody.velocity = Vector3.zero;
				
				grabbingball = true;
				
				// Grabbing steals the ball from the other player.
				enemy.LetGoOfBall();
				grabbingOffset = c.other.transform.position - gameObject.transform.position;
				grabAngle = Mathf.Atan2(grabbingOffset.y,grabbingOffset.x) * Mathf.Rad2Deg;
			
				// Collisions are ignored so the overlap kept by the pinning step does not bounce.
				// Mass 1000 makes the carried ball hard to shove.
				Physics.IgnoreCollision(collider, ball.collider);

                ball.rigidbody.mass = 1000;
		}
		}
		else if(c.other.name.StartsWith("Bomber"))
		{
			LetGoOfBall();
			
			// Both bombers get this callback, so only player 1 spawns the shared midpoint blast,
			// once per contact. It plays at 0.22 volume with no starting radius set.
			if(playerNum == 1)
			{
				GameObject temp = Instantiate(explosionPrefab,(gameObject.transform.position + c.other.transform.position) / 2f,gameObject.transform.rotation) as GameObject;
				Physics.IgnoreCollision(collider, temp.collider);
				Explosion n = temp.GetComponent<Explosion>();
				n.initialForce = 50000f;
				roundInfo.sceneManager.audio.explode.PlayOneShot(roundInfo.sceneManager.audio.explode.clip, 0.22f);
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.name.StartsWith("Pickup"))
		{
            // Pickups are taken only after the round has started.
            if (roundInfo.started)
            {
                PickUp(other.gameObject.GetComponent<Pickup>());
            }
		}
	}
}
