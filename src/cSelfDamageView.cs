/*
 * Damage starts a full-screen flash of DamageTexture that lasts FlashTime seconds; OnGUI draws it
 * while game time is before that end.
 */
using UnityEngine;

public class cSelfDamageView : MonoBehaviour {

	public Texture2D DamageTexture;
	public float FlashTime = 0.3f;
	private float flashend;
	
	public void Damage(){
		flashend = Time.time + FlashTime;
	}
	
	void OnGUI(){
		if(DamageTexture && Time.time < flashend){
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),DamageTexture);
		}
	}
}
