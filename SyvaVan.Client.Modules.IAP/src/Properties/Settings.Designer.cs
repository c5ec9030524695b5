namespace SyvaVan.Client.Modules.IAP.Properties {
    
    
    /// <summary>
    ///   Represents a strongly typed wrapper for reading/writing user profile values. 
    /// </summary>
    [global::System.Configuration.SettingsGroupNameAttribute("Settings")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        #region Construction
        
        public Settings() {
        }
        #endregion
        
        #region Instance Properties
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        #endregion
    }
}
