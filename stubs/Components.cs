// Stand-in for Unity (not Unity's code): the engine's components and services that src/ calls.
// Nothing is drawn or heard: renderers, sounds and particles keep the state that the scripts set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 and writable here, whereas Unity reports the real size of the game
		/// view or screen.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wake;
		internal bool done;
	}

	public static class Application
	{
		/// <summary>Loads the scene at the end of the current step.</summary>
		public static void LoadLevel(string name) { Engine.nextScene = name; }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, O, L, P }

	/// <summary>The state that the start sets; a key or button change takes effect in the next step.</summary>
	public static class Input
	{
		static readonly Dictionary<KeyCode, int> downAt = new Dictionary<KeyCode, int>();
		static bool mouse;
		static int mouseAt = -1;
		public static Vector3 mousePosition;
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) downAt[key] = Time.frameCount + 1; else downAt.Remove(key);
		}
		public static void SetMouseButton(bool down)
		{
			if (down != mouse) mouseAt = Time.frameCount + 1;
			mouse = down;
		}
		public static bool GetKey(KeyCode key) => downAt.ContainsKey(key);
		public static bool GetKeyDown(KeyCode key) => downAt.TryGetValue(key, out int f) && f == Time.frameCount;
		/// <summary>
		/// The button number is ignored and every button reads the one stored state, whereas Unity
		/// tracks each mouse button on its own.
		/// </summary>
		public static bool GetMouseButton(int button) => mouse;
		public static bool GetMouseButtonDown(int button) => mouse && mouseAt == Time.frameCount;
		public static bool GetMouseButtonUp(int button) => !mouse && mouseAt == Time.frameCount;
		/// <summary>
		/// Returns exactly -1, 0 or 1 from the arrow keys at once, and 0 for any other name,
		/// whereas Unity smooths keyboard axes toward their target and reports an axis it does not
		/// know as an error.
		/// </summary>
		public static float GetAxis(string axis) => axis == "Horizontal" ? Dir(KeyCode.RightArrow, KeyCode.LeftArrow) : axis == "Vertical" ? Dir(KeyCode.UpArrow, KeyCode.DownArrow) : 0;
		static float Dir(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
	}

	public static class RenderSettings
	{
		public static Color fogColor;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		internal bool owned;
		/// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!owned) { sharedMaterial = new Material(sharedMaterial ?? new Material("Default")); owned = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; owned = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public Color startColor, endColor;
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override (Vector3 min, Vector3 max) Bounds()
		{
			Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			return (min, max);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider that the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Engine.Raycast(ray, out hit, maxDistance);
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => Engine.objects.Where(g => !g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		public Ray ScreenPointToRay(Vector3 p)
		{
			float h = (float)Math.Tan(fieldOfView * Math.PI / 360), a = (float)Screen.width / Screen.height;
			Vector3 d = new Vector3((2 * p.x / Screen.width - 1) * h * a, (2 * p.y / Screen.height - 1) * h, 1);
			// The ray starts at the camera's position, whereas Unity starts it on the near
			// clipping plane.
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	/// <summary>Plays its clip over time and sends each event's method to the object's scripts when reached.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		internal bool playing;
		float t;
		public bool isPlaying => playing;
		public void Play() { if (clip != null) { playing = true; t = 0; } }
		public void Stop() { playing = false; }
		internal void Tick(float dt)
		{
			float from = t;
			t += dt;
			foreach (AnimationEvent e in clip.events)
				if (e.time > from - (from == 0 ? 1 : 0) && e.time <= t + 1e-5f) Engine.SendMessage(gameObject, e.functionName);
			if (t >= clip.length - 1e-5f) playing = false;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// isPlaying stays true until Stop, whereas Unity clears it once a clip that does not loop
		/// has finished.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volume = 1) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int emitted;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { emitted += count; }
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}
}
