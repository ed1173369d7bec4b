// Stand-in for Unity's player loop (not Unity's code). Each Step is one fixed step of Time.fixedDeltaTime:
// Start, FixedUpdate, physics (Rigidbody motion and OnTriggerEnter), Update, animations, coroutines,
// the deferred Destroys (OnDestroy), then a pending Application.LoadLevel. A script's exception is
// printed and the step goes on, as Unity's console does. The start registers a builder for each scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Animation> animations = new List<Animation>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		internal static string nextScene;
		static long steps;

		public static string scene { get; private set; }
		/// <summary>Where a script's exception is printed.</summary>
		public static Action<string> log = Console.WriteLine;
		public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed);
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour m) behaviours.Add(m);
			else if (c is Collider k) colliders.Add(k);
			else if (c is Rigidbody r) bodies.Add(r);
			else if (c is Animation a) animations.Add(a);
		}

		static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		internal static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform t in g.transform.children.ToArray())
				foreach (GameObject c in Tree(t.gameObject)) yield return c;
		}

		internal static void Enable(MonoBehaviour m)
		{
			// Only the awake flag is set here and the Awake message is never sent, so a script
			// gets OnEnable and then Start, whereas Unity calls Awake before OnEnable, also for
			// objects made by Instantiate.
			m.awake = true;
			if (m.enabled) Send(m, "OnEnable");
		}

		internal static void ActivityChanged(GameObject g, bool was)
		{
			if (was == g.activeInHierarchy) return;
			// Deactivation only ends the coroutines whose owners are now inactive, and no
			// OnDisable is sent here or when an object is destroyed, unlike Unity, which sends
			// OnDisable in both cases.
			if (was)
			{
				foreach (Coroutine c in coroutines) if (!c.owner.gameObject.activeInHierarchy) c.done = true;
				return;
			}
			foreach (GameObject o in Tree(g).ToList())
				if (o.activeInHierarchy)
					foreach (Component c in o.components.ToArray()) if (c is MonoBehaviour m) Enable(m);
		}

		internal static void Send(MonoBehaviour m, string method, object arg = null)
		{
			Type t = m.GetType();
			if (!methods.TryGetValue((t, method), out MethodInfo mi))
				methods[(t, method)] = mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (mi == null) return;
			try { mi.Invoke(m, arg == null ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Report(t.Name + "." + method, e.InnerException); }
		}

		internal static void SendMessage(GameObject g, string method, object arg = null)
		{
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour m) Send(m, method, arg);
		}

		static void Report(string where, Exception e)
		{
			string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
			log("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		internal static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
				c.wake = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0.001f);
			}
			catch (Exception e) { c.done = true; Report(c.owner.GetType().Name + " coroutine", e); }
		}

		/// <summary>Runs one fixed step of the player loop.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.time = (float)(++steps * (double)Time.fixedDeltaTime);
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
			}
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Send(b, "FixedUpdate");
			StepPhysics();
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Send(b, "Update");
			foreach (Animation a in animations.ToArray()) if (a.playing && !a.destroyed && a.gameObject.activeInHierarchy) a.Tick(Time.fixedDeltaTime);
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.wake > Time.time + 1e-4f) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			FlushDestroys();
			if (nextScene != null) { string n = nextScene; nextScene = null; LoadScene(n); }
		}

		internal static void Destroy(GameObject g) { if (!pending.Contains(g)) pending.Add(g); }

		static void FlushDestroys()
		{
			while (pending.Count > 0)
			{
				GameObject[] list = pending.ToArray();
				pending.Clear();
				foreach (GameObject g in list) DestroyNow(g);
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(c => c.destroyed);
			animations.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		static void DestroyNow(GameObject g)
		{
			if (g.destroyed) return;
			List<GameObject> tree = Tree(g).ToList();
			foreach (GameObject o in tree)
			{
				o.destroyed = true;
				foreach (Component c in o.components) c.destroyed = true;
			}
			g.transform.parentT?.children.Remove(g.transform);
			foreach (GameObject o in tree)
				foreach (Component c in o.components) if (c is MonoBehaviour m && m.awake) Send(m, "OnDestroy");
		}

		/// <summary>Destroys every root object that DontDestroyOnLoad did not mark, then builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyNow(g);
			FlushDestroys();
			// The current objects are already destroyed by this point, so an unknown name leaves
			// only the kept objects behind, whereas Unity logs the error and keeps the current
			// scene.
			if (!scenes.TryGetValue(name, out Action build)) { log("Scene '" + name + "' couldn't be loaded"); return; }
			scene = name;
			build();
		}

		/// <summary>Destroys everything, kept objects too, and sets the clock to zero.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			FlushDestroys();
			nextScene = null;
			Time.time = steps = 0;
			touching.Clear();
		}

		// Instantiate: the whole hierarchy with its components and their fields; references into the
		// original's hierarchy point at the matching clone parts, other references stay.
		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, null, map);
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform)) Remap(c, map);
			ActivityChanged(root, false);
			return map[original];
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject n = new GameObject(g.name, false) { tag = g.tag, active = g.active };
			map[g] = n;
			foreach (Component c in g.components)
			{
				Component k = c.Copy();
				k.destroyed = false;
				map[c] = k;
				if (k is Transform t)
				{
					t.children = new List<Transform>();
					t.parentT = parent;
					parent?.children.Add(t);
				}
				if (k is MonoBehaviour m) m.started = m.awake = false;
				if (k is Renderer r) r.owned = false;
				if (k is Animation a) a.playing = false;
				n.Attach(k);
			}
			foreach (Transform t in g.transform.children) CloneTree(t.gameObject, n.transform, map);
			return n;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			Type type = c.GetType();
			if (!fields.TryGetValue(type, out FieldInfo[] fs))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != typeof(Component); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
				fields[type] = fs = list.ToArray();
			}
			foreach (FieldInfo f in fs)
			{
				object v = f.GetValue(c);
				if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
				else if (v is Object[] arr && arr.Any(e => e is object && map.ContainsKey(e)))
				{
					Object[] copy = (Object[])arr.Clone();
					for (int i = 0; i < copy.Length; i++) if (copy[i] is object && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
					f.SetValue(c, copy);
				}
			}
		}

		internal static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
				if (r != null) return r;
			}
			return null;
		}

		internal static void StepPhysics()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody rb in bodies.ToArray())
			{
				if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
				if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * dt;
				Transform t = rb.transform;
				t.position += rb.velocity * dt;
				if (rb.angularVelocity.sqrMagnitude > 0)
					t.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * 57.29578f, rb.angularVelocity) * t.rotation;
			}
			List<Collider> live = colliders.FindAll(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy);
			(Vector3 min, Vector3 max)[] boxes = live.Select(c => c.Bounds()).ToArray();
			Rigidbody[] rbs = live.Select(Body).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> enter = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				if (rbs[i] == null) continue;
				for (int j = 0; j < live.Count; j++)
				{
					if (j == i || rbs[j] != null && (j < i || rbs[j] == rbs[i])) continue;
					var a = boxes[i]; var b = boxes[j];
					// Every overlap of a body's collider with another collider counts as a
					// trigger, since there is no trigger flag, and nothing is pushed apart. Unity
					// sends OnTriggerEnter only when one of the two is a trigger, and otherwise
					// reports a collision and separates the bodies.
					if (a.min.x >= b.max.x || b.min.x >= a.max.x || a.min.y >= b.max.y || b.min.y >= a.max.y || a.min.z >= b.max.z || b.min.z >= a.max.z) continue;
					var key = i < j ? (live[i], live[j]) : (live[j], live[i]);
					now.Add(key);
					if (!touching.Contains(key)) enter.Add(key);
				}
			}
			// Only the start of an overlap is tracked, so OnTriggerStay and OnTriggerExit are
			// never sent, unlike Unity.
			touching = now;
			foreach (var (a, b) in enter) { Trigger(a, b); Trigger(b, a); }
		}

		static void Trigger(Collider self, Collider other)
		{
			SendMessage(self.gameObject, "OnTriggerEnter", other);
			Rigidbody r = Body(self);
			if (r != null && r.gameObject != self.gameObject) SendMessage(r.gameObject, "OnTriggerEnter", other);
		}

		internal static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in colliders)
			{
				if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				// The ray is tested against the axis-aligned box around the collider, so a rotated
				// BoxCollider is hit anywhere in the larger box that encloses its corners, whereas
				// Unity tests the rotated box itself.
				var (min, max) = c.Bounds();
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					float o = k == 0 ? ray.origin.x : k == 1 ? ray.origin.y : ray.origin.z;
					float d = k == 0 ? ray.direction.x : k == 1 ? ray.direction.y : ray.direction.z;
					float lo = k == 0 ? min.x : k == 1 ? min.y : min.z, hi = k == 0 ? max.x : k == 1 ? max.y : max.z;
					if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (miss || near < 0 || near > best) continue;
				best = near;
				found = true;
				Rigidbody r = Body(c);
				hit = new RaycastHit { point = ray.origin + ray.direction * near, collider = c, transform = r != null ? r.transform : c.transform };
			}
			return found;
		}
	}
}
