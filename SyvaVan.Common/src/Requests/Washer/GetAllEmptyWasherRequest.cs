/*
 * Custom request with a flag for including locked washers and a free-text RequestProcess string,
 * null when unset.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class GetAllEmptyWasherRequest : CustomRequest
    {
        public bool IncludeLocked { get; set; }
        public string RequestProcess { get; set; }
    }
}
