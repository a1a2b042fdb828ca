// Stand-in for the Unity engine's Texture, Texture2D, RenderTexture and Cubemap (headless): real pixel arrays, nothing uploaded.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		// Pixel arrays are replaced, never written in place, so a copy made by Instantiate never shares changes.
		[SerializeField] protected int m_Width = 1;
		[SerializeField] protected int m_Height = 1;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }

		// 8 bits a channel: clamped to [0, 1] and rounded to 1/255; a format without alpha reads back opaque.
		internal static Color[] Store(Color[] colors, int count, TextureFormat format)
		{
			if (colors == null || colors.Length < count)
			{
				throw new ArgumentException("SetPixels: size of data to be filled was smaller than the texture");
			}
			Color[] stored = new Color[count];
			for (int i = 0; i < count; i++)
			{
				Color c = colors[i];
				stored[i] = new Color(Quantize(c.r), Quantize(c.g), Quantize(c.b), format == TextureFormat.RGB24 ? 1f : Quantize(c.a));
			}
			return stored;
		}

		static float Quantize(float v)
		{
			return Mathf.Round(Mathf.Clamp01(v) * 255f) / 255f;
		}
	}

	public class Texture2D : Texture
	{
		[SerializeField] TextureFormat m_Format;
		[SerializeField] Color[] m_Pixels;

		// A placeholder for art that has no file: one white pixel.
		public Texture2D() : this(1, 1)
		{
			m_Pixels = new Color[] { Color.white };
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Format = format;
			m_Pixels = new Color[width * height];
		}

		public Color[] GetPixels()
		{
			return (Color[])m_Pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			m_Pixels = Store(colors, m_Width * m_Height, m_Format);
		}

		// Copies the source rectangle of the active render texture (rows from the bottom) to (destX, destY).
		// Nothing is drawn on the screen, so with no active render texture the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null)
			{
				return;
			}
			Color[] pixels = (Color[])m_Pixels.Clone();
			int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int rx = sx + x, ry = sy + y, dx = destX + x, dy = destY + y;
					if (rx >= 0 && ry >= 0 && rx < rt.width && ry < rt.height && dx >= 0 && dy >= 0 && dx < m_Width && dy < m_Height)
					{
						pixels[dy * m_Width + dx] = rt.GetPixel(rx, ry);
					}
				}
			}
			m_Pixels = Store(pixels, pixels.Length, m_Format);
		}

		public void Apply()
		{
		}

		// An 8-bit RGBA PNG of the pixels, the top row first.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[(m_Width * 4 + 1) * m_Height];
			int o = 0;
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw[o++] = 0;
				for (int x = 0; x < m_Width; x++)
				{
					Color c = m_Pixels[y * m_Width + x];
					raw[o++] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
					raw[o++] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
					raw[o++] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
					raw[o++] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255f);
				}
			}
			MemoryStream zipped = new MemoryStream();
			using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
			{
				z.Write(raw, 0, raw.Length);
			}
			byte[] header = new byte[13];
			BinaryPrimitives.WriteUInt32BigEndian(header, (uint)m_Width);
			BinaryPrimitives.WriteUInt32BigEndian(header.AsSpan(4), (uint)m_Height);
			header[8] = 8;
			header[9] = 6;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", zipped.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			BinaryPrimitives.WriteUInt32BigEndian(chunk, (uint)data.Length);
			for (int i = 0; i < 4; i++)
			{
				chunk[4 + i] = (byte)type[i];
			}
			Array.Copy(data, 0, chunk, 8, data.Length);
			BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(data.Length + 8), Crc32.Compute(chunk, 4, data.Length + 4));
			s.Write(chunk, 0, chunk.Length);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		Color[] m_Pixels;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}

		// What a camera leaves here: it clears to its background and draws nothing.
		internal void Clear(Color color)
		{
			m_Pixels = new Color[m_Width * m_Height];
			Array.Fill(m_Pixels, color);
		}

		internal Color GetPixel(int x, int y)
		{
			return m_Pixels == null ? Color.clear : m_Pixels[y * m_Width + x];
		}
	}

	public class Cubemap : Texture
	{
		[SerializeField] TextureFormat m_Format;
		Color[][] m_Faces;

		public Cubemap(int size, TextureFormat format, bool mipmap)
		{
			m_Width = size;
			m_Height = size;
			m_Format = format;
			m_Faces = new Color[6][];
			for (int i = 0; i < 6; i++)
			{
				m_Faces[i] = new Color[size * size];
			}
		}

		public Color[] GetPixels(CubemapFace face)
		{
			return (Color[])m_Faces[(int)face].Clone();
		}

		public void SetPixels(Color[] colors, CubemapFace face)
		{
			Color[][] faces = (Color[][])m_Faces.Clone();
			faces[(int)face] = Store(colors, m_Width * m_Width, m_Format);
			m_Faces = faces;
		}

		// The blend of pixels across face seams is not modelled: the faces keep their pixels.
		public void SmoothEdges(int smoothRegionWidthInPixels)
		{
		}

		public void Apply()
		{
		}
	}
}
