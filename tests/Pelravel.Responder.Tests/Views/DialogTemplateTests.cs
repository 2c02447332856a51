using System.Xml.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Xunit;

namespace Pelravel.Responder.Tests.Views;

/// <summary>
/// The dialogs that the main window shows through the data templates of the dictionaries App.xaml
/// merges, read as XML (WPF does not run here).
/// </summary>
public class DialogTemplateTests
{
    private static readonly XNamespace s_xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

    [Fact]
    public void WizardAndNavigationDialogs_HaveADataTemplate_WhoseViewExists()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Pelravel.Responder.sln")))
            root = Path.GetDirectoryName(root)!;
        // Each project file is named after its assembly, at the root of its folder.
        var projects = Directory.GetDirectories(root).SelectMany(folder => Directory.GetFiles(folder, "*.csproj"))
            .ToDictionary(Path.GetFileNameWithoutExtension, Path.GetDirectoryName);

        var templates = new Dictionary<string, (XElement Template, string Assembly)>();
        var app = XDocument.Load(Path.Combine(root, "Pelravel.Responder.App", "src", "App.xaml"));
        foreach (var source in app.Descendants().Select(element => (string?)element.Attribute("Source")).OfType<string>())
        {
            var (assembly, path) = Split(source.Replace("pack://application:,,,", "").TrimStart('/'), ";component/");
            var dictionary = XDocument.Load(Path.Combine(projects[assembly]!, path));
            foreach (var template in dictionary.Descendants().Where(element => element.Name.LocalName == "DataTemplate" && element.Attribute("DataType") != null))
            {
                var (prefix, name) = Split(((string)template.Attribute("DataType")!)["{x:Type ".Length..^1], ":");
                templates[TypeName(template.GetNamespaceOfPrefix(prefix)!.NamespaceName, name, assembly).Class] = (template, assembly);
            }
        }

        foreach (var viewModel in new[] { typeof(WizardDialogViewModel), typeof(NavigationDialogViewModel) })
        {
            Assert.True(templates.TryGetValue(viewModel.FullName!, out var template), $"{viewModel.Name} has no DataTemplate");
            var element = template.Template.Elements().Single();
            var view = TypeName(element.Name.NamespaceName, element.Name.LocalName, template.Assembly);
            Assert.Contains(Directory.GetFiles(projects[view.Assembly]!, "*.xaml", SearchOption.AllDirectories),
                file => (string?)XDocument.Load(file).Root!.Attribute(s_xaml + "Class") == view.Class);
        }
    }

    /// <summary>The assembly and full name of a type in a clr-namespace, whose assembly is the dictionary's own when it names none.</summary>
    private static (string Assembly, string Class) TypeName(string xmlns, string name, string ownAssembly)
    {
        var (clrNamespace, assembly) = xmlns.Contains(";assembly=") ? Split(xmlns, ";assembly=") : (xmlns, ownAssembly);
        return (assembly, $"{clrNamespace["clr-namespace:".Length..]}.{name}");
    }

    private static (string, string) Split(string text, string separator)
    {
        var at = text.IndexOf(separator, StringComparison.Ordinal);
        return (text[..at], text[(at + separator.Length)..]);
    }
}
