/*
 * Data for a scheduled route on a schedule: the expected vehicle, operator and start date, the
 * trolleys, invoice prints, a ReferenceSplitOn string and an IsUpdateSchedule flag.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class CreateScheduledRouteDTO : TransferObject
    {
        /// <summary>
        /// Starts both lists empty rather than null, so callers can add to them straight away
        /// without a check.
        /// </summary>
        public CreateScheduledRouteDTO()
        {
            Trolleys = new List<DespatchTransportTrolleyDTO>();
            InvoicePrints = new List<DespatchInvoiceDTO>();
        }

        public Guid ScheduleId { get; set; }

        public Guid ExpectedVehicleId { get; set; }

        public Guid ExpectedOperatorId { get; set; }

        public DateTime? ExpectedStartDate { get; set; }

        public List<DespatchTransportTrolleyDTO> Trolleys { get; set; }

        public string ReferenceSplitOn { get; set; }

        public List<DespatchInvoiceDTO> InvoicePrints { get; set; }

        public bool IsUpdateSchedule { get; set; }
    }
}
