/*
 * Carries a WashAreaArrivalBulkPackAddResultDTO in the Results property of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class WashAreaArrivalBulkPackAddResponse : CustomResponse
    {
        public WashAreaArrivalBulkPackAddResultDTO Results { get; set; }
    }
}
