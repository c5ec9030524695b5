/*
 * Shows pack search results for set checking and opens a chosen pack in the set-checking view.
 * CreateDefaultFilter builds a status list, which grows when the AllowSetCheckOnClosedSets setting
 * is on, and sets the filter flags; no search runs until the user triggers LocateRecordCommand.
 * SearchText and the two flag properties write straight into Filter and mark the next search to
 * restart at page 1. After each search response, CheckResults either warns that nothing was found
 * or opens a single first-page hit directly. Opening a pack fetches it by id and, on success,
 * leaves this view for the set-checking popup.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Validation;
namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// View model for the search results of packs for set checking
    /// </summary>
    [Export(typeof(ISetCheckingSearchResultViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SetCheckingSearchResultViewModel : SearchResultsViewModel<SetCheckingPackFilterDTO, PackHeaderDTO>,
            ISetCheckingSearchResultViewModel
    {
        private DelegateCommand _locateItemCommand;
        private DelegateCommand _locateRecordCommand;
        private DelegateCommand _gridSelectCommand;

        /// <summary>
        /// Set by SearchText and the flag setters and consumed by LocateRecCommand, so only the
        /// first search after a filter change is forced back to page 1.
        /// </summary>
        private bool _resetSearchToFirstPage;
        /// <summary>
        /// Once a flag property has changed this stays true, since nothing in this class clears it,
        /// and it keeps LocateRecordCommand enabled even with an empty search box.
        /// </summary>
        private bool _filterChanged;
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SetCheckingSearchResultViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        [ImportingConstructor]
        public SetCheckingSearchResultViewModel(IEventAggregator eventAggregator)
        {
            // Running the search is gated by CanLocateRecord, and opening a pack by CanLocateItem.
            _locateRecordCommand = new DelegateCommand(LocateRecCommand, CanLocateRecord);
            _locateItemCommand = new DelegateCommand(OnLocateItemCommand, CanLocateItem);
            // The grid command has no can-execute check; a null selection is ignored before
            // OnLocateItemCommand is called.
            _gridSelectCommand = new DelegateCommand(() => { if (CanLocateItem()) OnLocateItemCommand(); });
        }

        #endregion

        #region Properties
        #region Override properties
        /// <summary>
        /// Gets the user friendly title for the view.
        /// </summary>
        public override string Title
        {
            get { return "Search Results"; }
        }
        #endregion
        /// <summary>
        /// Gets the command that opens the selected pack.
        /// </summary>
        public ICommand LocateItemCommand
        {
            get { return _locateItemCommand; }
        }

        /// <summary>
        /// Gets the command that runs the search.
        /// </summary>
        public ICommand LocateRecordCommand
        {
            get { return _locateRecordCommand; }
        }

        public ICommand GridSelectCommand
        {
            get
            {
                return _gridSelectCommand;
            }
        }

        /// <summary>
        /// Holds the text entered by the user at the search box
        /// </summary>
        public string SearchText
        {
            // Reads and writes the filter's QuickFind directly, so Filter must already exist when
            // the view binds to this property.
            get { return Filter.QuickFind;  }
            set
            {
                if (Filter.QuickFind != value)
                {
                    Filter.QuickFind = value;
                    RaisePropertyChanged(() => SearchText);
                    // The search command's enabled state depends on the text length, so it is
                    // re-evaluated on each edit.
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        /// <summary>
        /// Determines whether [can locate record].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can locate record]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanLocateRecord()
        {
            // Enabled when the text has at least two characters or any flag has changed. For
            // example, "a" alone gives false and "ab" gives true, but a single character is enough
            // once SearchAllSites has been toggled.
            return (Filter != null &&  Filter.QuickFind!=null && Filter.QuickFind.Length > 1) || _filterChanged;
        }

        /// <summary>
        /// Locates the rec command.
        /// </summary>
        private void LocateRecCommand()
        {
            if (!CanLocateRecord())
            {
                // Catches Execute calls made while the can-execute check would fail.
                throw new System.InvalidOperationException();
            }
            
            // When the filter changes, set back to page #1
            if (_resetSearchToFirstPage)
            {
                // The page is set on Filter directly, so the PageNumber property is notified by
                // hand.
                Filter.PageNumber = 1;
                RaisePropertyChanged(() => PageNumber);
                _resetSearchToFirstPage = false;
            }
            Search();
        }


        /// <summary>
        /// Gets or sets the exclude non-trackable.
        /// </summary>
        /// <value>The exclude non trackable.</value>
        public bool ExcludeNvalneNixable
        {
            // A null filter value reads as false.
            get { return Filter.ExcludeNvalneNixable ?? false; }
            set
            {
                // Nothing is written while the filter value is null. Old and new values are not
                // compared, so setting the same value still marks the filter changed and sends the
                // next search back to page 1.
                if (Filter.ExcludeNvalneNixable != null)
                {
                    _filterChanged = true;
                    Filter.ExcludeNvalneNixable = value;
                    RaisePropertyChanged(() => ExcludeNvalneNixable);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }

        public bool SearchAllSites
        {
            get { return Filter.SearchAllSites ?? false; }
            set
            {
                // Same rule as ExcludeNvalneNixable: a null filter value makes the setter a no-op,
                // and a change enables the search even without text.
                if (Filter.SearchAllSites != null)
                {
                    _filterChanged = true;
                    Filter.SearchAllSites = value;
                    RaisePropertyChanged(() => SearchAllSites);
                    _locateRecordCommand.RaiseCanExecuteChanged();
                    _resetSearchToFirstPage = true;
                }
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Determines whether this instance can locate item.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can locate item; otherwise, <c>false</c>.
        /// </returns>
        private bool CanLocateItem()
        {
            // Opening a pack needs a selected row; OnSelectedResultChanged re-evaluates this test
            // for the bound command.
            return (SelectedResult != null);
        }

        /// <summary>
        /// Loads the selected pack and opens it for set checking.
        /// </summary>
        private void OnLocateItemCommand()
        {
            if (!CanLocateItem())
            {
                throw new System.InvalidOperationException();
            }
            // Fetches the full pack for set checking, using the selected row's id.
            var request = new GetPackForSetCheckingRequest { EntityId = SelectedResult.Id };
            DataService.DispatchRequest<GetPackForSetCheckingRequest, PackResponse>(request, (response) =>
            {
                // Only a successful response leaves this view and opens WashAreaSetCheckingView in
                // the popup region with the returned pack. After a failed response the results
                // stay open and nothing else happens here.
                if (response.IsSuccess)
                {
                    GoBack();
                    NavigateToView(RegionNames.PopupRegion, RegionViewNames.WashAreaSetCheckingView, null, response.Entity);
                }
            });
        }
        #endregion

        /// <summary>
        /// Checks the results.
        /// </summary>
        private void CheckResults()
        {
            // Runs after every search response. With no results, a notification quotes the search
            // text; once it is closed, SearchText is cleared, which also schedules a page reset
            // and re-evaluates the search command.
            if (Results == null || Results.Count == 0)
            {
                RaiseNotificationRequest("Search", string.Format("The search of '{0}' could not find any items at the correct position", Filter.QuickFind),
                    () =>
                    {
                        SearchText = null;
                    });
            }
            else if (Results.Count == 1 && Filter.PageNumber <= 1)
            {
                SelectedResult=Results.First();
                OnLocateItemCommand();
            }
        }
        /// <summary>
        /// Determines if the initial search should be performed.
        /// </summary>
        public override bool PerformInitialSearch
        {
            // No search runs when the view opens; the user must start one.
            get { return false; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void CreateDefaultFilter(Action<SetCheckingPackFilterDTO> callback)
        {
            // Filter is dereferenced right after the base call, so it must be non-null once that
            // call returns.
            base.CreateDefaultFilter(callback);
            // Packs in these 28 statuses can always be found for set checking.
            IList<TrackedEntityStatusEnum> list = new List<TrackedEntityStatusEnum>();
            list.Add(TrackedEntityStatusEnum.Exchange);
            list.Add(TrackedEntityStatusEnum.OnLoan);
            list.Add(TrackedEntityStatusEnum.Bank);
            list.Add(TrackedEntityStatusEnum.Repair);
            list.Add(TrackedEntityStatusEnum.RepairReturn);
            list.Add(TrackedEntityStatusEnum.Decontamination);
            list.Add(TrackedEntityStatusEnum.DecontaminationReturn);
            list.Add(TrackedEntityStatusEnum.Sterilisation);
            list.Add(TrackedEntityStatusEnum.SterilisationReturn);
            list.Add(TrackedEntityStatusEnum.Substandard);
            list.Add(TrackedEntityStatusEnum.DontKnow);
            list.Add(TrackedEntityStatusEnum.HospitalExchange);
            list.Add(TrackedEntityStatusEnum.ExternalCssd);
            list.Add(TrackedEntityStatusEnum.ExternalCssdReturn);
            list.Add(TrackedEntityStatusEnum.ExternalSterilization);
            list.Add(TrackedEntityStatusEnum.ExternalSterilizationReturn);
            list.Add(TrackedEntityStatusEnum.EventRegister);
            list.Add(TrackedEntityStatusEnum.DecontaminationReceiving);
            list.Add(TrackedEntityStatusEnum.SterilisationReceiving);
            list.Add(TrackedEntityStatusEnum.DecontaminationReceivingReturn);
            list.Add(TrackedEntityStatusEnum.SterilisationReceivingReturn);
            list.Add(TrackedEntityStatusEnum.IssueAudit);
            list.Add(TrackedEntityStatusEnum.CartProcess);
            list.Add(TrackedEntityStatusEnum.CartProcessReturn);
            list.Add(TrackedEntityStatusEnum.LoadCheckArea);
            list.Add(TrackedEntityStatusEnum.LoadCheckAreaReturn);
            list.Add(TrackedEntityStatusEnum.RfidReader);
            list.Add(TrackedEntityStatusEnum.EventFlow);
            // With AllowSetCheckOnClosedSets on, 49 more statuses are added, including CheckedIn
            // and ClosedSet, for 77 in all.
            if (SettingService.GetBooleanSetting(SettingEnum.AllowSetCheckOnClosedSets))
            {
                list.Add(TrackedEntityStatusEnum.CheckedIn);
                list.Add(TrackedEntityStatusEnum.Picking);
                list.Add(TrackedEntityStatusEnum.PickingReturn);
                list.Add(TrackedEntityStatusEnum.EventLoad);
                list.Add(TrackedEntityStatusEnum.EventLoadReturn);
                list.Add(TrackedEntityStatusEnum.EventDeliver);
                list.Add(TrackedEntityStatusEnum.EventDeliverReturn);
                list.Add(TrackedEntityStatusEnum.EventReceive);
                list.Add(TrackedEntityStatusEnum.EventReceiveReturn);
                list.Add(TrackedEntityStatusEnum.ScheduledTheatre);
                list.Add(TrackedEntityStatusEnum.ScheduledTheatreReturn);
                list.Add(TrackedEntityStatusEnum.TheaterIssue);
                list.Add(TrackedEntityStatusEnum.TheaterIssueReturn);
                list.Add(TrackedEntityStatusEnum.TheaterWashIn);
                list.Add(TrackedEntityStatusEnum.TheatreWashInReturn);
                list.Add(TrackedEntityStatusEnum.FinalWash);
                list.Add(TrackedEntityStatusEnum.FinalWashReturn);
                list.Add(TrackedEntityStatusEnum.Recycle);
                list.Add(TrackedEntityStatusEnum.Assembly);
                list.Add(TrackedEntityStatusEnum.AssemblyReturn);
                list.Add(TrackedEntityStatusEnum.QuarantineClean);
                list.Add(TrackedEntityStatusEnum.QuarantineDirty);
                list.Add(TrackedEntityStatusEnum.MaintenanceInProgress);
                list.Add(TrackedEntityStatusEnum.MaintenanceInProgressReturn);
                list.Add(TrackedEntityStatusEnum.ExternalCssdTransferDocket);
                list.Add(TrackedEntityStatusEnum.ExternalCssdTransferDocketReturn);
                list.Add(TrackedEntityStatusEnum.ExternalCssdReceivingIn);
                list.Add(TrackedEntityStatusEnum.ExternalCssdReceivingInReturn);
                list.Add(TrackedEntityStatusEnum.ExternalCssdReceivingOut);
                list.Add(TrackedEntityStatusEnum.ExternalCssdReceivingOutReturn);
                list.Add(TrackedEntityStatusEnum.LoanedOut);
                list.Add(TrackedEntityStatusEnum.LoanedOutReturn);
                list.Add(TrackedEntityStatusEnum.LoanedIn);
                list.Add(TrackedEntityStatusEnum.LoanedInReturn);
                list.Add(TrackedEntityStatusEnum.ExternalSterilizationErp);
                list.Add(TrackedEntityStatusEnum.ExternalSterilizationErpReturn);
                list.Add(TrackedEntityStatusEnum.ExternalSterilizationStore);
                list.Add(TrackedEntityStatusEnum.ExternalSterilizationStoreReturn);
                list.Add(TrackedEntityStatusEnum.ClosedSet);
                list.Add(TrackedEntityStatusEnum.QuarantinePending);
                list.Add(TrackedEntityStatusEnum.QuarantinePendingReturn);
                list.Add(TrackedEntityStatusEnum.ExternalSterilizationWrapping);
                list.Add(TrackedEntityStatusEnum.ExternalSterilizationWrappingReturn);
                list.Add(TrackedEntityStatusEnum.TheaterTrolleyDrop);
                list.Add(TrackedEntityStatusEnum.TheaterTrolleyDropReturn);
                list.Add(TrackedEntityStatusEnum.Unknown);
                list.Add(TrackedEntityStatusEnum.InTransit);
                list.Add(TrackedEntityStatusEnum.WarehouseInTransit);
                list.Add(TrackedEntityStatusEnum.QualityAssurance);
            }
            // The flags are set to non-null values here, and this is what lets the
            // ExcludeNvalneNixable and SearchAllSites setters accept changes.
            Filter.PackStatus = list.ToArray();
            Filter.IsTrackable = true;
            Filter.ExcludeNvalneNixable = false;
            Filter.SearchAllSites = false;
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
            // The whole current filter, including the page number and QuickFind, is sent with the
            // request.
            DataService.DispatchRequest<SearchSetCheckingPackRequest, PackSearchResponse>(new SearchSetCheckingPackRequest { EntityFilter = Filter },
                response =>
                {
                    // CheckResults runs only after the base callback has received the response, so
                    // it reads Results as they stand after that callback.
                    callback(response);
                    CheckResults();
                }
            );
        }


        #region Overrides

        /// <summary>
        /// Called when the selected result changes
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Keeps LocateItemCommand's enabled state in step with the selection.
            _locateItemCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
