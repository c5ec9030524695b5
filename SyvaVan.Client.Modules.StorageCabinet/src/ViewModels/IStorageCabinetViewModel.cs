using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// The board of storage cabinets at the top of the area; it takes part in Prism navigation.
    /// </summary>
    public interface IStorageCabinetViewModel : INavigationAware
    {
    }
}
