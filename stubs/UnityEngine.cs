// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI): only the members that the scripts
// use, and a player loop on a simulated clock that a host drives through Engine. It draws nothing:
// what the screen would show prints as one line on standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static void DestroyImmediate(Object obj) {
			if(obj is GameObject go) {
				Engine.objects.Remove(go);
				foreach(Component c in go.components) {
					DestroyImmediate(c);
				}
			} else if(obj is MonoBehaviour mb && !mb.destroyed) {
				mb.destroyed = true;
				Engine.coroutines.RemoveAll(c => c.owner == mb);
				Engine.Call(mb, "OnDestroy");
			}
		}
	}

	public class GameObject : Object {
		public Transform transform;
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			component.name = name;
			if(component is Transform t) {
				components.Remove(transform);
				transform = t;
			}
			components.Add(component);
			return component;
		}
		public void SetActive(bool value) {
			activeSelf = value;
		}
		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	// No parents, so position and localPosition are one value.
	public class Transform : Component {
		public Vector3 position;
		public Vector3 localPosition { get { return position; } set { position = value; } }
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get { return new Vector2(position.x, position.y); }
			set { position = new Vector3(value.x, value.y, position.z); }
		}
	}

	public class SpriteRenderer : Component {
		public Color color;
	}

	public class Texture2D : Object {
	}

	public class MonoBehaviour : Component {
		internal bool started;
		internal bool destroyed;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.Step(c);
			if(!c.done) {
				Engine.coroutines.Add(c);
			}
			return c;
		}
		// Stops only that very enumerator: a fresh one stops nothing.
		public void StopCoroutine(IEnumerator routine) {
			Engine.coroutines.RemoveAll(c => c.routine == routine);
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal Coroutine waitFor;
		internal bool done;
	}

	public sealed class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		public override string ToString() {
			return "(" + Engine.Format(x) + ", " + Engine.Format(y) + ", " + Engine.Format(z) + ")";
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public static Color operator +(Color x, Color y) {
			return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		}
		public static Color operator -(Color x, Color y) {
			return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
		}
	}

	public enum SystemLanguage { English, German }

	public enum KeyCode { Escape }

	public static class Application {
		public static string loadedLevelName { get; internal set; }
		// de... in LANG is German, all else English.
		public static SystemLanguage systemLanguage {
			get {
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("de") ? SystemLanguage.German : SystemLanguage.English;
			}
		}

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) {
			Engine.pendingLevel = name;
		}
		public static void Quit() {
			Engine.quit = true;
			Engine.Print("[app] quit");
		}
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode key) {
			return Engine.keyDown == key;
		}
	}

	public static class Time {
		public static float deltaTime { get { return Engine.FrameTime; } }
	}

	public static class Random {
		static System.Random random = new System.Random();

		// The upper bound is excluded.
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Engine.Print("[log] " + message);
		}
	}

	/// <summary>
	/// The player loop that the host drives: a fixed frame time on a simulated clock; each frame runs
	/// Update of every behaviour, then the coroutines, then a level load, then the Start of each new behaviour.
	/// </summary>
	public static class Engine {
		public const float FrameTime = 0.02f;
		// The host's scene builder: creates the objects of the scene with the given name.
		public static Action<string> SceneBuilder;
		public static List<GameObject> objects = new List<GameObject>();
		public static bool quit;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static double now;
		internal static string pendingLevel;
		internal static KeyCode? keyDown;
		static KeyCode? keyPressed;

		public static void Print(string line) {
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,7:0.00} {1}", now, line));
		}
		// Two decimals at most, and no minus sign on a rounded zero.
		public static string Format(float value) {
			return (Math.Round(value, 2) + 0.0).ToString(CultureInfo.InvariantCulture);
		}
		// The key is down in the next frame only.
		public static void PressKey(KeyCode key) {
			keyPressed = key;
		}
		public static void Run(float seconds) {
			for(int i = (int)Math.Round(seconds / FrameTime); i > 0 && !quit; i--) {
				Frame();
			}
		}
		public static void Frame() {
			now = Math.Round(now + FrameTime, 6);
			keyDown = keyPressed;
			keyPressed = null;
			foreach(MonoBehaviour mb in Behaviours().Where(b => b.started && !b.destroyed)) {
				Call(mb, "Update");
			}
			foreach(Coroutine c in coroutines.ToList()) {
				if(!c.done && coroutines.Contains(c) && now >= c.resumeAt - 1e-6 && (c.waitFor == null || c.waitFor.done)) {
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
			keyDown = null;
			if(pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach(GameObject go in objects.ToList()) {
					Object.DestroyImmediate(go);
				}
				Application.loadedLevelName = level;
				Print("[scene] " + level);
				SceneBuilder(level);
			}
			// New behaviours start before the next frame, so before the user can tap them.
			foreach(MonoBehaviour mb in Behaviours().Where(b => !b.started && !b.destroyed)) {
				mb.started = true;
				Call(mb, "Start");
			}
		}
		public static List<MonoBehaviour> Behaviours() {
			return objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
		}
		internal static void Call(MonoBehaviour mb, string method) {
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if(m != null) {
				Guard(() => m.Invoke(mb, null));
			}
		}
		// Runs the coroutine to its next yield and notes what it waits for.
		internal static void Step(Coroutine c) {
			Guard(() => {
				if(!c.routine.MoveNext()) {
					c.done = true;
					return;
				}
				c.waitFor = c.routine.Current as Coroutine;
				WaitForSeconds wait = c.routine.Current as WaitForSeconds;
				c.resumeAt = now + (wait != null ? wait.seconds : FrameTime);
			}, () => c.done = true);
		}
		// An exception is logged and the game goes on, as in Unity.
		public static void Guard(Action action, Action failed = null) {
			try {
				action();
			} catch(Exception e) {
				if(e is TargetInvocationException && e.InnerException != null) {
					e = e.InnerException;
				}
				Print("[exception] " + e.GetType().Name + ": " + e.Message);
				failed?.Invoke();
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		string value = "";
		public Color color;

		// Setting the text prints it as one line, since that is what the screen shows.
		public string text {
			get { return value; }
			set {
				this.value = value;
				Engine.Print("[text] " + name + ": " + value.Replace('\n', ' ').Trim());
			}
		}
	}
}
