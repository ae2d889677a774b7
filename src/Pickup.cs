/*
 * Spinning pickup that shows only the icon and background for its type. Start picks a random
 * starting angle and an integer spin speed of 10 to 29 degrees per second in a random direction,
 * stamps spawnTime, then makes the other two icon/background pairs fully transparent. Update
 * advances the angle each frame.
 */
using UnityEngine;

public class Pickup : MonoBehaviour 
{
	#region Fields
	
	public int id = -1;
	
	public PickupType type;

	public float spawnTime;
	
	private tk2dSprite proxSprite;
	private tk2dSprite boostSprite;
	private tk2dSprite blastSprite;
	                
	private tk2dSprite proxSpriteBG;
	private tk2dSprite boostSpriteBG;
	private tk2dSprite blastSpriteBG;

	private float rotation;
	private float rotSpeed;
	#endregion
	#region Unity Callbacks
	// Use this for initialization
	void Start () 
	{
		rotation = Random.value * 360;
		rotSpeed = Random.Range(10, 30);
		
		if (Random.value < .5f)
			rotSpeed *= -1;

		// realtimeSinceStartup is unaffected by time scale, so spawnTime is real seconds since
		// launch.
		spawnTime = Time.realtimeSinceStartup;

		proxSprite  = transform.Find("ProxSprite").GetComponent<tk2dSprite>();
		boostSprite = transform.Find("BoostSprite").GetComponent<tk2dSprite>();
		blastSprite = transform.Find("BlasterSprite").GetComponent<tk2dSprite>();
		
		proxSpriteBG  = transform.Find("ProxSpriteBG").GetComponent<tk2dSprite>();
		boostSpriteBG = transform.Find("BoostSpriteBG").GetComponent<tk2dSprite>();
		blastSpriteBG = transform.Find("BlasterSpriteBG").GetComponent<tk2dSprite>();

        // A type matching none of the three branches leaves all six sprites visible.
        if (type == PickupType.ProxBomb)
        {
            boostSprite.color = new Color(1, 1, 1, 0);
            blastSprite.color = new Color(1, 1, 1, 0);
            boostSpriteBG.color = new Color(1, 1, 1, 0);
            blastSpriteBG.color = new Color(1, 1, 1, 0);
        }
        else if (type == PickupType.Bullet)
        {
			proxSprite.color = new Color(1, 1, 1, 0);
            boostSprite.color = new Color(1, 1, 1, 0);
            proxSpriteBG.color = new Color(1, 1, 1, 0);
            boostSpriteBG.color = new Color(1, 1, 1, 0);
        }
        else if (type == PickupType.SpeedBoost)
        {
			proxSprite.color = new Color(1, 1, 1, 0);
            blastSprite.color = new Color(1, 1, 1, 0);
            proxSpriteBG.color = new Color(1, 1, 1, 0);
            blastSpriteBG.color = new Color(1, 1, 1, 0);
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The angle is never wrapped to 0..360; Unity normalises it when assigned to eulerAngles.
		rotation += Time.deltaTime * rotSpeed;
		gameObject.transform.eulerAngles = new Vector3(0, 0, rotation);
	}
	#endregion

}
