// Stand-ins for UnityEngine.Texture, Texture2D, RenderTexture and Sprite. A Texture2D keeps RGBA pixels
// (row 0 at the bottom, made on first use); ReadPixels copies from a blank screen (opaque black, since
// nothing is drawn); EncodeToJPG writes a real JPEG through StbImageWriteSharp. A Sprite is a rectangle
// of a texture with a pivot (given to Create as a 0..1 fraction, read back in pixels, as in Unity).
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal int m_width, m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public sealed class Texture2D : Texture
    {
        byte[] m_Pixels;

        Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            name = "";
            m_width = width;
            m_height = height;
        }

        byte[] Pixels { get { return m_Pixels ?? (m_Pixels = new byte[m_width * m_height * 4]); } }

        /// <summary>Copies the source rectangle of the screen (or RenderTexture.active) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            byte[] px = Pixels;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= m_width || ty >= m_height) continue;
                    int i = (ty * m_width + tx) * 4;
                    px[i] = px[i + 1] = px[i + 2] = 0;
                    px[i + 3] = 255;
                }
        }

        public void Apply() { }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            byte[] px = Pixels, flipped = new byte[px.Length];
            int row = m_width * 4;
            for (int y = 0; y < m_height; y++) Buffer.BlockCopy(px, y * row, flipped, (m_height - 1 - y) * row, row);
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WriteJpg(flipped, m_width, m_height, ColorComponents.RedGreenBlueAlpha, stream, Mathf.Clamp(quality, 1, 100));
                return stream.ToArray();
            }
        }
    }

    public sealed class RenderTexture : Texture
    {
        RenderTexture() { }

        public RenderTexture(int width, int height, int depth)
        {
            name = "";
            m_width = width;
            m_height = height;
        }

        /// <summary>What ReadPixels reads from; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }

        /// <summary>Gives back a texture GetTemporary handed out (there is no pool here to keep it).</summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit = 100f;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = "", m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PixelsPerUnit = pixelsPerUnit };
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        /// <summary>In pixels from the rectangle's bottom-left corner.</summary>
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
    }
}
