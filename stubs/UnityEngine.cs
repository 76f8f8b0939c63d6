// Stand-in for the Unity engine (UnityEngine), the host of the game's scripts. Unity is not rebuilt:
// these are only the members that the scripts call, with Unity's names and shapes, sending the
// scripts their messages as Unity does. Engine holds the host's own calls, for the example and tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
		{
			return Engine.scene.Where(o => includeInactive || o.activeSelf)
				.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		static GameObject()
		{
			// Unity builds every script into one assembly: Type.GetType finds a script in any of them.
			AppDomain.CurrentDomain.TypeResolve += (sender, args) =>
				AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetType(args.Name) != null);
		}

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; private set; }

		public static GameObject Find(string name)
		{
			return Engine.scene.FirstOrDefault(o => o.activeSelf && o.name == name);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (activeSelf)
			{
				Enable(component);
			}
			return component;
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf)
			{
				return;
			}
			activeSelf = value;
			foreach (var component in components.ToArray())
			{
				if (value)
				{
					Enable(component);
				}
				else if (component is MonoBehaviour behaviour)
				{
					behaviour.Send("OnDisable");
				}
			}
		}

		public void SendMessage(string methodName)
		{
			foreach (var behaviour in GetComponents<MonoBehaviour>())
			{
				behaviour.Send(methodName);
			}
		}

		static void Enable(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				if (!behaviour.awake)
				{
					behaviour.awake = true;
					behaviour.Send("Awake");
				}
				behaviour.Send("OnEnable");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	}

	public class Transform : Component
	{
		public Vector3 position { get; set; }

		public Transform parent { get; set; }
	}

	public class MonoBehaviour : Component
	{
		internal bool awake;

		/// <summary>
		/// Calls the message's method, private ones and those of base classes included, as Unity does.
		/// </summary>
		internal void Send(string message)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var method = type.GetMethod(message, flags, null, Type.EmptyTypes, null);
				if (method != null)
				{
					method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return Activator.CreateInstance<T>();
		}
	}

	public class Material : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	/// <summary>
	/// The audio device is not here: a sound plays nothing.
	/// </summary>
	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.Contains(key);
		}
	}

	public static class Application
	{
		/// <summary>
		/// A folder of this machine's, one for each program.
		/// </summary>
		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), AppDomain.CurrentDomain.FriendlyName)).FullName; }
		}

		/// <summary>
		/// The last page opened, for the host to read: no browser is here.
		/// </summary>
		public static string LastOpenedURL { get; private set; }

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
		}
	}

	/// <summary>
	/// A web request: a real HTTP GET, which fails or finishes as the address allows.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();

		readonly Task request;

		public WWW(string url)
		{
			request = client.GetStringAsync(url);
		}

		public bool isDone { get { return request.IsCompleted; } }
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class SerializeField : Attribute
	{
	}

	/// <summary>
	/// The host's part, which Unity does outside the scripts: frames, keys and the scene itself.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();

		/// <summary>
		/// Runs one frame: Update, then LateUpdate, for every active object. A time scale of 0 is a pause.
		/// </summary>
		public static void Frame(float seconds, float timeScale = 1f)
		{
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * timeScale;
			foreach (var message in new[] { "Update", "LateUpdate" })
			{
				foreach (var gameObject in scene.ToArray())
				{
					if (gameObject.activeSelf)
					{
						gameObject.SendMessage(message);
					}
				}
			}
			Input.pressed.Clear();
		}

		/// <summary>
		/// Presses a key for the next frame.
		/// </summary>
		public static void Press(KeyCode key)
		{
			Input.pressed.Add(key);
		}

		/// <summary>
		/// Disables every object of the scene and destroys it.
		/// </summary>
		public static void Clear()
		{
			foreach (var gameObject in scene.ToArray())
			{
				gameObject.SetActive(false);
				gameObject.destroyed = true;
				gameObject.components.ForEach(c => c.destroyed = true);
			}
			scene.Clear();
			Input.pressed.Clear();
		}
	}
}
