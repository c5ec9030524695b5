/*
 * CustomRequest with one PackId Guid, which defaults to Guid.Empty.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;

    public sealed class GetDummyPackCalendarItemRequest : CustomRequest
    {
        #region Properties

        public Guid PackId { get; set; }

        #endregion
    }
}
