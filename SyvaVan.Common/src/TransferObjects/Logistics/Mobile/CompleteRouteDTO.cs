/*
 * Carries a route completion report from the mobile side as strings and converts them when read.
 * DateAsDateTime parses Date, and RouteStatus maps Status onto RouteStatusEnum.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class CompleteRouteDTO : TransferObject
    {
        public string Date { get; set; }
        public string Status { get; set; }
        public string AheadOrBehind { get; set; }

        public DateTime DateAsDateTime
        {
            get
            {
                // TryParse uses the current culture. If parsing fails or Date is null, it sets the
                // value to default, which equals DateTime.MinValue, so callers get MinValue rather
                // than an exception.
                var date = DateTime.MinValue;
                DateTime.TryParse(Date, out date);
                return date;
            }
        }

        public RouteStatusEnum RouteStatus
        {
            get
            {
                // Matching ignores case, so "Completed" and "COMPLETED" both give Completed, and
                // any unlisted text gives PendingStart. Status must be non-null, because ToLower
                // on null throws.
                switch (Status.ToLower())
                {
                    case "inprogress":
                        return RouteStatusEnum.InProgress;
                    case "abandoned":
                        return RouteStatusEnum.Abandoned;
                    case "completed":
                        return RouteStatusEnum.Completed;
                    case "pendingstart":
                        return RouteStatusEnum.PendingStart;
                    default:
                        return RouteStatusEnum.PendingStart;
                }
            }
        }
    }
}
