/*
 * Spawn copies Enemy at the spawner's position and rotation and counts the copy; Reset zeroes the
 * count.
 */
using UnityEngine;

public class cSpawner : MonoBehaviour {

	public GameObject Enemy;
	public int NumSpawned;
	
	public void Spawn(){
		Instantiate(Enemy,transform.position,transform.rotation);
		NumSpawned++;
	}
	
	public void Reset(){
		NumSpawned = 0;
	}
}
