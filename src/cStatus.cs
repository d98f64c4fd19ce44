/*
 * Keeps an object's health, applies regeneration or drain on a roughly one-second step and an
 * optional lifetime, and on death replaces RootBody with a timed dead-body or explosion copy.
 * ApplyDamage handles hits: it subtracts health and stores the hit velocity. On a killing blow it
 * awards score through the scene's cGameManager, then picks one of the two death paths. Dead poses
 * its copy like Oldbody through CopyTransformsRecurse, which passes the stored hit velocity to the
 * copy's rigidbodies.
 */
using UnityEngine;


public class cStatus : MonoBehaviour {

	public GameObject Deadbody;
	public GameObject DeadbodyExplosion;
	public GameObject Oldbody;
	public GameObject RootBody;
	public AudioClip[] Hitsound;
	public int Hpregen;
	public int LifeTime;
	private float starttime;
	public float Hp=100;
	public float Hpmax = 100; // 生命最大值
	
	private Vector3 velositydamage;
 
	
	private AudioSource  audioSource;
	private float timetemp;
	private cGameManager gameManager;
	
	void Start () {
		// Example: Hp 150 with Hpmax 100 raises Hpmax to 150, so the clamp in Update does not cut
		// the starting health.
		if(Hpmax <= 0 || Hpmax < Hp){
			Hpmax = Hp;
		}
		timetemp = Time.time;
		
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		starttime = Time.time;	
	}
	
	void Update () {
		if(LifeTime>0 && Time.time > starttime + LifeTime){
			Dead();
		}
		// The step runs once more than a second has passed since the last one; Hpregen 2 on Hp 99
		// gives 101, which is clamped to 100 below.
		if(Time.time > timetemp+1)
		{
			// A drain that takes the last health kills, once.
			if(Hp > 0 && Hp+Hpregen <= 0){
				Dead();
			}
			Hp+=Hpregen;
			timetemp = Time.time;
		}
		
		if(Hp > Hpmax){
			Hp = Hpmax;	
		}
	}
	
	void AfterDead(){
		if(FindObjectOfType(typeof(cGameManager))){
			gameManager = FindObjectOfType(typeof(cGameManager)) as cGameManager;
			gameManager.AddScore(120);
		}
	}
	
	public void  ApplyDamage (float damage,Vector3 velosity) {
		
		// Hits on an object already at zero or below are ignored, so another hit cannot score or
		// start a second death.
		if(Hp <= 0){
			return;
		}
		if(GetComponent<cSelfDamageView>()){
			GetComponent<cSelfDamageView>().Damage();	
		}
		
		Hp -= damage;
		velositydamage = velosity;
		if(Hp <= 0){
			
			// Range(0,10) yields 0 to 9, so 6 to 9 (4 in 10) blow the body apart and the rest
			// leave a dead body.
			if(Random.Range(0,10) > 5){
				AfterDead();
				ExplosionBody();	
			}else{
				AfterDead();
				Dead();
			}
			
		}
		
		if(Hitsound.Length > 0){
			audioSource.audio.maxDistance = 200;
			audioSource.clip = Hitsound[Random.Range(0,Hitsound.Length)];
			audioSource.Play();
		}
		
		
	}
	
	void ExplosionBody(){
		
		if(DeadbodyExplosion){
			GameObject clone = Instantiate(DeadbodyExplosion,Oldbody.transform.position,Oldbody.transform.rotation) as GameObject;
			Destroy(clone,10);
			
		}
		
		Destroy(RootBody);
	}
	
	void Dead(){
		
		if(Hitsound.Length > 0){
			AudioSource.PlayClipAtPoint(Hitsound[Random.Range(0,Hitsound.Length)],transform.position);
		}
		
		if(Deadbody){
			
		GameObject clone = Instantiate(Deadbody,Oldbody.transform.position,Oldbody.transform.rotation) as GameObject;
		
		CopyTransformsRecurse(Oldbody.transform,clone);
		
			Destroy(clone,3);
		}
		
		Destroy(RootBody);
		
		
	}
	
	void CopyTransformsRecurse (Transform src,GameObject dst)
	{
		dst.transform.position = src.position;
		dst.transform.rotation = src.rotation;
		if(dst.rigidbody){
			dst.rigidbody.velocity = velositydamage;		
		}
		
		// Children are matched by name among src's children; a dst child with no match keeps its
		// own pose.
		foreach (Transform child in dst.transform) {
			Transform curSrc = src.Find (child.name);
				
			if (curSrc) {
				CopyTransformsRecurse (curSrc,child.gameObject);
			}
		}
	}
}
