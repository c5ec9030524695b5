/*
 * Custom request whose only flag chooses whether inactive records are included; it defaults to
 * false.
 */
namespace SyvaVan.Common.Requests.Washer
{
    public sealed class GetAllWasherCartRequest : CustomRequest
    {
        public bool IncludeInactiveRecords { get; set; }
    }
}
