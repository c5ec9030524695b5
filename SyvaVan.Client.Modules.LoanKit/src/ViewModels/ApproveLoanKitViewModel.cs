/*
 * A Prism view model for the screen that approves loan kit sets. It searches packs, including
 * inactive ones, and lets the user attach a search result to the chosen entry of a loan kit that
 * arrives through the region context. Navigation must run first: it loads `_loanKit` and picks the
 * first entry into `SelectedLoanKit`, and every action reads both. Each action is enabled only
 * when the entry is unapproved, a result is selected and the user has the matching permission. The
 * action then calls the server, or opens a popup and waits for an event. The resulting pack
 * details are copied into `SelectedLoanKit`, after which `LoanKits` is re-raised so the list
 * redraws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Loan;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// MEF exports this under its interface. With KeepAlive false, Prism drops the view from its
    /// region once it is navigated away from, so each visit gets a fresh instance.
    /// </summary>
    [Export(typeof(IApproveLoanKitViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ApproveLoanKitViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, IApproveLoanKitViewModel
    {
        #region Declarations

        #region Fields

        /// <summary>
        /// The loan kit being approved. It is set only in OnNavigatedToView from the region context
        /// and is null before that, so the LoanKits getter and any action that reads
        /// TransferPointId rely on navigation having happened.
        /// </summary>
        private LoanKitFullDTO _loanKit;
        /// <summary>
        /// The loan kit entry that actions fill in. The two Update methods write pack details
        /// straight into this object.
        /// </summary>
        private LoanKitPackDTO _selectedLoanKit;
        /// <summary>
        /// Holds the items of the single selected search result. GetPackItems refills it in place
        /// rather than replacing it.
        /// </summary>
        private ObservableCollection<PackItemDTO> _packItems;
        private readonly DelegateCommand _duplicateCommand;
        private readonly DelegateCommand _restoreCommand;
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _clonePackCommand;
        private readonly DelegateCommand _selectExistingCommand;
        private readonly DelegateCommand _quickFindFilterCommand;
        private readonly DelegateCommand _clearQuickFilterCommand;
        private readonly DelegateCommand _filterCommand;
        /// <summary>
        /// Text bound to the quick find box. It only reaches Filter.QuickFind when QuickFilter
        /// runs.
        /// </summary>
        private string _quickFindFilter;

        #endregion

        #region ILookupsDataService Members

        public ILookupsDataService LookupsDataService { get; set; }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// MEF calls this parameterless constructor and sets the [Import] properties afterwards, so
        /// imports are not available here.
        /// </summary>
        [ImportingConstructor]
        public ApproveLoanKitViewModel()
        {
            // The five pack actions get CanExecute predicates, which are re-evaluated through
            // RaiseCanExecuteChanged. The three filter commands below have none and stay enabled.
            _restoreCommand = new DelegateCommand(Restore, CanRestore);
            _duplicateCommand = new DelegateCommand(Duplicate, CanDuplicate);
            _addCommand = new DelegateCommand(AddSet, CanAddSet);
            _clonePackCommand = new DelegateCommand(ClonePack, CanClonePack);
            _selectExistingCommand = new DelegateCommand(SelectExisting, CanSelectExisting);
            // Created up front so GetPackItems can Clear and Add without a null check.
            _packItems = new ObservableCollection<PackItemDTO>();
            _quickFindFilterCommand = new DelegateCommand(QuickFilter);
            _clearQuickFilterCommand = new DelegateCommand(ClearQuickFilter);
            _filterCommand = new DelegateCommand(FilterLoanKit);
        }

        #endregion

        #region Dependencies

        #region ICommonViewModel

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        #endregion

        #endregion

        #region Public methods

        public ICommand QuickFindFilterCommand
        {
            get { return _quickFindFilterCommand; }
        }

        public ICommand ClearQuickFilterCommand
        {
            get { return _clearQuickFilterCommand; }
        }

        public ICommand DuplicateCommand
        {
            get { return _duplicateCommand; }
        }

        public ICommand RestoreCommand
        {
            get { return _restoreCommand; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand ClonePackCommand
        {
            get { return _clonePackCommand; }
        }

        public ICommand SelectExistingCommand
        {
            get { return _selectExistingCommand; }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Each read builds a new collection from _loanKit.Packs, holding the same entry objects.
        /// Edits made to an entry therefore only show after RaisePropertyChanged for LoanKits makes
        /// the view read it again.
        /// </summary>
        public ObservableCollection<LoanKitPackDTO> LoanKits
        {
            get { return new ObservableCollection<LoanKitPackDTO>(_loanKit.Packs); }
            set
            {
                // The setter stores a list copy of the incoming collection as the kit's Packs and
                // notifies.
                if (_loanKit.Packs != value.ToList()) 
                {
                    _loanKit.Packs = value.ToList();
                    RaisePropertyChanged(() => LoanKits);
                }
            }
        }

        /// <summary>
        /// Every Can* predicate tests SelectedLoanKit, so a change of entry re-evaluates all five
        /// pack commands.
        /// </summary>
        public LoanKitPackDTO SelectedLoanKit
        {
            get { return _selectedLoanKit; }
            set
            {
                if (_selectedLoanKit != value)
                {
                    _selectedLoanKit = value;
                    CheckPackOptionButtons();
                    RaisePropertyChanged(() => SelectedLoanKit);
                }
            }
        }

        /// <summary>
        /// A new result set can change what is selected, so duplicate and restore availability is
        /// re-checked. The other commands are refreshed by OnSelectedResultChanged.
        /// </summary>
        public override ObservableCollection<PackHeaderDTO> Results
        {
            get { return base.Results; }
            set
            {
                base.Results = value;
                _duplicateCommand.RaiseCanExecuteChanged();
                _restoreCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<PackItemDTO> PackItems
        {
            get { return _packItems; }
            set
            {
                if (_packItems != value)
                {
                    _packItems = value;
                    RaisePropertyChanged(() => PackItems);
                }
            }
        }

        #endregion

        #region Protected properties

        public override string Title
        {
            get { return "Approve Loan Kit Sets"; }
        }

        /// <summary>
        /// No search runs when the view opens. Results first appear after a filter change or a
        /// quick find.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Fires when a new filter is applied, for example by the FilterInventoryView popup, and
        /// searches straight away with it.
        /// </summary>
        public override void OnFilterChanged(PackFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            Search();
        }

        /// <summary>
        /// IncludeInactive is forced on every request, whatever the filter popup set, because
        /// Restore only works on inactive results. The loan kit reference is requested so
        /// SelectExisting can read CurrentLoanKitReference.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
            // Add filter to say that we want to see all items, including decommissioned ones
            Filter.IncludeInactive = true;
            DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(
                new SearchPackRequest
                {
                    EntityFilter = Filter,
                    IncludeLoanKitReferenceInResponse = true
                },
                callback.Invoke
                );
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Selecting a result changes which actions apply and which items should be listed.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            CheckPackOptionButtons();
            GetPackItems();
        }

        /// <summary>
        /// Re-evaluates all five pack commands. It is called whenever SelectedLoanKit or
        /// SelectedResult changes.
        /// </summary>
        private void CheckPackOptionButtons()
        {
            _duplicateCommand.RaiseCanExecuteChanged();
            _restoreCommand.RaiseCanExecuteChanged();
            _selectExistingCommand.RaiseCanExecuteChanged();
            _clonePackCommand.RaiseCanExecuteChanged();
            _addCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returning from a popup re-checks Add, since the entry may have changed while the popup
        /// was open.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            _addCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// Items are loaded only when exactly one result is selected: the count is at most one and
        /// SelectedResult is non-null. With two results selected, or none, the list is emptied.
        /// </summary>
        private void GetPackItems()
        {
            if (SelectedResults.Count() <= 1 && SelectedResult != null)
            {
                DataService.DispatchRequest<GetPackRequest, PackResponse>(
                    new GetPackRequest { EntityId = SelectedResult.Id },
                    response =>
                    {
                        // The response replaces the contents of the existing collection, so bound
                        // views update through collection change notifications.
                        PackItems.Clear();
                        foreach (var i in response.Entity.Items)
                        {
                            PackItems.Add(i);
                        }
                    });
            }
            else
            {
                PackItems.Clear();
            }
            // Raised right after dispatching, whether or not the response has already filled the
            // list.
            RaisePropertyChanged(() => PackItems);
        }

        #endregion

        #region Navigation methods

        /// <summary>
        /// The region context must be a LoanKitFullDTO, or the cast throws. The first entry is
        /// selected automatically. A kit with no entries leaves SelectedLoanKit null, which
        /// disables every pack action.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            QuickFindFilter = String.Empty;
            _loanKit = (LoanKitFullDTO)navigationContext.NavigationService.Region.Context;
            SelectedLoanKit = _loanKit.Packs.FirstOrDefault();
            _addCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => LoanKits);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adding a new set needs an unapproved entry and the add permission. No search result is
        /// required.
        /// </summary>
        private bool CanAddSet()
        {
            return SelectedLoanKit != null &&
                   !SelectedLoanKit.IsApproved &&
                   AuthorizationService.HasPermission(PermissionEnum.InventoryPackInstrumentAdd);
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps a single handler even if Add is run several
        /// times. The new pack comes back through PackCreatedEvent to OnPackCreated. The entry's
        /// provisional description, and the kit's transfer point when it has one, are passed to the
        /// popup as query values.
        /// </summary>
        private void AddSet()
        {
            if (!CanAddSet()) return;

            EventAggregator.GetEvent<PackCreatedEvent>().Unsubscribe(OnPackCreated);
            EventAggregator.GetEvent<PackCreatedEvent>().Subscribe(OnPackCreated);

            var qry = new UriQuery();
            qry.Add("FromFunction", "ApproveLoanKit");
            qry.Add("Description", SelectedLoanKit.ProvisionalDescription);
            if (_loanKit.TransferPointId != null)
            {
                qry.Add("TransferPointId", _loanKit.TransferPointId.ToString());
            }
            NavigateToView("PopupRegion", "AddEditInventoryView", qry);
        }

        /// <summary>
        /// Only inactive results can be restored, and only into an unapproved entry.
        /// </summary>
        private bool CanRestore()
        {
            return SelectedResult != null &&
                   !SelectedResult.IsActive &&
                   SelectedLoanKit != null &&
                   !SelectedLoanKit.IsApproved &&
                   AuthorizationService.HasPermission(PermissionEnum.InventoryItemRestoreOrRecover);
        }

        /// <summary>
        /// An External loan type pack is restored without asking. Any other loan type first needs
        /// the user to confirm turning it into a loan item.
        /// </summary>
        private void Restore()
        {
            if (!CanRestore()) return;

            if (SelectedResult.LoanType == LoanTypeEnum.External)
            {
                RestorePack();
            }
            else
            {
                var msg = String.Format(
                    "This item has not previously been defined as a loan item.{0}" +
                    "{0}" +
                    "Do you want to restore the item as a loan item?",
                    Environment.NewLine
                    );
                RaiseConfirmInteractionRequest(
                    "Restore Item",
                    msg,
                    response =>
                    {
                        if (response)
                        {
                            RestorePack();
                        }
                    });
            }
        }

        /// <summary>
        /// The check is repeated because the confirmation callback can run after the selection has
        /// changed. The pack is recovered to the kit's transfer point. The entry is then updated
        /// from SelectedResult before Search replaces the results.
        /// </summary>
        private void RestorePack()
        {
            if (!CanRestore()) return;

            DataService.DispatchRequest<RecoverPackRequest, EmptyResponse>(
                new RecoverPackRequest
                {
                    EntityIdList = new List<Guid>() { SelectedResult.Id },
                    RecoverReason = "Loan Kit Pack - Restore",
                    NewTransferPointId = _loanKit.TransferPointId,
                    IsLoanKitPack = true
                },
                response =>
                {
                    UpdateSelectedLoanKitDetailsPackHeaderDTO(SelectedResult);
                    _addCommand.RaiseCanExecuteChanged();
                    Search();
                });
            
        }

        /// <summary>
        /// Unlike Restore and SelectExisting, Duplicate accepts a selected result whether it is
        /// active or not.
        /// </summary>
        private bool CanDuplicate()
        {
            return SelectedResult != null && 
                SelectedLoanKit != null && !SelectedLoanKit.IsApproved &&
                AuthorizationService.HasPermission(PermissionEnum.InventoryPackInstrumentDuplicate);
        }

        /// <summary>
        /// The duplicate popup reports the new pack ids through PackDuplicateEvent, handled by
        /// OnPackDuplicated.
        /// </summary>
        private void Duplicate()
        {
            if (!CanDuplicate()) return;

            EventAggregator.GetEvent<PackDuplicateEvent>().Unsubscribe(OnPackDuplicated);
            EventAggregator.GetEvent<PackDuplicateEvent>().Subscribe(OnPackDuplicated);

            var qry = new UriQuery();
            qry.Add("FromFunction", "ApproveLoanKit");
            qry.Add("id", SelectedResult.Id.ToString());
            if (_loanKit.TransferPointId != null)
            {
                qry.Add("TransferPointId", _loanKit.TransferPointId.ToString());
            }
            NavigateToView("PopupRegion", "DuplicateInventoryView", qry);
        }

        /// <summary>
        /// Clone uses the same permission as Add but also needs a selected result.
        /// </summary>
        private bool CanClonePack()
        {
            return SelectedResult != null &&
                   SelectedLoanKit != null && !SelectedLoanKit.IsApproved &&
                   AuthorizationService.HasPermission(PermissionEnum.InventoryPackInstrumentAdd);
        }

        /// <summary>
        /// This reuses the OnPackCreated path of Add. "ApproveLoanKitClone" tells the popup to
        /// start from an existing pack.
        /// </summary>
        private void ClonePack()
        {

            if(!CanClonePack()) return;

            EventAggregator.GetEvent<PackCreatedEvent>().Unsubscribe(OnPackCreated);
            EventAggregator.GetEvent<PackCreatedEvent>().Subscribe(OnPackCreated);

            var qry = new UriQuery();
            qry.Add("FromFunction", "ApproveLoanKitClone");
            // The selected header must be a PackDTO instance for this cast. Its PackId is sent,
            // whereas Duplicate sends the header Id.
            qry.Add("id", ((PackDTO)SelectedResult).PackId.ToString());
            if (_loanKit.TransferPointId != null)
            {
                qry.Add("TransferPointId", _loanKit.TransferPointId.ToString());
            }
            NavigateToView("PopupRegion", "AddEditInventoryView", qry);
        }

        /// <summary>
        /// Only active results can be taken over as existing items.
        /// </summary>
        private bool CanSelectExisting()
        {
            return SelectedLoanKit != null && 
                    !SelectedLoanKit.IsApproved &&  
                   SelectedResult != null &&
                   SelectedResult.IsActive &&
                   AuthorizationService.HasPermission(PermissionEnum.InventoryPackInstrumentAdd);
        }


        /// <summary>
        /// There are three outcomes. A result that already has a loan kit reference is only
        /// reported. A result with a current location, or with a parent of one of the listed types,
        /// is reported as in use. Anything else is offered for conversion with a confirmation.
        /// </summary>
        private void SelectExisting()
        {
            if (!CanSelectExisting()) return;

            var sb = new StringBuilder();

            if (!String.IsNullOrEmpty(SelectedResult.CurrentLoanKitReference))
            {
                sb.AppendFormat(
                    "The selected item is currently assigned to external loan reference {0}.{1}" +
                    "{1}",
                    SelectedResult.CurrentLoanKitReference,
                    Environment.NewLine
                    );
                sb.AppendFormat(
                    "As this is still in active use please review as it cannot be assigned to this loan kit.",
                    Environment.NewLine
                    );
                RaiseNotificationRequest("Existing Loan Item Selected", sb.ToString());
                return;
            }

            // Stays true unless a location or a blocking parent type is found. For example, a pack
            // with no location and a null ParentType gets the confirmation, while one whose parent
            // is a Trolley gets only the notice.
            var useItem = true;
            sb.AppendFormat(
                "The selected item is currently active and not marked as a loaned item.{0}" +
                "{0}",
                Environment.NewLine
                );
            if (SelectedResult.LastScanned.HasValue)
            {
                // The date is written as day, full month name and year.
                sb.AppendFormat(
                    "The last time this item was scanned was {0}.{1}",
                    SelectedResult.LastScanned.Value.ToString("dd MMMM yyyy"),
                    Environment.NewLine
                    );
            }
            sb.AppendFormat(
                "It's last position was {0}",
                SelectedResult.Position
                );
            if (!String.IsNullOrEmpty(SelectedResult.CurrentLocation))
            {
                sb.AppendFormat(
                    " at a location of {0}",
                    SelectedResult.CurrentLocation
                    );
                useItem = false;
            }
            // A null ParentType, or a type outside this list, leaves useItem unchanged.
            if (SelectedResult.ParentType != null)
            {
                switch (SelectedResult.ParentType.Value)
                {
                    case TrackedEntityTypeEnum.Container:
                    case TrackedEntityTypeEnum.Location:
                    case TrackedEntityTypeEnum.LoadCarrier:
                    case TrackedEntityTypeEnum.SterilantBatch:
                    case TrackedEntityTypeEnum.SterilantCarrier:
                    case TrackedEntityTypeEnum.Theatre:
                    case TrackedEntityTypeEnum.Tote:
                    case TrackedEntityTypeEnum.Transfer:
                    case TrackedEntityTypeEnum.Trolley:
                    case TrackedEntityTypeEnum.Van:
                        useItem = false;

                        break;
                }
            }
            if (useItem)
            {
                sb.AppendFormat(
                    "{0}{0}Please confirm you wish to convert this item to a loan kit item for your site.",
                    Environment.NewLine
                    );
                RaiseConfirmInteractionRequest("Existing Item Selected",sb.ToString(),response =>
                {
                    if (response)
                    {
                        SelectExistingConfirmed();
                    }
                });
            }
            else
            {
                sb.AppendFormat(
                    "{0}{0}As this is still in active use please review as it cannot be selected as a loan item at this time.",
                    Environment.NewLine
                    );
                RaiseNotificationRequest("Existing Item Selected", sb.ToString());
            }
        }

        /// <summary>
        /// Marks the pack as an external loan type by its PackId. Then, as in RestorePack, it
        /// copies the header into the entry and searches again.
        /// </summary>
        private void SelectExistingConfirmed()
        {
            DataService.DispatchRequest<SetPackAsExternalLoanTypeRequest, EmptyResponse>(
                new SetPackAsExternalLoanTypeRequest
                {
                    EntityId = SelectedResult.PackId
                },
                response =>
                {
                    UpdateSelectedLoanKitDetailsPackHeaderDTO(SelectedResult);
                    _addCommand.RaiseCanExecuteChanged();
                    Search();
                });
        }

        #endregion

        #region Public properties

        public string QuickFindFilter
        {
            get { return _quickFindFilter; }
            set
            {
                if (_quickFindFilter != value)
                {
                    _quickFindFilter = value;
                    RaisePropertyChanged(() => QuickFindFilter);
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The page number is reset to 1 because the earlier page may not exist in the narrower
        /// result set. PageNumber is raised so the pager shows the reset.
        /// </summary>
        private void QuickFilter()
        {
            Filter.QuickFind = _quickFindFilter;
            Filter.PageNumber = 1;
            // ReSharper disable ExplicitCallerInfoArgument
            RaisePropertyChanged(() => PageNumber);
            // ReSharper restore ExplicitCallerInfoArgument
            Search();
        }

        /// <summary>
        /// Clears both the box and the filter but does not search. The cleared text only takes
        /// effect on the next search.
        /// </summary>
        private void ClearQuickFilter()
        {
            QuickFindFilter = String.Empty;
            Filter.QuickFind = String.Empty;
        }

        /// <summary>
        /// Quick find is cleared first, so the search triggered when the popup returns a filter
        /// through OnFilterChanged carries no leftover quick text.
        /// </summary>
        private void FilterLoanKit()
        {
            ClearQuickFilter();
            NavigateToView("PopupRegion", "FilterInventoryView", null, Filter);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// A one-shot handler for a pack made by Add or Clone. It fills the entry from the new
        /// pack, then listens once for the next PackFullDTO save to refresh the instrument count.
        /// </summary>
        private void OnPackCreated(PackFullDTO pack)
        {
            EventAggregator.GetEvent<PackCreatedEvent>().Unsubscribe(OnPackCreated);
            UpdateSelectedLoanKitDetailPackFullDTO(pack);
            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Subscribe(OnPackSaved);
        }

        /// <summary>
        /// Also one-shot, and a null pack is ignored. Only Instrument lines are counted: a pack
        /// with three instrument lines and two other lines gives InstQty 3.
        /// </summary>
        private void OnPackSaved(PackFullDTO pack)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Unsubscribe(OnPackSaved);
            if (pack != null)
            {
                // Update instrument count on LoanKit
                SelectedLoanKit.InstQty = pack.Items.Count(i => i.LineType == PackItemLineTypeEnum.Instrument);
                RaisePropertyChanged(() => LoanKits);
            }
        }

        /// <summary>
        /// Only the first reported id is used. It is looked up by pack detail id, and the first
        /// returned pack whose Id differs from the current SelectedResult is taken, so the source
        /// pack is skipped. If none is found, the Update method receives null and changes nothing.
        /// </summary>
        private void OnPackDuplicated(List<Guid> packs)
        {
            EventAggregator.GetEvent<PackDuplicateEvent>().Unsubscribe(OnPackDuplicated);
            var filter = new PackFilterDTO
            {
                PackDetailIds = new List<Guid>
                {
                    packs.FirstOrDefault()
                }
            };

            DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(
                new SearchPackRequest { EntityFilter = filter },
                response =>
                {
                    UpdateSelectedLoanKitDetailsPackHeaderDTO(
                        response.Entities.FirstOrDefault(e => e.Id != SelectedResult.Id)
                        );
                    _addCommand.RaiseCanExecuteChanged();
                });
        }

        /// <summary>
        /// Copies search header fields into the selected entry, which is the same object held in
        /// _loanKit.Packs, then refreshes LoanKits. The pack's creation date becomes the entry's
        /// ApprovalDate. A null pack leaves the entry untouched.
        /// </summary>
        private void UpdateSelectedLoanKitDetailsPackHeaderDTO(PackHeaderDTO pack)
        {
            if (pack != null)
            {
                SelectedLoanKit.PackId = pack.Id;
                SelectedLoanKit.Description = pack.Description;
                SelectedLoanKit.Code = pack.UniqueCode;
                SelectedLoanKit.ApprovalDate = pack.CreationDate;
                SelectedLoanKit.InstQty = pack.InstrumentQuantity;
                SelectedLoanKit.GIAI = pack.GIAI;
                SelectedLoanKit.Type = pack.PackItemType;
                SelectedLoanKit.ImagesAssignedCount = pack.ImageAssignedCount;
                SelectedLoanKit.DocumentsAssignedCount = pack.DocumentAssignedCount;
                SelectedLoanKit.VideosAssignedCount = pack.VideoAssignedCount;
                RaisePropertyChanged(() => LoanKits);
            }
        }

        /// <summary>
        /// Same as the header version, except that InstQty is counted from the Instrument lines of
        /// the full pack, not taken from a stored total.
        /// </summary>
        private void UpdateSelectedLoanKitDetailPackFullDTO(PackFullDTO pack)
        {
            if (pack != null)
            {
                SelectedLoanKit.PackId = pack.PackId;
                SelectedLoanKit.Description = pack.Description;
                SelectedLoanKit.Code = pack.UniqueCode;
                SelectedLoanKit.ApprovalDate = pack.CreationDate;
                SelectedLoanKit.InstQty = pack.Items.Count(i => i.LineType == PackItemLineTypeEnum.Instrument);
                SelectedLoanKit.GIAI = pack.GIAI;
                SelectedLoanKit.Type = pack.PackItemType;
                SelectedLoanKit.ImagesAssignedCount = pack.ImageAssignedCount;
                SelectedLoanKit.DocumentsAssignedCount = pack.DocumentAssignedCount;
                SelectedLoanKit.VideosAssignedCount = pack.VideoAssignedCount;
                RaisePropertyChanged(() => LoanKits);
            }
        }

        #endregion
    }
}
