using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Despatch.Interactivity;
using SyvaVan.Client.Modules.Despatch.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// View model that contains packs in the Despatch Area.
    /// </summary>
    [Export(typeof(IDespatchPacksInAreaViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchPacksInAreaViewModel : SearchResultsViewModel<PacksInAreaFilterDTO, PacksInAreaDTO>, IDespatchPacksInAreaViewModel
    {
        /// <summary>
        /// The data service used to retrieve Despatch details.
        /// </summary>
        private readonly IDespatchDataService _despatchDataService;

        /// <summary>
        /// Backing command for the FilterCommand property.
        /// </summary>
        private DelegateCommand _filterCommand;

        /// <summary>
        /// Backing command for the AddPackToStoreLocationCommand.
        /// </summary>
        private DelegateCommand _addPackToStoreLocationCommand;

        #region Interaction Requests

        /// <summary>
        /// Request to raise selection of the despatch store location to related selection.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectDespatchStoreLocation;

        #endregion Interaction Requests

        /// <summary>
        /// Constructs a new instand initializes a new instance of the <c>DespatchPacksInAreaViewModel</c> class.
        /// </summary>
        [ImportingConstructor]
        public DespatchPacksInAreaViewModel(IDespatchDataService despatchDataService)
        {
            // The data service is held for the store location lookup, while searches and updates
            // go through the inherited DataService.
            _despatchDataService = despatchDataService;
            _filterCommand = new DelegateCommand(FilterPacks);
            // The add command is enabled only when CanAddPackToStoreLocation holds, so
            // OnSelectedResultChanged must re-raise its state whenever the selection changes.
            _addPackToStoreLocationCommand = new DelegateCommand(AddPackToStoreLocation, CanAddPackToStoreLocation);
            _selectDespatchStoreLocation = new InteractionRequest<Confirmation>();
        }

        #region Properties

        /// <summary>
        /// Command that filters Pack in Despatch.
        /// </summary>
        public ICommand FilterCommand { get { return _filterCommand; } }

        /// <summary>
        /// Command that add a Pack to a since store location.
        /// </summary>
        public ICommand AddPackToStoreLocationCommand { get { return _addPackToStoreLocationCommand; } }

        /// <summary>
        /// Gets the selected Store Location settings
        /// </summary>
        public bool IsStoreLocationEnabled
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.DefaultStoreLocationEnabled); }
        }

        #endregion Properties

        #region Command Handlers

        /// <summary>
        /// Selects pack to be filtered.
        /// </summary>
        private void FilterPacks()
        {
            // Clearing QuickFind first means the popup filter edits only the structured criteria,
            // not a leftover quick search term.
            Filter.QuickFind = null;
            NavigateToView("PopupRegion", "DespatchPacksInAreaFilterView", null, Filter);
        }

        /// <summary>
        /// Determines if the user can add a pack to a store location
        /// </summary>
        /// <returns>True if the user can add a pack</returns>
        private bool CanAddPackToStoreLocation()
        {
            // The command needs both the EditPack permission and at least one selected pack, so an
            // empty selection keeps it disabled.
            return AuthorizationService.HasPermission(PermissionEnum.EditPack) && SelectedResults.Any();
        }

        /// <summary>
        /// Add a pack to a store location.
        /// </summary>
        private void AddPackToStoreLocation()
        {
            // The check is repeated because the handler can be reached without the command's
            // CanExecute having been consulted.
            if (!CanAddPackToStoreLocation())
            {
                throw new InvalidOperationException();
            }

            SelectStoreLocation();
        }

        /// <summary>
        /// Selects a store location for a pack.
        /// </summary>
        private void SelectStoreLocation()
        {
            // The lookup is scoped to the user's default site location, so scanned codes are
            // matched only against stores at that site.
            _despatchDataService.GetDespatchStoreLocationsForSiteLocation((list) =>
            {
                SelectDespatchStoreLocationInteraction(list);
            }, AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Raises an interaction to select a despatch store location.
        /// </summary>
        /// <param name="list">The Despatch store locations to select.</param>
        void SelectDespatchStoreLocationInteraction(IList<ForeignKeyItemWithCode> list)
        {
            //Need a default
            var lstLocations = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.Empty, "No store location", true) };
            // The no-store-location entry stays first, and the real locations follow it sorted by
            // description.
            foreach (var item in list.OrderBy(x => x.Description))
            {
                lstLocations.Add(item.ToForeignKeyItem());
            }

            // The dialog opens with the empty-Guid entry preselected, so confirming without a
            // choice clears the store location.
            _selectDespatchStoreLocation.Raise(new Confirmation
            {
                Title = "Select a Store Location",
                Content = new DespatchStoreLocationSelection
                {
                    ScannedCode = string.Empty,
                    SelectedStoreLocation = lstLocations.First(),
                    DespatchStoreLocations = lstLocations
                }
            }, confirmation =>
            {
                // A cancelled dialog or missing content leaves the packs unchanged.
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    var selectDespatchStoreLocationResults = (DespatchStoreLocationSelection)confirmation.Content;

                    // A scanned code takes precedence over the list choice whenever it holds
                    // anything other than whitespace.
                    if (!string.IsNullOrWhiteSpace(selectDespatchStoreLocationResults.ScannedCode))
                    {
                        //Find the scanned Store Location
                        var selectedStoreLocation = list.FirstOrDefault(x => x.Code == selectDespatchStoreLocationResults.ScannedCode);

                        if (selectedStoreLocation != null)
                        {
                            UpdateStoreLocationToPacks(selectedStoreLocation.ToForeignKeyItem());
                        }
                        else
                        {
                            // An unmatched scan only notifies the user; no request is sent and the
                            // selection is kept.
                            var msg = string.Format("The scanned code of {0} does not match any store location for this site", selectDespatchStoreLocationResults.ScannedCode);
                            RaiseNotificationRequest("Unknown Scan Code", msg);
                        }
                    }
                    else
                    {
                        // Choosing the no-store-location entry sends a new, default ForeignKeyItem
                        // rather than the placeholder itself.
                        var storeLocation = selectDespatchStoreLocationResults.SelectedStoreLocation.Id != Guid.Empty ? selectDespatchStoreLocationResults.SelectedStoreLocation : new ForeignKeyItem();
                        UpdateStoreLocationToPacks(storeLocation);
                    }
                }
            });
        }

        /// <summary>
        /// Updates the selected Despatch store location.
        /// </summary>
        /// <param name="storeLocation"></param>
        void UpdateStoreLocationToPacks(ForeignKeyItem storeLocation)
        {
            // Every selected pack gets the same location in one request, and the list is searched
            // again once the response arrives.
            DataService.DispatchRequest<SetPackDespatchStoreLocationRequest, EmptyResponse>(
               new SetPackDespatchStoreLocationRequest
               {
                   DespatchStoreLocationId = storeLocation.Id,
                   Packs = SelectedResults.Select(x => x.Id).ToList()
               }, response => Search());
        }

        #endregion Command Handlers

        #region SearchViewModel

        /// <summary>
        /// Gets the page title for the view model.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Items Received In Despatch Area";
            }
        }

        /// <summary>
        /// Dispatches a request for a search on the entity type using the criterion in the supplied
        /// filter. The callback returns the list of results.
        /// </summary>
        /// <param name="callback">The delegate that accepts the request.</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PacksInAreaDTO>> callback)
        {
            // The current filter, including the site location set in CreateDefaultFilter, is sent
            // as the search criterion.
            var request = new SearchPacksInDespatchAreaRequest { EntityFilter = Filter };
            DataService.DispatchRequest<SearchPacksInDespatchAreaRequest, PacksInAreaSearchResponse>(
                request, response => callback(response));
        }

        /// <summary>
        /// Creates a default filter and passes it to the supplied callback.
        /// </summary>
        protected override void CreateDefaultFilter(Action<PacksInAreaFilterDTO> callback)
        {
            //Default Setting to site location
            base.CreateDefaultFilter(filter =>
            {
                // Defaulting the filter to the user's site means the first search lists only packs
                // at that site.
                filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                callback(filter);
            });
        }

        /// <summary>
        /// Indicates if the view model should be refreshed when it becomes visible again.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView { get { return true; } }

        /// <summary>
        /// Called when the selected result changed to update command can execute state.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // The add command's enabled state depends on SelectedResults, so it must be refreshed
            // before the base handling runs.
            _addPackToStoreLocationCommand.RaiseCanExecuteChanged();

            base.OnSelectedResultChanged();
        }

        #endregion SearchViewModel

        #region Properties
        /// <summary>
        /// Request to raise selection of the despatch store location to related packs.
        /// </summary>
        public IInteractionRequest SelectDespatchStoreLocation
        {
            get
            {
                return _selectDespatchStoreLocation;
            }
        }
        #endregion Properties
    }
}
