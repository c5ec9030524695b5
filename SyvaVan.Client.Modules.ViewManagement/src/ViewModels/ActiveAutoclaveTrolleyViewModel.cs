/*
 * Search-results view model for active autoclave trolleys. It sends the current filter, pinned to
 * the user's default site location, as a GetActiveAutoclaveTrolleyRequest, passes the response to
 * the base callback and then selects the first result. Every selection change rebuilds Packs with
 * one row view model per pack of the selected trolley, so the pack list follows the current
 * selection.
 */
namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Requests.Autoclave;
    using SyvaVan.Common.Responses.Autoclave;
    using SyvaVan.Common.TransferObjects.Autoclave;
    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// Defines an <see cref="ActiveAutoclaveTrolleyViewModel"/> object.
    /// </summary>
    [Export(typeof(IActiveAutoclaveTrolleyViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ActiveAutoclaveTrolleyViewModel: SearchResultsViewModel<AutoclaveTrolleyFilterDTO, ActiveAutoclaveTrolleyDTO>, IActiveAutoclaveTrolleyViewModel
    {
        /// <summary>
        /// One readonly instance for the life of the view model, so a bound view keeps the same
        /// collection; SetPacks refills it in place instead of replacing it.
        /// </summary>
        private readonly ObservableCollection<ActiveAutoclaveTrolleyPackViewModel> _packs;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveAutoclaveTrolleyViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public ActiveAutoclaveTrolleyViewModel()
        {
            _packs = new ObservableCollection<ActiveAutoclaveTrolleyPackViewModel>();
        }

        /// <summary>
        /// Gets the Title of the view.
        /// </summary>
        public override string Title
        {
            get { return "Active Autoclave Trolleys"; }
        }

        /// <summary>
        /// Gets the Packs.
        /// </summary>
        public ObservableCollection<ActiveAutoclaveTrolleyPackViewModel> Packs
        {
            get { return _packs; }
        }

        /// <summary>
        /// Sets the packs collection.
        /// </summary>
        private void SetPacks()
        {
            // Clearing before the null check means a null selection leaves the pack list empty
            // rather than showing the previous trolley's packs.
            _packs.Clear();

            if (SelectedResult != null)
            {
                foreach (ActiveMachinePackDTO pack in SelectedResult.Packs)
                {
                    _packs.Add(new ActiveAutoclaveTrolleyPackViewModel(SelectedResult, pack));
                }
            }
        }

        /// <summary>
        /// Raises when the selection has changed.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Runs after the base handler, so the pack rows are rebuilt on every selection change,
            // including the one made when a search completes.
            SetPacks();
        }

        protected override void DispatchSearchRequest(System.Action<Common.Responses.SearchEntityResponse<ActiveAutoclaveTrolleyDTO>> callback)
        {
            // Overwrites any site the filter already held, so each search is limited to the user's
            // default site location.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            DataService.DispatchRequest<GetActiveAutoclaveTrolleyRequest, ActiveAutoclaveTrolleyResponse>(new GetActiveAutoclaveTrolleyRequest {EntityFilter = Filter},
                response =>
                {
                    // The callback runs before Results is read, so the first-row selection sees
                    // what the callback left; with no results nothing is selected and Packs is not
                    // rebuilt here.
                    callback(response);
                    if (Results.Count > 0)
                    {
                        SelectedResult = Results[0];
                    }
                });
        }
    }
}
