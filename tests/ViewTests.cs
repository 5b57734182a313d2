using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MVVMFramework;
using Xunit;

namespace FenveRia.Tests
{
    /// <summary>
    /// The client's views, read from 011's XAML (WPF does not run here): each view model that the
    /// code opens finds a DataTemplate in Views/ViewTemplates.xaml, and each binding of a template's
    /// view names a public property of that view model.
    /// </summary>
    public class ViewTests
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string Source = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "011_FenveRiaWPF", "src"));

        /// <summary>The view model type of each DataTemplate, with the template.</summary>
        static Dictionary<Type, XElement> Templates()
        {
            XElement dictionary = XDocument.Load(Path.Combine(Source, "Views", "ViewTemplates.xaml")).Root;
            Dictionary<Type, XElement> templates = new Dictionary<Type, XElement>();
            foreach (XElement template in dictionary.Elements())
            {
                // DataType="{x:Type prefix:Name}", the prefix standing for clr-namespace:NS;assembly=A
                Match type = Regex.Match(template.Attribute("DataType").Value, @"\{x:Type (\w+):(\w+)\}");
                Match clr = Regex.Match(template.GetNamespaceOfPrefix(type.Groups[1].Value).NamespaceName, "clr-namespace:(.+);assembly=(.+)");
                templates.Add(Assembly.Load(clr.Groups[2].Value).GetType(clr.Groups[1].Value + "." + type.Groups[2].Value, true), template);
            }
            return templates;
        }

        static IEnumerable<Type> TypesOf(string assembly)
        {
            try
            {
                return Assembly.Load(assembly).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types built on WPF's controls do not load without WPF; view models do.
                return e.Types.Where(t => t != null);
            }
        }

        [Fact]
        public void EveryOpenedViewModelFindsATemplate()
        {
            Dictionary<Type, XElement> templates = Templates();
            // Every workspace, dialog and tree item; the main window's own view model is the
            // window's DataContext, and the sensor-setup tabs' base is never opened itself. WPF
            // takes the template of the type or of its nearest base.
            List<string> missing = new List<string>();
            foreach (Type type in TypesOf("FenveRia.ViewModels").Concat(TypesOf("Dalvevio.WPF.Controls"))
                .Where(t => t.IsPublic && !t.IsAbstract && t.IsSubclassOf(typeof(WorkspaceViewModel)) && t.Name != "MainWindowViewModel" && t.Name != "SensorConfigViewModelBase"))
            {
                Type templated = type;
                while (templated != typeof(WorkspaceViewModel) && !templates.ContainsKey(templated))
                    templated = templated.BaseType;
                if (templated == typeof(WorkspaceViewModel))
                    missing.Add(type.FullName);
            }
            Assert.Empty(missing);
        }

        [Fact]
        public void EveryBindingNamesAPropertyOfItsViewModel()
        {
            List<string> wrong = new List<string>();
            foreach (KeyValuePair<Type, XElement> template in Templates())
            {
                // A template shows its view (<local:SomeView />) or holds its content itself.
                XElement content = template.Value.Elements().First();
                string[] viewFile = Directory.GetFiles(Source, content.Name.LocalName + ".xaml", SearchOption.AllDirectories);
                XElement root = viewFile.Length == 1 ? XDocument.Load(viewFile[0]).Root : template.Value;
                foreach (string path in BindingPaths(root))
                {
                    string property = path.Split('.', '[')[0];
                    if (!template.Key.GetProperties().Any(p => p.Name == property))
                        wrong.Add(template.Key.Name + ": " + path);
                }
            }
            Assert.Empty(wrong);
        }

        /// <summary>
        /// The paths of the bindings that read the element's DataContext. Left out: bindings with
        /// their own source, and what lies in nested templates, styles, resources, grid columns
        /// or below a DataContext of its own, where the items or another object are the source.
        /// </summary>
        static IEnumerable<string> BindingPaths(XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                Match binding = Regex.Match(attribute.Value, @"^\{Binding\s*(?:Path=)?([^,}\s]*)");
                if (binding.Success && binding.Groups[1].Value.Length > 0 && !Regex.IsMatch(attribute.Value, "ElementName=|Source="))
                    yield return binding.Groups[1].Value;
            }
            if (element.Attribute("DataContext") != null)
                yield break;
            foreach (XElement child in element.Elements().Where(c => !Regex.IsMatch(c.Name.LocalName, "(Template|Style|Resources|Columns?)$")))
                foreach (string path in BindingPaths(child))
                    yield return path;
        }
    }
}
