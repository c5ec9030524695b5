/*
 * Sealed list request that adds a workstation name string.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetTheatreForWorkstationListRequest : GetEntityListRequest {
        /// <summary>
        /// Passed to the handler as given; null is allowed by the type.
        /// </summary>
        public string WorkstationName {get; set;}
    }
}
