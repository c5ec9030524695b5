namespace SyvaVan.Common.Requests.Logistics
{
    using System;

    /// <summary>
    /// Request object for Get.
    /// </summary>
    public sealed class GetScheduledJobContentRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the EntityId.
        /// </summary>
        public Guid EntityId
        {
            // A non-nullable Guid, so an unset value is sent as Guid.Empty.
            get;
            set;
        }
    }
}
