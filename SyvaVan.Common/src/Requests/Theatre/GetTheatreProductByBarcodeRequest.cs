/*
 * Custom request pairing a barcode string with a product type id.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetTheatreProductByBarcodeRequest : CustomRequest {
        /// <summary>
        /// Raw barcode text, forwarded without validation.
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// Non-nullable, so if unset it arrives as Guid.Empty.
        /// </summary>
        public Guid TheatreProductTypeId { get; set; }
    }
}
