/*
 * Shows a booking's consultant preferences as search results and lets the user replace the
 * selected one through a popup picker. The preference ids arrive as the region context on
 * navigation and seed both the search filter and a working list. Each swap updates the working
 * list and the displayed results together, and OK publishes the working list on the event
 * aggregator before navigating back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// KeepAlive false lets Prism remove the view from the region once it is deactivated, so each
    /// opening builds a new one.
    /// </summary>
    [Export(typeof(IBookingDetailsChangePreferenceViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class BookingDetailsChangePreferenceViewModel : SearchResultsViewModel<BookingPreferenceFilterDTO, BookingPreferenceHeaderDTO>,
        IBookingDetailsChangePreferenceViewModel
    {
        #region Fields

        readonly DelegateCommand _changePreferenceCommand;
        readonly DelegateCommand _okCommand;
        /// <summary>
        /// Working copy of the preference ids, filled on navigation and edited by each swap; Ok
        /// publishes it.
        /// </summary>
        private List<Guid> _preferences;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public BookingDetailsChangePreferenceViewModel()
        {
            // The change command is enabled only while a result is selected;
            // OnSelectedResultChanged makes it re-query that.
            _changePreferenceCommand = new DelegateCommand(ChangePreference, CanChangePreference);
            _okCommand = new DelegateCommand(Ok);
        }

        #endregion

        #region Commands

        public ICommand ChangePreferenceCommand
        {
            get { return _changePreferenceCommand; }
        }

        public ICommand OkCommand
        {
            get { return _okCommand; }
        }

        #endregion

        #region Command Methods

        public void ChangePreference()
        {
            // Guards direct calls that bypass the command's CanExecute check.
            if (!CanChangePreference())
                throw new InvalidOperationException();

            // Subscribes before navigating so the picker's published choice is caught;
            // SwapPreference unsubscribes again after one use. A picker closed without a choice
            // publishes nothing, so its subscription is removed first and the swap runs once.
            EventAggregator.GetEvent<CompositePresentationEvent<ConsultantPreferenceHeaderDTO>>().Unsubscribe(SwapPreference);
            EventAggregator.GetEvent<CompositePresentationEvent<ConsultantPreferenceHeaderDTO>>().Subscribe(SwapPreference);

            var parameters = new UriQuery();
            parameters.Add("FromFunction", "BookingDetailsChangePreference");
            // Adds one id parameter per current preference, so the picker receives the whole list
            // as repeated id keys.
            foreach (var item in _preferences)
            {
                parameters.Add("id", item.ToString());
            }

            NavigateToViewWithOperatorScan("PopupRegion", "ConsultantPreferencesManagementView", new[] { PermissionEnum.ManagePatientPreferences },
                parameters, null, false);   
        }

        public bool CanChangePreference()
        {
            return SelectedResult != null;
        }

        /// <summary>
        /// Runs when the picker publishes a choice: replaces the selected preference's id with the
        /// chosen one in the working list, then removes the selected row and appends a header built
        /// from the choice, so the new row appears at the end rather than in the old row's
        /// position.
        /// </summary>
        public void SwapPreference(ConsultantPreferenceHeaderDTO newPreference)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ConsultantPreferenceHeaderDTO>>().Unsubscribe(SwapPreference);

            // Remove drops only the first matching id, and if the chosen preference is already in
            // the list it ends up there twice.
            _preferences.Remove(SelectedResult.Id);
            _preferences.Add(newPreference.Id);

            // The chosen preference's Hospital must be non-null, since its description is read
            // here.
            var newDto = new BookingPreferenceHeaderDTO { Id = newPreference.Id, ConsultantName = newPreference.ConsultantFullName, HospitalName = newPreference.Hospital.Description, ProcedureCode = newPreference.ProcedureCode, ProcedureDescription = newPreference.ProcedureDescription, Variant = newPreference.Variant };
            Results.Remove(SelectedResult);
            Results.Add(newDto);
        }

        #endregion

        #region Base Class Overrides
        public override string Title { get { return "Change Preference"; } }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<BookingPreferenceHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchBookingPreferenceRequest, SearchBookingPreferenceResponse>(
                    new SearchBookingPreferenceRequest { EntityFilter = Filter },
                    response => callback(response));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The caller must put an IList<Guid> in the region context, or this cast throws. The
            // list is copied twice so the filter and the working list change independently.
            var items = (IList<Guid>)navigationContext.NavigationService.Region.Context;
            _preferences = items.ToList();
            Filter.ConsultantPreferenceIds = items.ToList();

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Re-evaluates CanChangePreference so bound controls enable or disable as the
            // selection changes.
            _changePreferenceCommand.RaiseCanExecuteChanged();
        }

        public override bool RefreshWhenNavigatedBackToView { get { return false; } }

        #endregion

        public void Ok()
        {
            // Subscribers to the List<Guid> event receive the edited id list, including every swap
            // made since navigation.
            EventAggregator.GetEvent<CompositePresentationEvent<List<Guid>>>().Publish(_preferences);
            GoBack();
        }
    }
}
