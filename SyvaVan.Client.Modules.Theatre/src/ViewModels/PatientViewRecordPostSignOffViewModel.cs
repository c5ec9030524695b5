/*
 * Drives the post-sign-off view of one theatre patient record. It loads the record by id, lists
 * its active items newest first, and lets the operator add packs by lookup and scan, remove or
 * transfer items, view a pack's history and save. Adding runs as a chain: AddItem asks for a
 * reason, LocateScanPacks opens the lookup popup, and SetSelectedScannedCode builds a code.
 * ProcessScannedCode and GetPackForCode then query the server, and OnScanPackResponseReceived
 * sends the result on to a duplicate check, a warning popup or AddPackToModel. Popup results come
 * back on event aggregator events that each handler subscribes to before navigating and
 * unsubscribes from on receipt. Removals and transfers only append history and flag the row until
 * SaveForm sends the whole item list, after which the rows are rebuilt from the saved record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    [Export(typeof(IPatientViewRecordPostSignOffViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PatientViewRecordPostSignOffViewModel : AddEditRecordViewModel<PatientRecordFullDTO>, IPatientViewRecordPostSignOffViewModel
    {
        /// <summary>
        /// Command fields are built in the constructor with paired can-execute predicates;
        /// ValidateButtons re-evaluates all of them after any state change that could enable or
        /// disable a button.
        /// </summary>
        private readonly DelegateCommand _addItemCommand;
        private readonly DelegateCommand _removeItemCommand;
        private readonly DelegateCommand _transferItemCommand;
        private readonly DelegateCommand _viewHistoryCommand;
        private readonly DelegateCommand _saveFormCommand;

        /// <summary>
        /// Working item list. InitPatientDetails rebuilds it from Model.Items, AddPackToModel
        /// appends to it, and DispatchSaveRequest assigns it back to Model.Items. Items removed or
        /// transferred in this session stay in it, flagged inactive with a new history entry, so
        /// the save carries those changes.
        /// </summary>
        private List<PatientItemDTO> _patientItems;
        /// <summary>
        /// Rows bound to the view, newest first. They are rebuilt on load and after a save, and
        /// rows added in between are inserted at index 0.
        /// </summary>
        private ObservableCollection<PatientDetailViewModel> _patientDetails;
        private string _scannedCode;
        /// <summary>
        /// True when the code came from the lookup popup rather than the scanner. It is sent with
        /// the scan request and reset as soon as the response arrives, so a later typed scan is not
        /// flagged.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Working copy of the scanned code and the batch number parsed from a GS1 code;
        /// HandleScanResults clears both after every scan outcome.
        /// </summary>
        private string _modifiedScanCode;
        private string _gs1BatchNumber;
        /// <summary>
        /// Copied from the TheatreLabelPageMode setting on each navigation; when true, the commands
        /// and the save also require permissions.
        /// </summary>
        private bool _isNormalMode;
        private string _operator;
        private Guid _patientRecordId;
        private PatientDetailViewModel _selectedItem;
        private ScanPackTheatreDTO _lastScanResult;
        /// <summary>
        /// Set by every add, remove and transfer, and cleared on load and after a save. It enables
        /// SaveForm and makes OnGoBack ask before discarding.
        /// </summary>
        private bool _isDirty;
        private bool _isEditingAllowed;
        /// <summary>
        /// Reason typed into the quick-text prompt, held until it is written into an Added or
        /// Transferred Out history entry and then cleared so the next action does not reuse it.
        /// </summary>
        private string _itemReason;
        /// <summary>
        /// Marks that the latest change came from a scan, so RefreshPackView highlights the top row
        /// after a save; the add, remove and transfer paths set it back to false.
        /// </summary>
        private bool _isScan;
        /// <summary>
        /// Published to the lookup popup each time LocateScanPacks opens it.
        /// </summary>
        private List<PatientItemDTO> addedPacks = new List<PatientItemDTO>();

        /// <summary>
        /// Static, so each construction replaces the culture used by every instance and by every
        /// PatientDetailViewModel; it is used only to format costs as currency.
        /// </summary>
        private static CultureInfo _culture;

        [ImportingConstructor]
        public PatientViewRecordPostSignOffViewModel(ISettingsService settingsService)
        {
            _addItemCommand = new DelegateCommand(AddItem, CanAddItem);
            _removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            _transferItemCommand = new DelegateCommand(TransferItem, CanTransferItem);
            _saveFormCommand = new DelegateCommand(SaveForm, CanSaveForm);
            _viewHistoryCommand = new DelegateCommand(ViewHistory, CanViewHistory);

            _patientItems = new List<PatientItemDTO>();
            _patientDetails = new ObservableCollection<PatientDetailViewModel>();
            ScannedCodeValidated = new InteractionRequest<Notification>();

            // The culture name is taken from the system currency code setting.
            _culture = CultureInfo.CreateSpecificCulture(settingsService.GetSystemSettingString(SystemSettingEnum.SystemCurrencyCode));
        }

        public ICommand AddItemCommand { get { return _addItemCommand; } }
        public ICommand RemoveItemCommand { get { return _removeItemCommand; } }
        public ICommand TransferItemCommand { get { return _transferItemCommand; } }
        public ICommand SaveFormCommand { get { return _saveFormCommand; } }
        public ICommand ViewHistoryCommand { get { return _viewHistoryCommand; } }

        public bool IsEditingAllowed
        {
            get { return _isEditingAllowed; }
            set
            {
                _isEditingAllowed = value;
                RaisePropertyChanged(() => IsEditingAllowed);
            }
        }

        /// <summary>
        /// Read from settings on every access, not cached.
        /// </summary>
        public bool IsNonConformanceAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.InstrumentNonConformanceEnabled); }
        }

        /// <summary>
        /// Reads from Model, so it is only meaningful once the record has loaded; RefreshPackView
        /// raises its change notification for that reason.
        /// </summary>
        public string PatientId { get { return Model.PatientRef; } }

        public string Operator
        {
            get { return _operator; }
            set
            {
                _operator = value;
                RaisePropertyChanged(() => Operator);
            }
        }

        /// <summary>
        /// Set from the navigation id; new items are stamped with it and TransferItemCallback
        /// rejects it as a transfer target.
        /// </summary>
        public Guid PatientRecordId
        {
            get { return _patientRecordId; }
            set { _patientRecordId = value; }
        }

        public string TheatreName
        {
            get { return Model.TheatreName; }
            set
            {
                if (Model.TheatreName != value)
                {
                    Model.TheatreName = value;
                    RaisePropertyChanged(() => TheatreName);
                }
            }
        }

        public DateTime CreationDateTime
        {
            get { return Model.CreationDate; }
            set { RaisePropertyChanged(() => CreationDateTime); }
        }


        /// <summary>
        /// SignOffDate is nullable on the model; an unsigned record shows DateTime's default value
        /// here.
        /// </summary>
        public DateTime SignedOffDateTime
        {
            get { return Model.SignOffDate.GetValueOrDefault(); }
            set { RaisePropertyChanged(() => SignedOffDateTime); }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    _scannedCode = value;
                    RaisePropertyChanged(() => ScannedCode);
                }
            }
        }

        /// <summary>
        /// Result of the most recent scan. The warning, duplicate and add steps read and change it
        /// in place, so it must stay set until that chain has finished.
        /// </summary>
        public ScanPackTheatreDTO LastScanResult
        {
            get { return _lastScanResult; }
            private set
            {
                if (_lastScanResult != value)
                {
                    _lastScanResult = value;
                }
            }
        }

        public List<PatientItemDTO> PatientItems
        {
            get { return _patientItems; }
        }

        public ObservableCollection<PatientDetailViewModel> PatientDetails
        {
            get { return _patientDetails; }
            set { _patientDetails = value; }
        }

        /// <summary>
        /// Changing the selection re-evaluates every command, since remove, transfer and history
        /// depend on the selected row.
        /// </summary>
        public PatientDetailViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    OnSelectedItemChanged();
                }
            }
        }

        private void OnSelectedItemChanged()
        {
            ValidateButtons();
            RaisePropertyChanged(() => SelectedItem);
        }

        /// <summary>
        /// Outside normal mode adding is always allowed; in normal mode it needs
        /// PACK_PATIENT_UPDATE.
        /// </summary>
        private bool CanAddItem()
        {
            return !_isNormalMode || AuthorizationService.HasPermission(PermissionEnum.PACK_PATIENT_UPDATE);
        }

        /// <summary>
        /// Asks for a reason first. Only on confirmation is the reason stored and the lookup popup
        /// opened; cancelling leaves the record untouched.
        /// </summary>
        private void AddItem()
        {
            RaiseQuickTextRequest("Add Item", new QuickTextDTO()
            {
                UserPrompt = "Why are you adding this item to this record?",
                MaxQuickTextLength = 255,
                QuickText = string.Empty
            }, (confirmed, content) =>
            {
                if (confirmed)
                {
                    _itemReason = content.QuickText;
                    LocateScanPacks();
                    _isScan = false;
                }
            });
        }

        /// <summary>
        /// Needs a selected row whose last action is neither Transferred Out nor Removed, so each
        /// item can be removed or transferred at most once; normal mode also needs
        /// PACK_PATIENT_UPDATE.
        /// </summary>
        private bool CanRemoveItem()
        {
            return _isNormalMode ? AuthorizationService.HasPermission(PermissionEnum.PACK_PATIENT_UPDATE) && SelectedItem != null && SelectedItem.LastAction != "Transferred Out" && SelectedItem.LastAction != "Removed" : SelectedItem != null && SelectedItem.LastAction != "Transferred Out" && SelectedItem.LastAction != "Removed";
        }

        private void RemoveItem()
        {
            // Guards direct calls made while the command would be disabled.
            if (!CanRemoveItem())
                throw new InvalidOperationException();

            RaiseQuickTextRequest("Remove Item", new QuickTextDTO()
            {
                UserPrompt = "Why are you removing this item from this record?",
                MaxQuickTextLength = 255,
                QuickText = string.Empty
            }, (confirmed, content) =>
            {
                // The previous highlight is cleared even when the prompt is cancelled.
                ClearIsLastScanSetting();

                if (confirmed)
                {
                    // Items loaded from the server may carry no history list.
                    if (SelectedItem.PatientItem.PatientItemHistory == null)
                    {
                        SelectedItem.PatientItem.PatientItemHistory = new List<PatientItemHistoryDTO>();
                    }

                    // This history entry is what the save persists; after a save,
                    // InitPatientDetails drops any item whose latest entry is Removed.
                    SelectedItem.PatientItem.PatientItemHistory.Add(new PatientItemHistoryDTO()
                    {
                        Action = "Removed",
                        Comment = content.QuickText,
                        CreationDate = GetCurrentDateAndTimeInRegion(),
                        Operator = AuthorizationService.OperatorFullName
                    });
                    _isScan = false;
                    _isDirty = true;
                    // The LastAction getter would already return Removed from the new entry;
                    // setting it raises the row's change notification. IsActive writes through to
                    // the item DTO, and IsLastScan highlights the changed row.
                    SelectedItem.LastAction = "Removed";
                    SelectedItem.IsActive = false;
                    SelectedItem.IsLastScan = true;
                    // Disables remove, transfer and history for this row and enables save.
                    ValidateButtons();

                }
            });
        }

        /// <summary>
        /// Same conditions as CanRemoveItem.
        /// </summary>
        private bool CanTransferItem()
        {
            return _isNormalMode ? AuthorizationService.HasPermission(PermissionEnum.PACK_PATIENT_UPDATE) && SelectedItem != null && SelectedItem.LastAction != "Transferred Out" && SelectedItem.LastAction != "Removed" : SelectedItem != null && SelectedItem.LastAction != "Removed" && SelectedItem.LastAction != "Transferred Out";
        }

        private void TransferItem()
        {
            if (!CanTransferItem())
                throw new InvalidOperationException();

            RaiseQuickTextRequest("Transfer Item", new QuickTextDTO()
            {
                UserPrompt = "Why are you transferring this item?",
                MaxQuickTextLength = 255,
                QuickText = string.Empty
            }, (confirmed, content) =>
            {
                {
                    ClearIsLastScanSetting();

                    if (confirmed)
                    {
                        _itemReason = content.QuickText;
                        // The subscription is made before the popup opens; TransferItemCallback
                        // receives the Guid published on this event and unsubscribes itself, so
                        // one transfer yields one callback.
                        EventAggregator.GetEvent<CompositePresentationEvent<Guid>>().Subscribe(TransferItemCallback);
                        NavigateToView("PopupRegion", "TheatrePostSignOffTransferItemView");
                    }
                }
            });
        }

        /// <summary>
        /// Receives the target record id. It refuses a transfer to this same record; otherwise it
        /// records a Transferred Out entry with the target and reason and flags the row. The item
        /// stays in PatientItems so the save carries the transfer.
        /// </summary>
        private void TransferItemCallback(Guid transferredTo)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<Guid>>().Unsubscribe(TransferItemCallback);

            // A target equal to this record's id only shows a notification and changes nothing;
            // the stored reason is kept.
            if (transferredTo == _patientRecordId)
            {
                RaiseNotificationRequest("Transfer Error", "You cannot transfer an item to the same theatre record");
            }
            else 
            {
                if (SelectedItem.PatientItem.PatientItemHistory == null)
                {
                    SelectedItem.PatientItem.PatientItemHistory = new List<PatientItemHistoryDTO>();
                }

                SelectedItem.PatientItem.PatientItemHistory.Add(new PatientItemHistoryDTO()
                {
                    Action = "Transferred Out",
                    Comment = _itemReason,
                    Operator = AuthorizationService.OperatorFullName,
                    TransferredTo = transferredTo,
                    CreationDate = GetCurrentDateAndTimeInRegion()
                });
                SelectedItem.LastAction = "Transferred Out";
                SelectedItem.IsActive = false;
                SelectedItem.IsLastScan = true; // Turn on as last scaned item is highlighted
                _itemReason = string.Empty;
                _isDirty = true;
                ValidateButtons();
                _isScan = false;
            }
        }

        /// <summary>
        /// Save needs unsaved changes; normal mode also needs PACK_PATIENT_UPDATE.
        /// </summary>
        private bool CanSaveForm()
        {
            return _isNormalMode ? _isDirty && AuthorizationService.HasPermission(PermissionEnum.PACK_PATIENT_UPDATE) : _isDirty;
        }

        private void SaveForm()
        {
            // Save is inherited; DispatchSaveRequest and OnSaved below are this class's overrides
            // for it.
            Save();
        }

        /// <summary>
        /// History is offered only for trackable packs that are still active on the record.
        /// </summary>
        private bool CanViewHistory()
        {
            return SelectedItem != null && SelectedItem.IsTrackable && SelectedItem.LastAction != "Transferred Out" && SelectedItem.LastAction != "Removed";
        }

        private void ViewHistory()
        {
            if (!CanViewHistory())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            query.Add("id", SelectedItem.PatientItem.Pack.Id.ToString());
            query.Add("LotNumber", SelectedItem.PatientItem.Pack.Lot.ToString());
            // Requires the record to have a sign-off date, since Value is read directly; the date
            // is passed as text in day, month-name, year and time form.
            query.Add("Date", Model.SignOffDate.Value.ToString("dd MMMM yyyy HH:mm:ss"));
            NavigateToView("PopupRegion", "TheatrePackHistoryView", query);
        }

        /// <summary>
        /// Subscribes for the lookup result, publishes addedPacks, then opens the lookup popup with
        /// a filter whose IsTrackable is left null.
        /// </summary>
        private void LocateScanPacks()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            ScanPackLookUpFilterDTO filter = new ScanPackLookUpFilterDTO()
            {
                IsTrackable = null
            };
            EventAggregator.GetEvent<CompositePresentationEvent<List<PatientItemDTO>>>().Publish(addedPacks);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, filter);
        }

        /// <summary>
        /// Unsubscribes first so one lookup gives one callback. A null result, as from a cancelled
        /// lookup, does nothing.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                if (result.LotNumber.HasValue)
                {
                    // The lot is appended as at least five zero-padded digits, so a code ABC with
                    // lot 42 becomes ABC00042.
                    ScannedCode = result.UniqueCode + result.LotNumber.Value.ToString("00000");
                }
                else
                {
                    ScannedCode = result.UniqueCode;
                }

                _isLookupCode = true;
                ProcessScannedCode();
            }
        }

        /// <summary>
        /// Blank or whitespace codes are ignored; otherwise the scan flag is set and the server is
        /// asked for the pack.
        /// </summary>
        public void ProcessScannedCode()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                _isScan = true; // Clean up when code is scan
                GetPackForCode(ScannedCode, OnScanPackResponseReceived);
            }
        }

        /// <summary>
        /// Sends the code, the lookup flag and the ids of trackable packs already on the record,
        /// marked as a post-sign-off check; the response goes to the given callback.
        /// </summary>
        public void GetPackForCode(string code, Action<TheatreScanPackResponse> callback)
        {
            var request = new ScanRequestDTO()
            {
                ScannedCode = code,
                IsLookupCode = _isLookupCode,  
                ExistingTrackablePackIds = PatientItems.Where(x => x.Pack.IsTrackable).Select(x => x.Pack.Id).ToList()
            };

            DataService.DispatchRequest<GetPackForTheatreRequest, TheatreScanPackResponse>(new GetPackForTheatreRequest
            {
                ScanRequest = request,
                IsPostSignOffCheck = true
            }, callback);
        }

        /// <summary>
        /// Resets the lookup flag, clears highlights and stores the result. With a pack present,
        /// Failed shows the failure and Warning or Success go to the duplicate check, while any
        /// other status does nothing further. With no pack, the code is tried as GS1.
        /// </summary>
        private void OnScanPackResponseReceived(TheatreScanPackResponse response)
        {
            _isLookupCode = false;
            ClearIsLastScanSetting();
            LastScanResult = response.ScanPackResult;

            if (LastScanResult.Pack != null)
            {
                switch (LastScanResult.Status)
                {
                    case ScanStatusEnum.Failed:
                        HandleScanResults(LastScanResult, true);
                        break;

                    case ScanStatusEnum.Warning:
                    case ScanStatusEnum.Success:
                        AlreadyExistPack();
                        break;
                }


            }
            else
            {
                CheckForGS1Code();
            }
        }

        /// <summary>
        /// Sends the scanned code to be parsed as GS1. A non-empty GTIN segment replaces the
        /// working code, and a non-empty batch or lot segment is stored.
        /// </summary>
        private void CheckForGS1Code()
        {
            _modifiedScanCode = ScannedCode;

            DataService.DispatchRequest<GS1ScanRequest, GS1ScanResponse>(new GS1ScanRequest()
            {
                ScannedCode = _modifiedScanCode
            }, (GS1ScanResponse response) =>
            {
                GS1SegmentValueDTO uniqueCode = response.Segments.FirstOrDefault(s => s.Type == GS1SegmentEnum.GTIN);
                if (uniqueCode != null && !string.IsNullOrEmpty(uniqueCode.Value))
                {
                    _modifiedScanCode = uniqueCode.Value;
                }

                GS1SegmentValueDTO batchNumber = response.Segments.FirstOrDefault(s => s.Type == GS1SegmentEnum.BatchLotNumber);
                if (batchNumber != null && !string.IsNullOrEmpty(batchNumber.Value))
                {
                    _gs1BatchNumber = batchNumber.Value;
                }
            });

        }

        /// <summary>
        /// Raises ScannedCodeValidated for the view, then plays a sound. On failure a popup is
        /// shown only when asked, preferring FullInformation over Information; on success the input
        /// box is cleared. The GS1 working fields are reset in both cases.
        /// </summary>
        private void HandleScanResults(ScanPackTheatreDTO result, bool showFailureNotifcation = false)
        {
            LastScanResult = result;
            ScannedCodeValidated.Raise(new Notification());

            if (result.Status == ScanStatusEnum.Failed)
            {
                SoundPlayerService.PlaySound("Failure.wav");

                if (showFailureNotifcation)
                {
                    if (string.IsNullOrEmpty(result.FullInformation))
                        RaiseNotificationRequest("Process Failed", result.Information);
                    else
                        RaiseNotificationRequest("Process Failed", result.FullInformation);
                }
            }
            else
            {
                ScannedCode = string.Empty;
                SoundPlayerService.PlaySound("Success.wav");
            }

            _modifiedScanCode = null;

            _gs1BatchNumber = null;
        }

        /// <summary>
        /// Fire-and-forget note attached to the server's scan record; skipped when there is no id
        /// or it is Guid.Empty.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId != null && scanId != Guid.Empty)
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest()
                {
                    EntityId = scanId.Value,
                    AdditionalInformation = additionalInformation
                }, (response) => { });
        }

        /// <summary>
        /// Fetches the warning details for the scanned pack and lot, then shows them in the warning
        /// popup.
        /// </summary>
        private void Warning(ScanPackTheatreDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest()
            {
                EntityFilter = new EnumeratedValuesFilterDTO()
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Warning,
                    Notifications = result.Notifications,
                    EntityId = result.Pack.Id,
                    EntityType = TrackedEntityTypeEnum.Pack,
                    ScannedLotNumber = result.ScannedLotNumber
                }
            }, response => RaiseWarningScreen(response.Entity));
        }

        /// <summary>
        /// Copies the pack's identity onto the warning so the popup can show it, subscribes
        /// WarningConfirmed, and sets the popup region's context before navigating.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = LastScanResult.Pack.Id;
            dto.PackCode = LastScanResult.Pack.UniqueCode;
            dto.PackDescription = LastScanResult.Pack.Description;
            dto.PackGIAI = LastScanResult.Pack.GIAI;
            dto.PackUserCode = LastScanResult.Pack.UserCode;

            SoundPlayerService.PlaySound("Failure.wav");
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// A null result means the warning was cancelled: the scan is logged on the server and
        /// marked Failed, and shown without a popup. Otherwise the acknowledgement details are
        /// stored on the scan result so AddPackToModel copies them onto the new item.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            if (dto == null)
            {
                UpdateScanResultDetails(LastScanResult.Id, "Scan Failed in client: Warning cancelled");
                LastScanResult.HasAcknowledgedWarning = false;
                LastScanResult.Status = ScanStatusEnum.Failed;

                HandleScanResults(LastScanResult);
            }
            else
            {
                LastScanResult.HasAcknowledgedWarning = true;
                LastScanResult.Status = ScanStatusEnum.Success;

                LastScanResult.Information = "OK";
                LastScanResult.WarningOperatorId = dto.OperatorId;
                LastScanResult.WarningTheatreUserName = dto.TheatreUserName;
                LastScanResult.WarningEnumeratedValue = dto.EnumeratedValue;
                LastScanResult.WarningDescription = dto.WarningDescription;

                AddPackToModel();

                HandleScanResults(LastScanResult);
            }
        }

        /// <summary>
        /// Matches on pack id against PatientItems, which still holds items removed earlier in this
        /// session. A trackable pack already present is marked Failed and logged on the server; a
        /// new pack goes to the warning popup or is added directly.
        /// </summary>
        private void AlreadyExistPack()
        {

            var exist = PatientItems.Where(x => x.Pack.Id == LastScanResult.Pack.Id).FirstOrDefault();

            if (exist != null)
            {
                if (exist.Pack.IsTrackable)
                {
                    LastScanResult.Status = ScanStatusEnum.Failed;
                    LastScanResult.Information = "Already exist in this operation.";
                    UpdateScanResultDetails(LastScanResult.Id, "Scan Failed in client: " + LastScanResult.Information);
                }
                // Non Trackable handle scenario is still need to add to list despite it is already exist.
                else
                {
                    // Reached only for a non-trackable pack already on the record, so the same
                    // pack can appear on more than one row.
                    AddToNvalneNixPack(exist);
                }
            }
            else
            {
                if (LastScanResult.Status == ScanStatusEnum.Warning)
                    Warning(LastScanResult);
                else
                {
                    AddPackToModel();
                    HandleScanResults(LastScanResult);
                }
            }
        }

        private void AddToNvalneNixPack(PatientItemDTO dto)
        {
            // Only allow to Non tracked pack when the warning is not raised
            // or already has acknowledge the warning
            if (LastScanResult.Status == ScanStatusEnum.Warning)
            {
                Warning(LastScanResult);
            }
            else
            {
                AddPackToModel();
                HandleScanResults(LastScanResult);
            }
        }


        /// <summary>
        /// Builds a new item from LastScanResult, stamped with this record, the operator and the
        /// current time, then adds it to both lists and marks the record dirty.
        /// </summary>
        private void AddPackToModel()
        {
            var dto = new PatientItemDTO
            {
                Pack = LastScanResult.Pack,
                LotNumber = LastScanResult.Pack.Lot,
                PatientRecordId = PatientRecordId,
                Operator = AuthorizationService.OperatorFullName,
                AutoclaveId = LastScanResult.Pack.AutoclaveId,
                AutoclaveCycle = LastScanResult.Pack.AutoclaveCycle,
                ExpiredDate = LastScanResult.ExpiredDate,
                NoAutoclaveFound = LastScanResult.NoAutoclaveFound,
                CreationDate = GetCurrentDateAndTimeInRegion(),
                IsActive = true,
                LastUpdateDate = GetCurrentDateAndTimeInRegion()
            };

            // Converted to decimal; left unset when the pack has no cost, so the row's Cost column
            // shows empty.
            if (LastScanResult.Pack.TrayCost.HasValue)
            {
                dto.TrayCost = (decimal)LastScanResult.Pack.TrayCost.Value;
            }

            // Set only after a confirmed warning in WarningConfirmed.
            if (LastScanResult.HasAcknowledgedWarning)
            {
                dto.HasAcknowledgedWarning = LastScanResult.HasAcknowledgedWarning;
                dto.WarningOperatorId = LastScanResult.WarningOperatorId;
                dto.WarningTheatreUserName = LastScanResult.WarningTheatreUserName;
                dto.WarningEnumeratedValue = LastScanResult.WarningEnumeratedValue;
                dto.WarningDescription = LastScanResult.WarningDescription;
            }

            // For a trackable pack with current lot 7, a scanned lot 5 is kept as the item's lot
            // and its status is not changed. A scanned lot of 7 or more, or no scanned lot, keeps
            // lot 7 and asks for the status to become used on patient, unless SkipStatusUpdate is
            // set. For a non-trackable pack any scanned lot replaces the pack's lot.
            if (LastScanResult.Pack.IsTrackable)
            {
                if (LastScanResult.ScannedLotNumber.HasValue) // we have a non-default lot number scanned
                {
                    if (LastScanResult.ScannedLotNumber.Value < LastScanResult.Pack.Lot) // the scanned lot is a retrospective lot
                    {
                        dto.LotNumber = LastScanResult.ScannedLotNumber.Value;
                    }
                    else
                    {
                        if (!LastScanResult.SkipStatusUpdate)
                        {
                            dto.UpdateStatusToUsedOnPatient = true;
                        }
                    }
                }
                else
                {
                    if (!LastScanResult.SkipStatusUpdate)
                    {
                        dto.UpdateStatusToUsedOnPatient = true;
                    }
                }               
            }
            else
            {
                if(LastScanResult.ScannedLotNumber != null)
                {
                    dto.LotNumber = LastScanResult.ScannedLotNumber.Value;
                }
            }

            if (dto.PatientItemHistory == null)
            {
                dto.PatientItemHistory = new List<PatientItemHistoryDTO>();
            }

            // The Added entry carries the reason from AddItem, which is cleared right after so the
            // next action starts empty.
            dto.PatientItemHistory.Add(new PatientItemHistoryDTO()
            {
                Action = "Added",
                CreationDate = GetCurrentDateAndTimeInRegion(),
                Operator = AuthorizationService.OperatorFullName,
                Comment = _itemReason
            });
            _itemReason = string.Empty;
            PatientItems.Add(dto);

            // The new row goes to the top and is highlighted, without re-sorting the rest.
            PatientDetails.Insert(0, new PatientDetailViewModel(dto, true, _culture));

            _isDirty = true;

            ValidateButtons();
        }

        /// <summary>
        /// Rebuilds the rows from Model; rows built there start without a highlight, so the scan
        /// flag decides whether the top row is highlighted again.
        /// </summary>
        private void RefreshPackView(bool isSave)
        {
            _patientDetails.Clear();
            InitPatientDetails();
            // Due to the data (especially date time) was transformed to local time, in order to display the item as the latest item even though it is already save
            // some of the data need to check with scan flag to determine whether the flag IsLastScan for highlight purpose need to set. (pls check InitPatientDetails method)
            if (_isScan)
            {
                var headItem = PatientDetails.FirstOrDefault();

                if (headItem != null)
                {
                    headItem.IsLastScan = true;
                }

                _isScan = false;
            }

            RaisePropertyChanged(() => PatientId);
            ValidateButtons();
        }

        /// <summary>
        /// Runs once the record has loaded: builds the rows, then checks whether a theatre must be
        /// chosen.
        /// </summary>
        private void Initialize()
        {
            RefreshPackView(false);
            InitTheatre();
        }

        /// <summary>
        /// Rebuilds both lists from Model.Items. Items with no history are kept; items whose latest
        /// entry by CreationDate is Removed or Transferred Out are left out of both lists.
        /// </summary>
        private void InitPatientDetails()
        {
            var patientDetails = new List<PatientDetailViewModel>();
            _patientItems.Clear();

            if (Model != null)
            {
                if (Model.Items != null)
                {
                    foreach (var patientItem in Model.Items)
                    {
                        var isValidated = true;

                        if (patientItem.PatientItemHistory != null)
                        {
                            var lastHistory = patientItem.PatientItemHistory.OrderBy(x => x.CreationDate).LastOrDefault();

                            if (lastHistory != null)
                            {
                                switch (lastHistory.Action)
                                {
                                        case "Removed":
                                        case "Transferred Out":
                                        {
                                            isValidated = false;
                                            break;
                                        }
                                }
                            }
                        }

                        if (isValidated)
                        {
                            _patientItems.Add(patientItem);
                            patientDetails.Add(new PatientDetailViewModel(patientItem, false, _culture));
                        }

                    }
                }

                // Newest first by creation date; OrderByDescending is stable, so items with equal
                // dates keep their order from Model.Items.
                patientDetails = patientDetails.OrderByDescending(x => x.DateTime).ToList();

                foreach (var detail in patientDetails)
                {
                    _patientDetails.Add(detail);
                }
            }
        }

        private void InitTheatre()
        {
            // Only in normal mode and only when the record has no theatre yet.
            if (_isNormalMode && Model.TheatreId == Guid.Empty)
            {
                DataService.DispatchRequest<GetTheatreForWorkstationListRequest, TheatreForWorkstationListResponse>(
                    new GetTheatreForWorkstationListRequest(), OnTheatresForWorkstationReceived);
            }
        }

        /// <summary>
        /// With more than one theatre for this workstation, the selection popup opens for this
        /// record. With exactly one, it is assigned and the record is saved at once. A null or
        /// empty list does nothing.
        /// </summary>
        private void OnTheatresForWorkstationReceived(TheatreForWorkstationListResponse response)
        {
            if (response.Entities != null && response.Entities.Count > 1)
            {
                UriQuery query = new UriQuery();
                query.Add("id", Model.Id.ToString());
                NavigateToView("PopupRegion", "TheatreSelectionAddEditView", query);
            }
            else if (response.Entities != null && response.Entities.Count > 0)
            {
                Model.TheatreId = response.Entities.First().Id;
                Model.TheatreName = response.Entities.First().Name;
                Save(false);
            }
        }

        /// <summary>
        /// Method to validate each button enable or disable depending on certain conditional checks.
        /// The aim is to avoid binding to UI directly avoiding complexity.
        /// </summary>
        private void ValidateButtons()
        {
            _addItemCommand.RaiseCanExecuteChanged();
            _removeItemCommand.RaiseCanExecuteChanged();
            _transferItemCommand.RaiseCanExecuteChanged();
            _saveFormCommand.RaiseCanExecuteChanged();
            _viewHistoryCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clears the highlight on every row so that only the next changed or added row is marked.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (PatientDetails != null)
            {
                foreach (var detail in PatientDetails)
                {
                    detail.IsLastScan = false;
                }
            }
        }

        /// <summary>
        /// Row wrapper over one item DTO. Most properties read straight through to the DTO, so a
        /// change to the DTO shows in the view once its property change is raised.
        /// </summary>
        public sealed class PatientDetailViewModel : NotificationObject
        {
            private bool _isLastScan;
            private string _lastAction;
            private CultureInfo _culture;

            public PatientItemDTO PatientItem { get; private set; }

            public PatientDetailViewModel(PatientItemDTO model, bool isLastScan, CultureInfo culture)
            {
                PatientItem = model;
                IsLastScan = isLastScan;
                _culture = culture;
            }

            public Guid Id { get { return PatientItem.Id; } }

            public bool IsTrackable { get { return PatientItem.Pack.IsTrackable; } }

            public string ItemType { get { return PatientItem.Pack.PackItemType; } }

            public string UniqueCode { get { return PatientItem.Pack.UniqueCode; } }

            public string UserCode { get { return PatientItem.Pack.UserCode; } }

            public string GIAICode { get { return PatientItem.Pack.GIAI; } }

            public DateTime DateTime { get { return PatientItem.CreationDate; } }

            public DateTime? ExpiredDate { get { return PatientItem.ExpiredDate; } }

            /// <summary>
            /// Lot and Cycle render the numbers as plain text with the current thread's formatting.
            /// </summary>
            public string Lot { get { return PatientItem.LotNumber.ToString(); } }

            public string Description { get { return PatientItem.Pack.Description; } }

            /// <summary>
            /// For now, as each line item for item added the cost is single item, hence Quantity is harded to 1 for the moment.
            /// </summary>
            public int Quantity { get { return 1; } }

            /// <summary>
            /// Supplier details is yet to be implemented into the system release. Hence the string.Empty return is just to setup the
            /// format of the UI.
            /// </summary>
            public string Supplier { get { return string.Empty; } }

            public string Note { get { return PatientItem.Note; } }

            public string Operator { get { return PatientItem.Operator; } }

            public string Machine { get { return PatientItem.Autoclave; } }

            public string Cycle { get { return PatientItem.AutoclaveCycle.ToString(); } }

            private decimal? _cost
            {
                get
                {
                    return PatientItem.TrayCost != null ? PatientItem.TrayCost : (decimal?)null;
                }
            }

            /// <summary>
            /// Formats with c2 in the shared culture, so 12.5 under an en-GB culture gives £12.50;
            /// an item without a tray cost shows an empty string.
            /// </summary>
            public string Cost
            {
                get
                {
                    if (_cost != null)
                        return _cost.Value.ToString("c2", _culture);
                    else
                        return string.Empty;
                }
            }

            /// <summary>
            /// Highlight flag; it raises a change only when the value actually changes.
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
            /// The getter recomputes from the latest history entry by CreationDate on every read
            /// and overwrites the stored value, so the setter mainly raises the change
            /// notification. An item with no history returns an empty string.
            /// </summary>
            public string LastAction
            {
                get
                {
                    if (PatientItem.PatientItemHistory != null)
                    {
                        var lastHistory = PatientItem.PatientItemHistory.OrderBy(x => x.CreationDate).LastOrDefault();

                        if(lastHistory != null)
                        {
                            _lastAction = lastHistory.Action;

                            return _lastAction;
                        }
                    }

                    _lastAction = string.Empty;

                    return _lastAction;
                }
                set
                {
                    if (_lastAction != value)
                    {
                        _lastAction = value;
                        RaisePropertyChanged(() => LastAction);
                    }
                }
            }

            /// <summary>
            /// Writes through to the DTO so the save carries the inactive flag.
            /// </summary>
            public bool IsActive { get { return PatientItem.IsActive; } set { PatientItem.IsActive = value; } }
        }

        /// <summary>
        /// Resuses OP014I notification but to display error/warning on top of the view instead as
        /// this is not a pop up scenario
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        #region "Overridden Methods"
        /// <summary>
        /// Interface implementation method received from Interface INavigationAware
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The mode is read on every navigation, before the base class handles it.
            _isNormalMode = SettingService.GetBooleanSetting(SettingEnum.TheatreLabelPageMode);

            // Only an explicit true in the navigation context enables editing.
            IsEditingAllowed = GetValueFromContextBool("IsEditing") == true;

            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);
            // An empty property name refreshes every binding after returning from a popup.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Resets the per-record state, then loads the record; Initialize and the navigation
        /// callback run only after the response arrives.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Operator = AuthorizationService.OperatorFullName;
            PatientRecordId = id;

            ScannedCode = null;
            LastScanResult = null;

            _isDirty = false;

            DataService.DispatchRequest<GetPatientRecordRequest, PatientRecordResponse>(new GetPatientRecordRequest
            {
                EntityId = id
            }, response =>
            {
                Model = response.Entity;
                Title = string.Format("Record Details ({0})", Model.UniqueCode);
                Initialize();
                callback();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Outside normal mode no permission is required; in normal mode it depends on whether
            // the view is editing.
            if (_isNormalMode)
            {
                return !IsEditing ? PermissionEnum.PACK_PATIENT_COMPLETE_TRANSACTION : PermissionEnum.PACK_PATIENT_UPDATE_TRANSACTION;
            }
            else
            {
                return PermissionEnum.None;
            }
        }

        protected override void DispatchSaveRequest(Action<PatientRecordFullDTO> onSaved)
        {
            // Sends the full working list, including items flagged inactive this session, with the
            // post-sign-off save flag.
            Model.Items = PatientItems;
            Model.PostSignOffSave = true;

            DataService.DispatchRequest<SavePatientRecordRequest, PatientRecordResponse>(new SavePatientRecordRequest
            {
                Entity = Model
            }, response =>
            {
                onSaved(response.Entity);

                // After the saved entity is handed on, a null PatientItemDTO is published.
                EventAggregator.GetEvent<CompositePresentationEvent<PatientItemDTO>>().Publish(null);
            });
        }

        protected override void CreateDefaultModel()
        {
            Model = new PatientRecordFullDTO()
            {
                IsActive = true
            };
        }

        /// <summary>
        /// Dirty is cleared before the base runs; then the model is replaced by the returned entity
        /// and the rows are rebuilt, which drops removed and transferred items.
        /// </summary>
        protected override void OnSaved(PatientRecordFullDTO entity)
        {
            _isDirty = false;
            base.OnSaved(entity);
            Model = entity;
            RefreshPackView(true);
        }

        /// <summary>
        /// With no unsaved changes it leaves at once; otherwise it asks, and cancelling keeps the
        /// view open with the changes intact.
        /// </summary>
        protected override void OnGoBack(bool canContinue)
        {
            if (!_isDirty)
            {
                base.OnGoBack(true);
                return;
            }

            RaiseConfirmInteractionRequest("Discard Changes", "Do you want to discard all changes?", (bool confirmed) =>
            {
                if (confirmed)
                {
                    base.OnGoBack(true); // Not calling this.GoBack() method as that will call this method again and ask you if you want to save your changes (again)
                }
            });
        }

        /// <summary>
        /// Override the OnViewActivated method in order to let the ControlPannel aware this Page context is activated.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Tells listeners that the post-sign-off page is active.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.PostSignoff);
        }
        /// <summary>
        /// Override the OnViewDeactivated method in order to let the ControlPannel aware this Page context is deactivated hence
        /// the control hook up with this page won't be activated.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            // Resets that context before the base deactivation runs.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.None);
            base.OnViewDeactivated();
        }
        #endregion
    }
}
