// Stands in for the UnityEngine art assets that src/ names: Sprite, Texture, Texture2D (with ImageConversion.LoadImage),
// RenderTexture, GL, Material, AnimationClip, RuntimeAnimatorController and TextAsset. Art is a blank placeholder:
// each asset keeps its name and values and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
		internal int textureWidth;
		internal int textureHeight;

		public int width { get { return textureWidth; } }
		public int height { get { return textureHeight; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			textureWidth = width;
			textureHeight = height;
		}
	}

	public static class ImageConversion
	{
		// Takes the image size from a PNG or JPEG header; the pixels themselves are not kept.
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				tex.textureWidth = BigEndian(data, 16, 4);
				tex.textureHeight = BigEndian(data, 20, 4);
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte marker = data[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						tex.textureHeight = BigEndian(data, i + 5, 2);
						tex.textureWidth = BigEndian(data, i + 7, 2);
						return true;
					}
					i += 2 + BigEndian(data, i + 2, 2);
				}
			}
			return false;
		}

		static int BigEndian(byte[] data, int start, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++)
				v = (v << 8) | data[start + i];
			return v;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public Material()
		{
		}

		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			color = source.color;
			foreach (KeyValuePair<string, int> p in source.ints)
				ints[p.Key] = p.Value;
		}

		public Color color { get; set; } = Color.white;

		public void SetInt(string name, int value)
		{
			ints[name] = value;
		}
	}

	public class AnimationClip : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset(string text)
		{
			content = text;
		}

		public string text { get { return content; } }
	}
}
