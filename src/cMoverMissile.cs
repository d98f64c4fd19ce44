/*
 * Each frame, aims the velocity at a live target at Speed; otherwise leaves it unchanged.
 */
using UnityEngine;

public class cMoverMissile : MonoBehaviour {

	public GameObject target;
	public float Speed = 80;
	
	void Update(){
		if(target){
			rigidbody.velocity = (target.transform.position - transform.position).normalized*Speed;
		}
	}
}
