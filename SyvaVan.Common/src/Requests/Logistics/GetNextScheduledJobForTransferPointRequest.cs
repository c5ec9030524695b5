namespace SyvaVan.Common.Requests.Logistics
{
    using System;

    /// <summary>
    /// Request object for Get.
    /// </summary>
    public sealed class GetNextScheduledJobForTransferPointRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the TransferPoint.
        /// </summary>
        public Guid TransferPointId
        {
            // A non-nullable Guid, so a missing transfer point arrives as Guid.Empty rather than
            // null.
            get;
            set;
        }
    }
}
