using System.CodeDom.Compiler;
using System.Configuration;

namespace SyvaVan.Client.Modules.Compliance.Properties {
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed class Settings : ApplicationSettingsBase {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
