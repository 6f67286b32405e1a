// Stand-in for the Unity 4 engine (UnityEngine), part 5: render and sound placeholders, which keep
// what is set and draw nothing (a sound is printed), stored player prefs, and the social API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Sprite : Object
	{
		public Texture texture;
	}

	public class Mesh : Object { }

	public class AudioClip : Object { }

	public class AnimationCurve { }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Material : Object
	{
		public Texture mainTexture;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		/// <summary>
		/// The string only becomes the name here, whereas Unity's Material(string) takes the text
		/// of a shader.
		/// </summary>
		public Material(string name) { this.name = name; }

		public Material(Material source) : this(source.name)
		{
			mainTexture = source.mainTexture;
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 offset;
			return offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material[] sharedMaterials = new Material[0];
		Material[] instances;

		/// <summary>
		/// Reading the materials gives this renderer its own copies.
		/// </summary>
		public Material[] materials
		{
			get {
				if (instances == null)
					instances = sharedMaterials.Length == 0 ? new[] { new Material("Default-Material") } : sharedMaterials.Select(m => new Material(m)).ToArray();
				return instances;
			}
		}

		public Material material { get { return materials[0]; } }

		internal override void Reset()
		{
			base.Reset();
			instances = null;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public float startWidth, endWidth;
		public Color startColor, endColor;

		public void SetVertexCount(int count) { positions = new Vector3[count]; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class TextMesh : Component
	{
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying;

		/// <summary>
		/// Only sets the flag and emits nothing, unlike Unity, where the system starts spawning
		/// particles.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public AudioClip clip;

		public void Play()
		{
			// Nothing is heard: a line is logged, unlike Unity, which plays the clip at this
			// source's volume.
			Debug.Log("Sound: " + name + " plays " + clip);
		}

		public void Stop() { Debug.Log("Sound: " + name + " stops"); }

		/// <summary>
		/// The volumeScale argument is ignored and only a log line appears, unlike Unity, which
		/// plays the clip once at that scale.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			Debug.Log("Sound: " + name + " plays " + clip + " once");
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	/// <summary>
	/// In memory; where the environment variable PLAYERPREFS names a file, read from it at start
	/// and written back on each set.
	/// </summary>
	public static class PlayerPrefs
	{
		class Stored
		{
			public Dictionary<string, int> ints { get; set; }
			public Dictionary<string, string> strings { get; set; }
		}

		static Stored stored = new Stored { ints = new Dictionary<string, int>(), strings = new Dictionary<string, string>() };

		static string File { get { return Environment.GetEnvironmentVariable("PLAYERPREFS"); } }

		internal static void Load()
		{
			stored = !string.IsNullOrEmpty(File) && System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Stored>(System.IO.File.ReadAllText(File)) : new Stored();
			stored.ints = stored.ints ?? new Dictionary<string, int>();
			stored.strings = stored.strings ?? new Dictionary<string, string>();
		}

		static void Save()
		{
			if (!string.IsNullOrEmpty(File))
				System.IO.File.WriteAllText(File, JsonSerializer.Serialize(stored));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return stored.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			stored.ints[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return stored.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			stored.strings[key] = value;
			Save();
		}
	}

	/// <summary>
	/// Goes through the active social platform, which a plug-in sets.
	/// </summary>
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
