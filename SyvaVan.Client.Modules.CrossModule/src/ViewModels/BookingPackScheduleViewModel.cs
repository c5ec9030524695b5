/*
 * Shows the future booking schedule for one pack item. On navigation the pack id is read from the
 * "id" parameter. DispatchSearchRequest sends that id as the only filter value and hands the
 * response to the base search callback. It then copies the first result's description and codes
 * into the header properties. It also sets a message when there is no real result.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IBookingPackScheduleViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
    public class BookingPackScheduleViewModel : SearchResultsViewModel<BookingPackFilterDTO, BookingPackScheduleDTO>,
        IBookingPackScheduleViewModel
    {
        #region Fields

        /// <summary>
        /// Set from the "id" navigation parameter before the base navigation runs, and sent as the
        /// only filter value in DispatchSearchRequest.
        /// </summary>
        private Guid _packId;
        private string _description;
        private string _uniqueCode;
        private string _userCode;
        private string _GIAI;
        /// <summary>
        /// Empty when a real schedule entry comes back; otherwise it holds the fixed "no future
        /// bookings" text.
        /// </summary>
        private string _searchResultMessage;

        #endregion

        [ImportingConstructor]
        public BookingPackScheduleViewModel()
        {
        }

        #region Properties

        
        public string Description
        {
            get { return _description; }
            set
            {
                // Assigning the same value raises no PropertyChanged event, so repeated searches
                // for the same pack do not re-notify the view; the other setters follow the same
                // pattern.
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }
        
        public string UniqueCode
        {
            get { return _uniqueCode; }
            set
            {
                if (_uniqueCode != value)
                {
                    _uniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }
        
        public string UserCode
        {
            get { return _userCode; }
            set
            {
                if (_userCode != value)
                {
                    _userCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public string GIAI
        {
            get { return _GIAI; }
            set
            {
                if (_GIAI != value)
                {
                    _GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        public string SearchResultMessage
        {
            get { return _searchResultMessage; }
            set
            {
                if (_searchResultMessage != value)
                {
                    _searchResultMessage = value;
                    RaisePropertyChanged(() => SearchResultMessage);
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Header fields come from the first result only; a null result leaves the previous values
        /// in place instead of clearing them.
        /// </summary>
        private void SetPackDetails(BookingPackScheduleDTO data)
        {
            if (data != null)
            {
                Description = data.Description;
                UniqueCode = data.UniqueCode;
                UserCode = data.UserCode;
                GIAI = data.GIAI;
            }
        }

        /// <summary>
        /// A dummy entity is treated the same as no entity, so a response that only carries a
        /// placeholder still shows the no-bookings message.
        /// </summary>
        private void SetSearchResultMessage(BookingPackScheduleDTO data)
        {
            if (data == null || data.IsDummyResponse)
            {
                SearchResultMessage = "No Future Bookings Identified For This Item";
            }
            else
            {
                SearchResultMessage = string.Empty;
            }
        }
        
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read before calling the base so _packId is already set if the base navigation starts
            // a search.
            _packId = GetIdFromContextParameter("id");
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<BookingPackScheduleDTO>> callback)
        {
            DataService.DispatchRequest(new GetBookingsPackScheduleRequest()
            {
                EntityFilter = new BookingPackFilterDTO()
                {
                    PackId = _packId
                }
            }, (GetBookingPackScheduleResponse response) =>
            {
                // The base callback gets the full response first; the header details and message
                // are then derived from the same first entity.
                callback.Invoke(response);
                SetPackDetails(response.Entities.FirstOrDefault());
                SetSearchResultMessage(response.Entities.FirstOrDefault());
            });
        }

        #endregion

        public override string Title
        {
            get { return "View Item's Schedule"; }
        }
    }
}
