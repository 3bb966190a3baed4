// Stand-in for the Unity engine: Runtime, the player loop and the host's handle on the engine
// (scenes, prefabs, frames, input), plus the bookkeeping of live objects, messages, coroutines,
// Invoke and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Runtime {
		enum Phase { Between, Update, Coroutines, LateUpdate, EndOfFrame }

		class InvokeEntry {
			public MonoBehaviour owner;
			public string methodName;
			public double due;
			public float rate;
			public bool cancelled;
		}

		class PendingDestroy {
			public Object target;
			public double due;
		}

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<Animation> animations = new List<Animation>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<PendingDestroy> pendingDestroy = new List<PendingDestroy>();
		static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		static HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
		static Phase phase = Phase.Between;
		static int deferDepth;  // > 0 while a scene builder runs: Awake/OnEnable wait for its end
		static int cloneDepth;  // > 0 while Instantiate builds a copy: no messages until it is whole

		internal static int frame;
		internal static double time;
		internal static float deltaTime;

		/// <summary>Input.acceleration returns this (the host's `tilt X`).</summary>
		public static Vector3 acceleration;
		/// <summary>Set by Application.Quit (which also saves PlayerPrefs).</summary>
		public static bool quitRequested;

		// ---- host API ----

		/// <summary>The builder makes the scene's objects when the scene is loaded.</summary>
		public static void RegisterScene (string name, Action build) {
			scenes[name] = build;
		}

		/// <summary>Ends the objects not kept by DontDestroyOnLoad, runs the builder, then Awake/OnEnable of its active objects.</summary>
		public static void LoadScene (string name) {
			// The old objects go and the builder runs at once, within this call, whereas Unity's
			// SceneManager.LoadScene finishes the load in the next frame.
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (GameObject go in Roots()) {
				if (!go.keepOnLoad) DestroyNow(go);
			}
			RunBuilder(build);
		}

		/// <summary>Runs code that makes objects as a scene file would: Awake/OnEnable wait until it returns.</summary>
		public static void RunBuilder (Action build) {
			deferDepth++;
			try {
				build();
			} catch (Exception e) {
				LogException(e);
			} finally {
				deferDepth--;
			}
			if (deferDepth == 0) {
				foreach (MonoBehaviour mb in behaviours.ToArray()) UpdateState(mb);
			}
		}

		/// <summary>Resources.Load(path) returns this object; it becomes an asset: out of the scene, no messages, survives loads.</summary>
		public static void RegisterPrefab (string path, Object prefab) {
			prefabs[path] = prefab;
			GameObject go = prefab as GameObject;
			if (go == null && prefab is Component) go = ((Component)prefab).gameObject;
			if (go != null) MarkAsset(go);
		}

		/// <summary>One frame: time advances, pending Start, Update, Invoke, coroutines, animations, LateUpdate,
		/// end-of-frame coroutines, end-of-frame destroys, scene async loads.</summary>
		public static void Step (float dt) {
			if (dt < 0f) dt = 0f;
			frame++;
			time += dt;
			deltaTime = dt;
			keysNow = keysPending;
			keysPending = new HashSet<KeyCode>();

			// No FixedUpdate or physics pass runs in a frame, unlike Unity's player loop, which
			// calls FixedUpdate zero or more times per frame at fixedDeltaTime intervals before
			// Update.
			phase = Phase.Update;
			RunStarts();
			// Only what was on when the pass began: a button switched on by an Update of this frame
			// does not see this frame's key press too.
			foreach (MonoBehaviour mb in behaviours.FindAll(b => b.isOn && b.started && !b.destroyed)) {
				if (mb.isOn && !mb.destroyed) CallMessage(mb, "Update");
			}
			RunInvokes();
			phase = Phase.Coroutines;
			RunCoroutines(false);
			foreach (Animation a in animations.ToArray()) {
				if (!a.destroyed && a.enabled && !a.gameObject.isAsset && a.gameObject.activeInHierarchy) a.Tick(dt);
			}
			RunStarts();
			phase = Phase.LateUpdate;
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.isOn && mb.started && !mb.destroyed) CallMessage(mb, "LateUpdate");
			}
			phase = Phase.EndOfFrame;
			RunCoroutines(true);
			RunDestroys();
			RunAsyncLoads(dt);
			phase = Phase.Between;
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			animations.RemoveAll(a => a.destroyed);
			cameras.RemoveAll(c => c.destroyed);
		}

		/// <summary>Steps until that much game time has passed (stops early when Application.Quit was called).</summary>
		public static void Run (float seconds, float dt = 1f / 30f) {
			if (dt <= 0f) return;
			int steps = (int)Math.Ceiling(seconds / dt - 1e-4);
			bool wasQuit = quitRequested;
			for (int i = 0; i < steps; i++) {
				Step(dt);
				if (quitRequested && !wasQuit) break;
			}
		}

		/// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
		public static void PressKey (KeyCode key) {
			keysPending.Add(key);
		}

		/// <summary>"Root/Child/Grandchild" by names, active or not; null if none.</summary>
		public static GameObject Find (string path) {
			// Inactive objects are found too, unlike Unity's GameObject.Find, which returns only
			// active ones.
			if (string.IsNullOrEmpty(path)) return null;
			string[] parts = path.Split(new char[] { '/' }, 2);
			foreach (GameObject root in Roots()) {
				if (root.name != parts[0]) continue;
				if (parts.Length == 1) return root;
				Transform t = root.transform.Find(parts[1]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		public static string PathOf (GameObject go) {
			if (go == null) return null;
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		/// <summary>Live root objects of the scene (not prefabs), in creation order.</summary>
		public static List<GameObject> Roots () {
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in objects) {
				if (!go.destroyed && !go.isAsset && go.transform.parent == null) roots.Add(go);
			}
			return roots;
		}

		/// <summary>For tests: destroys every live object at once (prefabs and registrations stay), time = 0,
		/// input cleared, PlayerPrefs reloaded from its (possibly new) path.</summary>
		public static void Reset () {
			foreach (GameObject go in Roots()) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			animations.RemoveAll(a => a.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			pendingStart.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			asyncLoads.Clear();
			keysPending.Clear();
			keysNow.Clear();
			frame = 0;
			time = 0;
			deltaTime = 0f;
			Time.fixedDeltaTime = 0.02f;
			acceleration = Vector3.zero;
			quitRequested = false;
			phase = Phase.Between;
			AndroidJavaObject.calls.Clear();
			PlayerPrefs.Reload();
		}

		// ---- objects ----

		internal static void RegisterObject (GameObject go) {
			objects.Add(go);
		}

		internal static void ComponentAdded (Component c) {
			if (c is MonoBehaviour) {
				behaviours.Add((MonoBehaviour)c);
				UpdateState((MonoBehaviour)c);
			} else if (c is Animation) {
				animations.Add((Animation)c);
			} else if (c is Camera) {
				cameras.Add((Camera)c);
			}
		}

		internal static void MarkAsset (GameObject go) {
			go.isAsset = true;
			foreach (Component c in go.components) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					mb.isOn = false;
					StopCoroutines(mb, null);
				}
			}
			foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
		}

		/// <summary>Live objects of that type (GameObjects or components) on active objects, creation order.</summary>
		internal static List<Object> FindLive (Type type, bool firstOnly) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects) {
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) {
					found.Add(go);
				} else {
					foreach (Component c in go.components) {
						if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
					}
				}
				if (firstOnly && found.Count > 0) break;
			}
			return found;
		}

		/// <summary>Brings every script of the object and its children in line with its activity.</summary>
		internal static void RefreshHierarchy (GameObject go) {
			if (deferDepth > 0 || cloneDepth > 0 || go.isAsset || go.destroyed) return;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.children.ToArray()) RefreshHierarchy(child.gameObject);
		}

		/// <summary>Awake on first activity, OnEnable/OnDisable as enabled-and-active changes, coroutines end when inactive.</summary>
		internal static void UpdateState (MonoBehaviour mb) {
			if (deferDepth > 0 || cloneDepth > 0) return;
			GameObject go = mb.gameObject;
			if (mb.destroyed || go == null || go.destroyed || go.isAsset) return;
			bool active = go.activeInHierarchy;
			if (active && !mb.awoken) {
				mb.awoken = true;
				CallMessage(mb, "Awake");
				if (mb.destroyed || go.destroyed) return;
				active = go.activeInHierarchy;
			}
			bool want = active && mb.enabledFlag;
			if (want && !mb.isOn) {
				mb.isOn = true;
				if (!mb.started && !mb.startQueued) {
					mb.startQueued = true;
					pendingStart.Add(mb);
				}
				CallMessage(mb, "OnEnable");
			} else if (!want && mb.isOn) {
				mb.isOn = false;
				CallMessage(mb, "OnDisable");
			}
			if (!go.activeInHierarchy) StopCoroutines(mb, null);
		}

		static void RunStarts () {
			for (int round = 0; round < 100 && pendingStart.Count > 0; round++) {
				MonoBehaviour[] batch = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour mb in batch) {
					mb.startQueued = false;
					if (mb.started || mb.destroyed || !mb.isOn || mb.gameObject.isAsset) continue;
					mb.started = true;
					object result = CallMessage(mb, "Start");
					if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
				}
			}
		}

		// ---- messages ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// <summary>The script's methods of that name, whatever their access, the most derived first.</summary>
		static MethodInfo[] Methods (Type type, string name) {
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, MethodInfo[]>();
				methodCache[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
					}
				}
				found = list.ToArray();
				byName[name] = found;
			}
			return found;
		}

		/// <summary>A method for a call with one argument (hasArg) or none. A non-null argument prefers a method
		/// taking it, a null one the parameterless method; either falls back to the other kind.</summary>
		internal static MethodInfo FindMethod (Type type, string name, object arg, bool hasArg) {
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(type, name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) {
					if (none == null) none = m;
				} else if (hasArg && one == null) {
					Type pt = ps[0].ParameterType;
					if (arg == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(arg)) one = m;
				}
			}
			if (arg == null) return none ?? one;
			return one ?? none;
		}

		static object CallMessage (MonoBehaviour mb, string name) {
			MethodInfo m = FindMethod(mb.GetType(), name, null, false);
			if (m == null) return null;
			return Call(mb, m, null);
		}

		static object Call (MonoBehaviour mb, MethodInfo m, object[] args) {
			try {
				return m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				LogException(e.InnerException ?? e);
			} catch (Exception e) {
				LogException(e);
			}
			return null;
		}

		/// <summary>SendMessage to one script: false when it has no such method.</summary>
		internal static bool SendTo (MonoBehaviour mb, string name, object value) {
			MethodInfo m = FindMethod(mb.GetType(), name, value, true);
			if (m == null) return false;
			object result = Call(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			if (result is IEnumerator && mb.gameObject.activeInHierarchy) StartCoroutine(mb, (IEnumerator)result, null);
			return true;
		}

		/// <summary>Prints an exception as Unity's console does; the frame goes on.</summary>
		internal static void LogException (Exception e) {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(e.GetType().Name).Append(": ").Append(e.Message);
			foreach (string line in (e.StackTrace ?? "").Split('\n')) {
				string l = line.TrimEnd('\r');
				if (l.Length == 0 || l.TrimStart().StartsWith("at System.Reflection.")) continue;
				sb.Append(Environment.NewLine).Append(l);
			}
			Console.Error.WriteLine(sb.ToString());
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine (MonoBehaviour mb, IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (!Object.IsAlive(mb) || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + (mb.gameObject != null ? mb.gameObject.name : "") + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(mb, routine, methodName);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance (Coroutine co) {
			if (co.done) return;
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				LogException(e);
				more = false;
			}
			if (co.done) return;
			if (!more) {
				co.done = true;
				foreach (Coroutine w in co.waiters.ToArray()) Advance(w);
				co.waiters.Clear();
				return;
			}
			object y = co.routine.Current;
			co.asyncOp = null;
			if (y is WaitForSeconds) {
				co.wait = Coroutine.Wait.Seconds;
				co.resumeTime = time + ((WaitForSeconds)y).seconds;
				co.resumeFrame = frame + 1;
			} else if (y is WaitForEndOfFrame) {
				co.wait = Coroutine.Wait.EndOfFrame;
				co.resumeFrame = phase == Phase.Between || phase == Phase.EndOfFrame ? frame + 1 : frame;
			} else if (y is AsyncOperation) {
				co.wait = Coroutine.Wait.Async;
				co.asyncOp = (AsyncOperation)y;
				co.resumeFrame = frame + 1;
			} else if (y is Coroutine || y is IEnumerator) {
				Coroutine child = y as Coroutine;
				if (child == null) child = StartCoroutine(co.owner, (IEnumerator)y, null);
				if (child == null || child.done) {
					co.wait = Coroutine.Wait.NextFrame;
					co.resumeFrame = frame + 1;
				} else {
					co.wait = Coroutine.Wait.Child;
					child.waiters.Add(co);
				}
			} else {
				co.wait = Coroutine.Wait.NextFrame;
				co.resumeFrame = frame + 1;
			}
		}

		static void RunCoroutines (bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed) {
					co.done = true;
					continue;
				}
				bool ready;
				if (endOfFrame) {
					ready = co.wait == Coroutine.Wait.EndOfFrame && frame >= co.resumeFrame;
				} else {
					switch (co.wait) {
					case Coroutine.Wait.NextFrame:
						ready = frame >= co.resumeFrame;
						break;
					case Coroutine.Wait.Seconds:
						ready = frame >= co.resumeFrame && time >= co.resumeTime - 1e-5;
						break;
					case Coroutine.Wait.Async:
						ready = co.asyncOp.isDone;
						break;
					default:
						ready = false;
						break;
					}
				}
				if (ready) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines (MonoBehaviour mb, string methodName) {
			foreach (Coroutine co in coroutines) {
				if (co.owner == (object)mb && (methodName == null || co.methodName == methodName)) co.done = true;
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke (MonoBehaviour mb, string methodName, float delay, float rate) {
			InvokeEntry e = new InvokeEntry();
			e.owner = mb;
			e.methodName = methodName;
			e.due = time + delay;
			e.rate = rate;
			invokes.Add(e);
		}

		internal static void CancelInvoke (MonoBehaviour mb, string methodName) {
			foreach (InvokeEntry e in invokes) {
				if (e.owner == (object)mb && (methodName == null || e.methodName == methodName)) e.cancelled = true;
			}
		}

		static void RunInvokes () {
			foreach (InvokeEntry e in invokes.ToArray()) {
				for (int n = 0; n < 100 && !e.cancelled && time >= e.due - 1e-5; n++) {
					if (e.owner.destroyed) {
						e.cancelled = true;
						break;
					}
					if (e.rate > 0f) e.due += e.rate;
					else e.cancelled = true;
					MethodInfo m = FindMethod(e.owner.GetType(), e.methodName, null, false);
					if (m == null) {
						Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
						e.cancelled = true;
					} else {
						Call(e.owner, m, null);
					}
				}
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		// ---- Destroy ----

		internal static void QueueDestroy (Object obj, float delay) {
			PendingDestroy p = new PendingDestroy();
			p.target = obj;
			p.due = time + delay;
			pendingDestroy.Add(p);
		}

		static void RunDestroys () {
			foreach (PendingDestroy p in pendingDestroy.ToArray()) {
				if (p.due <= time + 1e-6) {
					pendingDestroy.Remove(p);
					if (Object.IsAlive(p.target)) DestroyNow(p.target);
				}
			}
		}

		/// <summary>
		/// Takes effect at once, as Unity's DestroyImmediate does, not at the end of the frame as
		/// Unity's Destroy does.
		/// </summary>
		internal static void DestroyNow (Object obj) {
			if (!Object.IsAlive(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				EndScripts(go);
				Transform parent = go.transform.parentRef;
				if (parent != null) {
					parent.children.Remove(go.transform);
					go.transform.parentRef = null;
				}
				MarkDestroyed(go);
				return;
			}
			Component c = obj as Component;
			if (c != null) {
				if (c is Transform) {
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				if (c is MonoBehaviour) EndScript((MonoBehaviour)c);
				if (c.gameObject != null) c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		static void EndScripts (GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour) EndScript((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.children.ToArray()) EndScripts(child.gameObject);
		}

		static void EndScript (MonoBehaviour mb) {
			if (mb.destroyed) return;
			StopCoroutines(mb, null);
			if (mb.isOn) {
				mb.isOn = false;
				CallMessage(mb, "OnDisable");
			}
			if (mb.awoken) CallMessage(mb, "OnDestroy");
			StopCoroutines(mb, null);
			CancelInvoke(mb, null);
		}

		static void MarkDestroyed (GameObject go) {
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// ---- scenes and assets ----

		internal static AsyncOperation LoadSceneAsync (string name) {
			AsyncOperation op = new AsyncOperation();
			op.sceneName = name;
			asyncLoads.Add(op);
			return op;
		}

		static void RunAsyncLoads (float dt) {
			foreach (AsyncOperation op in asyncLoads.ToArray()) {
				op.elapsed += dt;
				// Every async load takes a fixed half second of game time: with dt 1/30, five
				// frames give elapsed 0.1667 and progress 0.3. Progress is held at most 0.9 until
				// the scene is built, then jumps to 1. In Unity the time depends on the real load,
				// and activation can be held back with allowSceneActivation.
				if (op.elapsed < 0.5f) {
					op.progress = Mathf.Min(0.9f, 0.9f * op.elapsed / 0.5f);
					continue;
				}
				asyncLoads.Remove(op);
				LoadScene(op.sceneName);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		internal static Object LoadPrefab (string path) {
			Object o;
			if (prefabs.TryGetValue(path, out o) && Object.IsAlive(o)) return o;
			return null;
		}

		internal static bool KeyDown (KeyCode key) {
			return keysNow.Contains(key);
		}

		// ---- Instantiate ----

		internal static void BeginClone () { cloneDepth++; }

		internal static void EndClone () { cloneDepth--; }
	}
}
