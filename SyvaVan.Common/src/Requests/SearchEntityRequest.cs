using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for paged searches; the filter carries the criteria and the page wanted.
    /// </summary>
    public abstract class SearchEntityRequest<T> : CustomRequest
        where T : IFilterTransferObject
    {
        public T EntityFilter { get; set; }
    }
}
