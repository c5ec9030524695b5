/*
 * Reprint screen contract. It searches past transfers with TransferReprintFilterDTO and exposes
 * filter and print commands.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferReprintViewModel : ISearchResultsViewModel<TransferReprintFilterDTO, TransferReprintDTO>
    {
        ICommand FilterCommand { get; }

        ICommand PrintCommand { get; }
    }
}
