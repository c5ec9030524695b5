using System;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Asks for the highest order value among checks of one vehicle check type.
    /// </summary>
    public sealed class GetVehicleCheckMaxOrderRequest : CustomRequest
    {
        /// <summary>
        /// Id for the Vehicle Check Type
        /// </summary>
        public Guid VehicleCheckTypeId { get; set; }
    }
}
