// Stand-in for the Unity engine (UnityEngine 4.x API): objects, components, the frame loop, scenes, time, input, resources, prefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		internal bool destroyed;
		public string name { get; set; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && !this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the bare name, where Unity's ToString adds the object's type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.transform.root.gameObject.kept = true;
		}
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, isAsset, wasActive, awoken;
		bool active = true;
		/// <summary>
		/// Any string is taken as a tag here, where Unity reports an error for a tag not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
			wasActive = Engine.building == 0;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (Engine.building == 0 && !isAsset && activeInHierarchy) Engine.Wake(c);
			return c;
		}
		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() where T : class { return components.OfType<T>().ToArray(); }
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.name != path[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.transform.parent != null)) continue;
				Transform t = path.Length == 1 ? go.transform : go.transform.Find(string.Join("/", path.Skip(1)));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, enabledSent, started;
		public Transform transform { get { return gameObject.transform; } }
		public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
		public AudioSource audio { get { return gameObject.audio; } }

		internal virtual bool isEnabled { get { return true; } }
		internal virtual void EngineFixedStep() { }
		internal virtual void EngineAnimate() { }
		internal virtual void EngineEnabled() { }
		internal virtual void EngineDisabled() { }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (awoken && gameObject.activeInHierarchy) Engine.SetEnabled(this, value);
			}
		}
		internal override bool isEnabled { get { return on; } }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = world;
			Engine.Refresh(gameObject);
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public Vector3 lossyScale
		{
			get { return parentT == null ? localScale : Mul(parentT.lossyScale, localScale); }
		}
		public Vector3 position
		{
			// Parent rotations are left out here. The world position uses only the parents'
			// positions and scales, where Unity also rotates by each parent.
			get { return parentT == null ? localPosition : parentT.position + Mul(parentT.lossyScale, localPosition); }
			set
			{
				if (parentT == null) { localPosition = value; return; }
				Vector3 s = parentT.lossyScale, d = value - parentT.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		/// <summary>
		/// World rotation is just the local one, with no parent rotation combined as Unity does.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }
		/// <summary>
		/// Both overloads move along world axes here, where Unity's default and Space.Self move
		/// along the object's own rotated axes.
		/// </summary>
		public void Translate(Vector3 v) { position = position + v; }
		public void Translate(Vector3 v, Space space) { position = position + v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.Method(GetType(), methodName);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return StartCoroutine((IEnumerator)m.Invoke(this, args));
		}
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; coroutines.Clear(); }
		/// <summary>
		/// This runs as a coroutine, so StopAllCoroutines cancels it here, which Unity's Invoke is
		/// not affected by.
		/// </summary>
		public void Invoke(string methodName, float time) { StartCoroutine(Later(methodName, time)); }
		IEnumerator Later(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Call(this, methodName, null);
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float until;
		public WaitForSeconds(float seconds) { until = Time.time + seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waiting;
		internal Coroutine(IEnumerator r)
		{
			if (r != null) stack.Push(r); else done = true;
		}
		bool Ready()
		{
			switch (waiting)
			{
				case WaitForSeconds w: return Time.time >= w.until - 1e-5f;
				case AsyncOperation a: return a.isDone;
				case WWW w: return w.isDone;
				case Coroutine c: return c.done;
				default: return true;
			}
		}
		internal void Step()
		{
			if (done || !Ready()) return;
			waiting = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); stack.Clear(); break; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waiting = y;
				return;
			}
			done = true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone;
		public float progress;
		public bool allowSceneActivation = true;
		internal string scene;
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float time;
		public static int frameCount;
		public static float fixedDeltaTime = 1f / 60f;
		/// <summary>
		/// Every frame lasts exactly 1/60 second times timeScale, e.g. 0.5/60 at half speed, where
		/// Unity measures real frame time.
		/// </summary>
		public static float deltaTime { get { return timeScale / 60f; } }
		public static float unscaledDeltaTime { get { return 1f / 60f; } }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		/// <summary>
		/// Only button 0 is ever pressed here, where Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		// Down only in the first frame of a hold: lastFrame holds the keys of the frame before.
		internal static readonly HashSet<KeyCode> lastFrame = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastFrame.Contains(key); }
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float depth;
		public static Camera main { get { return Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); } }
		Rect pixels { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		/// <summary>
		/// Always maps orthographically with the camera unrotated, even when orthographic is false,
		/// where Unity projects perspective cameras through their frustum.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixels;
			float unit = orthographicSize / (r.height / 2f);
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - r.x - r.width / 2f) * unit, c.y + (p.y - r.y - r.height / 2f) * unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Rect r = pixels;
			float unit = orthographicSize / (r.height / 2f);
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + r.x + r.width / 2f, (w.y - c.y) / unit + r.y + r.height / 2f, w.z - c.z);
		}
	}

	public static class Application
	{
		public static readonly List<string> OpenedUrls = new List<string>();
		public static string loadedLevelName = "";
		public static int targetFrameRate;
		public static bool quitRequested;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string persistentDataPath { get { return Engine.DataPath; } }
		public static void LoadLevel(string name) { Engine.pendingLevel = new AsyncOperation { scene = name }; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.pendingLevel = new AsyncOperation { scene = name, progress = 0.9f };
			return Engine.pendingLevel;
		}
		/// <summary>
		/// Only recorded and printed here; no browser or app opens as it would in Unity.
		/// </summary>
		public static void OpenURL(string url) { OpenedUrls.Add(url); Console.WriteLine("[OpenURL] " + url); }
		/// <summary>
		/// Only sets quitRequested, where Unity closes the application.
		/// </summary>
		public static void Quit() { quitRequested = true; }
	}

	public static class Resources
	{
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static readonly Dictionary<string, Object[]> sheets = new Dictionary<string, Object[]>();
		// A prefab is registered as Engine.Prefab made it: already an asset, outside the scene.
		public static void Register(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out Object o)) return o;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			// Any file found is read as text into a TextAsset, whatever its extension, where Unity
			// would load a texture, prefab or other asset of that kind.
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			// Only sheets the host registered are found; nothing is read from disk as Unity does.
			return sheets.TryGetValue(path, out Object[] all) ? all.OfType<T>().ToArray() : new T[0];
		}
		/// <summary>
		/// Unloads nothing and is done at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string loadedFrom;
		static string file { get { return Path.Combine(Engine.DataPath, "playerprefs.json"); } }
		public static Dictionary<string, string> All
		{
			get
			{
				if (prefs == null || loadedFrom != Engine.DataPath)
				{
					loadedFrom = Engine.DataPath;
					prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}
		static string Get(string key, string type) { return All.TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
		public static void SetInt(string key, int value) { All[key] = "i:" + value; }
		public static void SetFloat(string key, float value) { All[key] = "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { All[key] = "s:" + value; }
		public static bool HasKey(string key) { return All.ContainsKey(key); }
		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(All));
		}
		internal static void Forget() { prefs = null; }
	}

	// The engine's player loop: scenes, lifecycle messages, frame order, tasks.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static int building;
		internal static AsyncOperation pendingLevel;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly FrameScheduler scheduler = new FrameScheduler();
		static GameObject mouseTarget;
		public static string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "playerdata");

		public static IEnumerable<GameObject> Objects { get { return objects.Where(g => g.activeInHierarchy).ToList(); } }
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear(); destroys.Clear(); scenes.Clear();
			Resources.assets.Clear(); Resources.sheets.Clear();
			Application.OpenedUrls.Clear(); Application.loadedLevelName = ""; Application.quitRequested = false;
			Time.time = 0; Time.frameCount = 0; Time.timeScale = 1;
			Input.mouseDown = Input.mouseUp = false; Input.keys.Clear(); Input.lastFrame.Clear();
			pendingLevel = null; mouseTarget = null; building = 0;
			scheduler.queue.Clear(); Errors.Clear();
			Physics2D.EngineReset(); AudioSource.Played.Clear();
			// the plug-in stand-ins' records and the answers a test set
			DialogManager.Open = null; DialogManager.Shown.Clear(); WebViewObject.Loaded.Clear();
			Prime31.GoogleIAB.testBillingSupported = true; Prime31.GoogleIAB.testPurchasePays = false;
			Prime31.GoogleIAB.Calls.Clear(); Prime31.FacebookAndroid.Calls.Clear(); EtceteraAndroid.Calls.Clear(); EtceteraAndroid.Scheduled.Clear();
			TapjoyPlugin.Calls.Clear(); NendAdInterstitial.Calls.Clear(); NendAdBanner.Calls.Clear(); Kayac.Lobi.SDK.LobiRecBridge.Calls.Clear();
			GooglePlayGames.PlayGamesPlatform.Calls.Clear(); Social.Calls.Clear(); Social.Active = new SocialPlatforms.Local(); AndroidJavaObject.Calls.Clear(); WWW.Requested.Clear();
			TouchScreenKeyboard.Current = null; GUI.PendingClick = null;
			PlayerPrefs.Forget();
		}

		public static void Post(Action a) { Task.Factory.StartNew(a, CancellationToken.None, TaskCreationOptions.None, scheduler); }

		public static void LoadScene(string name) { Run(() => Load(name)); }

		public static IEnumerable<T> All<T>() where T : class
		{
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (T c in go.components.OfType<T>().ToArray()) yield return c;
		}

		static void Run(Action body)
		{
			Task t = new Task(body);
			t.RunSynchronously(scheduler);
			if (t.Exception != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(t.Exception.InnerException).Throw();
		}

		public static void Step()
		{
			for (int i = 0; i < 1000 && scheduler.queue.Count > 0; i++) scheduler.RunOne();
			Run(Frame);
			Input.lastFrame.Clear();
			Input.lastFrame.UnionWith(Input.keys);
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour m in All<MonoBehaviour>())
				if (m.enabled && m.started && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, message, null);
		}

		static void Frame()
		{
			foreach (MonoBehaviour m in All<MonoBehaviour>())
				if (m.enabled && m.awoken && !m.started && !m.destroyed)
				{
					m.started = true;
					Call(m, "Start", null);
				}
			// FixedUpdate runs exactly once per frame while timeScale is above zero, where Unity
			// runs it as many times as fixedDeltaTime fits into the elapsed time, zero or more.
			if (Time.timeScale > 0)
			{
				Each("FixedUpdate");
				foreach (Component c in All<Component>()) if (c.isEnabled && !c.destroyed) c.EngineFixedStep();
				Physics2D.EngineTriggerStep();
			}
			MouseMessages();
			Each("Update");
			foreach (MonoBehaviour m in All<MonoBehaviour>())
				foreach (Coroutine co in m.coroutines.ToArray())
				{
					if (m.destroyed || !m.gameObject.activeInHierarchy) break;
					co.Step();
					if (co.done) m.coroutines.Remove(co);
				}
			Each("LateUpdate");
			// Animators advance after LateUpdate here, where Unity updates animation between the
			// coroutines after Update and LateUpdate.
			foreach (Component c in All<Component>()) if (c.isEnabled && !c.destroyed) c.EngineAnimate();
			// OnGUI is called once per frame here, where Unity calls it for each GUI event, at
			// least a layout and a repaint per frame.
			Each("OnGUI");
			GUI.PendingClick = null;
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= Time.time + 1e-5f) { destroys.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null && pendingLevel.allowSceneActivation)
			{
				AsyncOperation op = pendingLevel;
				pendingLevel = null;
				Load(op.scene);
				op.progress = 1; op.isDone = true;
			}
		}

		static void MouseMessages()
		{
			if (!Input.mouseDown && !Input.mouseUp) return;
			Camera cam = Camera.main;
			if (Input.mouseDown && cam != null)
			{
				Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.mousePosition));
				mouseTarget = hit ? hit.gameObject : null;
				if (mouseTarget) mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			if (Input.mouseUp && mouseTarget)
			{
				mouseTarget.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				mouseTarget = null;
			}
		}

		static void Load(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.kept) DestroyNow(go);
			destroys.RemoveAll(d => !d.Key);
			Application.loadedLevelName = name;
			Build(build);
		}

		public static void Build(Action build)
		{
			int first = objects.Count;
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) WakeAll(objects.Skip(first).ToList());
		}

		public static GameObject Prefab(Func<GameObject> build)
		{
			int first = objects.Count;
			building++;
			try
			{
				GameObject go = build();
				foreach (GameObject made in objects.Skip(first).ToList()) { made.isAsset = true; objects.Remove(made); }
				return go;
			}
			finally { building--; }
		}

		static void WakeAll(List<GameObject> made)
		{
			foreach (GameObject go in made)
				if (!go.destroyed && !go.isAsset && go.activeInHierarchy) Refresh(go);
		}

		internal static void Wake(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			if (c is MonoBehaviour) Call(c, "Awake", null);
			if (c.isEnabled && !c.destroyed && c.gameObject.activeInHierarchy) SetEnabled(c, true);
		}

		internal static void SetEnabled(Component c, bool on)
		{
			if (c.enabledSent == on) return;
			c.enabledSent = on;
			if (c is MonoBehaviour) Call(c, on ? "OnEnable" : "OnDisable", null);
			if (on) c.EngineEnabled(); else c.EngineDisabled();
		}

		// Sends Awake/OnEnable/OnDisable where an object's activeInHierarchy changed.
		internal static void Refresh(GameObject go)
		{
			if (building > 0 || go.isAsset || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go.wasActive)
			{
				go.wasActive = now;
				foreach (Component c in go.components.ToArray())
				{
					if (now && !c.awoken) Wake(c);
					else if (c.awoken) SetEnabled(c, now && c.isEnabled);
					if (!now && c is MonoBehaviour m) m.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.Skip(1).ToArray()) DestroyNow(c);
				go.transform.destroyed = true;
				go.transform.parent?.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c.awoken) SetEnabled(c, false);
				if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		public static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour m in All<MonoBehaviour>()) if (!m.destroyed) Call(m, message, arg);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[key] = m;
		}

		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}

		// As the engine does, an exception in a script is logged and the frame goes on.
		public static readonly List<Exception> Errors = new List<Exception>();
		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault());
		}

		// Instantiate: deep copy of the hierarchy, references into it pointed at the copies, then Awake.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Anything but a GameObject or component comes back uncopied, where Unity's
			// Instantiate clones any object, such as a material.
			if (src == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			building++;
			try
			{
				GameObject copy = CopyTree(src, null, map, made);
				copy.name = src.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			}
			finally { building--; }
			if (building == 0) WakeAll(made);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			made.Add(go);
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localRotation = src.transform.localRotation;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in src.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map, made);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(CopyValue(e, map));
				return n;
			}
			// Other reference values, such as instances of [Serializable] classes, stay shared
			// with the original here, where Unity gives the copy its own instances.
			return v;
		}

		class FrameScheduler : TaskScheduler
		{
			internal readonly Queue<Task> queue = new Queue<Task>();
			protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
			protected override bool TryExecuteTaskInline(Task task, bool wasQueued) { return !wasQueued && TryExecuteTask(task); }
			protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
			internal void RunOne()
			{
				Task t;
				lock (queue) t = queue.Dequeue();
				TryExecuteTask(t);
			}
		}
	}
}
