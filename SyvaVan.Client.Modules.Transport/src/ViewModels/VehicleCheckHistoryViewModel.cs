/*
 * Searches the vehicle checks recorded at the user's default site and lets the user open a filter
 * popup or the detail popup of the selected check. Navigation writes the site and an optional
 * scheduled route id into the filter before the base navigation runs. The base class runs the
 * search through DispatchSearchRequest, and each change of selection re-evaluates whether the
 * detail command is enabled.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// The recorded vehicle checks of the site: all of them, or those of one scheduled route when
    /// opened with its id.
    /// </summary>
    [Export(typeof(IVehicleCheckHistoryViewModel)), RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class VehicleCheckHistoryViewModel : SearchResultsViewModel<VehicleCheckFilterDTO, VehicleCheckHeaderDTO>, IVehicleCheckHistoryViewModel
    {
        private readonly DelegateCommand _viewDetailCommand;
        private readonly DelegateCommand _filterCommand;

        [ImportingConstructor]
        public VehicleCheckHistoryViewModel()
        {
            // The detail command is enabled only while a result is selected;
            // OnSelectedResultChanged tells the view when that may have changed.
            _viewDetailCommand = new DelegateCommand(ViewDetail, CanViewDetail);
            _filterCommand = new DelegateCommand(FilterItem);
        }

        public override string Title
        {
            get { return "Vehicle Check History"; }
        }

        public ICommand ViewDetailCommand
        {
            get { return _viewDetailCommand; }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The route's checks only when the schedule passed a scheduled route id.
            Filter.ScheduledRouteId = GetIdFromContext(navigationContext);
            // Both filter values are written before the base navigation, so any search it starts
            // already uses them; a missing id leaves the route filter unset.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<VehicleCheckHeaderDTO>> callback)
        {
            // The whole Filter, including the site and route set during navigation, is sent with
            // each search.
            DataService.DispatchRequest<SearchVehicleCheckHistoryRequest, VehicleCheckSearchResponse>(
                new SearchVehicleCheckHistoryRequest { EntityFilter = Filter }, callback);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without this the detail button would keep the enabled state it had for the previous
            // selection.
            _viewDetailCommand.RaiseCanExecuteChanged();
        }

        private void FilterItem()
        {
            // The current Filter object is passed to the popup as its navigation parameter.
            NavigateToView("PopupRegion", "VehicleCheckHistoryFilterView", null, Filter);
        }

        private bool CanViewDetail()
        {
            return SelectedResult != null;
        }

        private void ViewDetail()
        {
            if (!CanViewDetail())
            {
                // Guards direct calls; through the command, CanViewDetail already blocks this
                // case.
                throw new InvalidOperationException();
            }

            // The detail popup receives the selected check as an id query parameter holding the
            // result's Guid.
            var uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "VehicleCheckHistoryDetailView", uriQuery);
        }
    }
}
