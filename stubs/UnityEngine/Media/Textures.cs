// Stand-in for the Unity engine: textures, render textures and sprites (sizes and pixels are held; images are not decoded).
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public sealed class Texture2D : Texture
    {
        // A 1x1 transparent PNG: what a texture with no loaded image encodes to.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        byte[] m_Encoded;
        Color[] m_Pixels;

        public Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        // Keeps the bytes; a PNG's header gives the size, any other image gets 8x8.
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            m_Encoded = data;
            m_Pixels = null;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else { m_Width = 8; m_Height = 8; }
            // Any non-empty data counts as loaded, even if it is no image; Unity returns false for
            // data it cannot decode.
            return true;
        }

        /// <summary>
        /// Setting pixels clears m_Encoded, so the texture then encodes to the blank PNG and not to
        /// its pixels; Unity encodes the texture's current pixels.
        /// </summary>
        public byte[] EncodeToPNG() => m_Encoded ?? (byte[])BlankPng.Clone();

        Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color[Math.Max(0, m_Width * m_Height)];
                return m_Pixels;
            }
        }

        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors)
        {
            var p = Pixels;
            Array.Copy(colors, p, Math.Min(colors.Length, p.Length));
            m_Encoded = null;
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
            m_Encoded = null;
        }

        public void Apply() { }
        public void Compress(bool highQuality) { }
        public void ReadPixels(Rect source, int destX, int destY) { m_Encoded = null; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture() : this(256, 256, 0) { }
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }

        public void Release() { }
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) =>
            new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        /// <summary>A blank sprite (a placeholder): a 4x4 texture at 100 pixels per unit.</summary>
        public Sprite() : this(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) return null;
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }
    }
}
