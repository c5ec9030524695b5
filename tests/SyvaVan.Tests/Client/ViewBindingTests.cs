using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Mono.Cecil;
using Xunit;

namespace SyvaVan.Tests.Client
{
    /// <summary>
    /// Bindings fail silently in WPF, and WPF does not load under Mono: each module view's XAML is
    /// read as XML and its view model (the type its code-behind sets as DataContext) is read with
    /// Cecil from the module assemblies beside the tests. Every binding on the view's own
    /// DataContext names a public property of the view model, and every command of the view model
    /// is bound in its view, as is each interaction request by a trigger. ChildWindow dialogs bind
    /// their Confirmation, and the shell (027) is the exe's, so both are left out.
    /// </summary>
    public sealed class ViewBindingTests
    {
        private static readonly string OutputFolder = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void EveryViewBindsItsViewModelsMembersAndCommands()
        {
            var failures = new List<string>();
            foreach (var (name, xaml, viewModel) in Views())
            {
                var members = new HashSet<string>(PropertiesOf(viewModel).Select(p => p.Name));
                var bindings = xaml.Descendants().SelectMany(e => e.Attributes().Select(a => new { Element = e, a.Value, Path = Regex.Match(a.Value, @"^\{Binding\s*(?:Path=)?([^,}=]*)[,}]").Groups[1].Value.Trim() }))
                    .Where(b => b.Value.StartsWith("{Binding")).ToList();
                foreach (var binding in bindings.Where(b => !Regex.IsMatch(b.Value, @"\b(ElementName|RelativeSource|Source)\s*=")
                    && !b.Element.AncestorsAndSelf().Any(a => Regex.IsMatch(a.Name.LocalName, "Template|Style|Column|ContextMenu|Resources"))
                    && !b.Element.Ancestors().Any(a => a.Attribute("DataContext") != null)))
                {
                    var first = binding.Path.Split('.', '[')[0];
                    if (first.Length > 0 && !first.StartsWith("(") && !members.Contains(first))
                    {
                        failures.Add(name + ": " + first + " is no member of " + viewModel.Name);
                    }
                }

                var bound = new HashSet<string>(bindings.SelectMany(b => b.Path.Split('.')));
                failures.AddRange(PropertiesOf(viewModel).Where(p => IsCommand(p.PropertyType)).Select(p => p.Name).Distinct()
                    .Where(command => !bound.Contains(command)).Select(command => name + ": " + command + " is not bound"));
            }

            Assert.True(failures.Count == 0, failures.Count + " failures:" + Environment.NewLine + string.Join(Environment.NewLine, failures));
        }

        /// <summary>
        /// A dialog is shown only where a trigger listens to its interaction request: each request
        /// of a view's view model is the SourceObject of an InteractionRequestTrigger in the view.
        /// </summary>
        [Fact]
        public void EveryInteractionRequestOfAViewModelHasATriggerInItsView()
        {
            var failures = new List<string>();
            foreach (var (name, xaml, viewModel) in Views())
            {
                var triggered = new HashSet<string>(xaml.Descendants().Where(e => e.Name.LocalName == "InteractionRequestTrigger")
                    .Select(e => Regex.Match((string)e.Attribute("SourceObject") ?? "", @"^\{Binding\s*(?:Path=)?(\w+)").Groups[1].Value));
                failures.AddRange(PropertiesOf(viewModel)
                    .Where(p => p.PropertyType.FullName == "Microsoft.Practices.Prism.Interactivity.InteractionRequest.IInteractionRequest")
                    .Select(p => p.Name).Distinct().Where(request => !triggered.Contains(request))
                    .Select(request => name + ": " + request + " has no trigger"));
            }

            Assert.True(failures.Count == 0, failures.Count + " failures:" + Environment.NewLine + string.Join(Environment.NewLine, failures));
        }

        /// <summary>
        /// Each module view (its path from the repo's root and its XAML) with its view model.
        /// </summary>
        private static IEnumerable<(string, XDocument, TypeDefinition)> Views()
        {
            var root = OutputFolder;
            while (!File.Exists(Path.Combine(root, "SyvaVan.sln")))
            {
                root = Path.GetDirectoryName(root);
            }

            var resolver = new OutputFolderResolver();
            resolver.AddSearchDirectory(OutputFolder);
            var types = Directory.GetFiles(OutputFolder, "SyvaVan.Client*.dll")
                .SelectMany(f => ModuleDefinition.ReadModule(f, new ReaderParameters { AssemblyResolver = resolver }).Types)
                .ToLookup(t => t.FullName);

            var views = Directory.GetDirectories(root, "SyvaVan.Client.*").Where(d => !d.EndsWith("SyvaVan.Client"))
                .SelectMany(d => Directory.GetFiles(Path.Combine(d, "src"), "*.xaml", SearchOption.AllDirectories));
            foreach (var view in views)
            {
                var xaml = XDocument.Load(view);
                // The code-behind is the view's own .xaml.cs or .cs, else the file beside it that holds
                // the view's class (from that class on).
                var className = ((string)xaml.Root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")) ?? "").Split('.').Last();
                var codeBehind = new[] { view + ".cs", Path.ChangeExtension(view, ".cs") }.Where(File.Exists).Select(File.ReadAllText).FirstOrDefault()
                    ?? Directory.GetFiles(Path.GetDirectoryName(view), "*.cs").Select(File.ReadAllText)
                        .Where(text => Regex.IsMatch(text, @"partial class " + className + @"\b"))
                        .Select(text => text.Remove(text.IndexOf("{"), Regex.Match(text, @"partial class " + className + @"\b").Index - text.IndexOf("{")))
                        .FirstOrDefault();
                var viewModel = codeBehind == null ? null : ViewModelOf(codeBehind, types);
                if (xaml.Root.Name.LocalName != "ChildWindow" && viewModel != null)
                {
                    yield return (view.Substring(root.Length + 1), xaml, viewModel);
                }
            }
        }

        /// <summary>
        /// The type of the property whose setter makes its value the DataContext, named through
        /// the file's namespace and usings; where it is an interface, the class implementing it.
        /// </summary>
        private static TypeDefinition ViewModelOf(string codeBehind, ILookup<string, TypeDefinition> types)
        {
            var setter = Regex.Match(codeBehind, @"DataContext\s*=\s*value");
            if (!setter.Success)
            {
                return null;
            }

            var typeName = Regex.Matches(codeBehind.Substring(0, setter.Index), @"public\s+([\w.]+)\s+\w+\s*(\{|=>|$)", RegexOptions.Multiline)
                .Cast<Match>().Last().Groups[1].Value;
            var enclosing = Regex.Match(codeBehind, @"namespace\s+([\w.]+)").Groups[1].Value.Split('.');
            var parents = Enumerable.Range(0, enclosing.Length + 1).Reverse().Select(i => string.Concat(enclosing.Take(i).Select(n => n + ".")));
            var usings = Regex.Matches(codeBehind, @"using\s+([\w.]+)\s*;").Cast<Match>().Select(m => m.Groups[1].Value + ".");
            var type = parents.Concat(parents.SelectMany(p => usings.Select(u => p + u)))
                .SelectMany(prefix => types[prefix + typeName]).First();
            return !type.IsInterface ? type : types.SelectMany(t => t)
                .Where(t => t.Module == type.Module && t.IsClass && !t.IsAbstract && t.Interfaces.Any(i => i.InterfaceType.FullName == type.FullName))
                .DefaultIfEmpty(type).First();
        }

        private static IEnumerable<TypeDefinition> BaseTypesOf(TypeDefinition type)
        {
            for (var t = type; t != null && t.FullName != "System.Object"; t = t.BaseType?.Resolve())
            {
                yield return t;
            }
        }

        private static IEnumerable<PropertyDefinition> PropertiesOf(TypeDefinition viewModel)
        {
            return BaseTypesOf(viewModel).SelectMany(t => t.Properties.Where(p => (p.GetMethod ?? p.SetMethod).IsPublic)
                .Concat(t.Interfaces.SelectMany(i => i.InterfaceType.Resolve()?.Properties ?? Enumerable.Empty<PropertyDefinition>())));
        }

        private static bool IsCommand(TypeReference type)
        {
            return type.FullName == "System.Windows.Input.ICommand"
                || BaseTypesOf(type.Resolve()).Any(t => t.Interfaces.Any(i => i.InterfaceType.FullName == "System.Windows.Input.ICommand"));
        }

        /// <summary>
        /// Resolves what the module assemblies name from the test's output folder; WPF's
        /// assemblies are not there, and their types count as no view model's.
        /// </summary>
        private sealed class OutputFolderResolver : DefaultAssemblyResolver
        {
            public override AssemblyDefinition Resolve(AssemblyNameReference name)
            {
                try
                {
                    return base.Resolve(name);
                }
                catch (AssemblyResolutionException)
                {
                    return null;
                }
            }
        }
    }
}
