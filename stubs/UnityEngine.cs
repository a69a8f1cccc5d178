// Stand-in for the Unity engine, the host of these scripts. It is not Unity: it holds only the
// members that this project calls, and runs the scripts as Unity does (Awake, OnEnable, Start,
// Update, coroutines, PlayerPrefs in memory). Host is its own, not Unity's: it runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		public static implicit operator bool (Object obj) {
			return obj is not null;
		}

		public static GameObject Instantiate (GameObject original) {
			return new GameObject (original.name + "(Clone)");
		}

		public static T FindObjectOfType<T> (bool includeInactive = false) where T : Component {
			return Resources.FindObjectsOfTypeAll<T> ().FirstOrDefault (c => includeInactive || c.gameObject.activeSelf);
		}
	}

	public sealed class GameObject : Object {
		internal static readonly List<GameObject> all = new List<GameObject> ();
		internal readonly List<Component> components = new List<Component> ();
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			all.Add (this);
		}

		public GameObject gameObject { get { return this; } }

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>
		/// Switching an object on runs Awake the first time and OnEnable every time; switching it off
		/// stops the coroutines of its scripts.
		/// </summary>
		public void SetActive (bool value) {
			if (value != activeSelf) {
				activeSelf = value;
				if (value) {
					foreach (MonoBehaviour script in components.OfType<MonoBehaviour> ().ToList ()) {
						Host.Enable (script);
					}
				} else {
					Host.Stop (this);
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component {
		public Transform parent { get; private set; }

		public void SetParent (Transform parent, bool worldPositionStays) {
			this.parent = parent;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public static void print (object message) {
			Console.WriteLine (message);
		}

		public void StartCoroutine (IEnumerator routine) {
			Host.Resume (this, routine);
		}

		/// <summary>
		/// Calls the message's method by name, private ones too, as Unity does.
		/// </summary>
		internal void Send (string message) {
			GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	/// <summary>
	/// The stand-in's own frame loop, in place of Unity's player loop: each RunFrame advances the
	/// time by a fixed step, wakes what is on and not woken yet, runs pending Starts, then Updates,
	/// then the coroutines that are due.
	/// </summary>
	public static class Host {
		const float step = 1f / 60;
		static float time;
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float wakeAt)> routines = new List<(MonoBehaviour, IEnumerator, float)> ();

		public static void NewScene () {
			GameObject.all.Clear ();
			routines.Clear ();
			time = 0;
		}

		static IEnumerable<MonoBehaviour> Scripts () {
			return GameObject.all.ToList ().Where (o => o.activeSelf)
				.SelectMany (o => o.components.OfType<MonoBehaviour> ().ToList ()).Where (s => s.enabled);
		}

		internal static void Enable (MonoBehaviour script) {
			if (!script.awoken) {
				script.awoken = true;
				script.Send ("Awake");
			}
			script.Send ("OnEnable");
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) {
				routines.Add ((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
		}

		internal static void Stop (GameObject obj) {
			routines.RemoveAll (r => r.owner.gameObject == obj);
		}

		public static void RunFrame () {
			time += step;
			foreach (MonoBehaviour script in Scripts ().Where (s => !s.awoken)) {
				Enable (script);
			}
			foreach (MonoBehaviour script in Scripts ().Where (s => !s.started)) {
				script.started = true;
				script.Send ("Start");
			}
			foreach (MonoBehaviour script in Scripts ().Where (s => s.started)) {
				script.Send ("Update");
			}
			var due = routines.Where (r => r.wakeAt <= time).ToList ();
			routines.RemoveAll (due.Contains);
			foreach (var (owner, routine, wakeAt) in due) {
				Resume (owner, routine);
			}
		}

		/// <summary>
		/// Sends OnApplicationQuit, as Unity does when the player quits.
		/// </summary>
		public static void Quit () {
			foreach (MonoBehaviour script in Scripts ()) {
				script.Send ("OnApplicationQuit");
			}
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class HideInInspector : Attribute {
	}

	public class Sprite : Object {
	}

	public class Texture : Object {
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	/// <summary>
	/// Each renderer holds its own material, as Unity's material property gives it.
	/// </summary>
	public class MeshRenderer : Component {
		public Material material = new Material ();
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>The stand-in's own record of every clip played, for a run or a test.</summary>
		public readonly List<AudioClip> played = new List<AudioClip> ();

		public void Play () {
			isPlaying = true;
			played.Add (clip);
		}

		public void Stop () {
			isPlaying = false;
		}

		public void PlayOneShot (AudioClip clip) {
			played.Add (clip);
		}
	}

	/// <summary>
	/// Keeps ints and strings in memory for one run.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public static int GetInt (string key) {
			return GetInt (key, 0);
		}

		public static int GetInt (string key, int defaultValue) {
			return values.TryGetValue (key, out object value) && value is int number ? number : defaultValue;
		}

		public static void SetInt (string key, int value) {
			values [key] = value;
		}

		public static string GetString (string key) {
			return values.TryGetValue (key, out object value) && value is string text ? text : "";
		}

		public static void SetString (string key, string value) {
			values [key] = value;
		}

		public static bool HasKey (string key) {
			return values.ContainsKey (key);
		}

		public static void DeleteAll () {
			values.Clear ();
		}
	}

	public static class Resources {
		public static void UnloadUnusedAssets () {
		}

		/// <summary>
		/// Every object of the scene and every component on one, switched on or off.
		/// </summary>
		public static T[] FindObjectsOfTypeAll<T> () where T : Object {
			return GameObject.all.SelectMany (o => o.components.Prepend<Object> (o)).OfType<T> ().ToArray ();
		}
	}

	public static class Application {
		/// <summary>Set in Unity's player settings; a setting of the stand-in here.</summary>
		public static string bundleIdentifier = "com.example.program";
		public static string openedURL;

		public static void OpenURL (string url) {
			openedURL = url;
			Console.WriteLine ("OpenURL " + url);
		}
	}
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Sprite sprite;
		float fill = 1;

		public float fillAmount {
			get { return fill; }
			set { fill = Math.Clamp (value, 0, 1); }
		}

		public void SetNativeSize () {
		}
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}

	public class Text : Behaviour {
		public string text = "";
	}
}

namespace UnityEngine.SceneManagement {

	public static class SceneManager {
		public static string loadedScene;

		public static void LoadScene (string sceneName) {
			loadedScene = sceneName;
			Console.WriteLine ("LoadScene " + sceneName);
		}
	}
}
