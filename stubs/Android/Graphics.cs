// Stands in for Android: bitmaps, matrices, colours and MediaStore, over SkiaSharp, which does the
// decoding, scaling and rotating.
using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : IDisposable
    {
        readonly SKBitmap skia;

        internal Bitmap(SKBitmap skia) { this.skia = skia; }

        public enum Config { Argb8888 }
        public enum CompressFormat { Png }

        public int Width => skia.Width;
        public int Height => skia.Height;

        internal static Bitmap Decode(string path)
        {
            using var decoded = SKBitmap.Decode(path);
            return new Bitmap(decoded.Copy(SKColorType.Bgra8888));
        }

        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config) =>
            new Bitmap(new SKBitmap(width, height) { Pixels = colors.Select(c => new SKColor((uint)c)).ToArray() });

        /// <summary>Draws the source area through the matrix into a bitmap that fits the result.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // filter is never read here. Android draws with bilinear filtering when it is true.
            var matrix = m.Value;
            var bounds = matrix.MapRect(SKRect.Create(width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            using var canvas = new SKCanvas(result);
            canvas.Translate(-bounds.Left, -bounds.Top);
            canvas.Concat(in matrix);
            canvas.DrawBitmap(source.skia, SKRect.Create(x, y, width, height), SKRect.Create(width, height));
            return new Bitmap(result);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.skia.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default));

        /// <summary>Copies the area's colours, unpremultiplied ARGB, row by row.</summary>
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            var all = skia.Pixels;
            for (var row = 0; row < height; row++)
                for (var col = 0; col < width; col++)
                    pixels[offset + row * stride + col] = (int)(uint)all[(y + row) * Width + x + col];
        }

        public bool Compress(CompressFormat format, int quality, Stream stream) => skia.Encode(stream, SKEncodedImageFormat.Png, quality);

        public void Dispose() => skia.Dispose();
    }

    public class Matrix
    {
        internal SKMatrix Value = SKMatrix.Identity;

        public bool PostRotate(float degrees)
        {
            Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    public struct Color
    {
        readonly int argb;
        Color(int argb) { this.argb = argb; }

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(alpha << 24 | red << 16 | green << 8 | blue);
        public int ToArgb() => argb;
        public static int GetAlphaComponent(int color) => (color >> 24) & 0xFF;
        public static int GetRedComponent(int color) => (color >> 16) & 0xFF;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xFF;
        public static int GetBlueComponent(int color) => color & 0xFF;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                /// <summary>Decodes the file that the Uri names (PNG, JPEG, ...).</summary>
                public static Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url) => Bitmap.Decode(url.Path);
            }
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        string uri;
        public static Uri Parse(string uriString) => new Uri { uri = uriString };
        /// <summary>
        /// The string goes through System.Uri, so a relative or malformed one throws here.
        /// Android's Uri accepts any string, and getPath gives null rather than throwing.
        /// </summary>
        public string Path => new global::System.Uri(uri).LocalPath;
        public override string ToString() => uri;
    }
}
