/*
 * Submission of a vehicle check for a vehicle, user, optional job and scheduled route, with a
 * defect-use answer, a comment, an offline flag and one entry per check item.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class VehicleCheckListEntryDTO : TransferObject
    {
        /// <summary>
        /// Starts the entry list empty, so items can be added without a null check.
        /// </summary>
        public VehicleCheckListEntryDTO()
        {
            VehicleCheckListItemEntries = new List<VehicleCheckListItemEntryDTO>();
        }

        public Guid VehicleId { get; set; }

        public Guid UserId { get; set; }

        public Guid? JobId { get; set; }

        public Guid ScheduledRouteId { get; set; }

        /// <summary>
        /// Held as a string, as is UpdatedDateTime, so no date parsing or validation happens in
        /// this class.
        /// </summary>
        public string CreatedAt { get; set; }

        /// <summary>
        /// Nullable here, unlike the plain bool of the same name on VehicleCheckDTO.
        /// </summary>
        public bool? DefectVehicleUsed { get; set; }

        public string Comment { get; set; }

        public IList<VehicleCheckListItemEntryDTO> VehicleCheckListItemEntries { get; set; }

        public bool IsOffline { get; set; }

        public string UpdatedDateTime { get; set; }
    }
}
