namespace SyvaVan.Client.Modules.WorkstationManagement.Resources {
    /// <summary>
    ///   The module's labels, read from Resources.resx beside this file.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SyvaVan.Client.Modules.WorkstationManagement.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string Label_AddBookingWorkstationAssgn_Header {
            get {
                return ResourceManager.GetString("Label_AddBookingWorkstationAssgn_Header");
            }
        }
    }
}
