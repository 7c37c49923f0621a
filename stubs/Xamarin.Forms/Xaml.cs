// Stand-in for Xamarin.Forms.Xaml (not served here): the run-time XAML loader that InitializeComponent
// calls. It builds the page's element tree, converts attribute values, evaluates {x:Static},
// {StaticResource} and {Binding}, wires events to the page's handlers and registers x:Name.
// Attributes with no property here only change drawing, and are dropped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is ignored; XAML is always parsed at run time here.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions options) { }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml) where TXaml : Element
        {
            new XamlLoader(view).Fill(view, XElement.Parse(xaml), true);
            return view;
        }
    }

    sealed class XamlLoader
    {
        const string Forms = "http://xamarin.com/schemas/2014/forms";
        static readonly XName Name = XName.Get("Name", "http://schemas.microsoft.com/winfx/2009/xaml");
        static readonly XName Key = XName.Get("Key", "http://schemas.microsoft.com/winfx/2009/xaml");
        readonly Element root;

        public XamlLoader(Element root) => this.root = root;

        public static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var text = value.ToString();
            if (type == typeof(string))
                return text;
            if (type == typeof(Color))
                return text.StartsWith("#") ? Color.FromHex(text) : typeof(Color).GetField(text).GetValue(null);
            if (type == typeof(ImageSource))
                return ImageSource.FromFile(text);
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        object Create(XElement element, bool named)
        {
            var type = Resolve(element.Name);
            if (type == typeof(DataTemplate))
                return new DataTemplate(() => Create(element.Elements().First(), false));
            // Elements whose type is not found are dropped here, where Xamarin.Forms reports a
            // XAML error.
            if (type == null)
                return null;
            var created = Activator.CreateInstance(type);
            Fill(created, element, named);
            return created;
        }

        public void Fill(object target, XElement element, bool named)
        {
            foreach (var attribute in element.Attributes())
            {
                if (attribute.Name == Name && target is Element e)
                {
                    e.StyleId = attribute.Value;
                    if (named)
                        root.Names[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace == XNamespace.None && !attribute.Name.LocalName.Contains('.'))
                    Set(target, attribute.Name.LocalName, attribute.Value, element);
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                var property = dot < 0 ? null : target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                if (dot >= 0 && property == null)
                    continue;
                foreach (var value in (dot < 0 ? new[] { child } : child.Elements()).Select(c => (Node: c, Value: Create(c, named))).Where(c => c.Value != null))
                {
                    if (value.Value is Element added && target is Element parent)
                        added.Parent = parent;
                    if (property == null && target is IDictionary dictionary)
                        dictionary.Add(value.Node.Attribute(Key).Value, value.Value);
                    else if (property == null)
                        ((Element)target).Children.Add((Element)value.Value);
                    else if (property.GetValue(target) is IList list && !(value.Value is IList))
                        list.Add(value.Value);
                    else
                        property.SetValue(target, value.Value);
                }
            }
        }

        void Set(object target, string name, string text, XElement element)
        {
            var handler = target.GetType().GetEvent(name);
            if (handler != null)
            {
                var method = root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, method));
                return;
            }
            var property = target.GetType().GetProperty(name);
            if (property == null || !property.CanWrite)
                return;
            var value = text.StartsWith("{") ? Extension(text, element) : text;
            if (value is Binding binding)
                ((Element)target).Bindings.Add((property, binding));
            else
                property.SetValue(target, Convert(value, property.PropertyType));
        }

        object Extension(string text, XElement element)
        {
            var body = text.Substring(1, text.Length - 2).Trim();
            var space = body.IndexOf(' ');
            var kind = space < 0 ? body : body.Substring(0, space);
            var arguments = space < 0 ? new List<string>() : Split(body.Substring(space + 1));
            switch (kind)
            {
                case "x:Static":
                    var member = arguments[0].Trim();
                    var colon = member.IndexOf(':');
                    var dot = member.LastIndexOf('.');
                    var type = Resolve(XName.Get(member.Substring(colon + 1, dot - colon - 1),
                        colon < 0 ? Forms : element.GetNamespaceOfPrefix(member.Substring(0, colon)).NamespaceName));
                    return type.GetProperty(member.Substring(dot + 1))?.GetValue(null) ?? type.GetField(member.Substring(dot + 1)).GetValue(null);
                case "StaticResource":
                    // Looks only in the root page's Resources, not in parent or application
                    // dictionaries; a missing key throws.
                    return ((Page)root).Resources[arguments[0].Trim()];
                case "Binding":
                    var binding = new Binding { Path = "." };
                    foreach (var argument in arguments.Select(a => a.Trim()))
                    {
                        var equals = argument.IndexOf('=');
                        // Only Path and Converter are read; Mode, ConverterParameter, StringFormat
                        // and other settings are ignored.
                        if (equals < 0 || argument.StartsWith("Path="))
                            binding.Path = argument.Substring(equals + 1).Trim();
                        else if (argument.StartsWith("Converter="))
                            binding.Converter = (IValueConverter)Extension(argument.Substring(equals + 1).Trim(), element);
                    }
                    return binding;
            }
            // Any other markup extension gives null, so the property gets null or its type's
            // default.
            return null;
        }

        // Splits a markup extension's arguments at the commas that no inner {…} holds.
        static List<string> Split(string text)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (var i = 0; i < text.Length; i++)
            {
                depth += text[i] == '{' ? 1 : text[i] == '}' ? -1 : 0;
                if (text[i] == ',' && depth == 0)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        Type Resolve(XName name)
        {
            if (name.NamespaceName == Forms)
                return typeof(Element).Assembly.GetType("Xamarin.Forms." + name.LocalName);
            if (name.NamespaceName.StartsWith("clr-namespace:"))
                return root.GetType().Assembly.GetType(name.NamespaceName.Substring(14).Split(';')[0] + "." + name.LocalName);
            return null;
        }
    }
}
