/*
 * Keeps the filter for vehicle check history: a defect flag and a chosen set of vehicle ids, with
 * the site's vehicles loaded when the view data is set up. The vehicle command builds a fresh list
 * of checkbox items, ticks those already in the filter, and raises an interaction request. When
 * that dialog is confirmed, the remembered selection kind sends the ticked ids back into the
 * filter. Before each search, an empty id list is turned into null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    [Export(typeof(IVehicleCheckHistoryFilterViewModel))]
    public class VehicleCheckHistoryFilterViewModel : EditFilterSearchViewModel<VehicleCheckFilterDTO>, IVehicleCheckHistoryFilterViewModel
    {
        private DelegateCommand _selectVehicleCommand;

        #region Enums

        /// <summary>
        /// Records which multi-select dialog is open, so the shared confirmation callback can send
        /// its result to the right filter update.
        /// </summary>
        private enum MultiSelectEnum
        {
            Vehicle
        }

        #endregion

        #region Private Fields

        // use for detecting what multiselect list has been selected
        
        private MultiSelectEnum _selectedItemEnum;

        private InteractionRequest<Confirmation> _selectedItemRequest;

        //this is the source lists of vehicles
        private IEnumerable<ForeignKeyItem> _vehicleList;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public VehicleCheckHistoryFilterViewModel()
        {
            _selectVehicleCommand = new DelegateCommand(ShowVehicles);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Commands

        public ICommand SelectVehicleCommand
        {
            get { return _selectVehicleCommand; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Reads and writes straight through to the filter. An unchanged value returns early, so no
        /// change notification fires.
        /// </summary>
        public bool HasDefect
        {
            get { return Filter.HasDefect; }
            set
            {
                if (Filter.HasDefect == value)
                    return;
                Filter.HasDefect = value;
                RaisePropertyChanged(() => HasDefect);
            }
        }

        public string Title
        {
            get { return "Vehicle Check Filter"; }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #endregion

        #region Private Methods

        #region ShowMultiSelect

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the dialog closes. Only a confirmed dialog changes the
            // filter, so a cancelled one leaves the current vehicle ids as they were.
            _selectedItemRequest.Raise(new Confirmation {Title = title, Content = content}, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>) confirmation.Content);
                }
            });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Relies on the show method setting the selection kind before it raises the request.
            // Otherwise a response could go to the wrong filter.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Vehicle:
                    UpdateVehicleFilter(response);
                    break;
            }
        }

        #endregion

        #region Reset MultiSiteLists

        /// <summary>
        /// A full reset clears the ids outright. Otherwise only an empty list becomes null, so
        /// "nothing ticked" and "never chosen" reach the search in the same form. For example,
        /// confirming with no vehicles ticked gives an empty list, which this turns into null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
                return;

            if (fullReset)
            {
                Filter.VehicleIds = null;
                return;
            }

            if (Filter.VehicleIds != null)
                if (Filter.VehicleIds.Count == 0)
                    Filter.VehicleIds = null;
        }

        #endregion

        #region Show MultiSelect Methods

        // create source lists, controls for each multiselect filter
        private void ShowVehicles()
        {
            _selectedItemEnum = MultiSelectEnum.Vehicle;
            var items = new List<SelectedItemViewModel>();
            // _vehicleList is set only when the site vehicle request answers; until then it is
            // null and the dialog lists no vehicles. The list is a fresh copy each time, so the dialog's
            // checkbox state never leaks back into the source.
            foreach (var fki in _vehicleList ?? Enumerable.Empty<ForeignKeyItem>())
                items.Add(new SelectedItemViewModel(fki));
            // Ticks the items whose id is already in the filter, so the dialog opens showing the
            // current selection.
            if (Filter != null && Filter.VehicleIds != null)
                foreach (var selected in items.Where(x => Filter.VehicleIds.Contains(x.Id)))
                    selected.IsSelected = true;
            ShowMultiSelect(items, "Select Vehicles");
        }

        #endregion

        #region UpdateFilters

        // update the filter to include the selected items
        private void UpdateVehicleFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the ids with those of the ticked items, which may be an empty list. For
                // example, ticking ids 3 and 7 gives [3, 7], and then IsVehicleSelected reads
                // true.
                Filter.VehicleIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsVehicleSelected);
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// True only when the id list exists and holds at least one id.
        /// </summary>
        public bool IsVehicleSelected
        {
            get { return Filter.VehicleIds != null && Filter.VehicleIds.Count > 0; }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Asks for the vehicles of the user's default site location. The answer is stored
            // sorted by description, so the dialog lists vehicles in that order.
            DataService.DispatchRequest<GetVehiclesForSiteRequest, VehicleListResponse>(
                new GetVehiclesForSiteRequest {SiteLocationId = AuthorizationService.DefaultSiteLocationId},
                response => { _vehicleList = response.Entities.OrderBy(x => x.Description).ToList(); });
        }

        protected override void Search()
        {
            // Normalizes an empty vehicle selection to null before the base search runs.
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<VehicleCheckFilterDTO> callback)
        {
            // Only passes the callback on to the base default filter.
            base.CreateDefaultFilter(callback);
        }

        #endregion
    }
}
