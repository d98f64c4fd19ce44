/*
 * On collision, passes Damage and its own rigidbody's velocity to the hit object's cStatus, if it
 * has one, and then destroys itself; hitting Owner is ignored.
 */
using UnityEngine;

public class cDamage : MonoBehaviour {

	public float Damage = 20;
	public GameObject Owner;
	
	void OnCollisionEnter(Collision collision){
		if(collision.gameObject == Owner){
			return;
		}
		if(collision.gameObject.GetComponent<cStatus>()){
			collision.gameObject.GetComponent<cStatus>().ApplyDamage(Damage,rigidbody.velocity);
		}
		Destroy(gameObject);
	}
}
