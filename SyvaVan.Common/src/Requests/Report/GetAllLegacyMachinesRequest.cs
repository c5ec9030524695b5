namespace SyvaVan.Common.Requests.Report
{
    using System;

    /// <summary>
    /// Request object for Get
    /// </summary>
    public sealed class GetAllLegacyMachinesRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the DataSetConnection.
        /// </summary>
        public Guid? DataSetConnection
        {
            // Nullable, so a request may be sent with no connection chosen at all.
            get;
            set;
        }
    }
}
