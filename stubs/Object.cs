// Stand-in for Unity (not Unity's code): objects, components and the transform hierarchy.
// A destroyed Object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public static T Instantiate<T>(T original) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return (T)Engine.Clone(original);
		}
		/// <summary>
		/// Only a GameObject is destroyed here, and any other Object passed in is ignored. Unity
		/// instead removes a destroyed component from its GameObject.
		/// </summary>
		public static void Destroy(Object o) { if (o is GameObject g) Engine.Destroy(g); }
		/// <summary>
		/// A component passed in is ignored here. Unity instead keeps that component's GameObject
		/// across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { if (o is GameObject g) g.keep = true; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, active = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) : this(name, false)
		{
			Attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			foreach (Type t in types) if (t != typeof(RectTransform)) AddComponent(t);
		}
		internal GameObject(string name, bool unused) { this.name = name; Engine.objects.Add(this); }
		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is Transform t) transform = t;
			Engine.Register(c);
		}
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			Engine.ActivityChanged(this, was);
		}
		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T t) return t;
			return null;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			if (c is MonoBehaviour m && activeInHierarchy) Engine.Enable(m);
			return c;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		internal Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started, awake;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (destroyed || !gameObject.activeInHierarchy) return null;
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		/// <summary>
		/// This stops every coroutine in the engine list built on that enumerator, whichever
		/// behaviour started it. Unity stops only coroutines started on this MonoBehaviour.
		/// </summary>
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Engine.coroutines) if (c.routine == routine) c.done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation, as `transform.parent = x` does.</summary>
		public Transform parent
		{
			get => parentT;
			set
			{
				bool was = gameObject.activeInHierarchy;
				Vector3 p = position; Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = p; rotation = r;
				Engine.ActivityChanged(gameObject, was);
			}
		}
		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.GetEnumerator();
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 q = Quaternion.Inverse(localRotation) * ((parentT == null ? w : parentT.InverseTransformPoint(w)) - localPosition);
			return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}
		/// <summary>
		/// Only direct children are searched, by exact name. Unity's Transform.Find also accepts a
		/// slash-separated path down the hierarchy.
		/// </summary>
		public Transform Find(string n) => children.Find(c => c.gameObject.name == n);
		public void LookAt(Vector3 target)
		{
			Vector3 d = target - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}
}
