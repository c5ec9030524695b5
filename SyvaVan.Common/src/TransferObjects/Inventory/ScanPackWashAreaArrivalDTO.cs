/*
 * Wash area arrival scan result; it carries the scanned pack and starts with an empty notification
 * list.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class ScanPackWashAreaArrivalDTO : ScanPackResultBaseDTO
    {
        /// <summary>
        /// Notifications comes from ScanPackResultBaseDTO. Setting it here means callers can add
        /// messages without a null check.
        /// </summary>
        public ScanPackWashAreaArrivalDTO()
        {
            this.Notifications = new List<string>();
        }

        public PackTrackingWashAreaArrivalDTO Pack { get; set; }
    }
}
