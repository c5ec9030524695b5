/*
 * Extends the payload-free response with a single NTPId value.
 */
using System;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class StorageCabinetPackResponse : EmptyResponse
    {
        public Guid NTPId { get; set; }
    }
}
