/*
 * Runs the wash-area returns screen. Each scanned code goes to the server, and the result passes
 * through a chain of checks before the pack is inserted into PacksToReturn: offsite trolley,
 * failure, duplicate, warning popup, pack alerts and patient reference. Packs can also be pulled
 * in bulk from a delivery note reference or a trolley. The bulk path feeds the same chain one pack
 * at a time, and PackScannedEvent advances it while the _addingFromInvoice/_addingFromTrolley
 * flags are set; these flags mute sounds, large failure popups and per-pack server updates. Every
 * list change is sent as a fresh ReturnsProcessDTO through ReturnProcessUpdate, which may ask
 * per-trolley emptiness questions before calling Save. Popups reply through EventAggregator events
 * that the handler subscribes to just before navigating and unsubscribes from on its first call.
 */
namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Windows.Input;

    using log4net;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;

    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Interactivity;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ValueConverters;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.Washer.Events;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Requests.Despatch;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Requests.Transfer;
    using SyvaVan.Common.Requests.Washer;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.Responses.Despatch;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.Responses.Transfer;
    using SyvaVan.Common.Responses.Washer;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.TransferObjects.Despatch;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.Theatre;
    using SyvaVan.Common.TransferObjects.Washer;

    using ScanPackEvent = Microsoft.Practices.Prism.Events.CompositePresentationEvent<SyvaVan.Common.TransferObjects.Inventory.ScanPackLookUpResultDTO>;
    using PatientIdEvent = Microsoft.Practices.Prism.Events.CompositePresentationEvent<SyvaVan.Common.TransferObjects.Theatre.PatientIdDTO>;
    using WarningEvent = Microsoft.Practices.Prism.Events.CompositePresentationEvent<SyvaVan.Common.TransferObjects.Core.WarningDTO>;
    using TrolleyWarningEvent = Microsoft.Practices.Prism.Events.CompositePresentationEvent<SyvaVan.Common.TransferObjects.Core.TrolleyWarningDTO>;

    [Export(typeof(IReturnPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class ReturnPackViewModel : AddEditRecordViewModel<ReturnsProcessDTO>, IReturnPackViewModel
    {
        /// <summary>
        /// Settings source for this view model; the constructor also hands the same instance to the
        /// two colour converter singletons.
        /// </summary>
        private ISettingsService _settingsService;

        private string _operator;
        private string _scannedCode;
        private PackViewModel _selectedPack;
        /// <summary>
        /// Backing field for the result shown as the outcome of the most recent scan, whether it
        /// succeeded or failed.
        /// </summary>
        private ReturnPackResultDTO _lastScanResult;
        /// <summary>
        /// Transfer point taken from the navigation parameters; AddPack uses it only while
        /// _returnWithLocation is true.
        /// </summary>
        private Guid _selectedTransferPointId;
        private string _selectedTransferPointName;
        private int _totalQuantity;
        /// <summary>
        /// _trolleyList is the server's list of trolleys available for return. The TrolleyList
        /// setter points _editedTrolleyList at the same sequence, and the select-trolley popup
        /// shows that field.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> _trolleyList;
        private IEnumerable<TrolleyHeaderDTO> _editedTrolleyList;
        /// <summary>
        /// Ids of trolleys the operator confirmed empty during ReturnProcessUpdate prompts;
        /// DispatchSaveRequest attaches the whole list to Model on each save.
        /// </summary>
        private IList<Guid> _trolleysToEmpty = new List<Guid>();

        private bool _allowTrolley;
        /// <summary>
        /// True when the screen was opened with a chosen transfer point; it decides the returned
        /// location in AddPack and the permission in GetSavePermission.
        /// </summary>
        private bool _returnWithLocation;
        /// <summary>
        /// Set when the code came from the lookup popup, so ScannedPackRequest sends IsLookupCode
        /// true; the scan response resets it to false.
        /// </summary>
        private bool _isLookupCode;

        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _editPatientIdCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _cancelReturnCommand;
        private DelegateCommand _returnPackCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _LocatePackCommand;
        private DelegateCommand _addFromInvoiceCommand;
        private DelegateCommand _addFromTrolleyCommand;

        private ObservableCollection<PackViewModel> _packsToReturn;
        private string _returnTypeLabel;

        /// <summary>
        /// Popup requests bound by the view; each is exposed below through an IInteractionRequest
        /// property or used directly by a command handler.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _patientIdRequest;
        private readonly InteractionRequest<Confirmation> _scanTrolley;
        private readonly InteractionRequest<Confirmation> _selectTrolley;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        private bool _isScanFocused;

        /// <summary>
        /// Pack result held while the patient id popup is open; PatientRefRecord reads it when the
        /// popup replies.
        /// </summary>
        private ReturnPackResultDTO scanResult;
        /// <summary>
        /// Queue for a bulk add, built from the confirmed non-failed packs and walked by index from
        /// its last entry to its first.
        /// </summary>
        private List<ReturnPackResultDTO> _successfulPacks;
        /// <summary>
        /// True while a trolley bulk add runs; like _addingFromInvoice, it mutes sounds and large
        /// failure screens and defers the AddPack server update.
        /// </summary>
        private bool _addingFromTrolley;
        /// <summary>
        /// Trolley whose contents are being confirmed; it is stamped on each pack added from it and
        /// reset to null when the loop ends or the confirmation is cancelled.
        /// </summary>
        private Guid? _selectedTrolleyId;
        private string _selectedTrolleyName;
        /// <summary>
        /// Rows created during a bulk add, sent to the server in one AddPack update when the loop
        /// finishes instead of one update per pack.
        /// </summary>
        private List<PackViewModel> _tempPVMList;
        /// <summary>
        /// Ids of trackable packs added on this visit; it is recreated in OnNavigatedToView and
        /// filled by UpdateAlreadyAddedPackList.
        /// </summary>
        private List<Guid> _alreadyAddedPackIds;
        /// <summary>
        /// Read once in InitViewData; when true, a trackable pack that needs a patient reference
        /// and arrives without one opens the patient id popup.
        /// </summary>
        private bool _settingRecordPatientId;
        /// <summary>
        /// Pack held while the warning popup is open; WarningConfirmed continues with this field
        /// rather than with a parameter, so only one warning can be pending.
        /// </summary>
        private ReturnPackResultDTO scanPack;

        /// <summary>
        /// Commands built without a predicate (cancel, scan, locate, add from delivery note, add
        /// from trolley) are always enabled. The rest are re-queried through RaiseCanExecuteChanged
        /// when SelectedPack changes or UpdateTotalQuantity runs.
        /// </summary>
        [ImportingConstructor]
        public ReturnPackViewModel(ISettingsService settingsService)
        {
            this._settingsService = settingsService;
            this._editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            this._editPatientIdCommand = new DelegateCommand(EditPatientId, CanEditPatientId);
            this._removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            this._cancelReturnCommand = new DelegateCommand(CancelReturn);
            this._returnPackCommand = new DelegateCommand(ReturnPack, CanReturnPack);
            this._scanCommand = new DelegateCommand(ScannedPackRequest);
            this._LocatePackCommand = new DelegateCommand(LocateScanPacks);
            this._addFromInvoiceCommand = new DelegateCommand(AddFromInvoice);
            this._scanTrolley = new InteractionRequest<Confirmation>();
            this._selectTrolley = new InteractionRequest<Confirmation>();
            this._addFromTrolleyCommand = new DelegateCommand(AddFromTrolley);

            _packsToReturn = new ObservableCollection<PackViewModel>();
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            _patientIdRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            scanResult = new ReturnPackResultDTO();

            // The converters are shared singletons, so each new instance of this view model
            // replaces the settings service they hold with its own.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }
        /// <summary>
        /// Scan command bound to the view; the ScannedCode setter runs it on auto-enter, and
        /// SetSelectedScannedCode runs it after a lookup.
        /// </summary>
        public ICommand DoScan
        {
            get {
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
        public ICommand EditQuantityCommand { get { return _editQuantityCommand; } }
        public ICommand EditPatientIdCommand { get { return _editPatientIdCommand; } }
        public ICommand RemovePackCommand { get { return _removePackCommand; } }
        public ICommand CancelReturnCommand { get { return _cancelReturnCommand; } }
        public ICommand ReturnPackCommand { get { return _returnPackCommand; } }
        public ICommand AddFromInvoiceCommand { get { return _addFromInvoiceCommand; } }
        public ICommand AddFromTrolleyCommand { get { return _addFromTrolleyCommand; } }
        /// <summary>
        /// Computed on every read: it needs a licensed transfer module and the LookUpServiceEnabled
        /// setting turned off.
        /// </summary>
        public bool IsAddFromInvoiceVisible
        {
            get { return AuthorizationService.IsTransferModuleLicenced && !_settingsService.GetBooleanSetting(SettingEnum.LookUpServiceEnabled); }
        }

        /// <summary>
        /// Adds a non-empty trolley list to the invoice conditions. The list arrives asynchronously
        /// from InitViewData, so the TrolleyList setter raises change notification for this
        /// property.
        /// </summary>
        public bool IsAddFromTrolleyVisible
        {
            get { return AuthorizationService.IsTransferModuleLicenced && !_settingsService.GetBooleanSetting(SettingEnum.LookUpServiceEnabled) && TrolleyList != null && TrolleyList.Count() > 0; }
        }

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

        public string ReturnTypeLabel
        {
            get { return _returnTypeLabel; }
            set
            {
                if (_returnTypeLabel != value)
                {
                    _returnTypeLabel = value;
                    RaisePropertyChanged(() => ReturnTypeLabel);
                }
            }
        }

        public int TotalQuantity { get { return _totalQuantity; } }

        /// <summary>
        /// The stored code is the modifier's output, not the raw input, and the equality check
        /// compares the incoming raw value against that stored output. Clearing the box with
        /// string.Empty or null elsewhere also passes through ScanValueApplyModifier.
        /// </summary>
        public string ScannedCode {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    var modifiedCode = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifiedCode.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    // Auto-enter runs the scan at once after the property change is raised, and
                    // ScannedPackRequest reads the code just stored.
                    if (modifiedCode.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ReturnPackResultDTO LastScanResult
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
        /// Edit quantity, edit patient id and remove all depend on the selection, so their
        /// CanExecute is re-queried on every change.
        /// </summary>
        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (_selectedPack != value)
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _editPatientIdCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<PackViewModel> PacksToReturn { get { return _packsToReturn; } }

        /// <summary>
        /// Only a real change raises PropertyChanged, so handlers that set true while the value is
        /// already true send no notification.
        /// </summary>
        public bool IsScanFocused
        {
            get
            {
                return _isScanFocused;
            }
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
        /// Handles the lookup popup's reply. It unsubscribes first so a later publish of the same
        /// event cannot start another scan. A null result skips the scan and only returns focus to
        /// the scan box.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<ScanPackEvent>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The scan modifier is applied to the code here, and only the Execute call below
                // starts a scan.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            // Focus returns to the scan box whether or not a scan was started.
            IsScanFocused = true;
        }

        /// <summary>
        /// Recomputes the sum of Quantity over every row; for example, rows of 1, 1 and 3 give 5.
        /// It then re-queries the return command, because CanReturnPack depends on the row count
        /// and every caller has just changed the list or a quantity.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;

            _totalQuantity = PacksToReturn.Sum(pc => pc.Quantity);

            RaisePropertyChanged(() => TotalQuantity);

            _returnPackCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Removes the last-scan highlight from every row before a new scan or bulk add. After a
        /// single scan, only the newly inserted or incremented row is flagged.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (PacksToReturn == null) { return; }

            foreach (var packview in PacksToReturn)
            {
                packview.IsLastScan = false;
            }
        }

        /// <summary>
        /// Quantity editing applies only to a selected non-trackable pack; trackable packs keep the
        /// quantity set when they were scanned.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !SelectedPack.ReturnPack.IsTrackable;
        }

        /// <summary>
        /// The popup receives the current quantity as Content and returns the new one in Content as
        /// an int. On confirmation, the value is written through PackViewModel into the pack's DTO,
        /// the total is recomputed, and an EditItemQuantity update is sent for that one pack. The
        /// throw repeats the CanExecute rule for direct callers.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity()) { throw new InvalidOperationException(); }

            _editQuantityRequest.Raise(new Confirmation { Title = "Edit Quantity", Content = SelectedPack.Quantity },
                confirmation => {
                    if (confirmation.Confirmed)
                    {
                        SelectedPack.Quantity = (int)confirmation.Content;
                        UpdateTotalQuantity();
                        ReturnProcessUpdate(PackProcessTypeEnum.EditItemQuantity, SelectedPack);
                        IsScanFocused = true;
                    }
                    else
                    {
                        IsScanFocused = true;
                    }
                }
            );
        }

        /// <summary>
        /// Patient id edits are allowed only for Recorded, NotRecorded and PatientIDNotAvailable.
        /// Rows with NotRequired, RecordedInTheatre, NvalneNixablePack or any other status cannot
        /// be edited.
        /// </summary>
        private bool CanEditPatientId()
        {
            return SelectedPack != null && (SelectedPack.PatientStatus == PatientRefStatusEnum.Recorded ||
                SelectedPack.PatientStatus == PatientRefStatusEnum.NotRecorded || SelectedPack.PatientStatus == PatientRefStatusEnum.PatientIDNotAvailable);
        }

        /// <summary>
        /// Subscribes before navigating so the popup's reply reaches EditPatientIdResult; the
        /// pack's code and description are passed in for display.
        /// </summary>
        private void EditPatientId()
        {
            if (!CanEditPatientId()) { throw new InvalidOperationException(); }
            EventAggregator.GetEvent<PatientIdEvent>().Subscribe(EditPatientIdResult);
            var addEdit = new PatientIdDTO
            {
                UniqueCode = SelectedPack.UniqueCode,
                Description = SelectedPack.Description
            };
            NavigateToView(RegionNames.PopupRegion, "WashAreaPatientIdAddEditView", null, addEdit);
        }

        /// <summary>
        /// Applies the popup reply to SelectedPack. A null record leaves the pack alone and sends
        /// nothing. A not-available flag blanks the reference. Otherwise the single field wins; if
        /// it is empty, the three split fields are joined with dashes, so "AB", "12", "X" becomes
        /// "AB-12-X".
        /// </summary>
        private void EditPatientIdResult(PatientIdDTO record)
        {
            EventAggregator.GetEvent<PatientIdEvent>().Unsubscribe(EditPatientIdResult);

            if (record != null)
            {
                if (record.IsPatientIdNotAvailable)
                {
                    SelectedPack.PatientID = string.Empty;
                    SelectedPack.PatientStatus = PatientRefStatusEnum.PatientIDNotAvailable;
                    SelectedPack.ReturnPack.PatientRef = SelectedPack.PatientID;
                }
                else if (!string.IsNullOrEmpty(record.PatientIdField))
                {
                    SelectedPack.PatientID = record.PatientIdField;
                    SelectedPack.PatientStatus = PatientRefStatusEnum.Recorded;
                    SelectedPack.ReturnPack.PatientRef = SelectedPack.PatientID;
                }
                else if (!string.IsNullOrEmpty(record.PatientIdField1))
                {
                    SelectedPack.PatientID = record.PatientIdField1 + "-" + record.PatientIdField2 + "-" + record.PatientIdField3;
                    SelectedPack.PatientStatus = PatientRefStatusEnum.Recorded;
                    SelectedPack.ReturnPack.PatientRef = SelectedPack.PatientID;
                }

                // Sent whenever the record is not null, even when no branch matched, in which case
                // it carries the pack's unchanged reference.
                ReturnProcessUpdate(PackProcessTypeEnum.EditPatientId, SelectedPack);
            }
            IsScanFocused = true;
        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        /// <summary>
        /// Asks for confirmation, then sends RemovePack with the pack while it is still selected
        /// and listed, before taking it out of the id list and the collection. Collection removal
        /// matches rows with PackViewModel.Equals. For a non-trackable pack, List.Remove on the id
        /// list finds nothing and returns false.
        /// </summary>
        private void RemovePack()
        {
            if (!CanRemovePack()) { throw new InvalidOperationException(); }

            RaiseConfirmInteractionRequest(
                "Remove Item",
                string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description),
                c =>
                {
                    if (c)
                    {
                        ReturnProcessUpdate(PackProcessTypeEnum.RemovePack, SelectedPack);
                        _alreadyAddedPackIds.Remove(SelectedPack.PackId);
                        PacksToReturn.Remove(SelectedPack);
                        UpdateTotalQuantity();
                        IsScanFocused = true;
                    }
                    else
                    {
                        IsScanFocused = true;
                    }
                });
        }

        private bool CanCancelReturn()
        {
            return true;
        }

        private void CancelReturn()
        {
            if (!CanCancelReturn()) { throw new InvalidOperationException(); }

            // With rows present, the operator must confirm. CancelReturns clears the list and
            // passes closeScreen true to Save; declining only returns focus.
            if (PacksToReturn.Count > 0)
            {
                RaiseConfirmInteractionRequest(
                   "Cancel Returns",
                   "Are you sure you wish to cancel the return of Items?",
                   c =>
                   {
                       if (c)
                       {
                           ReturnProcessUpdate(PackProcessTypeEnum.CancelReturns);
                       }
                       else
                       {
                           IsScanFocused = true;
                       }
                   });
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug($"{"Return Pack VM"}-{ " CancelReturn"}-{"GoBack"}");
                }
                // With nothing listed, no server call is made and the view simply navigates back.
                GoBack();
            }
        }

        /// <summary>
        /// Returning needs at least one row; UpdateTotalQuantity re-queries this after every list
        /// change.
        /// </summary>
        private bool CanReturnPack()
        {
            if (PacksToReturn.Count > 0) { return true; }
            return false;
        }

        /// <summary>
        /// Saves the returns. When WasherHoldUntilAllTrolleyItemsScanned is on, it first checks
        /// each trolley involved for trackable packs registered to it but not scanned. Missing
        /// non-trackable packs are not counted. A response that is not a success adds nothing to
        /// the missing list.
        /// </summary>
        private void ReturnPack()
        {
            if (!CanReturnPack()) { throw new InvalidOperationException(); }

            if (SettingService.GetBooleanSetting(SettingEnum.WasherHoldUntilAllTrolleyItemsScanned))
            {
                // TrolleyId is a nullable Guid, so rows without a trolley are filtered out,
                // duplicates removed and OfType<Guid> unwraps the rest. Three packs on trolley A
                // and one on trolley B give two requests.
                var trolleysToCheck = PacksToReturn.Where(x => x.TrolleyId != null).Select(x => x.TrolleyId).Distinct().OfType<Guid>().ToList();

                if (trolleysToCheck.Any())
                {

                    var missingPacks = new List<ReturnPackResultDTO>();
                    foreach (var trolley in trolleysToCheck)
                    {
                        // This overload returns the response instead of taking a callback, so
                        // every trolley is checked before the missing list is examined.
                        var response = DataService.DispatchRequest<GetPacksForWasherReturnByTrolleyRequest, WasherReturnTrolleyResponse>(
                            new GetPacksForWasherReturnByTrolleyRequest { TrolleyId = trolley });

                        if (response.IsSuccess)
                        {
                            missingPacks.AddRange(response.Results.PacksWithQuantity.Where(x => x.Pack.IsTrackable && !PacksToReturn.Any(y => y.PackId == x.Pack.Id)).ToList());
                        }
                    }

                    if (missingPacks.Any())
                    {
                        // Wording follows the count: 1 missing gives "There is 1 missing Item
                        // expected". 12 missing gives "There are 12 missing Items expected",
                        // followed by "First 10 are detailed below." and ten lines.
                        var plural = missingPacks.Count > 1 ? "s" : string.Empty;
                        var should = missingPacks.Count > 1 ? "are" : "is";
                        var sb = new StringBuilder();
                        sb.AppendFormat(@"Not all items registered to the returned trolleys have been scanned into returns.{0}{0}", Environment.NewLine);
                        sb.AppendFormat(@"There {2} {0} missing Item{3} expected:{1}{1}", missingPacks.Count, Environment.NewLine, should, plural);
                        if (missingPacks.Count > 10)
                        {
                            sb.AppendFormat(@"First 10 are detailed below.{0}", Environment.NewLine);
                        }
                        var numberDetails = 0;
                        foreach (var pack in missingPacks)
                        {
                            // Each detail line reads "Trolley", the trolley name, a tab, the pack
                            // code, a tab and the description; the loop stops after ten lines.
                            sb.AppendFormat(@"Trolley {0}{4}{1}{4}{2}{3}", pack.Pack.TrolleyName, pack.Pack.UniqueCode, pack.Pack.Description, Environment.NewLine, "\t");
                            numberDetails++;
                            if (numberDetails == 10)
                            {
                                break;
                            }
                        }
                        sb.AppendFormat(@"{0}Do you want to non conform the missing item{1} back to the sending transfer point?", Environment.NewLine, plural);

                        RaiseConfirmInteractionRequest(
                               "Non Conform Missing Items",
                               sb.ToString(),
                               c =>
                               {
                                   // Declining the non-conformance prompt saves nothing, and the
                                   // operator stays on the screen with the list intact.
                                   if (c) //non conform
                                   {
                                       BulkNonConform(missingPacks);
                                   }
                               });

                        // Returning here means the save only happens through BulkNonConform, after
                        // the operator confirms the comment popup.
                        return;
                    }
                    else
                    {
                        ReturnProcessUpdate(PackProcessTypeEnum.SaveProcess);
                    }
                }
                else
                {
                    ReturnProcessUpdate(PackProcessTypeEnum.SaveProcess);
                }
            }
            else
            {
                ReturnProcessUpdate(PackProcessTypeEnum.SaveProcess);
            }
        }

        /// <summary>
        /// Asks for an optional comment of at most 500 characters. Cancelling that popup skips both
        /// the save and the non-conformance. On confirmation, the scanned packs are saved first and
        /// then one request marks every missing pack NonConformed. Each pack moves from its trolley
        /// (OriginalParentId) to its ReturnedLocationId, under the ItemsMissingFromTrolley reason
        /// with the typed comment.
        /// </summary>
        private void BulkNonConform(List<ReturnPackResultDTO> missingPacks)
        {
            RaiseQuickTextRequest("Non Conformance Details", new QuickTextDTO
            {
                UserPrompt = string.Format("Please enter any additional comments for the non conformance record{0}in addition to it being missing from the trolley", Environment.NewLine),
                MaxQuickTextLength = 500,
                QuickText = string.Empty,
                DisplayTextCount = true,
                IsTextOptional = true

            }, (confirmed, content) =>
            {
                if (confirmed)
                {
                    //process the success
                    ReturnProcessUpdate(PackProcessTypeEnum.SaveProcess);

                    //process the missing
                    var packs = new List<NonConformancePackPositionChangeDTO>();
                    foreach (var missing in missingPacks)
                    {
                        packs.Add(new NonConformancePackPositionChangeDTO
                        {
                            Id = missing.Pack.Id,
                            Lot = missing.Pack.Lot,
                            NewParentId = missing.Pack.ReturnedLocationId,
                            NewStatus = TrackedEntityStatusEnum.NonConformed,
                            OriginalParentId = missing.Pack.TrolleyId
                        });
                    }
                    // No callback is passed, so the view does not wait for or inspect the
                    // non-conformance response.
                    DataService.DispatchRequest<SaveNonConformancePositionChangeRequest, EmptyResponse>(
                        new SaveNonConformancePositionChangeRequest
                        {
                            Packs = packs,
                            NonConformanceReason = NonConformanceReasonCodeEnum.ItemsMissingFromTrolley,
                            ModuleReference = ModuleEnum.Washer,
                            IsSignOff = false,
                            Comment = content.QuickText
                        });
                }
            });
        }

        /// <summary>
        /// Does nothing for a blank code. Otherwise it sends the code, the lookup flag and the ids
        /// of trackable packs already listed. On reply it resets the lookup flag, clears
        /// highlights, and copies any trolley id and name from the result onto the pack so
        /// PackViewModel and ReturnProcessUpdate carry them.
        /// </summary>
        private void ScannedPackRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var request = new ScanRequestDTO
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode
                };

                if (PacksToReturn != null)
                {
                    request.ExistingTrackablePackIds = PacksToReturn.Where(x => x.ReturnPack.IsTrackable).Select(x => x.PackId).ToList();
                }

                DataService.DispatchRequest<GetPackForReturnRequest, ReturnScannedPackResponse>(
                  new GetPackForReturnRequest
                  {
                      ScanRequest = request
                  },
                   response =>
                   {
                       _isLookupCode = false;
                       ClearIsLastScanSetting();
                       //this is a trolley
                       if (response.ScanPackResult.TrolleyId.HasValue)
                       {
                           response.ScanPackResult.Pack.TrolleyId = response.ScanPackResult.TrolleyId;
                           response.ScanPackResult.Pack.TrolleyName = response.ScanPackResult.TrolleyName;
                       }
                       OnPackScanned(response.ScanPackResult);
                   });
            }
        }

        /// <summary>
        /// Shared entry point for single scans and both bulk loops. The offsite trolley check takes
        /// precedence over the status. Failed goes to FailScan; Success and SuccessWithWarning go
        /// through the duplicate check; any other status does nothing. AddPacksFromTrolley passes
        /// fromDeliveryNote true and AddPackFromInvoice leaves it false, and it is handed on
        /// unchanged.
        /// </summary>
        private void OnPackScanned(ReturnPackResultDTO result, bool fromDeliveryNote = false)
        {
            if (result.IsOnOffsiteTrolley)
            {
                CheckForOffsiteTrolley(result, fromDeliveryNote);
            }
            else
            {
                switch (result.Status)
                {
                    case ScanStatusEnum.Failed:
                        {
                            FailScan(result);
                            break;
                        }
                    case ScanStatusEnum.Success:
                    case ScanStatusEnum.SuccessWithWarning:
                        {
                            CheckForDuplicateScan(result, fromDeliveryNote);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Looks in the visible collection by PackId, not in _alreadyAddedPackIds. It returns true
        /// for non-trackable packs too, but callers only ask about trackable ones.
        /// </summary>
        private bool IsAlreadyAddedPack(Guid id)
        {
            if (PacksToReturn != null && PacksToReturn.Count > 0 && PacksToReturn.FirstOrDefault(p => p.PackId == id) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The message is Information, then each notification on its own line, then the question.
        /// Yes sends ReturnOffsiteTrolley with result.TrolleyId.Value, which switches to the
        /// trolley flow instead of adding this pack. No fails the scan the normal way.
        /// </summary>
        private void CheckForOffsiteTrolley(ReturnPackResultDTO result, bool fromDeliveryNote = false)
        {
            var extendedInfo = new StringBuilder(result.Information);
            if (result.Notifications != null)
            {
                extendedInfo.AppendLine();
                foreach (var item in result.Notifications)
                {
                    extendedInfo.AppendFormat("{0}{1}", Environment.NewLine, item);
                }
            }
            extendedInfo.AppendFormat("{0}{0}Do you wish to return this trolley?", Environment.NewLine);

            RaiseConfirmInteractionRequest(
                 "Item On Trolley",
                 extendedInfo.ToString(),
                 c =>
                 {
                     if (c)
                     {
                         ReturnOffsiteTrolley(result.TrolleyId.Value);
                     }
                     else
                     {
                         FailScan(result);
                     }
                 });
        }

        /// <summary>
        /// A trackable pack already in the list clears the scan box, marks the result Failed with
        /// "Already added to Return list" and recomputes the total. It publishes Guid.Empty so a
        /// bulk loop moves on, and it plays no sound and sends no server update. A repeated
        /// non-trackable pack goes on, and CheckForPatientReference later adds its quantity to the
        /// existing row.
        /// </summary>
        private void CheckForDuplicateScan(ReturnPackResultDTO result, bool fromDeliveryNote = false)
        {
            if (result.Pack.IsTrackable)
            {
                //Check if already Pack in List - Warning
                if (IsAlreadyAddedPack(result.Pack.Id))
                {
                    ScannedCode = string.Empty;
                    result.Status = ScanStatusEnum.Failed;
                    result.Information = "Already added to Return list";
                    //manually adjust LastScanResult so that we don't update the Return List Quantity when Scanning
                    LastScanResult = result;
                    UpdateTotalQuantity();
                    EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                }
                else
                {
                    CheckForWarning(result, fromDeliveryNote);
                }
            }
            else
            {
                CheckForWarning(result, fromDeliveryNote);
            }
        }

        /// <summary>
        /// A warning result first shows the warning popup and then checks alerts; a plain success
        /// goes straight to the alert check.
        /// </summary>
        private void CheckForWarning(ReturnPackResultDTO result, bool fromDeliveryNote)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.SuccessWithWarning:
                    {
                        Warning(result, fromDeliveryNote);
                        break;
                    }
                case ScanStatusEnum.Success:
                    {
                        GetPackAlerts(result, fromDeliveryNote);
                        break;
                    }
            }
        }

        /// <summary>
        /// Fetches the warning text for the result's enumerated value as a TrackedEntityStatus,
        /// along with its notifications. The result is stored in scanPack before the popup opens
        /// because WarningConfirmed reads it from there.
        /// </summary>
        private void Warning(ReturnPackResultDTO result, bool fromDeliveryNote = false)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.TrackedEntityStatus,
                        Notifications = result.Notifications
                    }
                },
                response =>
                {
                    scanPack = result;
                    RaiseWarningScreen(response.Entity);
                });
        }

        #region Scan Warning
        /// <summary>
        /// Copies the pack's id, codes, description, GIAI and lot into the warning DTO and plays
        /// the failure sound. It subscribes for the reply, sets the popup region context to the
        /// DTO, then navigates to WarningView.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackLot = scanPack.Pack.Lot.ToString();
            SoundPlayerService.PlaySound("Failure.wav");
            EventAggregator.GetEvent<WarningEvent>().Subscribe(WarningConfirmed);
            RegionManager.Regions[RegionNames.PopupRegion].Context = dto;
            RegionManager.RequestNavigate(RegionNames.PopupRegion.ToString(), "WarningView".ToString());
        }

        /// <summary>
        /// A null reply means the warning was not accepted: the server scan record is annotated,
        /// the pack is failed, Guid.Empty is published for bulk loops, and HandleScanResults plays
        /// the sound and refocuses. An accepted warning turns the result into Success with "OK" and
        /// continues to alerts without the fromDeliveryNote flag.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<WarningEvent>().Unsubscribe(WarningConfirmed);
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                scanPack.Status = ScanStatusEnum.Failed;
                EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                HandleScanResults(scanPack);
            }
            else
            {
                scanPack.Status = ScanStatusEnum.Success;
                scanPack.Information = "OK";
                GetPackAlerts(scanPack);
            }
        }
        #endregion

        #region Pack Alert
        /// <summary>
        /// Filled by property import after construction, so it cannot be used inside the
        /// constructor.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService
        {
            get;
            set;
        }

        /// <summary>
        /// Only packs with IsAlertOrFlagAssigned go to the alert service, with ScannedArea Reset.
        /// If the callback allows, AlertTriggered is set (later sent as
        /// ProcessPackReturnsDTO.AlertTriggered) and the pack is added. Otherwise the scan fails
        /// with the service's text, the server record is annotated and Guid.Empty is published.
        /// HandleScanResults then runs in both cases.
        /// </summary>
        private void GetPackAlerts(ReturnPackResultDTO result, bool fromDeliveryNote = false)
        {
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.Reset,
                    Callback = (canProceed, info) =>
                    {
                        if (canProceed)
                        {
                            result.Pack.AlertTriggered = true;
                            CheckForPatientReference(result);
                        }
                        else
                        {
                            result.Status = ScanStatusEnum.Failed;
                            result.Information = info;
                            UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);
                            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                        }
                        HandleScanResults(result);
                    }
                });
            }
            else
            {
                // Without alerts, HandleScanResults runs before CheckForPatientReference, so sound
                // and LastScanResult come first and the add or patient popup follows.
                HandleScanResults(result);
                CheckForPatientReference(result);
            }
        }
        #endregion

        #region Scan Failed
        /// <summary>
        /// Order is large failure screen, then LastScanResult, sound and refocus, then the
        /// bulk-loop event.
        /// </summary>
        private void FailScan(ReturnPackResultDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
            // Guid.Empty lets a bulk add loop advance past a failed pack.
            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
        }

        /// <summary>
        /// The large "SCAN FAILED" screen appears only for single scans with ShowLargeFailureScreen
        /// on. It shows Information, plus the pack's unique code when the pack and code are
        /// present.
        /// </summary>
        private void OnFailedScan(ReturnPackResultDTO result)
        {
            if (!_addingFromInvoice && !_addingFromTrolley && SettingService.GetBooleanSetting(SettingEnum.ShowLargeFailureScreen))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                var notification = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information
                };

                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    notification.AdditionalInfo = result.Pack.UniqueCode;
                }
                RaiseLargeNotificationView(notification);
            }
        }

        /// <summary>
        /// Closing the large notification, by any button, ends the scan process again so the scan
        /// box regains focus.
        /// </summary>
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(new Confirmation { Content = data },
              confirmation =>
              {
                  EndScanProcess();
              }
            );
        }
        #endregion

        /// <summary>
        /// Stores the result for display, then plays a sound only outside bulk adds: Failed plays
        /// the failure sound, and Success or SuccessWithWarning play the success sound. Every path
        /// ends in EndScanProcess.
        /// </summary>
        private void HandleScanResults(ReturnPackResultDTO result)
        {
            LastScanResult = result;
            if (!_addingFromInvoice && !_addingFromTrolley)
            {
                if (result.Status == ScanStatusEnum.Failed)
                {
                    SoundPlayerService.PlaySound("Failure.wav");
                }
                else
                {
                    SoundPlayerService.PlaySound("Success.wav");
                }
            }
            EndScanProcess();
        }

        /// <summary>
        /// Adds a note to the server's scan record; a null or empty id skips the request. The
        /// callback is empty, so the outcome is ignored.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId != null && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest
                {
                    EntityId = scanId.Value,
                    AdditionalInformation = additionalInformation
                },
                response =>
                {
                });
            }
        }

        /// <summary>
        /// Finishes a successful scan. A quantity of 0 becomes 1 and the scan box is cleared. A
        /// pack already listed is either failed (trackable) or added to the existing row
        /// (non-trackable); for example, an existing 3 plus a scanned 2 gives 5, with
        /// EditItemQuantity sent only for single scans. A new pack is added with a patient status
        /// picked from its reference data, or waits on the patient id popup.
        /// </summary>
        private void CheckForPatientReference(ReturnPackResultDTO result)
        {
            if (result.Quantity == 0)
            {
                result.Quantity = 1;
            }
            ScannedCode = string.Empty;

            var existing = PacksToReturn.FirstOrDefault(p => p.PackId == result.Pack.Id);
            if (existing != null)
            {
                //check if trackable
                if (result.Pack.IsTrackable)
                {
                    result.Status = ScanStatusEnum.Failed;
                    result.Information = "Already added to Return list";
                    UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                }
                else
                {
                    existing.Quantity += result.Quantity;
                    if (!_addingFromInvoice && !_addingFromTrolley)
                    {
                        ReturnProcessUpdate(PackProcessTypeEnum.EditItemQuantity, existing);
                    }
                }

                // During bulk adds, publishing the pack id moves the loop on; for single scans,
                // the existing row is highlighted and the total refreshed instead.
                if (_addingFromInvoice || _addingFromTrolley)
                {
                    EventAggregator.GetEvent<PackScannedEvent>().Publish(result.Pack.Id);
                }
                else
                {
                    LastScanResult = result;
                    existing.IsLastScan = true;
                    UpdateTotalQuantity();
                    IsScanFocused = true;
                }
            }
            else
            {
                if (result.Pack.IsTrackable)
                {
                    if (!string.IsNullOrWhiteSpace(result.PatientReference))
                    {
                        // A reference that came with the scan keeps the server's status, or
                        // RecordedInTheatre when none was given.
                        AddPack(result.PatientReferenceStatus ?? PatientRefStatusEnum.RecordedInTheatre, result);
                    }
                    else if (result.IsPatientReferenceRequired && _settingRecordPatientId)
                    {
                        scanResult = result;
                        EventAggregator.GetEvent<PatientIdEvent>().Subscribe(PatientRefRecord);
                        var addEdit = new PatientIdDTO
                        {
                            UniqueCode = result.Pack.UniqueCode,
                            Description = result.Pack.Description
                        };
                        NavigateToView(RegionNames.PopupRegion, "WashAreaPatientIdAddEditView", null, addEdit);
                    }
                    else
                    {
                        result.PatientReference = string.Empty;

                        AddPack(PatientRefStatusEnum.NotRequired, result);
                    }
                }
                else
                {
                    result.PatientReference = string.Empty;

                    // Every non-trackable pack gets the NvalneNixablePack status and a blank
                    // reference, whatever reference data the server sent.
                    AddPack(PatientRefStatusEnum.NvalneNixablePack, result);
                }
            }

        }

        /// <summary>
        /// Completes a pack that was waiting on the patient id popup. If the pack is already listed
        /// when the reply arrives, nothing is added and nothing is published. Otherwise the reply
        /// picks the status: single field, or split fields joined with dashes, gives Recorded; the
        /// not-available flag gives PatientIDNotAvailable; a null record or empty fields give
        /// NotRecorded.
        /// </summary>
        private void PatientRefRecord(PatientIdDTO record)
        {
            EventAggregator.GetEvent<PatientIdEvent>().Unsubscribe(PatientRefRecord);

            if (!IsAlreadyAddedPack(scanResult.Pack.Id))
            {
                if (record != null && !string.IsNullOrEmpty(record.PatientIdField))
                {
                    scanResult.PatientReference = record.PatientIdField;

                    AddPack(PatientRefStatusEnum.Recorded, scanResult);
                }
                else if (record != null && !string.IsNullOrEmpty(record.PatientIdField1))
                {
                    scanResult.PatientReference = record.PatientIdField1 + "-" + record.PatientIdField2 + "-" + record.PatientIdField3;

                    AddPack(PatientRefStatusEnum.Recorded, scanResult);
                }
                else if (record != null && record.IsPatientIdNotAvailable)
                {
                    scanResult.PatientReference = string.Empty;

                    AddPack(PatientRefStatusEnum.PatientIDNotAvailable, scanResult);
                }
                else
                {
                    scanResult.PatientReference = string.Empty;

                    AddPack(PatientRefStatusEnum.NotRecorded, scanResult);
                }
            }
        }


        /// <summary>
        /// Copies the patient data and quantity onto the pack, then picks the returned location.
        /// The transfer point from navigation comes first when the screen was opened with one, then
        /// the pack's SentToLocation if it is not Guid.Empty, then its default transfer point.
        /// ReturnProcessUpdate sends that location as ReturnedFromId. The new row goes to the top
        /// of the list.
        /// </summary>
        private void AddPack(PatientRefStatusEnum patientStatus, ReturnPackResultDTO result)
        {
            result.Pack.PatientRef = result.PatientReference;
            result.Pack.PatientRefStatus = patientStatus;
            result.Pack.Quantity = result.Quantity;
            string locationscan = string.Empty;
            if (_returnWithLocation)
            {
                result.Pack.ReturnedLocationId = _selectedTransferPointId;
                locationscan = _selectedTransferPointName;
            }
            else if (result.Pack.SentToLocationId != Guid.Empty)
            {
                locationscan = result.Pack.SentToLocationName;
                result.Pack.ReturnedLocationId = result.Pack.SentToLocationId;
            }
            else
            {
                locationscan = result.Pack.DefaultTransferPointName;
                result.Pack.ReturnedLocationId = result.Pack.DefaultTransferPointId;

            }
            //Add Pack to Return Packs
            var vModel = new PackViewModel(result.Pack, locationscan, true);

            // Bulk adds collect the row unhighlighted for one batched update; a single scan sends
            // an AddPack update for this row straight away.
            if (_addingFromInvoice || _addingFromTrolley)
            {
                vModel.IsLastScan = false;
                _tempPVMList.Add(vModel);
            }
            else
            {
                ReturnProcessUpdate(PackProcessTypeEnum.AddPack, vModel);
            }
            PacksToReturn.Insert(0, vModel);
            //if trackable add to packed alreadyadded
            if (result.Pack.IsTrackable)
            {
                UpdateAlreadyAddedPackList(result.Pack.Id);
            }

            // Bulk adds publish the pack id to move to the next pack; a single scan shows the
            // result, refreshes the total and refocuses the scan box.
            if (_addingFromInvoice || _addingFromTrolley)
            {
                EventAggregator.GetEvent<PackScannedEvent>().Publish(result.Pack.Id);
            }
            else
            {
                LastScanResult = result;
                UpdateTotalQuantity();
                IsScanFocused = true;
            }
        }

        /// <summary>
        /// Raises ScannedCodeValidated with an empty notification for the view, then refocuses the
        /// scan box; every scan outcome that reaches HandleScanResults ends here.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void UpdateAlreadyAddedPackList(Guid packId)
        {
            _alreadyAddedPackIds.Add(packId);
        }

        /// <summary>
        /// Bulk loop counter, decremented before each step, so a queue of 3 is walked at indexes 2,
        /// 1, 0, and reaching -1 ends the loop.
        /// </summary>
        private int _numberToAdd;
        private bool _addingFromInvoice;
        /// <summary>
        /// Opens QuickScanView to ask for a delivery note reference; the typed value comes back
        /// through QuickScanValueEvent to InvoiceSelected.
        /// </summary>
        public void AddFromInvoice()
        {
            var unique = new QuickScanDTO { UserPrompt = "Please enter the Delivery Note reference", ScanValue = string.Empty };

            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(InvoiceSelected);
            NavigateToView(RegionNames.PopupRegion, "QuickScanView", null, unique);
        }

        /// <summary>
        /// A null reply returns focus without a request. Otherwise the packs for the reference are
        /// fetched; on failure, the server's reason is shown in a notification and nothing is
        /// added.
        /// </summary>
        private void InvoiceSelected(QuickScanDTO dto)
        {
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(InvoiceSelected);
            if (dto != null)
            {
                DataService.DispatchRequest<GetPacksForReturnByInvoiceRequest, ReturnScannedInvoiceResponse>(
                      new GetPacksForReturnByInvoiceRequest
                      {
                          ReferenceCode = dto.ScanValue
                      },
                       response =>
                       {

                           if (response.IsSuccess)
                           {
                               OnInvoiceResponse(response.Results);
                           }
                           else
                           {
                               RaiseNotificationRequest("Reference Check Failed", response.FailureReason);
                           }
                       });
            }
            else
            {
                IsScanFocused = true;
            }

        }

        /// <summary>
        /// Trackable packs already listed are marked Failed before display, so the confirm view
        /// shows them as rejected and OnInvoiceConfirmPacks skips them.
        /// </summary>
        private void OnInvoiceResponse(ReturnPackResultListDTO results)
        {
            foreach (var p in results.PacksWithQuantity)
            {
                if (p.Pack.IsTrackable && IsAlreadyAddedPack(p.Pack.Id))
                {
                    p.Status = ScanStatusEnum.Failed;
                    p.Information = "Already Added to Return list";
                }
            }

            results.Type = "Invoice";
            results.ReferenceLabel = "Invoice Reference";

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ " OnInvoiceResponse"}-{"Subscribe"}");
            }

            EventAggregator.GetEvent<ReturnConfirmPacksEvent>().Subscribe(OnInvoiceConfirmPacks);
            NavigateToView(RegionNames.PopupRegion, "ReturnConfirmPacksView", null, results);
        }

        /// <summary>
        /// A null reply cancels with no change. Otherwise the non-failed packs are queued with any
        /// trolley id and name copied onto the pack. The flag, temp list and counter are set, and
        /// PackScannedEvent is subscribed before the first step. Several paths publish that event
        /// synchronously inside OnPackScanned, so without the handler in place the loop would stop
        /// after one pack.
        /// </summary>
        private void OnInvoiceConfirmPacks(ReturnPackResultListDTO results)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ " OnInvoiceConfirmPacks"}-{"Unsubscribe"}");
            }
            EventAggregator.GetEvent<ReturnConfirmPacksEvent>().Unsubscribe(OnInvoiceConfirmPacks);

            if (results == null) { return; }

            _successfulPacks = new List<ReturnPackResultDTO>();
            foreach (var item in results.PacksWithQuantity.Where(x => x.Status != ScanStatusEnum.Failed))
            {
                if (item.TrolleyId != null)
                {
                    item.Pack.TrolleyId = item.TrolleyId;
                    item.Pack.TrolleyName = item.TrolleyName;
                }
                _successfulPacks.Add(item);
            }

            _addingFromInvoice = true;
            _tempPVMList = new List<PackViewModel>();
            _numberToAdd = _successfulPacks.Count();
            ClearIsLastScanSetting();
            EventAggregator.GetEvent<PackScannedEvent>().Subscribe(InvoicePackProcessed);
            AddPackFromInvoice();
        }

        /// <summary>
        /// Each call handles the next queued pack from the end. When the counter passes zero, it
        /// unsubscribes, clears the flag, refreshes the total and sends one AddPack update with
        /// every collected row. An empty queue reaches this end on the first call and still sends
        /// an update with no packs.
        /// </summary>
        private void AddPackFromInvoice()
        {
            _numberToAdd--;
            if (_numberToAdd >= 0)
            {
                OnPackScanned(_successfulPacks[_numberToAdd]);
            }
            else
            {
                EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(InvoicePackProcessed);
                _addingFromInvoice = false;
                UpdateTotalQuantity();
                IsScanFocused = true;

                if (_log.IsDebugEnabled)
                {
                    _log.Debug($"{"Return Pack VM"}-{ " AddPackFromInvoice"}-{"ReturnProcessUpdate"}");
                }
                ReturnProcessUpdate(PackProcessTypeEnum.AddPack, _tempPVMList);
            }
        }

        /// <summary>
        /// The published id is ignored; any PackScannedEvent, including Guid.Empty from a failure,
        /// advances the loop one step.
        /// </summary>
        private void InvoicePackProcessed(Guid packId)
        {
            AddPackFromInvoice();
        }



        public void AddFromTrolley()
        {
            CallScanTrolley();
        }

        /// <summary>
        /// The popup either returns a scanned trolley code or reports that its "Select Despatch
        /// Trolley" button was pressed; ScanTrolleySelected handles both.
        /// </summary>
        private void CallScanTrolley()
        {
            var unique = new QuickScanDTO { UserPrompt = "Please scan the Trolley barcode", ScanValue = string.Empty, ButtonText = "Select Despatch Trolley" };

            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(ScanTrolleySelected);
            NavigateToView(RegionNames.PopupRegion, "QuickScanWithButtonView", null, unique);
        }

        /// <summary>
        /// A null reply only returns focus. The button opens the trolley list; any other reply is
        /// treated as a scanned code, and DispatchGetTrolleyRequest ignores it when blank.
        /// </summary>
        private void ScanTrolleySelected(QuickScanDTO dto)
        {
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(ScanTrolleySelected);

            if (dto != null)
            {
                if (dto.ButtonSelected)
                {
                    CallSelectTrolley();
                }
                else
                {
                    DispatchGetTrolleyRequest(dto.ScanValue);
                }
            }
            else
            {
                IsScanFocused = true;
            }
        }

        /// <summary>
        /// Shows _editedTrolleyList; a confirmed choice returns the trolley's Guid in Content.
        /// Cancelling does nothing further, and focus is not reset here.
        /// </summary>
        private void CallSelectTrolley()
        {
            _selectTrolley.Raise(new Confirmation { Title = "Select Despatch Trolley", Content = new SelectedTrolleyList() { Trolleys = _editedTrolleyList } },
              confirmation =>
              {
                  if (confirmation.Confirmed && confirmation.Content != null)
                  {
                      GetSelectedTrolleyCode((Guid)confirmation.Content);
                  }
              }
            );
        }

        /// <summary>
        /// Content object handed to the select-trolley popup.
        /// </summary>
        public sealed class SelectedTrolleyList
        {
            public IEnumerable<TrolleyHeaderDTO> Trolleys { get; set; }
        }

        /// <summary>
        /// Turns the chosen id back into the trolley's unique code so a picked trolley follows the
        /// same request path as a scanned one.
        /// </summary>
        private void GetSelectedTrolleyCode(Guid trolleyId)
        {
            DispatchGetTrolleyRequest(_trolleyList.FirstOrDefault(x => x.Id == trolleyId).UniqueCode);
        }

        /// <summary>
        /// Blank codes send nothing. The reply clears row highlights before the result is routed;
        /// ReturnOffsiteTrolley also comes here with the code returned by the server.
        /// </summary>
        private void DispatchGetTrolleyRequest(string trolleyCode)
        {
            if (!string.IsNullOrWhiteSpace(trolleyCode))
            {
                DataService.DispatchRequest<GetTrolleyForWasherReturnRequest, TrolleyScanResponse>(
                    new GetTrolleyForWasherReturnRequest
                    {
                        ScannedCode = trolleyCode
                    },
                    response =>
                    {
                        ClearIsLastScanSetting();
                        OnTrolleyScanned(response.ScanTrolleyResult, trolleyCode);
                    });
            }
        }

        /// <summary>
        /// An offsite trolley is handled before its status. Success shows its contents,
        /// SuccessWithWarning shows the trolley warning first, and Failed or any other status is
        /// reported as a failure.
        /// </summary>
        private void OnTrolleyScanned(ScanTrolleyResultDTO result, string trolleyCode)
        {
            if (result.IsOffSiteTrolley)
            {
                OnOffsiteTrolleyResponse(result, trolleyCode);
            }
            else
            {
                switch (result.Status)
                {
                    case ScanStatusEnum.Success:
                        OnSuccessfulTrolleyScan(result);
                        break;

                    case ScanStatusEnum.SuccessWithWarning:
                        OnWarningTrolleyScan(result);
                        break;

                    case ScanStatusEnum.Failed:
                    default:
                        OnFailedTrolleyScan(result, trolleyCode);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds its message like CheckForOffsiteTrolley but returns result.Trolley.Id; declining
        /// reports the scan as failed.
        /// </summary>
        private void OnOffsiteTrolleyResponse(ScanTrolleyResultDTO result, string trolleyCode)
        {
            var extendedInfo = new StringBuilder(result.Information);
            if (result.Notifications != null)
            {
                extendedInfo.AppendLine();
                foreach (var item in result.Notifications)
                {
                    extendedInfo.AppendFormat("{0}{1}", Environment.NewLine, item);
                }
            }
            extendedInfo.AppendFormat("{0}{0}Do you wish to return this trolley?", Environment.NewLine);

            RaiseConfirmInteractionRequest(
                 "Trolley At Offsite Location",
                 extendedInfo.ToString(),
                 c =>
                 {
                     if (c)
                     {
                         ReturnOffsiteTrolley(result.Trolley.Id);
                     }
                     else
                     {
                         OnFailedTrolleyScan(result, trolleyCode);
                     }
                 });

        }

        /// <summary>
        /// Builds the failure text line by line. With Information "Not found" and code "T1" it
        /// reads "The scanning of the Trolley failed.", then "Details: Not found", then "Scanned:
        /// T1". The scanResult parameter hides the field of the same name.
        /// </summary>
        private void OnFailedTrolleyScan(ScanTrolleyResultDTO scanResult, string trolleyCode)
        {
            string notification = "The scanning of the Trolley failed.";
            if (scanResult.Information != null)
            {
                notification += "\nDetails: " + scanResult.Information;
            }

            if (!string.IsNullOrWhiteSpace(trolleyCode))
            {
                notification += "\nScanned: " + trolleyCode;
            }

            RaiseNotificationRequest("Failed", notification);
        }

        /// <summary>
        /// Stores the trolley's DisplayName for stamping onto added packs; the warning path stores
        /// its Description instead.
        /// </summary>
        private void OnSuccessfulTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            _selectedTrolleyName = scanResult.Trolley.DisplayName;
            ShowTrolleyContents(scanResult.Trolley.Id);
        }

        /// <summary>
        /// On success, the id is stored for OnTrolleyContentsResponse and the confirm view opens.
        /// On failure, the reason is shown and GoBack leaves the returns screen.
        /// </summary>
        private void ShowTrolleyContents(Guid trolleyId)
        {
            DataService.DispatchRequest<GetPacksForWasherReturnByTrolleyRequest, WasherReturnTrolleyResponse>(
               new GetPacksForWasherReturnByTrolleyRequest
               {
                   TrolleyId = trolleyId
               },
                response =>
                {

                    if (response.IsSuccess)
                    {
                        _selectedTrolleyId = trolleyId;
                        OnTrolleyResponse(response.Results);
                    }
                    else
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug($"{"Return Pack VM"}-{ " ShowTrolleyContents"}-{"GoBack"}");
                        }
                        RaiseNotificationRequest("Trolley Reference Check Failed", response.FailureReason);
                        GoBack();
                    }

                });
        }

        /// <summary>
        /// Same pre-marking of already-listed trackable packs as the invoice path, with the label
        /// set to "Issue Note Reference".
        /// </summary>
        private void OnTrolleyResponse(ReturnPackResultListDTO results)
        {
            foreach (var p in results.PacksWithQuantity)
            {
                if (p.Pack.IsTrackable && IsAlreadyAddedPack(p.Pack.Id))
                {
                    p.Status = ScanStatusEnum.Failed;
                    p.Information = "Already Added to Return list";
                }
            }

            results.Type = "Trolley";
            results.ReferenceLabel = "Issue Note Reference";

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ " OnTrolleyResponse"}-{"Subscribe"}");
            }

            EventAggregator.GetEvent<ReturnConfirmPacksEvent>().Subscribe(OnTrolleyContentsResponse);

            NavigateToView(RegionNames.PopupRegion, "ReturnConfirmPacksView", null, results);
        }

        /// <summary>
        /// A null reply clears the stored trolley id and adds nothing. Otherwise each non-failed
        /// pack is stamped with the stored trolley id and name, replacing any it had, and the bulk
        /// loop starts with fromDeliveryNote true.
        /// </summary>
        private void OnTrolleyContentsResponse(ReturnPackResultListDTO results)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ " OnTrolleyContentsResponse"}-{"Unsubscribe"}");
            }
            EventAggregator.GetEvent<ReturnConfirmPacksEvent>().Unsubscribe(OnTrolleyContentsResponse);

            if (results == null) { _selectedTrolleyId = null; return; }

            _successfulPacks = new List<ReturnPackResultDTO>();
            foreach (var item in results.PacksWithQuantity.Where(x => x.Status != ScanStatusEnum.Failed))
            {
                item.Pack.TrolleyId = _selectedTrolleyId;
                item.Pack.TrolleyName = _selectedTrolleyName;
                _successfulPacks.Add(item);
            }

            _addingFromTrolley = true;
            _tempPVMList = new List<PackViewModel>();
            _numberToAdd = _successfulPacks.Count();
            ClearIsLastScanSetting();
            EventAggregator.GetEvent<PackScannedEvent>().Subscribe(TrolleyPackProcessed);
            AddPacksFromTrolley();
        }

        /// <summary>
        /// Same loop as AddPackFromInvoice. At its end, it also clears the stored trolley id and
        /// the scan box before sending the batched AddPack update.
        /// </summary>
        private void AddPacksFromTrolley()
        {
            _numberToAdd--;
            if (_numberToAdd >= 0)
            {
                OnPackScanned(_successfulPacks[_numberToAdd], true);
            }
            else
            {
                EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(TrolleyPackProcessed);
                _addingFromTrolley = false;
                _selectedTrolleyId = null;
                UpdateTotalQuantity();
                ScannedCode = string.Empty;
                IsScanFocused = true;

                if (_log.IsDebugEnabled)
                {
                    _log.Debug($"{"Return Pack VM"}-{ " AddPacksFromTrolley"}-{"ReturnProcessUpdate"}");
                }
                ReturnProcessUpdate(PackProcessTypeEnum.AddPack, _tempPVMList);
            }
        }

        private void TrolleyPackProcessed(Guid packId)
        {
            AddPacksFromTrolley();
        }

        /// <summary>
        /// The list arrives from InitViewData. The setter also points the select-popup list at it,
        /// re-queries the add-from-trolley command and raises IsAddFromTrolleyVisible so the button
        /// appears once trolleys exist.
        /// </summary>
        public IEnumerable<TrolleyHeaderDTO> TrolleyList
        {
            get { return _trolleyList; }
            set
            {
                if (_trolleyList != value)
                {
                    _trolleyList = value;
                    _editedTrolleyList = _trolleyList;
                    _allowTrolley = _editedTrolleyList.Count() > 0;
                    _addFromTrolleyCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(() => TrolleyList);
                    RaisePropertyChanged(() => IsAddFromTrolleyVisible);
                }
            }
        }

        #region New Trolley Scanned
        private void OnWarningTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            TrolleyWarning(scanResult);
        }

        /// <summary>
        /// Asks for warning text about this trolley. The warning type falls back to
        /// TrackedEntityStatus when the result carries none, and the filter names the trolley
        /// entity and its id.
        /// </summary>
        private void TrolleyWarning(ScanTrolleyResultDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = result.EnumeratedWarningValue,
                        Type = result.EnumeratedWarningType ?? EnumeratedTypeEnum.TrackedEntityStatus,
                        Notifications = result.Notifications,
                        EntityType = TrackedEntityTypeEnum.Trolley,
                        EntityId = result.Trolley.Id
                    }
                },
                response =>
                {
                    RaiseTrolleyWarningScreen(response.Entity, result);
                });
        }

        /// <summary>
        /// Builds the popup DTO from the trolley and the fetched warning. When EnumeratedValue is
        /// 0, the scan's notifications are attached. It plays the failure sound, subscribes for the
        /// reply and navigates to TrolleyWarningView with the DTO as region context.
        /// </summary>
        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyResultDTO result)
        {
            _selectedTrolleyName = result.Trolley.Description;
            var warning = new TrolleyWarningDTO
            {
                TrolleyId = result.Trolley.Id,
                UniqueCode = result.Trolley.UniqueCode,
                Description = result.Trolley.Description,
                EnumeratedValue = dto.EnumeratedValue,
                WarningDescription = dto.WarningDescription,
                WarningEnumerationType = dto.WarningEnumerationType
            };
            if (warning.EnumeratedValue == 0L)
            {
                warning.Notifications = result.Notifications;
            }
            SoundPlayerService.PlaySound("Failure.wav");
            EventAggregator.GetEvent<TrolleyWarningEvent>().Subscribe(TrolleyWarningConfirmed);
            RegionManager.Regions[RegionNames.PopupRegion].Context = warning;
            RegionManager.RequestNavigate(RegionNames.PopupRegion.ToString(), "TrolleyWarningView".ToString());
        }

        /// <summary>
        /// Accepting sends the acknowledgement without a callback and immediately loads the
        /// trolley's contents; a null reply ends the flow with nothing added.
        /// </summary>
        private void TrolleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            EventAggregator.GetEvent<TrolleyWarningEvent>().Unsubscribe(TrolleyWarningConfirmed);
            if (dto != null)
            {
                DataService.DispatchRequest<SaveTrolleyWarningRequest, EmptyResponse>(new SaveTrolleyWarningRequest { Entity = dto });

                ShowTrolleyContents(dto.TrolleyId.Value);
            }
        }

        /// <summary>
        /// Asks the server to return an offsite trolley. A successful reply's string is then
        /// scanned as a trolley code, so the trolley continues through the normal trolley flow; an
        /// unsuccessful reply does nothing.
        /// </summary>
        private void ReturnOffsiteTrolley(Guid trolleyId)
        {
            DataService.DispatchRequest<ReturnOffsiteTrolleyFromWashAreaRequest, StringResponse>(
                    new ReturnOffsiteTrolleyFromWashAreaRequest
                    {
                        TrolleyId = trolleyId
                    },
                response =>
                {

                    if (response.IsSuccess)
                    {
                        DispatchGetTrolleyRequest(response.Response);
                    }
                });
        }
        #endregion

        /// <summary>
        /// Loads packs the server already holds for returns. Rows are appended unhighlighted with
        /// their stored location name, and trackable ids are recorded. No update is sent back,
        /// because these rows came from the server.
        /// </summary>
        private void UpdateExistingPacks(IList<ReturnPackHeaderDTO> packs)
        {
            foreach (var p in packs)
            {
                var vModel = new PackViewModel(p, p.ReturnedLocationName, false);
                PacksToReturn.Add(vModel);

                if (p.IsTrackable)
                {
                    UpdateAlreadyAddedPackList(p.Id);
                }
            }

            UpdateTotalQuantity();

            IsScanFocused = true;
        }

        /// <summary>
        /// CancelReturns and SaveProcess carry no packs; the process type alone tells the server
        /// what to do.
        /// </summary>
        private void ReturnProcessUpdate(PackProcessTypeEnum process)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ " ReturnProcessUpdate1"}-{process.ToString()}");
            }
            IList<PackViewModel> packs = new List<PackViewModel>();
            ReturnProcessUpdate(process, packs);
        }
        /// <summary>
        /// Wraps one row in a list so single-pack changes use the same path as bulk updates.
        /// </summary>
        private void ReturnProcessUpdate(PackProcessTypeEnum process, PackViewModel pvm)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ " ReturnProcessUpdate2"}-{process.ToString()}");
            }
            IList<PackViewModel> packs = new List<PackViewModel>();
            packs.Add(pvm);
            ReturnProcessUpdate(process, packs);
        }

        /// <summary>
        /// Builds a fresh model each call, so the request carries only this change and its packs,
        /// each mapped from the row's current values. CancelReturns and SaveProcess clear the
        /// visible list at once and pass closeScreen true to Save. Otherwise Save gets false, so an
        /// AddPack or edit update keeps the screen open.
        /// </summary>
        private void ReturnProcessUpdate(PackProcessTypeEnum process, IList<PackViewModel> packs)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ "ReturnProcessUpdate3-1"}-{process.ToString()}");
            }

            CreateDefaultModel();
            Model.Packs = new List<ProcessPackReturnsDTO>();
            Model.ProcessType = process;

            foreach (var pvm in packs)
            {
                var p = new ProcessPackReturnsDTO
                {
                    Id = pvm.PackId,
                    Quantity = pvm.Quantity,
                    ReturnedFromId = pvm.ReturnPack.ReturnedLocationId,
                    PatientRefStatus = pvm.PatientStatus,
                    PatientRef = pvm.PatientID,
                    TrolleyId = pvm.TrolleyId,
                    AlertTriggered = pvm.AlertTriggered
                };
                Model.Packs.Add(p);
            }

            bool closeScreen = false;

            if (process == PackProcessTypeEnum.CancelReturns || process == PackProcessTypeEnum.SaveProcess)
            {
                PacksToReturn.Clear();
                closeScreen = true;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ "ReturnProcessUpdate3-2"}-{closeScreen}-{process.ToString()}");
            }

            // Cancel and save pass an empty list, so this finds no trolleys and Save runs straight
            // away. Trolley prompts only follow add, edit or remove updates for packs that carry a
            // trolley.
            var trolleysToCheck = Model.Packs.Where(x => x.TrolleyId != null).Select(x => x.TrolleyId).Distinct().OfType<Guid>().ToList();

            if (trolleysToCheck.Any())
            {
                // The server reports which of these trolleys hold NvalneNixablePack packs; an
                // empty answer saves without any prompt.
                DataService.DispatchRequest<GetTrolleysWithNvalneNixablePacksRequest, NvalneNixablePacksTransferReceiveResponse>(
                        new GetTrolleysWithNvalneNixablePacksRequest
                        {
                            TrolleyIds = trolleysToCheck
                        },
                        response =>
                        {
                            if (response.Entities.Any())
                            {
                                // One confirmation popup is raised per trolley, each after the
                                // previous one is answered. Save is called after the last answer.
                                var trolleys = response.Entities.ToList();
                                // Declared as null first so the lambda can call itself for the
                                // next trolley.
                                Action<int> confirmNext = null;
                                confirmNext = i =>
                                {
                                    if (i >= trolleys.Count)
                                    {
                                        if (_log.IsDebugEnabled)
                                        {
                                            _log.Debug($"{"Return Pack VM"}-{ "ReturnProcessUpdate3-3"}-{closeScreen}-{process.ToString()}");
                                        }
                                        Save(closeScreen);
                                        return;
                                    }

                                    var trolleyWithNtp = trolleys[i];
                                    RaiseConfirmInteractionRequest("Trolley with non trackable items",
                                    "Please confirm if trolley " + trolleyWithNtp.Description + " is now empty",
                                    confirmed =>
                                    {
                                        if (confirmed)
                                        {
                                            _trolleysToEmpty.Add(trolleyWithNtp.Id);
                                        }
                                        // Moves on whether or not the operator confirmed; only
                                        // confirmed trolleys are added to _trolleysToEmpty.
                                        confirmNext(i + 1);
                                    });
                                };
                                confirmNext(0);

                                return;
                            }
                            else
                            {
                                Save(closeScreen);
                            }

                        });
            }
            else
            {
                Save(closeScreen);
            }



        }
        #region AddEdit
        /// <summary>
        /// Reads the patient id setting once per view setup. Trolleys are loaded only with a
        /// licensed transfer module; a failed load leaves TrolleyList null, which keeps
        /// add-from-trolley hidden.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            _settingRecordPatientId = SettingService.GetBooleanSetting(SettingEnum.TheatrePatientIdRefRecorded);

            if (AuthorizationService.IsTransferModuleLicenced)
            {
                DataService.DispatchRequest<GetAvailableTrolleyListForWasherReturnRequest, TrolleyListResponse>(
                   new GetAvailableTrolleyListForWasherReturnRequest(),
                    response =>
                    {
                        if (response.IsSuccess)
                        {
                            TrolleyList = response.Entities;
                        }
                    });
            }
        }

        /// <summary>
        /// Resets per-visit state: operator name, tracked ids, total, transfer point and label. The
        /// SelectionType parameter "TransferPoint" switches on return-with-location, with the id
        /// from the context and the name from TPName. Existing packs are requested asynchronously,
        /// while the bulk flags are reset at once.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            Operator = AuthorizationService.OperatorFullName;

            _alreadyAddedPackIds = new List<Guid>();
            _totalQuantity = 0;
            _selectedTransferPointId = Guid.Empty;
            _selectedTransferPointName = string.Empty;
            ReturnTypeLabel = string.Empty;

            //from Screen
            if (navigationContext.Parameters["SelectionType"] == "TransferPoint")
            {
                _returnWithLocation = true;
                _selectedTransferPointId = GetIdFromContext(navigationContext) ?? Guid.Empty;
                _selectedTransferPointName = navigationContext.Parameters["TPName"];
                ReturnTypeLabel = "Return Items from " + _selectedTransferPointName;
            }
            else //from other screen
            {
                _returnWithLocation = false;
                ReturnTypeLabel = "No return location specified";
            }

            DataService.DispatchRequest<GetExistingPacksForReturnsRequest, ReturnExistingPackResponse>(
                    new GetExistingPacksForReturnsRequest
                    {
                    },
                    response =>
                    {
                        UpdateExistingPacks(response.ExistingPacks);
                    });
            IsScanFocused = true;
            _addingFromInvoice = false;
            _addingFromTrolley = false;
        }

        /// <summary>
        /// Starts from an empty model and clears the scan box and last result display.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            CreateDefaultModel();
            Title = "Return Items";

            ScannedCode = null;
            LastScanResult = null;
        }

        /// <summary>
        /// Nothing is loaded for editing; the callback runs immediately.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            callback();
        }

        #endregion
        #region Model
        protected override void CreateDefaultModel()
        {
            Model = new ReturnsProcessDTO();
        }

        /// <summary>
        /// Returning from a chosen transfer point needs a different permission from a plain return.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (_returnWithLocation)
            {
                return PermissionEnum.EditWasherReturnWithLocation;
            }
            return PermissionEnum.EditWasherReturn;
        }

        /// <summary>
        /// Attaches the trolleys confirmed empty to the model before sending. The callback calls
        /// onSaved with null whatever the response contains.
        /// </summary>
        protected override void DispatchSaveRequest(Action<ReturnsProcessDTO> onSaved)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{"Return Pack VM"}-{ "DispatchSaveRequest"}");
            }

            Model.TrolleysToEmpty = _trolleysToEmpty;

            DataService.DispatchRequest<SaveReturnsProcessRequest, ReturnsProcessResponse>(
                new SaveReturnsProcessRequest
                {
                    Entity = Model
                },
                response =>
                {
                    onSaved(null);
                });
        }

        /// <summary>
        /// The refresh timer runs only while this view is active and is stopped on deactivation
        /// below.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish((RefreshTimerControlEnum.Start));
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish((RefreshTimerControlEnum.Stop));
        }

        /// <summary>
        /// One row in the returns list, wrapping the pack's ReturnPackHeaderDTO. Most properties
        /// read and write that DTO, so edits are exactly what ReturnProcessUpdate later sends. Scan
        /// time and the sent-to label are fixed when the row is built, and trolley id and name are
        /// kept in the row itself. Equality and hash code come from the DTO.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ReturnPackHeaderDTO _returnPack;
            private readonly string _sentToTransferPoint;
            private readonly string _returnedFromTransferPoint;

            private DateTime _dateTimeScanned;
            private bool _isLastScan;
            private Guid? _trolleyId;
            private string _trolleyName;

            public PackViewModel(ReturnPackHeaderDTO returnPack, string returnedFromTransferPoint, bool isLastScan)
            {
                _returnPack = returnPack;
                _dateTimeScanned = DateTime.Now;
                _returnedFromTransferPoint = returnedFromTransferPoint;
                // Trackable packs show their sent-to location; non-trackable ones show the fixed
                // text "Non Trackable Pack".
                if (returnPack.IsTrackable)
                {
                    _sentToTransferPoint = returnPack.SentToLocationName;
                }
                else
                {
                    _sentToTransferPoint = "Non Trackable Pack";
                }
                // Trolley fields are copied only when the DTO has a trolley id; otherwise they
                // stay null.
                if (returnPack.TrolleyId.HasValue)
                {
                    TrolleyId = returnPack.TrolleyId;
                    TrolleyName = returnPack.TrolleyName;
                }
                IsLastScan = isLastScan;
            }
            public ReturnPackHeaderDTO ReturnPack
            {
                get { return _returnPack; }
            }

            public string PackItemType
            {
                get { return _returnPack.PackItemType; }
                set
                {
                    if (_returnPack.PackItemType != value)
                    {
                        _returnPack.PackItemType = value;
                        this.RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public string UserCode
            {
                get { return _returnPack.UserCode; }
                set
                {
                    if (_returnPack.UserCode != value)
                    {
                        _returnPack.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string UniqueCode
            {
                get { return _returnPack.UniqueCode; }
                set
                {
                    if (_returnPack.UniqueCode != value)
                    {
                        _returnPack.UniqueCode = value;
                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }
            public string Description
            {
                get { return _returnPack.Description; }
                set
                {
                    if (_returnPack.Description != value)
                    {
                        _returnPack.Description = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public string GIAI
            {
                get { return _returnPack.GIAI; }
                set
                {
                    if (_returnPack.GIAI != value)
                    {
                        _returnPack.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            public int Quantity
            {
                get { return _returnPack.Quantity; }
                set
                {
                    if (_returnPack.Quantity != value)
                    {
                        _returnPack.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            public bool AlertTriggered
            {
                get { return _returnPack.AlertTriggered; }
                set
                {
                    if (_returnPack.AlertTriggered != value)
                    {
                        _returnPack.AlertTriggered = value;
                        RaisePropertyChanged(() => AlertTriggered);
                    }
                }
            }

            /// <summary>
            /// Time the row was built, taken from DateTime.Now in the constructor and returned as a
            /// nullable value that always has a value.
            /// </summary>
            public DateTime? DateTimeLoaded { get { return _dateTimeScanned; } }

            public string SentToTransferPoint { get { return _sentToTransferPoint; } }

            public string ReturnedFromTransferPoint { get { return _returnedFromTransferPoint; } }

            public PackPriorityEnum CurrentPackPriority { get { return _returnPack.CurrentPackPriority; } }

            public string PatientID
            {
                get { return _returnPack.PatientRef; }
                set
                {
                    if (_returnPack.PatientRef != value)
                    {
                        _returnPack.PatientRef = value;
                        RaisePropertyChanged(() => PatientID);
                    }
                }
            }

            public PatientRefStatusEnum PatientStatus
            {
                get { return _returnPack.PatientRefStatus; }
                set
                {
                    if (_returnPack.PatientRefStatus != value)
                    {
                        _returnPack.PatientRefStatus = value;
                        RaisePropertyChanged(() => PatientStatus);
                        RaisePropertyChanged(() => PatientStatusName);
                    }
                }
            }
            /// <summary>
            /// Display text derived from the status; the PatientStatus setter raises change
            /// notification for this property too.
            /// </summary>
            public string PatientStatusName { get { return GetPatientStatusName(_returnPack.PatientRefStatus); } }

            public Guid PackId
            {
                get { return _returnPack.Id; }
                set
                {
                    if (_returnPack.Id != value)
                    {
                        _returnPack.Id = value;
                        RaisePropertyChanged(() => PackId);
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
            public bool IsSetCheckRequired
            {
                get
                {
                    return _returnPack.IsSetCheckRequired;
                }
                set
                {
                    if (_returnPack.IsSetCheckRequired != value)
                    {
                        _returnPack.IsSetCheckRequired = value;
                        RaisePropertyChanged(() => IsSetCheckRequired);
                    }
                }
            }

            /// <summary>
            /// Fixed display text per status; for example, NvalneNixablePack shows as "Non
            /// Trackable Item", and any unlisted value shows "Not Known".
            /// </summary>
            private string GetPatientStatusName(PatientRefStatusEnum patientStatus)
            {
                switch (patientStatus)
                {
                    case PatientRefStatusEnum.NotRecorded:
                        return "Not Recorded";
                    case PatientRefStatusEnum.NotRequired:
                        return "Not Required";
                    case PatientRefStatusEnum.NvalneNixablePack:
                        return "Non Trackable Item";
                    case PatientRefStatusEnum.Recorded:
                        return "Recorded";
                    case PatientRefStatusEnum.PatientIDNotAvailable:
                        return "Patient ID Not Available";
                    case PatientRefStatusEnum.RecordedInTheatre:
                        return "Recorded In Theatre";
                    default:
                        return "Not Known";
                }
            }

            public Guid? TrolleyId
            {
                get { return _trolleyId; }
                set
                {
                    if (_trolleyId != value)
                    {
                        _trolleyId = value;
                        RaisePropertyChanged(() => TrolleyId);
                    }
                }
            }

            public string TrolleyName
            {
                get { return _trolleyName; }
                set
                {
                    if (_trolleyName != value)
                    {
                        _trolleyName = value;
                        RaisePropertyChanged(() => TrolleyName);
                    }
                }
            }

            /// <summary>
            /// Collection removal uses this method, so RemovePack takes out the first row whose DTO
            /// equals the selected row's DTO.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as PackViewModel;
                return other != null && _returnPack.Equals(other._returnPack);
            }

            public override int GetHashCode()
            {
                return _returnPack.GetHashCode();
            }
        }

        #endregion
        #region Properties & Commands
        /// <summary>
        /// Raised by EndScanProcess after each scan outcome that reaches it, so the view can react
        /// to a finished scan.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        public IInteractionRequest SelectTrolley
        {
            get { return _selectTrolley; }
        }

        public IInteractionRequest ScanTrolley
        {
            get { return _scanTrolley; }
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }
        #endregion
        /// <summary>
        /// Shared logger; every debug message above checks IsDebugEnabled before building its
        /// string.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
