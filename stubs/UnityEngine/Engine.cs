// Stand-in for Unity's player loop (UnityEngine): message calls, frame order, coroutines, deferred
// Destroy, scene loading and Instantiate's copy of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static readonly List<GameObject> roots = new List<GameObject>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly List<Action> frameHooks = new List<Action>();
		public static string loadedLevel;
		public static int frame;
		public static bool quit;
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo method(Type type, string name) {
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
			methods[key] = found;
			return found;
		}

		internal static void invoke(MonoBehaviour mb, MethodInfo m, object value) {
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
			try {
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine) startCoroutine(mb, routine, m.Name);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static void call(MonoBehaviour mb, string name, object value = null) {
			MethodInfo m = method(mb.GetType(), name);
			if (m != null) invoke(mb, m, value);
		}

		// A behaviour that is added: Awake and OnEnable now when its object is active.
		internal static void created(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			mb.createdFrame = frame;
			if (c.gameObject.activeInHierarchy) wake(mb);
		}

		static void wake(MonoBehaviour mb) {
			if (!mb.awoken) {
				mb.awoken = true;
				call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed) call(mb, "OnEnable");
		}

		internal static void setActiveTree(GameObject go, bool active, bool inHierarchy) {
			if (!inHierarchy) return;
			foreach (GameObject g in go.transform.tree().ToArray()) {
				if (!activeUpTo(g, go)) continue;
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) {
					if (active) {
						if (!mb.awoken) mb.createdFrame = frame;
						wake(mb);
					} else if (mb.awoken && mb.enabled) {
						call(mb, "OnDisable");
					}
				}
			}
		}

		static bool activeUpTo(GameObject g, GameObject top) {
			for (Transform t = g.transform; t != top.transform; t = t.parent)
				if (!t.gameObject.activeSelf) return false;
			return true;
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine c = new Coroutine { owner = owner, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			step(c);
			return c;
		}

		// Runs the coroutine until it yields something to wait for.
		static void step(Coroutine c) {
			while (!c.finished) {
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
					c.finished = true;
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					c.finished = true;
					return;
				}
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) c.finished = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) {
					c.stack.Push(nested);
					continue;
				}
				if (y is WaitForSeconds w) y = Time.time + w.seconds;
				c.waitFor = y;
				return;
			}
		}

		static bool ready(Coroutine c) {
			object w = c.waitFor;
			if (w is float until) return Time.time >= until;
			if (w is WWW www) return www.isDone;
			if (w is Coroutine other) return other.finished;
			return true;
		}

		public static IEnumerable<MonoBehaviour> activeBehaviours() {
			foreach (GameObject root in roots.ToArray())
				if (root.activeInHierarchy)
					foreach (GameObject go in root.transform.tree().ToArray())
						if (go.activeInHierarchy)
							foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
								if (mb.enabled && mb.awoken && !mb.destroyed) yield return mb;
		}

		// One frame in Unity's order: Start, Update, coroutines, tweens, OnGUI, Destroy.
		public static void runFrame(float deltaTime) {
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			// No FixedUpdate or LateUpdate is ever called in this stub, unlike Unity, which calls
			// LateUpdate after every Update pass.
			foreach (MonoBehaviour mb in activeBehaviours().ToArray())
				if (!mb.started && mb.createdFrame < frame && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) {
					mb.started = true;
					call(mb, "Start");
				}
			foreach (MonoBehaviour mb in activeBehaviours().ToArray())
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) call(mb, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.finished && ready(c)) step(c);
			coroutines.RemoveAll(c => c.finished);
			foreach (Action hook in frameHooks.ToArray()) hook();
			foreach (MonoBehaviour mb in activeBehaviours().ToArray())
				if (mb.started && mb.gameObject.activeInHierarchy) call(mb, "OnGUI");
			Input.endFrame();
			destroyNow();
		}

		static void destroyNow() {
			while (destroyQueue.Count > 0) {
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue) {
					if (o.destroyed) continue;
					GameObject go = o as GameObject;
					if (go != null) {
						bool wasActive = go.activeInHierarchy;
						foreach (GameObject g in go.transform.tree().ToArray()) {
							foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) {
								if (wasActive && g.activeInHierarchy && mb.awoken && mb.enabled) call(mb, "OnDisable");
								if (mb.awoken) call(mb, "OnDestroy");
							}
						}
						if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
						roots.Remove(go);
						foreach (GameObject g in go.transform.tree().ToArray()) {
							g.destroyed = true;
							foreach (Component c in g.components) c.destroyed = true;
						}
					} else {
						Component c = (Component)o;
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken) {
							if (mb.enabled && mb.gameObject.activeInHierarchy) call(mb, "OnDisable");
							call(mb, "OnDestroy");
						}
						c.destroyed = true;
						c.gameObject.components.Remove(c);
					}
				}
			}
		}

		// Destroys every root not kept, builds the named scene, then tells every object.
		public static void loadLevel(string name) {
			foreach (GameObject root in roots.ToArray())
				if (!root.keep) Object.Destroy(root);
			destroyNow();
			loadedLevel = name;
			scenes[name]();
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in root.transform.tree().ToArray())
					go.SendMessage("OnLevelWasLoaded", 0, false);
		}
	}

	// Instantiate: the tree copied, components created anew, public fields copied, links remapped.
	static class Cloner {
		internal static bool suspended;

		internal static GameObject clone(GameObject original) {
			Dictionary<object, object> map = new Dictionary<object, object>();
			suspended = true;
			GameObject copy;
			try {
				copy = copyTree(original, null, map);
				copy.name = original.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in map.ToArray())
					if (pair.Key is Component from && !(from is Transform)) copyFields(from, (Component)pair.Value, map);
			} finally {
				suspended = false;
			}
			foreach (GameObject go in copy.transform.tree().ToArray())
				foreach (Component c in go.components.ToArray())
					Engine.created(c);
			return copy;
		}

		static GameObject copyTree(GameObject from, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(from.name);
			go.tag = from.tag;
			if (!from.activeSelf) go.SetActive(false);
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = from.transform.localPosition;
			go.transform.localScale = from.transform.localScale;
			go.transform.localEulerAngles = from.transform.localEulerAngles;
			map[from] = go;
			map[from.transform] = go.transform;
			foreach (Component c in from.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in from.transform.children.ToArray())
				if (!child.destroyed) copyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void copyFields(Component from, Component to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Public fields marked NonSerialized or readonly are copied here too, though
					// Unity's Instantiate leaves them out of the copy.
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, remap(f.GetValue(from), map));
				}
		}

		static object remap(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Array array && !(value is string)) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in list) copy.Add(remap(o, map));
				return copy;
			}
			// Any other reference, a Dictionary among them, is shared with the original in this
			// stub. Unity does not serialize a Dictionary, so in the clone it stays at its initial
			// value.
			return value;
		}
	}
}
