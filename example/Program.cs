/*
 * Builds one fixed scene and drives it frame by frame. The constructor resets the engine and seeds
 * the random generator. It then creates the player with its camera and launcher, templates for the
 * missile, shell and enemy, and three spawners that feed the wave manager. Prefab takes each
 * template out of the scene, so only its copies act. Frame checks every missile against the
 * enemies and the player, fires the launcher on a schedule, and only then steps the engine. Main
 * runs 1200 frames of 0.05 s, 60 s of game time, and prints a status line once per second.
 */
using System.Linq;
using UnityEngine;

// The start: the scene the editor would hold, and the host's part of the engine:
// the frames, the physics (a missile within reach of a body hits it) and the fire button.
public class Game {
	public GameObject Player, Enemy, Missile;
	public cWeaponLauncher Launcher;
	public cWaveManager Waves;
	public cGameManager Manager;
	public GoogleMobileADScript Ads;
	/// <summary>
	/// The launcher fires when game time reaches FireAt, which then moves on by FireEvery: with 3
	/// and 3, shots fall at 3 s, 6 s, 9 s and so on. The tests set FireAt to float.MaxValue and
	/// fire by hand.
	/// </summary>
	public float FireAt = 3, FireEvery = 3;

	// Blank placeholder art.
	static Texture2D Art(string name) { return new Texture2D(32, 32) { name = name }; }
	/// <summary>
	/// Returns its argument so a template can be made inline, as the explosion is.
	/// </summary>
	static GameObject Prefab(GameObject g) { Engine.Prefab(g); return g; }
	static GameObject Child(string name, GameObject parent) { var g = new GameObject(name); g.transform.parent = parent.transform; return g; }
	/// <summary>
	/// Each panel also gets a TweenPosition; the tests read its played count.
	/// </summary>
	static UIPanel Panel(string name) { var g = new GameObject(name); g.AddComponent<TweenPosition>(); return g.AddComponent<UIPanel>(); }

	public Game() {
		// Clears the scene list, pending destroys, time and recorded GUI, so each new Game starts
		// from an empty scene even when one test builds a second.
		Engine.New();
		// A fixed seed makes every random draw repeat from run to run.
		Random.seed = 1;
		Manager = new GameObject("GameManager").AddComponent<cGameManager>();
		Ads = new GameObject("GoogleADMob").AddComponent<GoogleMobileADScript>();

		Player = new GameObject("Player") { tag = "Player" };
		var status = Player.AddComponent<cStatus>();
		status.RootBody = status.Oldbody = Player;
		status.Hitsound = new[] { new AudioClip { name = "ouch" } };
		status.Hpregen = 1;
		Player.AddComponent<cMouseLooking>();
		Player.AddComponent<cSelfDamageView>().DamageTexture = Art("damage");
		var camera = Child("Main Camera", Player);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		var gun = Child("Launcher", camera);
		gun.AddComponent<Animation>();
		Launcher = gun.AddComponent<cWeaponLauncher>();
		Launcher.Seeker = Launcher.NavText = Launcher.DrawNavTarget = true;
		Launcher.targetlockontexture = Art("lockon");
		Launcher.targetlockedtexture = Art("locked");
		Launcher.SoundGun = new[] { new AudioClip { name = "gun" } };
		Launcher.ForceShoot = 2000;
		Launcher.NumBullet = 1;
		Launcher.noise = 10;
		Launcher.Owner = Player;
		Launcher.Flash = Child("Flash", gun);
		Launcher.Flash.AddComponent<Renderer>();
		Launcher.Flash.AddComponent<Light>();
		Launcher.ShellOutPosition = Child("ShellOut", gun);
		Launcher.Shell = new GameObject("Shell") { tag = "Shell" };
		Launcher.Shell.AddComponent<Rigidbody>();
		// Taken out of the scene, the shell and the missile are only templates: they get no Update
		// and are not found by tag until copied.
		Prefab(Launcher.Shell);
		Missile = Launcher.missile = new GameObject("Missile") { tag = "Missile" };
		Missile.AddComponent<Rigidbody>();
		Missile.AddComponent<cMoverMissile>();
		Missile.AddComponent<cDamage>().Damage = 100;
		Prefab(Missile);

		Enemy = new GameObject("Enemy") { tag = "Enemy" };
		// The Body child sits one unit up, giving the tests a part whose position they compare
		// with the dead body's.
		Child("Body", Enemy).transform.position = new Vector3(0, 1, 0);
		var enemy = Enemy.AddComponent<cStatus>();
		enemy.RootBody = enemy.Oldbody = Enemy;
		enemy.Hitsound = new[] { new AudioClip { name = "hit" } };
		enemy.Deadbody = new GameObject("Deadbody");
		enemy.Deadbody.AddComponent<Rigidbody>();
		Child("Body", enemy.Deadbody);
		Prefab(enemy.Deadbody);
		enemy.DeadbodyExplosion = Prefab(new GameObject("Explosion"));
		// The enemy itself becomes a template; the spawners place copies of it.
		Prefab(Enemy);

		Waves = new GameObject("WaveManager").AddComponent<cWaveManager>();
		// The index names the spawners Spawner0 to Spawner2.
		Waves.SpawnerList = new[] { new Vector3(-15, 0, 50), new Vector3(0, 0, 70), new Vector3(15, 0, 50) }.Select((p, i) => {
			var g = new GameObject("Spawner" + i);
			g.transform.position = p;
			g.AddComponent<cSpawner>().Enemy = Enemy;
			return g;
		}).ToArray();
		Waves.NumEenemyWave = new[] { 2, 3, 4 };
		Waves.wavefinishPanel = Panel("WaveFinish");
		Waves.menuPanel = Panel("Menu");
	}

	public void Frame(float dt) {
		// The player is in the list too, so a missile near it counts as a hit; cDamage then skips
		// it if the player is its Owner.
		var bodies = GameObject.FindGameObjectsWithTag("Enemy").Append(Player).ToArray();
		foreach (var m in GameObject.FindGameObjectsWithTag("Missile")) {
			// With several bodies within 3 units, the first in list order wins: enemies before the
			// player.
			var hit = bodies.FirstOrDefault(b => Vector3.Distance(b.transform.position, m.transform.position) < 3);
			// hit converts to false when it is null or destroyed, through the Object bool
			// operator.
			if (hit) m.SendMessage("OnCollisionEnter", new Collision { gameObject = hit });
		}
		// Adding FireEvery rather than resetting to the current time keeps the schedule fixed, and
		// a frame fires at most once.
		if (Time.time >= FireAt) {
			FireAt += FireEvery;
			Launcher.Shoot();
		}
		// The engine step runs after the hits and the shot, so their destroys and new objects are
		// handled in this same step.
		Engine.Frame(dt);
	}

	static void Main() {
		var game = new Game();
		for (int frame = 1; frame <= 1200; frame++) {
			game.Frame(0.05f);
			// Every 20 frames of 0.05 s is one second of game time.
			if (frame % 20 == 0) System.Console.WriteLine($"{Time.time:0}s wave {game.Waves.WaveNum}, enemies {GameObject.FindGameObjectsWithTag("Enemy").Length}, missiles {GameObject.FindGameObjectsWithTag("Missile").Length}, score {game.Manager.Score}, hp {game.Player.GetComponent<cStatus>().Hp}, hud [{string.Join(", ", GUI.drawn.Select(d => d.what is Texture2D t ? t.name : d.what))}], banner {(game.Ads.GetBanner().shown ? "shown" : "hidden")}, interstitials {game.Ads.interstitials}");
		}
	}
}
