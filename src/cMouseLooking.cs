using UnityEngine;

public class cMouseLooking : MonoBehaviour {

	// The shot's recoil kicks the view up.
	public void Stun(float degrees){
		transform.Rotate(Vector3.right,-degrees);
	}
}
