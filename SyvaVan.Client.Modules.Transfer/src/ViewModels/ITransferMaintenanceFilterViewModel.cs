using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Filter popup of the non-tracked pack maintenance screen.
    /// </summary>
    public interface ITransferMaintenanceFilterViewModel : IEditFilterSearchViewModel<OffsiteReceivedFilterDTO>
    {
        string Title { get; }
    }
}
