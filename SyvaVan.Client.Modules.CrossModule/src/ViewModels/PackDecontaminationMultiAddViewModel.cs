/*
 * Gathers several packs into one multi-pack decontamination certificate request and saves it.
 * Packs arrive by scanned code, from a search popup, or as ids passed in the region context. Each
 * code or id first goes through a validation request: valid packs not already listed are fetched
 * in full and inserted at the top of PacksToAdd, and rejected ones are reported in a notification
 * built from the shared _errorMessage buffer. The yes/no/unknown flag trios, the chosen
 * contamination type ids and the reason texts are kept partly in fields and partly on Model until
 * CreateCertificate folds them into the model, adds one DecontaminationDTO per listed pack and
 * calls Save. A successful save response opens a print-options dialog, which navigates back and,
 * if confirmed, prints certificates for the returned ids.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;

#endregion

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface. KeepAlive false asks Prism not to keep this view
    /// model alive in its region after navigating away, and OnNavigatedToView also clears
    /// PacksToAdd, so listed packs do not survive between visits.
    /// </summary>
    [Export(typeof(IPackDecontaminationMultiAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackDecontaminationMultiAddViewModel : AddEditRecordViewModel<DecontaminationMultiAddDTO>,
                                                               IPackDecontaminationMultiAddViewModel
    {

        #region Services

        /// <summary>
        /// Holds the error lines for the next ShowErrorMessage call. ValidatePackDetail and
        /// GetPacksForValidation each replace it with a new builder before appending, so lines from
        /// an earlier scan are not shown again.
        /// </summary>
        private StringBuilder _errorMessage;
        private string _scannedCode;
        private PackViewModel _selectedPack;
        private readonly DelegateCommand _removePackCommand;
        private readonly DelegateCommand _closeCommand;
        private readonly DelegateCommand _selectContaminationTypeCommand;
        private readonly DelegateCommand _createCertificateCommand;
        private readonly DelegateCommand _scanCommand, _locatePackCommand;
        private bool _isScanFocused;
        /// <summary>
        /// The packs listed for the certificate, newest first. It is created once and only inserted
        /// into, removed from or cleared, never replaced, so the grid binding stays attached for
        /// the life of the view model.
        /// </summary>
        private readonly ObservableCollection<PackViewModel> _packsToAdd;
        /// <summary>
        /// The three contamination flags and the three decontamination flags below each act as a
        /// yes/no/unknown choice. CreateCertificate reads them in the order yes, then no, and
        /// otherwise stores null.
        /// </summary>
        private bool _isContaminated;
        private bool _isNotContaminated;
        private bool _isContaminateNotKnown;
        private bool _isDeContaminated;
        private bool _isNotDeContaminated;
        private bool _isDeContaminateNotKnown;
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _repairServiceLocationList;
        private bool _isContaminationReasonFocused;
        private bool _isDeContaminationReasonFocused;
        /// <summary>
        /// The limit used only to build the remaining-characters captions of both reason fields.
        /// </summary>
        private const int _messageLength = 255;
        private ObservableCollection<LookupHeaderDTO> _contaminationTypes;
        private InteractionRequest<Confirmation> _selectedItemRequest;
        private readonly DelegateCommand<string> _clearMultiSelectCommand;
        /// <summary>
        /// Raised after a successful save to let the user choose a printer and copies before the
        /// certificates print.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _decontaminationPrintOption;

        [Import]
        public ICrossModulePrintService PrintService { get; set; }

        [ImportingConstructor]
        public PackDecontaminationMultiAddViewModel([Import] ISettingsService settingsService,
            [Import] ILookupsDataService dataService)
        {
            // Remove and certificate creation have CanExecute checks that are not re-queried
            // automatically: SelectedPack changes refresh the remove command, and every add or
            // remove on PacksToAdd refreshes certificate creation.
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _closeCommand = new DelegateCommand(Close);
            _createCertificateCommand = new DelegateCommand(CreateCertificate, CanCreateCertificate);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _locatePackCommand = new DelegateCommand(LocateScanPacks);
            _packsToAdd = new ObservableCollection<PackViewModel>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _dataService = dataService;
            _decontaminationPrintOption = new InteractionRequest<Confirmation>();
            _selectContaminationTypeCommand = new DelegateCommand(ShowContaminationType);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _clearMultiSelectCommand = new DelegateCommand<string>(ClearMultiSelection);

            Validator = new DecontaminationMultiAddValidator();
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand LocatePack
        {
            get { return _locatePackCommand; }
        }

        public ICommand RemovePackCommand
        {
            get { return _removePackCommand; }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
        }

        public ICommand CreateCertificateCommand
        {
            get { return _createCertificateCommand; }
        }

        public ICommand SelectContaminationTypesCommand
        {
            get { return _selectContaminationTypeCommand; }
        }

        public string ContaminationButton
        {
            get
            {
                string buttonCaption = "Select Contamination Types";

                return buttonCaption;
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        public ICommand ClearMultiSelectionCommand
        {
            get { return _clearMultiSelectCommand; }
        }

        /// <summary>
        /// Returns a value indicating whether the Code field has input focus.
        /// </summary>
        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                // Notifies only on a real change, so setting true while the field is already true
                // sends nothing to the view.
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        public bool IsContaminationReasonFocused
        {
            get { return _isContaminationReasonFocused; }
            set
            {
                // Unlike IsScanFocused, this setter and the one below always raise, so each true
                // assignment reaches the view even when the value is unchanged.
                _isContaminationReasonFocused = value;
                RaisePropertyChanged(() => IsContaminationReasonFocused);
            }
        }

        public bool IsDeContaminationReasonFocused
        {
            get { return _isDeContaminationReasonFocused; }
            set
            {
                _isDeContaminationReasonFocused = value;
                RaisePropertyChanged(() => IsDeContaminationReasonFocused);
            }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                // The incoming raw value is what gets compared, but the stored and displayed value
                // is the Code returned by AuthorizationService.ScanValueApplyModifier. When that
                // result sets IsAutoEnter, the scan command runs at once, so the code is submitted
                // without a button press.
                if (_scannedCode != value)
                {
                    var result = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = result.Code;

                    RaisePropertyChanged(() => ScannedCode);

                    if (result.IsAutoEnter)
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
                // Compared by reference. The remove command is refreshed so its button enables or
                // disables with the selection.
                if (!ReferenceEquals(_selectedPack, value))
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsContaminated
        {
            get { return _isContaminated; }
            set
            {
                if (_isContaminated != value)
                {
                    _isContaminated = value;

                    // Clearing this flag sets the reason-focus backing field directly rather than
                    // through its setter, then raises the notifications for both properties
                    // together.
                    if (!value)
                    {
                        _isContaminationReasonFocused = true;
                    }

                    RaisePropertyChanged(() => IsContaminated);
                    RaisePropertyChanged(() => IsContaminationReasonFocused);
                    // The reason's enabled state depends on ContaminationTypeIds, not on this
                    // flag; it is raised so the view re-reads it after the choice changes.
                    RaisePropertyChanged(() => IsContaminationReasonEnabled);
                }
            }
        }

        public bool IsNotContaminated
        {
            get { return _isNotContaminated; }
            set
            {
                if (_isNotContaminated != value)
                {
                    _isNotContaminated = value;
                    RaisePropertyChanged(() => IsNotContaminated);
                    RaisePropertyChanged(() => IsContaminationReasonEnabled);
                    // Any change to this flag, including being set back to false, empties the
                    // selected contamination types in place.
                    ClearMultiSelection("ContaminationTypeIds");
                }
            }
        }

        public bool IsContaminateNotKnown
        {
            get { return _isContaminateNotKnown; }
            set
            {
                if (_isContaminateNotKnown != value)
                {
                    _isContaminateNotKnown = value;
                    RaisePropertyChanged(() => IsContaminateNotKnown);
                    RaisePropertyChanged(() => IsContaminationReasonEnabled);
                    // Like IsNotContaminated, every change of this flag clears the selected
                    // contamination types.
                    ClearMultiSelection("ContaminationTypeIds");
                }
            }
        }

        public bool IsDeContaminated
        {
            get { return _isDeContaminated; }
            set
            {
                if (_isDeContaminated != value)
                {
                    _isDeContaminated = value;

                    if (!value)
                    {
                        // Mirrors IsContaminated: clearing the flag moves focus to the
                        // decontamination reason by setting the backing field and raising both
                        // properties.
                        _isDeContaminationReasonFocused = true;
                    }

                    RaisePropertyChanged(() => IsDeContaminated);
                    RaisePropertyChanged(() => IsDeContaminationReasonFocused);
                }
            }
        }

        public bool IsNotDeContaminated
        {
            get { return _isNotDeContaminated; }
            set
            {
                if (_isNotDeContaminated != value)
                {
                    _isNotDeContaminated = value;
                    RaisePropertyChanged(() => IsNotDeContaminated);
                }
            }
        }

        public bool IsDeContaminateNotKnown
        {
            get { return _isDeContaminateNotKnown; }
            set
            {
                if (_isDeContaminateNotKnown != value)
                {
                    _isDeContaminateNotKnown = value;
                    RaisePropertyChanged(() => IsDeContaminateNotKnown);
                }
            }
        }
        /// <summary>
        /// The text is stored straight on Model. A change also refreshes the remaining-characters
        /// caption.
        /// </summary>
        public string ContaminationReason
        {
            get { return Model.ContaminationReason; }
            set
            {
                if (Model.ContaminationReason != value)
                {
                    Model.ContaminationReason = value;
                    RaisePropertyChanged(() => ContaminationReason);
                    RaisePropertyChanged(() => ContaminationMessageLength);
                }
            }
        }

        /// <summary>
        /// Stored on Model like ContaminationReason, and a change refreshes its own
        /// remaining-characters caption.
        /// </summary>
        public string DecontaminationReason
        {
            get { return Model.DecontaminationReason; }
            set
            {
                if (Model.DecontaminationReason != value)
                {
                    Model.DecontaminationReason = value;
                    RaisePropertyChanged(() => DecontaminationReason);
                    RaisePropertyChanged(() => DeContaminationMessageLength);
                }
            }
        }

        public string DeContaminationMessageLength
        {
            get
            {
                if (DecontaminationReason != null)
                {

                    // Subtracts the current length from the 255 limit. For example, a 40-character
                    // reason gives "Remaining characters: 215/255".
                    return "Remaining characters: " + (_messageLength - DecontaminationReason.Length) + "/" + _messageLength;
                }
                // A null reason reports the full 255 characters as remaining.
                return "Remaining characters: " + _messageLength + "/" + _messageLength;
            }

        }


        public string ContaminationMessageLength
        {
            get
            {
                if (ContaminationReason != null)
                {

                    // Same calculation for the contamination reason: 10 characters typed gives
                    // "Remaining characters: 245/255".
                    return "Remaining characters: " + (_messageLength - ContaminationReason.Length) + "/" + _messageLength;
                }
                return "Remaining characters: " + _messageLength + "/" + _messageLength;
            }

        }


        /// <summary>
        /// Read-only values taken from AuthorizationService at each get. No change notification is
        /// raised for them.
        /// </summary>
        public string FromOperator
        {
            get { return AuthorizationService.OperatorFullName; }
        }

        public string FromSiteLocation
        {
            get
            {
                return AuthorizationService.DefaultSiteLocation;
            }
        }

        public string FromSiteLocationAddress
        {
            get
            {
                return AuthorizationService.DefaultSiteLocationAddress;
            }
        }

        /// <summary>
        /// Kept directly on Model so the chosen location is saved with the certificate.
        /// </summary>
        public Guid? RepairServiceLocationId
        {
            get { return Model.RepairServiceLocationId; }
            set
            {
                if (Model.RepairServiceLocationId != value)
                {
                    Model.RepairServiceLocationId = value;
                    RaisePropertyChanged(() => RepairServiceLocationId);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> RepairServiceLocationList
        {
            get { return _repairServiceLocationList; }
            // Filled by the async init action in InitViewData, sorted by description.
            set
            {
                if (!ReferenceEquals(_repairServiceLocationList, value))
                {
                    _repairServiceLocationList = value;
                    RaisePropertyChanged(() => RepairServiceLocationList);
                }
            }
        }


        /// <summary>
        /// Created in the constructor and never reassigned, since the setter is private.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest DecontaminationPrintOption
        {
            get { return _decontaminationPrintOption; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// True only when at least one pack is listed.
        /// </summary>
        public bool CanCreateCertificate()
        {
            return PacksToAdd != null && PacksToAdd.Any();
        }

        public void CreateCertificate()
        {
            // Calling this directly with no packs throws instead of saving a certificate with no
            // entries.
            if (!CanCreateCertificate())
            {
                throw new InvalidOperationException();
            }
            // Maps the flag trio to a nullable value, with yes taking priority. For example, if
            // IsContaminated is set the model gets true; if neither IsContaminated nor
            // IsNotContaminated is set, it gets null, whether or not the unknown flag is set.
            if (_isContaminated)
                Model.IsContaminated = true;
            else if (_isNotContaminated)
                Model.IsContaminated = false;
            else
                Model.IsContaminated = null;

            if (_isDeContaminated)
                Model.IsDecontaminated = true;
            else if (_isNotDeContaminated)
                Model.IsDecontaminated = false;
            else
                Model.IsDecontaminated = null;

            // Set to false on every save, whatever types or flags were chosen.
            Model.IsContaminationReasonRequired = false;

            // A fresh list on each call, so creating again after a failed save does not duplicate
            // entries.
            Model.DeconPacks = new List<DecontaminationDTO>();

            // Builds one DecontaminationDTO per listed pack, in grid order (newest first).
            foreach (PackViewModel packVm in PacksToAdd)
            {
                Model.DeconPacks.Add(CreateDecontaminationModel(packVm.Model));
            }

            // Hands the filled model to the base class Save.
            Save();
        }

        private DecontaminationDTO CreateDecontaminationModel(PackDecontaminationDTO pack)
        {
            // Copies the pack's details into a certificate entry. Several names change on the way:
            // UniqueCode becomes Reference, Manufacturer becomes ManufacturerName, ModelNo becomes
            // ModelName and SerialNo becomes SerialNumber. IsAdhoc is fixed to false for every
            // entry.
            var result = new DecontaminationDTO()
            {
                PackId = pack.PackId,
                LotNumber = pack.LotNumber,
                IsAdhoc = false,
                LastAutoclaveCycle = pack.LastAutoclaveCycle,
                LastAutoclaveName = pack.LastAutoclaveName,
                LastAutoclaveDate = pack.LastAutoclaveProcessDate,
                AutoclaveId = pack.AutoclaveId,
                LastIAPProcessDate = pack.LastIAPProcessDate,
                LastWasherDate = pack.LastWashDateTime,
                LastWasherCycle = pack.LastWasherCycle,
                LastWasherName = pack.LastWasherName,
                WasherId = pack.WasherId,
                LastManualWashDate = pack.LastManualWashDateTime,
                LastWashInspectionDate = pack.LastWashInspectionDateTime,
                Description = pack.Description,
                Reference = pack.UniqueCode,
                ManufacturerName = pack.Manufacturer,
                ModelName = pack.ModelNo,
                SerialNumber = pack.SerialNo
            };
            return result;
        }

        public bool IsContaminationReasonEnabled
        {
            get
            {
                // The reason is enabled only when the selected ids include the lookup named Other.
                // For example, with Other loaded as id X, selections {A, X} give true and {A}
                // gives false. It is also false while the types are not yet loaded or nothing is
                // selected.
                if (ContaminationTypeIds != null && ContaminationTypeIds.Any()
                    && ContaminationTypes != null)
                {
                    var otherType = ContaminationTypes.FirstOrDefault(x => x.Name == LookupNameEnum.Other);
                    if (otherType != null && ContaminationTypeIds.Contains(otherType.Id))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public ObservableCollection<PackViewModel> PacksToAdd
        {
            get { return _packsToAdd; }
        }

        public ObservableCollection<LookupHeaderDTO> ContaminationTypes
        {
            get
            {
                return _contaminationTypes;
            }
            set
            {
                if (!ReferenceEquals(_contaminationTypes, value))
                {
                    _contaminationTypes = value;
                    RaisePropertyChanged(() => ContaminationTypes);
                }
            }
        }

        /// <summary>
        /// The setter compares by reference, so changing the same list in place does not notify.
        /// ClearMultiSelection and UpdateContaminationType therefore raise their notifications
        /// themselves.
        /// </summary>
        public List<Guid> ContaminationTypeIds
        {
            get { return Model.ContaminationTypeIds; }
            set
            {
                if (!ReferenceEquals(Model.ContaminationTypeIds, value))
                {
                    Model.ContaminationTypeIds = value;
                    RaisePropertyChanged(() => ContaminationTypeIds);
                    RaisePropertyChanged(() => IsContaminationReasonEnabled);
                    RaisePropertyChanged(() => IsContaminationTypeSelected);
                }
            }
        }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The dialog gets the item list as its content, and the callback casts it back. Ids
            // are updated only on confirm, so a cancel leaves the previous selection unchanged.
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            },
            confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    UpdateContaminationType((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        private void ClearMultiSelection(string fieldId)
        {
            // Only the "ContaminationTypeIds" key is handled; any other key does nothing. The list
            // is cleared in place, so every holder of that same list instance sees it empty.
            if (fieldId == "ContaminationTypeIds")
            {
                if (Model.ContaminationTypeIds != null)
                {
                    Model.ContaminationTypeIds.Clear();
                    RaisePropertyChanged(() => IsContaminationTypeSelected);
                }
            }
        }

        private void ShowContaminationType()
        {
            List<SelectedItemViewModel> lookups = new List<SelectedItemViewModel>();
            // The types come from an async init action, so until they load this command does
            // nothing.
            if (_contaminationTypes == null) return;
            lookups.AddRange(
                _contaminationTypes.Select(x =>
                {
                    var model = new SelectedItemViewModel(x);
                    return model;
                }));

            // Pre-ticks the ids already chosen, so the dialog reopens showing the previous
            // selection.
            if (Model != null && Model.ContaminationTypeIds != null)
            {
                var query = lookups.Where(x => Model.ContaminationTypeIds.Contains(x.Id));
                foreach (SelectedItemViewModel vm in query)
                {
                    vm.IsSelected = true;
                }
            }
            ShowMultiSelect(lookups, "Select Contamination Types");
        }

        private void UpdateContaminationType(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Assigns the new list on Model directly, bypassing the ContaminationTypeIds
                // setter, so the dependent properties are raised by hand here.
                Model.ContaminationTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsContaminationTypeSelected);
                RaisePropertyChanged(() => IsContaminationReasonEnabled);
                RaisePropertyChanged(() => ContaminationButton);
            }
        }

        public bool IsContaminationTypeSelected
        {
            get
            {

                return Model.ContaminationTypeIds != null && Model.ContaminationTypeIds.Any();
            }
        }

        /// <summary>
        /// A one-shot handler: it unsubscribes on the first event, so later searches raised
        /// elsewhere do not add packs here. A null id, meaning nothing was picked, only returns
        /// focus to the scan box.
        /// </summary>
        void SetSelectedPack(Guid? packId)
        {
            EventAggregator.GetEvent<PackDeconSearchEvent>().Unsubscribe(SetSelectedPack);

            if (packId != null)
            {
                // A search result supplies the pack id, so the reference is left empty.
                ValidatePackDetail(packId, string.Empty);
            }

            IsScanFocused = true;
        }


        private void LocateScanPacks()
        {
            // Subscribes before opening the popup so the event raised when a pack is picked is
            // received. The "FromFunction" query value tells the search view which caller it
            // serves.
            EventAggregator.GetEvent<PackDeconSearchEvent>().Subscribe(SetSelectedPack);

            var uriQuery = new UriQuery();
            uriQuery.Add("FromFunction", "DeconMultiAdd");
            NavigateToView("PopupRegion", "PackDecontaminationSearchResultView", uriQuery);
        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        private void RemovePack()
        {
            if (!CanRemovePack()) throw new InvalidOperationException();

            // Removal happens only after the user confirms. Remove uses PackViewModel.Equals, so
            // it drops the first row with the same Id and LotNumber. Scan focus is restored
            // whether or not the user confirms.
            RaiseConfirmInteractionRequest("Remove Item",
                String.Format("Are you sure you wish to remove the item '{0}'?",
                    SelectedPack.Description),
                response =>
                {
                    if (response)
                    {
                        PacksToAdd.Remove(SelectedPack);
                        _createCertificateCommand.RaiseCanExecuteChanged();
                    }

                    IsScanFocused = true;
                });
        }

        private void Close()
        {
            // Asks for confirmation only when packs are listed; an empty list leaves at once.
            if (PacksToAdd != null && PacksToAdd.Any())
            {
                RaiseConfirmInteractionRequest("Cancel Decontamination", "Are you sure you wish to cancel this decontamination?",
                response =>
                {
                    if (response)
                    {
                        PacksToAdd.Clear();
                        GoBack();
                    }

                    IsScanFocused = true;
                });
            }
            else
                GoBack();
        }

        private void DispatchGetPackRequest()
        {
            // Blank or whitespace-only codes are ignored.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                ValidatePackDetail(null, ScannedCode);
            }
        }

        private void ValidatePackDetail(Guid? id, string packReference)
        {
            // Clears every last-scan flag before the request so that, once the new pack arrives,
            // only it is flagged. The flags are cleared even if validation later fails.
            ClearIsLastScanSetting();

            DataService.DispatchRequest<ValidatePackForDecontaminationRequest, PackDecontaminationValidationResponse>(
                 new ValidatePackForDecontaminationRequest()
                 {
                     PackId = id,
                     PackReference = packReference,
                     RequestingModule = AuthorizationService.ActiveModule.Value
                 },
                response =>
                {
                    if (response.PackValidation.IsValid)
                    {
                        // The scan box is emptied only for a valid pack, so a rejected code stays
                        // visible.
                        ScannedCode = string.Empty;

                        // Duplicate check by PackId against the validated id. Scanning the same
                        // pack twice reports "<code> <description> - Item has already been added
                        // to the grid" and does not fetch the pack again.
                        if (PacksToAdd != null && PacksToAdd.Any() && PacksToAdd.FirstOrDefault(p => p.PackId == response.PackValidation.Id) != null)
                        {
                            _errorMessage = new StringBuilder();
                            _errorMessage.AppendFormat("{0} {1} - Item has already been added to the grid", response.PackValidation.UniqueCode, response.PackValidation.Description);
                            _errorMessage.AppendLine();
                            ShowErrorMessage();
                        }
                        else
                        {
                            // A second request fetches the full detail, and the pack is flagged as
                            // the last scan.
                            GetPackDetail(response.PackValidation.Id, true);
                        }
                    }
                    else
                    {
                        _errorMessage = new StringBuilder();
                        _errorMessage.AppendFormat("{0} {1} - {2}", response.PackValidation.UniqueCode, response.PackValidation.Description, response.PackValidation.Message);
                        _errorMessage.AppendLine();
                        ShowErrorMessage();
                    }
                });
        }
        private void ShowErrorMessage()
        {
            // The notification is the fixed header, a blank line, then the lines collected in
            // _errorMessage. The close callback does nothing.
            var message = new StringBuilder("The following Item(s) could not be added");
            message.Append(Environment.NewLine + Environment.NewLine);
            message.AppendLine(_errorMessage.ToString());
            RaiseNotificationRequest("Add Error", message.ToString(),
                () =>
                {
                });
        }

        /// <summary>
        /// Handles the ids passed in the region context: all are validated in one request. Each
        /// valid pack is fetched separately and not flagged as last scan, and every invalid one
        /// adds a line to a single notification. For example, 3 ids with 1 invalid adds 2 packs and
        /// shows one error line.
        /// </summary>
        private void GetPacksForValidation(List<Guid> idList)
        {
            // Reset here, before the request, because the response callback appends to it.
            _errorMessage = new StringBuilder();

            DataService.DispatchRequest<ValidatePackForDecontaminationRequest, PackDecontaminationValidationResponse>(
               new ValidatePackForDecontaminationRequest()
               {
                   PackIds = idList,
                   RequestingModule = AuthorizationService.ActiveModule.Value
               },
               response =>
               {
                   // No duplicate check is made here; OnNavigatedToView clears the list just
                   // before this runs.
                   GetPacksForDecontamination(response.PackValidationList.Where(x => x.IsValid).Select(x => x.Id).ToList());

                   bool isError = false;

                   foreach (PackValidationDTO pack in response.PackValidationList.Where(x => !x.IsValid))
                   {
                       _errorMessage.AppendFormat("{0} {1} - {2}", pack.UniqueCode, pack.Description, pack.Message);
                       _errorMessage.AppendLine();
                       isError = true;
                   }

                   if (isError)
                   {
                       ShowErrorMessage();
                   }
               });
        }

        private void GetPacksForDecontamination(List<Guid> idList)
        {
            foreach (Guid id in idList)
            {
                GetPackDetail(id, false);
            }
        }

        /// <summary>
        /// Each detail request completes on its own, and its pack is inserted when its response
        /// arrives.
        /// </summary>
        private void GetPackDetail(Guid id, bool isLastScan)
        {
            DataService.DispatchRequest<GetPackForDecontaminationRequest, PackDecontaminationResponse>(
                new GetPackForDecontaminationRequest() { EntityId = id },
                response =>
                {
                    AddPackToList(response.Entity, isLastScan);
                });
        }

        private void AddPackToList(PackDecontaminationDTO pack, bool isLastScan)
        {
            // Inserting at index 0 keeps the newest pack at the top of the grid.
            PacksToAdd.Insert(0, new PackViewModel(pack, isLastScan));
            IsScanFocused = true;
            // The list now has at least one pack, so certificate creation may become available.
            _createCertificateCommand.RaiseCanExecuteChanged();
        }

        private void ClearIsLastScanSetting()
        {
            if (PacksToAdd == null) return;

            foreach (PackViewModel pack in PacksToAdd)
            {
                pack.IsLastScan = false;
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Both lookups load asynchronously. Repair locations are sorted by Description;
            // contamination types keep the order received, and ShowContaminationType stays
            // inactive until they arrive.
            AddAsyncInitAction(callback => _dataService.GetAllRepairServiceLocations(callback, false), list => RepairServiceLocationList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)));
            AddAsyncInitAction(callback => _dataService.GetAllContaminationTypes(callback, false), list => ContaminationTypes = new ObservableCollection<LookupHeaderDTO>(list));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Decontamination Certificate Creation";

            // Clears first so packs from an earlier visit are not mixed with new ones.
            PacksToAdd.Clear();

            // Only when the context flag is true are the pack ids read from the region context and
            // validated.
            if (GetValueFromContextBool("DataInContext") == true)
            {
                var packIds = GetDataFromRegionContext<List<Guid>>();
                if (packIds != null)
                {
                    GetPacksForValidation(packIds);
                }
            }

            // The base navigation runs after the validation request is dispatched. The scan box is
            // then reset and focused, and error reporting is switched off.
            base.OnNavigatedToView(navigationContext, callback);
            IsErrorReportingDisabled = true;
            ScannedCode = null;
            IsScanFocused = true;
        }

        protected override void CreateDefaultModel()
        {
            // Each add starts from an empty model.
            Model = new DecontaminationMultiAddDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The permission the base class checks for saving.
            return PermissionEnum.DecontaminateRusable;
        }

        protected override void DispatchSaveRequest(Action<DecontaminationMultiAddDTO> onSaved)
        {
            DataService.DispatchRequest<SaveDecontaminationMultiAddRequest, PackDecontaminationMultiAddResponse>(
                new SaveDecontaminationMultiAddRequest() { Entity = Model },
                response =>
                {
                    // The print dialog opens only for a successful response, using the
                    // decontamination ids it returns.
                    if (response.IsSuccess)
                    {
                        RaisePrintOption(response.DecontaminationIds);
                    }
                }
                );
        }

        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Any property change re-queries whether the save command can run.
            SaveCommandCanExecuteChanged();
        }

        public void RaisePrintOption(List<Guid> decontaminationIds)
        {
            // Defaults to one copy, offers the laser outputs, and preselects the workstation's
            // laser printer.
            var printOption = new DeconPrintOptionViewModel
            {
                Copies = 1,
                Printers = PrinterService.LaserOutputs,
                SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter
            };

            _decontaminationPrintOption.Raise(new Confirmation { Title = "Decontamination Print Options", Content = printOption },
               confirmation =>
               {
                   // Navigates back before printing, whether the dialog was confirmed or
                   // cancelled. The ids used for printing are the ones captured when the dialog
                   // opened.
                   GoBack();
                   if (confirmation.Confirmed && confirmation.Content != null)
                   {
                       // Uses the content returned by the dialog, which carries the user's printer
                       // and copy choices.
                       printOption = (DeconPrintOptionViewModel)confirmation.Content;
                       PrintService.PrintDecontaminationCertificates(decontaminationIds, printOption);
                   }
               });
        }


        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
        }
        #endregion


        #region Navigation

        /// <summary>
        /// Left empty; this screen only creates certificates.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
        }

        #endregion

        #region Model

        /// <summary>
        /// A grid row that exposes a PackDecontaminationDTO read-only. Only IsLastScan can change,
        /// and it raises change notification.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackDecontaminationDTO _model;
            private bool _isLastScan;

            public PackViewModel(PackDecontaminationDTO model, bool isLastScan)
            {
                _model = model;
                IsLastScan = isLastScan;
            }
            public PackDecontaminationDTO Model { get { return _model; } }
            public Guid Id { get { return _model.Id; } }
            public Guid PackId { get { return _model.PackId; } }
            public string PackItemType { get { return _model.PackItemType; } }
            public string UniqueCode { get { return _model.UniqueCode; } }
            public string Description { get { return _model.Description; } }
            public DateTime? LastManualWashDate { get { return _model.LastManualWashDateTime; } }
            public DateTime? LastWashInspectionDate { get { return _model.LastWashInspectionDateTime; } }
            public DateTime? LastWasherDate { get { return _model.LastWashDateTime; } }
            public string LastWasherName { get { return _model.LastWasherName; } }
            public int? LastWasherCycle { get { return _model.LastWasherCycle; } }
            public DateTime? LastIAPProcessDate { get { return _model.LastIAPProcessDate; } }
            public DateTime? LastAutoclaveDate { get { return _model.LastAutoclaveProcessDate; } }
            public string LastAutoclaveName { get { return _model.LastAutoclaveName; } }
            public int? LastAutoclaveCycle { get { return _model.LastAutoclaveCycle; } }

            public bool IsLastScan
            {
                get { return _isLastScan; }
                set
                {
                    if (value != _isLastScan)
                    {
                        _isLastScan = value;
                        RaisePropertyChanged(() => IsLastScan);
                    }
                }
            }

            /// <summary>
            /// Two rows are equal when both their Id and their LotNumber match.
            /// ObservableCollection.Remove relies on this in RemovePack.
            /// </summary>
            public override bool Equals(object obj)
            {
                var todService = obj as PackViewModel;

                if (todService != null)
                {
                    return Id.Equals(todService.Id) &&
                           _model.LotNumber.Equals(todService._model.LotNumber);
                }

                return false;
            }

            /// <summary>
            /// The hash uses Id only. This stays consistent with Equals because equal rows always
            /// share an Id; rows with the same Id but different lots just share a hash.
            /// </summary>
            public override int GetHashCode()
            {
                return Id.GetHashCode();
            }
        }
        #endregion

    }
}
