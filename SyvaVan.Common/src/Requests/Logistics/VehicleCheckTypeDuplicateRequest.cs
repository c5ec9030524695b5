using System;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Copies an existing vehicle check type under the new description supplied here.
    /// </summary>
    public sealed class VehicleCheckTypeDuplicateRequest : CustomRequest
    {
        /// <summary>
        /// Original VehicleCheckTypeId
        /// </summary>
        public Guid OriginalVehicleCheckTypeId { get; set; }

        /// <summary>
        /// New Vehicle Check Type Description
        /// </summary>
        public string NewVehicleCheckTypeDescription { get; set; }
    }
}
