/*
 * Holds the criteria for a vehicle search at one site location: switches for inactive and loan
 * vehicles, plus make and registration text.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class VehicleFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Always true, so any consumer that checks this flag treats vehicle searches as paged.
        /// </summary>
        public override bool IsPagingRequired
        {
            get { return true; }
        }

        public bool IncludeInactive { get; set; }
        public bool IncludeAllLoanVehicles { get; set; }
        public Guid SiteLocationId { get; set; }
        public string Make { get; set; }
        public string Registration { get; set; }
    }
}
