/*
 * Abstract base for list requests that adds a flag controlling whether inactive records are
 * included.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Requests

{
    public abstract class GetEntityListRequest : CustomRequest
    {
        public bool IncludeInactiveRecords { get; set; }
    }
}
