/*
 * Returns GS1SegmentValueDTO values in the Segments list of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class GS1ScanResponse : CustomResponse
    {
        /// <summary>
        /// Segments starts as an empty list, so it is non-null unless a caller reassigns it.
        /// </summary>
        public GS1ScanResponse()
        {
            Segments = new List<GS1SegmentValueDTO>();
        }

        public IList<GS1SegmentValueDTO> Segments { get; set; }
    }
}
