// Stand-in for the game engine (UnityEngine): objects, components and behaviours, as far as the
// game's scripts and the example call them. Nothing is drawn; the player loop is in PlayerLoop.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// Clones the original's GameObject with all its components; fields of the clone that pointed at
		/// the original's own components point at the clone's.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			Component source = (Component)original;
			GameObject clone = new GameObject(source.gameObject.name + "(Clone)");
			clone.SetActive(source.gameObject.activeSelf);

			Dictionary<Component, Component> copies = new Dictionary<Component, Component>();
			foreach (Component component in source.gameObject.components) {
				Component copy = (Component)component.MemberwiseClone();
				copy.gameObject = clone;
				copies[component] = copy;
			}
			clone.components = source.gameObject.components.Select(c => copies[c]).ToList();

			foreach (Component copy in clone.components) {
				foreach (FieldInfo field in copy.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (field.GetValue(copy) is Component own && copies.ContainsKey(own)) {
						field.SetValue(copy, copies[own]);
					}
				}
			}
			clone.transform.position = position;
			return copies[source];
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();

		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			PlayerLoop.objects.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Deactivating stops the coroutines of the behaviours on this object and below it.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
			if (!value) {
				PlayerLoop.StopInactive();
			}
		}

		/// <summary>
		/// A RectTransform takes the place of the plain Transform.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			if (component is Transform && components.Count > 0) {
				components[0] = component;
			} else {
				components.Add(component);
			}
			return component;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
	}

	public class MonoBehaviour : Component {
		public void StartCoroutine (string methodName) {
			PlayerLoop.StartCoroutine(this, (IEnumerator)PlayerLoop.Send(this, methodName), methodName);
		}

		public void StartCoroutine (IEnumerator routine) {
			PlayerLoop.StartCoroutine(this, routine, null);
		}

		public void StopCoroutine (string methodName) {
			PlayerLoop.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines () {
			PlayerLoop.StopCoroutines(this, null);
		}
	}

	/// <summary>
	/// Positions are kept in world space; SetParent keeps the world position, as the engine's does.
	/// </summary>
	public class Transform : Component {
		public Vector3 position;
		public Transform parent;

		public void SetParent (Transform parent) {
			this.parent = parent;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
	}

	public class TrailRenderer : Component {
		public float time;
	}

	public class SpriteRenderer : Component {
		public Color color;
	}

	/// <summary>
	/// In the stand-in every 2D collider is a trigger circle of this radius around the object.
	/// </summary>
	public class Collider2D : Component {
		public float radius;
	}

	public class AudioSource : Component {
		public void Play () {
			Debug.Log("Play " + gameObject.name);
		}

		public void Stop () {
		}
	}

	/// <summary>
	/// An orthographic camera over a 900x1600 screen.
	/// </summary>
	public class Camera : Component {
		public static Camera main;

		public float orthographicSize = 5;

		public Camera () {
			main = this;
		}

		public Vector3 ScreenToWorldPoint (Vector3 position) {
			float height = 2 * orthographicSize;
			float width = height * 900 / 1600;
			return new Vector3(transform.position.x + (position.x / 900 - 0.5f) * width, transform.position.y + (position.y / 1600 - 0.5f) * height, position.z);
		}
	}
}
