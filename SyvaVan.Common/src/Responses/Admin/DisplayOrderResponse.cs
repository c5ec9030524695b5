/*
 * Response holding one DisplayOrderDTO named DisplayOrder, which stays null unless it is assigned.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class DisplayOrderResponse : CustomResponse
    {
        public DisplayOrderDTO DisplayOrder { get; set; }
    }
}
