/*
 * Drives a screen for crediting packs that were despatched earlier. Each scanned code goes to the
 * server, and the answer either adds a pack to PacksToCredit, merges it into an existing row, asks
 * the operator to confirm a warning, or rejects it. Which commands are enabled depends on that
 * list, on two settings read on navigation, and on whether every listed pack is off site. A credit
 * is checked by ValidateAllPackAreInInvoice and CheckPacks, which load the typed invoice and
 * prorate each row's charges; it then passes through the print-options dialog and
 * PopulateModelBeforeSave to the save, and ends in PrintAndClose. Removing packs from an invoice
 * uses the same check but sends a removal request and reprints the packs left on the invoice, with
 * no save.
 */
namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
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
    using System.Linq.Expressions;
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Interactivity;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ValueConverters;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.Despatch.Interactivity;
    using SyvaVan.Client.Modules.Despatch.Models;
    using SyvaVan.Client.Modules.Despatch.Services;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Despatch;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Despatch;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Despatch;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.Validation;

    [Export(typeof(IDespatchCreditPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class DespatchCreditPackViewModel : AddEditRecordViewModel<DespatchCreditDTO>, IDespatchCreditPackViewModel
    {
        private IDespatchDataService _despatchDataService;
        private IDespatchPrintService _despatchPrintService;
        /// <summary>
        /// _creditAndReturnAllowed and _creditAndLeaveAllowed are loaded from settings in
        /// OnNavigatedToView. They are the permission half of CanCreditReturn and CanCreditLeave.
        /// </summary>
        private bool _creditAndReturnAllowed;
        private bool _creditAndLeaveAllowed;
        /// <summary>
        /// Set to false by CreditLeave and to true by CreditReturn. It is copied into
        /// Model.ReturnToDespatch only when the model is populated, after the invoice has loaded
        /// and the dialogs have closed.
        /// </summary>
        private bool _returnToDespatch;
        /// <summary>
        /// Becomes true once any listed pack is not off site. AddPack only ever sets it, and
        /// RemovePack recomputes it from the remaining rows. While it is true, CreditReturn and
        /// RemoveFromInvoice stay disabled.
        /// </summary>
        private bool _notAllPacksAreOffSitePreTheatre;
        private string _operator;
        private string _scannedCode;
        /// <summary>
        /// Backs OriginalInvoice. When it is not blank, validation loads this invoice, and
        /// CheckPacks overwrites it with that invoice's UniqueCode.
        /// </summary>
        private string _originalInvoiceRef;
        /// <summary>
        /// Sum of all row quantities. UpdateTotalQuantity is its only writer.
        /// </summary>
        private int _totalQuantity;
        /// <summary>
        /// Built by SetPrintOptions and replaced by the dialog's edited copy when the dialog is
        /// confirmed. PrintAndClose hands it to the print service.
        /// </summary>
        private DespatchPrintOptionsData _printOptionsData;

        private PackViewModel _selectedPack;
        private ScanPackResultDTO _lastScanResult;
        /// <summary>
        /// True only between a lookup result arriving in SetSelectedScannedCode and the next scan
        /// response. It travels with the scan request as IsLookupCode.
        /// </summary>
        private bool _isLookupCode;

        private DelegateCommand _findInvoiceCommand;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _cancelCreditCommand;
        private DelegateCommand _creditReturnCommand;
        private DelegateCommand _creditLeaveCommand;
        private DelegateCommand _removeFromInvoiceCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _LocatePackCommand;

        private ObservableCollection<PackViewModel> _packsToCredit;

        private string _issueTypeLabel;

        /// <summary>
        /// Each interaction request opens a dialog in the view. The callback passed to Raise runs
        /// when that dialog closes, so code placed after a Raise call does not wait for the
        /// operator.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest = new InteractionRequest<Confirmation>();
        private readonly InteractionRequest<Confirmation> _largeNotificationView = new InteractionRequest<Confirmation>();
        private readonly InteractionRequest<Confirmation> _despatchPrintOption = new InteractionRequest<Confirmation>();

        /// <summary>
        /// Holds the ids of trackable packs added to the list. Entries leave with their rows, and
        /// the list is emptied on cancel, on save and on removal from an invoice.
        /// </summary>
        private List<Guid> addedPackIds = new List<Guid>();


        [ImportingConstructor]
        public DespatchCreditPackViewModel(IDespatchDataService despatchDataService, IDespatchPrintService despatchPrintService, ISettingsService settingsService) 
        {
            _despatchDataService = despatchDataService;
            _despatchPrintService = despatchPrintService;

            // Every command that has a can-execute method is refreshed by the setters and by
            // UpdateTotalQuantity below. The scan and locate commands have no such method, so they
            // are always enabled.
            _findInvoiceCommand = new DelegateCommand(FindInvoice, CanFindInvoice);
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _cancelCreditCommand = new DelegateCommand(CancelCredit);
            _creditReturnCommand = new DelegateCommand(CreditReturn, CanCreditReturn);
            _creditLeaveCommand = new DelegateCommand(CreditLeave, CanCreditLeave);
            _removeFromInvoiceCommand = new DelegateCommand(RemoveFromInvoice, CanRemoveFromInvoice);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);


            _packsToCredit = new ObservableCollection<PackViewModel>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            // The colour converters are reached through their static Instance, so the settings
            // service assigned here is used by every binding that goes through those instances.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        public ICommand DoScan =>  _scanCommand;

        public ICommand LocatePack => _LocatePackCommand;

        public ICommand FindInvoiceCommand => _findInvoiceCommand;

        public ICommand EditQuantityCommand => _editQuantityCommand;

        public ICommand RemovePackCommand => _removePackCommand;

        public ICommand CancelCreditCommand => _cancelCreditCommand;

        public ICommand CreditReturnCommand => _creditReturnCommand;

        public ICommand CreditLeaveCommand => _creditLeaveCommand;

        public ICommand RemoveFromInvoiceCommand => _removeFromInvoiceCommand;

        /// <summary>
        /// Read from settings on every get, not cached. Quantity editing is hidden when
        /// despatch-credit quantities are restricted to one.
        /// </summary>
        public bool IsEditQuantityVisible => !SettingService.GetBooleanSetting(SettingEnum.DespatchingRestrictDespatchCreditQuantityToOne);

        public bool IsRemoveFromInvoiceVisible => SettingService.GetBooleanSetting(SettingEnum.DespatchCreditCanRemovePackFromInvoice);

        public string Operator
        {
            get
            {
                return _operator;
            }

            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    RaisePropertyChanged(() => Operator);
                }
            }
        }

        public string IssueTypeLabel
        {
            get
            {
                return _issueTypeLabel;
            }

            set
            {
                if (_issueTypeLabel != value)
                {
                    _issueTypeLabel = value;
                    RaisePropertyChanged(() => IssueTypeLabel);
                }
            }
        }

        /// <summary>
        /// Read-only for the view. Changes are announced only through UpdateTotalQuantity.
        /// </summary>
        public int TotalQuantity => _totalQuantity;

        public string OriginalInvoice
        {

            get
            {
                return _originalInvoiceRef;
            }

            set
            {
                if (_originalInvoiceRef != value)
                {
                    _originalInvoiceRef = value;
                    // The remove-from-invoice command needs a non-blank invoice reference, so its
                    // enabled state is refreshed whenever the reference changes.
                    _removeFromInvoiceCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(() => OriginalInvoice);
                }
            }
        }
        public string ScannedCode
        {
            get
            {
                return _scannedCode;
            }

            set
            {
                if (_scannedCode != value)
                {
                    // The authorization service's modifier rewrites the raw value. If it reports
                    // auto-enter, the scan is dispatched at once, as if the operator had pressed
                    // enter. The stored code is the modified one, so it can differ from the raw
                    // value the view sent.
                    ScanValueModifierResult modifiedResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifiedResult.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (modifiedResult.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanPackResultDTO LastScanResult
        {
            get
            {
                return _lastScanResult;
            }

            set
            {
                if (_lastScanResult != value)
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }



        public PackViewModel SelectedPack
        {
            get
            {
                return _selectedPack;
            }

            set
            {
                if (_selectedPack != value)
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);

                    // Edit and remove both depend on having a selection, so their enabled state is
                    // refreshed here.
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<PackViewModel> PacksToCredit => _packsToCredit;

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // The handler unsubscribes itself first, so it runs once per subscription. A null
            // result only restores scan focus.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
            if (result != null)
            {
                // This flag marks the next scan request as coming from a lookup. The scan response
                // resets it. The modifier is applied without its auto-enter, so only the DoScan
                // below dispatches.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        private bool _isScanFocused;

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

        /// <summary>
        /// Sums the row quantities; for example, rows of 2 and 3 give 5. It then refreshes the
        /// three commands whose availability depends on the row count or on the off-site flag, so
        /// call it after any change to the list.
        /// </summary>
        private void UpdateTotalQuantity() 
        {
            _totalQuantity = 0;
            foreach (PackViewModel p in PacksToCredit)
            {
                _totalQuantity = _totalQuantity + p.Quantity;
            }
            RaisePropertyChanged(() => TotalQuantity);

            _creditReturnCommand.RaiseCanExecuteChanged();
            _creditLeaveCommand.RaiseCanExecuteChanged();
            _removeFromInvoiceCommand.RaiseCanExecuteChanged();
        }

        private void DispatchGetPackRequest()
        {
            // Blank or whitespace input sends nothing.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var request = new ScanRequestDTO
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode
                };

                if (PacksToCredit != null)
                {
                    // Trackable packs always go by id alone. Non-trackable rows are sent only
                    // under the quantity-to-one setting, and then as id-and-lot pairs, because the
                    // same non-trackable pack can sit in several rows with different lots.
                    request.ExistingTrackablePackIds = PacksToCredit
                        .Where(x => x.Model.Pack.IsTrackable)
                        .Select(x => x.PackId)
                        .ToList();

                    if (SettingService.GetBooleanSetting(SettingEnum.DespatchingRestrictDespatchCreditQuantityToOne))
                    {
                        request.ExistingNTPs = PacksToCredit
                            .Where(x => !x.Model.Pack.IsTrackable)
                            .Select(x => new PackIdAndLotDTO { Id = x.PackId, Lot = x.Lot })
                            .ToList();
                    }
                }

                DataService.DispatchRequest<GetPackForDespatchCreditRequest, DespatchCreditPackScanResult>(new GetPackForDespatchCreditRequest { ScanRequest = request }, response =>
                {
                    // The response first clears the lookup flag and every row's last-scan
                    // highlight. Only the row that AddPack then touches ends up highlighted.
                    _isLookupCode = false;
                    ClearIsLastScanSetting();
                    OnPackScanned(response);

                });
            }
        }

        private void OnPackScanned(DespatchCreditPackScanResult result)
        {
            // Any status other than the three despatch-credit statuses is ignored: nothing is
            // added, no sound plays and scan focus is not restored.
            switch (result.ScanPackResult.Status)
            {
                case ScanStatusEnum.AcceptedDespatchCredit:
                    AddPack(result);
                    break;
                case ScanStatusEnum.WarningDespatchCredit:
                    OnWarningScan(result);
                    break;
                case ScanStatusEnum.RejectedDespatchCredit:
                    FailScan(result.ScanPackResult);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A rejected scan keeps ScannedCode so the operator can still see the code; any other
        /// status clears it. Both paths end in EndScanProcess.
        /// </summary>
        private void HandleScanResults(ScanPackResultDTO result)
        {
            LastScanResult = result;

            if (result.Status == ScanStatusEnum.RejectedDespatchCredit)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");

                ScannedCode = string.Empty;
            }

            EndScanProcess();
        }

        private void EndScanProcess()
        {
            // ScannedCodeValidated tells the view the scan has been handled, and focus returns to
            // the scan box for the next code.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void OnWarningScan(DespatchCreditPackScanResult result)
        {
            // The message shows the warning first, then each notification, one per line.
            var warningMessages = new List<string> { result.ScanPackResult.Warning };
            warningMessages.AddRange(result.ScanPackResult.Notifications);
            // If the operator declines, nothing is added and HandleScanResults is never called, so
            // no sound plays and the scanned code stays in the box.
            RaiseConfirmInteractionRequest("Warning", string.Join(Environment.NewLine, warningMessages), (c) =>
            {
                if (c)
                {
                    AddPack(result);
                    // The multi-site warning is recorded against the pack and the current
                    // operator, and only after the operator has accepted a warning that carried
                    // notifications.
                    if(result.ScanPackResult.Notifications.Any())
                    {
                        DataService.DispatchRequest<MultiSiteWarningRequest, EmptyResponse>(new MultiSiteWarningRequest
                        {
                            MultiSiteWarningDetails = new MultiSiteWarningDTO
                            {
                                PackId = result.ScanPackResult.Pack.Id,
                                ErrorType = EnumeratedValueEnum.MultiSiteWarningPackProcessing,
                                ChangedById = AuthorizationService.OperatorId.Value
                            }
                        });
                    }
                }
            });
        }

        private void FailScan(ScanPackResultDTO result)
        {
            // When the large-font setting is on, that notice is raised before the usual rejection
            // handling, and closing it calls EndScanProcess a second time.
            OnFailedScan(result);
            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackResultDTO result)
        {
            // With the setting off, a failed scan is reported only through LastScanResult and the
            // failure sound in HandleScanResults.
            if (SettingService.GetBooleanSetting(SettingEnum.DespatchShowFailedScansInLargeFont))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                };

                // The pack's unique code is shown as extra information only when the result
                // includes a pack that has one.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }
                RaiseLargeNotificationView(data);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // The dialog receives a fresh copy of the data. When it closes, the scan-validated
            // notice is raised and focus returns to the scan box.
            _largeNotificationView.Raise(new Confirmation { Content = new LargeNotificationData { Title = data.Title, Content = data.Content, AdditionalInfo = data.AdditionalInfo } }, (Confirmation confirmation) =>
            {
                EndScanProcess();
            });
        }

        private void ClearIsLastScanSetting()
        {
            if (PacksToCredit == null)
            {
                return;
            }

            foreach (var ptc in PacksToCredit)
            {
                ptc.IsLastScan = false;
            }
        }

        private void AddPack(DespatchCreditPackScanResult result)
        {
            var entity = result.ScanPackResult;

            // Every scan starts as a quantity of one, stamped with the current regional time.
            var packTracking = new PackTrackingDTO
            {
                Id = entity.Pack.Id,
                Pack = entity.Pack,
                Status = entity.Pack.Status,
                DateTimeLoaded = GetCurrentDateAndTimeInRegion(),
                Lotnumber = entity.Pack.Lot,
                Quantity = 1
            };

            // A lot number read from the scanned code overrides the lot stored on the pack.
            if (entity.ScannedLotNumber != null)
            {
                packTracking.Lotnumber = entity.ScannedLotNumber.Value;
            }

            ScannedCode = string.Empty;

            // Only this line ever sets the flag during scanning, and nothing here clears it. One
            // pack that is not off site therefore keeps CreditReturn disabled until RemovePack
            // recalculates.
            if (!_notAllPacksAreOffSitePreTheatre && !result.PackIsOffSite)
            {
                _notAllPacksAreOffSitePreTheatre = true;
            }

            // The credit transfer point is the pack's last despatch location, or its default
            // transfer point when no last location is recorded.
            Guid creditTP = entity.Pack.LastDespatchLocationId == null ? entity.Pack.DefaultTransferPointId : entity.Pack.LastDespatchLocationId.GetValueOrDefault();

            // An empty list has nothing to merge with, so the pack is always inserted.
            if (PacksToCredit.Count == 0)
            {
                // New rows go in at index 0 so the latest scan is on top, and they are flagged as
                // the last scan.
                PacksToCredit.Insert(0, new PackViewModel(packTracking, creditTP, true, result.PackIsOffSite));
                if(packTracking.Pack.IsTrackable)
                {
                    addedPackIds.Add(packTracking.Id);
                }
            }
            else
            {
                // Rows merge only when pack id, lot and transfer point all match. Scanning a
                // non-trackable pack with lot 7 twice at the same transfer point gives one row of
                // quantity 2. The same pack with lot 8 adds a second row.
                PackViewModel existingTrackableSetPack = PacksToCredit.FirstOrDefault(p => p.PackId == packTracking.Pack.Id && p.Lot == packTracking.Lotnumber && p.InvoiceTransferPointId == creditTP);

                if (existingTrackableSetPack != null)
                {
                    existingTrackableSetPack.Quantity = existingTrackableSetPack.Quantity + packTracking.Quantity;
                    existingTrackableSetPack.IsLastScan = true;
                }
                else
                {
                    PacksToCredit.Insert(0, new PackViewModel(packTracking, creditTP, true, result.PackIsOffSite));
                    if (entity.Pack.IsTrackable)
                    {
                        addedPackIds.Add(packTracking.Id);
                    }
                }
            }

            // AddPack is reached only for accepted scans and confirmed warnings, so
            // HandleScanResults plays the success sound here. The totals and command states are
            // refreshed afterwards.
            HandleScanResults(entity);

            UpdateTotalQuantity();
        }

        #region EditQuantityCommand
        private bool CanEditQuantity()
        {
            // Only non-trackable rows can be edited. Trackable rows change quantity only by
            // merging scans in AddPack.
            return SelectedPack != null && !SelectedPack.Model.Pack.IsTrackable;
        }

        private void EditQuantity()
        {
            // Guards against calls that bypass the command's enabled state, for example from code.
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            // The dialog edits a copy that starts at the current quantity. The row changes only on
            // confirm, and focus returns to the scan box either way.
            _editQuantityRequest.Raise(new Confirmation { Title = "Edit Quantity", Content = new EditQuantityDespatchData { Quantity = SelectedPack.Quantity } }, (Confirmation confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    EditQuantityDespatchData m = (EditQuantityDespatchData)confirmation.Content;
                    SelectedPack.Quantity = m.Quantity;
                    UpdateTotalQuantity();
                }
                IsScanFocused = true;
            });
        }
        #endregion

        #region RemovePackCommand
        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        private void RemovePack()
        {
            if (!CanRemovePack())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Remove Item", string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description), (bool c) =>
            {
                if (c)
                {
                    // A single remaining row is removed by clearing the whole list, which also
                    // resets the off-site flag to false.
                    if (PacksToCredit.Count == 1)
                    {
                        addedPackIds.Remove(PacksToCredit[0].Model.Id);
                        _notAllPacksAreOffSitePreTheatre = false;
                        PacksToCredit.Clear();
                    }
                    else
                    {
                        // Removes the first row whose id and lot match the selection, then breaks,
                        // because a foreach cannot continue once the collection has changed.
                        foreach (PackViewModel p in PacksToCredit)
                        {
                            if (p.Id == SelectedPack.Id && p.Lot == SelectedPack.Lot)
                            {
                                addedPackIds.Remove(p.Model.Id);
                                PacksToCredit.Remove(p);
                                break;
                            }
                        }
                        // The off-site flag is recomputed from the rows that remain. Removing the
                        // only on-site row, for example, re-enables CreditReturn once
                        // UpdateTotalQuantity refreshes it.
                        _notAllPacksAreOffSitePreTheatre = PacksToCredit.Any(ptc => !ptc.IsOffSite);
                    }
                    UpdateTotalQuantity();
                }
                IsScanFocused = true;
            });
        }
        #endregion

        #region CancelCreditCommand
        private bool CanCancelCredit()
        {
            return true;
        }

        private void CancelCredit()
        {
            if (!CanCancelCredit())
            {
                throw new InvalidOperationException();
            }

            // An empty list needs no confirmation. Otherwise the rows are discarded and the screen
            // is left only if the operator confirms.
            if (PacksToCredit.Count > 0)
            {
                RaiseConfirmInteractionRequest("Cancel Credit", "Are you sure you wish to cancel the crediting of Items?", (bool c) =>
                {
                    if (c)
                    {
                        addedPackIds.Clear();
                        PacksToCredit.Clear();
                        GoBack();
                    }
                });
            }
            else
            {
                GoBack();
            }
        }
        #endregion

        #region CreditLeaveCommand
        private bool CanCreditLeave()
        {
            // Unlike credit-and-return, credit-and-leave does not need the packs to be off site.
            if (_creditAndLeaveAllowed && PacksToCredit.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void CreditLeave()
        {
            if (!CanCreditLeave())
            {
                throw new InvalidOperationException();
            }
            // The destination is fixed before validation because it is copied into the model only
            // later, after the asynchronous invoice load and any dialog.
            _returnToDespatch = false;
            ValidateAllPackAreInInvoice(false);
        }
        #endregion

        #region CreditReturnCommand
        private bool CanCreditReturn()
        {
            if (_creditAndReturnAllowed && PacksToCredit.Count > 0 && (!_notAllPacksAreOffSitePreTheatre))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void CreditReturn()
        {
            if (!CanCreditReturn())
            {
                throw new InvalidOperationException();
            }
            // Marks the credit as returning to despatch. PopulateModelBeforeSave reads this later.
            _returnToDespatch = true;
            ValidateAllPackAreInInvoice(false);
        }
        #endregion

        #region FindInvoiceCommand
        private bool CanFindInvoice()
        {
            if (PacksToCredit.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void FindInvoice()
        {
            if (!CanFindInvoice())
            {
                throw new InvalidOperationException();
            }
        }
        #endregion

        #region DespatchCreditCommand - RemoveFromInvoiceCommand
        /// <summary>
        /// Removal needs listed rows, every row off site and a typed invoice reference, because the
        /// removal request targets one loaded invoice.
        /// </summary>
        private bool CanRemoveFromInvoice()
        {
            if (PacksToCredit.Count > 0 && !_notAllPacksAreOffSitePreTheatre && !string.IsNullOrWhiteSpace(_originalInvoiceRef))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void RemoveFromInvoice()
        {
            if (!CanRemoveFromInvoice())
            {
                throw new InvalidOperationException();
            }
            // Passing true makes validation end in the removal request instead of the print dialog
            // and save.
            ValidateAllPackAreInInvoice(true);
        }
        #endregion

        /// <summary>
        /// With no invoice reference there is nothing to check: a save goes straight to the print
        /// options and a removal does nothing. Otherwise the invoice is loaded asynchronously and
        /// CheckPacks continues in the callback.
        /// </summary>
        private void ValidateAllPackAreInInvoice(bool remove)
        {
            if (string.IsNullOrWhiteSpace(_originalInvoiceRef))
            {
                if (!remove)
                {
                    SelectPrintOptions();
                }
            }
            else //load the invoice and check packs
            {
                DataService.DispatchRequest<GetDespatchInvoiceByInvoiceNumberRequest, DespatchInvoiceResponse>(new GetDespatchInvoiceByInvoiceNumberRequest { InvoiceReference = _originalInvoiceRef }, response =>
                {
                    CheckPacks(response.Entity, remove);
                });
            }
        }

        private void CheckPacks(DespatchInvoiceDTO entity, bool remove)
        {
            string errors = string.Empty;

            // An invoice counts as found only when the response is non-null and its id is not
            // empty.
            if (entity != null && entity.Id != new Guid())
            {
                // The typed reference is replaced by the invoice's own unique code, so the later
                // steps use that value. The field is written directly, so OriginalInvoice bindings
                // are not notified.
                _originalInvoiceRef = entity.UniqueCode;

                foreach (PackViewModel pack in PacksToCredit)
                {
                    // Each row must match an active invoice pack by pack id alone; the lot is
                    // ignored. Packs already removed from the invoice, which carry a removal date,
                    // do not count.
                    DespatchInvoicePackDTO invPack = entity.InvoicePacks.FirstOrDefault(ip => ip.PackId == pack.PackId && !ip.RemovalDate.HasValue);
                    if (invPack == null)
                    {
                        errors += string.Format("{0} is not part of the original invoice", pack.Description);
                        errors += Environment.NewLine;
                    }
                    else
                    {
                        // A row that passes takes the invoice's transfer point and prorated
                        // charges even when other rows fail.
                        if (pack.Quantity > invPack.Quantity)
                        {
                            errors += string.Format("{0} credit quantity of {1} is greater than despatched quantity of {2}", pack.Description, pack.Quantity, invPack.Quantity);
                            errors += Environment.NewLine;
                        }
                        else
                        {
                            pack.InvoiceTransferPointId = invPack.TransferPointId;
                            // Each charge is prorated by the credited share of the invoiced
                            // quantity. An invoice cost of 30 for 3 units, credited at 2, gives 30
                            // * 2 / 3 = 20. VAT, delivery, extra, labour and consumable follow the
                            // same rule.
                            pack.Cost = (invPack.Cost * pack.Quantity) / invPack.Quantity.GetValueOrDefault();
                            pack.VAT = (invPack.VAT * pack.Quantity) / invPack.Quantity.GetValueOrDefault();
                            pack.Delivery = (invPack.Delivery * pack.Quantity) / invPack.Quantity.GetValueOrDefault();
                            pack.Extra = (invPack.Extra * pack.Quantity) / invPack.Quantity.GetValueOrDefault();
                            pack.Labour = (invPack.Labour * pack.Quantity) / invPack.Quantity.GetValueOrDefault();
                            pack.Consumable = (invPack.Consumable * pack.Quantity) / invPack.Quantity.GetValueOrDefault();
                        }
                    }
                }
            }
            else
            {
                errors = "Unable to find original invoice.  Please review before trying to save";
            }

            // Any error blocks the whole action, so no row is removed or saved.
            if (string.IsNullOrEmpty(errors))
            {
                if (remove)
                {
                    RemovePacksFromInvoice(entity.Id);
                }
                else
                {
                    SelectPrintOptions();
                }
            }
            else
            {
                string messageToShow = "The follow Item(s) did not pass validation before";

                if (remove)
                {
                    messageToShow += " remove." + Environment.NewLine;
                }
                else
                {
                    messageToShow += " save." + Environment.NewLine;
                }

                // A null invoice shows only the not-found text. An invoice with an empty id keeps
                // the header line before that text.
                if (entity == null)
                {
                    messageToShow = errors;
                }
                else
                {
                    messageToShow += errors;
                }

                RaiseNotificationRequest("Error", messageToShow);
            }
        }

        private void RemovePacksFromInvoice(Guid invoiceId)
        {
            DataService.DispatchRequest<RemovePacksFromInvoiceRequest, DespatchInvoiceRemoveResponse>(new RemovePacksFromInvoiceRequest { PackIds = PacksToCredit.Select(ptc => ptc.PackId).ToList(), InvoiceId = invoiceId }, response =>
            {
                // The model takes the invoice id so the reprint refers to that invoice. Without
                // the reprint setting, nothing further happens and the rows stay listed.
                Model.Id = invoiceId;
                if (SettingService.GetBooleanSetting(SettingEnum.DespatchCreditRePrintOptionsOnRemoveFromInvoice))
                {
                    SelectPrintOptionsOnRemove(response.InvoicePacks);
                }
            });
        }

        private void SetPrintOptions()
        {
            _printOptionsData = new DespatchPrintOptionsData
            {
                Printers = PrinterService.LaserOutputs,
                SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter,
                OverrideDefaultCopies = false,
                InvoiceQty = null,
                StatementQty = null,
                DeliveryNoteQty = null,
                TransferDeliveryNoteQty = null,
                TrolleyDeliveryNoteQty = null
            };

            // Invoice pages are split by transfer point when the setting is on and combined
            // otherwise. References always start combined and unsplit.
            _printOptionsData.PrintingSplitByTP = SettingService.GetBooleanSetting(SettingEnum.DespatchPrintingSplitByTP);
            _printOptionsData.PrintingCombine = !_printOptionsData.PrintingSplitByTP;
            _printOptionsData.ReferenceSplitOn = "None";
            _printOptionsData.ReferenceSplitByTrolley = false;
            _printOptionsData.ReferenceSplitByTP = false;
            _printOptionsData.ReferenceCombine = true;

            // Counts the distinct transfer points across the rows. Rows at A, A and B give 2,
            // which shows the page-grouping choice.
            int noOfpages = PacksToCredit.Select(x => x.InvoiceTransferPointId).Distinct().Count();

            if (noOfpages > 1)
            {
                _printOptionsData.ShowPrintPageGrouping = true;
            }
        }

        private void SelectPrintOptionsOnRemove(List<DespatchInvoicePackDTO> packList)
        {
            SetPrintOptions();

            if (SettingService.GetBooleanSetting(SettingEnum.DespatchCreditRePrintOptionsOnRemoveFromInvoice))
            {
                // Invoice packs without a removal date are still on the invoice. If none remain
                // there is nothing to reprint, so the list is cleared and the screen closes.
                // Otherwise the operator confirms or edits the options, and cancelling leaves
                // everything as it is.
                if (packList.Any(pl => !pl.RemovalDate.HasValue))
                {
                    _despatchPrintOption.Raise(new Confirmation { Title = "Reprint Adjustment Invoice", Content = _printOptionsData }, (Confirmation confirmation) =>
                    {
                        if (confirmation.Confirmed && confirmation.Content != null)
                        {
                            _printOptionsData = (DespatchPrintOptionsData)confirmation.Content;
                            PopulateModelOnRemove(packList);
                        }
                    });
                }
                else
                {
                    RaiseNotificationRequest("No Prints Available", "All packs were removed from the invoice so there are none left to print.");
                    PacksToCredit.Clear();
                    OriginalInvoice = string.Empty;
                    GoBack();
                }
            }
            else
            {
                PopulateModelOnRemove(packList);
            }
        }

        private void PopulateModelOnRemove(List<DespatchInvoicePackDTO> packList)
        {
            Model.ReturnToDespatch = _returnToDespatch;
            Model.OriginalInvoiceRef = _originalInvoiceRef;
            // InvoicePacks becomes the list the server returned, so the reprint shows the invoice
            // after the removal rather than the credited rows. No save request is made on this
            // path.
            Model.InvoicePacks = new List<DespatchInvoicePackDTO>();
            Model.InvoicePacks = packList;
            addedPackIds.Clear();
            PrintAndClose(Model);
        }

        private void SelectPrintOptions()
        {
            SetPrintOptions();

            // The same reprint setting also decides whether the save path shows the print-options
            // dialog. Cancelling that dialog abandons the save and leaves the rows listed.
            if (SettingService.GetBooleanSetting(SettingEnum.DespatchCreditRePrintOptionsOnRemoveFromInvoice))
            {
                _despatchPrintOption.Raise(new Confirmation { Title = "Credit Items Print Options", Content = _printOptionsData }, (Confirmation confirmation) =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        _printOptionsData = (DespatchPrintOptionsData)confirmation.Content;
                        PopulateModelBeforeSave();
                    }
                });
            }
            else
            {
                PopulateModelBeforeSave();
            }
        }

        private void PopulateModelBeforeSave()
        {
            Model.ReturnToDespatch = _returnToDespatch;
            Model.OriginalInvoiceRef = _originalInvoiceRef;
            // storedOriginalInvoice tracks whether all rows agree on one last invoice reference.
            // It starts false when the operator typed a reference, and the typed reference then
            // wins.
            bool storedOriginalInvoice = true;
            string storedInvoiceRef = string.Empty;

            if (!string.IsNullOrEmpty(_originalInvoiceRef))
            {
                storedOriginalInvoice = false;
            }

            Model.InvoicePacks = new List<DespatchInvoicePackDTO>();

            foreach (PackViewModel p in PacksToCredit)
            {
                var despatchInvoicePack = new DespatchInvoicePackDTO()
                {
                    PackId = p.PackId,
                    TransferPointId = p.InvoiceTransferPointId,
                    Quantity = p.Quantity,
                    Cost = p.Cost,
                    VAT = p.VAT,
                    Delivery = p.Delivery,
                    Extra = p.Extra,
                    Labour = p.Labour,
                    Consumable = p.Consumable,
                    Lot = p.Lot
                };

                // The first non-empty reference is remembered, and any later different one ends
                // the check. References X, X give X; X, Y leave the typed value in place. An empty
                // reference before X is replaced by X, but an empty one after X ends the check.
                if (storedOriginalInvoice)
                {
                    if (string.IsNullOrEmpty(storedInvoiceRef))
                    {
                        storedInvoiceRef = p.LastInvoiceReference;
                    }
                    else if (p.LastInvoiceReference != storedInvoiceRef)
                    {
                        storedOriginalInvoice = false;
                    }
                }

                Model.InvoicePacks.Add(despatchInvoicePack);

            }

            // This overwrites the typed reference only when none was typed and the rows agreed.
            if (storedOriginalInvoice)
            {
                Model.OriginalInvoiceRef = storedInvoiceRef;
            }

            addedPackIds.Clear();

            // Model must be complete before this call, because DispatchSaveRequest sends Model as
            // it stands.
            Save();
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// The operator and the settings are read fresh on each navigation. UpdateTotalQuantity
        /// runs last so the credit commands re-evaluate against the newly loaded permission flags.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            Operator = AuthorizationService.OperatorFullName;
            OriginalInvoice = string.Empty;
            _creditAndReturnAllowed = SettingService.GetBooleanSetting(SettingEnum.DespatchShowCreditAndReturnToDespatch);
            _creditAndLeaveAllowed = SettingService.GetBooleanSetting(SettingEnum.DespatchShowCreditAndLeave);
            IssueTypeLabel = "Credit Items Previously Issued";
            IsScanFocused = true;

            UpdateTotalQuantity();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            this.Title = "Credit Items";

            ScannedCode = null;
            LastScanResult = null;
        }

        protected override void CreateDefaultModel()
        {
            Model = new DespatchCreditDTO();
        }

        /// <summary>
        /// Saving requires the credit-items permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.CanCreditItems;
        }

        protected override void DispatchSaveRequest(Action<DespatchCreditDTO> onSaved)
        {
            // The entity returned in the response is what gets passed on, not Model, so the
            // printout uses the response's CreditUniqueCode.
            DataService.DispatchRequest<SaveDespatchCreditRequest, DespatchCreditResponse>(new SaveDespatchCreditRequest { Entity = Model }, response =>
            {
                onSaved(response.Entity);
            });
        }

        protected override void OnSaved(DespatchCreditDTO entity)
        {
            PrintAndClose(entity);
        }

        private void PrintAndClose(DespatchCreditDTO entity)
        {
            // The list is cleared and the screen left before printing. Printing needs only the
            // entity and the options, not the rows.
            PacksToCredit.Clear();
            GoBack();

            var printPackList = new List<DespatchInvoiceDTO>();
            var printItem = new DespatchInvoiceDTO()
            {
                InvoicePacks = new List<DespatchInvoicePackDTO>(),
            };

            printItem.InvoicePacks = entity.InvoicePacks;
            printItem.Id = entity.Id;

            // A credit without its own unique code prints under the original invoice reference.
            if (entity.CreditUniqueCode == null)
            {
                printItem.UniqueCode = entity.OriginalInvoiceRef;
            }
            else
            {
                printItem.UniqueCode = entity.CreditUniqueCode;
            }

            printPackList.Add(printItem);
            // The print service receives one invoice, the navigation context and _printOptionsData
            // as last built or edited.
            _despatchPrintService.PrintDespatchDocuments(printPackList, NavigationContext, _printOptionsData);

            // Resetting through the setter also refreshes the remove-from-invoice command.
            OriginalInvoice = string.Empty;
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // The refresh timer runs only while this view is active and is stopped again when the
            // view is deactivated.
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(Common.Enums.RefreshTimerControlEnum.Start);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(Common.Enums.RefreshTimerControlEnum.Stop);
        }

        public IInteractionRequest EditQuantityRequest => _editQuantityRequest;
        /// <summary>
        /// Raised at the end of every handled scan by EndScanProcess.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }
        public IInteractionRequest LargeNotificationView => _largeNotificationView;
        public IInteractionRequest DespatchPrintOption => _despatchPrintOption;

        /// <summary>
        /// Wraps one PackTrackingDTO, passing most properties through to it and to its Pack. The
        /// invoice transfer point and the six charge fields live only here, start at zero, and are
        /// set by CheckPacks without change notification. Two instances are equal when their
        /// tracking id and lot match.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingDTO _model;

            private Guid _invoiceTransferPointId;
            private float _cost;
            private float _VAT;
            private float _delivery;
            private float _exta;
            private float _labour;
            private float _consumable;
            private bool _isLastScan;
            private bool _isOffSite;

            public PackViewModel(PackTrackingDTO model,Guid transferPointId, bool isLastScan, bool isOffSite)
            {
                _model = model;
                _invoiceTransferPointId = transferPointId;
                _cost = _VAT = _delivery = _exta = _labour = _consumable = 0;
                IsOffSite = isOffSite;
                IsLastScan = isLastScan;
            }

            public PackTrackingDTO Model => _model;
            public Guid Id => _model.Id;
            public string PackItemType
            {
                get
                {
                    return _model.Pack.PackItemType;
                }

                set
                {
                    if (_model.Pack.PackItemType != value)
                    {
                        _model.Pack.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public TrackedEntityStatusEnum Status
            {
                get
                {
                    return _model.Status;
                }

                set
                {
                    if (_model.Status != value)
                    {
                        _model.Status = value;
                        RaisePropertyChanged(() => Status);
                    }
                }
            }

            public string Position
            {
                get
                {
                    return _model.Pack.Position;
                }

                set
                {
                    if (_model.Pack.Position != value)
                    {
                        _model.Pack.Position = value;
                        RaisePropertyChanged(() => Position);
                    }
                }
            }

            public string UserCode
            {
                get
                {
                    return _model.Pack.UserCode;
                }

                set
                {
                    if (_model.Pack.UserCode != value)
                    {
                        _model.Pack.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string UniqueCode
            {
                get
                {
                    return _model.Pack.UniqueCode;
                }

                set
                {
                    if (_model.Pack.UniqueCode != value)
                    {
                        _model.Pack.UniqueCode = value;
                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public string Description
            {
                get
                {
                    return _model.Pack.Description;
                }

                set
                {
                    if (_model.Pack.Description != value)
                    {
                        _model.Pack.Description = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public string GIAI
            {
                get
                {
                    return _model.Pack.GIAI;
                }

                set
                {
                    if (_model.Pack.GIAI != value)
                    {
                        _model.Pack.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            /// <summary>
            /// Writes through to the tracking record. TotalQuantity changes only when the owner
            /// calls UpdateTotalQuantity.
            /// </summary>
            public int Quantity
            {
                get
                {
                    return _model.Quantity;
                }

                set
                {
                    if (_model.Quantity != value)
                    {
                        _model.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            public DateTime? DateTimeLoaded
            {
                get
                {
                    return _model.DateTimeLoaded;
                }

                set
                {
                    if (_model.DateTimeLoaded != value)
                    {
                        _model.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }

            /// <summary>
            /// PackId is the pack's id, while Id is the tracking record's id. AddPack sets both to
            /// the same value.
            /// </summary>
            public Guid PackId
            {
                get
                {
                    return _model.Pack.Id;
                }

                set
                {
                    if (_model.Pack.Id != value)
                    {
                        _model.Pack.Id = value;
                        RaisePropertyChanged(() => PackId);
                    }
                }
            }

            /// <summary>
            /// Starts as the credit transfer point chosen in AddPack and is replaced by the
            /// invoice's transfer point in CheckPacks. It is part of the merge key in AddPack.
            /// </summary>
            public Guid InvoiceTransferPointId
            {
                get
                {
                    return _invoiceTransferPointId;
                }

                set
                {
                    if (_invoiceTransferPointId != value)
                    {
                        _invoiceTransferPointId = value;
                    }
                }
            }

            /// <summary>
            /// Cost, VAT, Delivery, Extra, Labour and Consumable hold the row's prorated share of
            /// the invoice charges and feed the saved invoice packs.
            /// </summary>
            public float Cost
            {
                get
                {
                    return _cost;
                }

                set
                {
                    if (_cost != value)
                    {
                        _cost = value;
                    }
                }
            }

            public float VAT
            {
                get
                {
                    return _VAT;
                }

                set
                {
                    if (_VAT != value)
                    {
                        _VAT = value;
                    }
                }
            }

            public float Delivery
            {
                get
                {
                    return _delivery;
                }

                set
                {
                    if (_delivery != value)
                    {
                        _delivery = value;
                    }
                }
            }

            public float Extra
            {
                get
                {
                    return _exta;
                }

                set
                {
                    if (_exta != value)
                    {
                        _exta = value;
                    }
                }
            }

            public float Labour
            {
                get
                {
                    return _labour;
                }

                set
                {
                    if (_labour != value)
                    {
                        _labour = value;
                    }
                }
            }

            public float Consumable
            {
                get
                {
                    return _consumable;
                }

                set
                {
                    if (_consumable != value)
                    {
                        _consumable = value;
                    }
                }
            }

            /// <summary>
            /// Lot is part of the merge and removal keys, so changing it changes which rows match.
            /// </summary>
            public int Lot
            {
                get
                {
                    return _model.Lotnumber;
                }

                set
                {
                    if (_model.Lotnumber != value)
                    {
                        _model.Lotnumber = value;
                        RaisePropertyChanged(() => Lot);
                    }
                }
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

            public bool IsOffSite
            {
                get
                {
                    return _isOffSite;
                }

                set
                {
                    if (_isOffSite != value)
                    {
                        _isOffSite = value;
                        RaisePropertyChanged(() => IsOffSite);
                    }
                }
            }

            public string LastDespatchLocation
            {
                get
                {
                    return _model.Pack.LastDespatchLocation;
                }

                set
                {
                    if (_model.Pack.LastDespatchLocation != value)
                    {
                        _model.Pack.LastDespatchLocation = value;
                        RaisePropertyChanged(() => LastDespatchLocation);
                    }
                }
            }

            public string LastInvoiceReference
            {
                get
                {
                    return _model.Pack.LastInvoiceReference;
                }

                set
                {
                    if (_model.Pack.LastInvoiceReference != value)
                    {
                        _model.Pack.LastInvoiceReference = value;
                        RaisePropertyChanged(() => LastInvoiceReference);
                    }
                }
            }

            /// <summary>
            /// Compares the tracking id and the lot number. The hash code comes from the tracking
            /// record itself.
            /// </summary>
            public override bool Equals(object obj)
            {
                PackViewModel p = obj as PackViewModel;

                if (p != null)
                {
                    if (_model.Id.Equals(p._model.Id))
                    {
                        return _model.Lotnumber.Equals(p._model.Lotnumber);
                    }
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }
        }
    }
}
