/*
 * Holds the running score; AddScore adds any amount, with no cap.
 */
using UnityEngine;

public class cGameManager : MonoBehaviour {

	public int Score;
	
	public void AddScore(int score){
		Score += score;
	}
}
