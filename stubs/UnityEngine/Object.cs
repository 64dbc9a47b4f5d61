// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour): not the engine, only what the scripts use, run by the stand-in host loop (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		[SerializeField] string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		/// <summary>
		/// Destruction happens during the call in this stub: the object is flagged at once, and a
		/// component is also removed from its GameObject and passed to Host.CallOnDestroy. Unity
		/// instead delays the actual destroy until after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o)
			{
				return;
			}
			GameObject go = o as GameObject;
			if (go != null)
			{
				go.DestroyHierarchy();
				return;
			}
			Component c = o as Component;
			if (c != null)
			{
				c.gameObject.m_Components.Remove(c);
				Host.CallOnDestroy(c);
			}
			o.m_Destroyed = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.SceneObjects())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.m_Components)
					{
						if (type.IsInstanceOfType(c))
						{
							return c;
						}
					}
				}
			}
			return null;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.root.gameObject.m_KeepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_InScene;
		internal bool m_KeepOnLoad;
		[SerializeField] bool m_Active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			AddComponent(typeof(Transform));
			m_InScene = true;
			Host.Add(this);
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_InScene = inScene;
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy
		{
			get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		/// <summary>
		/// SetActive(false) only clears the flag here. Unity also calls OnDisable on the object's
		/// enabled scripts.
		/// </summary>
		public void SetActive(bool value)
		{
			m_Active = value;
			if (value)
			{
				Host.Wake(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Host.Wake(this);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return m_Components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components.OfType<T>()).ToArray();
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform child in transform.m_Children.ToArray())
			{
				foreach (GameObject go in child.gameObject.Hierarchy())
				{
					yield return go;
				}
			}
		}

		internal void DestroyHierarchy()
		{
			GameObject[] all = Hierarchy().ToArray();
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					Host.CallOnDestroy(c);
					c.m_Destroyed = true;
				}
				go.m_Destroyed = true;
				Host.Remove(go);
			}
			if (transform.m_Parent != null)
			{
				transform.m_Parent.m_Children.Remove(transform);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public GUIText guiText { get { return m_GameObject.GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return m_GameObject.GetComponent<GUITexture>(); } }

		public T GetComponent<T>() where T : Component
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		/// <summary>
		/// Setting enabled only stores the flag in this stub. Unity also calls OnEnable or
		/// OnDisable when the value changes.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			m_Coroutines.Add(co);
			co.MoveNext();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines)
			{
				co.m_Done = true;
			}
			m_Coroutines.Clear();
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		int m_Frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}

		internal bool WaitsForEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

		internal bool Ready()
		{
			WaitForSeconds seconds = m_Wait as WaitForSeconds;
			if (seconds != null)
			{
				return Time.time >= seconds.m_Until;
			}
			WWW www = m_Wait as WWW;
			if (www != null)
			{
				return www.isDone;
			}
			Coroutine inner = m_Wait as Coroutine;
			if (inner != null)
			{
				return inner.m_Done;
			}
			return m_Wait is WaitForEndOfFrame || Host.FrameCount > m_Frame;
		}

		internal void MoveNext()
		{
			while (!m_Done && m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				if (!top.MoveNext())
				{
					m_Stack.Pop();
					continue;
				}
				m_Wait = top.Current;
				m_Frame = Host.FrameCount;
				IEnumerator nested = m_Wait as IEnumerator;
				if (nested != null)
				{
					m_Stack.Push(nested);
					continue;
				}
				WaitForSeconds seconds = m_Wait as WaitForSeconds;
				if (seconds != null)
				{
					seconds.m_Until = Time.time + seconds.m_Seconds;
				}
				return;
			}
			m_Done = true;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		internal float m_Until;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
