// Stand-in for the Unity player loop: the host (play/) registers scenes and prefabs, loads scenes and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> s_Objects = new List<GameObject>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<Component> s_Tickers = new List<Component>();
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static List<Object> s_PendingDestroy = new List<Object>();
		static List<Component> s_PendingAwake = new List<Component>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static string s_PendingScene;
		static bool s_SceneBuilding;
		static float s_FixedTime;
		static bool s_AnyDestroyed;

		class InvokeEntry { public MonoBehaviour m_Target; public string m_Method; public float m_Due; }

		// Objects created while this is true are prefabs: assets that get no messages and are never live.
		public static bool BuildingAssets;
		public static TextWriter Log = Console.Error;
		public static int ErrorCount;
		public static string LoadedScene;

		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			foreach (GameObject go in s_Prefabs.Values) go.m_Destroyed = true;
			s_Objects.Clear(); s_Behaviours.Clear(); s_Tickers.Clear(); s_Scenes.Clear(); s_Prefabs.Clear();
			s_PendingDestroy.Clear(); s_PendingAwake.Clear(); s_Invokes.Clear();
			s_PendingScene = null; s_SceneBuilding = false; s_FixedTime = 0f; BuildingAssets = false;
			ErrorCount = 0; LoadedScene = null;
			Time.Reset();
			Input.Reset();
		}

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
		public static void RegisterPrefab(string path, GameObject prefab) { s_Prefabs[path] = prefab; }
		internal static GameObject FindPrefab(string path) { GameObject go; return s_Prefabs.TryGetValue(path, out go) ? go : null; }

		// Loads a scene now: destroys what DontDestroyOnLoad does not keep, builds the scene, then wakes it.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_Kept) DestroyNow(go);
			Compact();
			Time.timeSinceLevelLoad = 0f;
			LoadedScene = name;
			s_SceneBuilding = true;
			try { s_Scenes[name](); }
			finally { s_SceneBuilding = false; }
			List<Component> awake = s_PendingAwake;
			s_PendingAwake = new List<Component>();
			foreach (Component c in awake)
				if (!c.m_Destroyed && c.gameObject.activeInHierarchy) AwakeComponent(c);
		}

		internal static void RequestScene(string name) { s_PendingScene = name; }

		public static void Run(float seconds, float dt)
		{
			for (float t = 0f; t < seconds - dt * 0.5f; t += dt) Step(dt);
		}

		public static void Step(float dt)
		{
			// 1. time
			Time.Advance(dt);

			// 2. Start pass (what exists now; objects made during the pass start next frame)
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (IsLive(mb) && mb.m_Awoken && !mb.m_Started)
				{
					mb.m_Started = true;
					Send(mb, "Start", null);
				}

			// 3. physics steps
			s_FixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (s_FixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				s_FixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			// 4. Update, Invoke timers, LateUpdate
			Broadcast("Update");
			RunInvokes();
			Broadcast("LateUpdate");

			// 5. tweens and animations
			foreach (Component c in s_Tickers.ToArray())
				if (!c.m_Destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
					c.OnEngineTick(Time.deltaTime, dt);

			// 6. destroys and scene load
			EndOfFrame();
		}

		static bool IsLive(MonoBehaviour mb) { return !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && IsLive(mb)) Send(mb, message, null);
		}

		static void RunInvokes()
		{
			List<InvokeEntry> due = s_Invokes.FindAll(e => e.m_Due <= Time.time);
			if (due.Count == 0) return;
			due.Sort((a, b) => a.m_Due.CompareTo(b.m_Due));
			foreach (InvokeEntry e in due)
			{
				if (!s_Invokes.Remove(e)) continue;
				if (!e.m_Target.m_Destroyed) Send(e.m_Target, e.m_Method, null);
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
		{
			s_Invokes.Add(new InvokeEntry { m_Target = mb, m_Method = method, m_Due = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			s_Invokes.RemoveAll(e => e.m_Target == mb && (method == null || e.m_Method == method));
		}

		static void EndOfFrame()
		{
			while (s_PendingDestroy.Count > 0)
			{
				Object[] pending = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in pending) DestroyNow(o);
			}
			if (s_PendingScene != null)
			{
				string scene = s_PendingScene;
				s_PendingScene = null;
				LoadScene(scene);
			}
			Compact();
		}

		static void Compact()
		{
			if (!s_AnyDestroyed) return;
			s_AnyDestroyed = false;
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(o => o.m_Destroyed);
			s_Tickers.RemoveAll(o => o.m_Destroyed);
			s_Invokes.RemoveAll(e => e.m_Target.m_Destroyed);
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !obj.m_Destroyed && !s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			s_AnyDestroyed = true;
			// Destroying a Transform here destroys its whole GameObject. Unity refuses to destroy
			// a Transform and logs an error instead.
			if (obj is GameObject go)
			{
				foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
				go.m_Destroyed = true;
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component comp)
			{
				DestroyComponent(comp);
				comp.gameObject.m_Components.Remove(comp);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy", null);
			c.m_Destroyed = true;
		}

		// ---- components and Awake ----

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (!go.m_Asset)
			{
				if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
				MethodInfo tick = type.GetMethod("OnEngineTick", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (tick != null && tick.DeclaringType != typeof(Component)) s_Tickers.Add(c);
			}
			return c;
		}

		internal static void AwakeComponent(Component c)
		{
			if (c.m_GameObject.m_Asset || c.m_Awoken || !(c is MonoBehaviour mb)) return;
			if (s_SceneBuilding) { s_PendingAwake.Add(c); return; }
			mb.m_Awoken = true;
			Send(mb, "Awake", null);
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray()) AwakeComponent(c);
			foreach (Transform child in go.transform.m_Children.ToArray()) AwakeHierarchy(child.gameObject);
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			MethodInfo found;
			if (s_Methods.TryGetValue((type, name + withArg), out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0)) { found = m; break; }
			s_Methods[(type, name + withArg)] = found;
			return found;
		}

		internal static void Send(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = arg != null ? FindMethod(mb.GetType(), name, true) : null;
			bool withArg = m != null;
			if (m == null) m = FindMethod(mb.GetType(), name, false);
			if (m == null) return;
			try { m.Invoke(mb, withArg ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogError(name + " of " + mb.GetType().Name + " threw " + e.InnerException); }
		}

		// ---- Instantiate: copy the hierarchy, the serialized fields, remap references into the copy ----

		internal static Object Instantiate(Object original)
		{
			GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(srcRoot, null, map, sources);
			root.name = srcRoot.name + "(Clone)";
			root.transform.localPosition = srcRoot.transform.position;
			root.transform.localRotation = srcRoot.transform.rotation;
			Func<Object, Object> remap = o => !ReferenceEquals(o, null) && map.TryGetValue(o, out Object copy) ? copy : o;
			foreach (Component src in sources)
			{
				Component dst = (Component)map[src];
				CopyFields(src, dst, src.GetType(), typeof(Component), remap);
				dst.OnEngineCopy(src, remap);
			}
			if (!root.m_Asset) AwakeHierarchy(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name);
			go.layer = src.layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			Transform tr = go.transform;
			tr.m_Parent = parent;
			if (parent != null) parent.m_Children.Add(tr);
			tr.localPosition = src.transform.localPosition;
			tr.localRotation = src.transform.localRotation;
			tr.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = tr;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				map[c] = CreateComponent(go, c.GetType());
				sources.Add(c);
			}
			foreach (Transform child in src.transform.m_Children) CloneTree(child.gameObject, tr, map, sources);
			return go;
		}

		// Game types copy what Unity serializes (public or [SerializeField]); the stand-in's own types copy all their fields.
		static void CopyFields(object src, object dst, Type type, Type stop, Func<Object, Object> remap)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Host).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object copy;
					if (TryCopy(f.GetValue(src), remap, out copy)) f.SetValue(dst, copy);
				}
			}
		}

		static bool TryCopy(object value, Func<Object, Object> remap, out object copy)
		{
			copy = value;
			if (value == null || value is string || value is ValueType) return true;
			if (value is Object o) { copy = remap(o); return true; }
			if (value is Delegate) return false;
			Type type = value.GetType();
			if (value is Array arr)
			{
				Array dst = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					object e;
					if (TryCopy(arr.GetValue(i), remap, out e)) dst.SetValue(e, i);
				}
				copy = dst;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object e;
					dst.Add(TryCopy(item, remap, out e) ? e : null);
				}
				copy = dst;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, type, typeof(object), remap);
				return true;
			}
			return false;
		}
	}
}
