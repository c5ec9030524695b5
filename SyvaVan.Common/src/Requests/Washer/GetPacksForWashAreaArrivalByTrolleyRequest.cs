/*
 * Non-sealed custom request identifying wash area arrival packs by a single trolley id.
 */
using System;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Washer
{
    public class GetPacksForWashAreaArrivalByTrolleyRequest : CustomRequest
    {
        public Guid TrolleyId { get; set; }
    }
}
