// Stand-in for the Unity engine (UnityEngine): not Unity, only the part of its API that this
// project calls, doing the least that lets the scripts run. Objects, components, lifecycle and
// coroutines are here; the frame loop, scene loading and copying are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get => _name; set => _name = value; }

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool aLive = a, bLive = b;
			return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Instantiate(original, position, rotation);
		public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
		/// <summary>
		/// A child's root gets marked and kept here, unlike Unity, which keeps only root objects
		/// and warns when given a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).transform.Root().gameObject.kept = true;
		public static T FindObjectOfType<T>() where T : Object => Engine.Active.OfType<T>().FirstOrDefault();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }
		public bool activeInHierarchy => activeSelf && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.Register(this);
		}

		public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		/// <summary>
		/// Matches the whole name only, unlike Unity, which also reads a name containing a slash as
		/// a path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.Live.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal virtual void Step(float dt) { }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour m && gameObject.activeInHierarchy) Engine.Call(m, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => _enabled && gameObject && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print(object message) => Debug.Log(message);

		/// <summary>Runs the routine at once up to its first yield; the rest runs in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Next();
			return c;
		}

		/// <summary>Stops only that very routine instance, so a freshly made one stops nothing.</summary>
		public void StopCoroutine(IEnumerator routine) => Engine.coroutines.ForEach(c => { if (c.routine == routine) c.done = true; });

		/// <summary>Stops the coroutines started by that method name; the scripts start theirs from an IEnumerator only, so none is.</summary>
		public void StopCoroutine(string methodName) { }

		public void StopAllCoroutines() => Engine.coroutines.ForEach(c => { if (c.owner == this) c.done = true; });
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		int frame;
		double resumeAt;

		internal void Next()
		{
			if (done) return;
			if (!routine.MoveNext()) { done = true; return; }
			frame = Engine.frameCount;
			// Any yielded value other than WaitForSeconds waits just one frame, a started
			// Coroutine included, unlike Unity, which waits for a yielded coroutine to finish.
			resumeAt = routine.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
		}

		internal void Tick()
		{
			if (!owner.gameObject.activeInHierarchy) done = true;
			else if (frame < Engine.frameCount && Engine.time >= resumeAt) Engine.Guard(Next);
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>A child keeps its offset from its parent as the parent moves; it does not turn with it.</summary>
		public Vector3 position
		{
			get => _parent ? _parent.position + localPosition : localPosition;
			set => localPosition = _parent ? value - _parent.position : value;
		}
		/// <summary>Children do not turn with their parent here, so local and world rotation are one.</summary>
		public Quaternion localRotation { get => rotation; set => rotation = value; }
		public Transform parent { get => _parent; set => SetParent(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 world = position;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays) position = world;
		}

		internal Transform Root() => _parent ? _parent.Root() : this;
		public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// A fixed sixtieth of a second times timeScale, unlike Unity, where it is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime => timeScale / 60f;
		public static float time => (float)Engine.time;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Application
	{
		public static string identifier = "com.example.fpsgame";
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() { Debug.Log("Application.Quit"); Engine.quit = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 unless a caller sets them, unlike Unity, which reports the real
		/// screen or window size.
		/// </summary>
		public static int width = 1920, height = 1080;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
	}

	/// <summary>Kept in a plain text file: PLAYERPREFS_FILE, else playerprefs.txt in the working folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

		public static IReadOnlyDictionary<string, string> All
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (var line in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2))
							prefs[line[0]] = line[1];
				}
				return prefs;
			}
		}

		/// <summary>
		/// Each change rewrites the whole file at once, unlike Unity, which keeps changes until
		/// PlayerPrefs.Save or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			_ = All;
			prefs[key] = System.Convert.ToString(value, CultureInfo.InvariantCulture);
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value));
		}

		public static bool HasKey(string key) => All.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => All.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => All.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => All.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static void DeleteAll() { _ = All; prefs.Clear(); File.WriteAllText(FilePath, ""); }
	}

	/// <summary>Stores parameters and layer weights; there are no clips, so no animation events.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
		/// <summary>
		/// A trigger stays set here, unlike Unity, where the animator resets it once a transition
		/// uses it.
		/// </summary>
		public void SetTrigger(string name) => parameters[name] = true;
		public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
		public override string ToString() => string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).Concat(layerWeights.Select(l => "layer" + l.Key + "=" + l.Value)));
	}

	public class AudioClip : Object { }
	public class Sprite : Object { }

	/// <summary>No sound: PlayOneShot prints the clip's name.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, unlike Unity, where it turns false when a clip that
		/// does not loop has ended.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => Debug.Log("sound " + clip?.name);
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
