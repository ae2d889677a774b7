/*
 * Fades a sprite with the activated flag and, while visible, pushes bombers out of its trigger
 * area.
 */
using UnityEngine;

public class StartingPoint : MonoBehaviour 
{
	public tk2dSprite sprite;
	
	public float alpha = 1f;
	public bool activated = true;

	void Start () 
	{
	
	}

	void Update () 
	{
		if (activated)
		{
			alpha += Time.deltaTime;
			if (alpha > 1)
				alpha = 1;
		}
		else
		{
			alpha -= Time.deltaTime * 4;
			if (alpha < 0)
				alpha = 0;
		}
		
		sprite.color = new Color(1, 1, 1, alpha * 0.4f);
	}
	
	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.name.StartsWith("Bomber") && !other.gameObject.collider.isTrigger)
		{
			// The push scales with alpha over distance, e.g. 1,000,000 / 2 = 500,000 at distance
			// 2. Each physics step at full alpha also cuts velocity by 20%.
			other.rigidbody.AddForce((other.transform.position - gameObject.transform.position).normalized / Vector3.Distance(other.transform.position, gameObject.transform.position) * 1000000f * alpha);
			other.rigidbody.velocity *= (1f - 0.2f * alpha);
		}
	}
}
