/*
 * Drives the image screen: each test draws a PNG with SkiaSharp, picks it through Launcher, checks
 * the preview's size and compares the bytes that reach the Job listener with an expected raster.
 * Connect runs first so that prints reach that listener.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Android.Widget;
using SkiaSharp;
using Xunit;

public class ImageTests : Job
{
    static string Image(int width, int height, Func<int, int, SKColor> color)
    {
        using var bitmap = new SKBitmap(width, height);
        for (var y = 0; y < height; y++)
            for (var x = 0; x < width; x++)
                bitmap.SetPixel(x, y, color(x, y));
        // Each call makes its own temp directory, so paths from separate calls never collide.
        var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "image.png");
        using (var file = File.Create(path)) bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
        return path;
    }

    static void Pick(string path)
    {
        Launcher.Do("tap PickImage");
        Launcher.Do("pick " + path);
    }

    static string PreviewSize()
    {
        var preview = ((ImageView)Launcher.Find("PreviewRender")).Bitmap;
        return $"{preview.Width}x{preview.Height}";
    }

    /// <summary>
    /// An 11-byte header, the rows, then a 3-byte trailer: for the 9x10 image, 10 rows of 2 bytes
    /// give 11 + 20 + 3 = 34 bytes.
    /// </summary>
    static byte[] Raster(byte[] rows) =>
        new byte[] { 0x1B, 0x4A, 1, 0x1D, 0x76, 0x30, 0, 2, 0, 10, 0 }.Concat(rows).Concat(new byte[] { 0x1B, 0x4A, 1 }).ToArray();

    [Fact]
    public void PickAPortraitImageAndPrintItsRaster()
    {
        // 9x10: a transparent top row, then black, grey and white dots; black (under the lowpass)
        // and white (over the highpass) are set, grey and transparent are not.
        var path = Image(9, 10, (x, y) => y == 0 ? SKColors.Transparent : x == 0 ? SKColors.Black : x == 8 ? SKColors.White : SKColors.Gray);
        Connect();
        Launcher.Do("tap PickImage");
        Launcher.Do("pick");
        // A pick with no path chooses nothing, so no preview exists yet.
        Assert.Null(((ImageView)Launcher.Find("PreviewRender")).Bitmap);

        Pick(path);
        Assert.Equal("9x10", PreviewSize());
        Launcher.Do("tap PrintImage");
        // The transparent top row is all zero; each later row packs its 9 dots into 2 bytes, with
        // 0x80 in each marking the black first column and the white last one.
        var rows = new byte[] { 0, 0 }.Concat(Enumerable.Repeat(new byte[] { 0x80, 0x80 }, 9).SelectMany(r => r)).ToArray();
        Assert.Equal(Raster(rows), Received(34));

        // A second lowpass at the same cutoff cancels the first: only the white dots stay set.
        Launcher.Do("tap LowpassAdd");
        Launcher.Do("tap PrintImage");
        rows = new byte[] { 0, 0 }.Concat(Enumerable.Repeat(new byte[] { 0, 0x80 }, 9).SelectMany(r => r)).ToArray();
        // The received stream still holds the first print, so waiting for 68 bytes and skipping 34
        // checks only the second print.
        Assert.Equal(Raster(rows), Received(68).Skip(34));
    }

    [Fact]
    public void LandscapeImagesTurnAndWideOnesScaleToThePrinter()
    {
        Connect();
        Pick(Image(600, 300, (x, y) => SKColors.Black));
        Assert.Equal("300x600", PreviewSize());

        Pick(Image(768, 1000, (x, y) => SKColors.Black));
        // The image is taller than wide, so it isn't turned, but it is wider than 384, so both
        // sides halve; sliding to 200 gives 1000 * 200 / 768, about 260.4, which shows as 260.
        Assert.Equal("384x500", PreviewSize());
        Launcher.Do("slide ResizeBar 200");
        Assert.Equal("200x260", PreviewSize());
    }

    [Fact]
    public void PrintingBeforeAnImageShowsADialog()
    {
        Connect();
        Launcher.Do("tap PrintImage");
        Assert.Equal("Can't print nothing :(", Assert.Single(Host.Dialogs).Message);
        Assert.Empty(Received(1));
    }
}
