using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// ViewModel for Active Washer Cart
    /// </summary>
    [Export(typeof(IActiveWasherCartViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ActiveWasherCartViewModel : SearchResultsViewModel<WasherCartFilterDTO, ActiveWasherCartDTO>, IActiveWasherCartViewModel
    {
        private readonly ObservableCollection<ActiveWasherCartPackViewModel> _packs;

        /// <summary>
        /// Initializes a new instance of the ActiveWasherCartViewModel class.
        /// </summary>
        [ImportingConstructor]
        public ActiveWasherCartViewModel()
        {
            _packs = new ObservableCollection<ActiveWasherCartPackViewModel>();
        }

        /// <summary>
        /// Gets the translated title of the ViewModel. Used as the View header.
        /// </summary>
        public override string Title
        {
            get { return "Active Washer Carts"; }
        }

        /// <summary>
        /// Gets the packs.
        /// </summary>
        public ObservableCollection<ActiveWasherCartPackViewModel> Packs
        {
            get { return _packs; }
        }

        /// <summary>
        /// Sets the packs from the selected record.
        /// </summary>
        private void SetPacks()
        {
            // The list is always cleared first, so with no selection the packs grid is shown
            // empty.
            _packs.Clear();

            if (SelectedResult != null)
            {
                foreach (var pack in SelectedResult.Packs)
                {
                    // Each pack row keeps a reference to its parent cart.
                    _packs.Add(new ActiveWasherCartPackViewModel(SelectedResult, pack));
                }
            }
        }

        /// <summary>
        /// Sets the Packs when the selected result changes.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            SetPacks();
        }

        /// <summary>
        /// Dispatches the request to the client.
        /// </summary>
        /// <param name="callback">The method to call once the response is received from the client</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ActiveWasherCartDTO>> callback)
        {
            // The search is always scoped to the user's default site, whatever the filter held
            // before.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            DataService.DispatchRequest<GetActiveWasherCartRequest, ActiveWasherCartResponse>(new GetActiveWasherCartRequest { EntityFilter = Filter }, response =>
            {
                callback(response);
                // The first cart is selected automatically once results arrive, which also fills
                // Packs through OnSelectedResultChanged. With no results, the previous selection
                // is left as it is.
                if (Results.Count > 0)
                {
                    SelectedResult = Results[0];
                }
            });
        }
    }
}
