/*
 * A goal trigger. The ball entering scores for team and starts a 3 s countdown; the goal flashes,
 * a new ball is spawned once, and at zero both players release the ball, the flags reset and the
 * ball becomes non-kinematic again.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
	public RoundInfo roundInfo;
	public Ball ball;
	
	private bool scored = false;
	private bool respawnedBall = false;
	
	
	private tk2dSprite sprite;
	
	private Color nativecolor;
	private Color enemycolor;
	private Color displaycolor;
	private Color brightColor;
	
	public int team;
	
	private float countdown = 3;
	
	public Bomber player1;
	public Bomber player2;
	
	public StartingPoint startingPoint;
	
	public tk2dTextMesh display;
	public tk2dTextMesh otherdisplay;
	
	// Use this for initialization
	void Start () {
		sprite = transform.Find("Sprite").GetComponent<tk2dSprite>();
		
		SetColors();
	}
	
	public void SetColors()
	{
		if(team == 1)
		{
			// Team 1's goal is drawn in player 2's colour, and the score text uses the opposing
			// colour.
			nativecolor = player2.color;
			enemycolor = player1.color;
		}
		else
		{
			nativecolor = player1.color;
			enemycolor = player2.color;
		}
		
		sprite.color = nativecolor;
		
		brightColor = Color.white;
		
		// The enemy colour averaged with mid-grey.
		displaycolor = (enemycolor + new Color(0.5f,0.5f,0.5f)) / 2;
		
		display.color = displaycolor;
		display.Commit();
	}
	
	// Update is called once per frame
	void Update () {
		if(scored)
		{
			if(!respawnedBall)
			{
				roundInfo.SpawnNewBall(ball);
				respawnedBall = true;
			}
			countdown -= Time.deltaTime;
			
			// Bright for the first 0.1 s of each 0.2 s cycle, giving 15 flashes over 3 s.
			if(Mathf.Repeat(countdown,0.2f) < 0.1f)
			{
				sprite.color = brightColor;
				display.color = Color.white;
				display.Commit();
			}
			else
			{
				sprite.color = nativecolor;
				display.color = displaycolor;
				display.Commit();
			}
			
			if(countdown <= 0)
			{
				player1.LetGoOfBall();
				player2.LetGoOfBall();
				
				countdown = 3;
				scored = false;
				ball.scored = false;
				respawnedBall = false;
				sprite.color = nativecolor;
				
				display.color = displaycolor;
				display.Commit();
				
				startingPoint.activated = false;
				
				ball.rigidbody.isKinematic = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.name.StartsWith("Ball"))
		{
            // Entries after time runs out, or during a countdown, are ignored, so no goal is
            // scored twice.
            if (roundInfo.secondsLeftInRound <= 0 || scored)
			{
				return;
			}
			
			ball.rigidbody.drag = 20;
			ball.scored = true;
			
			scored = true;
			
			// Passes the countdown on as the wait until the next ball appears.
			roundInfo.timeTilNextBallPops = countdown;
			
			player1.LetGoOfBall();
			player2.LetGoOfBall();
			
			roundInfo.ScoreGoal(team);
			
			startingPoint.activated = true;
			
			roundInfo.sceneManager.audio.goal.Play();
			
			iTween.ScaleFrom(display.gameObject,iTween.Hash(
				"scale",new Vector3(1.5f,1.5f,1.5f),
				"time",(float)2.75,
				"easetype",iTween.EaseType.easeInSine));
		}
	}
}
