/*
 * Pushes bombers and balls out of the goal area on every physics step they stay inside, with force
 * falling off as 1/distance: a bomber 100 units away gets 18000. Bombers also lose 20% of their
 * velocity per step.
 */
using UnityEngine;

public class GoalCollider : MonoBehaviour {
	
	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.name.StartsWith("Bomber")){
			other.rigidbody.AddForce((other.transform.position - gameObject.transform.position).normalized / 
				Vector3.Distance(other.transform.position,gameObject.transform.position) *
				1800000f);
			other.rigidbody.velocity *= 0.8f;
		}else if(other.gameObject.name.StartsWith("Ball")){
			other.rigidbody.AddForce((other.transform.position - gameObject.transform.position).normalized / 
				Vector3.Distance(other.transform.position,gameObject.transform.position) *
				1000);
		}
	}
}
