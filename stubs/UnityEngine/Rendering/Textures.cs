// Stands in for the engine's images (Texture, Texture2D, Sprite): sizes and rects kept as plain values, no pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the images.</summary>
    public class Texture : Object
    {
        /// <summary>Width in pixels.</summary>
        public virtual int width { get; set; }

        /// <summary>Height in pixels.</summary>
        public virtual int height { get; set; }

        /// <summary>Sampling mode.</summary>
        public FilterMode filterMode { get; set; }

        /// <summary>Edge mode.</summary>
        public TextureWrapMode wrapMode { get; set; }

        /// <summary>Anisotropic filtering level.</summary>
        public int anisoLevel { get; set; }

        /// <summary>Mipmap bias.</summary>
        public float mipMapBias { get; set; }
    }

    /// <summary>An image of known size; LoadImage takes the size from the PNG header.</summary>
    public sealed class Texture2D : Texture
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>A blank image of the given size.</summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the image's width and height from PNG data; false (size kept) if it is not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            // Signature, then the IHDR chunk: length and type (8 bytes), width and height big-endian.
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i])
                {
                    return false;
                }
            }
            width = ReadBigEndian(data, 16);
            height = ReadBigEndian(data, 20);
            return true;
        }

        /// <summary>
        /// Lays the textures out on this atlas in rows, tallest first, and returns each one's rect in 0..1 atlas
        /// coordinates, in the order given. The atlas takes the smallest power-of-two size that holds them.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            int area = 0;
            int widest = 1;
            foreach (Texture2D texture in textures)
            {
                area += (texture.width + padding) * (texture.height + padding);
                widest = Math.Max(widest, texture.width);
            }
            int atlasWidth = Math.Min(maximumAtlasSize, NextPowerOfTwo(Math.Max(widest, (int) Math.Ceiling(Math.Sqrt(area)))));

            List<int> order = new List<int>();
            for (int i = 0; i < textures.Length; i++)
            {
                order.Add(i);
            }
            order.Sort((a, b) => textures[b].height != textures[a].height ? textures[b].height - textures[a].height : a - b);

            int[] xs = new int[textures.Length];
            int[] ys = new int[textures.Length];
            int x = 0;
            int y = 0;
            int rowHeight = 0;
            foreach (int i in order)
            {
                if (x > 0 && x + textures[i].width > atlasWidth)
                {
                    x = 0;
                    y += rowHeight + padding;
                    rowHeight = 0;
                }
                xs[i] = x;
                ys[i] = y;
                x += textures[i].width + padding;
                rowHeight = Math.Max(rowHeight, textures[i].height);
            }
            width = atlasWidth;
            height = NextPowerOfTwo(y + rowHeight);

            Rect[] rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                rects[i] = new Rect((float) xs[i] / width, (float) ys[i] / height,
                    (float) textures[i].width / width, (float) textures[i].height / height);
            }
            return rects;
        }

        private static int NextPowerOfTwo(int value)
        {
            int power = 1;
            while (power < value)
            {
                power *= 2;
            }
            return power;
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }

    /// <summary>A part of a texture drawn as a 2D image.</summary>
    public sealed class Sprite : Object
    {
        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = pivot;
            this.pixelsPerUnit = pixelsPerUnit;
        }

        /// <summary>The texture the sprite is cut from.</summary>
        public Texture2D texture { get; }

        /// <summary>The sprite's pixels on the texture.</summary>
        public Rect rect { get; }

        /// <summary>The pivot, in 0..1 of the rect (as given to Create).</summary>
        public Vector2 pivot { get; }

        /// <summary>Texture pixels per world unit.</summary>
        public float pixelsPerUnit { get; }

        /// <summary>A sprite from a rect of a texture.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }
    }
}
