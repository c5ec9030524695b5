/*
 * EmptyResponse subtype that still adds one Guid, NewNTPTrackingId, Guid.Empty unless set.
 */
using System;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchTrolleyPackProcessResponse : EmptyResponse
    {
        public Guid NewNTPTrackingId { get; set; }
    }
}
