// Stand-in for the Unity engine: the members these scripts call, and the host's frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal bool dead;

		public static implicit operator bool(Object o){ return !ReferenceEquals(o, null) && !o.dead; }

		public static T[] FindObjectsOfType<T>(){
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
		}

		/// <summary>
		/// The copy keeps the original's name, where Unity adds (Clone); fields that aren't Object
		/// references or Object arrays stay shared with the original, where Unity copies serialized
		/// data.
		/// </summary>
		public static GameObject Instantiate(GameObject original){
			var map = new Dictionary<Object, Object>();
			GameObject g = Copy(original, null, map);
			foreach(var k in map.Values.OfType<Component>()){
				for(Type t = k.GetType(); t != typeof(Object); t = t.BaseType){
					foreach(var f in t.GetFields(All | BindingFlags.DeclaredOnly)){
						object v = f.GetValue(k);
						if(v is Object o && map.ContainsKey(o)){
							f.SetValue(k, map[o]);
						}else if(v is Object[] a){
							a = (Object[])a.Clone();
							for(int i = 0; i < a.Length; i++){
								if(a[i] != null && map.ContainsKey(a[i])) a[i] = map[a[i]];
							}
							f.SetValue(k, a);
						}
					}
				}
			}
			g.Wake();
			return g;
		}

		static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map){
			var g = (GameObject)o.MemberwiseClone();
			g.comps = new List<Component>();
			g.prefab = false;
			map[o] = g;
			GameObject.all.Add(g);
			foreach(var c in o.comps){
				var k = (Component)c.MemberwiseClone();
				k.gameObject = g;
				g.comps.Add(k);
				map[c] = k;
			}
			g.transform = (Transform)map[o.transform];
			g.transform.p = parent;
			g.transform.children = new List<Transform>();
			if(parent) parent.children.Add(g.transform);
			foreach(var t in o.transform.children) Copy(t.gameObject, g.transform, map);
			return g;
		}

		/// <summary>
		/// Takes effect at once and ignores components, where Unity destroys at the end of the
		/// frame and can also remove a single component.
		/// </summary>
		public static void Destroy(Object o){
			if(!(o is GameObject g) || g.dead) return;
			g.dead = true;
			GameObject.all.Remove(g);
			foreach(var c in g.comps){
				c.dead = true;
				if(c.awoken) c.Call("OnDestroy", new object[0]);
			}
			foreach(var t in g.transform.children.ToList()) Destroy(t.gameObject);
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> comps = new List<Component>();
		public bool prefab;
		public string name, tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && !dead && (transform.p ? transform.p.gameObject.activeInHierarchy : !prefab); }
		}

		/// <summary>
		/// Matches names only, where Unity also accepts a path with slashes.
		/// </summary>
		public static GameObject Find(string name){
			return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>
		/// Never calls OnEnable or OnDisable, which Unity does.
		/// </summary>
		public void SetActive(bool value){
			activeSelf = value;
			Wake();
		}

		internal void Wake(){
			if(!activeInHierarchy) return;
			foreach(var c in comps.ToList()){
				if(!c.awoken && activeInHierarchy){
					c.awoken = true;
					c.Call("Awake", new object[0]);
				}
			}
			foreach(var t in transform.children.ToList()) t.gameObject.Wake();
		}

		public bool CompareTag(string t){ return tag == t; }

		public T GetComponent<T>(){ return comps.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Awake waits for the next wake, where Unity runs it during AddComponent on an active
		/// object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new(){
			var c = new T();
			c.gameObject = this;
			comps.Add(c);
			return c;
		}

		public void SendMessage(string name, SendMessageOptions options){ SendMessage(name, null, options); }

		public void SendMessage(string name, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver){
			if(!Send(name, new[]{ value }) && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + name + " has no receiver!");
		}

		internal bool Send(string name, object[] args, Type attribute = null){
			bool got = false;
			if(activeInHierarchy){
				foreach(var c in comps.ToList()) got |= c.Call(name, args, attribute);
			}
			return got;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public bool enabled = true;
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>(){ return gameObject.GetComponent<T>(); }

		public void SendMessage(string name, object value, SendMessageOptions options){ gameObject.SendMessage(name, value, options); }

		internal bool Call(string name, object[] args, Type attribute = null){
			var m = GetType().GetMethod(name, All);
			if(m == null || attribute != null && !m.IsDefined(attribute)) return false;
			m.Invoke(this, args.Take(m.GetParameters().Length).ToArray());
			return true;
		}
	}

	public class MonoBehaviour : Component {
		/// <summary>
		/// A routine yielding anything but WaitForSeconds resumes in the same frame when started
		/// before that frame's coroutine step; Unity waits a frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine){ Engine.Resume(this, routine); }
	}

	public class Transform : Component {
		internal Transform p;
		public List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent {
			get { return p; }
			set {
				Vector3 world = position;
				if(p) p.children.Remove(this);
				p = value;
				if(p) p.children.Add(this);
				position = world;
			}
		}

		public Vector3 position {
			get { return p ? p.position + localPosition : localPosition; }
			set { localPosition = p ? value - p.position : value; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
	}

	public class Camera : Component {
		public float fieldOfView = 60f;
		public float aspect = 16f / 9f;
		public bool orthographic;
		public float orthographicSize = 5f;

		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }

		float HalfHeight(float z){ return orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * MathF.PI / 360f); }

		/// <summary>
		/// Both conversions treat the camera as unrotated and looking along +z, where Unity applies
		/// the camera's rotation.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p){
			Vector3 d = p - transform.position;
			float h = HalfHeight(d.z);
			return new Vector3(0.5f + d.x / (2f * h * aspect), 0.5f + d.y / (2f * h), d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v){
			float h = HalfHeight(v.z);
			return transform.position + new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
		}
	}

	public struct Bounds {
		public Vector3 center, size;
	}

	public struct RaycastHit {
		public Vector3 point, normal;
	}

	public class BoxCollider : Component {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public Bounds bounds { get { return new Bounds { center = transform.position + center, size = size }; } }
	}

	public static class Physics {
		/// <summary>
		/// Only enabled BoxColliders count, as world-aligned boxes that ignore rotation and scale,
		/// where Unity tests every collider's real shape.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance){
			hit = new RaycastHit();
			Vector3 d = direction * (1f / Vector3.Distance(direction, Vector3.zero));
			float best = maxDistance;
			bool got = false;
			foreach(var box in Object.FindObjectsOfType<BoxCollider>()){
				if(!box.enabled) continue;
				Bounds b = box.bounds;
				float near = float.MinValue, far = float.MaxValue;
				int axis = 0;
				for(int i = 0; i < 3; i++){
					float lo = (b.center[i] - b.size[i] / 2f - origin[i]) / d[i];
					float hi = (b.center[i] + b.size[i] / 2f - origin[i]) / d[i];
					if(lo > hi) (lo, hi) = (hi, lo);
					if(lo > near){ near = lo; axis = i; }
					if(hi < far) far = hi;
				}
				if(near > far || near < 0f || near > best) continue;
				best = near;
				got = true;
				float s = -MathF.Sign(d[axis]);
				hit.point = origin + d * near;
				hit.normal = new Vector3(axis == 0 ? s : 0f, axis == 1 ? s : 0f, axis == 2 ? s : 0f);
			}
			return got;
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y){ this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		/// <summary>
		/// Any index other than 0 or 1 gives z, where Unity throws.
		/// </summary>
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b){ return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a){ return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float f){ return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t){ return a + (b - a) * Math.Clamp(t, 0f, 1f); }
		public static float Distance(Vector3 a, Vector3 b){ Vector3 d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w){ this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion operator *(Quaternion a, Quaternion b){
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v){
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}

		public static Quaternion FromToRotation(Vector3 a, Vector3 b){
			float dot = a.x * b.x + a.y * b.y + a.z * b.z;
			float w = Vector3.Distance(a, Vector3.zero) * Vector3.Distance(b, Vector3.zero) + dot;
			return Normalize(new Quaternion(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x, w));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t){
			t = Math.Clamp(t, 0f, 1f);
			float u = 1f - t;
			return Normalize(new Quaternion(a.x * u + b.x * t, a.y * u + b.y * t, a.z * u + b.z * t, a.w * u + b.w * t));
		}

		static Quaternion Normalize(Quaternion q){
			float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
	}

	/// <summary>
	/// No alpha channel, unlike Unity's Color.
	/// </summary>
	public struct Color {
		public float r, g, b;
		public Color(float r, float g, float b){ this.r = r; this.g = g; this.b = b; }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f); } }
		public static Color Lerp(Color x, Color y, float t){
			t = Math.Clamp(t, 0f, 1f);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t);
		}
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}

	public static class Application {
		public static string loadedLevelName;
		/// <summary>
		/// Only records the name, where Unity replaces the loaded scene.
		/// </summary>
		public static void LoadLevel(string name){ loadedLevelName = name; }
	}

	public static class Debug {
		public static void Log(object message){ Console.WriteLine(message); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class HideInInspector : Attribute {}

	public static class Engine {
		static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

		public static void Reset(){
			GameObject.all.Clear();
			routines.Clear();
			Time.time = 0f;
			Application.loadedLevelName = null;
		}

		public static void Run(float seconds){
			for(float t = 0.02f; t < seconds + 0.01f; t += 0.02f) Frame(0.02f);
		}

		/// <summary>
		/// Runs FixedUpdate once per frame with the same step, where Unity runs it zero or more
		/// times at its fixed timestep.
		/// </summary>
		public static void Frame(float deltaTime){
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach(var g in GameObject.all.ToList()) g.Wake();
			Each("Start");
			Each("FixedUpdate");
			Each("Update");
			foreach(var r in routines.ToList()){
				if(r.at <= Time.time + 1e-4f){
					routines.Remove(r);
					if(r.owner.gameObject.activeInHierarchy) Resume(r.owner, r.routine);
				}
			}
			Each("LateUpdate");
		}

		static void Each(string method){
			foreach(var c in GameObject.all.SelectMany(g => g.comps).ToList()){
				if(c.gameObject.activeInHierarchy && c.enabled && c.started == (method != "Start")){
					c.started = true;
					c.Call(method, new object[0]);
				}
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine){
			if(routine.MoveNext()) routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
		}
	}
}
