/*
 * Runs enemy waves. On a timer, Update spawns through each cSpawner, capped by the current wave's
 * total and by how many Enemy-tagged objects are alive. Once the wave's total has spawned and none
 * remain, it starts NextWave. NextWave pauses spawning, advances the wave, resets the spawners and
 * the count, and slides in the wave-finished panel. It then shows an ad, waits TimeBeforeStartWave
 * and resumes spawning.
 */
using UnityEngine;
using System.Collections;

public class cWaveManager : MonoBehaviour {

	
	public GameObject[] SpawnerList;
	public int WaveNum;
	public int[] NumEenemyWave;
	public int NumEnemyInWaveMax;
	public int NumEnemyMaxInScene = 5;
	
	
	private int NumEenemy;
	public float TimeSpawn = 3f;

	private cSpawner[] spawner;
	private float timetemp;
	public float TimeBeforeStartWave = 7;
		
	public bool spawnenable;
	
	// UI
	public UIPanel wavefinishPanel;
	public UIPanel menuPanel;
	private cGameUI gameuiscript;
	
	// ad
	private GoogleMobileADScript GoogleADMob;
	
	void Start () {
		
		timetemp = Time.time;
		spawnenable = true;
		WaveNum =1;
		spawner = new cSpawner[SpawnerList.Length];
		for(int i =0; i<SpawnerList.Length;i++){
			spawner[i] = SpawnerList[i].GetComponent<cSpawner>();	
		}
		
		GoogleADMob = GameObject.Find("GoogleADMob").GetComponent<GoogleMobileADScript>();
		GoogleADMob.GetBanner().Hide();
		
	}
	
	void Update () {
		if(spawnenable){
			
			// increase number of enemy
			if(WaveNum <= NumEenemyWave.Length){
				// Wave N reads element N-1; past the last element the last count stays.
				NumEnemyInWaveMax = NumEenemyWave[WaveNum-1];
			}
			
			bool spawnnow = false;
			
			// check current enemy on the map
			
			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
			// NextWave clears spawnenable before its first yield, so Update does not start it
			// again on later frames.
			if(NumEenemy >= NumEnemyInWaveMax && enemies.Length <= 0){
				StartCoroutine(NextWave());
			}
			
			// delay to spawn
			if(Time.time > timetemp+TimeSpawn){
				spawnnow = true;
				timetemp = Time.time;
			}
			
			int TotalEnemy = enemies.Length;
			
			if(spawnnow){
				for(int i=0;i<spawner.Length;i++){
					// Example: a cap of 5 with 3 alive and four spawners lets only the first two
					// spawn on this tick.
					if(TotalEnemy < NumEnemyMaxInScene && NumEenemy < NumEnemyInWaveMax){
						spawner[i].Spawn();
						NumEenemy++;
						TotalEnemy++;
					}
				}
			}
			
			
		}
	}
	
	IEnumerator  NextWave (){
		spawnenable = false;
		WaveNum+=1;
		if(WaveNum <= NumEenemyWave.Length){
				NumEnemyInWaveMax = NumEenemyWave[WaveNum-1];
			}
		
		for(int i=0;i<spawner.Length;i++){
			spawner[i].Reset();	
		}
		NumEenemy = 0;
		
		wavefinishPanel.GetComponent<TweenPosition>().PlayForward();
		yield return new WaitForSeconds(0.8f);
		
		// Range(0,12) yields 0 to 11, so 2 in 12 finished waves show an interstitial and the
		// others show the banner.
		if(Random.Range(0,12) < 2){
			GoogleADMob.ShowInterstitial();
		}else{
			GoogleADMob.GetBanner().Show();
		}
		
		yield return new WaitForSeconds(TimeBeforeStartWave);
		
		menuPanel.GetComponent<TweenPosition>().PlayForward();
		spawnenable = true;
	}
}
