/*
 * Finds packs for a missing-item workflow and opens the details of the chosen one.
 * LocateRecordCommand stamps the shared Filter and runs Search, whose request goes through
 * DispatchSearchRequest. CheckResults then reacts to what came back: it reports an empty result,
 * or opens a lone first-page hit at once. The text and checkbox setters edit that same Filter.
 * They mark the next locate to restart at page 1 and re-evaluate whether locating is allowed.
 * Opening a pack sends its id and a lot number to MissingPackDetailView in PopupRegion; the lot
 * number may be cut from the quick-find text.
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
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export( typeof( IMissingSearchResultViewModel ) )]
    [RegionMemberLifetime( KeepAlive = false )]
    internal class MissingSearchResultViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IMissingSearchResultViewModel
    {
        #region Fields
        private DelegateCommand _missingItemCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _gridSelectCommand;
        /// <summary>
        /// Set by any criteria change and consumed by the next locate, so a new search never starts
        /// on a stale page number.
        /// </summary>
        private bool _resetSearchToFirstPage;
        /// <summary>
        /// Once either checkbox is changed this stays true for the life of the view, which permits
        /// locating even with an empty search text.
        /// </summary>
        private bool _filterChanged;
        #endregion

        #region Constructors
        [ImportingConstructor]
        public MissingSearchResultViewModel( IEventAggregator eventAggregator )
        {
            _locateRecordCommand = new DelegateCommand( LocateRecCommand, CanLocateRecord );
            _missingItemCommand = new DelegateCommand( OnMissingItemCommand, CanMissingItemsCommand );
            // A grid selection opens the details only while a row is selected.
            _gridSelectCommand = new DelegateCommand( OnMissingItemCommand, CanMissingItemsCommand );
        }
        #endregion

        #region ISearchResultViewModel Members
        public override string Title
        {
            get { return "Search Results"; }
        }
        #endregion

        #region IMissingSearchResultViewModel Members
        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        public ICommand MissingItemCommand
        {
            get { return _missingItemCommand; }
        }

        public ICommand GridSelectCommand
        {
            get { return _gridSelectCommand; }
        }

        public string SearchText
        {
            get
            {
                return Filter.QuickFind;
            }

            set
            {
                if( Filter.QuickFind != value )
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged( () => SearchText );
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// The setter ignores writes while the filter value is still null. CreateDefaultFilter sets
        /// it to false, so the checkbox only takes effect once the default filter exists.
        /// </summary>
        public bool ExcludeNvalneNixable
        {
            get
            {
                return Filter.ExcludeNvalneNixable.GetValueOrDefault();
            }

            set
            {
                if( Filter.ExcludeNvalneNixable.HasValue )
                {
                    _filterChanged = true;
                    Filter.ExcludeNvalneNixable = value;
                    RaisePropertyChanged( () => ExcludeNvalneNixable );
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        public bool SearchAllSites
        {
            get
            {
                return Filter.SearchAllSites.GetValueOrDefault();
            }

            set
            {
                if( Filter.SearchAllSites.HasValue )
                {
                    _filterChanged = true;
                    Filter.SearchAllSites = value;
                    RaisePropertyChanged( () => SearchAllSites );
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Shared by both the details command and the grid-select command, so both are enabled only
        /// while a row is selected.
        /// </summary>
        private bool CanMissingItemsCommand()
        {
            return SelectedResult != null;
        }

        private void OnMissingItemCommand()
        {
            if( !CanMissingItemsCommand() )
            {
                throw new InvalidOperationException();
            }

            // GoBack runs before the query is built, and the query still reads SelectedResult and
            // Filter afterwards.
            GoBack();

            UriQuery q = new UriQuery();
            q.Add( "id", SelectedResult.Id.ToString() );
            q.Add( "LotNumber", GetLotNumber().ToString() );

            NavigateToView( "PopupRegion", "MissingPackDetailView", q );
        }

        /// <summary>
        /// Works out which lot to open. When lot checking is on and the quick-find text is longer
        /// than 5 characters, everything but the last 5 characters is compared with the selected
        /// pack's UniqueCode or GIAI. If either matches, the last 5 characters are parsed as the
        /// lot. For example, "ABC1200042" splits into "ABC12" and "00042", which gives lot 42 when
        /// "ABC12" matches. Any other case, or a suffix that is not an integer, falls back to the
        /// pack's own Lot.
        /// </summary>
        private int GetLotNumber()
        {
            int length = 5;

            if( !string.IsNullOrWhiteSpace( Filter.QuickFind ) )
            {
                if( Filter.QuickFindCheckForLotNumber.GetValueOrDefault() && Filter.QuickFind.Length > length )
                {
                    var fifteenDigitCharacterLength = Filter.QuickFind.Length;
                    string firstDigitsOfIfApplicable = Filter.QuickFind.Substring( 0, fifteenDigitCharacterLength - length );
                    if( SelectedResult.UniqueCode == firstDigitsOfIfApplicable || SelectedResult.GIAI == firstDigitsOfIfApplicable )
                    {
                        int foundLotNumber;
                        if( int.TryParse( Filter.QuickFind.Substring( fifteenDigitCharacterLength - length ), out foundLotNumber ) )
                        {
                            return foundLotNumber;
                        }
                    }
                }
            }

            return SelectedResult.Lot;
        }
        #endregion

        #region ISearch Members
        public ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }

        /// <summary>
        /// Locating needs at least two characters of quick-find text, or a checkbox change. For
        /// example, "A" alone is refused, while "AB" is accepted.
        /// </summary>
        private bool CanLocateRecord()
        {
            if( ( Filter != null && Filter.QuickFind != null && Filter.QuickFind.Length > 1 ) || _filterChanged )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Throws if invoked while not executable. The page resets to 1 only when criteria changed
        /// since the last locate, so plain paging keeps its page number. IsLoanedOut is forced to
        /// false on every search.
        /// </summary>
        private void LocateRecCommand()
        {
            if( !CanLocateRecord() )
            {
                throw new InvalidOperationException();
            }

            if( _resetSearchToFirstPage )
            {
                Filter.PageNumber = 1;
                RaisePropertyChanged( () => PageNumber );
                _resetSearchToFirstPage = false;
            }

            Filter.IsLoanedOut = false;
            Search();
        }

        /// <summary>
        /// Runs after every search response. No hits shows a notice and goes back once it is
        /// acknowledged. Exactly one hit selects it and opens its details, but only on the first
        /// page, so paging onto a page with one row does not jump away.
        /// </summary>
        private void CheckResults()
        {
            if( Results == null || Results.Count == 0 )
            {
                RaiseNotificationRequest( "Search", string.Format( "The search of '{0}' could not find any items at the correct position", Filter.QuickFind ),
                    () => GoBack() );
            }
            else
            {
                if( Results.Count == 1 && Filter.PageNumber <= 1 )
                {
                    SelectedResult = Results.First();
                    OnMissingItemCommand();
                }
            }
        }
        #endregion

        #region SearchViewModel Members
        /// <summary>
        /// Selection drives both commands' enabled state, so they must be re-queried whenever it
        /// changes.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            _missingItemCommand.RaiseCanExecuteChanged();
            _gridSelectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// No search runs when the view opens; the user must trigger LocateRecordCommand.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get
            {
                return false;
            }
        }

        public override void OnNavigatedToView( NavigationContext navigationContext, Action callback )
        {
            base.OnNavigatedToView( navigationContext, callback );
        }

        protected override void DispatchSearchRequest( Action<Common.Responses.SearchEntityResponse<PackHeaderDTO>> callback )
        {
            DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>( new SearchPackRequest()
            {
                EntityFilter = Filter
            },
            response =>
            {
                // The base callback is handed the response before CheckResults reads Results.
                callback( response );

                CheckResults();
            } );
        }

        /// <summary>
        /// Gives the nullable flags concrete values, which the checkbox setters require. It also
        /// turns lot-number detection on, which GetLotNumber relies on.
        /// </summary>
        protected override void CreateDefaultFilter( Action<PackFilterDTO> callback )
        {
            base.CreateDefaultFilter( filter =>
            {
                filter.ExcludeNvalneNixable = false;
                filter.SearchAllSites = false;
                filter.QuickFindCheckForLotNumber = true;
                filter.IsTemplate = false;

                callback( filter );
            } );
        }
        #endregion
    }
}
