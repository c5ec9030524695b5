namespace SyvaVan.Common.Requests.Report
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Request object for Get.
    /// </summary>
    public sealed class GetMainLabelDataListRequest : CustomRequest
    {
        /// <summary>
        /// Required default constructor for serialization.
        /// </summary>
        public GetMainLabelDataListRequest()
        {
        }

        /// <summary>
        /// Gets or sets PackIds
        /// </summary>
        public List<Guid> PackIds
        {
            // A list that is null unless the client assigns it, because the constructor does not
            // create one.
            get; set;
        }

        /// <summary>
        /// Gets or sets whether or not to IncludeItemActionLabels
        /// </summary>
        public bool IncludeItemActionLabels
        {
            // Applies to every pack in PackIds together. It is false unless set, so by default no
            // item action labels are requested.
            get; set;
        }
    }
}
