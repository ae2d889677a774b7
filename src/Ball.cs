/*
 * Caches the ball's sprites and trail in Start, and fades them while its BounceIn plays the out
 * animation. If the ball leaves the 1920 by 1080 field it is put back at the centre. Grab state
 * comes from both players: either holding counts as grabbed, and release makes both let go.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

    private float radius;
    public Bomber player1;
    public Bomber player2;
    public bool scored;
    public tk2dSprite glowSprite;
    public tk2dSprite darkSprite;

    private BounceIn bounceIn;

    private TrailRenderer trail;
    private float startWidth;

	// Use this for initialization
	void Start () { 
        // Base radius 30, scaled by the x scale.
        radius = 30 * gameObject.transform.localScale.x;
        glowSprite = transform.Find("GlowSprite").GetComponent<tk2dSprite>();
        darkSprite = transform.Find("DarkSprite").GetComponent<tk2dSprite>();
        bounceIn = gameObject.GetComponent<BounceIn>();

        trail = gameObject.GetComponentInChildren<TrailRenderer>();
        startWidth = trail.startWidth;
	}
	
	// Update is called once per frame
	void Update () {
        if (bounceIn.goingOut) {
            // Trail width, dark alpha and dark scale all track time over timeOut; halfway gives
            // half of each.
            float percent = bounceIn.time / bounceIn.timeOut;
            trail.startWidth = startWidth * percent;
            darkSprite.color = new Color(0, 0, 0, percent);
            darkSprite.transform.localScale = new Vector3(percent, percent, percent);
        }

		// Respawn if ball goes out of bounds
		if(gameObject.transform.position.x < 0 || 
		   gameObject.transform.position.x > 1920 || 
		   gameObject.transform.position.y < 0 || 
		   gameObject.transform.position.y > 1080) {
            gameObject.transform.position = new Vector3(960, 540, 0);
		}
	}

    public void ReleaseFromGrab() {
        player1.LetGoOfBall();
        player2.LetGoOfBall();
    }

    public bool isGrabbed() {
        return player1.grabbingball || player2.grabbingball;
    }
}
