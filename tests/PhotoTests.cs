/*
 * Checks that photos attached to a hut are scaled, can be deleted, and are saved with the hut as
 * base64 PNGs.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

namespace ZentaVia.Tests
{
    public class PhotoTests : PhoneTest
    {
        /// <summary>
        /// Writes a solid red PNG of the given size into the test folder and returns its path for
        /// the photo command.
        /// </summary>
        string Picture(string name, int width, int height)
        {
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.Red);
            using var file = File.Create(Path.Combine(folder, name));
            bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
            return file.Name;
        }

        [Fact]
        public void PicturesAreScaledDeletableAndSavedWithTheHut()
        {
            var phone = LoggedIn();
            phone.Do("gps 1 2");
            phone.Do("tap add_hut.png");
            Assert.StartsWith("== Photos ==", phone.Do("tap add_photo.png"));
            // Until a photo is picked, the attach button adds no picture.
            Assert.DoesNotContain("<picture", phone.Do("tap icon_attach.png"));
            phone.Do("photo " + Picture("big.png", 2400, 1600));
            phone.Do("tap icon_attach.png");
            phone.Do("photo " + Picture("small.png", 300, 450));
            // The long side becomes 1200 either way: 2400x1600 is halved to 1200x800, while
            // 300x450 is enlarged to 800x1200 with the same 2:3 ratio.
            Assert.Contains("  0: <picture 1200x800> | (icon_delete.png)\n  1: <picture 800x1200> | (icon_delete.png)", phone.Do("tap icon_gallery.png"));
            phone.Do("tap icon_delete.png 1");
            phone.Do("tap Enregistrer");
            SaveHut(phone, "Rue 1");

            // After row 1 is deleted only the big picture remains, stored as base64 under a name
            // ending in _camera.png.
            var picture = Utils.RetriveStoredListHuts().Single().hutFiles.Single();
            Assert.EndsWith("_camera.png", picture.fileName);
            var png = Convert.FromBase64String(picture.file);
            Assert.Equal(SKEncodedImageFormat.Png, SKCodec.Create(new SKMemoryStream(png)).EncodedFormat);
            using var scaled = SKBitmap.Decode(png);
            Assert.Equal((1200, 800), (scaled.Width, scaled.Height));
        }
    }
}
