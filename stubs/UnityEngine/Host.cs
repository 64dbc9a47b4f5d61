// Stand-in for the Unity engine's player loop, scene loading and Instantiate (stand-in only, used
// by example/ and tests): scenes are builders registered by name; Step runs one frame (Start,
// FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, a pending
// LoadLevel); keys, touches and GUI clicks are queued by the host and seen by the scripts on the
// next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 0.02f;

		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly Queue<Action> s_Input = new Queue<Action>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static bool s_Building;
		static float s_FixedTime;
		static List<string> s_LastButtons = new List<string>();
		internal static readonly List<string> s_ButtonsDrawn = new List<string>();
		internal static string s_PendingLevel;
		internal static string s_PendingClick;

		public static int FrameCount { get; private set; }
		public static float LevelLoadTime { get; private set; }
		public static bool QuitRequested { get; set; }

		public static void RegisterScene(string name, Action builder)
		{
			s_Scenes[name] = builder;
		}

		/// Loads a scene at once: destroys the scene's objects (not DontDestroyOnLoad ones), runs its
		/// builder with nothing waking, then wakes everything it made.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_KeepOnLoad)
				{
					go.DestroyHierarchy();
				}
			}
			Application.loadedLevelName = name;
			LevelLoadTime = Time.time;
			s_Building = true;
			try
			{
				s_Scenes[name]();
			}
			finally
			{
				s_Building = false;
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				Wake(go);
			}
		}

		/// Takes a hierarchy out of the scene: it gets no lifecycle and FindObjectOfType does not see
		/// it; Instantiate puts its clones in.
		public static GameObject Prefab(GameObject go)
		{
			foreach (GameObject g in go.Hierarchy())
			{
				g.m_InScene = false;
				s_Objects.Remove(g);
			}
			return go;
		}

		/// Destroys every object, DontDestroyOnLoad ones too, and forgets the prefs and queued input.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.parent == null)
				{
					go.DestroyHierarchy();
				}
			}
			PlayerPrefs.s_Values.Clear();
			s_Input.Clear();
			s_PendingLevel = null;
			s_PendingClick = null;
			QuitRequested = false;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void PressKey(KeyCode key)
		{
			s_Input.Enqueue(() => Input.s_KeysDown.Add(key));
		}

		/// A touch that begins on one frame and ends on the next, at a screen point.
		public static void Touch(Vector2 point)
		{
			s_Input.Enqueue(() => Input.s_Touches = new[] { new Touch { position = point, phase = TouchPhase.Began } });
			s_Input.Enqueue(() => Input.s_Touches = new[] { new Touch { position = point, phase = TouchPhase.Ended } });
		}

		/// Touches the centre of the visible GUITexture of the GameObject with that name.
		public static bool Touch(string name)
		{
			foreach (GameObject go in s_Objects)
			{
				GUITexture texture = go.GetComponent<GUITexture>();
				if (go.name == name && go.activeInHierarchy && texture != null && texture.enabled)
				{
					Touch(texture.pixelInset.center);
					return true;
				}
			}
			Console.WriteLine("[Host] nothing visible named " + name + " to touch");
			return false;
		}

		/// Clicks the OnGUI button with that label on the next frame.
		public static void Click(string label)
		{
			s_PendingClick = label;
		}

		public static void SetNet(bool on)
		{
			Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		}

		/// Runs frames for that much game time; while an HTTP request is out, real time passes too.
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += FrameTime)
			{
				if (WWW.AnyPending)
				{
					Thread.Sleep(5);
				}
				Step(FrameTime);
			}
		}

		/// Runs frames until the queued input has been seen and no HTTP request is out, or the time
		/// is up, then a few more so that the replies are handled.
		public static void Settle(float maxSeconds)
		{
			for (float t = 0; t < maxSeconds && (s_Input.Count > 0 || s_PendingClick != null || WWW.AnyPending); t += FrameTime)
			{
				Run(FrameTime);
			}
			Run(0.1f);
		}

		/// GUITextures and GUITexts stand at viewport positions: outside 0..1 they are off screen.
		static bool OnScreen(Vector3 position)
		{
			return position.x >= 0 && position.x <= 1 && position.y >= 0 && position.y <= 1;
		}

		/// The screen as text: each visible GUITexture and GUIText, and the last frame's GUI buttons.
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in s_Objects.Where(g => g.activeInHierarchy && OnScreen(g.transform.position)))
			{
				GUITexture texture = go.GetComponent<GUITexture>();
				if (texture != null && texture.enabled)
				{
					sb.AppendLine("[texture] " + go.name + (texture.texture ? " (" + texture.texture.name + ")" : ""));
				}
				GUIText text = go.GetComponent<GUIText>();
				if (text != null && text.enabled)
				{
					sb.AppendLine("[text] " + go.name + ": " + text.text);
				}
			}
			foreach (string label in s_LastButtons)
			{
				sb.AppendLine("[button] " + label);
			}
			return sb.ToString();
		}

		public static void Step(float dt)
		{
			FrameCount++;
			Time.deltaTime = dt;
			Time.time += dt;
			Input.s_KeysDown.Clear();
			Input.s_Touches = new Touch[0];
			if (s_Input.Count > 0)
			{
				s_Input.Dequeue()();
			}

			Send("Start");
			for (s_FixedTime += dt; s_FixedTime >= Time.fixedDeltaTime - 1e-5f; s_FixedTime -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Send("FixedUpdate");
			}
			Time.deltaTime = dt;
			Send("Update");
			RunCoroutines(false);
			Send("LateUpdate");

			s_ButtonsDrawn.Clear();
			Send("OnGUI");
			s_LastButtons = new List<string>(s_ButtonsDrawn);
			if (s_PendingClick != null)
			{
				Console.WriteLine("[Host] no button labelled " + s_PendingClick);
				s_PendingClick = null;
			}
			RunCoroutines(true);

			if (s_PendingLevel != null)
			{
				string level = s_PendingLevel;
				s_PendingLevel = null;
				LoadScene(level);
			}
		}

		internal static void Add(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static void Remove(GameObject go)
		{
			s_Objects.Remove(go);
		}

		internal static GameObject[] SceneObjects()
		{
			return s_Objects.ToArray();
		}

		/// Awake for the components of an active in-scene hierarchy that have not woken yet; nothing
		/// wakes while a scene builder runs.
		internal static void Wake(GameObject root)
		{
			if (s_Building || !root.m_InScene || !root.activeInHierarchy)
			{
				return;
			}
			foreach (GameObject go in root.Hierarchy().Where(g => g.activeInHierarchy).ToArray())
			{
				foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
				{
					if (!mb.m_Awoken && !mb.m_Destroyed)
					{
						mb.m_Awoken = true;
						Call(mb, "Awake");
					}
				}
			}
		}

		internal static void CallOnDestroy(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
			{
				mb.StopAllCoroutines();
				Call(mb, "OnDestroy");
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.m_Awoken && !mb.m_Destroyed && go.activeInHierarchy)
					{
						yield return mb;
					}
				}
			}
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.enabled)
				{
					continue;
				}
				if (!mb.m_Started)
				{
					mb.m_Started = true;
					Call(mb, "Start");
				}
				if (message != "Start" && !mb.m_Destroyed)
				{
					Call(mb, message);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				foreach (Coroutine co in mb.m_Coroutines.ToArray())
				{
					if (!co.m_Done && co.WaitsForEndOfFrame == endOfFrame && co.Ready())
					{
						try
						{
							co.MoveNext();
						}
						catch (Exception e)
						{
							co.m_Done = true;
							Console.WriteLine("[Exception] " + e);
						}
					}
				}
				mb.m_Coroutines.RemoveAll(co => co.m_Done);
			}
		}

		static void Call(MonoBehaviour mb, string message)
		{
			string key = mb.GetType().FullName + "." + message;
			MethodInfo method;
			if (!s_Methods.TryGetValue(key, out method))
			{
				for (Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				s_Methods[key] = method;
			}
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("[Exception] " + e.InnerException);
			}
		}
	}

	/// Instantiate: clones a whole GameObject hierarchy and copies fields as Unity's serializer
	/// would (public or [SerializeField] fields; references into the cloned hierarchy point at the
	/// clones, others stay; [Serializable] class values, lists and arrays are copied, not shared).
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject sourceRoot = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject[] sources = sourceRoot.Hierarchy().ToArray();
			foreach (GameObject source in sources)
			{
				GameObject clone = new GameObject(source.name, false);
				map[source] = clone;
				foreach (Component c in source.m_Components)
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.m_GameObject = clone;
					clone.m_Components.Add(cc);
					map[c] = cc;
				}
			}
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			foreach (GameObject source in sources)
			{
				Transform parent = ((GameObject)map[source]).transform;
				foreach (Transform child in source.transform.m_Children)
				{
					Transform clonedChild = (Transform)map[child];
					clonedChild.m_Parent = parent;
					parent.m_Children.Add(clonedChild);
				}
			}
			GameObject root = (GameObject)map[sourceRoot];
			root.name = sourceRoot.name + "(Clone)";
			root.transform.position = position ?? sourceRoot.transform.position;
			root.transform.rotation = rotation ?? sourceRoot.transform.rotation;
			foreach (GameObject source in sources)
			{
				GameObject clone = (GameObject)map[source];
				clone.m_InScene = true;
				Host.Add(clone);
			}
			Host.Wake(root);
			return map[original];
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					object value;
					if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
						&& TryCopy(f.GetValue(source), map, out value))
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		static bool TryCopy(object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return true;
			}
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object cloned;
				copy = map.TryGetValue(o, out cloned) ? cloned : o;
				return true;
			}
			Type type = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object element;
					TryCopy(array.GetValue(i), map, out element);
					newArray.SetValue(element, i);
				}
				copy = newArray;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (object item in (System.Collections.IList)value)
				{
					object element;
					TryCopy(item, map, out element);
					list.Add(element);
				}
				copy = list;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
			{
				copy = type.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return true;
			}
			return false;
		}
	}
}
