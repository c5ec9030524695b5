namespace SyvaVan.Common.Requests.Report
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Request object for Get.
    /// </summary>
    public sealed class GetPackTagLabelRequest : GetEntityListRequest
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="GetPackTagLabelRequest" /> class.
        /// </summary>
        public GetPackTagLabelRequest()
        {
        }

        /// <summary>
        /// Gets or sets PackIds
        /// </summary>
        public List<Guid> PackIds
        {
            // A list the client must create itself: it is null after construction, so callers
            // cannot assume an empty list.
            get; set;
        }
    }
}
