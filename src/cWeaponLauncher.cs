/*
 * Fires projectiles and, in Seeker mode, locks onto tagged targets. Update re-arms the single
 * round once enough time has passed since the last shot and hides the muzzle flash after a frame.
 * While no target is held, it picks the nearest tagged object inside the aim cone and within
 * distanceLock, but only after timetolock seconds since the last Unlock. Shoot spends the round,
 * spawns NumBullet projectiles with random spread and passes the held target and Owner to each
 * one. It then unlocks, which restarts the lock timer. OnGUI marks the locked target and every
 * candidate in the cone.
 */
using UnityEngine;

public enum AItype{Recond,Attacker};

public class cWeaponLauncher : MonoBehaviour {
	
	public Texture2D targetlockontexture;
	public Texture2D targetlockedtexture;
	private GameObject target;
	private bool locked;
	public  GameObject missile;
	public GameObject MuzzlePosition;
	public float fireRate = 0.1F;
	private float nextFireTime;
	public GameObject ShellOutPosition;
	public GameObject Shell;

	private int timeFlash = 0;

	public int noise;
	
	private AudioSource audioSource;
	public AudioClip[] SoundGun;
	public int ForceShoot;
	public int NumBullet;
	public GameObject Owner;


	public GameObject Flash;
	public int FlashSize = 4;
	public float distanceLock = 200f;
	public float timetolock = 2f;
	private float timetolockcount;
	public bool Seeker;
	public bool NavText;
	public bool DrawNavTarget;
	public string targettag = "Enemy";
	public float aimdirection = 0.8f;
	public int AmmoIn = 1;
	
	void Start () {
		if(GetComponent<AudioSource>()){
			audioSource  = GetComponent<AudioSource>();		
		}
		
		nextFireTime = 0; 
		timetolockcount = Time.time;
	}
	
	void Update () {
		// Shoot sets nextFireTime to the shot time and then adds fireRate, so re-arming waits two
		// fireRate spans: with fireRate 0.1, a shot at 5.0 re-arms after 5.2.
		if(Time.time > nextFireTime+fireRate){
			AmmoIn = 1;
		}
		
		if(Flash){		
			
			// Shoot sets timeFlash to 1, so the flash survives one Update and is hidden on the
			// next.
			if(timeFlash > 0){
				timeFlash--;	
				}else{
				Flash.renderer.enabled = false;
				if(Flash.light){
					Flash.light.enabled = false;
				}			
			}
		}
		
		if(Seeker){
			if(GameObject.FindGameObjectsWithTag(targettag).Length > 0){
				GameObject[] targets = GameObject.FindGameObjectsWithTag(targettag);
				float mindis = int.MaxValue;
				for(int i=0;i<targets.Length;i++){
					if(targets[i]){
						Vector3 heading = targets[i].transform.position - transform.position;
						// The dot product of the unit heading with forward is the cosine of the
						// off-axis angle; aimdirection 0.8 allows about 37 degrees.
						float direction = Vector3.Dot (heading.normalized, transform.forward);
						
						if(direction >= aimdirection){
							if(timetolockcount + timetolock < Time.time){
								if(!locked){
									float distance = Vector3.Distance(targets[i].transform.position,transform.position);
									if(distanceLock > distance && mindis> distance){
										mindis = distance;
										target = targets[i];
									}
								}
							}
							
							
						}
					}
				}
				// A held target stays locked outside the aim cone; only leaving distanceLock range,
				// its loss or a shot releases it.
				if(target){
					locked = true;
					float distance = Vector3.Distance(transform.position,target.transform.position);
					if(distance > distanceLock){
						Unlock();	
					}
				}else if(locked){
					Unlock();
				}
			}
		}
	}
	
	void  DrawTargetLockon (Texture2D locktexture,Transform aimtarget,bool locked){
		if(locktexture && Camera.main){
			Vector3 pos = Camera.main.WorldToScreenPoint(aimtarget.transform.position);
			float distance = Vector3.Distance(transform.position,aimtarget.transform.position);
			// Screen y is flipped into GUI space, and the texture is centred on the target's
			// screen point.
			GUI.DrawTexture(new Rect(pos.x-locktexture.width/2,Screen.height -pos.y - locktexture.height/2,locktexture.width,locktexture.height),locktexture);
		
			if(NavText){
				GUI.Label(new Rect(pos.x+locktexture.width+5,Screen.height-pos.y,200,30),"Target "+Mathf.Floor(distance)+"m.");
			}
		}else{
			Debug.Log("Can't Find (Main Camera)");
		}
		
	}
	
	void  OnGUI (){
		if(DrawNavTarget){
			if(Seeker){
				
				if(locked){
					if(target)
					DrawTargetLockon(targetlockedtexture,target.transform,true);
				}
		
				// Candidates are marked without the lock-timer check, so markers appear before a
				// lock can be taken.
				if(GameObject.FindGameObjectsWithTag(targettag).Length > 0){
					GameObject[] targets = GameObject.FindGameObjectsWithTag(targettag);
					for(int i=0;i<targets.Length;i++){
						if(targets[i]){
							Vector3 heading = targets[i].transform.position - transform.position;
							float direction = Vector3.Dot (heading.normalized, transform.forward);
						
							if(direction >= aimdirection){
					
								float distance = Vector3.Distance(targets[i].transform.position,transform.position);
								if(distanceLock > distance){
									DrawTargetLockon(targetlockontexture,targets[i].transform,true);
								}
							}
						}
					}
				}
			}
		}
	}
	
	void 	Unlock (){
		locked = false;
		timetolockcount = Time.time;
		target = null;
		
	}
	
	public void   Shoot (){
		
		if(AmmoIn > 0){
			
			animation.Play("Idle",PlayMode.StopAll);		
			animation.Play("Shoot",PlayMode.StopAll);
			
			Camera.main.transform.parent.GetComponent<cMouseLooking>().Stun(5f);
		
			AmmoIn = 0;
			nextFireTime = Time.time;
			
			if(SoundGun.Length > 0){
				AudioSource.PlayClipAtPoint(SoundGun[Random.Range(0,SoundGun.Length)],transform.position);
			}		
			
			for(int i=0;i<NumBullet;i++){
			
				Vector3 Muzzle = transform.position;
			
				if(MuzzlePosition){
					Muzzle = MuzzlePosition.transform.position;
				}
			
				// Integer Range excludes its upper bound, so each axis gets -noise to noise-1,
				// scaled by 1/200. With noise 10, the forward vector shifts by at most 0.05 per
				// axis before it is rotated into world space.
				Vector3 addStun =new Vector3(Random.Range(-noise,noise),Random.Range(-noise,noise),Random.Range(-noise,noise))/200;
				Vector3 force = transform.TransformDirection(Vector3.forward+addStun);
			
				Quaternion rotation = transform.rotation;
		
				if(Shell){
					GameObject bulletShell = Instantiate(Shell,ShellOutPosition.transform.position,Random.rotation) as GameObject;
					bulletShell.rigidbody.AddForce(ShellOutPosition.transform.forward*100);
					Destroy(bulletShell,1.0f);		
				}
			
				if(missile){
					// The projectile spawns with the launcher's own rotation, so spread changes
					// only the force direction. The target passed on is null when nothing is
					// locked.
					GameObject bullet = Instantiate(missile,Muzzle,rotation) as GameObject;
					if(bullet.GetComponent<cMoverMissile>())
						bullet.GetComponent<cMoverMissile>().target = target;
				
					if(bullet.GetComponent<cDamage>())
						bullet.GetComponent<cDamage>().Owner = Owner;
				
					if(bullet.rigidbody){
						bullet.rigidbody.AddForce(force*ForceShoot);
					}
				}
			
			
			
			}
			
			
			Unlock();
			
			timeFlash = 1;
			if(Flash){
				
				
				Flash.renderer.enabled = true;
				if(Flash.light){
					Flash.light.enabled = true;
				}
				// X scale is drawn from FlashSize/2 up to FlashSize-1, then divided by 100
				// (FlashSize 4 gives 0.02 or 0.03); Y and Z take the X scale from before this
				// shot.
				Flash.transform.localScale = new Vector3(Random.Range(FlashSize/2,FlashSize)/100f,Flash.transform.localScale.x,Flash.transform.localScale.x);
				Flash.transform.Rotate(Vector3.forward,Random.Range(0,360));
				
			}
			
			nextFireTime += fireRate;	
			}
		}
	
	
	
}
