/*
 * Drives a screen that collects one or more packs and saves a Temporary or Permanent priority for
 * them. Navigation supplies the priority type and either one pack id or a list of ids. Their
 * details are fetched asynchronously and inserted at the top of PacksToAdd. More packs come from a
 * scanned code: the code runs a pack search, and depending on how many hits there are and what
 * priority they already have, the pack is added, the user is told why not, or a search popup
 * opens. That popup sends its chosen ids back through PackPrioritySearchEvent. Save copies the
 * listed pack ids into the model and dispatches one save request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported to MEF under the interface; with KeepAlive false, Prism removes the view from its
    /// region once it is deactivated.
    /// </summary>
    [Export(typeof (IPackPriorityAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackPriorityAddViewModel : AddEditViewModel<PackPriorityFullDTO>, IPackPriorityAddViewModel
    {
        #region Fields

        private DelegateCommand _addMorePacksCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _locatePackCommand;
        private DelegateCommand _closeCommand;
        
        /// <summary>
        /// Used only to load the transfer point lookup; pack searches and saves go through the
        /// inherited DataService.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _transferPointList;
        /// <summary>
        /// _priorityMessage and _enableRequestedBy only have read-only properties, so the methods
        /// that assign them raise PropertyChanged themselves.
        /// </summary>
        private string _priorityMessage;
        private bool _enableRequestedBy;
        private bool _isMultiplePackMode;
        private bool _isScanFocused;
        private string _scannedCode;
        private PackViewModel _selectedPack;
        /// <summary>
        /// The collection is created once and never replaced; navigation clears it instead of
        /// assigning a new one, so bindings to PacksToAdd stay attached.
        /// </summary>
        private ObservableCollection<PackViewModel> _packsToAdd;

        #endregion

        #region Constructors

        /// <summary>
        /// MEF supplies the lookup service. The commands are built here because the getters below
        /// return these same instances; only the remove command has a CanExecute guard.
        /// </summary>
        [ImportingConstructor]
        public PackPriorityAddViewModel(ILookupsDataService dataService)
        {
            #region Commands

            _addMorePacksCommand = new DelegateCommand(ShowAddMorePacks);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _scanCommand = new DelegateCommand(GetScannedPackRequest);
            _locatePackCommand = new DelegateCommand(LocateScanPacks);
            _closeCommand = new DelegateCommand(Close);
            #endregion

            _packsToAdd = new ObservableCollection<PackViewModel>();

            // Validator
            Validator = new PackPriorityValidator();

            // Services
            _dataService = dataService;
        }

        #endregion

        #region Properties

        public ICommand AddMorePacksCommand
        {
            get { return _addMorePacksCommand; }
        }

        public ICommand RemovePackCommand
        {
            get { return _removePackCommand; }
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand LocatePack
        {
            get { return _locatePackCommand; }
        }
        public ICommand CloseCommand
        {
            get { return _closeCommand; }
        }
        public bool EnableRequestedBy
        {
            get { return _enableRequestedBy; }
        }
        public string PriorityMessage
        {
            get { return _priorityMessage; }
        }

        /// <summary>
        /// Turned on by the add-more command or by a navigation that brings several ids; a later
        /// navigation with a single id turns it off again.
        /// </summary>
        public bool IsMultiplePackMode
        {
            get { return _isMultiplePackMode; }
            set
            {
                if (_isMultiplePackMode != value)
                {
                    _isMultiplePackMode = value;
                    RaisePropertyChanged(() => IsMultiplePackMode);
                }
            }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // Every assignment, including the empty string from EndScanProcess, goes
                    // through the authorization service's scan modifier, and the stored value is
                    // the modified code, not the raw input.
                    var modifierResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifierResult.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    // When the modifier flags the value as auto-enter, the scan command runs at
                    // once, so a scan is submitted without a separate key press.
                    if (modifierResult.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (!ReferenceEquals(_selectedPack, value))
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    // Selection decides whether removal is possible, so the remove command's
                    // CanExecute is re-queried on every change.
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<PackViewModel> PacksToAdd
        {
            get { return _packsToAdd; }
        }

        public string Description
        {
            // Description, UniqueCode, UserCode and GIAI show the first pack in the list, which is
            // the newest because AddPackToList inserts at index 0. They return empty while the
            // list is empty. Only RefreshFields re-announces them, and it runs after the initial
            // load, not after later scans.
            get { return PacksToAdd == null || !PacksToAdd.Any() ? string.Empty : PacksToAdd.First().Description; }
        }

        public string UniqueCode
        {
            get { return PacksToAdd == null || !PacksToAdd.Any() ? string.Empty : PacksToAdd.First().UniqueCode; }
        }

        public string UserCode
        {
            get { return PacksToAdd == null || !PacksToAdd.Any() ? string.Empty : PacksToAdd.First().UserCode; }
        }

        public string GIAI
        {
            get { return PacksToAdd == null || !PacksToAdd.Any() ? string.Empty : PacksToAdd.First().GIAI; }
        }

        public string Comment
        {
            // Comment and TransferPointId read and write straight through to Model, so the model
            // recreated on navigation decides what they return.
            get { return Model.Comment; }
            set
            {
                if (Model.Comment != value)
                {
                    Model.Comment = value;
                    RaisePropertyChanged(() => Comment);
                }
            }

        }

        public Guid? TransferPointId
        {
            get { return Model.TransferPointId; }
            set
            {
                if (Model.TransferPointId != value)
                {
                    Model.TransferPointId = value;
                    RaisePropertyChanged(() => TransferPointId);
                }
            }
        }


        public ObservableCollection<ForeignKeyItem> TransferPointList
        {
            get { return _transferPointList; }
            set
            {
                if (!ReferenceEquals(_transferPointList, value))
                {
                    _transferPointList = value;
                    RaisePropertyChanged(() => TransferPointList);
                }
            }
        }
        #endregion

        #region Methods

        private void ShowAddMorePacks()
        {
            IsMultiplePackMode = true;
        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        private void RemovePack()
        {
            // The command is normally disabled with no selection; a direct call without a
            // selection throws instead of doing nothing.
            if (!CanRemovePack())
            {
                throw new InvalidOperationException();
            }

            // Removal happens inside the confirmation callback; whether or not the user confirms,
            // focus goes back to the scan field afterwards.
            RaiseConfirmInteractionRequest("Remove Item", "Are you sure you wish to remove the Item?", confirmationResult =>
            {
                if (confirmationResult)
                {
                    // Remove uses PackViewModel.Equals, so it removes the first entry whose model
                    // Id matches the selected one.
                    PacksToAdd.Remove(SelectedPack);
                    _removePackCommand.RaiseCanExecuteChanged();
                    // Removing the last pack can disable save, since CanSave needs a non-empty
                    // list.
                    SaveCommandCanExecuteChanged();
                }
                IsScanFocused = true;
            });
        }

        public bool IsScanFocused
        {
            get
            {
                return _isScanFocused;
            }
            set
            {
                // Notifies only on a real change, so setting true while the value is already true
                // raises no notification.
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }

            }
        }
        /// <summary>
        /// Closes every scan outcome: it clears the box through the ScannedCode setter and its
        /// modifier, then asks for focus on it again.
        /// </summary>
        private void EndScanProcess()
        {

            ScannedCode = string.Empty;
            IsScanFocused = true;
        }

        private void GetScannedPackRequest()
        {
            // Blank or whitespace-only input is ignored, so an emptied box never starts a search.
            if (!string.IsNullOrWhiteSpace(this.ScannedCode))
            {
                ValidatePackDetail(ScannedCode);
            }
        }

        private void ValidatePackDetail(string scannedCode)
        {
            // Unflags every listed pack first, so after this scan only the pack it adds, through
            // GetPackDetails with isLastScan true, carries the last-scan flag.
            ClearIsLastScanSetting();
            // The scanned code is the quick-find text. The search covers all sites, also matches
            // lot numbers, and leaves templates out.
            var filter = new PackFilterDTO
                         {
                             IsTemplate = false, ExcludeNvalneNixable = true, SearchAllSites = true,
                             QuickFindCheckForLotNumber = true, QuickFind = scannedCode
                         };

            DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(
                new SearchPackRequest {EntityFilter = filter},
                response =>
                {
                    // When there is more than one hit, the hits are first filtered by their
                    // existing priority. Zero or one hit goes straight to CheckResults, which
                    // checks a single hit against the priority rules and the list.
                    if (response.Entities.Count > 1)
                    {
                        RemoveInvalidResults(response.Entities, scannedCode);
                    }
                    else
                    {
                        CheckResults(response.Entities, scannedCode);
                    }
                });
        }

        /// <summary>
        /// Keeps only hits whose current priority does not clash with the type being set. Example:
        /// setting Permanent with three hits, two of them already Permanent, leaves one, which
        /// CheckResults then treats as a single match. If none survive, a notification is shown and
        /// CheckResults is not called.
        /// </summary>
        private void RemoveInvalidResults(IList<PackHeaderDTO> results, string scannedCode)
        {
            IList<PackHeaderDTO> validResults = new List<PackHeaderDTO>();
            foreach (var result in results)
            {
                var priority = CheckValidExistingPriority(result.CurrentPackPriority);
                if (string.IsNullOrEmpty(priority))
                {
                    validResults.Add(result);
                }
            }

            if (validResults.Count == 0)
            {
                RaiseNotificationRequest("No valid Items found",
                    string.Format("No Items were found without a priority using the scanned details of '{0}'",
                        scannedCode),
                    () => IsScanFocused = true);
                return;
            }

            CheckResults(validResults, scannedCode);
        }
        /// <summary>
        /// Routes on the hit count. No hits reports not found. One hit is added only if it is not
        /// already listed and has no clashing priority. Several hits open the search popup with
        /// these results.
        /// </summary>
        private void CheckResults(IList<PackHeaderDTO> results, string scannedCode)
        {
            if (results == null || results.Count == 0)
            {
                RaiseNotificationRequest("No Item Found",
                    string.Format("No Item was found using the scanned details of '{0}'", scannedCode),
                    () => IsScanFocused = true);

                return;
            }

            if (results.Count == 1)
            {
                if (CheckExistingPack(results.First().PackId))
                {
                    // A null message means the pack may take this priority type. It is then
                    // fetched and added with the last-scan flag, and the scan box is reset without
                    // waiting for the fetch.
                    var priorityMsg = CheckValidExistingPriority(results.First().CurrentPackPriority);
                    if (priorityMsg == null)
                    {
                        GetPackDetails(results.First().PackId, false);
                        EndScanProcess();
                    }
                    else
                    {
                        RaiseNotificationRequest("Item Existing Priority",
                            priorityMsg,
                            () => EndScanProcess());
                    }
                }
                else
                {
                    RaiseNotificationRequest("Item Already Added", "Item already added to priority list",
                        () => EndScanProcess());
                }
            }
            else
            {
                var msg =
                    string.Format(
                        "Multiple valid Items were found using the scanned details of '{0}'{1}{1}The search screen will now open allowing you to select the correct one",
                        scannedCode, Environment.NewLine);
                RaiseNotificationRequest("Multiple Items Found", msg,
                    () =>
                    {
                        // The subscription is made before navigating so the popup's selection
                        // reaches SetSelectedPack, which unsubscribes itself when first called.
                        EventAggregator.GetEvent<PackPrioritySearchEvent>().Subscribe(SetSelectedPack);
                        var query = new UriQuery();
                        query.Add("FromFunction", "PriorityAddScanCode");
                        query.Add("PriorityType", Model.PriorityType.ToString());
                        query.Add("QuickFindPrompt", scannedCode);
                        // Ids of packs already in the list go into the query as repeated "id"
                        // values.
                        if (PacksToAdd != null && PacksToAdd.Any())
                        {
                            foreach (var pts in PacksToAdd)
                            {
                                query.Add("id", pts.PackId.ToString());
                            }
                        }

                        // The hits found here are passed along with the navigation to the popup.
                        NavigateToView("PopupRegion", "PackPrioritySearchResultView", query, results);
                    });
            }
        }

        /// <summary>
        /// Returns true when the pack is not yet listed, or when the list is null, so true means it
        /// may be added. It compares PackId, while PackViewModel.Equals compares the model Id.
        /// </summary>
        private bool CheckExistingPack(Guid packId)
        {
            if (PacksToAdd == null)
                return true;

            return !PacksToAdd.Any(x => x.PackId == packId);
        }

        /// <summary>
        /// Returns a reason text when the pack's current priority blocks the type being set, and
        /// null otherwise. Setting Temporary is blocked by an existing Temporary or Permanent;
        /// setting Permanent only by an existing Permanent, so a Temporary pack can move to
        /// Permanent. Any other priority type on the model returns null for every pack.
        /// </summary>
        private string CheckValidExistingPriority(PackPriorityEnum priorityToCheck)
        {
            string priorityMsg = null;
            switch (Model.PriorityType)
            {
                case PackPriorityEnum.Temporary:
                    if (priorityToCheck == PackPriorityEnum.Permanent)
                    {
                        priorityMsg = "Item is already set to Permanent priority";
                    }
                    else if (priorityToCheck == PackPriorityEnum.Temporary)
                    {
                        priorityMsg = "Item is already set to Temporary priority";
                    }
                    break;
                case PackPriorityEnum.Permanent:
                    if (priorityToCheck == PackPriorityEnum.Permanent)
                    {
                        priorityMsg = "Item is already set to Permanent priority";
                    }
                    break;
            }

            return priorityMsg;
        }

        private void ClearIsLastScanSetting()
        {
            if (PacksToAdd == null)
                return;

            foreach (var packDto in PacksToAdd)
            {
                packDto.IsLastScan = false;
            }
        }

        /// <summary>
        /// Opens the same search popup as a multi-hit scan, but with no scanned prompt and no
        /// preloaded results; the selection comes back through SetSelectedPack.
        /// </summary>
        private void LocateScanPacks()
        {
            EventAggregator.GetEvent<PackPrioritySearchEvent>().Subscribe(SetSelectedPack);
            var query = new UriQuery();
            query.Add("FromFunction", "PriorityAddLocate");
            query.Add("PriorityType", Model.PriorityType.ToString());
            if (PacksToAdd != null && PacksToAdd.Any())
            {
                foreach (var pts in PacksToAdd)
                {
                    query.Add("id", pts.PackId.ToString());
                }
            }

            NavigateToView("PopupRegion", "PackPrioritySearchResultView", query, null);
        }

        /// <summary>
        /// Handles the ids picked in the search popup. It unsubscribes first, so one subscription
        /// is served at most once. Ids already listed are dropped: picking A and B while A is
        /// listed fetches only B. If every pick was already listed, a notification is shown. The
        /// scan box is reset at the end in every case, including a null or empty selection.
        /// </summary>
        private void SetSelectedPack(List<Guid> packIds)
        {
            EventAggregator.GetEvent<PackPrioritySearchEvent>().Unsubscribe(SetSelectedPack);
            if (packIds != null && packIds.Any())
            {
                var newPackList = new List<Guid>();
                foreach (var packId in packIds)
                {
                    if (CheckExistingPack(packId))
                    {
                        newPackList.Add(packId);
                    }
                }

                if (newPackList.Any())
                {
                    GetMultiplePackDetails(newPackList, false);
                }
                else
                {
                    RaiseNotificationRequest("Item Already Added", "Item(s) selected already added to priority list",
                        () => EndScanProcess());
                }
            }

            EndScanProcess();
        }

        /// <summary>
        /// Leaving with packs collected asks for confirmation, and confirming empties the list
        /// before going back; with an empty list it goes back at once.
        /// </summary>
        private void Close()
        {
            if (PacksToAdd != null && PacksToAdd.Any())
            {
                RaiseConfirmInteractionRequest("Confirm Cancel", "Do you want to cancel setting priority?",
                    confirmed =>
                    {
                        if (confirmed)
                        {
                            PacksToAdd.Clear();
                            GoBack();
                        }
                    });
            }
            else
            {
                GoBack();
            }
        }

        /// <summary>
        /// Fetches several packs in one request, and none of them is flagged as last scan. On the
        /// initial load, the requested-by point is set from Guid.Empty and the header fields are
        /// refreshed.
        /// </summary>
        private void GetMultiplePackDetails(List<Guid> packIds, bool isInitialSeach)
        {
            DataService.DispatchRequest<GetPackCoreDetailListRequest, PackCoreDetailListResponse>(
                new GetPackCoreDetailListRequest { PackIds = packIds },
                response =>
                {
                    foreach (var pack in response.Entities)
                    {
                        AddPackToList(pack, false);
                    }
                    if (isInitialSeach)
                    {
                        SetRequestedBy(Guid.Empty);
                        RefreshFields();
                    }
                    SaveCommandCanExecuteChanged();
                });
        }

        /// <summary>
        /// Fetches one pack. The last-scan flag is the inverse of isInitialSeach, so the navigated
        /// pack is unflagged and scanned ones are flagged. On the initial load, the pack's default
        /// transfer point seeds the requested-by selection.
        /// </summary>
        private void GetPackDetails(Guid packId, bool isInitialSeach)
        {
            DataService.DispatchRequest<GetPackCoreDetailRequest, PackCoreDetailResponse>(
                new GetPackCoreDetailRequest { EntityId = packId },
                response =>
                {
                    AddPackToList(response.Entity, !isInitialSeach);
                    if (isInitialSeach)
                    {
                        SetRequestedBy(response.Entity.DefaultTransferPoint.Id);
                        RefreshFields();
                    }

                    SaveCommandCanExecuteChanged();
                });
        }

        /// <summary>
        /// A priority type other than Temporary or Permanent gives an empty message.
        /// </summary>
        private void SetPriorityMessage()
        {
            switch (Model.PriorityType)
            {
                case PackPriorityEnum.Temporary:
                    _priorityMessage = "Setting Temporary Priority";
                    break;
                case PackPriorityEnum.Permanent:
                    _priorityMessage = "Setting Permanent Priority";
                    break;
                default:
                    _priorityMessage = string.Empty;
                    break;

            }

            RaisePropertyChanged(() => PriorityMessage);
        }

        private void AddPackToList(PackCoreDetailDTO pack, bool isLastScan)
        {
            // Inserting at index 0 keeps the newest pack first; that is the pack the header
            // properties show and the first id saved.
            PacksToAdd.Insert(0, new PackViewModel(pack, isLastScan));
            SaveCommandCanExecuteChanged();
        }

        /// <summary>
        /// In the central issue module with a workstation transfer point set, that point is forced
        /// and the selector is disabled. Otherwise the given default is used and the selector stays
        /// editable. Example: a multi-pack load passes Guid.Empty, so outside central issue
        /// TransferPointId becomes Guid.Empty.
        /// </summary>
        private void SetRequestedBy(Guid defaultTransferPointId)
        {
            if (AuthorizationService.ActiveModule != null &&
                (AuthorizationService.ActiveModule.Value == ModuleEnum.CentralIssue &&
                 AuthorizationService.WorkstationTransferPointId != null))
            {
                TransferPointId = AuthorizationService.WorkstationTransferPointId.Value;
                _enableRequestedBy = false;

            }
            else
            {
                TransferPointId = defaultTransferPointId;
                _enableRequestedBy = true;
            }

            RaisePropertyChanged(() => EnableRequestedBy);
        }

        /// <summary>
        /// Re-announces the properties derived from the first pack, since they have no setters that
        /// would notify.
        /// </summary>
        private void RefreshFields()
        {
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => UniqueCode);
            RaisePropertyChanged(() => UserCode);
            RaisePropertyChanged(() => GIAI);

        }

        /// <summary>
        /// Loads the transfer points for the requested-by list, sorted by description; the
        /// collection is replaced when the callback runs.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _dataService.GetAllTransferPoints(
              list => TransferPointList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)), false);
        }

        #endregion

        #region EditableViewModel Overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Item Priority";

            // The base navigation makes a new default model, so it runs before the priority type
            // and module are set on the model.
            base.OnNavigatedToView(navigationContext, callback);

            #region Validate and Prepare Context

            // The model is recreated and the list cleared here, so nothing from a previous
            // navigation carries over; the priority type and module are then written onto the new
            // model.
            CreateDefaultModel();
            PacksToAdd.Clear();
            var priorityType = GetValueFromContext("PriorityType");
            // The PriorityType context value must name a PackPriorityEnum member, or Enum.Parse
            // throws. The module line expects an active module, because .Value on an empty
            // nullable throws.
            Model.PriorityType = (PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), priorityType);
            SetPriorityMessage();
            Model.Module = AuthorizationService.ActiveModule.Value;
            var dataInContext = GetValueFromContextBool("DataInContext");
            // With DataInContext true the ids come as a list. Exactly one id takes the single-pack
            // path; any other count, zero included, takes the multi-pack path and multi mode.
            // Otherwise one id is read, and if it is absent GetValueOrDefault passes Guid.Empty.
            if (dataInContext == true)
            {
                IList<Guid> ids = GetMultipleIdsFromContext(navigationContext);
                if (ids.Count() == 1)
                {
                    IsMultiplePackMode = false;
                    GetPackDetails(ids.First(), true);
                }
                else
                {
                    IsMultiplePackMode = true;
                    GetMultiplePackDetails(ids.ToList(), true);
                }
            }
            else
            {
                IsMultiplePackMode = false;
                Guid? id = GetIdFromContext(navigationContext);
                GetPackDetails(id.GetValueOrDefault(), true);
            }

            #endregion
        }


        protected override void CreateDefaultModel()
        {
            // PackIds starts empty and is only filled when saving.
            Model = new PackPriorityFullDTO { PackIds = new List<Guid>() };
        }

        protected override void DispatchSaveRequest(Action<PackPriorityFullDTO> onSaved)
        {
            // The id list is rebuilt from PacksToAdd on every save, newest first; onSaved receives
            // the local Model, not data from the response.
            Model.PackIds.Clear();
            foreach (var packDto in PacksToAdd)
            {
                Model.PackIds.Add(packDto.PackId);
            }

            DataService.DispatchRequest<SavePackPriorityRequest, PackPriorityResponse>(
                new SavePackPriorityRequest { Entity = Model },
                response => onSaved(Model));
        }

        public override bool CanSave()
        {
            // Save needs at least one listed pack and the LogPriority permission; it is re-queried
            // through SaveCommandCanExecuteChanged after list changes.
            return PacksToAdd != null &&
                   PacksToAdd.Any() &&
                   AuthorizationService.HasPermission(PermissionEnum.LogPriority);
        }
        #endregion

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // Publishes PackChangedEvent with a null payload on every deactivation, and in the
            // CssdReception module also the PackFullDTO event with null.
            EventAggregator.GetEvent<PackChangedEvent>().Publish(null);

            if (AuthorizationService.ActiveModule == ModuleEnum.CssdReception)
            {
                EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
            }
        }

        #region PackItemViewModel

        /// <summary>
        /// Row wrapper over a pack's core details; the only value it adds that can change is the
        /// last-scan flag.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackCoreDetailDTO _model;
            private bool _isLastScan;

            public PackViewModel(PackCoreDetailDTO model, bool isLastScan)
            {
                _model = model;
                IsLastScan = isLastScan;
            }

            public PackCoreDetailDTO Model
            {
                get { return _model; }
            }

            public Guid Id
            {
                get { return _model.Id; }
            }

            public Guid PackId
            {
                get { return _model.PackId; }
            }

            public string UniqueCode
            {
                get { return _model.UniqueCode; }
            }

            public string UserCode
            {
                get { return _model.UserCode; }
            }

            public string Description
            {
                get { return _model.Description; }
            }

            public string GIAI
            {
                get { return _model.GIAI; }
            }

            public bool IsLastScan
            {
                get
                {
                    return _isLastScan;
                }
                set
                {
                    if (_isLastScan != value)
                    {
                        _isLastScan = value;
                        RaisePropertyChanged(() => IsLastScan);
                    }
                }
            }

            public override bool Equals(Object obj)
            {
                var packItem = obj as PackViewModel;
                // Equality and hashing use the model's Id, not PackId, and collection Remove
                // relies on this.
                return packItem != null && _model.Id.Equals(packItem._model.Id);
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }
        #endregion
    }
}
