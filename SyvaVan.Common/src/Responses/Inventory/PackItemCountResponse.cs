/*
 * Returns a single int count in PackCountActive on a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    public sealed class PackItemCountResponse : CustomResponse
    {
        public int PackCountActive { get; set; }
    }
}
