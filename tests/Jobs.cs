/*
 * xUnit makes a new Jobs instance for each test, so each test gets its own Game, whose constructor
 * resets the shared engine statics. Run turns seconds into 0.05 s frames. Tagged reads the live
 * scene, Drawn reads what the last frame recorded, and Heard reads the latest one-shot sound. The
 * tests pin down what cStatus, cWeaponLauncher and cWaveManager must do, through their public
 * fields and the objects they leave in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each test builds the start's scene and runs its frames; the fire button is pressed by the test.
public class Jobs {
	Game g = new Game { FireAt = float.MaxValue };
	/// <summary>
	/// Rounding keeps float error from losing a frame: 3.2 s gives 64 frames, and 0.05 s gives one.
	/// </summary>
	void Run(float seconds) { for (int i = 0; i < System.Math.Round(seconds * 20); i++) g.Frame(0.05f); }
	static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }
	/// <summary>
	/// Labels hold strings rather than textures, so they give null here and drop out.
	/// </summary>
	static Rect[] Drawn(string name) { return GUI.drawn.Where(d => (d.what as Texture2D)?.name == name).Select(d => d.rect).ToArray(); }
	/// <summary>
	/// Find returns the oldest one-shot object still alive; each one lives one second.
	/// </summary>
	static string Heard() { return GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name; }

	[Fact]
	public void HealthRegensDrainsAndIsClamped() {
		var status = g.Player.GetComponent<cStatus>();
		status.Hp = 150;
		// The test expects Hpmax to take on the raised Hp of 150.
		Run(0.5f);
		Assert.Equal(150, status.Hpmax);
		status.Hp = 149;
		// At a regen of 1 per second, 149 would pass 150 within 2.5 s, so an Hp of exactly 150
		// shows the cap.
		Run(2.5f);
		Assert.Equal(150, status.Hp);
		status.Hpregen = -5;
		Run(1);
		// Draining at -5 for one second takes 150 to 145; from 4, the next second goes below zero
		// and the player must be gone.
		Assert.Equal(145, status.Hp);
		status.Hp = 4;
		Run(1);
		Assert.False(g.Player);
	}

	[Fact]
	public void LifetimeRunsOutIntoAPosedDeadBody() {
		// With a LifeTime of 1, the enemy present at 3.2 s is expected to end within the next
		// second, leaving a dead body in its pose.
		g.Enemy.GetComponent<cStatus>().LifeTime = 1;
		Run(3.2f);
		var enemy = Tagged("Enemy")[0];
		var body = enemy.transform.Find("Body").position;
		Run(1);
		Assert.Empty(Tagged("Enemy"));
		var dead = GameObject.Find("Deadbody").transform;
		Assert.Equal(enemy.transform.position, dead.position);
		Assert.Equal(body, dead.Find("Body").position);
		Assert.Equal("hit", Heard());
		Assert.Equal(enemy.transform.position, GameObject.Find("One shot audio").transform.position);
		Assert.True(g.Player);
	}

	[Fact]
	public void MissileKillsOnceScoresAndSparesItsOwner() {
		Run(3.2f);
		var enemy = Tagged("Enemy")[0];
		enemy.GetComponent<cStatus>().ApplyDamage(40, Vector3.zero);
		// 100 minus 40 gives 60, so enemies are expected to start at 100 Hp.
		Assert.Equal(60, enemy.GetComponent<cStatus>().Hp);
		Assert.True(enemy.GetComponent<AudioSource>().isPlaying);
		g.Launcher.Shoot();
		Run(1.5f);
		Assert.False(enemy);
		// One kill is expected to score 120; the second enemy below, hit twice for 100, must still
		// add only 120, since a dead status scores once.
		Assert.Equal(120, g.Manager.Score);
		// Either the explosion or the dead body may be found, so the test accepts both.
		Assert.True(GameObject.Find("Explosion") || GameObject.Find("Deadbody"));
		// The player's Hp is unchanged because cDamage skips its Owner, the player.
		Assert.Equal(100, g.Player.GetComponent<cStatus>().Hp);
		var other = Tagged("Enemy")[0].GetComponent<cStatus>();
		other.ApplyDamage(100, Vector3.zero);
		other.ApplyDamage(100, Vector3.zero);
		Assert.Equal(240, g.Manager.Score);
		g.Player.GetComponent<cStatus>().ApplyDamage(10, Vector3.zero);
		Run(0.1f);
		// The damage flash spans the whole screen width of 1024.
		Assert.Equal(Screen.width, Drawn("damage").Single().width);
	}

	[Fact]
	public void SpawnersFillTheWaveUpToItsCountAndTheSceneCap() {
		Run(3.2f);
		// The first wave holds 2 enemies, and no more appear later.
		Assert.Equal(2, Tagged("Enemy").Length);
		Run(3.1f);
		Assert.Equal(2, Tagged("Enemy").Length);
		g = new Game { FireAt = float.MaxValue };
		g.Waves.NumEenemyWave = new[] { 9 };
		g.Waves.NumEnemyMaxInScene = 4;
		Run(3.2f);
		// With 9 wanted and a cap of 4, 3 appear by 3.2 s, one per spawner, and then the count
		// stops at the cap of 4.
		Assert.Equal(3, Tagged("Enemy").Length);
		Run(3.1f);
		Assert.Equal(4, Tagged("Enemy").Length);
	}

	[Fact]
	public void WaveEndShowsPanelsAndAdsThenTheNextWaveSpawnsItsCount() {
		var menu = g.Waves.menuPanel.GetComponent<TweenPosition>();
		g.Ads.GetBanner().Show();
		Run(3.2f);
		Assert.False(g.Ads.GetBanner().shown);
		foreach (var enemy in Tagged("Enemy")) enemy.GetComponent<cStatus>().ApplyDamage(100, Vector3.zero);
		Run(0.2f);
		// Killing the whole wave moves it to wave 2 and resets the spawners' counts to 0.
		Assert.Equal(2, g.Waves.WaveNum);
		Assert.Equal(0, g.Waves.SpawnerList[0].GetComponent<cSpawner>().NumSpawned);
		Assert.Equal(1, g.Waves.wavefinishPanel.GetComponent<TweenPosition>().played);
		Run(1);
		Assert.True(g.Ads.GetBanner().shown || g.Ads.interstitials == 1);
		Run(6);
		// During the 6 s pause neither the menu has played nor any enemy spawned; one second later
		// the menu has played and wave 2 brings 3 enemies.
		Assert.Equal(0, menu.played + Tagged("Enemy").Length);
		Run(1);
		Assert.Equal(1, menu.played);
		Assert.Equal(3, Tagged("Enemy").Length);
	}

	[Fact]
	public void ShootFiresMissilesAndShellsThenFlashesAndReloads() {
		g.Launcher.NumBullet = 2;
		Run(0.1f);
		g.Launcher.Shoot();
		g.Launcher.Shoot();
		Assert.True(g.Launcher.animation.IsPlaying("Shoot"));
		Assert.True(g.Player.transform.forward.y > 0);
		Assert.Equal("gun", Heard());
		Assert.Equal(2, Tagged("Shell").Length);
		Assert.Equal(2, Tagged("Missile").Length);
		Assert.All(Tagged("Missile"), m => {
			Assert.Equal(g.Player, m.GetComponent<cDamage>().Owner);
			// ForceShoot 2000 through AddForce gives 2000 × 0.02 = 40 along z; the range allows
			// for the noise spread.
			Assert.InRange(m.rigidbody.velocity.z, 38, 42);
		});
		var flash = g.Launcher.Flash;
		Run(0.05f);
		// The flash is on for one frame and off by the next.
		Assert.True(flash.renderer.enabled && flash.light.enabled);
		Run(0.05f);
		Assert.False(flash.renderer.enabled || flash.light.enabled);
		Run(0.05f);
		// Both rounds are spent, and a single round is back 0.1 s later.
		Assert.Equal(0, g.Launcher.AmmoIn);
		Run(0.1f);
		Assert.Equal(1, g.Launcher.AmmoIn);
	}

	[Fact]
	public void SeekerLocksTheNearestAfterTheDelayAndReleasesIt() {
		Run(3.2f);
		Assert.Single(Drawn("locked"));
		var nearest = Tagged("Enemy")[0];
		g.Launcher.Shoot();
		// The missile's target is expected to be the locked enemy.
		Assert.Equal(nearest, Tagged("Missile")[0].GetComponent<cMoverMissile>().target);
		Run(1.5f);
		Assert.False(nearest);
		Assert.Empty(Drawn("locked"));
		Run(1);
		Assert.Single(Drawn("locked"));
		// An enemy moved out to 250 units away is expected to lose the lock.
		Tagged("Enemy")[0].transform.position = new Vector3(0, 0, 250);
		Run(0.1f);
		Assert.Empty(Drawn("locked"));
	}

	[Fact]
	public void HudMarksCandidatesAndTargetOrLogsWithoutCamera() {
		Run(3.2f);
		var locked = Drawn("locked").Single();
		// From the origin, an enemy at (-15, 0, 50) projects to x = 512 − 15 × 665.1 / 50 ≈ 312.5
		// and y = 384. The asserted values are 16 lower than these, half of the 32-pixel art.
		Assert.Equal(296.5, locked.x, 0.1);
		Assert.Equal(368, locked.y, 0.1);
		Assert.Equal(2, Drawn("lockon").Length);
		// √(15² + 50²) ≈ 52.2, so the label reads 52m.
		Assert.Contains(GUI.drawn, d => "Target 52m.".Equals(d.what));
		// Without a MainCamera tag, Camera.main is null; the test expects a log line and nothing
		// drawn.
		GameObject.Find("Main Camera").tag = "Untagged";
		var log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		Run(0.05f);
		Assert.Contains("Can't Find (Main Camera)", log.ToString());
		Assert.Empty(GUI.drawn);
	}
}
