namespace SyvaVan.Common.Requests.Report
{
    using System;

    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Create
    /// </summary>
    public sealed class CreateIAPPrintHistoryRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the PackId
        /// </summary>
        public Guid PackId
        {
            // A non-nullable Guid, so an unset value is sent as Guid.Empty rather than null.
            get; set;
        }

        /// <summary>
        /// Gets or sets the Print Options
        /// </summary>
        public MainLabelPrintOptionDTO PrintOptions
        {
            // A reference that is null unless the client sets it, so the request can carry no
            // print options.
            get; set;
        }

        /// <summary>
        /// Gets or sets whether or not this is a re-print
        /// </summary>
        public bool IsReprint
        {
            // Defaults to false, so a request that leaves it unset reads as a first print.
            get; set;
        }

        /// <summary>
        /// Gets or sets whether or not PrintAdditionalLabels
        /// </summary>
        public bool PrintAdditionalLabels
        {
            // Defaults to false, so additional labels are not requested unless the client opts in.
            get; set;
        }
    }
}
