/*
 * Runs a scan-driven inspection screen. Each scanned code is sent to the server as a pack lookup,
 * the reply is checked for warnings and alerts, and accepted packs or trolleys are collected in
 * ItemsToInspect until the operator confirms and saves them. A scan enters through the ScannedCode
 * setter or DoScan, goes through PackScanRequest to OnPackScanned, and a pack reply that fails
 * with "Invalid code" is retried as a trolley lookup through TrolleyScanRequest and
 * OnTrolleyScanned. Warnings open a popup and resume in WarningConfirmed, which shares the pending
 * reply with AddPack through scanPack, _warningDTO and _hasWarningAcknowledged. OnNavigatedToView
 * has to run before any scan or removal, because it creates the id list and the model that
 * AddPack, AddTrolley, RemoveItem and OnFinishConfirmed write into.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// The class is exported under IInspectionViewModel for composition. KeepAlive = false lets the
    /// region discard the instance when the user navigates away, so each visit starts from a fresh
    /// view model.
    /// </summary>
    [Export(typeof(IInspectionViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class InspectionViewModel : EditableViewModel<InspectionDTO>, IInspectionViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the operator's full name for display. OnNavigatedToView fills it from the
        /// authorization service.
        /// </summary>
        private string _operator;

        /// <summary>
        /// Holds the code after ScanValueApplyModifier has been applied, not the raw text the user
        /// typed or scanned.
        /// </summary>
        private string _scannedCode;

        /// <summary>
        /// Is true only while a scan started from the lookup popup is in flight. PackScanRequest
        /// sends it as IsLookupCode, and each reply callback resets it to false.
        /// </summary>
        private bool _isLookupCode;

        /// <summary>
        /// Is the row selected in the list. Changing it re-evaluates the edit and remove commands,
        /// which both depend on it.
        /// </summary>
        private InspectionItemViewModel _selectedItem;

        /// <summary>
        /// Is the snapshot shown in the last-scan status area. It is replaced whole on every
        /// reported scan and is null after navigation.
        /// </summary>
        private InspectionLastScanResult _lastScanResult;

        /// <summary>
        /// Caches the sum of row quantities. Only UpdateTotalQuantity recomputes it, so it goes
        /// stale if quantities change any other way. Trolley rows add nothing to it because their
        /// Quantity is 0.
        /// </summary>
        private int _totalQuantity;

        private readonly DelegateCommand _editQuantityCommand;

        private readonly DelegateCommand _removeItemCommand;

        private readonly DelegateCommand _cancelCommand;

        private readonly DelegateCommand _inspectionCommand;

        private readonly DelegateCommand _scanCommand;

        /// <summary>
        /// Opens the pack lookup popup. The chosen pack comes back through the event that
        /// SetSelectedScannedCode handles.
        /// </summary>
        private readonly DelegateCommand _LocatePackCommand;

        /// <summary>
        /// Holds the rows on screen. New rows are inserted at index 0, so the newest scan is listed
        /// first, and each row wraps either a pack or a trolley.
        /// </summary>
        private readonly ObservableCollection<InspectionItemViewModel> _ItemsToInspect;

        /// <summary>
        /// Carries the current quantity to the edit dialog and brings the new value back in
        /// Content.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;

        /// <summary>
        /// Carries a ConfirmFinishParams object to the finish dialog, which returns it with the
        /// operator's reason filled in.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _confirmFinishRequest;

        /// <summary>
        /// Shows the full-screen failure message. When it closes, the scan process ends and focus
        /// returns to the scan box.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        /// <summary>
        /// Is bound by the view to put keyboard focus back on the scan input after dialogs and
        /// scans.
        /// </summary>
        private bool _isScanFocused;

        private ReturnPackResultDTO scanResult = new ReturnPackResultDTO();

        /// <summary>
        /// Holds the ids of trackable packs and of trolleys on the list, and is passed to the
        /// lookup popup as AddedPackIds. It is null until OnNavigatedToView creates it.
        /// </summary>
        private List<System.Guid> _alreadyAddedItemIds;

        /// <summary>
        /// Is set only by WarningConfirmed when a warning is accepted, and cleared at the start of
        /// every scan reply. AddPack reads it to decide whether to save warning history.
        /// </summary>
        private bool _hasWarningAcknowledged = false;

        /// <summary>
        /// Holds the warning returned by the warning popup. It is null when no warning is pending
        /// or the popup was cancelled.
        /// </summary>
        private WarningDTO _warningDTO;

        /// <summary>
        /// Holds the pack reply waiting on the warning popup. Warning's callback sets it, and
        /// RaiseWarningScreen and WarningConfirmed read and update it.
        /// </summary>
        private ScanPackInspectionDTO scanPack;
        #endregion Fields


        /// <summary>
        /// Wires every command to its handler. Edit, remove and finish get can-execute checks that
        /// the view queries. The two colour converters are shared singletons, and they get the
        /// settings service here.
        /// </summary>
        [ImportingConstructor]
        public InspectionViewModel(ISettingsService settingsService)
        {
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            _cancelCommand = new DelegateCommand(Cancel);
            _inspectionCommand = new DelegateCommand(Finish, CanFinishItem);
            _scanCommand = new DelegateCommand(ScannedPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _ItemsToInspect = new ObservableCollection<InspectionItemViewModel>();
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _confirmFinishRequest = new InteractionRequest<Confirmation>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }


        #region Properties

        /// <summary>
        /// Is false only when the IAP module is active and the lot-number-at-inspection setting is
        /// on. With WashRoom active, or with the setting off, the edit control stays visible.
        /// </summary>
        public bool IsEditQuantityVisible
        {
            get { return AuthorizationService.ActiveModule != ModuleEnum.IAP || !SettingService.GetBooleanSetting(SettingEnum.RVE_SetLotNumberAtInspection); }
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
        /// The setter compares the incoming raw value with the stored modified code, then stores
        /// the modifier's output and notifies the view.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    var valueModifierResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = valueModifierResult.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    // When the modifier reports auto-enter, the scan starts at once without the
                    // user pressing the scan command. Setting ScannedCode from code can therefore
                    // start a request.
                    if (valueModifierResult.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public InspectionLastScanResult LastScanResult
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
        /// Raising CanExecuteChanged here lets the edit and remove buttons enable or disable as the
        /// selection moves.
        /// </summary>
        public InspectionItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);

                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removeItemCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// This returns the same collection for the object's whole lifetime, so bindings made once
        /// stay valid after Clear.
        /// </summary>
        public ObservableCollection<InspectionItemViewModel> ItemsToInspect
        {
            get { return _ItemsToInspect; }
        }

        #endregion Properties

        #region View Methods
        /// <summary>
        /// Subscribes before opening the popup so the chosen pack reaches SetSelectedScannedCode.
        /// That handler unsubscribes on its first call, whether or not a pack was chosen.
        /// </summary>
        private void LocateScanPacks()
        {
            EventAggregator
                .GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>()
                .Subscribe(SetSelectedScannedCode);

            // This is the fixed set of pack statuses the lookup may list. Statuses not named here
            // are not passed in the filter.
            var statuses = new List<TrackedEntityStatusEnum>
                                                        {
                                                            TrackedEntityStatusEnum.ClinicalDecon_Decontaminated,
                                                            TrackedEntityStatusEnum.ClinicalDecon_Returned,
                                                            TrackedEntityStatusEnum.ClinicalDecon_PartiallyReturned,
                                                            TrackedEntityStatusEnum.ClinicalDecon_PriorityBlocked,
                                                            TrackedEntityStatusEnum.ClinicalDecon_QualityAssurance,
                                                            TrackedEntityStatusEnum.ClinicalDecon_Unknown,
                                                            TrackedEntityStatusEnum.ClinicalDecon_UnknownHeld,
                                                            TrackedEntityStatusEnum.ClinicalDecon_UnknownReleased,
                                                            TrackedEntityStatusEnum.Quarantined,
                                                            TrackedEntityStatusEnum.ClinicalDecon_FlyingSquadPacked,
                                                            TrackedEntityStatusEnum.ClinicalDecon_FlyingSquadAllocated,
                                                            TrackedEntityStatusEnum.ClinicalDecon_GeneralInProgress,
                                                            TrackedEntityStatusEnum.ClinicalDecon_OrthoticsInProgress,
                                                            TrackedEntityStatusEnum.ClinicalDecon_EndoscopeInProgress,
                                                            TrackedEntityStatusEnum.Load_Rejected,
                                                            TrackedEntityStatusEnum.Load_Processing,
                                                            TrackedEntityStatusEnum.Load_Processed,
                                                            TrackedEntityStatusEnum.Load_PendingSterilisation,
                                                            TrackedEntityStatusEnum.Load_AwaitingAssembly,
                                                            TrackedEntityStatusEnum.Load_InSterilisation,
                                                            TrackedEntityStatusEnum.Assembly_Production,
                                                            TrackedEntityStatusEnum.Assembly_Preview,
                                                            TrackedEntityStatusEnum.Assembly_Available,
                                                            TrackedEntityStatusEnum.Assembly_Reserved,
                                                            TrackedEntityStatusEnum.Available_ReProcess,
                                                            TrackedEntityStatusEnum.Available_Used,
                                                            TrackedEntityStatusEnum.Available_WaitingReProcess,
                                                            TrackedEntityStatusEnum.Available_MedicalCheck,
                                                            TrackedEntityStatusEnum.Available_ReturnFromCustomer,
                                                            TrackedEntityStatusEnum.Available_Available,
                                                            TrackedEntityStatusEnum.Dispatch_Despatched,
                                                            TrackedEntityStatusEnum.Dispatch_Distributed,
                                                            TrackedEntityStatusEnum.Dispatch_Deployed,
                                                            TrackedEntityStatusEnum.Dispatch_DespatchedStock,
                                                            TrackedEntityStatusEnum.Dispatch_Imbedded,
                                                            TrackedEntityStatusEnum.Dispatch_InTransit,
                                                            TrackedEntityStatusEnum.Dispatch_OutOfArea,
                                                            TrackedEntityStatusEnum.Dispatch_AheadOfOrder,
                                                            TrackedEntityStatusEnum.Planning_MakeUpPack,
                                                            TrackedEntityStatusEnum.Planning_ReProcess,
                                                            TrackedEntityStatusEnum.Planning_Available,
                                                            TrackedEntityStatusEnum.Planning_AtIAP,
                                                            TrackedEntityStatusEnum.Planning_Dirty,
                                                            TrackedEntityStatusEnum.Planning_Clean,
                                                            TrackedEntityStatusEnum.Planning_Processing,
                                                            TrackedEntityStatusEnum.Planning_SterilisationWash,
                                                            TrackedEntityStatusEnum.Planning_Sterilising,
                                                            TrackedEntityStatusEnum.Planning_Meducheck,
                                                            TrackedEntityStatusEnum.Planning_InUse,
                                                            TrackedEntityStatusEnum.Planning_WaitingSterilisation,
                                                            TrackedEntityStatusEnum.Planning_WaitingAssemble,
                                                            TrackedEntityStatusEnum.Planning_AwaitingWasher,
                                                            TrackedEntityStatusEnum.Planning_WasherInProgress,
                                                            TrackedEntityStatusEnum.Planning_SafeToReload,
                                                            TrackedEntityStatusEnum.Planning_AtCustomerPremises,
                                                            TrackedEntityStatusEnum.Planning_OnLoanTemporaryForPlanning,
                                                            TrackedEntityStatusEnum.Planning_Reserved,
                                                            TrackedEntityStatusEnum.Planning_WaitingLoanBack,
                                                            TrackedEntityStatusEnum.Planning_MedicalChecksInProgress,
                                                            TrackedEntityStatusEnum.Planning_PackRecoveryInProgress,
                                                            TrackedEntityStatusEnum.Planning_PackRecovered,
                                                            TrackedEntityStatusEnum.Planning_PreConditioning,
                                                            TrackedEntityStatusEnum.Planning_SorterInspection,
                                                            TrackedEntityStatusEnum.Planning_Sorting,
                                                            TrackedEntityStatusEnum.Planning_TestTesting,
                                                            TrackedEntityStatusEnum.Planning_PreservationSolution,
                                                            TrackedEntityStatusEnum.Planning_Contaminated,
                                                            TrackedEntityStatusEnum.Planning_WaitingForCleaning,
                                                            TrackedEntityStatusEnum.Planning_PendingManualCleaning
                                                        };

            // The donated loan-bank and reuse-bank statuses join the filter only when nested
            // tracked entities are enabled in settings.
            if (SettingService.GetBooleanSetting(SettingEnum.IN_EnableNestedTrackedEntities))
            {
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBank);
                statuses.Add(TrackedEntityStatusEnum.DonatedForReuseBank);
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBank_Dispatched);
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBank_OnLoan);
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBank_PendingLabelling);
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBank_PendingMedicalCheck);
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBank_RejectedMedicalCheck);
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBank_ProcessedWithoutLoan);
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBank_ReturnFromDonor);
                statuses.Add(TrackedEntityStatusEnum.DonatedForReuseBank_Dispatched);
                statuses.Add(TrackedEntityStatusEnum.DonatedForReuseBank_PendingLabelling);
                statuses.Add(TrackedEntityStatusEnum.DonatedForReuseBank_PendingMedicalCheck);
                statuses.Add(TrackedEntityStatusEnum.DonatedForReuseBank_RejectedMedicalCheck);
                statuses.Add(TrackedEntityStatusEnum.DonatedForReuseBank_BecomesCLPrivateStock);
                statuses.Add(TrackedEntityStatusEnum.DonatedForReuseBank_ProcessedAsPreparedStock);
                statuses.Add(TrackedEntityStatusEnum.DonatedForReuseBank_ReturnFromDonor);
                statuses.Add(TrackedEntityStatusEnum.DonatedForLoanBankRecipient);
            }

            // IsTrackable stays null, so the filter does not restrict by trackability.
            // AddedPackIds hands over the current list of ids already added.
            ScanPackLookUpFilterDTO filter = new ScanPackLookUpFilterDTO
            {
                IsTrackable = null,
                PackStatus = statuses.ToArray(),
                AddedPackIds = _alreadyAddedItemIds
            };

            // The filter travels as the navigation parameter to the lookup view shown in the popup
            // region.
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, filter);

        }
        /// <summary>
        /// The setter notifies only on a change. Setting it to true while it is already true raises
        /// no event.
        /// </summary>
        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    this.RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }
    
        #endregion View Methods
     
        #region Commands


        /// <summary>
        /// Runs ScannedPackRequest. The auto-enter path in ScannedCode and the lookup callback
        /// invoke it directly as well.
        /// </summary>
        public ICommand DoScan
        {
            get
            {
                return _scanCommand;
            }
        }

        public ICommand LocatePack
        {
            get
            {
                return _LocatePackCommand;
            }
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

        public ICommand InspectionCommand
        {
            get { return _inspectionCommand; }
        }

        #region EditQuantity

        /// <summary>
        /// Allows editing only for a selected non-trackable pack. Trolley rows have no
        /// InspectionPack and fail the null check. Trackable packs fail the IsTrackable test.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedItem != null && SelectedItem.InspectionPack != null && !SelectedItem.InspectionPack.IsTrackable;
        }

        /// <summary>
        /// Throws when called while editing is not allowed. The dialog starts with the row's
        /// quantity and hands the new value back in Content.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            _editQuantityRequest.Raise(
                new Confirmation { Title = "Edit Quantity", Content = SelectedItem.Quantity },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // The cast expects the dialog to return an int in Content. Any other type
                        // throws InvalidCastException here.
                        SelectedItem.Quantity = (int)confirmation.Content;
                        UpdateTotalQuantity();
                        // Focus returns to the scan box on both confirm and cancel, so scanning
                        // can continue straight away.
                        this.IsScanFocused = true;
                        return;
                    }
                    this.IsScanFocused = true;

                })
                ;

        }

        #endregion EditQuantity



        #region Remove Item

        /// <summary>
        /// Any selected row can be removed, pack or trolley.
        /// </summary>
        private bool CanRemoveItem()
        {
            return SelectedItem != null;
        }

        /// <summary>
        /// Asks for confirmation naming the row's description. Only a confirmed answer changes the
        /// list.
        /// </summary>
        private void RemoveItem()
        {
            if (!CanRemoveItem())
            {
                throw new InvalidOperationException();
            }

            this.RaiseConfirmInteractionRequest("Remove Item", string.Format("Are you sure you wish to remove the item '{0}'?", SelectedItem.Description),
                c =>
                {
                    if (c)
                    {
                        // Drops the id so the lookup filter and later scans no longer treat the
                        // item as added. For non-trackable packs the id was never stored, and
                        // List.Remove just returns false.
                        _alreadyAddedItemIds.Remove(SelectedItem.Id);
                        ItemsToInspect.Remove(SelectedItem);
                        // Finish is re-evaluated because removing the last row disables it.
                        _inspectionCommand.RaiseCanExecuteChanged();
                        UpdateTotalQuantity();
                        this.IsScanFocused = true;
                        return;
                    }
                    this.IsScanFocused = true;
                });

        }
        #endregion Remove Item

        #region Cancel



        /// <summary>
        /// Always permits cancel. The guard in Cancel exists only for the same pattern the other
        /// commands follow.
        /// </summary>
        private bool CanCancel()
        {
            return true;
        }

        /// <summary>
        /// With an empty list it navigates back at once. Otherwise it asks first, and declining
        /// keeps the list and refocuses the scan box.
        /// </summary>
        private void Cancel()
        {
            if (!CanCancel())
            {
                throw new InvalidOperationException();
            }
            if (ItemsToInspect.Count > 0)
            {
                this.RaiseConfirmInteractionRequest(
                    "Cancel",
                    "Are you sure you wish to cancel inspection?",
                    c =>
                    {
                        if (c)
                        {
                            // The list is cleared before navigating back so nothing collected
                            // survives into the next use of this instance.
                            ItemsToInspect.Clear();
                            GoBack();
                            return;

                        }
                        this.IsScanFocused = true;
                    });

                return;

            }
            GoBack();


        }

        #endregion Cancel



        #region Finish

        /// <summary>
        /// Enables finishing once at least one row exists. Callers raise CanExecuteChanged after
        /// adding, removing or reporting a scan.
        /// </summary>
        private bool CanFinishItem()
        {
            if (ItemsToInspect.Any())
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Throws on an empty list. OnFinishConfirmed runs only when the confirmation dialog is
        /// accepted.
        /// </summary>
        private void Finish()
        {
            if (!CanFinishItem())
            {
                throw new InvalidOperationException();
            }

            ConfirmFinish(confirm =>
            {
                if (confirm.Confirmed)
                {
                    OnFinishConfirmed((ConfirmFinishParams)confirm.Content);
                }
            });

        }

        /// <summary>
        /// Opens the dialog with an empty reason and two prompt labels. The dialog returns the same
        /// ConfirmFinishParams in Content, and the callback receives the whole Confirmation.
        /// </summary>
        private void ConfirmFinish(Action<Confirmation> callback)
        {
            _confirmFinishRequest.Raise(
                new Confirmation
                {
                    Title = "Inspection Confirmation",
                    Content = new ConfirmFinishParams
                    {
                        Reason = string.Empty,
                        Label1Text = "  Have you inspected these items according to your \n   internal procedural guidelines?",
                        Label2Text = "Comments regarding this inspection procedure:"
                    }
                },
                confirmation =>
                {
                    callback(confirmation);
                });
        }

        /// <summary>
        /// Copies the operator's reason onto each wrapped DTO, then adds packs to Model.Packs and
        /// trolleys to Model.Trollies. A row with neither is skipped.
        /// </summary>
        private void OnFinishConfirmed(ConfirmFinishParams param)
        {
            foreach (InspectionItemViewModel it in ItemsToInspect)
            {
                if (it.InspectionPack != null)
                {
                    it.InspectionPack.StatusReason = param.Reason;
                    Model.Packs.Add(it.InspectionPack);
                }
                else if (it.InspectionTrolley != null)
                {
                    it.InspectionTrolley.StatusReason = param.Reason;
                    Model.Trollies.Add(it.InspectionTrolley);
                }
            }
            // Save throws InvalidOperationException without the inspection permission. In that
            // case the Clear below does not run and the rows stay on screen.
            Save();

            // The rows are cleared as soon as Save returns, without waiting for the server replies
            // that SaveInspection chains.
            ItemsToInspect.Clear();



        }
        #endregion Finish

        /// <summary>
        /// Handles the lookup popup's result. It unsubscribes first, so one subscription serves one
        /// popup, and a null result only refocuses the scan box.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            this.EventAggregator
               .GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>()
               .Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The flag is set before the code is stored. The modifier is applied without its
                // auto-enter, so only the DoScan below runs the scan, with the flag set.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }
            // Focus returns to the scan box whether or not a pack was chosen.
            this.IsScanFocused = true;
        }

        #endregion Commands


        #region Methods

        /// <summary>
        /// Recomputes the total from the rows. For example, pack rows of 3 and 1 plus one trolley
        /// row give 3 + 1 + 0 = 4, and an empty list gives 0.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            _totalQuantity = ItemsToInspect.Sum(pc => pc.Quantity);
            RaisePropertyChanged(() => TotalQuantity);
        }

        /// <summary>
        /// Only a non-blank code starts a lookup. Empty, null or whitespace-only codes are ignored
        /// without feedback.
        /// </summary>
        private void ScannedPackRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                PackScanRequest();
                return;
            }
        }

        /// <summary>
        /// Is reached only when a pack lookup fails with "Invalid code". It sends the same
        /// ScannedCode as a trolley lookup and clears the last-scan marks before handling the
        /// reply.
        /// </summary>
        private void TrolleyScanRequest()
        {
            GetTrolleyForInspectionRequest request = new GetTrolleyForInspectionRequest
            {
                ScannedCode = ScannedCode
            };
            DataService.DispatchRequest<GetTrolleyForInspectionRequest, InspectionScannedTrolleyResponse>(request, trolleyResponse =>
            {
                ClearIsLastScanSetting();
                OnTrolleyScanned(trolleyResponse.ScanTrolleyResult);
            });
        }

        /// <summary>
        /// Builds one request for both modules. The active module picks the server call: WashRoom
        /// uses the wash-area lookup, and any other module uses the IAP lookup.
        /// </summary>
        private void PackScanRequest()
        {
            var request = new ScanRequestDTO { ScannedCode = ScannedCode, IsLookupCode = _isLookupCode };

            if (ItemsToInspect != null)
            {
                // Lists the trackable packs already collected by id so the server request can
                // include them. Non-trackable packs and trolleys are left out.
                request.ExistingTrackablePackIds = ItemsToInspect.Where(x => x.InspectionPack != null && x.InspectionPack.IsTrackable)
                .Select(x => x.Id).ToList();
            }

            if (AuthorizationService.ActiveModule == ModuleEnum.WashRoom)
            {
                DataService.DispatchRequest<GetPackForWashAreaInspectionRequest, WashAreaInspectionScannedPackResponse>(
                new GetPackForWashAreaInspectionRequest
                {
                    ScanRequest = request
                },
                response =>
                {
                    // The lookup flag is cleared in the reply so the next manual scan is not sent
                    // as a lookup.
                    _isLookupCode = false;

                    OnPackScanned(response.ScanPackResult);
                });
            }
            else
            {
                // Only on the IAP path, and only with lot numbers set at inspection, the request
                // also carries each non-trackable row's id and lot pair.
                if (SettingService.GetBooleanSetting(SettingEnum.RVE_SetLotNumberAtInspection))
                {
                    request.ExistingNTPs = ItemsToInspect.Where(x => x.InspectionPack != null && !x.InspectionPack.IsTrackable).Select(x => new PackIdAndLotDTO { Id = x.Id, Lot = x.InspectionPack.LotNumber }).ToList();
                }

                DataService.DispatchRequest<GetPackForIAPInspectionRequest, IAPInspectionScannedPackResponse>(
                new GetPackForIAPInspectionRequest
                {
                    ScanRequest = request
                },
                response =>
                {
                    _isLookupCode = false;

                    OnPackScanned(response.ScanPackResult);
                });
            }
            

        }

        /// <summary>
        /// Branches on the server's status. Unknown statuses fall through with no feedback and no
        /// focus change.
        /// </summary>
        private void OnPackScanned(ScanPackInspectionDTO result)
        {
            ClearIsLastScanSetting();
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            // Resets warning state before branching so a previous scan's acknowledgement cannot
            // leak into this one; AddPack only records warning history when the flag was set by
            // WarningConfirmed.
            switch (result.Status)
            {
                // A success goes through the alert check, which may add the pack.
                // HandleScanResults runs straight after, even while an alert check is still
                // pending.
                case ScanStatusEnum.Success:
                    GetPackAlerts(result);
                    HandleScanResults(result);
                    break;
                // A warning asks the server for the warning definition and opens the popup. The
                // pack is added later, only if WarningConfirmed accepts it.
                case ScanStatusEnum.Warning:
                    Warning(result);
                    HandleScanResults(result);
                    break;
                case ScanStatusEnum.Failed:
                    {
                        // The exact text "Invalid code" sends the same code to the trolley lookup
                        // instead of reporting a failure. Any other failure text is reported as it
                        // is.
                        if (result.Information == "Invalid code")
                        {
                            TrolleyScanRequest();
                            return;
                        }
                        HandleScanResults(result);
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles trolley replies, and clears warning state the same way pack replies do. Success
        /// and Warning both go through the duplicate and empty check first.
        /// </summary>
        private void OnTrolleyScanned(ScanTrolleyInspectionDTO result)
        {
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                case ScanStatusEnum.Warning:
                    {
                        if (!IsDuplicateTrolley(result))
                        {
                            CheckForTrolleyWarning(result);

                        }
                        break;
                    }

                // A failed trolley lookup is reported as returned, with the failure sound.
                case ScanStatusEnum.Failed:
                    HandleScanTrolleyResults(result);
                    break;
            }

        }

        /// <summary>
        /// Returns true after reporting, when the trolley is already on the list or is not in
        /// status Load_Empty. The reply is rewritten to Failed with an explanatory message and the
        /// scan box is cleared. A reply without a Trolley counts as not duplicate.
        /// </summary>
        private bool IsDuplicateTrolley(ScanTrolleyInspectionDTO result)
        {
            if (ItemsToInspect == null)
            {
                return false;
            }
            if (result.Trolley != null)
            {
                if (AlreadyAddedItem(result.Trolley.Id))
                {
                    ScannedCode = string.Empty;
                    result.Status = ScanStatusEnum.Failed;
                    result.Information = "Item already added";
                    HandleScanTrolleyResults(result);
                    return true;
                }
                else if (result.Trolley.Status != TrackedEntityStatusEnum.Load_Empty)
                {
                    ScannedCode = string.Empty;
                    result.Status = ScanStatusEnum.Failed;
                    result.Information = "The Trolley is not empty";
                    HandleScanTrolleyResults(result);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches by Id across both pack and trolley rows. An empty list short-circuits to false.
        /// </summary>
        private bool AlreadyAddedItem(System.Guid id)
        {
            if (ItemsToInspect != null && ItemsToInspect.Any())
            {
                var itemFound = ItemsToInspect.FirstOrDefault(p => p.Id == id) != null;
                return itemFound;
            }
            return false;
        }

        /// <summary>
        /// Shows the optional full-screen failure, then reports the result in the normal way.
        /// </summary>
        private void FailScan(ScanPackInspectionDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        /// <summary>
        /// Runs only when full-screen notifications for pack failures are enabled. It plays the
        /// failure sound and shows the server's information text as the message.
        /// </summary>
        private void OnFailedScan(ScanPackInspectionDTO result)
        {
            if (SettingService.GetBooleanSetting(SettingEnum.ForceFullScreenNotificationForPackFailures))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                LargeNotificationData data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                };

                // The pack's unique code is added as extra detail only when the reply carries a
                // pack with a code.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }
                RaiseLargeNotificationView(data);
            }
        }

        /// <summary>
        /// Shows the full-screen message. Closing it in any way ends the scan process, which
        /// signals validation and refocuses the scan box.
        /// </summary>
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {

            _largeNotificationView.Raise(
                new Confirmation
                {
                    Content = data
                },
                confirmation =>
                {
                    EndScanProcess();
                });
        }

        /// <summary>
        /// Routes warnings to the popup and successes to the alert check, then reports the result
        /// for every status.
        /// </summary>
        private void CheckForWarning(ScanPackInspectionDTO result)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;
                case ScanStatusEnum.Success:
                    GetPackAlerts(result);
                    break;
            }
            HandleScanResults(result);
        }

        /// <summary>
        /// Adds the trolley only on Success. A Warning that passed the duplicate check is reported
        /// with the success sound but is not added.
        /// </summary>
        private void CheckForTrolleyWarning(ScanTrolleyInspectionDTO result)
        {
            if (result.Status == ScanStatusEnum.Success)
            {
                AddTrolley(result);
            }
            else
            {

                HandleScanTrolleyResults(result);
            }
        }

        /// <summary>
        /// Stores a fresh snapshot for the status area. Only Failed plays the failure sound, so
        /// Warning and Success both play the success sound.
        /// </summary>
        private void HandleScanResults(ScanPackInspectionDTO result)
        {
            this.LastScanResult = new InspectionLastScanResult
            {
                Status = result.Status,
                IdentifiedCode = result.IdentifiedCode,
                Information = result.Information
            };

            if (result.Status == ScanStatusEnum.Failed)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
            }
            EndScanProcess();
            // Finish is re-evaluated because this scan may have added the first row.
            _inspectionCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Does the same for trolley replies: snapshot, sound by status, end of scan, and a Finish
        /// refresh.
        /// </summary>
        private void HandleScanTrolleyResults(ScanTrolleyInspectionDTO result)
        {
            this.LastScanResult = new InspectionLastScanResult
            {
                Status = result.Status,
                IdentifiedCode = result.IdentifiedCode,
                Information = result.Information
            };

            if (result.Status == ScanStatusEnum.Failed)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
            }
            EndScanProcess();
            _inspectionCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sends extra failure detail for a server-side scan record. It does nothing when the id is
        /// null or Guid.Empty, and the empty reply is ignored.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                    true,
                    new UpdateScanResultRequest
                    {
                        EntityId = scanId.Value,
                        AdditionalInformation = additionalInformation
                    },
                    response => { });
            }
        }

        /// <summary>
        /// Tells the view the scanned code has been handled and puts focus back on the scan input.
        /// </summary>
        private void EndScanProcess()
        {
            this.ScannedCodeValidated.Raise(new Notification());
            this.IsScanFocused = true;
        }

        /// <summary>
        /// This property is filled by composition after construction, so it is not available inside
        /// the constructor.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }
        /// <summary>
        /// Packs with an alert or flag play the failure sound and go to the alert service with the
        /// area picked by module. The callback adds the pack or marks the reply failed with the
        /// service's text, and reports it either way. A reply with a null Pack throws
        /// NullReferenceException here.
        /// </summary>
        private void GetPackAlerts(ScanPackInspectionDTO result)
        {
            if ((result.Pack.IsAlertOrFlagAssigned))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                // WashRoom maps to the wash area and every other module to IAP.
                var area = AuthorizationService.ActiveModule == ModuleEnum.WashRoom ? ScannedAreaEnum.WashArea : ScannedAreaEnum.IAP;
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = area,
                    Callback = (canProceed, info) =>
                    {
                        if (canProceed)
                        {
                            AddPack(result);
                        }
                        else
                        {
                            // Records the alert failure against the server's scan record before
                            // the reply is shown as Failed.
                            UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);
                            result.Status = ScanStatusEnum.Failed;
                            result.Information = info;
                        }
                        HandleScanResults(result);

                    }
                });
                // Returning here stops the pack being added before the alert service answers.
                return;
            }
            AddPack(result);
        }

        /// <summary>
        /// Clears the scan box and writes warning history when a warning was accepted. It then
        /// forces the scanned quantity to 1 and merges the pack into the list.
        /// </summary>
        private void AddPack(ScanPackInspectionDTO result)
        {
            ScannedCode = string.Empty;

            if (_hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            result.Pack.Quantity = 1;
            // A lot number read from the scan replaces the pack's own lot. This affects which row
            // the pack merges into.
            if (result.ScannedLotNumber.HasValue)
            {
                result.Pack.LotNumber = (int)result.ScannedLotNumber;
            }
            // Rows merge only on the same id and the same lot. For example, a non-trackable pack
            // with lot 5 scanned twice gives one row of quantity 2, while lot 6 starts a second
            // row.
            InspectionItemViewModel foundItem = ItemsToInspect.FirstOrDefault(p => p.Id == result.Pack.Id && p.InspectionPack.LotNumber == result.Pack.LotNumber);
            if (foundItem != null)
            {
                foundItem.Quantity += result.Pack.Quantity;
                foundItem.IsLastScan = true;
            }
            else
            {
                // A new row is inserted at the top and flagged as the last scan.
                // ClearIsLastScanSetting already cleared the flag on the other rows.
                ItemsToInspect.Insert(0, new InspectionItemViewModel(result.Pack, true));
                if (result.Pack.IsTrackable)
                {
                    // Only trackable pack ids are recorded, so non-trackable packs can be scanned
                    // again and merged.
                    _alreadyAddedItemIds.Add(result.Pack.Id);
                }
            }
            HandleScanResults(result);
            UpdateTotalQuantity();

        }

        /// <summary>
        /// Clears the scan box, then either marks an existing row with the same id as the last scan
        /// or inserts a new trolley row at the top and records its id.
        /// </summary>
        private void AddTrolley(ScanTrolleyInspectionDTO result)
        {
            ScannedCode = string.Empty;
            var existingTrolleyItem = ItemsToInspect.FirstOrDefault(p => p.Id == result.Trolley.Id);
            if (existingTrolleyItem != null)
            {
                existingTrolleyItem.IsLastScan = true;
            }
            else
            {
                ItemsToInspect.Insert(0, new InspectionItemViewModel(result.Trolley, true));
                _alreadyAddedItemIds.Add(result.Trolley.Id);
            }
            HandleScanTrolleyResults(result);
        }

        /// <summary>
        /// Clears the last-scan highlight on every row so only the row touched by the current reply
        /// ends up marked.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (ItemsToInspect == null)
            {
                return;
            }
            foreach (var packViewModel in ItemsToInspect)
            {
                packViewModel.IsLastScan = false;
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// Resets the screen for a new inspection. It creates the id list and the empty model,
        /// clears the code and the last result, and refocuses the scan box.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            Operator = AuthorizationService.OperatorFullName;

            // A new list is created on each navigation, so ids from an earlier session never reach
            // the lookup filter.
            _alreadyAddedItemIds = new List<Guid>();

            _totalQuantity = 0;

            Title = "Inspection";

            //Scanning
            IsScanFocused = true;

            // Turns off error reporting for this screen; scan problems are reported through
            // LastScanResult and sounds.
            IsErrorReportingDisabled = true;

            CreateDefaultModel();

            ScannedCode = null;

            LastScanResult = null;

            //Finish
            _inspectionCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Starts each inspection with an empty InspectionDTO whose Packs and Trollies lists
        /// OnFinishConfirmed fills.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new InspectionDTO();
        }

        /// <summary>
        /// Allows saving only with the permission to create and approve inspections. This is
        /// checked again inside Save.
        /// </summary>
        public override bool CanSave()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CanCreateAndApproveInspection);
        }

        /// <summary>
        /// Throws when the permission is missing; otherwise it starts the chained save.
        /// </summary>
        public override void Save()
        {
            if (!CanSave()) throw new InvalidOperationException();
            SaveInspection();

        }

        /// <summary>
        /// Saves trolleys first, then saves pack history from inside the trolley reply, and
        /// navigates back only after the pack reply. Each reply replaces the model's list with what
        /// the server returned.
        /// </summary>
        private void SaveInspection()
        {
            DataService.DispatchRequest<SaveInspectionTrolleyRequest, SaveInspectionTrolleyResponse>(
                                new SaveInspectionTrolleyRequest() { Entities = Model.Trollies } ,
                                trolleyResponse =>
                                {
                                    Model.Trollies = trolleyResponse.Entities;
                                    DataService.DispatchRequest<SaveInspectedPackHistoryRequest, SaveInspectedPackHistoryResponse>(
                                new SaveInspectedPackHistoryRequest
                                {
                                    Packs = Model.Packs,
                                    ProcessingModule = AuthorizationService.ActiveModule.Value
                                },
                                response =>
                                {
                                    Model.Packs = response.Packs;

                                    GoBack();
                                });
                                   
                                });


        }

        /// <summary>
        /// While the view is active, the refresh timer runs and session-user control is stopped.
        /// OnViewDeactivated reverses both.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Stop);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();


            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Resume);
        }
        #endregion Methods




        /// <summary>
        /// Exposes the edit dialog request for the view to bind.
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
        /// The view binds here to learn when a scan has been handled. EndScanProcess raises it with
        /// an empty Notification.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest LargeNotificationView
        {
            get
            {
                return _largeNotificationView;
            }
        }

        #region ViewModels

        /// <summary>
        /// Presents one list row over either a pack or a trolley DTO. Each constructor sets only
        /// one of them. Pack-only properties return defaults for trolleys, and their setters leave
        /// trolleys unchanged.
        /// </summary>
        public sealed class InspectionItemViewModel : NotificationObject
        {
            #region Fields

            private readonly PackInspectionDTO _inspectionPack;

            private readonly InspectionTrolleyDTO _inspectionTrolley;
            private readonly DateTime _dateTimeScanned;
            private bool _isLastScan;

            #endregion

            #region Constructors

            public InspectionItemViewModel(PackInspectionDTO returnPack, bool isLastScan)
            {
                _inspectionPack = returnPack;
                // The creation time stands as the scan time and is exposed as DateTimeLoaded. A
                // later merge into this row does not change it.
                _dateTimeScanned = DateTime.Now;
                IsLastScan = isLastScan;
            }

            public InspectionItemViewModel(InspectionTrolleyDTO returnTrolley, bool isLastScan)
            {
                _inspectionTrolley = returnTrolley;
                _dateTimeScanned = DateTime.Now;
                IsLastScan = isLastScan;
            }

            #endregion

            #region Public Properties


            public PackInspectionDTO InspectionPack
            {
                get { return _inspectionPack; }
            }

            public InspectionTrolleyDTO InspectionTrolley
            {
                get { return _inspectionTrolley; }
            }

            /// <summary>
            /// Trolley rows show the fixed type "TROLLEY". Setting it on a trolley row has no
            /// effect.
            /// </summary>
            public string PackItemType
            {
                get { return _inspectionPack == null ? "TROLLEY" : _inspectionPack.PackItemType; }
                set
                {
                    if (_inspectionPack != null && _inspectionPack.PackItemType != value)
                    {
                        _inspectionPack.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public string UserCode
            {
                get { return _inspectionPack == null ? null : _inspectionPack.UserCode; }
                set
                {
                    if (_inspectionPack != null && _inspectionPack.UserCode != value)
                    {
                        _inspectionPack.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string UniqueCode
            {
                // The getter reads from whichever DTO the row wraps.
                get { return _inspectionPack == null ? _inspectionTrolley.UniqueCode : _inspectionPack.UniqueCode; }
                set
                {
                    if (_inspectionPack != null
                        ? _inspectionPack.UniqueCode != value
                        : _inspectionTrolley.UniqueCode != null)
                    {
                        if (_inspectionPack != null)
                        {
                            _inspectionPack.UniqueCode = value;
                        }
                        else
                        {
                            _inspectionTrolley.UniqueCode = value;
                        }
                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }


            /// <summary>
            /// Description reads and writes whichever DTO the row wraps. RemoveItem's confirmation
            /// message uses it.
            /// </summary>
            public string Description
            {
                get { return _inspectionPack == null ? _inspectionTrolley.Description : _inspectionPack.Description; }
                set
                {
                    if (_inspectionPack != null
                        ? _inspectionPack.Description != value
                        : _inspectionTrolley.Description != value)
                    {
                        if (_inspectionPack != null)
                        {
                            _inspectionPack.Description = value;
                        }
                        else
                        {
                            _inspectionTrolley.Description = value;
                        }
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public string GIAI
            {
                get { return _inspectionPack == null ? null : _inspectionPack.GIAI; }
                set
                {
                    if (_inspectionPack != null && _inspectionPack.GIAI != value)
                    {
                        _inspectionPack.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            /// <summary>
            /// Trolley rows report 0, so UpdateTotalQuantity counts only pack quantities.
            /// </summary>
            public int Quantity
            {
                get { return _inspectionPack == null ? 0 : _inspectionPack.Quantity; }
                set
                {
                    if (_inspectionPack != null && _inspectionPack.Quantity != value)
                    {
                        _inspectionPack.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            public PackPriorityEnum CurrentPriority
            {
                get
                {
                    // Trolley rows report Normal priority.
                    return _inspectionPack == null ? PackPriorityEnum.Normal : _inspectionPack.CurrentPriority;
                }
                set
                {
                    if (_inspectionPack != null && _inspectionPack.CurrentPriority != value)
                    {
                        _inspectionPack.CurrentPriority = value;
                        RaisePropertyChanged(() => CurrentPriority);
                    }
                }
            }

            /// <summary>
            /// Returns the row's creation time.
            /// </summary>
            public DateTime? DateTimeLoaded
            {
                get { return _dateTimeScanned; }
            }

            /// <summary>
            /// Returns the wrapped DTO's id. It is used for duplicate checks, merging and the
            /// added-id list.
            /// </summary>
            public System.Guid Id
            {
                get
                {
                    if (_inspectionPack == null)
                    {
                        return _inspectionTrolley.Id;
                    }

                    return _inspectionPack.Id;
                }
                set
                {
                    if (_inspectionPack != null
                        ? _inspectionPack.Id != value
                        : _inspectionTrolley.Id != value)
                    {
                        if (_inspectionPack != null)
                        {
                            _inspectionPack.Id = value;
                        }
                        else
                        {
                            _inspectionTrolley.Id = value;
                        }

                        RaisePropertyChanged(() => Id);
                    }
                }
            }

            /// <summary>
            /// The setter notifies only on a change, so clearing an already cleared row sends no
            /// event.
            /// </summary>
            public bool IsLastScan
            {
                get { return _isLastScan; }
                set
                {
                    if (_isLastScan != value)
                    {
                        _isLastScan = value;
                        RaisePropertyChanged(() => IsLastScan);
                    }
                }
            }


            #endregion

            #region Object 

            /// <summary>
            /// Equality is delegated to the wrapped DTO's Equals. Any object that is not an
            /// InspectionItemViewModel is unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                var pack = obj as InspectionItemViewModel;

                if (pack != null)
                {
                    return _inspectionPack == null ? _inspectionTrolley.Equals(pack._inspectionTrolley) : _inspectionPack.Equals(pack._inspectionPack);
                }

                return false;
            }

            /// <summary>
            /// The hash comes from the same wrapped DTO that Equals compares, which keeps the two
            /// consistent.
            /// </summary>
            public override int GetHashCode()
            {
                return _inspectionPack == null ? _inspectionTrolley.GetHashCode() : _inspectionPack.GetHashCode();
            }
            #endregion

        }

        /// <summary>
        /// Snapshot of one reported scan for the status display. A new instance replaces it each
        /// time rather than being mutated.
        /// </summary>
        public sealed class InspectionLastScanResult
        {
            #region Constructors

            public InspectionLastScanResult()
            {
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets or sets the Status
            /// </summary>
            public ScanStatusEnum Status { get; set; }

            /// <summary>
            /// Gets or sets the IdentifiedCode
            /// </summary>
            public string IdentifiedCode { get; set; }

            /// <summary>
            /// Gets or sets the Information
            /// </summary>
            public string Information { get; set; }
            #endregion
        }


        #endregion

        #region Warning

        /// <summary>
        /// Asks the server for the warning definition by the reply's enumerated warning value,
        /// passing along its notifications. The reply callback stores the scan reply and opens the
        /// popup.
        /// </summary>
        private void Warning(ScanPackInspectionDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Warning,
                        Notifications = result.Notifications
                    }
                },
                response =>
                {
                    // record the pack that triggered this warning.
                    scanPack = result;

                    this.RaiseWarningScreen(response.Entity);
                });
        }

        /// <summary>
        /// Copies the pack's details onto the warning so the popup can show them. It subscribes
        /// WarningConfirmed, then sets the popup region's Context before navigating so the view
        /// finds the warning there.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;
            // The lot shown prefers the scanned lot: a scanned lot of 12 shows "12", and with no
            // scanned lot the pack's own lot number is shown.
            dto.PackLot = scanPack.ScannedLotNumber.HasValue 
                ? scanPack.ScannedLotNumber.ToString()
                : scanPack.Pack.LotNumber.ToString();
            SoundPlayerService.PlaySound("Failure.wav");
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            this.RegionManager.Regions["PopupRegion"].Context = dto;
            this.RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// Unsubscribes first, so each popup answer is handled once. A non-null warning means it
        /// was accepted and the pack continues to the alert check; null means cancelled.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            this._warningDTO = dto;
            if (dto != null)
            {
                _hasWarningAcknowledged = true;
                // The acknowledged warning is converted to Success so GetPackAlerts and AddPack
                // treat the pack as accepted, while _hasWarningAcknowledged stays true for that
                // call, so AddPack records the warning history from this path.
                this.scanPack.Status = ScanStatusEnum.Success;
                this.scanPack.Information = "OK";
                this.GetPackAlerts(this.scanPack);
            }
            else
            {
                // A cancelled warning is recorded against the server's scan record and reported as
                // a failed scan with the failure sound.
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                this.scanPack.Status = ScanStatusEnum.Failed;
                this.HandleScanResults(this.scanPack);
            }
        }

        /// <summary>
        /// Stamps the active module on the accepted warning and saves it; the empty reply is
        /// ignored. Nothing is sent when no warning is held.
        /// </summary>
        private void CreateWarningHistory()
        {
            if (_warningDTO != null)
            {
                _warningDTO.Module = AuthorizationService.ActiveModule;

                DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(
                    new SaveWarningRequest
                    {
                        Entity = _warningDTO
                    },
                    response => { });
            }
        }

        #endregion Warning
    }
}
