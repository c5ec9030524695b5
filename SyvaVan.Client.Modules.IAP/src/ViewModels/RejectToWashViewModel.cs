/*
 * Runs the reject-to-wash screen: the operator scans or looks up packs, builds a list of items,
 * and sends them to be rejected with one reason. A scanned code goes through the scan modifier and
 * then a GetPackForIAPRejectRequest, and the response is routed by status. Success goes through
 * pack alerts to AddPack. Warning loads warning details, shows WarningView, and on confirmation
 * rejoins the alert path. Failure only reports. Finish gathers a reason, copies the items into the
 * InspectionDTO model and saves, which dispatches RejectItemsRequest and navigates back.
 * OnNavigatedToView must run before any scan, because it creates the id list that AddPack and
 * RemoveItem use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ValueConverters;

namespace SyvaVan.Client.Modules.IAP.ViewModels 
{
    /// <summary>
    /// MEF-exported screen view model with KeepAlive set to false, so Prism removes the view from
    /// its region once it is navigated away from; all per-visit state is reset in
    /// OnNavigatedToView.
    /// </summary>
    [Export(typeof(IRejectToWashViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class RejectToWashViewModel : EditableViewModel<InspectionDTO>, IRejectToWashViewModel
    {
        #region RejectItemViewModel

        /// <summary>
        /// Row wrapper for the reject list that holds either a pack or a trolley, never both from
        /// its constructors. Each property forwards to whichever DTO is present and writes through
        /// to that DTO, so edits made on a row change the object later copied into the model.
        /// </summary>
        public sealed class RejectItemViewModel : NotificationObject
        {
            /// <summary>
            /// Set by the pack constructor; when null the row stands for a trolley and every getter
            /// falls back to _rejectTrolley.
            /// </summary>
            private readonly PackInspectionDTO _rejectPack;
            private readonly InspectionTrolleyDTO _rejectTrolley;
            /// <summary>
            /// Captured once with DateTime.Now (local time) at construction and never updated, so
            /// merging a repeat scan into an existing row keeps the first scan time.
            /// </summary>
            private DateTime _dateTimeScanned;
            private bool _isLastScan;

        
            /// <summary>
            /// Both constructors take the flag that marks the row as the most recent scan; AddPack
            /// passes true for new rows.
            /// </summary>
            public RejectItemViewModel(PackInspectionDTO returnPack, bool isLastScan)
            {
                _rejectPack = returnPack;
                _dateTimeScanned = DateTime.Now;
                IsLastScan = isLastScan;
            }

            public RejectItemViewModel(InspectionTrolleyDTO returnTrolley, bool isLastScan)
            {
                _rejectTrolley = returnTrolley;
                _dateTimeScanned = DateTime.Now;
                IsLastScan = isLastScan;
            }

            public PackInspectionDTO RejectPack
            {
                get
                {
                    return _rejectPack;
                }
            }

            public InspectionTrolleyDTO RejectTrolley
            {
                get 
                {
                    return _rejectTrolley;
                }
            }

            /// <summary>
            /// Trolley rows report the literal type "TROLLEY"; the setter ignores writes on trolley
            /// rows because there is no pack to store them in.
            /// </summary>
            public string PackItemType
            {
                get
                {
                    if (_rejectPack == null)
                        return "TROLLEY";

                    return _rejectPack.PackItemType;
                }
                set
                {
                    if (_rejectPack != null && _rejectPack.PackItemType != value)
                    {
                        _rejectPack.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            /// <summary>
            /// Trolleys have no user code here, so trolley rows read null and ignore writes; GIAI
            /// below follows the same rule.
            /// </summary>
            public string UserCode
            {
                get
                {
                    if (_rejectPack == null)
                        return null;

                    return _rejectPack.UserCode;
                }
                set
                {
                    if (_rejectPack != null && _rejectPack.UserCode != value)
                    {
                        _rejectPack.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            /// <summary>
            /// Unlike UserCode, both DTO types carry a unique code, so the setter compares against
            /// and writes to whichever one is present.
            /// </summary>
            public string UniqueCode
            {
                get
                {
                    if (_rejectPack == null)
                        return _rejectTrolley.UniqueCode;

                    return _rejectPack.UniqueCode;
                }
                set
                {
                    if (_rejectPack != null ? _rejectPack.UniqueCode != value : _rejectTrolley.UniqueCode != value)
                    {
                        if (_rejectPack != null)
                            _rejectPack.UniqueCode = value;
                        else
                            _rejectTrolley.UniqueCode = value;

                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public string Description
            {
                get
                {
                    if (_rejectPack == null)
                        return _rejectTrolley.Description;

                    return _rejectPack.Description;
                }
                set
                {
                    if (_rejectPack != null ? _rejectPack.Description != value : _rejectTrolley.Description != value)
                    {
                        if (_rejectPack != null)
                            _rejectPack.Description = value;
                        else
                            _rejectTrolley.Description = value;

                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public string GIAI
            {
                get
                {
                    if (_rejectPack == null)
                        return null;

                    return _rejectPack.GIAI;
                }
                set
                {
                    if (_rejectPack != null && _rejectPack.GIAI != value)
                    {
                        _rejectPack.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            /// <summary>
            /// The getter picks the case by testing the trolley field: pack rows return the pack
            /// quantity, trolley rows always read 0, so they add nothing to TotalQuantity. Writes
            /// only reach a pack.
            /// </summary>
            public int Quantity
            {
                get 
                {
                    if (_rejectTrolley == null)
                        return _rejectPack.Quantity;

                    return 0;
                }
                set
                {
                    if (_rejectPack != null && _rejectPack.Quantity != value)
                    {
                        _rejectPack.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            /// <summary>
            /// Nullable in type only; it always returns the constructor's timestamp.
            /// </summary>
            public DateTime? DateTimeLoaded
            {
                get
                {
                    return _dateTimeScanned;
                }
            }

            /// <summary>
            /// Id drives merging in AddPack, removal from _alreadyAddedItemIds, and the ids sent
            /// with a scan request, so changing it on a row changes how later scans match that row.
            /// </summary>
            public Guid Id
            {
                get
                {
                    if (_rejectPack == null)
                        return _rejectTrolley.Id;

                    return _rejectPack.Id;
                }
                set
                {
                    if (_rejectPack != null ? _rejectPack.Id != value : _rejectTrolley.Id != value)
                    {
                        if (_rejectPack != null)
                            _rejectPack.Id = value;
                        else
                            _rejectTrolley.Id = value;

                        RaisePropertyChanged(() => Id);
                    }
                }
            }

            /// <summary>
            /// Cleared on every row by ClearIsLastScanSetting at the start of each scan response,
            /// then set on the new or merged row in AddPack, so at most one row is flagged after a
            /// successful add.
            /// </summary>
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

            /// <summary>
            /// Equality defers to the wrapped DTO's own Equals. ObservableCollection.Remove in
            /// RemoveItem relies on this, so two wrappers around equal DTOs count as the same row.
            /// </summary>
            public override bool Equals(object obj)
            {
                RejectItemViewModel item = obj as RejectItemViewModel;

                if (item != null)
                {
                    if (_rejectPack == null)
                        return _rejectTrolley.Equals(item._rejectTrolley);                    

                    return _rejectPack.Equals(item._rejectPack);
                }

                return false;
            }

            /// <summary>
            /// Kept consistent with Equals by hashing the same wrapped DTO.
            /// </summary>
            public override int GetHashCode()
            {
                if (_rejectPack == null)
                    return _rejectTrolley.GetHashCode();

                return _rejectPack.GetHashCode();
            }
        }

        #endregion

        #region RejectLastScanResult

        /// <summary>
        /// Snapshot of the latest scan outcome, rebuilt in HandleScanResults for the view to
        /// display; the status, code and information are copied from the response.
        /// </summary>
        public sealed class RejectLastScanResult
        {
            public RejectLastScanResult()
            {
            }

            public ScanStatusEnum Status { get; set; }

            public string IdentifiedCode { get; set; }

            public string Information { get; set; }
        }

        #endregion

        /// <summary>
        /// Backing fields for the bindable properties and commands; the fields below carry state
        /// between asynchronous scan steps.
        /// </summary>
        private string _operator;
        private string _scannedCode;
        /// <summary>
        /// True only between a lookup-popup selection and the response to the scan it starts; it is
        /// sent as IsLookupCode in the request and reset in the response callback.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Reason typed in the finish confirmation; RejectItems reads it after OnFinishConfirmed
        /// stores it.
        /// </summary>
        private string _rejectReason;
        private RejectItemViewModel _selectedItem;
        private RejectLastScanResult _lastScanResult;
        private int _totalQuantity;
        private readonly DelegateCommand _editQuantityCommand;
        private readonly DelegateCommand _removeItemCommand;
        private readonly DelegateCommand _cancelCommand;
        private readonly DelegateCommand _finishCommand;
        private readonly DelegateCommand _scanCommand;
        private readonly DelegateCommand _LocatePackCommand;
        private ObservableCollection<RejectItemViewModel> _itemsToReject;
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _confirmFinishRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        private bool _isScanFocused;
        private ReturnPackResultDTO scanResult = new ReturnPackResultDTO();
        /// <summary>
        /// Ids of trackable packs already in the list. It is passed to the lookup popup as
        /// AddedPackIds so they are not offered again. It stays null until OnNavigatedToView
        /// creates it.
        /// </summary>
        private List<Guid> _alreadyAddedItemIds;

        //For Warnings
        private bool _hasWarningAcknowledged = false;
        private WarningDTO _warningDTO = null;
        /// <summary>
        /// Holds the scan response while its warning popup is open, so WarningConfirmed and
        /// RaiseWarningScreen can reach it from their event callbacks.
        /// </summary>
        private ScanPackInspectionDTO scanPack;

        /// <summary>
        /// Commands are wired to their can-execute checks here; Cancel, DoScan and LocatePack have
        /// none and are always enabled.
        /// </summary>
        [ImportingConstructor]
        public RejectToWashViewModel(ISettingsService settingsService)
        {
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            _cancelCommand = new DelegateCommand(Cancel);
            _finishCommand = new DelegateCommand(Finish, CanFinishItem);
            _scanCommand = new DelegateCommand(ScannedPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _itemsToReject = new ObservableCollection<RejectItemViewModel>();
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _confirmFinishRequest = new InteractionRequest<Confirmation>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            // The converters are used through their shared Instance, so this assignment changes
            // the settings service they use everywhere, not only on this screen.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        /// <summary>
        /// Only the bulk-rebind module can hide quantity editing, and only when NTP transactional
        /// tracking is on; every other module shows it.
        /// </summary>
        public bool IsEditQuantityVisible
        {
            get
            {
                if (AuthorizationService.ActiveModule == ModuleEnum.CSSDBulkRebind)
                {
                    return !SettingService.GetBooleanSetting(SettingEnum.General_NTPTransactionalTrackingAllowed);
                }
                else
                    return true;
            }
        }

        public string Operator
        {
            get { return _operator; }
            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    RaisePropertyChanged(() => Operator);
                }
            }
        }

        public int TotalQuantity
        {
            get { return _totalQuantity; }
        }

        /// <summary>
        /// The stored code can differ from the assigned one because the scan modifier rewrites it
        /// first. When the modifier reports auto-enter, the scan runs immediately, as if the
        /// operator had pressed the scan command.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    var modifierResult = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = modifierResult.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    // Runs after the property change is raised, so the view already shows the
                    // modified code when the request is built from ScannedCode.
                    if (modifierResult.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public RejectLastScanResult LastScanResult
        {
            get { return _lastScanResult; }
            set
            {
                if (_lastScanResult != value)
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }

        /// <summary>
        /// Changing the selection re-evaluates Remove and Edit Quantity, since both depend on which
        /// row, if any, is selected.
        /// </summary>
        public RejectItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    _removeItemCommand.RaiseCanExecuteChanged();
                    _editQuantityCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<RejectItemViewModel> ItemsToReject
        {
            get { return _itemsToReject; }
        }

        /// <summary>
        /// Opens the pack lookup popup filtered to the statuses below, excluding packs already
        /// added.
        /// </summary>
        private void LocateScanPacks()
        {
            // Subscribes before navigating so the popup's result event is caught;
            // SetSelectedScannedCode unsubscribes itself, so each lookup delivers at most one
            // result.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);

            // Statuses a pack may have and still be offered for selection in the lookup.
            IList<TrackedEntityStatusEnum> statuses = new List<TrackedEntityStatusEnum>();

            statuses.Add(TrackedEntityStatusEnum.Despatched);
            statuses.Add(TrackedEntityStatusEnum.DespatchedDisuse);
            statuses.Add(TrackedEntityStatusEnum.Load);
            statuses.Add(TrackedEntityStatusEnum.LoadDisuse);
            statuses.Add(TrackedEntityStatusEnum.CSSDInspected);
            statuses.Add(TrackedEntityStatusEnum.CSSDInspectedDisuse);
            statuses.Add(TrackedEntityStatusEnum.CSSDMounted);
            statuses.Add(TrackedEntityStatusEnum.CSSDMountedDisuse);
            statuses.Add(TrackedEntityStatusEnum.CSSDRejected);
            statuses.Add(TrackedEntityStatusEnum.CSSDRejectedDisuse);
            statuses.Add(TrackedEntityStatusEnum.CSSDRepaired);
            statuses.Add(TrackedEntityStatusEnum.CSSDRepairedDisuse);
            statuses.Add(TrackedEntityStatusEnum.CSSDHold);
            statuses.Add(TrackedEntityStatusEnum.CSSDHoldDisuse);
            statuses.Add(TrackedEntityStatusEnum.CSSDRetrieval);
            statuses.Add(TrackedEntityStatusEnum.CSSDRetrievalDisuse);
            statuses.Add(TrackedEntityStatusEnum.WashRejectedQuarantine);
            statuses.Add(TrackedEntityStatusEnum.WashRejectedQuarantineDisuse);
            statuses.Add(TrackedEntityStatusEnum.ExternalLoan);
            statuses.Add(TrackedEntityStatusEnum.ExternalLoanDisuse);
            statuses.Add(TrackedEntityStatusEnum.Ward);
            statuses.Add(TrackedEntityStatusEnum.WardDisuse);
            statuses.Add(TrackedEntityStatusEnum.Theatre);
            statuses.Add(TrackedEntityStatusEnum.TheatreDisuse);
            statuses.Add(TrackedEntityStatusEnum.ReconcileLoan);
            statuses.Add(TrackedEntityStatusEnum.ReconcileLoanDisuse);
            statuses.Add(TrackedEntityStatusEnum.ReconcilePostLoan);
            statuses.Add(TrackedEntityStatusEnum.ReconcilePostLoanDisuse);
            statuses.Add(TrackedEntityStatusEnum.DespatchAssemblyDisuse);
            statuses.Add(TrackedEntityStatusEnum.ReassemblyConsuming);
            statuses.Add(TrackedEntityStatusEnum.ReassemblyConsumingDisuse);

            statuses.Add(TrackedEntityStatusEnum.IAPRejected);
            statuses.Add(TrackedEntityStatusEnum.IAPCleaning);
            statuses.Add(TrackedEntityStatusEnum.IAPLoadedToSteriliser);
            statuses.Add(TrackedEntityStatusEnum.IAPRejectedDisuse);
            statuses.Add(TrackedEntityStatusEnum.IAPCleaningDisuse);
            statuses.Add(TrackedEntityStatusEnum.IAPPreparation);
            statuses.Add(TrackedEntityStatusEnum.IAPPreparationDisuse);
            statuses.Add(TrackedEntityStatusEnum.IAPAssembly);
            statuses.Add(TrackedEntityStatusEnum.IAPAssemblyDisuse);
            statuses.Add(TrackedEntityStatusEnum.IAPLoadedToStrDisuse);
            statuses.Add(TrackedEntityStatusEnum.IAPSterilised);
            statuses.Add(TrackedEntityStatusEnum.IAPSterilisationFailed);
            statuses.Add(TrackedEntityStatusEnum.IAPSterilisedDisuse);
            statuses.Add(TrackedEntityStatusEnum.IAPSterilisationFailedDisuse);
            statuses.Add(TrackedEntityStatusEnum.IAPHold);
            statuses.Add(TrackedEntityStatusEnum.IAPHoldDisuse);

            statuses.Add(TrackedEntityStatusEnum.AwaitingDecontaminationApproval);
            statuses.Add(TrackedEntityStatusEnum.AwaitingDecontaminationApprovalDisuse);
            statuses.Add(TrackedEntityStatusEnum.AwaitingPostInspectionApproval);
            statuses.Add(TrackedEntityStatusEnum.AwaitingPostInspectionApprovalDisuse);
            statuses.Add(TrackedEntityStatusEnum.DecontaminationApproved);
            statuses.Add(TrackedEntityStatusEnum.DecontaminationApprovedDisuse);
            statuses.Add(TrackedEntityStatusEnum.DecontaminationApprovalRejected);
            statuses.Add(TrackedEntityStatusEnum.DecontaminationApprovalRejectedDisuse);
            statuses.Add(TrackedEntityStatusEnum.PostInspectionApproved);
            statuses.Add(TrackedEntityStatusEnum.PostInspectionApprovedDisuse);
            statuses.Add(TrackedEntityStatusEnum.PostInspectionApprovalRejected);
            statuses.Add(TrackedEntityStatusEnum.PostInspectionApprovalRejectedDisuse);
            statuses.Add(TrackedEntityStatusEnum.CSSDPreparation);
            statuses.Add(TrackedEntityStatusEnum.OR);
            statuses.Add(TrackedEntityStatusEnum.CSSDSterilised);
            statuses.Add(TrackedEntityStatusEnum.CSSDSterilisationFailed);
            statuses.Add(TrackedEntityStatusEnum.DespatchSterilised);
            statuses.Add(TrackedEntityStatusEnum.CSSDSterilisedDisuse);
            statuses.Add(TrackedEntityStatusEnum.CSSDSterilisationFailedDisuse);
            statuses.Add(TrackedEntityStatusEnum.DespatchSterilisedDisuse);
            statuses.Add(TrackedEntityStatusEnum.DespatchSterilisedStored);
            statuses.Add(TrackedEntityStatusEnum.CSSDLoadedToSteriliser);

            // Sterilisation-trolley statuses are offered only when NTP sterilisation is enabled in
            // settings.
            if (SettingService.GetBooleanSetting(SettingEnum.General_SterilisationNTPEnabled))
            {
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyLoadedToSteriliser);
                statuses.Add(TrackedEntityStatusEnum.WrapperingTrolley);
                statuses.Add(TrackedEntityStatusEnum.WrapperedTrolley);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyRemovedfromSteriliser);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyLoadedToStrDisuse);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleySterilised);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleySterilisationFailed);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleySterilisedDisuse);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleySterilisationFailedDisuse);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyAssembly);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyAssemblyDisuse);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyRejected);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyRejectedDisuse);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyCleaning);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyCleaningDisuse);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyPreparation);
                statuses.Add(TrackedEntityStatusEnum.StrTrolleyPreparationDisuse);
            }

            // IsTrackable is left null, so the filter does not restrict lookups to trackable or
            // non-trackable packs.
            ScanPackLookUpFilterDTO dto = new ScanPackLookUpFilterDTO
            {
                IsTrackable = null,
                PackStatus = statuses.ToArray(),
                AddedPackIds = _alreadyAddedItemIds,
            };

            // The filter DTO is passed as the navigation parameter for the popup view.
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, dto);
        }

        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand LocatePack
        {
            get { return _LocatePackCommand; }
        }

        public ICommand EditQuantityCommand
        {
            get { return _editQuantityCommand; }
        }

        public ICommand RemoveItemCommand
        {
            get { return _removeItemCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ICommand FinishCommand
        {
            get { return _finishCommand; }
        }

        /// <summary>
        /// Quantity editing is allowed only for non-trackable pack rows; trackable packs and
        /// trolley rows keep their quantity.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedItem != null && SelectedItem.RejectPack != null && !SelectedItem.RejectPack.IsTrackable;
        }

        /// <summary>
        /// Guards against direct calls while the command is disabled, then opens the quantity
        /// dialog seeded with the current quantity.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
                throw new InvalidOperationException();

           _editQuantityRequest.Raise(new Confirmation { Title = "Edit Quantity", Content = SelectedItem.Quantity }, confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // The dialog must return an int in Content, or the cast throws; the total
                        // is recomputed so TotalQuantity matches the edited row.
                        SelectedItem.Quantity = (int)confirmation.Content;
                        UpdateTotalQuantity();
                        IsScanFocused = true;
                    }
                    else
                        IsScanFocused = true;
                });
        }

        private bool CanRemoveItem()
        {
            return SelectedItem != null;
        }
        
        /// <summary>
        /// Asks for confirmation before removing the selected row; focus returns to the scan box
        /// either way.
        /// </summary>
        private void RemoveItem()
        {
            if (!CanRemoveItem())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove Item", string.Format("Are you sure you wish to remove the item '{0}'?", SelectedItem.Description), 
                c =>
                    {
                        if (c)
                        {
                            // Removing an id that is not in the list, such as a non-trackable
                            // pack, does nothing; a trackable pack becomes available in the lookup
                            // again.
                            _alreadyAddedItemIds.Remove(SelectedItem.Id);
                            ItemsToReject.Remove(SelectedItem);
                            // Finish is re-evaluated because the list may now be empty.
                            _finishCommand.RaiseCanExecuteChanged();
                            UpdateTotalQuantity();
                            IsScanFocused = true;
                        }
                        else
                            IsScanFocused = true;
                    }
                );
        }

        private bool CanCancel()
        {
            return true;
        }

        /// <summary>
        /// Leaves without a prompt when nothing has been scanned; otherwise it confirms first and
        /// clears the list before going back.
        /// </summary>
        private void Cancel()
        {
            if (!CanCancel())
                throw new InvalidOperationException();

            if (ItemsToReject.Count > 0)
            {
                RaiseConfirmInteractionRequest("Cancel", "Are you sure you wish to cancel?",
                    c =>
                        {
                            if (c)
                            {
                                ItemsToReject.Clear();
                                this.GoBack();
                            }
                            else
                                IsScanFocused = true;
                        }
                    );
            }
            else
                this.GoBack();
        }

        /// <summary>
        /// Finish needs at least one row and the IAPReject permission checked by CanSave.
        /// </summary>
        private bool CanFinishItem()
        {
            if (ItemsToReject.Any() && CanSave())
                return true;

            return false;
        }

        /// <summary>
        /// Throws if called while disabled; otherwise opens the reason dialog and continues only
        /// when it is confirmed.
        /// </summary>
        private void Finish()
        {
            if (!CanFinishItem())
                throw new InvalidOperationException();

            // The dialog hands back the same ConfirmFinishParams object, with Reason filled in by
            // the operator.
            ConfirmFinish(confirm =>
            {
                if (confirm.Confirmed)
                    OnFinishConfirmed((ConfirmFinishParams)confirm.Content);
            });
        }

        /// <summary>
        /// Raises the finish dialog with an empty reason and two label texts, and passes the
        /// dialog's result on to the caller unchanged.
        /// </summary>
        private void ConfirmFinish(Action<Confirmation> callback)
        {
            _confirmFinishRequest.Raise(new Confirmation { Title = "Reject Confirmation",
                Content = new ConfirmFinishParams {
                    Reason = string.Empty,
                    Label1Text = "  Are you sure you want to reject these items\n   to the wash area?",
                    Label2Text = "Comments regarding this rejection procedure:"
                }
            }, confirmation =>
            {
                callback.Invoke(confirmation);
            });
            
        }

        /// <summary>
        /// Copies every row's DTO into the model with the reason stamped on it, then saves; pack
        /// rows go to Model.Packs and trolley rows to Model.Trollies.
        /// </summary>
        private void OnFinishConfirmed(ConfirmFinishParams param)
        {
            _rejectReason = param.Reason;
            foreach (RejectItemViewModel item in ItemsToReject)
            {
                if (item.RejectPack != null)
                {
                    item.RejectPack.StatusReason = param.Reason;
                    Model.Packs.Add(item.RejectPack);
                }
                else if (item.RejectTrolley != null)
                {
                    item.RejectTrolley.StatusReason = param.Reason;
                    Model.Trollies.Add(item.RejectTrolley);
                }
                
            }
            // Save dispatches asynchronously and navigates back in its response; the model already
            // holds the DTO references, so clearing the rows next does not change what is sent.
            Save();
            ItemsToReject.Clear();
        }

        /// <summary>
        /// Receives the lookup popup's choice; a null result means nothing was chosen and only
        /// focus is restored.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribing first keeps one lookup from triggering more than one scan if the event
            // is published again.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The scan modifier is applied to the code here, and only the Execute call below
                // starts a scan.
                _isLookupCode = true;
                var modifierResult = AuthorizationService.ScanValueApplyModifier(result.UniqueCode);
                _scannedCode = modifierResult.Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        /// <summary>
        /// Sums the row quantities, with trolley rows counting 0; for example, rows of 2 and 1 give
        /// 3. The field is set directly because the property has no setter.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            _totalQuantity = ItemsToReject.Sum(pc => pc.Quantity);
            RaisePropertyChanged(() => TotalQuantity);
        }


        /// <summary>
        /// Sends the current code to the server with the packs already in the list so the server
        /// can judge duplicates; a blank or whitespace code sends nothing.
        /// </summary>
        private void ScannedPackRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {

                // Trackable packs are identified by id alone, so only their ids are sent.
                var scanRequest = new ScanRequestDTO
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode,
                    ExistingTrackablePackIds = ItemsToReject.Where(x => x.RejectPack != null && x.RejectPack.IsTrackable).Select(x => x.Id).ToList()
                };

                // With NTP transactional tracking on, non-trackable packs are also sent as id and
                // lot pairs.
                if (SettingService.GetBooleanSetting(SettingEnum.General_NTPTransactionalTrackingAllowed))
                {
                    scanRequest.ExistingNTPs = ItemsToReject.Where(x => x.RejectPack != null && !x.RejectPack.IsTrackable).Select(x => new PackIdAndLotDTO { Id = x.Id, Lot = x.RejectPack.LotNumber }).ToList();
                }

                DataService.DispatchRequest<GetPackForIAPRejectRequest, IAPRejectScannedPackResponse>(new GetPackForIAPRejectRequest
                    {
                         ScanRequest = scanRequest
                    }, response =>
                    {
                        // Reset before handling so a later manual scan is not reported as a
                        // lookup.
                        _isLookupCode = false;
                        OnPackScanned(response.ScanPackResult);
                    });
            
            }
        }
        /// <summary>
        /// Entry point for every scan response. It clears the last-scan flags and any warning state
        /// left by the previous scan, then branches on status.
        /// </summary>
        private void OnPackScanned(ScanPackInspectionDTO result)
        {
            ClearIsLastScanSetting();
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    // On success, GetPackAlerts reports the result once alerts are resolved.
                    GetPackAlerts(result);
                    break;

                // The warning popup is fetched asynchronously, so the scan result is reported at
                // once; the pack is added only after the popup is confirmed.
                case ScanStatusEnum.Warning:
                    Warning(result);
                    HandleScanResults(result);
                    break;

                case ScanStatusEnum.Failure:
                    FailScan(result);
                    break;
            }
        }

        /// <summary>
        /// Shows the large failure notice when it is enabled, then records and sounds the failure
        /// in the normal way.
        /// </summary>
        private void FailScan(ScanPackInspectionDTO result)
        {
            OnFailedScan(result);

            HandleScanResults(result);
        }


        /// <summary>
        /// The large notice appears only when the UI setting enables it; with it off, failures are
        /// shown only through LastScanResult.
        /// </summary>
        private void OnFailedScan(ScanPackInspectionDTO result)
        {
            if (SettingService.GetBooleanSetting(SettingEnum.UI_ScanLargeNotificationEnabled))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information
                };
                // The pack's unique code is added as extra detail when the response carries a pack
                // that has one.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }

        /// <summary>
        /// When the notice is closed the scan is ended again, which re-raises ScannedCodeValidated
        /// and restores focus.
        /// </summary>
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(new Confirmation { Content = data }, confirmation =>
                {
                    EndScanProcess();
                });

        }

        /// <summary>
        /// Common end of every scan path. It publishes the outcome, plays the failure sound only
        /// for Failure (Success and Warning share the success sound), ends the scan, and refreshes
        /// Finish because rows may have changed.
        /// </summary>
        private void HandleScanResults(ScanPackInspectionDTO result)
        {
            LastScanResult = new RejectLastScanResult
                                {
                                    Status = result.Status,
                                    IdentifiedCode = result.IdentifiedCode,
                                    Information = result.Information
                                };

            if (result.Status == ScanStatusEnum.Failure)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
            }

            EndScanProcess();

            _finishCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// Signals the view through ScannedCodeValidated and returns focus to the scan box.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Fire-and-forget note to the server about a scan the client rejected; a null or empty
        /// scan id sends nothing.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // Not interested in the outcome of this request - cant fail the scan at this late stage if it fails
            if (scanId.HasValue)
            {
                if (scanId != Guid.Empty)
                {
                    DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest { EntityId = scanId.Value, AdditionalInformation = additionalInformation }, response =>
                        {
                            // do nothing
                        });
                }
            }
        }

        /// <summary>
        /// Supplied by MEF property injection; GetPackAlerts uses it whenever a scanned pack has an
        /// alert or flag.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// Adds the pack directly unless it has an alert or flag; in that case the alert service
        /// decides through a callback whether the scan proceeds.
        /// </summary>
        private void GetPackAlerts(ScanPackInspectionDTO result)
        {
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                SoundPlayerService.PlaySound("Failure.wav");

                // The scanned area is reported as inspection-as-CSSD in the CSSD inspection
                // module, and as IAP inspection in every other module.
                ScannedAreaEnum scannedArea = ScannedAreaEnum.IAPInspection;
                if (AuthorizationService.ActiveModule == ModuleEnum.CSSDInspection)
                {
                    scannedArea = ScannedAreaEnum.InspectionAsCSSD;
                }

                var request = new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = scannedArea,
                    Callback = (canProceed, info) =>
                    {
                        // If proceeding is allowed, the pack is added. Otherwise the server is
                        // told why, and the response is turned into a failure carrying the alert
                        // text before it is reported.
                        if (canProceed)
                        {
                            AddPack(result);
                        }
                        else
                        {
                            UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);
                            result.Status = ScanStatusEnum.Failure;
                            result.Information = info;
                            HandleScanResults(result);
                        }
                    }
                };

                PackAlertService.GetPackAlerts(request);
            }
            else
            {
                AddPack(result);
            }
        }

        /// <summary>
        /// Adds a successful scan to the list and reports it. The input field is cleared through
        /// the property so the view updates.
        /// </summary>
        private void AddPack(ScanPackInspectionDTO result)
        {
            ScannedCode = string.Empty;

            // A warning history is only written when the user has acknowledged the warning.
            // _warningDTO is cleared on every scan and set when the warning is confirmed, so
            // CreateWarningHistory sends the acknowledged warning on this path.
            if (result.Status == ScanStatusEnum.Warning && _hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            // Each scan counts as one item; the response quantity is overwritten.
            result.Pack.Quantity = 1;

            // A lot read from the scan replaces the pack's own lot, so rows are split by the
            // scanned lot.
            if (result.ScannedLotNumber != null)
            {
                result.Pack.LotNumber = result.ScannedLotNumber.Value;
            }

            // A row matches on both id and lot. For example, scanning pack X with lot 5 twice
            // gives one row of quantity 2, while a later lot 6 scan starts a new row.
            RejectItemViewModel item = ItemsToReject.FirstOrDefault(p => p.Id == result.Pack.Id && p.RejectPack.LotNumber == result.Pack.LotNumber);
            if (item != null)
            {
                item.Quantity += result.Pack.Quantity;
                item.IsLastScan = true;
            }
            else
            {
                // New rows go to the top so the latest scan is first; only trackable pack ids are
                // recorded for lookup exclusion.
                ItemsToReject.Insert(0, new RejectItemViewModel(result.Pack, true));

                if (result.Pack.IsTrackable)
                {
                    _alreadyAddedItemIds.Add(result.Pack.Id);
                }
            }

            HandleScanResults(result);
            UpdateTotalQuantity();
            
        }

        /// <summary>
        /// Clears the last-scan flag on every row; the null check covers a call before the
        /// collection exists.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (ItemsToReject == null)
                return;

            foreach (RejectItemViewModel trans in ItemsToReject)
            {
                trans.IsLastScan = false;
            }
        }

        #region Overrides


        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// Resets all per-visit state. It creates the added-id list, zeroes the total, loads the
        /// operator name and a fresh model, and clears the code and the last result.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            Operator = AuthorizationService.OperatorFullName;
            _alreadyAddedItemIds = new List<Guid>();
            _totalQuantity = 0;

            Title = "Reject To Wash Area";
            IsScanFocused = true;
            IsErrorReportingDisabled = true;
            CreateDefaultModel();
            // Set through the property so the view refreshes; a previous code makes this pass
            // through the scan modifier.
            ScannedCode = null;
            LastScanResult = null;
            _finishCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Each visit starts with an empty InspectionDTO, into which OnFinishConfirmed copies the
        /// rows.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new InspectionDTO();
        }

        public override bool CanSave()
        {
            // Save is allowed only with the IAP reject permission; without it, Finish is
            // disabled.
            return AuthorizationService.HasPermission(PermissionEnum.IAPReject);
        }

        /// <summary>
        /// Throws without the IAPReject permission, matching the Finish guard.
        /// </summary>
        public override void Save()
        {
            if (!CanSave())
                throw new InvalidOperationException();

            RejectItems();
        }

        /// <summary>
        /// Sends the ids from Model.Packs with the stored reason, and navigates back once the
        /// server answers.
        /// </summary>
        private void RejectItems()
        {
            DataService.DispatchRequest<RejectItemsRequest, EmptyResponse>(new RejectItemsRequest
            {
                PackIds = Model.Packs.Select(x => x.Id).ToList(),
                Reason = _rejectReason
            }, response =>
            {
                GoBack();
            });
           
        }

        #endregion

        /// <summary>
        /// On activation this screen starts the refresh timer and closes the session; deactivation
        /// below publishes the reverse of both.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.CloseSession);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.StartSession);
        }

        #region InteractionRequests

        /// <summary>
        /// Exposed as interfaces for view-side triggers; the view supplies the dialogs these
        /// requests open.
        /// </summary>
        public IInteractionRequest EditQuantityRequest
        {
            get
            {
                return _editQuantityRequest;
            }
        }
        

        public IInteractionRequest ConfirmFinishRequest
        {
            get
            {
                return _confirmFinishRequest;
            }
        }

        /// <summary>
        /// Raised with an empty Notification at the end of each scan so the view can react to a
        /// completed scan.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated
        {
            get;
            private set;
        }

        public IInteractionRequest LargeNotificationView
        {
            get
            {
                return _largeNotificationView;
            }
        }

        #endregion

        #region Warnings

        /// <summary>
        /// Loads the warning text for the response's warning value and notifications. The response
        /// is stored only in the callback, so scanPack holds the latest warned scan when the popup
        /// opens.
        /// </summary>
        private void Warning(ScanPackInspectionDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest { EntityFilter = new EnumeratedValuesFilterDTO { EnumeratedValue = (long)result.EnumeratedWarningValue, Type = EnumeratedTypeEnum.TrackedEntityEnumWarnings, Notifications = result.Notifications } }, response => 
            {
                scanPack = result;
                RaiseWarningScreen(response.Entity);
            });
        }

        /// <summary>
        /// Fills the warning with the pack's details and shows it in the popup region; the lot
        /// shown is the scanned lot when present, otherwise the pack's own lot.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackLot = scanPack.ScannedLotNumber != null ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();

            SoundPlayerService.PlaySound("Failure.wav");
            
            // Subscribes before navigating so the popup's answer reaches WarningConfirmed, which
            // unsubscribes itself.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// A non-null DTO means the operator acknowledged the warning; a null one means it was
        /// cancelled.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            _warningDTO = dto;
            // Acknowledging sets the flag that makes AddPack save warning history, then continues
            // through the alert check with the stored scan.
            if (dto != null)
            {
                _hasWarningAcknowledged = true;
                GetPackAlerts(scanPack);
            }
            else
            {
                // A cancelled warning is reported to the server and turned into a failed scan.
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                scanPack.Status = ScanStatusEnum.Failure;
                HandleScanResults(scanPack);
            }
        }

        /// <summary>
        /// Saves the acknowledged warning, stamped with the active module; the response is ignored,
        /// and nothing is sent when no warning was stored.
        /// </summary>
        private void CreateWarningHistory()
        {
            if (_warningDTO != null)
            {
                _warningDTO.Module = AuthorizationService.ActiveModule;
                DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(new SaveWarningRequest { Entity = _warningDTO }, response => { });  
            }
        }
        #endregion
    }
}
