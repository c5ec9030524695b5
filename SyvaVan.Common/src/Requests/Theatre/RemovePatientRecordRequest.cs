/*
 * Removal request that also carries a free-text deactivation reason.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class RemovePatientRecordRequest : RemoveEntityRequest { 
        public string DeactivationReason { get; set; }
    }
}
