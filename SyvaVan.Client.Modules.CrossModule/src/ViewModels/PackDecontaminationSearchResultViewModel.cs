/*
 * Lists packs for the decontamination workflow. The user types a quick-find code, the locate
 * command runs a pack search narrowed by the active module, and a selected pack is passed on
 * either as an event or by opening the decontamination popup. SearchText writes straight into
 * Filter.QuickFind and flags that the next locate must start from page one. After each search
 * response, CheckResults either reports that nothing matched or, when exactly one pack comes back
 * on the first page, selects it and passes it on at once. The FromFunction value read on
 * navigation decides, for both selection and cancel, whether the result goes back through
 * PackDeconSearchEvent.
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
using FluentValidation;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Views;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IPackDecontaminationSearchResultViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackDecontaminationSearchResultViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IPackDecontaminationSearchResultViewModel
    {
        private readonly ISyncLookupsDataService _syncDataService;
        private readonly DelegateCommand _locateRecordCommand;
        private readonly DelegateCommand _doubleClickCommand;
        private readonly DelegateCommand _decontaminationCommand;
        /// <summary>
        /// Set whenever the quick-find text changes and cleared by LocateRecCommand. A new search
        /// term therefore restarts at page 1, while paging through an unchanged term keeps the
        /// current page.
        /// </summary>
        private bool _resetSearchToFirstPage;
        /// <summary>
        /// Holds the FromFunction navigation value. "DeconMultiAdd" makes selection and cancel
        /// publish PackDeconSearchEvent instead of opening the popup.
        /// </summary>
        private string _fromFunction;

        [ImportingConstructor]
        public PackDecontaminationSearchResultViewModel(
            ISyncLookupsDataService syncDataService)
        {
            _syncDataService = syncDataService;
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _decontaminationCommand = new DelegateCommand(DecontaminationComment, CanDecontaminationComment);
            // Like the decontamination command, this can only run while a row is selected.
            _doubleClickCommand = new DelegateCommand(DecontaminationComment, CanDecontaminationComment);
        }

        public ICommand DecontaminationCommand
        {
            get { return _decontaminationCommand; }
        }

        public ICommand DoubleClickCommand
        {
            get { return _doubleClickCommand; }
        }

        public override string Title
        {
            get
            {
                return "Search Results";
            }
        }

        public bool IsMultiSite
        {
            get { return this.AuthorizationService.IsMultiSite;}
        }

        public string SearchText
        {
            get
            {
                return Filter.QuickFind;
            }
            set
            {
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => this.SearchText);
                    // Locate availability depends on the quick-find length, so it is checked again
                    // on every change.
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        private bool CanDecontaminationComment()
        {
            return (SelectedResult != null);
        }

        /// <summary>
        /// Shared by the decontamination and double-click commands and by the single-match path in
        /// CheckResults. It leaves this view with GoBack before passing on the selected pack's Id.
        /// </summary>
        private void DecontaminationComment()
        {
            // The selected pack's Id is read below, so running with no selection is rejected.
            if (!CanDecontaminationComment())
                throw new InvalidOperationException();

            GoBack();

            // In multi-add mode the caller gets only the Id through the event. Otherwise the popup
            // also receives a lot number.
            if (_fromFunction == "DeconMultiAdd")
            {
                EventAggregator.GetEvent<PackDeconSearchEvent>().Publish(SelectedResult.Id);
            }
            else
            {
                var uriQuery = new UriQuery();

                uriQuery.Add("id", SelectedResult.Id.ToString());
                uriQuery.Add("LotNumber", GetLotNumber().ToString());

                NavigateToView("PopupRegion", "PackDecontaminationView", uriQuery);
            }
        }

        /// <summary>
        /// Splits a scanned quick-find value into a pack code and a trailing five-character lot.
        /// For example, "PK100012" has length 8, so endIndex is 3. The prefix "PK1" is compared
        /// with the selected pack's UniqueCode and GIAI, and on a match the suffix "00012" parses
        /// to lot 12.
        /// </summary>
        private int GetLotNumber()
        {
            if (this.Filter.QuickFind != null)
            {
                int lastFiveChars = 5;

                int endIndex = this.Filter.QuickFind.Length - lastFiveChars;
                // Text of five characters or fewer has no room for both a prefix and a lot suffix.
                if (endIndex > 0)
                {
                    var first = this.Filter.QuickFind.Substring(0, endIndex);
                    if (SelectedResult.UniqueCode == first || SelectedResult.GIAI == first)
                    {
                        var second = this.Filter.QuickFind.Substring(endIndex, lastFiveChars);
                        int result;
                        if (int.TryParse(second, out result))
                        {
                            return result;
                        }
                    }
                }
            }

            // Falls back to the pack's own lot when the text is null, too short, has a prefix
            // matching neither code, or ends in non-numeric characters.
            return SelectedResult.Lot;

        }

        public ICommand LocateRecordCommand
        {
            get
            {
                return _locateRecordCommand;
            }
        }




        /// <summary>
        /// Locate is enabled only once the quick-find text has two or more characters.
        /// </summary>
        private bool CanLocateRecord()
        {
            if (this.Filter != null && this.Filter.QuickFind != null && this.Filter.QuickFind.Length > 1)
            {
                return true;
            }
            return false;
        }

        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
                throw new System.InvalidOperationException();

            // Only a changed search term resets paging. PageNumber is raised so the bound page
            // display shows the reset.
            if (this._resetSearchToFirstPage)
            {
                this.Filter.PageNumber = 1;
                this.RaisePropertyChanged(() => this.PageNumber);
                this._resetSearchToFirstPage = false;
            }

            this.Search();
        }

        /// <summary>
        /// Called after every search response.
        /// </summary>
        private void CheckResults()
        {
            if (this.Results == null || this.Results.Count == 0)
            {
                this.RaiseNotificationRequest("Search", string.Format("The search of '{0}' could not find any items at the correct position", this.Filter.QuickFind));
            }
            else if (this.Results.Count == 1 && this.Filter.PageNumber <= 1)
            {
                this.SelectedResult = Results.First();
                DecontaminationComment();
                return;
            }
        }

        /// <summary>
        /// Returns false; in this view a search is started by the locate command.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false;}
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
            // Both flags are set on every request, whatever the module.
            Filter.QuickFindCheckForLotNumber = true;
            Filter.IsTemplate = false;

            // Only these three modules narrow the pack areas and site scope. For any other module
            // those filter fields keep whatever values they already hold.
            switch (this.AuthorizationService.ActiveModule)
            {
                case ModuleEnum.DutySupervisor:
                    this.Filter.PackAreasToInclude = new List<TrackedStatusAreaEnum> { TrackedStatusAreaEnum.Breakdown, TrackedStatusAreaEnum.CleaningPriorToDecon };
                    break;
                case ModuleEnum.StockControl:
                case ModuleEnum.QualityControl:
                    this.Filter.PackAreasToInclude = new List<TrackedStatusAreaEnum> { TrackedStatusAreaEnum.Breakdown, TrackedStatusAreaEnum.CleaningPriorToDecon };
                    // A workstation tied to a transfer point searches by the transfer points
                    // linked to it, with no owner-site limit. Otherwise the search is limited to
                    // the default site.
                    if (this.AuthorizationService.WorkstationTransferPointId.HasValue)
                    {
                        var transferPoints = this._syncDataService.GetAllTransferPointsAssocatedToWorkstationDisplayLevel(false).ToList();
                        this.Filter.DefaultTransferPointIds = transferPoints.Select(x => x.Id).ToList();
                        this.Filter.OwnerSiteIds = null;
                    }
                    else
                    {
                        this.Filter.DefaultTransferPointIds = null;
                        this.Filter.OwnerSiteIds = new List<Guid> { this.AuthorizationService.DefaultSiteLocationId };
                    }
                    break;
            }
            
         

            DataService.DispatchRequest(
                       new SearchPackRequest { EntityFilter = Filter },
                       (PackSearchResponse response) =>
                       {
                           // The callback is invoked before CheckResults, which reads Results and
                           // may select a pack and navigate away.
                           callback.Invoke(response);
                           this.CheckResults();
                           // Raise a null selection change
                           this.EventAggregator.GetEvent<CompositePresentationEvent<PackHeaderDTO>>().Publish(null);
                       });


        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Both selection-dependent commands are checked again whenever the selection changes.
            _decontaminationCommand.RaiseCanExecuteChanged();
            _doubleClickCommand.RaiseCanExecuteChanged();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read on every navigation, so the mode always follows the latest navigation
            // parameters.
            _fromFunction = this.GetValueFromContext("FromFunction");
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnCancelButtonSelected()
        {
            // Publishing null lets a multi-add listener receive the event even when no pack was
            // chosen.
            if (_fromFunction == "DeconMultiAdd")
            {
                this.EventAggregator.GetEvent<PackDeconSearchEvent>().Publish(null);
            }

            base.OnCancelButtonSelected();
        }

        public override bool ClearFilterOnNavigateToView 
        {
            get { return true;}
        }
    }
}
