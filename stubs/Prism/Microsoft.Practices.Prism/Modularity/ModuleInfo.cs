// Replacement for Prism 4.1's Microsoft.Practices.Prism.Modularity.ModuleInfo: a module's entry in
// the module catalog.
namespace Microsoft.Practices.Prism.Modularity
{
    public class ModuleInfo
    {
        public ModuleInfo()
        {
        }

        public ModuleInfo(string name, string type)
        {
            this.ModuleName = name;
            this.ModuleType = type;
        }

        public string ModuleName { get; set; }

        /// <summary>
        /// The assembly-qualified name of the module's type.
        /// </summary>
        public string ModuleType { get; set; }

        public InitializationMode InitializationMode { get; set; }
    }
}
