using System;
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request to get the latest schedule record
    /// </summary>    
    public sealed class GetLatestScheduleRecordRequest : CustomRequest
    {
        /// <summary>
        /// SCHEDULE ID
        /// </summary>
        public Guid ScheduleId { get; set; }
    }
}
