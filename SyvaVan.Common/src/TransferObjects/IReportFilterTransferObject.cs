/*
 * Extends the paging filter with cancel-search and direct-export flags.
 */
namespace SyvaVan.Common.TransferObjects
{
    public interface IReportFilterTransferObject : IFilterTransferObject
    {
        bool IsCancelSearch { get; set; }
        bool ExportResultsDirect { get; set; }
    }
}
