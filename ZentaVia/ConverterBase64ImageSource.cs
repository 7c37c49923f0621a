/*
 * Turns a base64 string from a binding into an image source; only the forward direction is
 * supported.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace ZentaVia
{
    // Shows a picture stored in base64 (FileModel.file) as an image
    public class ConverterBase64ImageSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte[] imgData = System.Convert.FromBase64String((string)value);
            // Each time the image asks for a stream, a new MemoryStream is made over the decoded
            // bytes, so the source can be read again.
            return ImageSource.FromStream(() => new MemoryStream(imgData));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
