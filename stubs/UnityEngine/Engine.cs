// Stand-in for the Unity engine (UnityEngine.dll): values, assets, devices, settings and the web,
// only the members that the game's code calls, each doing its work on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using Newtonsoft.Json;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public class Texture2D : Object
	{
		public int width, height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		private Rect rect;

		// 100 pixels to a world unit, as Unity imports sprites
		public Bounds bounds { get { return new Bounds { size = new Vector3(rect.width / 100, rect.height / 100, 0) }; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class AudioClip : Object
	{
	}

	// Stand-in for the sound device: prints what it plays
	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Console.WriteLine("Sound: " + clip.name);
		}
	}

	public class Renderer : Component
	{
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	// Stand-in for the particle renderer: prints what it plays
	public class ParticleSystem : Component
	{
		public void Play()
		{
			Console.WriteLine("Particles: " + name);
		}
	}

	public class Animator : Component
	{
		private readonly Dictionary<string, int> parameters = new Dictionary<string, int>();

		public void SetInteger(string name, int value)
		{
			parameters[name] = value;
		}
	}

	public class Camera : Component
	{
		public float orthographicSize = 5;

		public static Camera main { get { return FindObjectOfType<Camera>(); } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 in this stub; Unity reports the size of the actual screen or
		/// window.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}
	}

	public enum SystemLanguage
	{
		English,
		Russian,
		Ukrainian,
		Unknown
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static bool runInBackground;
		internal static bool quitting;

		public static void Quit()
		{
			// Only sets a flag in this stub, whereas Unity's Quit shuts the player down.
			quitting = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				var culture = CultureInfo.CurrentUICulture;
				return Enum.TryParse((culture.IsNeutralCulture ? culture : culture.Parent).EnglishName, out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static NetworkReachability internetReachability
		{
			// Any available network interface counts as a local area network here; Unity can also
			// report ReachableViaCarrierDataNetwork.
			get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		// The game's data folder: PERSISTENT_DATA_PATH, so that runs and tests keep separate saves
		public static string persistentDataPath
		{
			get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "data"); }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static int Min(int a, int b)
		{
			return Math.Min(a, b);
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Resources
	{
		// Finds a file under the Resources folder beside the game by its name without extension
		public static Object Load(string path)
		{
			// Only the file name of the path is matched, in any subfolder, and the first hit is
			// read as a TextAsset; Unity matches the whole path inside Resources and loads any
			// asset type. A missing Resources folder throws here.
			var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), Path.GetFileName(path) + ".*", SearchOption.AllDirectories).FirstOrDefault();
			return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
		}
	}

	// Kept in one file in the game's data folder
	public static class PlayerPrefs
	{
		private static string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		private static Dictionary<string, string> values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.ContainsKey(key) ? int.Parse(values[key]) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.ContainsKey(key) ? values[key] : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
			// Each change is written to disk at once here, whereas Unity writes PlayerPrefs on
			// quit or on PlayerPrefs.Save.
			save();
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
			save();
		}

		private static void save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
		}
	}

	// An HTTP GET, done on its own; HttpClient honours the http_proxy setting
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private byte[] bytes = new byte[0];
		public string url { get; private set; }
		public string error { get; private set; }
		public volatile bool isDone;

		public WWW(string url)
		{
			this.url = url;
			client.GetAsync(url).ContinueWith(task =>
			{
				try
				{
					var response = task.Result;
					bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					error = e.GetBaseException().Message;
				}
				isDone = true;
			});
		}

		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		// The downloaded picture, named by its address; nothing here draws it
		public Texture2D texture { get { return new Texture2D(200, 200) { name = url }; } }
	}
}
