/*
 * Contract that joins search results of despatch invoice headers, filtered by a despatch invoice
 * filter, with filter and print commands.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchReprintViewModel : ISearchResultsViewModel<DespatchInvoiceFilterDTO, DespatchInvoiceHeaderDTO>
    {
        ICommand FilterCommand { get; }
        ICommand PrintDespatchCommand { get; }
    }
}
