// Stand-in for Xamarin.Forms (not served here): the types and members that ZentaVia's pages and their
// XAML use, with no drawing. UiThread and Alert are the stand-in's own: the host (example/) runs the
// app on UiThread and shows and answers the open Alerts, as the phone's screen would.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Element
    {
        object bindingContext;
        internal readonly List<(PropertyInfo Property, Binding Binding)> Bindings = new();
        internal readonly Dictionary<string, object> Names = new();

        public Element Parent { get; internal set; }
        public List<Element> Children { get; } = new();
        public string StyleId { get; set; }

        public object BindingContext
        {
            get => bindingContext ?? Parent?.BindingContext;
            // Bindings are evaluated only when a BindingContext is set here; Xamarin.Forms also
            // updates them on PropertyChanged.
            set { bindingContext = value; ApplyBindings(); }
        }

        internal virtual void ApplyBindings()
        {
            var context = BindingContext;
            if (context != null)
                foreach (var (property, binding) in Bindings)
                    property.SetValue(this, Xaml.XamlLoader.Convert(binding.Evaluate(context), property.PropertyType));
            foreach (var child in Children)
                child.ApplyBindings();
        }

        private protected View Single
        {
            get => Children.OfType<View>().FirstOrDefault();
            // Setting null throws here after the children are cleared, whereas Xamarin.Forms
            // accepts null content.
            set { Children.Clear(); Children.Add(value); value.Parent = this; }
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) =>
            element.Names.TryGetValue(name, out var found) ? (T)found : default;
    }

    sealed class Binding
    {
        public string Path;
        public IValueConverter Converter;

        public object Evaluate(object context)
        {
            var value = context;
            if (Path != ".")
                foreach (var part in Path.Split('.'))
                    value = value?.GetType().GetProperty(part)?.GetValue(value);
            // The converter gets typeof(object) and a null parameter here, where Xamarin.Forms
            // passes the target property's type and the binding's ConverterParameter.
            return Converter == null ? value : Converter.Convert(value, typeof(object), null, CultureInfo.CurrentCulture);
        }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class ResourceDictionary : Dictionary<string, object> { }

    public class VisualElement : Element
    {
        public Color BackgroundColor { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    public class View : VisualElement
    {
        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();

        internal override void ApplyBindings()
        {
            base.ApplyBindings();
            foreach (var recognizer in GestureRecognizers)
                recognizer.ApplyBindings();
        }
    }

    public class Grid : View { }
    public class StackLayout : View { }
    public class ScrollView : View { }
    public class Frame : View { }

    public class ContentView : View
    {
        public View Content { get => Single; set => Single = value; }
    }

    public class Label : View
    {
        public string Text { get; set; }
    }

    public class InputView : View
    {
        public string Text { get; set; }
    }

    public class Entry : InputView { }
    public class Editor : InputView { }

    public class Switch : View
    {
        public bool IsToggled { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public event EventHandler Clicked;
        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class ProgressBar : View
    {
        public double Progress { get; set; }

        /// <summary>
        /// Jumps straight to the value, ignoring length and easing, where Xamarin.Forms animates.
        /// </summary>
        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            Progress = value;
            return Task.FromResult(true);
        }
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get; set; }
    }

    public class ListView : View
    {
        object selectedItem;
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value))
                    return;
                selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }
    }

    public class ViewCell : Element
    {
        public View View { get => Single; set => Single = value; }
    }

    public class DataTemplate
    {
        readonly Func<object> load;
        public DataTemplate(Func<object> loadTemplate) => load = loadTemplate;
        public object CreateContent() => load();
    }

    public class TapGestureRecognizer : Element
    {
        public object CommandParameter { get; set; }
        public event EventHandler Tapped;
        public void SendTapped(View sender) => Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) => Parameter = parameter;
        public object Parameter { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) => SelectedItem = selectedItem;
        public object SelectedItem { get; }
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = stream };
    }

    public class FileImageSource : ImageSource
    {
        public string File { get; set; }
    }

    public class StreamImageSource : ImageSource
    {
        public Func<Stream> Stream { get; set; }
    }

    public struct Color
    {
        public uint Argb { get; private set; }
        public static readonly Color White = FromHex("#FFFFFF"), Black = FromHex("#000000");

        public static Color FromHex(string hex)
        {
            var argb = uint.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            // Only a seven-character string is treated as opaque RGB; any other length is parsed
            // as ARGB, while Xamarin.Forms also reads the short #RGB and #ARGB forms.
            return new Color { Argb = hex.Length == 7 ? argb | 0xFF000000 : argb };
        }

        public string ToHex() => "#" + Argb.ToString("X8");
    }

    public class Easing
    {
        public static readonly Easing Linear = new();
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        void InsertPageBefore(Page page, Page before);
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public INavigation Navigation { get; internal set; }
        public ResourceDictionary Resources { get; set; } = new();

        protected virtual void OnAppearing() { }
        internal void SendAppearing() => OnAppearing();
        protected virtual bool OnBackButtonPressed() => false;
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        /// <summary>
        /// No dialog is drawn here: the alert waits in Alert.Open until the host presses a button.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
            Alert.Show(title, message, accept, cancel);

        public Task DisplayAlert(string title, string message, string cancel) => Alert.Show(title, message, null, cancel);
    }

    public class ContentPage : Page
    {
        public View Content { get => Single; set => Single = value; }
    }

    public class NavigationPage : Page, INavigation
    {
        readonly List<Page> stack = new();

        public NavigationPage(Page root) => PushAsync(root);

        public Color BarBackgroundColor { get; set; }
        public Color BarTextColor { get; set; }
        public Page CurrentPage => stack[^1];

        /// <summary>
        /// Does nothing here; Xamarin.Forms shows or hides the page's back button.
        /// </summary>
        public static void SetHasBackButton(Page page, bool value) { }

        public Task PushAsync(Page page)
        {
            page.Navigation = this;
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var page = CurrentPage;
            stack.Remove(page);
            CurrentPage.SendAppearing();
            return Task.FromResult(page);
        }

        public void InsertPageBefore(Page page, Page before)
        {
            page.Navigation = this;
            stack.Insert(stack.IndexOf(before), page);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage.SendBackButtonPressed() || stack.Count == 1)
                return true;
            PopAsync();
            return true;
        }
    }

    public class Application : Element
    {
        public Application() => Current = this;
        public static Application Current { get; private set; }
        public Page MainPage { get; set; }
    }

    public static class Device
    {
        public static void BeginInvokeOnMainThread(Action action) => UiThread.Context.Post(_ => action(), null);
    }

    /// <summary>Stand-in only: an alert that the page shows until the host presses one of its buttons.</summary>
    public sealed class Alert
    {
        public static readonly List<Alert> Open = new();
        readonly TaskCompletionSource<bool> pressed = new();
        public string Title, Message, Accept, Cancel;

        internal static Task<bool> Show(string title, string message, string accept, string cancel)
        {
            var alert = new Alert { Title = title, Message = message, Accept = accept, Cancel = cancel };
            Open.Add(alert);
            // While the alert is open, one is taken off busy, so an async void handler awaiting it
            // (counted through OperationStarted) does not stall WaitIdle; Press adds it back.
            UiThread.Waiting(1);
            return alert.pressed.Task;
        }

        public void Press(string button)
        {
            Open.Remove(this);
            UiThread.Waiting(-1);
            pressed.SetResult(button == Accept);
        }
    }

    /// <summary>Stand-in only: the phone's one main (UI) thread. Async handlers resume on it; the host runs its
    /// commands on it and waits until nothing is left to do but what waits on the user.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        public static readonly UiThread Context = new();
        static readonly BlockingCollection<Action> queue = new();
        static int busy;

        static UiThread()
        {
            new Thread(() =>
            {
                SetSynchronizationContext(Context);
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    // Exceptions are logged and the loop goes on, where an unhandled exception on
                    // the phone's main thread would end the app.
                    try { action(); }
                    catch (Exception e) { Console.Error.WriteLine(e); }
                    Interlocked.Decrement(ref busy);
                }
            }) { IsBackground = true }.Start();
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            // Counted before queuing, so busy cannot read zero while work still waits in the
            // queue.
            Interlocked.Increment(ref busy);
            queue.Add(() => callback(state));
        }

        public override void OperationStarted() => Interlocked.Increment(ref busy);
        public override void OperationCompleted() => Interlocked.Decrement(ref busy);
        internal static void Waiting(int alerts) => Interlocked.Add(ref busy, -alerts);

        public static void Run(Action action)
        {
            Context.Post(_ => action(), null);
            WaitIdle();
        }

        public static void WaitIdle()
        {
            var end = DateTime.UtcNow.AddSeconds(30);
            // Returns after three polls in a row, about 150 ms, with busy at or below zero, or
            // after 30 seconds.
            for (var quiet = 0; quiet < 3 && DateTime.UtcNow < end; quiet = Volatile.Read(ref busy) <= 0 ? quiet + 1 : 0)
                Thread.Sleep(50);
        }
    }
}
