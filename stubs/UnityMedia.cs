/*
 * Stand-in for the Unity engine's media side: textures with real pixels, sprites, audio objects
 * without sound output, WWW over local files, PlayerPrefs kept in a file, UI images and text, and
 * a video player that only keeps time. Only the members that src/ calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode = FilterMode.Bilinear;
		/// <summary>RGBA, bottom row first, as the engine stores it.</summary>
		internal byte[] pixels;
		internal Texture(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height) { }
		/// <summary>Copies from RenderTexture.active into this texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				Array.Copy(from.pixels, (((int)source.y + y) * from.width + (int)source.x) * 4, pixels, ((destY + y) * width + destX) * 4, (int)source.width * 4);
		}
		public void Apply() { }
		public byte[] GetRawTextureData() { return pixels; }
		/// <summary>Decodes png, jpg or bmp data with StbImageSharp.</summary>
		internal static Texture2D Decode(byte[] data)
		{
			ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			var texture = new Texture2D(image.Width, image.Height);
			int row = image.Width * 4;
			for (int y = 0; y < image.Height; y++)
				Array.Copy(image.Data, (image.Height - 1 - y) * row, texture.pixels, y * row, row);
			return texture;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		RenderTexture(int width, int height) : base(width, height) { }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height); }
		public static void ReleaseTemporary(RenderTexture temp) { temp.destroyed = true; }
	}

	public static class Graphics
	{
		/// <summary>Scales source into dest, nearest neighbour.</summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
			for (int y = 0; y < dest.height; y++)
				for (int x = 0; x < dest.width; x++)
					Array.Copy(source.pixels, ((y * source.height / dest.height) * source.width + x * source.width / dest.width) * 4, dest.pixels, (y * dest.width + x) * 4, 4);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Material : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public int sortingLayerID, sortingOrder;
		public Material material;
	}

	public class AudioClip : Object { }

	/// <summary>Keeps the playing state only; no sound is output.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = enabled && gameObject.activeInHierarchy; }
		public void Stop() { playing = false; }
		void OnDisable() { playing = false; }
	}

	public class AudioListener : Behaviour { }

	/// <summary>
	/// Reads a local file on a worker thread, as the engine does; a yield on it resumes the next frame.
	/// texture decodes png and jpg only and gives an 8×8 placeholder until then or for other data.
	/// </summary>
	public class WWW : IDisposable
	{
		readonly string path;
		readonly System.Threading.Tasks.Task<Texture2D> request;
		public WWW(string url)
		{
			path = url.StartsWith("file:///") ? url.Substring(8) : url;
			request = System.Threading.Tasks.Task.Run(() => Image(File.ReadAllBytes(path)));
		}
		static Texture2D Image(byte[] data)
		{
			bool pngOrJpg = data.Length > 1 && (data[0] == 0x89 && data[1] == 'P' || data[0] == 0xFF && data[1] == 0xD8);
			return pngOrJpg ? Texture2D.Decode(data) : null;
		}
		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
		public Texture2D texture
		{
			get { return request.IsCompletedSuccessfully && request.Result != null ? request.Result : new Texture2D(8, 8); }
		}
		public AudioClip GetAudioClip()
		{
			return File.Exists(path) ? new AudioClip { name = Path.GetFileNameWithoutExtension(path) } : null;
		}
		/// <summary>Nothing native to release here.</summary>
		public void Dispose() { }
	}

	/// <summary>Key=value lines in a file, written on each change so they last to the next start.</summary>
	public static class PlayerPrefs
	{
		static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "playerprefs.txt");
		static Dictionary<string, string> values;
		/// <summary>Host hook: where the values are kept.</summary>
		public static string file
		{
			get { return path; }
			set { path = value; values = null; }
		}
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return values;
			}
		}
		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static int GetInt(string key) { return int.TryParse(GetString(key), out int v) ? v : 0; }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.Video
{
	/// <summary>Keeps the clip's length and playing state; no frames are drawn.</summary>
	public class VideoPlayer : Behaviour
	{
		public double length;
		public bool isPlaying;
		void OnEnable() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
