/*
 * Non-sealed custom request identifying washer return packs by a single trolley id.
 */
using System;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Washer
{
    public class GetPacksForWasherReturnByTrolleyRequest : CustomRequest
    {
        public Guid TrolleyId { get; set; }
    }
}
