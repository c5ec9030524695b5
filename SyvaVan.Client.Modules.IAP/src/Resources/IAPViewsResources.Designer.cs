namespace SyvaVan.Client.Modules.IAP.Resources
{
    /// <summary>
    /// The texts of the IAP screens (IAPViewsResources.resx), looked up by name.
    /// </summary>
    internal class IAPViewsResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("SyvaVan.Client.Modules.IAP.Resources.IAPViewsResources", typeof(IAPViewsResources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
