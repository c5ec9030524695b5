/*
 * Drives the archived pack search screen and restores selected packs. Every search goes through
 * DispatchSearchRequest, which forces the filter to archived packs only and to one loan type
 * chosen by the "FromFunction" navigation value. When the selection changes, the media library
 * command is re-evaluated and GetPackItems loads the items of a single selected pack into
 * PackItems. Restoring asks for a reason, checks the selected packs for active non-conformances,
 * and warns with a list of them before sending the recover request. A pack detail id passed on
 * navigation narrows the filter and starts a search at once; quick find drops that narrowing
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IArchivedPackManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ArchivedPackManagementViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>,
        IArchivedPackManagementViewModel
    {
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<PackItemDTO> _packItems;
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _mediaLibraryCommand;
        private readonly DelegateCommand _quickFindFilterCommand;
        private readonly DelegateCommand _clearQuickFilterCommand;
        private string _quickFindFilter;
        /// <summary>
        /// Read from the navigation context on every navigation; when present, the filter is
        /// narrowed to this single pack detail.
        /// </summary>
        private Guid? _packDetailId;
        /// <summary>
        /// Raw "FromFunction" navigation value; only the exact, case-sensitive string "LoanKit"
        /// selects the loan kit view, and null or anything else means products.
        /// </summary>
        private string _fromFunction;
        [ImportingConstructor]
        public ArchivedPackManagementViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _packItems = new ObservableCollection<PackItemDTO>();
            _filterCommand = new DelegateCommand(FilterPack);
            _mediaLibraryCommand = new DelegateCommand(MediaLibrary, CanMediaLibrary);
            _quickFindFilterCommand = new DelegateCommand(QuickFilter);
            _clearQuickFilterCommand = new DelegateCommand(ClearQuickFilter);
        }
        public override string Title
        {
            get
            {
                return "Archived Items";
            }
        }
        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }
        public ICommand MediaLibraryCommand
        {
            get
            {
                return _mediaLibraryCommand;
            }
        }
        public ICommand QuickFindFilterCommand
        {
            get
            {
                return _quickFindFilterCommand;
            }
        }
        public ICommand ClearQuickFilterCommand
        {
            get
            {
                return _clearQuickFilterCommand;
            }
        }
        public bool IsLoanKitView
        {
            get
            {
                return _fromFunction == "LoanKit";
            }
        }
        /// <summary>
        /// Needs a current SelectedResult and exactly one selected row, so two selected rows give
        /// false; OnSelectedResultChanged re-evaluates it.
        /// </summary>
        private bool CanMediaLibrary()
        {
            return SelectedResult != null
                && SelectedResults.Count() == 1;
        }
        private void MediaLibrary()
        {
            // Guards direct calls made while the command would be disabled, so the popup is never
            // opened without a single pack id.
            if (!CanMediaLibrary())
            {
                throw new InvalidOperationException();
            }

            var parameters = new UriQuery();
            parameters.Add("id", SelectedResult.Id.ToString());

            // The popup gets the pack id as the "id" query value and receives no filter.
            NavigateToView("PopupRegion", "ImageDocumentAssistView", parameters, null);
        }
        private void FilterPack()
        {
            // Items and quick find text are cleared before the filter popup opens, so results from
            // the old criteria don't linger beside the new ones; the popup is given the current
            // Filter object.
            PackItems.Clear();
            ClearQuickFilter();
            NavigateToView("PopupRegion", "ArchivedPackFilterView", null, Filter);
        }
        public string QuickFindFilter
        {
            get
            {
                return _quickFindFilter;
            }
            set
            {
                // Notifies only on a real change; typing here does not search until QuickFilter
                // runs.
                if (_quickFindFilter != value)
                {
                    _quickFindFilter = value;
                    RaisePropertyChanged(() => QuickFindFilter);
                }
            }
        }
        private void QuickFilter()
        {
            // Copies the typed text into the shared Filter and resets to page 1, so a new quick
            // find never starts on a page beyond the new result count.
            Filter.QuickFind = _quickFindFilter;
            Filter.QuickFindCheckForLotNumber = false;
            Filter.PageNumber = 1;

            //a PackDetailIds filter (from the media library) is not part of the quick find
            //so we need to clear it
            Filter.PackDetailIds = null;


            // PageNumber is raised by hand because the page number was changed through Filter and
            // not through its own setter.
            base.RaisePropertyChanged(() => PageNumber);
            Search();
        }
        private void ClearQuickFilter()
        {
            // Clears both copies of the text, because they are only synced in QuickFilter;
            // clearing just the bound text would leave the old filter applied to the next search.
            QuickFindFilter = string.Empty;
            Filter.QuickFind = string.Empty;
            Filter.QuickFindCheckForLotNumber = false;
        }
        protected override bool CanActivate()
        {
            // Restoring needs at least one selected row and the RestoreArchivedItem permission.
            return SelectedResults != null
                && SelectedResults.Count() > 0
                && AuthorizationService.HasPermission(PermissionEnum.RestoreArchivedItem);
        }
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The restore reason is capped at 50 characters and starts empty.
            var quickTextDTO = new QuickTextDTO
                                   {
                                       UserPrompt = "Please enter the reason for restoring the Item(s)",
                                       MaxQuickTextLength = 50,
                                       QuickText = string.Empty
                                   };
            RaiseQuickTextRequest("Enter Reason", quickTextDTO, (confirmed, content) =>
                {
                    // When the prompt is cancelled nothing is dispatched and callback is never
                    // invoked.
                    if (confirmed)
                    {
                        // The ids are captured once and used for both the non-conformance check
                        // and the recover request, so both act on the same packs even if the
                        // selection changes while the requests are in flight.
                        var selectedIds = new List<Guid>();
                        foreach (var p in SelectedResults)
                        {
                            selectedIds.Add(p.Id);
                        }

                        DataService.DispatchRequest<GetActiveNonConformanceRequest, ActiveNonConformanceResponse>(
                            new GetActiveNonConformanceRequest
                                {
                                    PackIds = selectedIds
                                }, nonConformanceResponse =>
                            {
                                // if the pack(s) we're attempting to restore have any active NCs then warn the user before the restore operation continues
                                if (nonConformanceResponse.NonConformanceStatuses.Any(
                                    nc => nc.HasActiveNonConformance))
                                {
                                    var warningMessage =
                                        "Please be aware the following items have active non conformances";
                                    foreach (var item in nonConformanceResponse.NonConformanceStatuses.Where(nc => nc.HasActiveNonConformance))
                                    {
                                        // Each pass appends a newline and one warning, e.g.
                                        // heading, then "A", then "B" on separate lines, in the
                                        // order the response lists them.
                                        warningMessage = string.Format("{1}{0}{2}", Environment.NewLine,
                                                                        warningMessage,
                                                                        item.WarningMessage);
                                    }

                                    // The recover request is dispatched only from the
                                    // notification's callback, so the warning is raised before any
                                    // restore happens.
                                    RaiseNotificationRequest("Active Non-Conformance/s", warningMessage,
                                                         () => DataService.DispatchRequest<RecoverPackRequest, EmptyResponse>(
                                                             new RecoverPackRequest
                                                                 {
                                                                     EntityIdList = selectedIds,
                                                                     RecoverReason = content.QuickText
                                                                 }, (response) =>
                                                                 {
                                                                     callback.Invoke(response);
                                                                 }));
                                                                 
                                } 
                                else
                                {
                                    // With no active non-conformance, the restore is sent straight
                                    // away with the same ids and reason.
                                    DataService.DispatchRequest<RecoverPackRequest, EmptyResponse>(
                                        new RecoverPackRequest
                                            {
                                                EntityIdList = selectedIds,
                                                RecoverReason = content.QuickText
                                            }, (response) =>
                                            {
                                                callback.Invoke(response);
                                            });
                                }
                            });
                    }
                });
        }
        public ObservableCollection<PackItemDTO> PackItems
        {
            get
            {
                return _packItems;
            }
            set
            {
                if (_packItems != value)
                {
                    _packItems = value;
                    RaisePropertyChanged(() => PackItems);
                }
            }
        }
        /// <summary>
        /// Loads items only when one row is selected, and clears the list for zero or several
        /// selected rows.
        /// </summary>
        private void GetPackItems()
        {
            if(SelectedResults.Count() <= 1 && SelectedResult != null)
            {
                var requestedId = SelectedResult.Id;
                DataService.DispatchRequest<GetPackRequest, PackResponse>(
                    new GetPackRequest { EntityId = requestedId },
                    (PackResponse response) =>
                    {
                        // The response arrives later, so it is dropped if the selection moved to
                        // another pack or grew to several rows meanwhile; this keeps the list from
                        // showing the wrong pack's items.
                        if (SelectedResult == null || SelectedResult.Id != requestedId || SelectedResults.Count() > 1)
                        {
                            return;
                        }
                        PackItems.Clear();

                        foreach (PackItemDTO item in response.Entity.Items)
                        {
                            PackItems.Add(item);
                        }
                    });
            }
            else
            {
                PackItems.Clear();
            }
            // Raised in both branches; in the request branch the items arrive later and are
            // announced by the collection's own add notifications.
            RaisePropertyChanged(() => PackItems);
        }
        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// There is no search on first display; results appear only after a filter is chosen, a
        /// quick find is run, or a pack detail id arrives with navigation.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }
        protected override void OnSelectedResultChanged()
        {
            // The base handling runs first, so the command's can-execute check and the item load
            // see the updated selection.
            base.OnSelectedResultChanged();
            _mediaLibraryCommand.RaiseCanExecuteChanged();
            GetPackItems();
        }
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
            // Forced on every search, whatever the filter popup set.
            Filter.GetArchivedPacksOnly = true;

            if (IsLoanKitView)
            {
                // The filter holds exactly one loan type, so loan kits and products never appear
                // together.
                Filter.LoanPackTypes = new List<LoanTypeEnum>() {LoanTypeEnum.LoanKit};
            }
            else
            {
                Filter.LoanPackTypes = new List<LoanTypeEnum>() { LoanTypeEnum.Product };
            }

            // A null or empty site list means the search spans all sites.
            if (Filter.OwnerSiteIds == null || !Filter.OwnerSiteIds.Any())
            {
                Filter.SearchAllSites = true;
            }


            DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(
               new SearchPackRequest { EntityFilter = Filter },
               (response) =>
               {
                   callback.Invoke(response);
               });

        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Both values are read before any search runs, so the search below uses this
            // navigation's loan type and pack detail.
            _packDetailId = GetIdFromContext(navigationContext);
            _fromFunction = GetValueFromContext("FromFunction");

            // if a PackDetailId is passed then we also want to filter on this PackDetailId
            if (_packDetailId != null)
            {
                Filter.PackDetailIds = new List<Guid>() { _packDetailId.Value };
                // _fromFunction has already been read above, so this first search uses the loan
                // type of the current navigation.
                this.Search();
                
            }
            // _fromFunction may have changed with this navigation, so bindings on IsLoanKitView
            // are refreshed by hand.
            RaisePropertyChanged(() => this.IsLoanKitView);
        }
        public override CompositePresentationEvent<PackFilterDTO> FilterChangedEvent
        {
            // Filter changes for this screen travel on ArchiveFilterEvent, and each one reruns the
            // search through OnFilterChanged.
            get { return EventAggregator.GetEvent<ArchiveFilterEvent>(); }
        }
        public override void OnFilterChanged(PackFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            Search();
        }
        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();
        }
    }
}
