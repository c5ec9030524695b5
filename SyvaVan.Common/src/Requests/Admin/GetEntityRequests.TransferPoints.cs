/*
 * Declares a transfer point list request filtered by user code prefix, and a search request typed
 * on TransferPointFilterDTO.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetTransferPointsByUserCodePrefixRequest : GetEntityListRequest
    {
        /// <summary>
        /// Left null when unset; nothing here checks or trims it.
        /// </summary>
        public string UserCodePrefix { get; set; }
        
    }

    public sealed class SearchTransferPointRequest : SearchEntityRequest<TransferPointFilterDTO>
    {
    }
}
