/*
 * Custom request with no members; only its type asks for the transfer workstation list.
 */
namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class GetTransferWorkstationListRequest : CustomRequest
    {
    }
}
