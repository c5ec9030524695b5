/*
 * Lists pack-item history records linked to one stock item and lets a permitted user open a
 * selected pack's version history in a popup. Navigation reads the stock id and the label text,
 * then resets both filter toggles before the base navigation runs. After that, changing either
 * toggle through its setter starts a new search. DispatchSearchRequest builds the filter from the
 * current fields on every search and raises a notification when nothing matches.
 */
namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    using Common.Enums;
    using Common.Requests;
    using Common.Requests.IAP;
    using SyvaVan.Common.Responses.IAP;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using Infrastructure.ViewModels;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using Views;
    using Common.TransferObjects.Inventory;
    using Common.Responses;

    [Export(typeof(IStockAssociatedPackHistoryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockAssociatedPackHistoryViewModel : SearchResultsViewModel<PackItemFilterDTO, PackItemHistoryDTO>, IStockAssociatedPackHistoryViewModel, INavigationAware
    {


        /// <summary>
        /// Guid.Empty when the navigation context carries no id; it is copied into the filter on
        /// each search.
        /// </summary>
        private Guid _stockId;
        private string _stockDescriptionLabel;
        private bool _excludeArchivedPacks;
        private bool _searchAllSites;

        #region Commands

        private readonly DelegateCommand _viewPackHistoryCommand;
        public ICommand ViewPackHistoryCommand
        {
            get { return _viewPackHistoryCommand; }
        }

        #endregion

        [ImportingConstructor]
        public StockAssociatedPackHistoryViewModel()
        {
            // The command can run only while a result is selected and the user holds
            // PackManagement permission. OnSelectedResultChanged asks it to re-check this.
            _viewPackHistoryCommand = new DelegateCommand(ViewPackHistory, CanViewPackHistory);
        }

        public override string Title
        {
            get { return "Historic Stock Links for current Site"; }
        }

        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        public string StockDescriptionLabel
        {
            get
            {
                return _stockDescriptionLabel;
            }
            set
            {
                if (_stockDescriptionLabel != value)
                {
                    _stockDescriptionLabel = value;
                    RaisePropertyChanged(() => StockDescriptionLabel);
                }
            }
        }
        public bool ExcludeArchivedPacks
        {
            get { return _excludeArchivedPacks; }
            set
            {
                if (_excludeArchivedPacks != value)
                {
                    _excludeArchivedPacks = value;
                    RaisePropertyChanged(() => ExcludeArchivedPacks);
                    // The results are refreshed right after the change notification. Assigning the
                    // current value neither notifies nor searches.
                    Search();
                }
            }
        }

        public bool SearchAllSites
        {
            get { return _searchAllSites; }
            set
            {
                if (_searchAllSites != value)
                {
                    _searchAllSites = value;
                    RaisePropertyChanged(() => SearchAllSites);
                    Search();
                }
            }
        }

        #region Private Methods

        private bool CanViewPackHistory()
        {
            return SelectedResult != null && AuthorizationService.HasPermission(PermissionEnum.PackManagement);
        }

        private void ViewPackHistory()
        {
            // This repeats the CanExecute test, so a direct call without a selection or permission
            // fails instead of navigating.
            if (!CanViewPackHistory())
            {
                throw new InvalidOperationException();
            }

            UriQuery query = new UriQuery();
            // The selected pack's id travels as the "id" query parameter of VersionManagementView,
            // which opens in PopupRegion.
            query.Add("id", SelectedResult.PackId.ToString());
            NavigateToView("PopupRegion", "VersionManagementView", query, null);
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _viewPackHistoryCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region SearchResultsViewModel overrides

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackItemHistoryDTO>> callback)
        {
            Filter.StockId = _stockId;
            Filter.LineType = PackItemLineTypeEnum.Stock;

            // By default the search is limited to the user's default site location. When
            // SearchAllSites is true, OwnerSiteId is null and no site is set.
            if (!_searchAllSites)
            {
                Filter.OwnerSiteId = AuthorizationService.DefaultSiteLocationId;
            }
            else
            {
                Filter.OwnerSiteId = null;
            }

            // The flag is inverted: excluding archived packs means inactive ones are not included.
            Filter.IncludeInActive = !_excludeArchivedPacks;
            Filter.IncludePreviousPackVersions = true;

            DataService.DispatchRequest<SearchPackItemHistoryLookUpRequest, PackItemHistorySearchResponse>(
                new SearchPackItemHistoryLookUpRequest { EntityFilter = Filter },
                response =>
                {
                    // The results are handed to the callback before the empty check, so the list
                    // is updated before any notice appears.
                    callback(response);

                    if (response.Entities.Count == 0)
                    {
                        // For example, with archived packs excluded and one site, the message
                        // reads "There are no active Items linked to this Stock item at this
                        // site". The spaces in these fragments produce the single spaces around
                        // each word.
                        string activeDescription = ExcludeArchivedPacks ? " active " : " ";
                        string siteDescription = SearchAllSites ? " at any site" : " at this site";

                        RaiseNotificationRequest(StockDescriptionLabel, string.Format("There are no{0}Items linked to this Stock item{1}", activeDescription, siteDescription));
                    }

                });
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            var id = GetIdFromContext(navigationContext);
            _stockId = id.HasValue ? id.GetValueOrDefault() : Guid.Empty;
            // The label combines the StockCode and StockName parameters as "STOCK CODE: code
            // (name)".
            StockDescriptionLabel = "STOCK CODE: " + navigationContext.Parameters["StockCode"] + "   (" + navigationContext.Parameters["StockName"] + ")";
            // The fields are set directly instead of through the setters, so this reset starts no
            // searches. The two RaisePropertyChanged calls then refresh the bound toggles.
            _searchAllSites = false;
            _excludeArchivedPacks = false;
            RaisePropertyChanged(() => ExcludeArchivedPacks);
            RaisePropertyChanged(() => SearchAllSites);
            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion
    }
}
