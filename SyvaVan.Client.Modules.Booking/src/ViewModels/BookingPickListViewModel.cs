/*
 * Collects the criteria for printing booking pick lists, namely an appointment date range and a
 * set of hospitals, into a single BookingPickListFilterDTO that every property reads and writes
 * through. Each navigation to the view replaces that filter with tomorrow's date range,
 * pre-selects the workstation's hospital if it has one, and starts loading the site's hospital
 * list asynchronously. The hospital command shows a tick-list dialog built from that list and
 * writes the ticked ids back into the filter. Printing asks for confirmation on ranges longer than
 * a week, sends the filter to the server, and passes the returned bookings to the print service
 * after navigating back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Booking.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// KeepAlive false lets Prism drop this view from its region when navigated away, and
    /// OnNavigatedToView resets the filter on each visit, so no criteria carry over between visits.
    /// </summary>
    [Export(typeof(IBookingPickListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class BookingPickListViewModel : NavigationAwareViewModel, IBookingPickListViewModel
    {
        private readonly DelegateCommand _selectHospitalCommand;
        private readonly DelegateCommand _printCommand;
        private List<ForeignKeyItem> _hospitals;
        private string _hospitalName;

        /// <summary>
        /// The view handles this request; the Confirmation content is the list of
        /// SelectedItemViewModel rows, and the same list comes back in the callback.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Shared state for all members: the date properties read and write it, the hospital dialog
        /// sets its HospitalIds, and printing sends it as the request filter.
        /// </summary>
        private BookingPickListFilterDTO _pickListFilter;

        [Import]
        public IBookingPrintService BookingPrintService { get; set; }

        [ImportingConstructor]
        public BookingPickListViewModel()
        {
            _selectHospitalCommand = new DelegateCommand(ShowHospitalSelection);
            _printCommand = new DelegateCommand(PrintPickList);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            // This instance only lets bindings work before navigation; OnNavigatedToView replaces
            // it.
            _pickListFilter = new BookingPickListFilterDTO();
        }

        public ICommand SelectHospitalCommand
        {
            get { return _selectHospitalCommand; }
        }

        public ICommand PrintCommand
        {
            get { return _printCommand; }
        }

        public DateTime AppointmentDateFrom
        {
            // The getter returns the DateTime part of the stored value, and the setter relies on
            // DateTime converting to the filter's field type for both the comparison and the
            // assignment.
            get { return _pickListFilter.AppointmentDateFrom.DateTime; }
            set
            {
                if (_pickListFilter.AppointmentDateFrom != value)
                {
                    _pickListFilter.AppointmentDateFrom = value;
                    RaisePropertyChanged(() => AppointmentDateFrom);

                    // Keeps From no later than To by pulling To forward. Example: with To on day
                    // 10, setting From to day 12 sets To to day 12; the To setter then finds To
                    // not earlier than From and stops.
                    if (AppointmentDateFrom > AppointmentDateTo)
                    {
                        AppointmentDateTo = AppointmentDateFrom;
                    }
                }
            }
        }

        public DateTime AppointmentDateTo
        {
            get { return _pickListFilter.AppointmentDateTo.DateTime; }
            set
            {
                if (_pickListFilter.AppointmentDateTo != value)
                {
                    _pickListFilter.AppointmentDateTo = value;
                    RaisePropertyChanged(() => AppointmentDateTo);

                    // Mirror of the From rule: setting To before From pulls From back, so either
                    // setter alone keeps the range ordered.
                    if (AppointmentDateTo < AppointmentDateFrom)
                    {
                        AppointmentDateFrom = AppointmentDateTo;
                    }
                }
            }
        }
        
        public string HospitalName
        {
            get
            {
                return _hospitalName;
            }
            set
            {
                if (_hospitalName != value)
                {
                    _hospitalName = value;
                    RaisePropertyChanged(() => HospitalName);
                }
            }
        }

        public bool ShowHospitalFilter
        {
            // The hospital filter is hidden when the workstation is tied to a hospital; that
            // hospital is pre-selected on navigation instead.
            get { return (!AuthorizationService.WorkstationHospitalId.HasValue); }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Builds a selection list of every loaded hospital and pre-ticks those already in the
        /// filter. No dialog is shown until the hospital list has arrived from the request
        /// started in OnNavigatedToView.
        /// </summary>
        private void ShowHospitalSelection()
        {
            var hospitalItemViewModels = new List<SelectedItemViewModel>();
            // Until the hospital request from OnNavigatedToView has answered, the command returns
            // without showing anything.
            if (_hospitals == null) return;
            foreach (var hospital in _hospitals)
            {
                hospitalItemViewModels.Add(new SelectedItemViewModel(hospital.Description,
                    hospital.Id, true));
            }

            // Pre-ticks ids already in the filter, such as the workstation hospital added on
            // navigation or an earlier selection.
            if (_pickListFilter.HospitalIds != null)
            {
                foreach (var hospitalItemViewModel in
                        hospitalItemViewModels.Where(x => _pickListFilter.HospitalIds.Contains(x.Id)))
                {
                    hospitalItemViewModel.IsSelected = true;
                }
            }

            _selectedItemRequest.Raise(new Confirmation { Title = "Select Hopital", Content = hospitalItemViewModels },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // The content is cast back to List<SelectedItemViewModel>, so the dialog
                        // must return the same list object type it was given.
                        UpdateHospitalFilter((List<SelectedItemViewModel>)(confirmation.Content));
                    }
                });
        }

        private void UpdateHospitalFilter(List<SelectedItemViewModel> response)
        {
           // A null response leaves the filter unchanged, but IsHospitalSelected is still
           // re-raised below.
           if(response != null)
            {
                if (_pickListFilter.HospitalIds == null)
                {
                    _pickListFilter.HospitalIds = new List<Guid>();
                }
                // Replaces the whole id list with the ticked rows; ticking none gives an empty
                // list, which IsHospitalSelected reports as false.
                _pickListFilter.HospitalIds = response.Where(x => x.IsSelected)
                    .Select(x => x.Id).ToList();
            }

            RaisePropertyChanged(() => IsHospitalSelected);
        }

        public bool IsHospitalSelected
        {
            get { return (_pickListFilter.HospitalIds != null && _pickListFilter.HospitalIds.Count > 0); }
        }

        private void PrintPickList()
        {
            // The range counts both end days, so the day difference is one less than the number of
            // days printed. Example: day 1 to day 8 gives Days 7, which is over 6, so the prompt
            // reads "8 days"; day 1 to day 7 prints without asking.
            var timer = AppointmentDateTo - AppointmentDateFrom;
            if (timer.Days > 6)
            {
                var message = string.Format("You have selected a range of {0} days." +
                    "{1}This may produce a lot of pick lists{1}{1}Do you want to continue?",
                    (timer.Days + 1),
                    Environment.NewLine);

                RaiseConfirmInteractionRequest("Confirm Dates", message, c =>
                {
                    if (c)
                    {
                        PrintPickListConfirmed();
                    }
                });
            }
            else
            {
                PrintPickListConfirmed();
            }
        }

        private void PrintPickListConfirmed()
        {
            // An empty hospital selection is sent as null, not as an empty list; this also writes
            // back into the shared filter.
            if(_pickListFilter.HospitalIds != null && !_pickListFilter.HospitalIds.Any())
            {
                _pickListFilter.HospitalIds = null;
            }
            DataService.DispatchRequest<GetBookingPickListRequest, GetBookingPickListResponse>(
                new GetBookingPickListRequest { EntityFilter = _pickListFilter },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        // With no bookings the user stays on this view and sees a notice, and
                        // nothing is printed.
                        if (response.Entities == null || response.Entities.Count == 0)
                        {
                            ShowNoResultMessage();
                            return;
                        }

                        // The view navigates back first and then hands the bookings to the print
                        // service.
                        GoBack();
                        BookingPrintService.ProduceBookingPickList(response.Entities);
                    }
                });
        }

        private void ShowNoResultMessage()
        {
            var message = "There were no bookings found based on your criteria";
            RaiseNotificationRequest("No bookings", message);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Both dates start at tomorrow's date at midnight, and any earlier hospital selection
            // is discarded.
            _pickListFilter = new BookingPickListFilterDTO
            {
                HospitalIds = new List<Guid>(),
                AppointmentDateFrom = DateTime.Now.AddDays(1).Date,
                AppointmentDateTo = DateTime.Now.AddDays(1).Date
            };

            base.OnNavigatedToView(navigationContext, callback);
            if(AuthorizationService.WorkstationHospitalId.HasValue)
            {
                // A workstation hospital is added as the only pre-selected id, which
                // IsHospitalSelected then reports as true.
                _pickListFilter.HospitalIds.Add(AuthorizationService.WorkstationHospitalId.Value);
            }

            // The filter was replaced without going through the property setters, so each bound
            // property is raised here to refresh the view.
            RaisePropertyChanged(() => ShowHospitalFilter);
            RaisePropertyChanged(() => IsHospitalSelected);
            RaisePropertyChanged(() => AppointmentDateTo);
            RaisePropertyChanged(() => AppointmentDateFrom);

            // Loads the hospital list asynchronously; the selection command does nothing until
            // this callback has stored _hospitals.
            DataService.DispatchRequest<GetAllHosptialBySiteRequest, HospitalListResponse>(
                new GetAllHosptialBySiteRequest(),
                response =>
                {
                    // Sorted by description, so the selection dialog lists hospitals
                    // alphabetically.
                    _hospitals = new List<ForeignKeyItem>(response.Entities.OrderBy(x => x.Description));

                    if (AuthorizationService.WorkstationHospitalId.HasValue)
                    {
                        var hospital = _hospitals.FirstOrDefault(x => x.Id == AuthorizationService.WorkstationHospitalId.Value);
                        // HospitalName is set only when the workstation hospital is found in the
                        // loaded list; otherwise it keeps its current value.
                        if (hospital != null)
                        {
                            HospitalName = hospital.Description;
                        }
                    }
                });
        }
    }
}
