/*
 * Non-sealed custom request identifying packs to receive by a single trolley id.
 */
using System;

namespace SyvaVan.Common.Requests.Transfer
{
    public class GetPacksForTransferReceiveByTrolleyRequest : CustomRequest
    {
        public Guid TrolleyId { get; set; }
    }
}
