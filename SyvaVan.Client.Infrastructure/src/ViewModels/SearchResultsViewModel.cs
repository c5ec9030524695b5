using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A list screen: a filter, the results of searching with it, the selected result(s), and the
    /// deactivate (remove) and activate (restore) actions on the selection. Navigating here builds
    /// the default filter when there is none (or always, with ClearFilterOnNavigateToView), runs
    /// InitViewData and searches when PerformInitialSearch is true. The filter popup publishes the
    /// edited filter through FilterChangedEvent, which reaches OnFilterChanged while the screen is
    /// active; coming back from a popup searches again when RefreshWhenNavigatedBackToView is true.
    /// </summary>
    public abstract class SearchResultsViewModel<TFilter, TResult> : NavigationAwareViewModel, ISearchResultsViewModel<TFilter, TResult>
        where TFilter : FilterTransferObject, new()
        where TResult : class, ITransferObject
    {
        private readonly DelegateCommand _searchCommand;
        private readonly DelegateCommand _deactivateCommand;
        private readonly DelegateCommand _activateCommand;
        private TFilter _filter;
        private bool _isFilterInitialised;
        private ObservableCollection<TResult> _results;
        private TResult _selectedResult;
        private IEnumerable<TResult> _selectedResults;
        private int _totalNumberOfRecords;
        private int _totalNumberOfPages;

        protected SearchResultsViewModel()
        {
            _searchCommand = new DelegateCommand(Search);
            _deactivateCommand = new DelegateCommand(Deactivate, CanDeactivate);
            _activateCommand = new DelegateCommand(Activate, CanActivate);
            _results = new ObservableCollection<TResult>();
            _selectedResults = new List<TResult>();
        }

        public abstract string Title { get; }

        #region Filter

        /// <summary>
        /// The filter the search sends. Reading it before any filter has been set gives a new
        /// default filter, so subclasses can fill in values (an id from the navigation, say)
        /// before calling base.OnNavigatedToView. That filter is then the one CreateDefaultFilter
        /// hands on at the first navigation.
        /// </summary>
        public TFilter Filter
        {
            get
            {
                if (_filter == null)
                {
                    _filter = new TFilter { IsDefaultFilter = true };
                }

                return _filter;
            }
            protected set
            {
                _filter = value;
                _isFilterInitialised = value != null;
                RaisePropertyChanged(() => Filter);
                RaisePropertyChanged(() => PageNumber);
            }
        }

        /// <summary>
        /// The page of results the filter asks for.
        /// </summary>
        public int PageNumber
        {
            get { return Filter.PageNumber; }
            set
            {
                if (Filter.PageNumber != value)
                {
                    Filter.PageNumber = value;
                    RaisePropertyChanged(() => PageNumber);
                }
            }
        }

        /// <summary>
        /// The event the filter popup publishes its filter through.
        /// </summary>
        public virtual CompositePresentationEvent<TFilter> FilterChangedEvent
        {
            get { return EventAggregator.GetEvent<CompositePresentationEvent<TFilter>>(); }
        }

        /// <summary>
        /// Builds a new default filter, makes it Filter, then passes it to callback. Overrides set
        /// their defaults on it before calling callback, or on Filter once this base has returned.
        /// </summary>
        protected virtual void CreateDefaultFilter(Action<TFilter> callback)
        {
            // At the first navigation the filter read (and possibly filled in) by the subclass is
            // kept; afterwards every call starts from a new filter.
            var filter = !_isFilterInitialised && _filter != null
                ? _filter
                : new TFilter { IsDefaultFilter = true };
            Filter = filter;
            callback(filter);
        }

        /// <summary>
        /// Takes the filter published by the filter popup.
        /// </summary>
        public virtual void OnFilterChanged(TFilter filter)
        {
            Filter = filter;
        }

        public virtual bool PerformInitialSearch
        {
            get { return true; }
        }

        public virtual bool ClearFilterOnNavigateToView
        {
            get { return false; }
        }

        public virtual bool RefreshWhenNavigatedBackToView
        {
            get { return false; }
        }

        #endregion

        #region Results and selection

        public virtual ObservableCollection<TResult> Results
        {
            get { return _results; }
            set
            {
                _results = value;
                RaisePropertyChanged(() => Results);
            }
        }

        public TResult SelectedResult
        {
            get { return _selectedResult; }
            set
            {
                if (!ReferenceEquals(_selectedResult, value))
                {
                    _selectedResult = value;
                    RaisePropertyChanged(() => SelectedResult);
                    OnSelectedResultChanged();
                }
            }
        }

        /// <summary>
        /// Every selected result of a multi-select list (see SetSelectedResults).
        /// </summary>
        public IEnumerable<TResult> SelectedResults
        {
            get { return _selectedResults; }
            set
            {
                _selectedResults = value ?? new List<TResult>();
                RaisePropertyChanged(() => SelectedResults);
            }
        }

        /// <summary>
        /// Takes a list control's selected items; the results among them become SelectedResults.
        /// </summary>
        public void SetSelectedResults(IEnumerable selection)
        {
            SelectedResults = selection == null ? new List<TResult>() : selection.OfType<TResult>().ToList();
            OnSelectedResultChanged();
        }

        /// <summary>
        /// The selection changed; the activate and deactivate commands are re-evaluated.
        /// </summary>
        protected virtual void OnSelectedResultChanged()
        {
            _deactivateCommand.RaiseCanExecuteChanged();
            _activateCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Search

        public ICommand SearchCommand
        {
            get { return _searchCommand; }
        }

        /// <summary>
        /// Sends the search request for Filter and shows what comes back.
        /// </summary>
        protected virtual void Search()
        {
            DispatchSearchRequest(OnSearchResponse);
        }

        /// <summary>
        /// Sends the request for Filter; callback receives the response.
        /// </summary>
        protected virtual void DispatchSearchRequest(Action<SearchEntityResponse<TResult>> callback)
        {
        }

        private void OnSearchResponse(SearchEntityResponse<TResult> response)
        {
            Results = new ObservableCollection<TResult>(response == null || response.Entities == null ? new List<TResult>() : response.Entities);
            TotalNumberOfRecords = response == null ? 0 : response.TotalNumberOfRecords;
            TotalNumberOfPages = response == null ? 0 : response.TotalNumberOfPages;
            AfterResultsSet();
        }

        /// <summary>
        /// The number of records the last search found, over all pages.
        /// </summary>
        public int TotalNumberOfRecords
        {
            get { return _totalNumberOfRecords; }
            protected set
            {
                _totalNumberOfRecords = value;
                RaisePropertyChanged(() => TotalNumberOfRecords);
            }
        }

        /// <summary>
        /// The number of pages the last search found.
        /// </summary>
        public int TotalNumberOfPages
        {
            get { return _totalNumberOfPages; }
            protected set
            {
                _totalNumberOfPages = value;
                RaisePropertyChanged(() => TotalNumberOfPages);
            }
        }

        /// <summary>
        /// Runs once new results are in Results.
        /// </summary>
        protected virtual void AfterResultsSet()
        {
            _deactivateCommand.RaiseCanExecuteChanged();
            _activateCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Deactivate and activate

        public ICommand DeactivateCommand
        {
            get { return _deactivateCommand; }
        }

        public ICommand ActivateCommand
        {
            get { return _activateCommand; }
        }

        protected virtual bool CanDeactivate()
        {
            return false;
        }

        protected virtual bool CanActivate()
        {
            return false;
        }

        protected virtual string DeactivateConfirmMessage
        {
            get { return "Are you sure you wish to remove the selected record?"; }
        }

        protected virtual string ActivateConfirmMessage
        {
            get { return "Are you sure you wish to restore the selected record?"; }
        }

        private void Deactivate()
        {
            if (!CanDeactivate())
            {
                throw new InvalidOperationException();
            }

            RaiseDeactivateConfirmation(confirmed =>
            {
                if (confirmed)
                {
                    DispatchDeactivateRequest();
                }
            });
        }

        /// <summary>
        /// Asks the user to confirm the deactivation; callback receives the answer.
        /// </summary>
        protected virtual void RaiseDeactivateConfirmation(Action<bool> callback)
        {
            RaiseConfirmInteractionRequest("Remove?", DeactivateConfirmMessage, callback);
        }

        /// <summary>
        /// Sends the deactivation of the selection; the response goes to
        /// OnDispatchedDeactivateRequest.
        /// </summary>
        protected virtual void DispatchDeactivateRequest()
        {
        }

        /// <summary>
        /// The deactivation was done; the list is searched again.
        /// </summary>
        protected virtual void OnDispatchedDeactivateRequest(EmptyResponse response)
        {
            Search();
        }

        private void Activate()
        {
            if (!CanActivate())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Restore?", ActivateConfirmMessage, confirmed =>
            {
                if (confirmed)
                {
                    DispatchActivateRequest(OnDispatchedActivateRequest);
                }
            });
        }

        /// <summary>
        /// Sends the activation of the selection, then calls callback with the response.
        /// </summary>
        protected virtual void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
        }

        private void OnDispatchedActivateRequest(EmptyResponse response)
        {
            Search();
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Builds the default filter when needed, then runs InitViewData, searches when
        /// PerformInitialSearch is true, and calls callback.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Action continueNavigation = () => base.OnNavigatedToView(navigationContext, () =>
            {
                if (PerformInitialSearch)
                {
                    Search();
                }

                if (callback != null)
                {
                    callback();
                }
            });

            if (!_isFilterInitialised || ClearFilterOnNavigateToView)
            {
                // Overrides may set their defaults on Filter after base.CreateDefaultFilter has
                // called back, so a filter handed back at once is searched with only once
                // CreateDefaultFilter has returned; one handed back later (after a load) at once.
                var returned = false;
                var created = false;
                CreateDefaultFilter(filter =>
                {
                    Filter = filter;
                    created = true;
                    if (returned)
                    {
                        continueNavigation();
                    }
                });
                returned = true;
                if (created)
                {
                    continueNavigation();
                }
            }
            else
            {
                continueNavigation();
            }
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            if (RefreshWhenNavigatedBackToView)
            {
                Search();
            }
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            FilterChangedEvent.Subscribe(OnFilterChanged);
        }

        protected override void OnViewDeactivated()
        {
            FilterChangedEvent.Unsubscribe(OnFilterChanged);
            base.OnViewDeactivated();
        }

        #endregion
    }
}
