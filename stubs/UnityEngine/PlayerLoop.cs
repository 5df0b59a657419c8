// Stand-in for the game engine's player loop: frames, fixed steps, triggers, coroutines and the
// messages (Start, FixedUpdate, Update, OnTriggerEnter2D, OnGUI, OnApplicationPause).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class PlayerLoop {
		class Coroutine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string name;
			public double until;
			public long mark;
		}

		public static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static double time, fixedTime;
		static long frame, fixedStep;

		/// <summary>
		/// Empties the scene and the clock, so that a new scene starts as at a fresh start.
		/// </summary>
		public static void Reset () {
			objects.Clear();
			coroutines.Clear();
			started.Clear();
			touching.Clear();
			time = fixedTime = frame = fixedStep = 0;
			Time.timeScale = 1;
			Input.mousePosition = new Vector3();
		}

		/// <summary>
		/// One frame of 1/60 s scaled time: Start, the fixed steps of 0.02 s (FixedUpdate, triggers,
		/// WaitForFixedUpdate), Update, then the coroutines waiting on a frame or on WaitForSeconds.
		/// </summary>
		public static void Frame () {
			frame++;
			time += Time.timeScale / 60.0;
			Each("Start");
			while (fixedTime + 0.02 <= time + 1e-9) {
				fixedTime += 0.02;
				fixedStep++;
				Each("FixedUpdate");
				Triggers();
				Resume(c => c.routine.Current is WaitForFixedUpdate && c.mark < fixedStep);
			}
			Each("Update");
			Resume(c => !(c.routine.Current is WaitForFixedUpdate) && (c.routine.Current is WaitForSeconds ? c.until <= time + 1e-9 : c.mark < frame));
		}

		/// <summary>
		/// One OnGUI pass; the first button whose caption holds the text returns true.
		/// </summary>
		public static void OnGUI (string press) {
			GUI.press = press;
			Each("OnGUI");
			GUI.press = null;
		}

		public static void OnApplicationPause (bool pause) {
			Each("OnApplicationPause", pause);
		}

		/// <summary>
		/// Sends a message to the active behaviours; Start goes once to each, and the others only to
		/// those started.
		/// </summary>
		static void Each (string message, params object[] args) {
			foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) {
				if (behaviour.gameObject.activeInHierarchy && (message == "Start" ? started.Add(behaviour) : started.Contains(behaviour))) {
					Send(behaviour, message, args);
				}
			}
		}

		/// <summary>
		/// Calls the named method, public or not, if the target has it; an exception is printed and
		/// ends only that call.
		/// </summary>
		public static object Send (object target, string method, params object[] args) {
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				return info?.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// OnTriggerEnter2D goes to both objects when two active colliders start to overlap.
		/// </summary>
		static void Triggers () {
			List<Collider2D> colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).ToList();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D a in colliders) {
				foreach (Collider2D b in colliders) {
					Vector3 p = a.transform.position, q = b.transform.position;
					if (a != b && Math.Pow(p.x - q.x, 2) + Math.Pow(p.y - q.y, 2) < Math.Pow(a.radius + b.radius, 2) && now.Add((a, b)) && !touching.Contains((a, b))) {
						foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>()) {
							Send(behaviour, "OnTriggerEnter2D", b);
						}
					}
				}
			}
			touching = now;
		}

		/// <summary>
		/// Runs the coroutine at once up to its first yield.
		/// </summary>
		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(coroutine);
			Step(coroutine);
		}

		static void Step (Coroutine coroutine) {
			bool more = false;
			try {
				more = coroutine.routine.MoveNext();
			} catch (Exception e) {
				Debug.Log(e);
			}
			if (!more) {
				coroutines.Remove(coroutine);
			}
			coroutine.until = time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
			coroutine.mark = coroutine.routine.Current is WaitForFixedUpdate ? fixedStep : frame;
		}

		static void Resume (Func<Coroutine, bool> ready) {
			foreach (Coroutine coroutine in coroutines.ToList()) {
				if (coroutines.Contains(coroutine) && ready(coroutine)) {
					Step(coroutine);
				}
			}
		}

		/// <summary>
		/// Stops the owner's coroutines of that name (all with null), even the one running now.
		/// </summary>
		internal static void StopCoroutines (MonoBehaviour owner, string name) {
			coroutines.RemoveAll(c => c.owner == owner && (name == null || c.name == name));
		}

		internal static void StopInactive () {
			coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
		}
	}
}
