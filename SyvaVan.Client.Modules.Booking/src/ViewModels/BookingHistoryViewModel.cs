/*
 * Shows the booking history for one booking as a searchable results list. On navigation it reads a
 * booking id from the navigation context and keeps it. Each search then copies that id into the
 * filter and sends a SearchBookingHistoryRequest through the data service. The id must therefore
 * be captured before the first search is dispatched.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Client.Modules.Booking.Services;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    [Export(typeof(IBookingHistoryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class BookingHistoryViewModel : SearchResultsViewModel<BookingHistoryFilterDTO, BookingHistoryDTO>, IBookingHistoryViewModel
    {
        #region Fields

        /// <summary>
        /// Set on each navigation and read at every search. It stays null if the context carried no
        /// id.
        /// </summary>
        private Guid? _bookingId;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public BookingHistoryViewModel()
        {

        }

        #endregion

        #region Properties

        public override string Title { get { return "Bookings History"; } }

        #endregion

        #region SearchResultsViewModel<BookingHistoryFilter, BookingHistory>

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Captured before the base call so the id is ready for any search the base navigation
            // starts.
            _bookingId = GetIdFromContext(navigationContext);

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void CreateDefaultFilter(Action<BookingHistoryFilterDTO> callback)
        {
            // Adds nothing to the base default filter. The booking id is applied at dispatch time
            // instead.
            base.CreateDefaultFilter(callback);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<BookingHistoryDTO>> callback)
        {
            // Requires a booking id from navigation: with a null _bookingId, reading Value throws
            // InvalidOperationException before any request is sent.
            Filter.BookingId = _bookingId.Value;
            DataService.DispatchRequest<SearchBookingHistoryRequest,SearchBookingHistoryResponse>(new SearchBookingHistoryRequest(){EntityFilter = Filter}, callback);
        }

        #endregion
    }
}
