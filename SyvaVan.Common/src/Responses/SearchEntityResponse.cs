/*
 * Extends the list response with paging figures, which are set by whoever builds the response and
 * are not computed here.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses
{
    public abstract class SearchEntityResponse<T> : EntityListResponse<T>
        where T : ITransferObject
    {
        public int PageNumber { get; set; }

        public int TotalNumberOfPages { get; set; }

        public int TotalNumberOfRecords { get; set; }
    }
}
