/*
 * Drives the screen for one theatre patient record: it loads the record, lists its packs, products
 * and stock items in one list, and turns each scanned code into a new entry that is then saved. A
 * scan goes from the ScannedCode setter or DoScan to GetPackForCode. A found pack then passes a
 * duplicate check, an optional WarningView confirmation and the pack alert service before
 * SaveScannedPack adds it. When no pack matches, the code is parsed as GS1 and looked up as a
 * stock item, and failing that it goes through a product-type and product popup chain. The popups
 * answer through event-aggregator events, which are subscribed only while the view is active.
 * LastScanResult is the state shared along this chain: each stage changes its Status and
 * Information, and HandleScanResults reports it and resets the per-scan fields. Every save first
 * copies the three working collections back into Model, and the saved entity that the server
 * returns replaces Model and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;

using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation;
using System.Text;
using System.Globalization;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    [Export(typeof(ITheatrePatientMainViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class TheatrePatientMainViewModel : AddEditRecordViewModel<PatientRecordFullDTO>, ITheatrePatientMainViewModel, INavigationAware
    {
        /// <summary>
        /// Exposed as DoScan and created without a can-execute predicate, so it can always run;
        /// ProcessScannedCode does its own guarding on a blank code and on a product add that is in
        /// progress.
        /// </summary>
        private readonly DelegateCommand _processScannedCodeCommand;
        private readonly DelegateCommand _addPatientIdCommand;
        private readonly DelegateCommand _editPatientIdCommand;
        private readonly DelegateCommand _editTheatreCommand;
        private readonly DelegateCommand _itemNoteCommand;
        private readonly DelegateCommand _removeCommand;
        private readonly DelegateCommand _signOffCommand;
        private readonly DelegateCommand _addNonConformanceCommand;
        private DelegateCommand _LocatePackCommand;

        /// <summary>
        /// Working copies of Model.Items, Model.Products and Model.StockItems. InitPatientDetails
        /// refills them from Model, and DispatchSaveRequest assigns them back to Model before each
        /// save, so every add or remove must go through these collections to reach the server.
        /// </summary>
        private readonly ObservableCollection<PatientItemDTO> _packs;
        private readonly ObservableCollection<PatientProductDTO> _products;
        private readonly ObservableCollection<PatientStockItemDTO> _stockItems;
        /// <summary>
        /// Display rows, one for each pack, product or stock item, wrapping the same DTO instances
        /// held in the three collections above. RefreshPackView clears and refills this instance
        /// instead of replacing it, so anything bound to it keeps seeing the same collection.
        /// </summary>
        private ObservableCollection<PatientDetailViewModel> _patientDetails;

        private string _scannedCode;
        /// <summary>
        /// Set only by SetSelectedScannedCode, sent as IsLookupCode in the next pack request, and
        /// cleared as soon as that request's response arrives.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Code used for the stock and product lookups. CheckForGS1Code sets it to the GS1
        /// product-code segment when there is one, or else to the raw ScannedCode;
        /// HandleScanResults sets it back to null.
        /// </summary>
        private string _modifiedScanCode;
        /// <summary>
        /// GS1 batch segment of the current scan, copied into a stock item's BatchReference or a
        /// product's Batch. It is only written when the segment is present, so after
        /// HandleScanResults resets it a scan without a batch leaves it null.
        /// </summary>
        private string _gs1BatchNumber;
        /// <summary>
        /// Read from a setting on every navigation. It gates theatre editing, automatic theatre
        /// assignment, the permission check in CanSignOff and the permission returned by
        /// GetSavePermission.
        /// </summary>
        private bool _isNormalMode;
        private bool _isScanFocused;
        private string _operator;
        private Guid _patientRecordId;
        private PatientDetailViewModel _selectedItem;
        /// <summary>
        /// The scan being processed. Each stage changes its Status, Information and warning fields,
        /// and HandleScanResults reports the final state.
        /// </summary>
        private ScanPackTheatreDTO _lastScanResult;
        /// <summary>
        /// True from the moment a scan request is sent until the next RefreshPackView(true) marks
        /// the newest row as the last scan. OnRemoveConfirmed clears it so that the save after a
        /// removal marks no row.
        /// </summary>
        private bool _isScan;
        private bool _isTheatreEditable;
        /// <summary>
        /// Set when the product path starts. While it is true, ProcessScannedCode ignores new scans
        /// and OnNavigatedBackToView leaves scan focus alone. HandleScanResults and Initialize
        /// clear it.
        /// </summary>
        private bool _isProductAdding;
        private List<PatientItemDTO> addedPacks;
        /// <summary>
        /// Static, so each construction overwrites it, and every instance and row formats costs
        /// with the culture read most recently.
        /// </summary>
        private static CultureInfo _culture;

        /// <summary>
        /// Wires each command to its execute and can-execute methods and allocates the collections.
        /// The collections are created once and only cleared or refilled afterwards.
        /// </summary>
        [ImportingConstructor]
        public TheatrePatientMainViewModel(ISettingsService settingsService)
        {
            _processScannedCodeCommand = new DelegateCommand(ProcessScannedCode);
            _addPatientIdCommand = new DelegateCommand(AddPatientId, CanAddPatientId);
            _editPatientIdCommand = new DelegateCommand(EditPatientId, CanEditPatientId);
            _editTheatreCommand = new DelegateCommand(EditTheatre, CanEditTheatre);
            _itemNoteCommand = new DelegateCommand(EditItemNote, CanEditItemNote);
            _removeCommand = new DelegateCommand(Remove, CanRemove);
            _signOffCommand = new DelegateCommand(SignOff, CanSignOff);
            _addNonConformanceCommand = new DelegateCommand(AddNonConformance, CanAddNonConformance);

            _packs = new ObservableCollection<PatientItemDTO>();
            _products = new ObservableCollection<PatientProductDTO>();
            _patientDetails = new ObservableCollection<PatientDetailViewModel>();
            _stockItems = new ObservableCollection<PatientStockItemDTO>();

            ScannedCodeValidated = new InteractionRequest<Notification>();
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            addedPacks = new List<PatientItemDTO>();

            // CreateSpecificCulture throws CultureNotFoundException if the system setting holds a
            // name it does not recognise, and then construction fails.
            _culture = CultureInfo.CreateSpecificCulture
                (settingsService.GetSystemSettingString(SystemSettingEnum.System_LocalCultureInfo));
        }

        #region Commands

        public ICommand AddPatientIdCommand
        {
            get { return _addPatientIdCommand; }
        }

        public ICommand EditPatientIdCommand
        {
            get { return _editPatientIdCommand; }
        }

        public ICommand EditTheatreCommand
        {
            get { return _editTheatreCommand; }
        }

        public ICommand ItemNoteCommand
        {
            get { return _itemNoteCommand; }
        }

        public ICommand RemoveCommand
        {
            get { return _removeCommand; }
        }

        public ICommand SignOffCommand
        {
            get { return _signOffCommand; }
        }

        public ICommand AddNonConformanceCommand
        {
            get { return _addNonConformanceCommand; }
        }

        public ICommand DoScan
        {
            get { return _processScannedCodeCommand; }
        }

        public ICommand LocatePack
        {
            get { return _LocatePackCommand; }
        }
        #endregion

        #region Properties 

        /// <summary>
        /// Reads the setting on every get and raises no change notification, so a binding only sees
        /// a new value when it re-reads the property.
        /// </summary>
        public bool IsNonConformanceAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.NonConformance_CreateNonconformanceMaterialsTheatre); }
        }

        /// <summary>
        /// Has no setter, so RefreshPackView raises the change for it whenever Model is replaced.
        /// </summary>
        public string PatientId
        {
            get { return Model.PatientRef; }
        }

        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                _isScanFocused = value;
                RaisePropertyChanged(() => IsScanFocused);
            }
        }

        public string Operator
        {
            get { return _operator; }
            set
            {
                _operator = value;
                RaisePropertyChanged(() => Operator);
            }
        }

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

        public string ScannedCode
        {
            get { return _scannedCode; }
            // The raw value goes through ScanValueApplyModifier, and the modified result.Code is
            // stored, so the getter can return something different from what was assigned.
            // Assigning null or empty from HandleScanResults or OnNavigateToViewForEditing also
            // goes through the modifier.
            set
            {
                if (_scannedCode != value)
                {
                    var result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    // Execute immediately if EOL character is detected.
                    if (result.IsAutoEnter)
                        DoScan.Execute(null);
                }
            }
        }

        public ScanPackTheatreDTO LastScanResult
        {
            get { return _lastScanResult; }
            // Raises no change notification; HandleScanResults raises LastScanResult explicitly
            // once the scan has finished changing it.
            private set
            {
                if (_lastScanResult != value)
                {
                    _lastScanResult = value;
                }
            }
        }

        public ObservableCollection<PatientItemDTO> Packs
        {
            get { return _packs; }
        }

        public ObservableCollection<PatientDetailViewModel> PatientDetails
        {
            get { return _patientDetails; }
        }

        public ObservableCollection<PatientProductDTO> Products
        {
            get { return _products; }
        }
        public ObservableCollection<PatientStockItemDTO> StockItems
        {
            get { return _stockItems; }
        }

        public PatientDetailViewModel SelectedItem
        {
            get { return _selectedItem; }
            // Changing the row re-evaluates the remove, note and non-conformance commands, because
            // all three depend on which row is selected.
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    OnSelectedItemChanged();
                }
            }
        }
        #endregion

        #region "Event Handlers"
        private void OnSelectedItemChanged()
        {
            _removeCommand.RaiseCanExecuteChanged();
            _itemNoteCommand.RaiseCanExecuteChanged();
            _addNonConformanceCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(() => SelectedItem);
        }
        #endregion

        #region Actions
        /// <summary>
        /// Add and edit are mutually exclusive, based only on whether PatientRef is null. An empty
        /// string counts as set, so it enables edit and not add.
        /// </summary>
        private bool CanAddPatientId()
        {
            return Model.PatientRef == null;
        }

        /// <summary>
        /// Also called automatically after navigation when a setting requires a patient ID and the
        /// record has none.
        /// </summary>
        private void AddPatientId()
        {
            var parameters = new UriQuery { { "id", Model.Id.ToString() }, { "IsEditing", "Add" } };
            this.NavigateToView("PopupRegion", "PatientIdAddEditView", parameters, null);
        }

        private bool CanEditPatientId()
        {
            return Model.PatientRef != null;
        }

        private void EditPatientId()
        {
            var parameters = new UriQuery { { "id", Model.Id.ToString() }, { "IsEditing", "Edit" } };
            this.NavigateToView("PopupRegion", "PatientIdAddEditView", parameters, null);
        }
        #endregion

        private bool CanRemove()
        {
            return SelectedItem != null;
        }

        /// <summary>
        /// Only asks for confirmation; OnRemoveConfirmed removes the row and saves.
        /// </summary>
        private void Remove()
        {
            if (!CanRemove())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove Item", "Are you sure you want to remove the selected item?", OnRemoveConfirmed);
        }

        /// <summary>
        /// Every mode needs a patient ref and at least one pack, product or stock item; normal mode
        /// also needs a theatre and a permission. For example, in normal mode with PatientRef "P1",
        /// CountProducts 2 and an empty TheatreId, the result is false. The counts come from Model,
        /// which is refreshed only when a saved or reloaded entity replaces it.
        /// </summary>
        private bool CanSignOff()
        {
            if (_isNormalMode)
            {
                if (Model.PatientRef != null)
                {
                    if (Model.CountItems > 0 || Model.CountProducts > 0 || Model.CountStockItems > 0)
                    {
                        if (Model.TheatreId != Guid.Empty)
                        {
                            return AuthorizationService.HasPermission(PermissionEnum.Management_TheatreManagers_RecordRequestForScan);
                        }
                    }
                }

                return false;
            }

            return Model.PatientRef != null && (Model.CountItems > 0 || Model.CountProducts > 0 || Model.CountStockItems > 0);
        }

        /// <summary>
        /// On confirmation OnSignOffConfirmed sets SignOffRecord, which makes DispatchSaveRequest
        /// send a sign-off request instead of a plain save.
        /// </summary>
        private void SignOff()
        {
            if (!CanSignOff())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Sign Off", "Are you sure you wish to sign off the record?", OnSignOffConfirmed);
        }

        private bool CanEditTheatre()
        {
            return _isNormalMode && _isTheatreEditable;
        }

        /// <summary>
        /// Sends the record id and the current TheatreId so the selection popup can open on the
        /// theatre already chosen.
        /// </summary>
        private void EditTheatre()
        {
            if (!CanEditTheatre())
                throw new InvalidOperationException();

            var parameters = new UriQuery { { "id", Model.Id.ToString() } };
            parameters.Add("TheatreId", Model.TheatreId.ToString());

            this.NavigateToView("PopupRegion", "TheatreSelectionAddEditView", parameters, null);
        }

        private bool CanEditItemNote()
        {
            return SelectedItem != null;
        }

        private void EditItemNote()
        {
            if (!CanEditItemNote())
                throw new InvalidOperationException();

            // The category is read from whichever of pack, stock item or product the row wraps.
            var category = SelectedItem.IsPack ? SelectedItem.Pack.Pack.PackItemType : SelectedItem.isStock ? SelectedItem.StockItem.StockItemType : SelectedItem.Product.TheatreProduct.TheatreProductType.ProductType;

            // IsPack is sent as the bool's text, "True" or "False".
            var parameters = new UriQuery
            {
                { "id", Model.Id.ToString() },
                { "ItemId", SelectedItem.Id.ToString() },
                { "Category", category },
                { "Description", SelectedItem.Description },
                { "IsPack", SelectedItem.IsPack.ToString() }
            };

            // Note is only passed when it holds non-whitespace text.
            if (!String.IsNullOrWhiteSpace(SelectedItem.Note))
                parameters.Add("Note", SelectedItem.Note);

            this.NavigateToView("PopupRegion", "TheatreItemNoteAddEditView", parameters, null);
        }

        /// <summary>
        /// Allowed only for pack rows and only with the non-conformance permission; the
        /// IsNonConformanceAllowed setting is not checked here.
        /// </summary>
        private bool CanAddNonConformance()
        {
            return SelectedItem != null && SelectedItem.IsPack && AuthorizationService.HasPermission(PermissionEnum.Management_NonConformanceManagement);
        }

        private void AddNonConformance()
        {
            if (!CanAddNonConformance())
                throw new InvalidOperationException();

            // Builds up to two lines of notes. For example, PatientRef "P1" and TheatreName "T2"
            // give "Patient Ref: P1", a newline, then "Theatre: T2". When both are empty no Notes
            // parameter is sent.
            var notes = new StringBuilder();

            if (!String.IsNullOrEmpty(Model.PatientRef))
            {
                notes.Append("Patient Ref: " + Model.PatientRef);
            }

            if (!String.IsNullOrEmpty(Model.TheatreName))
            {
                if (notes.Length > 0)
                {
                    notes.Append(Environment.NewLine);
                }

                notes.Append("Theatre: " + Model.TheatreName);
            }

            // Create the parameters.
            var parameters = new UriQuery { { "UniqueCode", SelectedItem.UniqueCode } };

            if (notes.Length > 0)
                parameters.Add("Notes", notes.ToString());

            if (Model.TheatreId != Guid.Empty)
                parameters.Add("TheatreId", Model.TheatreId.ToString());

            this.NavigateToView("PopupRegion", "NonConformanceAddView", parameters, null);
        }

        /// <summary>
        /// Opens the pack look-up; the pack chosen there is scanned as if its code had been typed.
        /// </summary>
        private void LocateScanPacks()
        {
            // The subscription is removed by SetSelectedScannedCode on the first published result,
            // so each look-up answers once.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }

        /// <summary>
        /// Unsubscribes before anything else, so a null result (no pack chosen) also ends the
        /// look-up without starting a scan.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // Tells GetPackForCode to send this code as a lookup value rather than a plain
                // scan; the flag is reset when the response arrives. The modifier is applied
                // without its auto-enter, so only the DoScan below dispatches.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);

                DoScan.Execute(null);
            }
        }

        /// <summary>
        /// Does nothing for a blank code or while a product add is waiting on its popups, so a
        /// second scan cannot start in the middle of the product chain.
        /// </summary>
        public void ProcessScannedCode()
        {
            if (!String.IsNullOrWhiteSpace(ScannedCode) && !_isProductAdding)
            {
                _isScan = true;
                GetPackForCode(ScannedCode, OnScanPackResponseReceived);
            }
        }

        /// <summary>
        /// Sends the ids of the trackable packs already on the record together with the code, so
        /// the server can judge the scan against what the record holds.
        /// </summary>
        public void GetPackForCode(string code, Action<TheatreScanPackResponse> callback)
        {
            // Build existing items list.
            var existingTrackablePackIds = (
                from x in Packs
                where x.Pack.IsTrackable
                select x.Pack.Id
            ).ToList();

            ScanRequestDTO request = new ScanRequestDTO()
            {
                ScannedCode = code,
                IsLookupCode = _isLookupCode,
                ExistingTrackablePackIds = existingTrackablePackIds
            };

            DataService.DispatchRequest<GetPackForTheatreRequest, TheatreScanPackResponse>(
                new GetPackForTheatreRequest() { ScanRequest = request, IsPostSignOffCheck = false },
                callback);
        }

        /// <summary>
        /// Clears the lookup flag and the last-scan marks first, so a reported result is never
        /// paired with an older row. When no pack matches, the pack result (with a null Pack) stays
        /// as LastScanResult, and the stock and product stages go on changing that same object.
        /// </summary>
        private void OnScanPackResponseReceived(TheatreScanPackResponse response)
        {
            _isLookupCode = false;
            ClearIsLastScanSetting();


            // Get the scan result information.
            LastScanResult = response.ScanPackResult;
            if (LastScanResult.Pack != null)
            {
                // Pack has been found, determine if it is valid for this theatre.
                switch (LastScanResult.Status)
                {
                    case ScanStatusEnum.Failure:
                        {
                            // Raise screen for results.
                            HandleScanResults(LastScanResult);
                        }
                        break;
                    case ScanStatusEnum.Warning:
                    case ScanStatusEnum.Ok:
                        {
                            AlreadyExistPack();
                        }
                        break;
                }
            }
            else
            {
                // No barcode found, need to check GS1 
                CheckForGS1Code();
            }
        }

        /// <summary>
        /// Parses the raw ScannedCode as GS1 and takes the first ProductCode and the first
        /// BatchNumber segment. For example, segments ProductCode "A" and BatchNumber "B" make the
        /// stock lookup use "A" and give "B" as the batch; with no product-code segment the raw
        /// code is looked up.
        /// </summary>
        private void CheckForGS1Code()
        {
            var parameters = new GS1ScanRequest { ScannedCode = ScannedCode };

            DataService.DispatchRequest<GS1ScanRequest, GS1ScanResponse>
                (parameters, (GS1ScanResponse response) =>
                {
                    _modifiedScanCode = ScannedCode;
                    var item = response.Segments.FirstOrDefault(s => s.Type == GS1SegmentEnum.ProductCode);
                    if (item != null && !string.IsNullOrEmpty(item.Value))
                        _modifiedScanCode = item.Value;

                    item = response.Segments.FirstOrDefault(s => s.Type == GS1SegmentEnum.BatchNumber);
                    if (item != null && !string.IsNullOrEmpty(item.Value))
                        _gs1BatchNumber = item.Value;

                    // And now we can do a theatre request
                    ProcessScannedCodeForStockItem();

                });
        }


        /// <summary>
        /// Ends a scan. A failure keeps the code in the box and plays the failure sound; any other
        /// status clears the box through the ScannedCode setter and plays the success sound. It
        /// then resets the product flag and the GS1 values so the next scan starts clean.
        /// </summary>
        private void HandleScanResults(ScanPackTheatreDTO result)
        {
            LastScanResult = result;

            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
            if (result.Status == ScanStatusEnum.Failure)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                ScannedCode = string.Empty;
                SoundPlayerService.PlaySound("Success.wav");
            }
            RaisePropertyChanged(() => LastScanResult);
            _signOffCommand.RaiseCanExecuteChanged();

            _isProductAdding = false;
            _modifiedScanCode = null; 
            _gs1BatchNumber = null;
        }

        /// <summary>
        /// Sends a note for the server-side scan record without acting on the reply. The call is
        /// skipped when the scan id is null or Guid.Empty.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue)
            {
                if (scanId != null && scanId != Guid.Empty)
                {
                    DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest { EntityId = scanId.Value, AdditionalInformation = additionalInformation, }, delegate { });
                }
            }
        }

        /// <summary>
        /// Asks the server for the warning details that belong to this scan result; the reply opens
        /// WarningView through RaiseWarningScreen.
        /// </summary>
        private void Warning(ScanPackTheatreDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.ScanResultType,
                        Notifications = result.Notifications,
                        EntityId = result.Pack.Id,
                        EntityType = TrackedEntityTypeEnum.None,
                        ScannedLotNumber = result.ScannedLotNumber
                    }
                },
                (GetWarningResponse response) =>
                {
                    RaiseWarningScreen(response.Entity);
                }
            );
        }

        /// <summary>
        /// Copies the pack's identity codes into the warning before showing it, subscribes
        /// WarningConfirmed before navigating so the answer cannot be missed, and hands the DTO to
        /// the popup through the region Context.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = LastScanResult.Pack.Id;
            dto.PackCode = LastScanResult.Pack.UniqueCode;
            dto.PackDescription = LastScanResult.Pack.Description;
            dto.PackGIAI = LastScanResult.Pack.GIAI;
            dto.PackUserCode = LastScanResult.Pack.UserCode;
            // Play the fail sound.
            SoundPlayerService.PlaySound("Failure.wav");

            // Subscribe.
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            // Show the WarningView and pass through the pack object.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion".ToString(), "WarningView".ToString());
        }

        /// <summary>
        /// A null answer means the warning was cancelled: the scan becomes a failure and that is
        /// noted on the server. Any other answer marks the warning as acknowledged and copies its
        /// operator and description onto the scan, and SaveScannedPack later carries these onto the
        /// saved item; the scan then goes on to the alert check.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            // Check if a warning was returned.
            if (dto == null)
            {
                this.UpdateScanResultDetails(LastScanResult.Id, "Scan Failed in client: Warning cancelled");
                LastScanResult.HasAcknowledgedWarning = false;
                LastScanResult.Status = ScanStatusEnum.Failure;

                HandleScanResults(LastScanResult);
            }
            else
            {
                // User has acceptd warning so continue as if it was and OK.
                LastScanResult.HasAcknowledgedWarning = true; // For Audit
                LastScanResult.Status = ScanStatusEnum.Ok;
                LastScanResult.Information = "OK";

                LastScanResult.WarningOperatorId = dto.OperatorId;
                LastScanResult.WarningTheatreUserName = dto.TheatreUserName;
                LastScanResult.WarningEnumeratedValue = dto.EnumeratedValue;
                LastScanResult.WarningDescription = dto.WarningDescription;

                GetPackAlerts();
            }
        }

        [Import]
        public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// When the pack has an alert or flag, the alert service decides through its callback:
        /// proceeding saves the pack, and refusing turns the scan into a failure carrying the
        /// service's text. Either way HandleScanResults runs after the save has been dispatched but
        /// before the save response comes back.
        /// </summary>
        private void GetPackAlerts()
        {
            if (LastScanResult.Pack.IsAlertOrFlagAssigned)
            {
                SoundPlayerService.PlaySound("Failure.wav");
                
                PackAlertService.GetPackAlerts(
                    new PackAlertRequirement
                    { 
                        PackDetailId = LastScanResult.Pack.PackDetailId,
                        ScannedArea = ScannedAreaEnum.Theatre,
                        Callback = ((bool canProceed, string info) =>
                        {
                            if (canProceed)
                                SaveScannedPack();
                            else
                            {
                                this.UpdateScanResultDetails(LastScanResult.Id, "Scan Failed in client: Alert failed: " + info);
                                LastScanResult.Status = ScanStatusEnum.Failure;
                                LastScanResult.Information = info;
                            }

                            HandleScanResults(LastScanResult);

                        })
                    }
                );
            }
            else
            {
                SaveScannedPack();
                HandleScanResults(LastScanResult);
            }
        }

        /// <summary>
        /// A pack id already on the record fails if the pack is trackable. A non-trackable pack may
        /// be added again and goes through the same warning and alert steps as a new pack. This
        /// method reports the result itself right after starting those steps, so a Warning scan is
        /// reported once while the warning request is still pending and again after WarningView
        /// answers.
        /// </summary>
        private void AlreadyExistPack()
        {
            // Check Exist
            var result = Packs
                .Where(x => x.Pack.Id == LastScanResult.Pack.Id)
                .FirstOrDefault();

            if (result != null)
            {
                if (result.Pack.IsTrackable)
                {
                    LastScanResult.Status = ScanStatusEnum.Failure;
                    LastScanResult.Information = "Already exist in this operation.";
                    this.UpdateScanResultDetails(LastScanResult.Id, "Scan Failed in client: " + LastScanResult.Information);
                }
                else
                    AddToNvalneNixPack(result);
            }
            else
            {
                if (LastScanResult.Status == ScanStatusEnum.Warning)
                    Warning(LastScanResult);
                else
                    GetPackAlerts();
            }

            HandleScanResults(LastScanResult);
        }

        /// <summary>
        /// Sends a repeat of a non-trackable pack to the warning screen for a Warning status, and
        /// to the alert check otherwise.
        /// </summary>
        private void AddToNvalneNixPack(PatientItemDTO dto)
        {
            if (LastScanResult.Status == ScanStatusEnum.Warning)
                Warning(LastScanResult);            
            else
                GetPackAlerts();
        }

        /// <summary>
        /// Builds the record's entry from the scan result, adds it to Packs and saves at once.
        /// OnSaved then rebuilds the list and marks the new entry as the last scan.
        /// </summary>
        private void SaveScannedPack()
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
                LastUpdateDate = GetCurrentDateAndTimeInRegion(),
                IsActive = true
            };

            // Possible Cost
            if (LastScanResult.Pack.TrayCost != null)
            {
                // TrayCost is nullable, so the value is only copied after the null check above.
                dto.TrayCost = (decimal)LastScanResult.Pack.TrayCost;
            }

            // Set model items.
            if (LastScanResult.HasAcknowledgedWarning)
            {
                dto.HasAcknowledgedWarning = LastScanResult.HasAcknowledgedWarning;
                dto.WarningOperatorId = LastScanResult.WarningOperatorId;
                dto.WarningTheatreUserName = LastScanResult.WarningTheatreUserName;
                dto.WarningEnumeratedValue = LastScanResult.WarningEnumeratedValue;
                dto.WarningDescription = LastScanResult.WarningDescription;
            }

            if (LastScanResult.Pack.IsTrackable)
            {
                // For a trackable pack, a scanned lot lower than the pack's current lot is
                // recorded as it is, and the used-on-patient update is not requested. For example,
                // Pack.Lot 5 with scanned lot 3 records lot 3. A scanned lot of 5, 7 or none
                // records lot 5 and requests the update, unless SkipStatusUpdate is set.
                if (LastScanResult.ScannedLotNumber.HasValue && LastScanResult.ScannedLotNumber.Value < LastScanResult.Pack.Lot)
                {
                    dto.LotNumber = LastScanResult.ScannedLotNumber.Value;
                }
                else
                {
                    if (!LastScanResult.SkipStatusUpdate)
                        dto.UpdateStatusToUsedOnPatient = true;
                }
            }
            else if (LastScanResult.ScannedLotNumber.HasValue)
            {
                // If the pack is not trackable, then update the lot number with the scanned value.
                dto.LotNumber = LastScanResult.ScannedLotNumber.Value;
            }

            // Add item to list.
            Packs.Add(dto);

            Save(false);
        }

        #region STOCK ITEMS
        /// <summary>
        /// Runs after the GS1 parse. A blank _modifiedScanCode stops the chain here.
        /// </summary>
        public void ProcessScannedCodeForStockItem()
        {
            if (!String.IsNullOrWhiteSpace(_modifiedScanCode))
            {
                _isScan = true;
                GetStockItemForCode(_modifiedScanCode, OnScanStockResponseReceived);
            }
        }

        public void GetStockItemForCode(string code, Action<TheatreScanStockItemResponse> callback)
        {
            // call the service to get the stock item
            DataService.DispatchRequest<GetStockItemForTheatreRequest, TheatreScanStockItemResponse>(
              new  GetStockItemForTheatreRequest { ScannedCode = code },
                callback);
        }

        /// <summary>
        /// Copies the stock result's status and warning onto the shared scan result and uses the
        /// warning text as Information. With no stock item found, the code goes to the product path
        /// whatever the status.
        /// </summary>
        private void OnScanStockResponseReceived(TheatreScanStockItemResponse response)
        {
            ClearIsLastScanSetting();

            LastScanResult.Status = response.ScanStockItemResult.Status;
            LastScanResult.Warning = response.ScanStockItemResult.Warning;
            LastScanResult.Information = response.ScanStockItemResult.Warning;


            if (response.ScanStockItemResult.StockItem != null)
            {
                switch (LastScanResult.Status)
                {
                    case ScanStatusEnum.Failure:
                        {
                            // Raise screen for results.
                            HandleScanResults(LastScanResult);
                        }
                        break;
                    case ScanStatusEnum.Warning:
                    case ScanStatusEnum.Ok:
                        {
                            AlreadyExistStock(response.ScanStockItemResult.StockItem);
                        }
                        break;
                }
            }
            else
            {
                AlreadyExistProduct();
            }
        }
        /// <summary>
        /// Duplicates are matched by StockUniqueCode against the looked-up code. Unlike a trackable
        /// pack, a repeated stock item can still be added once the user confirms. A GS1 batch, when
        /// present, replaces the stock item's BatchReference before either path.
        /// </summary>
        private void AlreadyExistStock(StockItemHeaderDTO stock)
        {
            // Check Exist
            var result = StockItems
                .Where(x => x.StockUniqueCode == _modifiedScanCode)
                .FirstOrDefault();

            if (_gs1BatchNumber != null)
                stock.BatchReference = _gs1BatchNumber;

            if (result != null)
            {
                SoundPlayerService.PlaySound("Failure.wav");

                // The message shows the raw ScannedCode in upper case, not the GS1-derived code
                // used for the match.
                var message = "Stock item: " + ScannedCode.ToUpper() + " already exist within this record. " + Environment.NewLine + "Are you sure you want to add it?";
                RaiseConfirmInteractionRequest("Warning",
                                                message, confirmed => {

                                                    if (confirmed)
                                                    {
                                                        this.UpdateStockAdditionalDetails(stock);
                                                    }
                                                    else
                                                    {
                                                        LastScanResult.Status = ScanStatusEnum.Failure;
                                                        LastScanResult.Information = "Already exists in this record.";
                                                        HandleScanResults(LastScanResult);
                                                    }
                                                });
            }
            else
            {
                this.UpdateStockAdditionalDetails(stock);
            }
        }

        /// <summary>
        /// When stock adjustments are allowed, a popup edits the stock item first, and its result
        /// comes back through the StockItemHeaderDTO event to SaveScannedStockItem. Otherwise the
        /// item is saved unchanged.
        /// </summary>
        private void UpdateStockAdditionalDetails(StockItemHeaderDTO stock)
        {
            if(SettingService.GetBooleanSetting(SettingEnum.StockItems_AllowStockAdjustments))
                base.NavigateToView("PopupRegion", "TheatrePatientStockAddEditView", null, stock);
            else
            {
                SaveScannedStockItem(stock);
            }
        }

        /// <summary>
        /// Also the handler for the stock popup's result, where null means the popup was cancelled.
        /// Cost is unit cost times case quantity; for example a unit cost of 2.5 with CaseQuantity
        /// 4 gives 10. Without a StockItemSite, Cost stays unset and the row shows an empty cost.
        /// </summary>
        private void SaveScannedStockItem(StockItemHeaderDTO stock)
        {
            if (stock != null)
            {
                var dto = new PatientStockItemDTO
                {
                    PatientRecordId = PatientRecordId,
                    Operator = AuthorizationService.OperatorFullName,
                    StockItemId = stock.Id,
                    StockUniqueCode = stock.UniqueCode,
                    StockDescription = stock.Description,
                    StockItemType = stock.StockTypeName,
                    Quantity = stock.CaseQuantity,
                    BatchReference = stock.BatchReference,
                    StockBarcode = stock.ProductCode,
                    StockGS1Code = stock.GS1,
                    StockSupplier = stock.SupplierName
                };

                if (stock.StockItemSite != null)
                    dto.Cost = (float)stock.StockItemSite.UnitCost * stock.CaseQuantity;


                StockItems.Add(dto);

                Save(false);

                LastScanResult.Status = ScanStatusEnum.Ok;
                LastScanResult.Information = "OK";
            }
            else
            {
                LastScanResult.Status = ScanStatusEnum.Failure;
                LastScanResult.Information = "Add Stock Cancelled";

            }
            HandleScanResults(LastScanResult);

        }
        #endregion


        #region Product

        /// <summary>
        /// Sets _isProductAdding to block further scans until the chain ends, and plays the failure
        /// sound when the path starts whether or not a duplicate is found. Duplicates are matched
        /// on BarCode against the looked-up code, and the user can choose to add the product
        /// anyway.
        /// </summary>
        private void AlreadyExistProduct()
        {

            _isProductAdding = true;
            SoundPlayerService.PlaySound("Failure.wav");
            // Check Exist
            if (Products
                .Where(x => x.TheatreProduct.BarCode == _modifiedScanCode)
                .FirstOrDefault() != null)
            {
                var message = ScannedCode.ToUpper() + " may already exist within this record. " + Environment.NewLine + "Are you sure you want to add it?";

                RaiseConfirmInteractionRequest("Warning",
                                                message, confirmed =>
                {
                    if (confirmed)
                    {
                        GetProductType();
                    }
                    else
                    {
                        LastScanResult.Status = ScanStatusEnum.Failure;
                        LastScanResult.Information = "Product already exists in this record.";
                        HandleScanResults(LastScanResult);
                    }
                });
            }
            else
            {
                GetProductType();
            }
        }

        /// <summary>
        /// The chosen type comes back through the TheatreProductTypeHeaderDTO event, which calls
        /// GetTheatreProduct.
        /// </summary>
        private void GetProductType()
        {
            this.NavigateToView("PopupRegion", "TheatreProductTypeSelectionView", null, null);
        }

        /// <summary>
        /// A null type means the selection was cancelled and the scan fails. Otherwise the server
        /// looks up a product by barcode and type; an Id of Guid.Empty means none was found, so a
        /// new product is pre-filled with the barcode and type. The entry starts with quantity 1
        /// and the GS1 batch, and the product popup's result comes back through the
        /// PatientProductDTO event to AddPatientProduct.
        /// </summary>
        private void GetTheatreProduct(TheatreProductTypeHeaderDTO dto)
        {
            if (dto == null)
            {
                LastScanResult.Status = ScanStatusEnum.Failure;
                LastScanResult.Information = "Add Product Cancelled";

                HandleScanResults(LastScanResult);
            }
            else
            {
                // Pass in the BarCode.
                DataService.DispatchRequest<GetTheatreProductByBarcodeRequest, TheatreProductResponse>(
                   new GetTheatreProductByBarcodeRequest() { Barcode = _modifiedScanCode, TheatreProductTypeId = dto.Id },
                   response =>
                   {
                       var patientProduct = new PatientProductDTO { Quantity = 1, Batch = _gs1BatchNumber};
                       if (response.Entity.Id != Guid.Empty)
                       {
                           // Found product.
                           patientProduct.TheatreProduct = response.Entity;
                       }
                       else
                       {
                           patientProduct.TheatreProduct = new TheatreProductDTO
                           {
                               BarCode = _modifiedScanCode,
                               TheatreProductType = dto
                           };
                       }

                       // Redirect to add Edit page for product add
                       this.NavigateToView("PopupRegion", "TheatrePatientProductAddEditView", null, patientProduct);
                   });
            }
        }

        /// <summary>
        /// A null result means the product popup was cancelled. An entered cost is treated as a
        /// unit cost and multiplied by the quantity, so cost 3 with quantity 4 is stored as 12.
        /// </summary>
        private void AddPatientProduct(PatientProductDTO dto)
        {
            if (dto != null)
            {
                if (dto.TheatreProduct != null)
                {
                    dto.PatientRecordId = Model.Id;

                    if (dto.Cost != null)
                    {
                        dto.Cost = dto.Cost * dto.Quantity;
                    }

                    Products.Add(dto);
                    this.Save(false);
                }


                LastScanResult.Status = ScanStatusEnum.Ok;
                LastScanResult.Information = "OK";
            }
            else
            {
                LastScanResult.Status = ScanStatusEnum.Failure;
                LastScanResult.Information = "Add Product Cancelled";
        
            }
            HandleScanResults(LastScanResult);
        }

       
        #endregion
        /// <summary>
        /// Rebuilds the rows from Model. After a save that followed a scan, the first row is marked
        /// as the last scan; rows are sorted newest first, so that is the entry just added.
        /// </summary>
        private void RefreshPackView(bool isSave)
        {
            _patientDetails.Clear();
            InitPatientDetails();

            if (isSave && _isScan)
            {
                PatientDetails.FirstOrDefault().IsLastScan = true;
                _isScan = false;
            }

            RaisePropertyChanged(() => PatientId);
        }

        /// <summary>
        /// Runs once the record has loaded. The rows, focus and product flag are reset before the
        /// buttons are re-evaluated, and the theatre check comes last because it may send a request
        /// that saves the record.
        /// </summary>
        private void Initialize()
        {
            RefreshPackView(false);

            IsScanFocused = true;

            _isProductAdding = false;

            ValidateButtons();
            InitTheatre();
        }

        /// <summary>
        /// Refills the three working collections from Model and wraps each item in a row with no
        /// last-scan mark. A null Model, or a null list within it, leaves those collections empty.
        /// </summary>
        private void InitPatientDetails()
        {
            var list = new List<PatientDetailViewModel>();
            _packs.Clear();
            _products.Clear();
            _stockItems.Clear();
            if (Model != null)
            {
                if (Model.Items != null)
                {
                    foreach (var pack in Model.Items)
                    {
                        _packs.Add(pack);
                        list.Add(new PatientDetailViewModel(pack, false, _culture));
                    }
                }
                if (Model.Products != null)
                {
                    foreach (var pack in Model.Products)
                    {
                        _products.Add(pack);
                        list.Add(new PatientDetailViewModel(pack, false, _culture));
                    }
                }
                if (Model.StockItems != null)
                {
                    foreach (var pack in Model.StockItems)
                    {
                        _stockItems.Add(pack);
                        list.Add(new PatientDetailViewModel(pack, false, _culture));
                    }
                }
                // Sorts by creation date, newest first. OrderByDescending is stable, so rows with
                // equal dates keep the order packs, products, stock items.
                list = list.OrderByDescending(x => x.DateTime).ToList<PatientDetailViewModel>();
                foreach (var model in list)
                {
                    _patientDetails.Add(model);
                }
            }
        }

        /// <summary>
        /// Only in normal mode, and only when no theatre is set; the workstation's theatre list is
        /// handled by OnTheatresForWorkstationReceived.
        /// </summary>
        private void InitTheatre()
        {
            if (_isNormalMode && Model.TheatreId == Guid.Empty)
            {
                // Check how many this user has.
                DataService.DispatchRequest<GetTheatreForWorkstationListRequest, TheatreForWorkstationListResponse>(
                    new GetTheatreForWorkstationListRequest(),
                    OnTheatresForWorkstationReceived);
            }
        }

        /// <summary>
        /// These three commands depend on Model fields (PatientRef, the item counts and TheatreId),
        /// so they are re-evaluated each time Model is replaced.
        /// </summary>
        private void ValidateButtons()
        {
            _addPatientIdCommand.RaiseCanExecuteChanged();
            _editPatientIdCommand.RaiseCanExecuteChanged();
            _signOffCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rows wrap the same pack objects held in Packs. Clearing UpdateStatusToUsedOnPatient here
        /// means only the pack added by the current scan carries that flag into the next save.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (PatientDetails != null)
            {
                foreach (var dto in PatientDetails)
                {
                    dto.IsLastScan = false;

                    if (dto.Pack != null)
                    {
                        dto.Pack.UpdateStatusToUsedOnPatient = false;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps exactly one pack, product or stock item. isPack and isStock say which; both false
        /// means a product. Each property dispatches in the order pack, stock, product, so the
        /// flags must match the non-null DTO set by the constructor.
        /// </summary>
        public sealed class PatientDetailViewModel : NotificationObject
        {
            private bool _isLastScan;
            private CultureInfo _culture;

            public PatientItemDTO Pack { get; private set; }
            public PatientProductDTO Product { get; private set; }
            public PatientStockItemDTO StockItem { get; private set; }

            public bool isPack { get; set; }
            public bool isStock { get; set; }


            public PatientDetailViewModel(PatientItemDTO model, bool isLastScan, CultureInfo culture)
            {
                Pack = model;
                Product = null;
                StockItem = null;
                isPack = true;
                isStock = false;
                IsLastScan = isLastScan;
                _culture = culture;
            }

            public PatientDetailViewModel(PatientProductDTO model, bool isLasScan, CultureInfo culture)
            {
                Product = model;
                Pack = null;
                StockItem = null;
                isPack = false;
                isStock = false;
                IsLastScan = isLasScan;
                _culture = culture;
            }
            public PatientDetailViewModel(PatientStockItemDTO model, bool isLastScan, CultureInfo culture)
            {
                StockItem = model;
                Product = null;
                Pack = null;
                isPack = false;
                isStock = true;
                IsLastScan = isLastScan;
                _culture = culture;
            }

            public Guid Id
            {
                get
                {
                    if (isPack)
                        return Pack.Id;
                    else if (isStock)
                        return StockItem.Id;

                    return Product.Id;

                }
            }
            /// <summary>
            /// Always false for products and stock items.
            /// </summary>
            public bool IsTrackable { get { return isPack && Pack.Pack.IsTrackable; } }
            public bool IsPack { get { return isPack; } }
            public string ItemType
            {
                get
                {
                    if (isPack)
                        return Pack.Pack.PackItemType;
                    else if (isStock)
                        return StockItem.StockItemType;

                    return Product.TheatreProduct.TheatreProductType.ProductType; 
                }
            }
            public string UniqueCode
            {
                get
                {
                    if (isPack)
                        return Pack.Pack.UniqueCode;
                    else if (isStock)
                        return StockItem.StockUniqueCode;

                    return Product.TheatreProduct.BarCode;
                }
            }

            /// <summary>
            /// Stock items show their barcode here; products show an empty string.
            /// </summary>
            public string UserCode
            {
                get {
                    if (isPack)
                        return Pack.Pack.UserCode;
                    else if (isStock)
                        return StockItem.StockBarcode;

                    return string.Empty; }
            }

            /// <summary>
            /// Stock items show their GS1 code here; products show an empty string.
            /// </summary>
            public string GIAICode
            {
                get {
                    if (isPack)
                        return Pack.Pack.GIAI;
                    else if (isStock)
                        return StockItem.StockGS1Code; 


                    return string.Empty;
                }
            }

            /// <summary>
            /// The creation date, which InitPatientDetails uses to sort rows newest first.
            /// </summary>
            public DateTime DateTime
            {
                get {
                    if (isPack)
                        return Pack.CreationDate;
                    else if (isStock)
                        return StockItem.CreationDate;
                    return Product.CreationDate; 
                }
            }

            public DateTime? ExpiredDate
            {
                get
                {
                    if (isPack)
                        return Pack.ExpiredDate;
                    else if (isStock)
                        return StockItem.ExpiredDate;

                    return null;
                }
            }

            /// <summary>
            /// A pack's numeric lot number is turned into text; stock items and products already
            /// hold their batch as text.
            /// </summary>
            public string Lot {
                get {
                    if (isPack)
                        return Pack.LotNumber.ToString();

                    else if (isStock)
                        return StockItem.BatchReference;

                    return Product.Batch; 
                }
            }

            public string Description {
                get {
                    if (isPack)
                        return Pack.Pack.Description;

                    else if (isStock)
                        return StockItem.StockDescription;

                    return Product.TheatreProduct.Name; 
                }
            }

            /// <summary>
            /// A pack row always counts as one.
            /// </summary>
            public int Quantity
            {
                get {
                    if (isPack)
                        return 1;
                    else if(isStock)
                        return StockItem.Quantity;

                    return Product.Quantity;
                }
            }

            public string Supplier {
                get {
                    if (isPack)
                        return string.Empty;
                    else if (isStock)
                        return StockItem.StockSupplier;

                    return Product.TheatreProduct.SupplierName; 
                }
            }

            public string Note {
                get { 
                    if (isPack)
                        return Pack.Note;

                    else if (isStock)
                        return string.Empty;

                    return Product.Note; 
                }
            }
            public string Operator {
                get {
                    if (isPack)
                        return Pack.Operator;
                    else if (isStock)
                        return StockItem.Operator;

                    return Product.Operator; 
                }
            }
            public string Machine {
                get
                {
                    if (isPack)
                        return Pack.Autoclave;

                    return string.Empty;
                }
            }
            public string Cycle {
                get
                {
                    if (isPack)
                        return Pack.AutoclaveCycle.ToString();

                    return string.Empty;
                }
            }
            /// <summary>
            /// Returns the cost stored on whichever DTO the row wraps, or null when that cost is
            /// absent. A stock item's float cost is converted to decimal.
            /// </summary>
            private decimal? _cost
            {
                get
                {
                    if(isPack)
                    {
                        if (Pack.TrayCost.HasValue)
                            return Pack.TrayCost.Value;
                    }
                    else if (isStock)
                    {
                        if (StockItem.Cost.HasValue)
                            return (decimal)StockItem.Cost.Value;
                    }
                    else
                    {
                        if (Product.Cost.HasValue)
                            return Product.Cost.Value;
                    }
                    return null;
                }
            }
            /// <summary>
            /// Formatted as currency with two decimals in the configured culture; for example 12.5
            /// under en-GB gives "£12.50". No cost gives an empty string.
            /// </summary>
            public string Cost
            {
                get
                {
                    if (_cost.HasValue)
                        return _cost.Value.ToString("c2", _culture);

                    return string.Empty;
                }
            }

            /// <summary>
            /// Raises a change only when the value actually changes, so clearing rows that are
            /// already unmarked sends no notifications.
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
        }
        #region IInteractionRequestAware

        /// <summary>
        /// Raised with an empty Notification after each scan result and after every return from a
        /// popup.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        #endregion

        #region INavigationAware
        /// <summary>
        /// The mode and the TheatreEdit flag are read again on every navigation, before the base
        /// loads the record. Only the exact text "True" makes the theatre editable.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _isNormalMode = SettingService.GetBooleanSetting(SettingEnum.Theatre_PatientRecordNorma);
            var fromContext = GetValueFromContext("TheatreEdit");

            _isTheatreEditable = false;
            if(fromContext == "True")
                _isTheatreEditable = true;

            _editTheatreCommand.RaiseCanExecuteChanged();

            // Raise after the view has be fully initialised.

            base.OnNavigatedToView(navigationContext, delegate
            {
                callback();

                // Runs after the base callback, when the record is loaded: if a patient ID is
                // required and missing, the add popup opens straight away.
                if (Model != null && Model.PatientRef == null && SettingService.GetBooleanSetting(SettingEnum.SystemSettingDictioary_MustSetPatientID))
                {
                    // Patient set to true, so fire add.
                    AddPatientId();
                }
            });
        }

        /// <summary>
        /// Fetches the record from the server again on returning from a popup, rebuilds the rows
        /// and raises every property, since an empty property name tells bindings that all values
        /// changed. Scan focus is not restored while a product add is still in progress.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            DataService.DispatchRequest<GetPatientRecordRequest, PatientRecordResponse>(
                new GetPatientRecordRequest { EntityId = Model.Id },
                (response) =>
                {
                    Model = response.Entity;
                    RefreshPackView(false);
                    ValidateButtons();

                    ScannedCodeValidated.Raise(new Notification());
                    RaisePropertyChanged(string.Empty);
                    if (!_isProductAdding)
                    {
                        IsScanFocused = true;
                    }
                });
        }

        /// <summary>
        /// Resets the scan state before loading, then sets Model, the title and the initial state
        /// in that order, and calls the navigation callback last.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Operator = AuthorizationService.OperatorFullName;
            PatientRecordId = id;
            ScannedCode = null;
            LastScanResult = null;
            DataService.DispatchRequest<GetPatientRecordRequest, PatientRecordResponse>(
                 new GetPatientRecordRequest { EntityId = id },
                 response =>
                 {
                     Model = response.Entity;
                     Title = String.Format("Add/Edit Patient Record ({0})", Model.UniqueCode);

                     Initialize();
                     callback();
                 });
        }

        /// <summary>
        /// In normal mode the permission depends on whether the record is being created or
        /// modified; otherwise area-manager permission is required.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (_isNormalMode)
            {
                return IsEditing ? PermissionEnum.Theatre_ModifyPatientRecord : PermissionEnum.Theatre_CreatePatientRecord;
            }
            else
            {
                return PermissionEnum.AreaManager;
            }
        }

        /// <summary>
        /// Copies the working collections into Model first, so the request carries every add and
        /// remove made on screen. Both branches publish a null PatientItemDTO event, and after a
        /// sign-off the report popup opens when automatic printing is enabled.
        /// </summary>
        protected override void DispatchSaveRequest(Action<PatientRecordFullDTO> onSaved)
        {
            Model.Items = Packs;
            Model.Products = Products;
            Model.StockItems = StockItems;
            if (Model.SignOffRecord)
            {
                DataService.DispatchRequest<SignOffPatientRecordRequest, PatientRecordResponse>(
                new SignOffPatientRecordRequest
                {
                    Entity = Model
                },
                response =>
                {
                    onSaved(response.Entity);

                    // Refresh the history.
                    this.EventAggregator.GetEvent<CompositePresentationEvent<PatientItemDTO>>().Publish(null);

                    if (SettingService.GetBooleanSetting(SettingEnum.Theatre_DataTheatreSignOffAutomaticPrint))
                    {
                        var parameters = new UriQuery { { "id", Model.Id.ToString() } };
                        this.NavigateToView("PopupRegion", "TheatrePatientReportView", parameters, null);
                    }
                });
            }
            else
            {
                DataService.DispatchRequest<SavePatientRecordRequest, PatientRecordResponse>(
                    new SavePatientRecordRequest
                    {
                        Entity = Model
                    },
                    response =>
                    {
                        onSaved(response.Entity);

                        // Refresh the history.
                        this.EventAggregator.GetEvent<CompositePresentationEvent<PatientItemDTO>>().Publish(null);
                    });
            }
        }

        protected override void CreateDefaultModel()
        {
            Model = new PatientRecordFullDTO
            {
                IsActive = true
            };
        }

        /// <summary>
        /// Model becomes the saved entity from the server and the rows are rebuilt with last-scan
        /// marking, so server-assigned ids and dates replace the local ones.
        /// </summary>
        protected override void OnSaved(PatientRecordFullDTO entity)
        {
            base.OnSaved(entity);
            Model = entity;

            RefreshPackView(true);

            ValidateButtons();

            IsScanFocused = true;
        }
        #endregion

        #region ViewModelBase

        /// <summary>
        /// The popup-result handlers are subscribed only while the view is active, so results from
        /// popups of other views are not picked up.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<CompositePresentationEvent<TheatreProductTypeHeaderDTO>>()
                .Subscribe(GetTheatreProduct);

            EventAggregator.GetEvent<CompositePresentationEvent<PatientProductDTO>>()
                .Subscribe(AddPatientProduct);

            EventAggregator.GetEvent<CompositePresentationEvent<StockItemHeaderDTO>>().Subscribe(SaveScannedStockItem);

            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ActivateTransaction);
        }

        /// <summary>
        /// Removes the three subscriptions made in OnViewActivated and switches session control
        /// back to area selection.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.AreaSelection);

            base.OnViewDeactivated();

            EventAggregator.GetEvent<CompositePresentationEvent<TheatreProductTypeHeaderDTO>>()
                .Unsubscribe(GetTheatreProduct);

            EventAggregator.GetEvent<CompositePresentationEvent<PatientProductDTO>>()
                .Unsubscribe(AddPatientProduct);

            EventAggregator.GetEvent<CompositePresentationEvent<StockItemHeaderDTO>>().Unsubscribe(SaveScannedStockItem);
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Removes the entry with the selected row's Id from the collection that matches its kind,
        /// then removes the row itself and saves. The save goes through OnSaved, which rebuilds
        /// every row from the server entity.
        /// </summary>
        private void OnRemoveConfirmed(bool confirmed)
        {
            if (confirmed)
            {
                if (SelectedItem.isPack)
                {
                    // Remove from list.
                    var item = Packs.Where(x => x.Id == SelectedItem.Id).FirstOrDefault();
                    Packs.Remove(item);
                }
                else if (SelectedItem.isStock)
                {
                    var item = StockItems.Where(x => x.Id == SelectedItem.Id).FirstOrDefault();
                    StockItems.Remove(item);
                }
                else
                {
                    var item = Products.Where(x => x.Id == SelectedItem.Id).FirstOrDefault();
                    Products.Remove(item);
                }

                PatientDetails.Remove(SelectedItem);
                
                _isScan = false;

                Save(false);
            }
        }

        /// <summary>
        /// Sign-off goes through the normal save path; SignOffRecord is what makes
        /// DispatchSaveRequest send a sign-off request instead.
        /// </summary>
        private void OnSignOffConfirmed(bool confirmed)
        {
            if (confirmed)
            {
                Model.SignOffRecord = true;
                Save(true);
            }
        }
        /// <summary>
        /// More than one theatre opens the selection popup; exactly one is assigned and saved
        /// directly; none, or a null list, leaves the theatre unset.
        /// </summary>
        private void OnTheatresForWorkstationReceived(TheatreForWorkstationListResponse response)
        {
            if (response.Entities != null && response.Entities.Count > 1)
            {
                // This user can change the theatre.
                var parameters = new UriQuery { { "id", Model.Id.ToString() } };
                this.NavigateToView("PopupRegion", "TheatreSelectionAddEditView", parameters, null);
            }
            else if (response.Entities != null && response.Entities.Count > 0)
            {
                // Set it and save.
                Model.TheatreId = response.Entities.First().Id;
                Model.TheatreName = response.Entities.First().Name;
                Save(false);
            }
        }
        #endregion
    }
}
