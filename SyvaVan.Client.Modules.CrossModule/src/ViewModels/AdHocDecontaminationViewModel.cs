/*
 * Backs a form for recording an ad hoc decontamination certificate. Most form fields read and
 * write straight through to the DecontaminationDTO held by the base add/edit view model and raise
 * change notifications. Two yes/no/unknown groups of flags, one for contamination and one for
 * decontamination, stay in this class until Save folds them into nullable booleans on the model.
 * Each navigation builds a fresh model marked ad hoc, and InitViewData queues two async lookups
 * that fill the repair service locations and the contamination types. Contamination types are
 * picked in a multi-select dialog whose confirmed result replaces the model's id list. A
 * successful save raises a print-options dialog; when it closes the view model calls GoBack and,
 * if the dialog was confirmed, prints the certificate through the imported print service.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using System.Collections.ObjectModel;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// The view model is exported to MEF under its interface. KeepAlive = false lets Prism remove
    /// the view from its region when it is deactivated instead of keeping it alive.
    /// </summary>
    [Export(typeof(IAdHocDecontaminationViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AdHocDecontaminationViewModel : AddEditViewModel<DecontaminationDTO>, IAdHocDecontaminationViewModel
    {
        private DelegateCommand _selectContaminationTypeCommand;
        /// <summary>
        /// Each status has three flags: yes, no and unknown. The setters never reset their sibling
        /// flags, so two can be true at once. Save settles that by precedence, and nothing reaches
        /// the model until Save runs.
        /// </summary>
        private bool _isContaminated;
        private bool _isNotContaminated;
        private bool _isContaminateNotKnown;
        private bool _isDeContaminated;
        private bool _isNotDeContaminated;
        private bool _isDeContaminateNotKnown;
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<ForeignKeyItem> _repairServiceLocationList;
        /// <summary>
        /// These focus flags are exposed so the view can move focus to a reason box. A setter sets
        /// one when its "contaminated" or "decontaminated" flag is switched off.
        /// </summary>
        private bool _isContaminationReasonFocused;
        private bool _isDeContaminationReasonFocused;
        /// <summary>
        /// This limit only feeds the two remaining-characters strings. Nothing in this class
        /// shortens a longer reason.
        /// </summary>
        private const int _messageLength = 255;
        private ObservableCollection<LookupHeaderDTO> _contaminationTypes;
        /// <summary>
        /// This request is raised by ShowMultiSelect. Its confirmation content is the list of
        /// selectable items, which is cast back when the dialog closes.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        private DelegateCommand<string> _clearMultiSelectCommand;
        /// <summary>
        /// MEF sets this property after construction. It is only used when printing, after a
        /// successful save.
        /// </summary>
        [Import]
        public ICrossModulePrintService PrintService { get; set; }
        /// <summary>
        /// _printOption holds the dialog content for the current print request. It is replaced by
        /// whatever content the dialog hands back.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _decontaminationPrintOption;
        private DeconPrintOptionViewModel _printOption;


        /// <summary>
        /// MEF supplies the lookups service. The validator and both commands are created here,
        /// before any navigation happens.
        /// </summary>
        [ImportingConstructor]
        public AdHocDecontaminationViewModel(ILookupsDataService dataService)
        {
            // Validate uses this validator, running only the rules at the mandatory level.
            this.Validator = new DecontaminationValidator();
            this._dataService = dataService;
            _decontaminationPrintOption = new InteractionRequest<Confirmation>();
            _selectContaminationTypeCommand = new DelegateCommand(ShowContaminationType);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _clearMultiSelectCommand = new DelegateCommand<string>(ClearMultiSelection);
        }
        public ICommand SelectContaminationTypesCommand
        {
            get
            {
                return _selectContaminationTypeCommand;
            }
        }
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }
        public ICommand ClearMultiSelectionCommand
        {
            get
            {
                return _clearMultiSelectCommand;
            }
        }
        #region Properties

        public string Description
        {
            get
            {
                // The getter and setter go through to base.Model, which CreateDefaultModel
                // replaces on every navigation. Bound fields therefore show the new, empty model.
                return base.Model.Description;
            }
            set
            {
                if (base.Model.Description != value)
                {
                    base.Model.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        public string Reference
        {
            get
            {
                return base.Model.Reference;
            }
            set
            {
                if (base.Model.Reference != value)
                {
                    // An empty string is stored as null, so a reference the user typed and then
                    // deleted saves as no reference. For example, typing "A" and then clearing it
                    // leaves Reference null, not "".
                    if (value == string.Empty)
                        base.Model.Reference = null;
                    else
                        base.Model.Reference = value;

                    this.RaisePropertyChanged(() => this.Reference);
                }
            }
        }

        public string ManufacturerName
        {
            get
            {
                return base.Model.ManufacturerName;
            }
            set
            {
                if (base.Model.ManufacturerName != value)
                {
                    base.Model.ManufacturerName = value;
                    this.RaisePropertyChanged(() => this.ManufacturerName);
                }
            }
        }

        public string ModelName
        {
            get
            {
                return base.Model.ModelName;
            }
            set
            {
                if (base.Model.ModelName != value)
                {
                    base.Model.ModelName = value;
                    this.RaisePropertyChanged(() => this.ModelName);
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                return base.Model.SerialNumber;
            }
            set
            {
                if (base.Model.SerialNumber != value)
                {
                    base.Model.SerialNumber = value;
                    this.RaisePropertyChanged(() => this.SerialNumber);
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
                    // Only the backing field is set here, not the property. The
                    // IsContaminationReasonFocused notification below then reports it. Switching
                    // the flag on does not reset the focus flag.
                    if (value == false)
                    {
                        _isContaminationReasonFocused = true;
                    }
                    this.RaisePropertyChanged(() => this.IsContaminated);
                    this.RaisePropertyChanged(() => this.IsContaminationReasonFocused);
                    this.RaisePropertyChanged(() => this.IsContaminationReasonEnabled);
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
                    this.RaisePropertyChanged(() => this.IsNotContaminated);
                    this.RaisePropertyChanged(() => this.IsContaminationReasonEnabled);
                    // Any change to this flag, on or off, empties the selected contamination types
                    // in place. ClearMultiSelection only re-raises IsContaminationTypeSelected, so
                    // anything bound to ContaminationTypeIds itself is not notified.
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
                    this.RaisePropertyChanged(() => this.IsContaminateNotKnown);
                    this.RaisePropertyChanged(() => this.IsContaminationReasonEnabled);
                    // This behaves the same as IsNotContaminated: any change clears the selected
                    // contamination types.
                    ClearMultiSelection("ContaminationTypeIds");
                }
            }
        }

        /// <summary>
        /// There is no equality check, so every write raises the notification. This lets the view
        /// set focus again even when the value has not changed.
        /// </summary>
        public bool IsContaminationReasonFocused
        {
            get { return _isContaminationReasonFocused; }
            set
            {
                _isContaminationReasonFocused = value;
                this.RaisePropertyChanged(() => this.IsContaminationReasonFocused);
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
                    // This mirrors IsContaminated. Switching the flag off sets the decontamination
                    // focus flag through its backing field, and the notification follows.
                    if (value == false)
                    {
                        _isDeContaminationReasonFocused = true;
                    }
                    this.RaisePropertyChanged(() => this.IsDeContaminated);
                    this.RaisePropertyChanged(() => this.IsDeContaminationReasonFocused);
                }
            }
        }
        /// <summary>
        /// Unlike its contamination counterpart, this flag does not touch the reason state or the
        /// selected types. It only feeds Save.
        /// </summary>
        public bool IsNotDeContaminated
        {
            get { return _isNotDeContaminated; }
            set
            {
                if (_isNotDeContaminated != value)
                {
                    _isNotDeContaminated = value;
                    this.RaisePropertyChanged(() => this.IsNotDeContaminated);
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
                    this.RaisePropertyChanged(() => this.IsDeContaminateNotKnown);
                }
            }
        }
        /// <summary>
        /// These three values come from the signed-in operator's session and never raise their own
        /// notifications. The RaisePropertyChanged(string.Empty) call in CreateDefaultModel is what
        /// refreshes their bindings.
        /// </summary>
        public string FromOperator
        {
            get
            {
                return base.AuthorizationService.OperatorFullName;
            }
        }

        public string FromSiteLocation
        {
            get
            {
                return base.AuthorizationService.DefaultSiteLocation;
            }
        }

        public string FromSiteLocationAddress
        {
            get
            {
                return base.AuthorizationService.DefaultSiteLocationAddress;
            }
        }
        public Guid? RepairServiceLocationId
        {
            get
            {
                return base.Model.RepairServiceLocationId;
            }
            set
            {
                // Nullable Guid comparison uses lifted equality. Two nulls count as equal, and a
                // null against a value counts as a change.
                if (base.Model.RepairServiceLocationId != value)
                {
                    base.Model.RepairServiceLocationId = value;
                    this.RaisePropertyChanged(() => this.RepairServiceLocationId);
                }
            }
        }

        public string ContaminationReason
        {
            get
            {
                return base.Model.ContaminationReason;
            }
            set
            {
                if (base.Model.ContaminationReason != value)
                {
                    base.Model.ContaminationReason = value;
                    this.RaisePropertyChanged(() => this.ContaminationReason);
                    // The counter string is derived from this reason, so it is re-raised whenever
                    // the reason changes.
                    this.RaisePropertyChanged(() => this.ContaminationMessageLength);

                }
            }
        }

        public string DecontaminationReason
        {
            get
            {
                return base.Model.DecontaminationReason;
            }
            set
            {
                if (base.Model.DecontaminationReason != value)
                {
                    base.Model.DecontaminationReason = value;
                    this.RaisePropertyChanged(() => this.DecontaminationReason);
                    // This raises the decontamination counter, which is derived from
                    // DecontaminationReason.
                    this.RaisePropertyChanged(() => this.DeContaminationMessageLength);
                }
            }
        }
        public int? LastWasherCycle
        {
            get
            {
                return base.Model.LastWasherCycle;
            }
            set
            {
                if (base.Model.LastWasherCycle != value)
                {
                    base.Model.LastWasherCycle = value;
                    this.RaisePropertyChanged(() => this.LastWasherCycle);
                }
            }
        }

        public string LastWasherName
        {
            get
            {
                return base.Model.LastWasherName;
            }
            set
            {
                if (base.Model.LastWasherName != value)
                {
                    base.Model.LastWasherName = value;
                    this.RaisePropertyChanged(() => this.LastWasherName);
                }
            }
        }

        public DateTime? LastWasherDate
        {
            get
            {
                return base.Model.LastWasherDate;
            }
            set
            {
                if (base.Model.LastWasherDate != value)
                {
                    base.Model.LastWasherDate = value;
                    this.RaisePropertyChanged(() => this.LastWasherDate);
                }
            }
        }

        public DateTime? LastManualWashDate
        {
            get
            {
                return base.Model.LastManualWashDate;
            }
            set
            {
                if (base.Model.LastManualWashDate != value)
                {
                    base.Model.LastManualWashDate = value;
                    this.RaisePropertyChanged(() => this.LastManualWashDate);
                }
            }
        }

        public DateTime? LastWashInspectionDate
        {
            get
            {
                return base.Model.LastWashInspectionDate;
            }
            set
            {
                if (base.Model.LastWashInspectionDate != value)
                {
                    base.Model.LastWashInspectionDate = value;
                    this.RaisePropertyChanged(() => this.LastWashInspectionDate);
                }
            }
        }

        public DateTime? LastIAPProcessDate
        {
            get
            {
                return base.Model.LastIAPProcessDate;
            }
            set
            {
                if (base.Model.LastIAPProcessDate != value)
                {
                    base.Model.LastIAPProcessDate = value;
                    this.RaisePropertyChanged(() => this.LastIAPProcessDate);
                }
            }
        }
        public int? LastAutoclaveCycle
        {
            get
            {
                return base.Model.LastAutoclaveCycle;
            }
            set
            {
                if (base.Model.LastAutoclaveCycle != value)
                {
                    base.Model.LastAutoclaveCycle = value;
                    this.RaisePropertyChanged(() => this.LastAutoclaveCycle);
                }
            }
        }

        public string LastAutoclaveName
        {
            get
            {
                return base.Model.LastAutoclaveName;
            }
            set
            {
                if (base.Model.LastAutoclaveName != value)
                {
                    base.Model.LastAutoclaveName = value;
                    this.RaisePropertyChanged(() => this.LastAutoclaveName);
                    this.RaisePropertyChanged(() => this.DeContaminationMessageLength);
                }
            }
        }

        public DateTime? LastAutoclaveDate
        {
            get
            {
                return base.Model.LastAutoclaveDate;
            }
            set
            {
                if (base.Model.LastAutoclaveDate != value)
                {
                    base.Model.LastAutoclaveDate = value;
                    this.RaisePropertyChanged(() => this.LastAutoclaveDate);
                }
            }
        }

        public List<Guid> ContaminationTypeIds
        {
            get
            {
                return base.Model.ContaminationTypeIds;
            }
            set
            {
                // This is a reference comparison. Assigning a new list with the same ids still
                // raises notifications, while in-place edits never go through this setter.
                // ClearMultiSelection and UpdateContaminationType both change the list that way.
                if (base.Model.ContaminationTypeIds != value)
                {
                    base.Model.ContaminationTypeIds = value;
                    this.RaisePropertyChanged(() => this.ContaminationTypeIds);
                    this.RaisePropertyChanged(() => this.IsContaminationReasonEnabled);
                    this.RaisePropertyChanged(() => this.IsContaminationTypeSelected);
                }
            }
        }

        /// <summary>
        /// OnGetServiceLocationListComplete fills this list once, during view initialisation.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> RepairServiceLocationList
        {
            get
            {
                return _repairServiceLocationList;
            }
            set
            {
                if (_repairServiceLocationList != value)
                {
                    _repairServiceLocationList = value;
                    this.RaisePropertyChanged(() => this.RepairServiceLocationList);
                }
            }
        }
        /// <summary>
        /// OnGetContaminationType fills this list. IsContaminationReasonEnabled reads it, and
        /// ShowContaminationType needs it before the dialog can open.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> ContaminationTypes
        {
            get
            {
                return _contaminationTypes;
            }
            set
            {
                if (_contaminationTypes != value)
                {
                    _contaminationTypes = value;
                    this.RaisePropertyChanged(() => this.ContaminationTypes);
                }
            }
        }


        public bool IsDeContaminationReasonFocused
        {
            get { return _isDeContaminationReasonFocused; }
            set
            {
                _isDeContaminationReasonFocused = value;
                this.RaisePropertyChanged(() => this.IsDeContaminationReasonFocused);
            }
        }
        #endregion
        /// <summary>
        /// The result is the limit minus the reason length. A 40-character reason gives "Remaining
        /// characters: 215/255", and a null reason gives "255/255". A 300-character reason would
        /// give "-45/255".
        /// </summary>
        public string DeContaminationMessageLength
        {
            get
            {
                if (DecontaminationReason != null)
                {
                    return "Remaining characters: " + (_messageLength - DecontaminationReason.Length) + "/" + _messageLength;
                }

                return "Remaining characters: " + _messageLength + "/" + _messageLength;
            }
        }

        /// <summary>
        /// This uses the same arithmetic as DeContaminationMessageLength, applied to
        /// ContaminationReason.
        /// </summary>
        public string ContaminationMessageLength
        {
            get
            {
                if (ContaminationReason != null)
                {
                    return "Remaining characters: " + (_messageLength - ContaminationReason.Length) + "/" + _messageLength;
                }

                return "Remaining characters: " + _messageLength + "/" + _messageLength;
            }
        }
        /// <summary>
        /// The result is true only when at least one type is selected, the types lookup has loaded,
        /// and the selection includes the lookup entry named ContaminationType_None. For example,
        /// with types A and None loaded, the selection {A, None} gives true, {A} gives false, and
        /// an empty selection gives false.
        /// </summary>
        public bool IsContaminationReasonEnabled
        {
            get
            {
                if (ContaminationTypeIds != null && ContaminationTypeIds.Any() && ContaminationTypes != null)
                {
                    // If the loaded lookup has no entry with that name, none is null and the
                    // reason stays disabled whatever is selected.
                    var none = ContaminationTypes.FirstOrDefault(x => x.Name == LookupNameEnum.ContaminationType_None);
                    if (none != null && ContaminationTypeIds.Contains(none.Id))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }
        /// <summary>
        /// The two lookups are queued as async init actions after the base set-up. Each completion
        /// handler receives the list that its data service call returns.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            AddAsyncInitAction(callback => _dataService.GetAllRepairServiceLocations(callback, false), OnGetServiceLocationListComplete);
            AddAsyncInitAction(callback => _dataService.GetAllContaminationTypes(callback, false), OnGetContaminationType);
        }

        /// <summary>
        /// The fresh model is created before the base navigation runs, so anything the base does on
        /// navigation sees the new ad hoc model.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {

            Title = "Ad Hoc Decontamination Certificate";
            IsErrorReportingDisabled = true;
            CreateDefaultModel();
            base.OnNavigatedToView(navigationContext, callback);
        }
        protected override void CreateDefaultModel()
        {
            // Passing an empty property name tells WPF bindings that every property may have
            // changed. The six status flags and the focus flags are fields of this instance and
            // are not reset here.
            base.Model = new DecontaminationDTO() { IsAdhoc = true };
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// The flags map to nullable booleans by precedence. With IsContaminated and
        /// IsNotContaminated both true the result is true; with only the "not" flag set it is
        /// false; with neither set it is null. The same rule applies to decontamination.
        /// IsContaminationReasonRequired is always forced to false before the work is handed to
        /// base.Save.
        /// </summary>
        public override void Save()
        {
            if (_isContaminated)
            {
                base.Model.IsContaminated = true;
            }
            else if (_isNotContaminated)
            {
                base.Model.IsContaminated = false;
            }
            else
            {
                base.Model.IsContaminated = null;
            }

            if (_isDeContaminated)
            {
                base.Model.IsDecontaminated = true;
            }
            else if (_isNotDeContaminated)
            {
                base.Model.IsDecontaminated = false;
            }
            else
            {
                base.Model.IsDecontaminated = null;
            }
            base.Model.IsContaminationReasonRequired = false;
            base.Save();
        }
        /// <summary>
        /// A successful response passes the saved entity's Id to the print dialog. A failed
        /// response does nothing here.
        /// </summary>
        protected override void DispatchSaveRequest(Action<DecontaminationDTO> onSaved)
        {
            DataService.DispatchRequest(new SaveDecontaminationRequest() { Entity = base.Model },
               (DecontaminationResponse response) =>
               {
                   if (response.IsSuccess)
                   {

                       RaisePrintOption(response.Entity.Id);
                   }
               });
        }
        /// <summary>
        /// Whether saving is allowed depends only on the operator's permission to create ad hoc
        /// decontaminations, not on the form's contents.
        /// </summary>
        public override bool CanSave()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.CreateAdhocDecontaminations);
        }
        /// <summary>
        /// Every property change re-queries the save command's executable state. The base
        /// implementation is not called.
        /// </summary>
        protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.SaveCommandCanExecuteChanged();

        }
        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // FluentValidation receives a null selector and the mandatory level's name as the rule
            // set. Only rules in that set are run against the model.
            return FluentValidation.DefaultValidatorExtensions.Validate(base.Validator, base.Model, (FluentValidation.Internal.IValidatorSelector)null, global::SyvaVan.Common.Validation.ValidationLevel.Mandatory.ToString());
        }

        public IInteractionRequest DecontaminationPrintOption
        {
            get { return _decontaminationPrintOption; }
        }
        /// <summary>
        /// The dialog starts with one copy, the laser outputs as the printer choices and the
        /// workstation's laser printer selected. The id is captured so the callback can print the
        /// record that was just saved.
        /// </summary>
        public void RaisePrintOption(Guid DecontaminationId)
        {
            _printOption = new DeconPrintOptionViewModel()
            {
                Copies = 1,
                Printers = PrinterService.LaserOutputs,
                SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter
            };

            _decontaminationPrintOption.Raise(
                new Confirmation { Title = "Decontamination Print Options", Content = _printOption },
                confirmation =>
                {
                    // GoBack runs whenever the dialog closes, whether or not it was confirmed, and
                    // before any printing starts.
                    GoBack();
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        // The content is read back from the confirmation, so the copies and
                        // printer chosen in the dialog are what get printed.
                        _printOption = (DeconPrintOptionViewModel)confirmation.Content;
                        PrintDecontaminationCertificate(DecontaminationId);

                    }
                });

        }

        private void PrintDecontaminationCertificate(Guid DecontaminationId)
        {
            PrintService.PrintDecontaminationCertificate(DecontaminationId, _printOption);
        }

        /// <summary>
        /// Each call builds new selectable wrappers from the loaded lookup and pre-selects the ids
        /// already on the model. If the lookup has not loaded yet, no dialog opens.
        /// </summary>
        private void ShowContaminationType()
        {
            List<SelectedItemViewModel> listData = new List<SelectedItemViewModel>();
            if (_contaminationTypes == null) return;
            foreach (var a in _contaminationTypes)
            {
                listData.Add(new SelectedItemViewModel(a));
            }

            if (Model != null && Model.ContaminationTypeIds != null)
            {
                foreach (var x in listData.Where(x => Model.ContaminationTypeIds.Contains(x.Id)))
                {
                    x.IsSelected = true;
                }
            }

            ShowMultiSelect(listData, "Select Contamination Types");
        }
        /// <summary>
        /// Only confirmed dialogs reach this method. The model's list is replaced with the ids of
        /// the checked items, so three items with only the second checked leave a one-id list. A
        /// null response leaves the selection unchanged.
        /// </summary>
        private void UpdateContaminationType(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Model.ContaminationTypeIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                // The selection flag and the reason-enabled state are raised here, because the
                // property setter was bypassed.
                RaisePropertyChanged(() => IsContaminationTypeSelected);
                RaisePropertyChanged(() => IsContaminationReasonEnabled);
            }

        }

        /// <summary>
        /// This reads the model directly, so it reflects changes made in place by
        /// ClearMultiSelection and UpdateContaminationType.
        /// </summary>
        public bool IsContaminationTypeSelected
        {
            get
            {
                if (Model.ContaminationTypeIds != null && Model.ContaminationTypeIds.Any())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The dialog works on the same list instances that were passed in, and the confirmed
        /// content is cast back to that list type. A cancelled dialog leaves the model untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        UpdateContaminationType((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Only the "ContaminationTypeIds" field id is recognised; any other id from the command
        /// does nothing. The list is emptied in place, so the model keeps the same list object.
        /// </summary>
        private void ClearMultiSelection(string fieldId)
        {
            if (fieldId == "ContaminationTypeIds" && Model.ContaminationTypeIds != null)
            {
                Model.ContaminationTypeIds.Clear();
                RaisePropertyChanged(() => IsContaminationTypeSelected);
            }
        }

        private void OnGetServiceLocationListComplete(IList<ForeignKeyItem> items)
        {
            // Repair service locations are shown ordered by Description, whatever order the
            // service returned them in.
            RepairServiceLocationList = new ObservableCollection<ForeignKeyItem>(items.OrderBy(x => x.Description));

            var item = RepairServiceLocationList.FirstOrDefault();
        }

        private void OnGetContaminationType(IList<LookupHeaderDTO> items)
        {
            // Contamination types are kept in the order the service returned them, and
            // ShowContaminationType presents them in that order.
            ContaminationTypes = new ObservableCollection<LookupHeaderDTO>(items);
        }
    }
}
