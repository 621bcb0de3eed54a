// Stand-in for the Parse SDK: a local game server that keeps objects and users in parse_store.json in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseException : Exception
	{
		public ParseException(string message) : base(message) { }
	}

	// The server's file. Every call reads it again, so each data folder is its own server.
	public static class ParseServer
	{
		public const string UserClass = "_User";
		public static string FilePath { get { return Path.Combine(UnityEngine.Engine.DataPath, "parse_store.json"); } }

		internal static JsonObject Load()
		{
			string p = FilePath;
			if (File.Exists(p))
			{
				JsonObject o = JsonNode.Parse(File.ReadAllText(p)) as JsonObject;
				if (o != null) return o;
			}
			return new JsonObject { ["classes"] = new JsonObject() };
		}

		internal static void Save(JsonObject store)
		{
			string p = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(p));
			File.WriteAllText(p, store.ToJsonString());
		}

		internal static JsonObject Class(JsonObject store, string className)
		{
			JsonObject classes = (JsonObject)store["classes"];
			if (classes[className] == null) classes[className] = new JsonObject();
			return (JsonObject)classes[className];
		}

		internal static JsonNode ToNode(object v)
		{
			if (v == null) return null;
			if (v is DateTime) return JsonValue.Create(((DateTime)v).ToUniversalTime().ToString("o", CultureInfo.InvariantCulture));
			if (v is string) return JsonValue.Create((string)v);
			if (v is bool) return JsonValue.Create((bool)v);
			if (v is float || v is double || v is decimal) return JsonValue.Create(Convert.ToDouble(v, CultureInfo.InvariantCulture));
			if (v is IConvertible) return JsonValue.Create(Convert.ToInt64(v, CultureInfo.InvariantCulture));
			return JsonValue.Create(v.ToString());
		}

		internal static object FromNode(JsonNode n)
		{
			if (n == null) return null;
			JsonValue v = n as JsonValue;
			if (v == null) return n.ToJsonString();
			if (v.TryGetValue(out bool b)) return b;
			if (v.TryGetValue(out string s)) return s;
			if (v.TryGetValue(out long l)) return l;
			if (v.TryGetValue(out double d)) return d;
			return n.ToJsonString();
		}

		// Sets one field of a stored object (tests and host). False when the object does not exist.
		public static bool Set(string className, string objectId, string key, object value)
		{
			JsonObject store = Load();
			JsonObject rec = Class(store, className)[objectId] as JsonObject;
			if (rec == null) return false;
			((JsonObject)rec["fields"])[key] = ToNode(value);
			Save(store);
			return true;
		}

		// One field of a stored object, or null.
		public static object Get(string className, string objectId, string key)
		{
			JsonObject rec = Class(Load(), className)[objectId] as JsonObject;
			if (rec == null) return null;
			return FromNode(((JsonObject)rec["fields"])[key]);
		}

		// The ids of the objects of a class whose field key equals value (all of them when key is null).
		public static List<string> Find(string className, string key, object value)
		{
			List<string> ids = new List<string>();
			foreach (KeyValuePair<string, JsonNode> kv in Class(Load(), className))
			{
				if (key != null)
				{
					object f = FromNode(((JsonObject)kv.Value["fields"])[key]);
					if ((f == null || value == null) ? f != value : !Equals(ToNode(f).ToJsonString(), ToNode(value).ToJsonString())) continue;
				}
				ids.Add(kv.Key);
			}
			return ids;
		}

		static readonly Random rng = new Random();
		internal static string NewId(JsonObject cls)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			while (true)
			{
				char[] c = new char[10];
				lock (rng) for (int i = 0; i < c.Length; i++) c[i] = chars[rng.Next(chars.Length)];
				string id = new string(c);
				if (cls[id] == null) return id;
			}
		}
	}

	public class ParseObject
	{
		readonly Dictionary<string, object> data = new Dictionary<string, object>();
		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }
		public DateTime? UpdatedAt { get; internal set; }

		public ParseObject(string className) { ClassName = className; }

		public object this[string key]
		{
			get
			{
				object v;
				if (!data.TryGetValue(key, out v)) throw new KeyNotFoundException("Key " + key + " not found on " + ClassName);
				return v;
			}
			set { data[key] = value; }
		}

		public bool ContainsKey(string key) { return data.ContainsKey(key); }

		public T Get<T>(string key)
		{
			object v = this[key];
			if (v is T) return (T)v;
			if (v == null) return default(T);
			return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
		}

		internal virtual void WriteExtra(JsonObject rec) { }

		internal void Read(string id, JsonObject rec)
		{
			ObjectId = id;
			data.Clear();
			foreach (KeyValuePair<string, JsonNode> kv in (JsonObject)rec["fields"]) data[kv.Key] = ParseServer.FromNode(kv.Value);
			UpdatedAt = DateTime.Parse((string)rec["updatedAt"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		internal void SaveNow()
		{
			JsonObject store = ParseServer.Load();
			JsonObject cls = ParseServer.Class(store, ClassName);
			JsonObject rec = ObjectId == null ? null : cls[ObjectId] as JsonObject;
			DateTime now = DateTime.UtcNow;
			now = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
			if (rec == null)
			{
				if (ObjectId == null) ObjectId = ParseServer.NewId(cls);
				rec = new JsonObject { ["fields"] = new JsonObject(), ["createdAt"] = ParseServer.ToNode(now) };
				cls[ObjectId] = rec;
			}
			rec["updatedAt"] = ParseServer.ToNode(now);
			JsonObject fields = (JsonObject)rec["fields"];
			foreach (KeyValuePair<string, object> kv in data) fields[kv.Key] = ParseServer.ToNode(kv.Value);
			WriteExtra(rec);
			UpdatedAt = now;
			ParseServer.Save(store);
		}

		/// <summary>
		/// The stub writes the local file before it returns and hands back a task that is already
		/// finished. The Parse SDK sends the object to its server, and its task ends when the reply
		/// comes.
		/// </summary>
		public Task SaveAsync()
		{
			try { SaveNow(); return Task.CompletedTask; }
			catch (Exception e) { return Task.FromException(e as ParseException ?? new ParseException(e.Message)); }
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }
	}

	public class ParseQuery<T> where T : ParseObject
	{
		public string ClassName { get; private set; }
		public ParseQuery(string className) { ClassName = className; }

		/// <summary>
		/// Answers from the local file straight away, while the Parse SDK queries its server.
		/// </summary>
		public Task<T> GetAsync(string objectId)
		{
			try
			{
				JsonObject rec = objectId == null ? null : ParseServer.Class(ParseServer.Load(), ClassName)[objectId] as JsonObject;
				if (rec == null) return Task.FromException<T>(new ParseException("no results found for query"));
				ParseObject o = ClassName == ParseServer.UserClass ? new ParseUser() : new ParseObject(ClassName);
				o.Read(objectId, rec);
				return Task.FromResult((T)o);
			}
			catch (Exception e) { return Task.FromException<T>(new ParseException(e.Message)); }
		}
	}

	public class ParseUser : ParseObject
	{
		public ParseUser() : base(ParseServer.UserClass) { }

		public string Username
		{
			get { return ContainsKey("username") ? this["username"] as string : null; }
			set { this["username"] = value; }
		}
		public string Password { get; set; }

		internal override void WriteExtra(JsonObject rec)
		{
			if (Password != null) rec["password"] = Password;
		}

		// The signed-in user, kept in the store file as the device keeps its session.
		public static ParseUser CurrentUser
		{
			get
			{
				JsonObject store = ParseServer.Load();
				string id = (string)store["currentUser"];
				if (id == null) return null;
				JsonObject rec = ParseServer.Class(store, ParseServer.UserClass)[id] as JsonObject;
				if (rec == null) return null;
				ParseUser u = new ParseUser();
				u.Read(id, rec);
				return u;
			}
		}

		static void SetCurrent(string id)
		{
			JsonObject store = ParseServer.Load();
			store["currentUser"] = id;
			ParseServer.Save(store);
		}

		/// <summary>
		/// The name is checked for uniqueness only against the local file, while in the Parse SDK
		/// the server does this check.
		/// </summary>
		public Task SignUpAsync()
		{
			try
			{
				if (string.IsNullOrEmpty(Username)) throw new ParseException("Cannot sign up user with an empty name.");
				if (string.IsNullOrEmpty(Password)) throw new ParseException("Cannot sign up user with an empty password.");
				if (ParseServer.Find(ParseServer.UserClass, "username", Username).Count > 0)
					throw new ParseException("username " + Username + " already taken");
				SaveNow();
				SetCurrent(ObjectId);
				return Task.CompletedTask;
			}
			catch (Exception e) { return Task.FromException(e as ParseException ?? new ParseException(e.Message)); }
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			try
			{
				JsonObject store = ParseServer.Load();
				JsonObject users = ParseServer.Class(store, ParseServer.UserClass);
				string id = ParseServer.Find(ParseServer.UserClass, "username", username).FirstOrDefault();
				JsonObject rec = id == null ? null : users[id] as JsonObject;
				if (rec == null || password == null || (string)rec["password"] != password)
					return Task.FromException<ParseUser>(new ParseException("invalid login parameters"));
				ParseUser u = new ParseUser();
				u.Read(id, rec);
				u.Password = password;
				SetCurrent(id);
				return Task.FromResult(u);
			}
			catch (Exception e) { return Task.FromException<ParseUser>(new ParseException(e.Message)); }
		}
	}
}
