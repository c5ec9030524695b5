namespace SyvaVan.Common.Requests.Logistics
{
    using SyvaVan.Common.TransferObjects.Logistics;

    /// <summary>
    /// Request object for Search.
    /// </summary>
    public sealed class SearchScheduleRequest : SearchEntityRequest<ScheduleFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchScheduleRequest" /> class.
        /// </summary>
        public SearchScheduleRequest() : base()
        { }

        #endregion
    }
}
