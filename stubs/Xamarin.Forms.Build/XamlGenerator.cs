// Stand-in for Xamarin.Forms' XAML build step (Xamarin.Forms.Build.Tasks is not served here).
// For every .xaml with x:Class it writes the partial class: a field for each x:Name (names inside a
// DataTemplate left out) and InitializeComponent(), which hands the XAML to the run-time loader.
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace Xamarin.Forms.Build
{
    [Generator]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string Forms = "http://xamarin.com/schemas/2014/forms";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var pages = context.AdditionalTextsProvider.Where(f => f.Path.EndsWith(".xaml"))
                .Select((f, token) => f.GetText(token)?.ToString());
            context.RegisterSourceOutput(pages, (output, xaml) =>
            {
                var root = XElement.Parse(xaml);
                var type = (string)root.Attribute(XName.Get("Class", X));
                if (type == null)
                    return;
                var dot = type.LastIndexOf('.');
                var named = root.Descendants()
                    .Where(e => e.Attribute(XName.Get("Name", X)) != null && !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate"))
                    .Select(e => (Name: e.Attribute(XName.Get("Name", X)).Value, Type: TypeOf(e.Name)))
                    .ToList();
                var code = new StringBuilder()
                    .AppendLine($"namespace {type.Substring(0, dot)}\n{{\n    partial class {type.Substring(dot + 1)}\n    {{");
                foreach (var (name, fieldType) in named)
                    code.AppendLine($"        private {fieldType} {name};");
                // In this stub InitializeComponent always loads the XAML text at run time, even
                // for pages marked XamlCompilation Compile, which Xamarin.Forms compiles at build
                // time.
                code.AppendLine("        private void InitializeComponent()\n        {")
                    .AppendLine($"            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, @\"{xaml.Replace("\"", "\"\"")}\");");
                foreach (var (name, fieldType) in named)
                    code.AppendLine($"            {name} = global::Xamarin.Forms.NameScopeExtensions.FindByName<{fieldType}>(this, \"{name}\");");
                output.AddSource(type + ".xaml.g.cs", code.AppendLine("        }\n    }\n}").ToString());
            });
        }

        static string TypeOf(XName name) => name.NamespaceName == Forms
            ? "global::Xamarin.Forms." + name.LocalName
            : "global::" + name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName;
    }
}
