using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LocateRecord.ViewModels
{
    /// <summary>
    /// Shows where a scanned item that does not belong here really is.
    /// </summary>
    public interface ILocateItemViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        string LocateResultType { get; }
        string ScannedArea { get; }
        LocatePackResultDTO Result { get; }
    }
}
