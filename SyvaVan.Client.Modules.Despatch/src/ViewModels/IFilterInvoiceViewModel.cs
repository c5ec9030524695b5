using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// The filter of the despatch invoices to reprint.
    /// </summary>
    public interface IFilterInvoiceViewModel : IEditFilterSearchViewModel<DespatchInvoiceFilterDTO>
    {
        string Title { get; }
        string UniqueCode { get; set; }
        int MaximumRecordsPerPage { get; set; }
    }
}
