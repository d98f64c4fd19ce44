// Stand-in for the Unity engine, not Unity: only what src/ calls, and Engine.Frame, one frame of the host's loop.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> all = new List<GameObject>();
		static List<(Object o, float t)> kills = new List<(Object, float)>();
		public static void New() { all.Clear(); kills.Clear(); Time.time = 0; GUI.drawn.Clear(); }
		// Takes an object and its children out of the scene: a prefab.
		public static void Prefab(GameObject g) { all.Remove(g); foreach (Transform c in g.transform) Prefab(c.gameObject); }
		internal static void Kill(Object o, float t) => kills.Add((o, Time.time + t));
		internal static List<T> Live<T>() => all.ToList().SelectMany(g => g.comps).OfType<T>().ToList();
		public static void Frame(float dt) {
			Time.time += dt;
			GUI.drawn.Clear();
			var bs = Live<MonoBehaviour>();
			foreach (var b in bs) if (b && b.enabled && !b.started) { b.started = true; b.Call("Start"); }
			foreach (var b in bs) if (b && b.enabled) b.Call("Update");
			foreach (var b in bs) if (b && b.enabled) b.Call("OnGUI");
			foreach (var b in bs) if (b) b.Resume();
			// Bodies move by their velocity alone, with no gravity and no collisions, unlike
			// Unity, where a Rigidbody falls under gravity by default; hits come from Game.Frame
			// instead.
			foreach (var r in Live<Rigidbody>()) r.transform.position += r.velocity * dt;
			foreach (var k in kills.Where(k => k.t <= Time.time).ToList()) { kills.Remove(k); k.o?.Gone(); }
		}
	}

	public class Object {
		public string name;
		internal bool gone;
		public static implicit operator bool(Object o) => o != null && !o.gone;
		internal virtual void Gone() => gone = true;
		public static void Destroy(Object o, float t = 0) => Engine.Kill(o, t);
		public static Object FindObjectOfType(System.Type t) => Engine.Live<Component>().FirstOrDefault(t.IsInstanceOfType);
		// Copies the object with its components and children; references to its parts point at the copy's.
		public static Object Instantiate(Object o, Vector3 p, Quaternion r) {
			var m = new Dictionary<Object, Object>();
			var c = Copy((GameObject)o, null, m);
			foreach (var (a, b) in m) if (a is Component && !(a is Transform))
				for (var t = a.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var v = f.GetValue(a);
						f.SetValue(b, v is Object x && m.TryGetValue(x, out var y) ? y : v);
					}
			c.transform.position = p;
			c.transform.rotation = r;
			return c;
		}
		static GameObject Copy(GameObject g, Transform p, Dictionary<Object, Object> m) {
			var c = new GameObject(g.name) { tag = g.tag };
			m[g] = c;
			m[g.transform] = c.transform;
			c.transform.parent = p;
			c.transform.lp = g.transform.lp;
			c.transform.rotation = g.transform.rotation;
			c.transform.localScale = g.transform.localScale;
			foreach (var k in g.comps.Skip(1)) m[k] = c.Add((Component)System.Activator.CreateInstance(k.GetType()));
			foreach (Transform t in g.transform) Copy(t.gameObject, c.transform, m);
			return c;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> comps = new List<Component>();
		public Transform transform;
		public GameObject(string name) { this.name = name; transform = Add(new Transform()); Engine.all.Add(this); }
		internal T Add<T>(T c) where T : Component { c.gameObject = this; comps.Add(c); return c; }
		internal override void Gone() {
			base.Gone();
			Engine.all.Remove(this);
			transform.parent?.kids.Remove(transform);
			foreach (var c in comps) c.gone = true;
			foreach (Transform c in transform) c.gameObject.Gone();
		}
		public T GetComponent<T>() where T : Component => comps.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component, new() => Add(new T());
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Light light => GetComponent<Light>();
		public Camera camera => GetComponent<Camera>();
		public static GameObject Find(string n) => Engine.all.FirstOrDefault(g => g.name == n);
		public static GameObject[] FindGameObjectsWithTag(string t) => Engine.all.Where(g => g.tag == t).ToArray();
		/// <summary>
		/// A message that no behaviour handles is dropped silently here, whereas Unity's default
		/// SendMessage requires a receiver and logs an error.
		/// </summary>
		public void SendMessage(string m, object a) { foreach (var b in comps.OfType<MonoBehaviour>().ToList()) b.Call(m, a); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public new string name => gameObject.name;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		List<(IEnumerator e, float t)> cos;
		public void StartCoroutine(IEnumerator e) => Step(e);
		void Step(IEnumerator e) {
			if (e.MoveNext()) (cos ??= new List<(IEnumerator, float)>()).Add((e, Time.time + ((e.Current as WaitForSeconds)?.s ?? 0)));
		}
		internal void Resume() {
			if (cos != null) foreach (var c in cos.Where(c => c.t <= Time.time).ToList()) { cos.Remove(c); Step(c.e); }
		}
		internal void Call(string m, params object[] a) {
			GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, a);
		}
	}

	public class WaitForSeconds {
		internal float s;
		public WaitForSeconds(float s) => this.s = s;
	}

	// World positions follow the parent's position; rotations are world rotations.
	public class Transform : Component, IEnumerable {
		internal Vector3 lp;
		internal List<Transform> kids = new List<Transform>();
		Transform par;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 position { get => par ? par.position + lp : lp; set => lp = par ? value - par.position : value; }
		public Transform parent { get => par; set { var p = position; par?.kids.Remove(this); par = value; par?.kids.Add(this); position = p; } }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public void Rotate(Vector3 axis, float angle) => rotation.q *= N.Quaternion.CreateFromAxisAngle(axis.n, angle * (float)System.Math.PI / 180);
		public Transform Find(string n) => kids.FirstOrDefault(k => k.name == n);
		public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal N.Vector3 n => new N.Vector3(x, y, z);
		public static Vector3 zero => default;
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
		public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.n * k);
		public static Vector3 operator /(Vector3 a, float k) => new Vector3(a.n / k);
		public float magnitude => n.Length();
		public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;
		public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.n, b.n);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	}

	public struct Quaternion {
		internal N.Quaternion q;
		public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };
		public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, r.q));
	}

	public static class Time {
		public static float time;
	}

	public static class Random {
		static System.Random r = new System.Random();
		public static int seed { set { r = new System.Random(value); } }
		public static int Range(int min, int max) => min < max ? r.Next(min, max) : min;
		public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
		public static Quaternion rotation => new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(Range(0, 7f), Range(0, 7f), Range(0, 7f)) };
	}

	public static class Mathf {
		public static float Floor(float f) => (float)System.Math.Floor(f);
	}

	public static class Debug {
		public static void Log(object m) => System.Console.WriteLine(m);
	}

	public static class Screen {
		/// <summary>
		/// The screen is fixed at 1024 by 768 here; in Unity it is the size of the actual display
		/// or window.
		/// </summary>
		public static int width = 1024, height = 768;
	}

	public class AudioClip : Object { }
	public enum AudioRolloffMode { Linear }
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public AudioRolloffMode rolloffMode;
		public float maxDistance = 500;
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true once set, because nothing here plays or ends a clip; in Unity it
		/// turns false when the clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) {
			var g = new GameObject("One shot audio");
			g.transform.position = p;
			var s = g.AddComponent<AudioSource>();
			s.clip = c;
			s.Play();
			// The temporary object lives one second whatever the clip, whereas Unity keeps it for
			// the length of the clip.
			Destroy(g, 1);
		}
	}

	public enum PlayMode { StopAll }
	public class Animation : Behaviour {
		string playing;
		/// <summary>
		/// The mode is ignored, no clip is needed, and the name counts as playing until another
		/// Play; Unity needs the clip to exist and stops at its end.
		/// </summary>
		public void Play(string n, PlayMode m) => playing = n;
		public bool IsPlaying(string n) => playing == n;
	}

	// Mass 1: AddForce changes the velocity over one physics step of 0.02 s.
	public class Rigidbody : Component {
		public Vector3 velocity;
		public void AddForce(Vector3 f) => velocity += f * 0.02f;
	}

	public class Renderer : Behaviour { }
	public class Light : Behaviour { }

	public class Camera : Behaviour {
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.camera;
		// A perspective projection with a 60 degree field of view, to pixels.
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var d = new Vector3(N.Vector3.Transform((p - transform.position).n, N.Quaternion.Conjugate(transform.rotation.q)));
			float f = Screen.height / 2 / 0.57735f;
			return new Vector3(Screen.width / 2 + d.x * f / d.z, Screen.height / 2 + d.y * f / d.z, d.z);
		}
	}

	public class Texture2D : Object {
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	// No renderer: what would be drawn this frame is recorded.
	public static class GUI {
		public static List<(Rect rect, object what)> drawn = new List<(Rect, object)>();
		public static void DrawTexture(Rect r, Texture2D t) => drawn.Add((r, t));
		public static void Label(Rect r, string s) => drawn.Add((r, s));
	}

	public class Collision {
		public GameObject gameObject;
	}
}
