// Stand-in for the parts of Mono.Android (not served here) that ZentaVia calls. Bitmaps are decoded,
// scaled and encoded for real by SkiaSharp; the installed package is the app's own assembly, whose
// VersionName is the Version set in its project file.
using System.IO;
using System.Reflection;
using SkiaSharp;

namespace Android.Graphics
{
    public static class BitmapFactory
    {
        public class Options
        {
            public bool InPurgeable { get; set; }
        }

        /// <summary>
        /// The options are ignored in this stub.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) =>
            new Bitmap(SKBitmap.Decode(new SKMemoryStream(data[offset..(offset + length)])));
    }

    public class Bitmap
    {
        readonly SKBitmap bitmap;
        internal Bitmap(SKBitmap bitmap) => this.bitmap = bitmap;

        public enum CompressFormat { Png }

        public int Width => bitmap.Width;
        public int Height => bitmap.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.bitmap.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default));

        public bool Compress(CompressFormat format, int quality, Stream stream) =>
            bitmap.Encode(stream, SKEncodedImageFormat.Png, quality);

        public void Recycle() => bitmap.Dispose();
    }
}

namespace Android.Content
{
    public class Context
    {
        public Context ApplicationContext => this;
        /// <summary>
        /// A fixed name here, which GetPackageInfo loads as an assembly rather than looking up an
        /// installed package.
        /// </summary>
        public string PackageName => "ZentaVia";
        public PM.PackageManager PackageManager { get; } = new();
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags { }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new() { VersionName = Assembly.Load(packageName).GetName().Version.ToString(3) };
    }
}

namespace Android.App
{
    public static class Application
    {
        public static Content.Context Context { get; } = new();
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
