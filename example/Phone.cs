// The host's part, that the Android head and the phone's screen play on a phone: it creates the App on
// the stand-ins, carries out the user's typed commands, and shows the page on top of the navigation stack
// as text, one visible element a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZentaVia.Example
{
    /// <summary>
    /// Each command that touches the app goes through UiThread.Run, which waits until the UI thread
    /// is quiet (or 30 seconds pass), so Screen reads the page after the handlers have run.
    /// </summary>
    public sealed class Phone
    {
        App app;

        public Phone() => UiThread.Run(() => app = new App());

        /// <summary>
        /// Requires MainPage to be a NavigationPage; Top is the page last pushed on its stack.
        /// </summary>
        Page Top => ((NavigationPage)app.MainPage).CurrentPage;

        public string Do(string command)
        {
            // At most three words, the last keeping its spaces: "type Name Ann Lee" gives type,
            // Name and "Ann Lee". A blank command has no words[0], which is why Program skips
            // blank lines.
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var rest = string.Join(' ', words.Skip(1));
            switch (words[0])
            {
                case "wait":
                    // Sleeping lets timers and background work run; WaitIdle then lets what they
                    // posted to the UI thread finish before the screen is read.
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    UiThread.WaitIdle();
                    break;
                case "gps":
                    Geolocation.Position = new Location(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "photo":
                    // A relative path is taken from the working folder; the next single capture or
                    // pick uses it.
                    MediaPicker.NextPhoto = Path.GetFullPath(rest);
                    break;
                case "tap":
                    UiThread.Run(() => Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : -1));
                    break;
                case "select":
                    UiThread.Run(() =>
                    {
                        var list = Visible(Top).OfType<ListView>().First();
                        // ROW counts the first visible list's items from 0; choosing the item that
                        // is already selected raises no ItemSelected.
                        list.SelectedItem = list.ItemsSource.Cast<object>().ElementAt(int.Parse(rest));
                    });
                    break;
                case "type":
                    // A missing TEXT clears the field; an unknown NAME throws on the UI thread,
                    // which writes the error to standard error.
                    UiThread.Run(() => Top.FindByName<InputView>(words[1]).Text = words.Length > 2 ? words[2] : "");
                    break;
                case "toggle":
                    UiThread.Run(() => Top.FindByName<Switch>(rest).IsToggled ^= true);
                    break;
                case "answer":
                    // Takes the newest open alert that has a button with this text; its task
                    // completes with true only for the accept button.
                    UiThread.Run(() => Alert.Open.Last(a => a.Accept == rest || a.Cancel == rest).Press(rest));
                    break;
                case "back":
                    UiThread.Run(() => app.MainPage.SendBackButtonPressed());
                    break;
                default:
                    return "? commands: tap X [ROW], select ROW, type NAME TEXT, toggle NAME, answer TEXT, back, gps LAT LON, photo PATH, wait S, quit";
            }
            return Screen();
        }

        public string Screen()
        {
            var lines = new List<string>();
            UiThread.Run(() =>
            {
                lines.Add("== " + (Top.Title ?? Top.GetType().Name) + " ==");
                lines.AddRange(Visible(Top).Select(Show).Where(line => !string.IsNullOrEmpty(line)));
                // One line per open alert, with only the buttons it has, e.g. "! Delete: Sure?
                // [Yes] [No]".
                lines.AddRange(Alert.Open.Select(a => $"! {a.Title}: {a.Message} " + string.Join(" ", new[] { a.Accept, a.Cancel }.Where(b => b != null).Select(b => $"[{b}]"))));
            });
            return string.Join("\n", lines);
        }

        void Tap(string target, int row)
        {
            // With a row, the search runs over a new cell built for that item, so the handlers
            // that fire are that fresh cell's.
            var scope = row < 0 ? Visible(Top) : Visible(Rows(Visible(Top).OfType<ListView>().First())[row]);
            // Matches an x:Name, a button's text or an image's file. Anything but a button fires
            // its first tap recognizer; when nothing matches, or there is no recognizer, First
            // throws and the UI thread logs it.
            var found = scope.First(e => e.StyleId == target || (e as Button)?.Text == target || ((e as Image)?.Source as FileImageSource)?.File == target);
            if (found is Button button)
                button.SendClicked();
            else
                ((View)found).GestureRecognizers.First().SendTapped((View)found);
        }

        static List<ViewCell> Rows(ListView list) => (list.ItemsSource ?? new object[0]).Cast<object>().Select(item =>
        {
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
            cell.BindingContext = item;
            return cell;
        }).ToList();

        // The element and every visible element below it, in order; a list's rows stand inside the list.
        static IEnumerable<Element> Visible(Element element) =>
            element is VisualElement { IsVisible: false } ? Enumerable.Empty<Element>()
            : new[] { element }.Concat(element.Children.SelectMany(Visible));

        static string Show(Element element)
        {
            // Zero alpha, as in the default Color, shows nothing; FromHex("#FF0000") shows "
            // #FFFF0000".
            string Colour(VisualElement e) => e == null || e.BackgroundColor.Argb >> 24 == 0 ? "" : " " + e.BackgroundColor.ToHex();
            switch (element)
            {
                case Label { Text.Length: > 0 } label:
                    return label.Text;
                case InputView input:
                    return $"{input.StyleId}: \"{input.Text}\"" + Colour(input);
                case Switch toggle:
                    return $"{toggle.StyleId}: " + (toggle.IsToggled ? "on" : "off");
                case Button button:
                    return $"[{button.Text}]";
                case Image { Source: StreamImageSource picture }:
                    var data = ((MemoryStream)picture.Stream()).ToArray();
                    var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(data, 0, data.Length, null);
                    return $"<picture {bitmap.Width}x{bitmap.Height}>";
                case Image { Source: FileImageSource icon } image:
                    // Parentheses mark an image that can be tapped, angle brackets one that
                    // cannot.
                    return image.GestureRecognizers.Count > 0 ? $"({icon.File})" : $"<{icon.File}>";
                case ProgressBar bar:
                    return $"progress: {bar.Progress:0.##}";
                case ActivityIndicator { IsRunning: true }:
                    return "(...)";
                case ListView list:
                    // Each row prints as "  i: colour part | part", numbered from 0 as select and
                    // tap expect, with the colour taken from the row's first visible element that
                    // has one.
                    return string.Join("\n", Rows(list).Select((cell, i) =>
                        $"  {i}:{Colour(Visible(cell).OfType<VisualElement>().FirstOrDefault(e => e.BackgroundColor.Argb >> 24 != 0))} "
                        + string.Join(" | ", Visible(cell).Select(Show).Where(s => s != null))));
            }
            // Layouts show nothing themselves; their children still appear through Visible.
            return null;
        }
    }
}
