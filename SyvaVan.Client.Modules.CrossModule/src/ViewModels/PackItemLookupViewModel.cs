/*
 * Searches pack items for the pack detail passed in through the region context, shows them in a
 * list that can be narrowed by a description prefix, and hands the chosen item back. On navigation
 * the region context is stored in scanfilter before the base handling runs. Each search then
 * copies its PackDetailId into Filter and asks only for items that require GIAI. When the response
 * arrives, the base callback runs first and then a new ListCollectionView is wrapped around
 * Results. Choosing an item, by the scan command or from the grid, navigates back and then
 * publishes the selected header on the event aggregator.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.Inventory;

#pragma warning disable 108

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive false lets the region discard this
    /// instance once it is navigated away from.
    /// </summary>
    [Export(typeof (IPackItemLookupViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackItemLookupViewModel : SearchResultsViewModel<PackItemFilterDTO, PackItemHeaderDTO>,
        IPackItemLookupViewModel
    {
        #region Fields

        /// <summary>
        /// Enabled only while a result is selected; OnSelectedResultChanged asks it to re-evaluate
        /// that.
        /// </summary>
        private DelegateCommand _scanPackItemCommand;
        /// <summary>
        /// Runs the same action as the scan command but has no CanExecute predicate, so it stays
        /// enabled; the action itself returns early when nothing is selected.
        /// </summary>
        private DelegateCommand _gridSelectCommand;	
        	/// <summary>
        	/// Holds the region context captured on navigation; only its PackDetailId is read,
        	/// copied into Filter on every search.
        	/// </summary>
        	PackItemFilterDTO scanfilter = new PackItemFilterDTO();

        /// <summary>
        /// Typed prefix; the empty start value matches every description, because StartsWith("") is
        /// true.
        /// </summary>
        private string _filterResults = string.Empty;
        /// <summary>
        /// Null until the first search response arrives, then rebuilt on each response.
        /// </summary>
        private ListCollectionView _filteredResultList;

        #endregion
        
        #region Constructors

        [ImportingConstructor]
        public PackItemLookupViewModel()
        {
            _scanPackItemCommand = new DelegateCommand(ScanSelectedPackItemCommand, CanScanSelectPackItem);
            _gridSelectCommand = new DelegateCommand(ScanSelectedPackItemCommand);		
        }

        #endregion

        #region Properties

        public override string Title
        {
            get
            {
                return "Item Content Lookup";
            }
        }

        public ICommand ScanPackItemCommand
        {
            get
            {
                return _scanPackItemCommand;
            }
        }

        public ICommand GridSelectCommand
        {
            get
            {
                return _gridSelectCommand;
            }
        }

        public string FilterResults
        {
            set
            {
                if (_filterResults != value)
                {
                    _filterResults = value;
                    // Assigning the predicate makes the view re-run it over every item, so the
                    // visible rows follow the new prefix.
                    _filteredResultList.Filter = FilterResultList;
                    RaisePropertyChanged(() => FilterResults);
                }
            }
            get { return _filterResults; }
        }

        public ListCollectionView FilteredResultList
        {
            set
            {
                _filteredResultList = value;
                RaisePropertyChanged(() => FilteredResultList);
            }
            get { return _filteredResultList; }
        }

        #endregion

        #region Methods

        private bool CanScanSelectPackItem()
        {
            return SelectedResult != null;
        }

        /// <summary>
        /// Navigates back first and only then publishes, so the handler of the published header
        /// runs after this view has been left.
        /// </summary>
        private void ScanSelectedPackItemCommand()
        {
            if (!CanScanSelectPackItem())
                return;

            var uriQuery = new UriQuery();
            GoBack();           
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderDTO>>().Publish(SelectedResult);
            
        }

        /// <summary>
        /// Case-insensitive prefix match on StockDescription with the typed text trimmed; for
        /// example " scis " keeps "Scissors Mayo" but not "Mayo Scissors". Items that are not
        /// PackItemHeaderDTO are hidden.
        /// </summary>
        private bool FilterResultList(object pobjCurrentRecord)
        {
            var headerDto = pobjCurrentRecord as PackItemHeaderDTO;
            return headerDto != null && headerDto.StockDescription.ToLower().StartsWith(FilterResults.Trim().ToLower());
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _scanPackItemCommand.RaiseCanExecuteChanged();
        }
        
        /// <summary>
        /// PackDetailId and ItemsRequireGIAI are overwritten on every search, so they cannot be
        /// changed through the shared Filter. The new view is built from Results after the base
        /// callback has run and starts without a predicate; FilterResults attaches one only when
        /// its value changes.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackItemHeaderDTO>> callback)
        {
            Filter.PackDetailId = scanfilter.PackDetailId;
            Filter.ItemsRequireGIAI = true;
            DataService.DispatchRequest(new SearchPackItemLookUpRequest { EntityFilter = Filter },
                (PackItemSearchResponse response) =>
                {
                    callback(response);
                    FilteredResultList = new ListCollectionView(Results);
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Stored before calling base so the value is in place for any search started from
            // there.
            scanfilter = navigationContext.NavigationService.Region.Context as PackItemFilterDTO;
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion
    }
}
