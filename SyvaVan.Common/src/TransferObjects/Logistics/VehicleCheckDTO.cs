/*
 * Abstract base for vehicle check records: creation and route start dates, vehicle, position type
 * and its description, driver, route, defect flags and a comment.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public abstract class VehicleCheckDTO : TransferObject
    {
        public DateTime CreationDate { get; set; }

        public DateTime RouteStartDate { get; set; }

        public string VehicleName { get; set; }

        public VehicleCheckPositionTypeEnum PositionType { get; set; }

        public string PositionTypeDescription { get; set; }

        public string DriverName { get; set; }

        public string RouteName { get; set; }

        /// <summary>
        /// HasDefect and DefectVehicleUsed are separate flags; neither is derived from the other
        /// here.
        /// </summary>
        public bool HasDefect { get; set; }

        public bool DefectVehicleUsed { get; set; }

        public string Comment { get; set; }
    }
}
