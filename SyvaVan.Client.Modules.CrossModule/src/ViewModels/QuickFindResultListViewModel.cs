/*
 * Looks up packs by free text with LocatePackRequest and lets the operator open one. On navigation
 * it reads the ImageDocAssistFunction flag and the QuickFind text, then searches at once. Blank
 * text sends no request. A successful response replaces Results, using an empty list when none
 * come back, and preselects the result when there is exactly one. Select either goes back and
 * publishes the choice as a NewTraySelectedEvent, or opens LocateItemView in the popup region with
 * the result's record type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Opened as "QuickFindResultListView" by the common ribbon's Locate (after an operator scan
    /// when F56 asks for one), by image and document assist (ImageDocAssistFunction=true), by
    /// inventory management and by QuickFindView (QuickFind=the text to find). A quick find sends
    /// LocatePackRequest; the chosen result opens "LocateItemView", or, for image and document
    /// assist, goes back to it as a NewTraySelectedEvent.
    /// </summary>
    [Export(typeof(IQuickFindResultListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class QuickFindResultListViewModel : NavigationAwareViewModel, IQuickFindResultListViewModel
    {
        private readonly DelegateCommand _searchCommand;
        private readonly DelegateCommand _selectCommand;
        private bool _imageDocAssistFunction;
        private string _quickFind;
        /// <summary>
        /// Starts empty, so the view has a list to bind to before the first response arrives.
        /// </summary>
        private IList<LocatePackResultDTO> _results = new List<LocatePackResultDTO>();
        private LocatePackResultDTO _selectedResult;

        public QuickFindResultListViewModel()
        {
            _searchCommand = new DelegateCommand(Search, CanSearch);
            _selectCommand = new DelegateCommand(Select, CanSelect);
        }

        public string Title => "Locate";

        public string QuickFind
        {
            get { return _quickFind; }
            set
            {
                _quickFind = value;
                RaisePropertyChanged(() => QuickFind);
                // Every assignment, including one from navigation, re-evaluates whether Search can
                // run.
                _searchCommand.RaiseCanExecuteChanged();
            }
        }

        public IList<LocatePackResultDTO> Results
        {
            get { return _results; }
            private set
            {
                _results = value;
                RaisePropertyChanged(() => Results);
            }
        }

        public LocatePackResultDTO SelectedResult
        {
            get { return _selectedResult; }
            set
            {
                _selectedResult = value;
                RaisePropertyChanged(() => SelectedResult);
                // Each selection change, including the automatic one after a search, re-evaluates
                // Select.
                _selectCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand SearchCommand => _searchCommand;

        public ICommand SelectCommand => _selectCommand;

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A missing parameter and a false one both leave the flag off. Only true turns it on.
            _imageDocAssistFunction = GetValueFromContextBool("ImageDocAssistFunction") == true;
            QuickFind = GetValueFromContext("QuickFind");

            base.OnNavigatedToView(navigationContext, callback);

            // Searches only after the base class has handled navigation. Blank text makes Search
            // return without sending a request.
            Search();
        }

        private bool CanSearch()
        {
            return !string.IsNullOrWhiteSpace(QuickFind);
        }

        private void Search()
        {
            if (!CanSearch())
            {
                // Returns quietly instead of throwing, because navigation calls Search with
                // whatever text arrived.
                return;
            }

            DataService.DispatchRequest<LocatePackRequest, PackLocateResponse>(
                new LocatePackRequest { EntityFilter = new LocatePackFilterDTO { QuickFind = QuickFind } },
                response =>
                {
                    // A failed response leaves the previous results and selection as they were.
                    if (response.IsSuccess)
                    {
                        Results = response.Entities ?? new List<LocatePackResultDTO>();
                        // With exactly one hit, Select is enabled straight away. With zero hits or
                        // several, the selection is cleared and the operator must pick a row.
                        SelectedResult = Results.Count == 1 ? Results[0] : null;
                    }
                });
        }

        private bool CanSelect()
        {
            return SelectedResult != null;
        }

        private void Select()
        {
            if (!CanSelect())
            {
                return;
            }

            if (_imageDocAssistFunction)
            {
                // On this path no further screen opens, and the chosen result reaches the caller
                // only through the published event.
                var selected = SelectedResult;
                GoBack();
                EventAggregator.GetEvent<CompositePresentationEvent<NewTraySelectedEvent>>().Publish(new NewTraySelectedEvent { SelectedTray = selected });
                return;
            }

            // LocateItemView receives the record type in the query and the whole result as the
            // navigation parameter.
            var query = new UriQuery { { "LocateResultType", SelectedResult.RecordType.ToString() } };
            NavigateToView("PopupRegion", "LocateItemView", query, SelectedResult);
        }
    }
}
