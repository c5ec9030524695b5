/*
 * Returns a ScanPackResultDTO together with PackItems, a list of PackItemHeaderDTO entries, on a
 * non-sealed CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public class ScannedPackResponse : CustomResponse
    {
        public ScanPackResultDTO ScanPackResult { get; set; }

        public IList<PackItemHeaderDTO> PackItems { get; set; }
    }
}
