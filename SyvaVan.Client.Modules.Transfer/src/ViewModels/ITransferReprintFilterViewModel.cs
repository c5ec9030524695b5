using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Filter popup of the transfer reprint screen.
    /// </summary>
    public interface ITransferReprintFilterViewModel : IEditFilterSearchViewModel<TransferReprintFilterDTO>
    {
        string Title { get; }
    }
}
