/*
 * Custom request carrying a ScanRequestDTO plus a flag to its handler.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetPackForTheatreRequest : CustomRequest {
        /// <summary>
        /// A reference-typed payload, so it is null unless the sender assigns it.
        /// </summary>
        public ScanRequestDTO ScanRequest {get; set;}
        /// <summary>
        /// A plain bool, so it defaults to false when the sender leaves it unset.
        /// </summary>
        public bool IsPostSignOffCheck {get; set;}
    }  
}
