/*
 * Lists the pack items linked to one stock item, which is passed in by id through navigation
 * together with a code and name used for the heading. On arrival the view stores the id, builds
 * the label and resets both toggles to off before the base navigation runs. Each toggle's setter
 * reruns the search. DispatchSearchRequest rebuilds the filter from the toggles and the id each
 * time and shows a notice when nothing comes back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    [Export(typeof(IStockAssociatedPackViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class StockAssociatedPackViewModel : SearchResultsViewModel<PackItemFilterDTO, PackItemHeaderDTO>, IStockAssociatedPackViewModel
    {
        /// <summary>
        /// Guid.Empty when navigation supplies no id.
        /// </summary>
        private Guid stockId;
        private string stockDescriptionLabel;
        private bool _excludeArchivedPacks;
        private bool _searchAllSites;
        private IList<PackItemHeaderDTO> _results;

        [ImportingConstructor]
        public StockAssociatedPackViewModel()
        {
        }

        public override string Title { get { return "Stock Links for current Site"; } }
        public bool IsMultiSite { get { return AuthorizationService.IsMultiSite; } }

        public string StockDescriptionLabel
        {
            get { return stockDescriptionLabel; }
            set
            {
                if (stockDescriptionLabel == value) return;
                stockDescriptionLabel = value;
                RaisePropertyChanged(() => StockDescriptionLabel);
            }
        }

        public bool ExcludeArchivedPacks
        {
            get { return _excludeArchivedPacks; }
            set
            {
                if (_excludeArchivedPacks == value) return;
                _excludeArchivedPacks = value;
                RaisePropertyChanged(() => ExcludeArchivedPacks);
                // Changing the toggle reruns the search at once with the new setting.
                Search();
            }
        }

        public bool SearchAllSites
        {
            get { return _searchAllSites; }
            set
            {
                if (_searchAllSites == value) return;
                _searchAllSites = value;
                RaisePropertyChanged(() => SearchAllSites);
                Search();
            }
        }

        protected override void OnSelectedResultChanged() { base.OnSelectedResultChanged(); }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackItemHeaderDTO>> callback)
        {
            // Always limited to normal line-type items linked to the current stock.
            Filter.StockId = stockId;
            Filter.LineType = PackItemLineTypeEnum.NORMAL;
            // Off restricts the search to the default site; on clears the site so the search is
            // not limited to one owner site.
            if (!_searchAllSites) Filter.OwnerSiteId = AuthorizationService.DefaultSiteLocationId;
            else Filter.OwnerSiteId = null;

            // Archived packs are included unless the exclude toggle is on.
            Filter.IncludeInActive = !_excludeArchivedPacks;

            DataService.DispatchRequest<SearchPackItemLookUpRequest, PackItemSearchResponse>(
                new SearchPackItemLookUpRequest() { EntityFilter = Filter },
                response =>
                {
                    // Results go to the base callback before the empty-result notice. With both
                    // toggles off the notice reads 'There are no Items linked to this Stock item
                    // at this site'; with both on it reads 'There are no active Items linked to
                    // this Stock item at any site'.
                    callback(response);
                    if (response.Entities.Count == 0)
                    {
                        var adverb = _excludeArchivedPacks ? " active " : " ";
                        var location = _searchAllSites ? " at any site" : " at this site";
                        RaiseNotificationRequest(StockDescriptionLabel, string.Format("There are no{0}Items linked to this Stock item{1}", adverb, location));
                    }
                });
        }

        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();
            // Keeps a reference to the results the base class has just set.
            _results = Results;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            stockId = GetIdFromContext(navigationContext) ?? Guid.Empty;
            // Heading built from the StockCode and StockName parameters, for example 'STOCK CODE:
            // A1   (Bolt)'.
            StockDescriptionLabel = "STOCK CODE: " + navigationContext.Parameters["StockCode"]
                                    + "   (" + navigationContext.Parameters["StockName"] + ")";

            // The fields are set directly so the setters' Search calls are skipped; the change
            // notices that follow refresh the bound controls.
            _searchAllSites = false;
            _excludeArchivedPacks = false;
            RaisePropertyChanged(() => ExcludeArchivedPacks);
            RaisePropertyChanged(() => SearchAllSites);

            base.OnNavigatedToView(navigationContext, callback);
        }
    }
}
