/*
 * Removal-based request that also carries a free-text deactivation reason.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class DeactivateTheatreRequest : RemoveEntityRequest { 
         /// <summary>
         /// The reason is an unchecked string, so null passes through.
         /// </summary>
         public string DeactivationReason { get; set; }
    }
}
