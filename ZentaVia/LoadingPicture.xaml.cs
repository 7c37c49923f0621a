/*
 * Lets the user build a photo list for a HutStructure by taking or picking pictures, deleting
 * them, and saving the list back. The constructor copies the structure's hutFiles into fms, the
 * list the photo view shows. The capture and pick handlers scale each image with ResizeImage and
 * add it to fms as Base64 PNG text. Changes stay in fms until SaveImages writes them to the
 * structure and closes the page.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Android.Graphics;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZentaVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPicture : ContentPage
    {
        ObservableCollection<FileModel> fms;
        HutStructure hutStructure;

        public LoadingPicture(HutStructure hs)
        {
            hutStructure = hs;
            // The JSON round trip builds new FileModel objects, so edits here leave
            // hutStructure.hutFiles untouched unless SaveImages runs.
            fms = JsonConvert.DeserializeObject<ObservableCollection<FileModel>>(JsonConvert.SerializeObject(hutStructure.hutFiles));
            InitializeComponent();
            photosList.ItemsSource = fms;
        }

        async void AddPhoto(object sender, EventArgs e)
        {
            FileResult photo = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions { Title = "Please pick a photo"});
            if (photo != null)
            {
                using (var stream = await photo.OpenReadAsync())
                {
                    byte[] imgData = new byte[stream.Length];
                    stream.Read(imgData, 0, System.Convert.ToInt32(stream.Length));
                    // Every photo is re-encoded as PNG with its longer side at 1200, whatever its
                    // original format.
                    imgData = ResizeImage(imgData,1200,1200);
                    FileModel fm = new FileModel();
                    // The timestamp is to the second, and this name is what DeleteClicked later
                    // matches to find the entry.
                    fm.fileName = DateTime.Now.ToString("MMddyyyyHHmmss") + "_camera.png";
                    fm.file = System.Convert.ToBase64String(imgData);
                    fms.Add(fm);

                    stream.Close();
                }
            }
        }

        async void SelectPhoto(object sender, EventArgs e)
        {
            FileResult photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions { Title = "Please pick a photo" });
            if (photo != null)
            {
                using (var stream = await photo.OpenReadAsync())
                {
                    byte[] imgData = new byte[stream.Length];
                    stream.Read(imgData, 0, System.Convert.ToInt32(stream.Length));
                    imgData = ResizeImage(imgData, 1200, 1200);
                    FileModel fm = new FileModel();
                    fm.fileName = DateTime.Now.ToString("MMddyyyyHHmmss") + "_gallery.png";
                    fm.file = System.Convert.ToBase64String(imgData);
                    fms.Add(fm);

                    stream.Close();
                }
            }
        }

        void DeleteClicked(object sender, EventArgs e)
        {
            // The tap parameter is the fileName of the entry to remove.
            string param = (e as TappedEventArgs).Parameter as string;
            System.Console.WriteLine("Delete " + param);
            for (int i = 0; i < fms.Count; i++)
            {
                if (fms[i].fileName == param)
                {
                    fms.Remove(fms[i]);
                }
            }
        }

        void SaveImages(object sender, EventArgs e)
        {
            // Replaces the structure's list with the working copy, so leaving the page any other
            // way drops the edits.
            hutStructure.hutFiles = fms;
            Navigation.PopAsync();
        }

        public Byte[] ResizeImage(Byte[] imageData, float width, float height)
        {
            var options = new Android.Graphics.BitmapFactory.Options { InPurgeable = true };
            //decode the data into bitmap using the options
            Android.Graphics.Bitmap originalImage = Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, options);
            float newHeight = 0;
            float newWidth = 0;

            int originalHeight = originalImage.Height;
            int originalWidth = originalImage.Width;

            // Only a strictly taller image takes this branch, so a square image scales by width.
            // For example, 3000x4000 gives ratio 4000/1200 ≈ 3.33 and a size of 900x1200.
            if (originalHeight > originalWidth)
            {
                newHeight = height;
                float ratio = originalHeight / height;
                newWidth = originalWidth / ratio;
            }
            else
            {
                // For example, 4000x3000 gives ratio 4000/1200 ≈ 3.33, so the new height is
                // 3000/3.33 = 900.
                newWidth = width;
                float ratio = originalWidth / width;
                newHeight = originalHeight / ratio;
            }

            Android.Graphics.Bitmap resizedImage = Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, (int)newWidth, (int)newHeight, true);
            // Frees the decoded original's pixel memory once the scaled copy exists.
            originalImage.Recycle();

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // PNG is lossless, so the quality value of 100 does not change the output.
                resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, ms);
                resizedImage.Recycle();
                return ms.ToArray();
            }
        }
    }
}
