/*
 * Custom request pairing a licence Guid with a new integer quantity.
 */
using System;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class EditLicenceRequest: CustomRequest
    {
        public Guid LicenceId { get; set; }
        public int Quantity { get; set; }
    }
}
