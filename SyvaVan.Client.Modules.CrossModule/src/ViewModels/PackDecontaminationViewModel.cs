using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FluentValidation.Results;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// The view model for a pack decontamination certificate
    /// </summary>
    [Export(typeof(IPackDecontaminationViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackDecontaminationViewModel : AddEditViewModel<DecontaminationDTO>,
        IPackDecontaminationViewModel
    {
        #region Commands
        private DelegateCommand _selectContaminationTypeCommand;
        
        /// <summary>
        /// The command for associating a contamination type
        /// </summary>
        public ICommand SelectContaminationTypesCommand
        {
            get
            {
                return _selectContaminationTypeCommand;
            }
        }

        /// <summary>
        /// Gets the interaction request for selecting items.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        /// <summary>
        /// Gets the command for clearing a multi selection field.
        /// </summary>
        public ICommand ClearMultiSelectionCommand
        {
            get
            {
                return _clearMultiSelectCommand;
            }
        }

        #endregion

        #region Members
        private PackDecontaminationDTO _packDetail;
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
        private const int _messageLength = 255;
        private ObservableCollection<LookupHeaderDTO> _contaminationTypes;

        // interaction requests to show contamination type lookup...       
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        private DelegateCommand<string> _clearMultiSelectCommand;
        private string _lotNumber; 



        #endregion
        /// <summary>
        /// Gets or sets the print service
        /// </summary>

        [Import]
        public ICrossModulePrintService PrintService
        {
            get; set;
        }

        #region Pack Detail
        /// <summary>
        /// Gets the pack.
        /// </summary>
        /// <value>
        /// The pack.
        /// </value>
        public PackDecontaminationDTO Pack
        {
            get
            {
                return _packDetail;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is contaminated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is contaminated; otherwise, <c>false</c>.
        /// </value>
        public bool IsContaminated
        {
            get { return _isContaminated; }
            set
            {
                if (_isContaminated != value)
                {
                    _isContaminated = value;
                    if (!value)
                    {
                        // The focus flag is only ever set to true here, never back to false. The
                        // raise below lets the view move focus to the reason box.
                        _isContaminationReasonFocused = true;
                    }
                    RaisePropertyChanged(() => IsContaminated);
                    RaisePropertyChanged(() => IsContaminationReasonFocused);
                    RaisePropertyChanged(() => IsContaminationReasonEnabled);
                }
                
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is not contaminated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is not contaminated; otherwise, <c>false</c>.
        /// </value>
        public bool IsNotContaminated
        {
            get
            {
                return _isNotContaminated;
            }
            set
            {
                if (_isNotContaminated != value)
                {
                    _isNotContaminated = value;
                    RaisePropertyChanged(() => IsNotContaminated);
                    RaisePropertyChanged(() => IsContaminationReasonEnabled);
                    // Leaving the contaminated state drops any chosen contamination types. The
                    // list is cleared in place, so the ContaminationTypeIds setter does not run
                    // and its notifications are not raised.
                    ClearMultiSelection("ContaminationTypeIds");
                }

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the contamination of this instance is not known.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the contamination is not known; otherwise, <c>false</c>.
        /// </value>
        public bool IsContaminateNotKnown
        {
            get
            {
                return _isContaminateNotKnown;
            }
            set
            {
                if (_isContaminateNotKnown != value)
                {
                    _isContaminateNotKnown = value;
                    RaisePropertyChanged(() => IsContaminateNotKnown);
                    RaisePropertyChanged(() => IsContaminationReasonEnabled);
                    // This behaves the same as "not contaminated": choosing "not known" discards
                    // any selected contamination types.
                    ClearMultiSelection("ContaminationTypeIds");
                }
                
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the contamination reason is focused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the contamination reason is focused; otherwise, <c>false</c>.
        /// </value>
        public bool IsContaminationReasonFocused
        {
            get
            {
                return _isContaminationReasonFocused;
            }
            set
            {
                _isContaminationReasonFocused = value;
                RaisePropertyChanged(() => IsContaminationReasonFocused);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is de-contaminated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is de-contaminated; otherwise, <c>false</c>.
        /// </value>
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
                        // As with contamination, unticking sets the decontamination reason focus
                        // flag so the view can move focus.
                        _isDeContaminationReasonFocused = true;
                    }
                    RaisePropertyChanged(() => IsDeContaminated);
                    RaisePropertyChanged(() => IsDeContaminationReasonFocused);
                }
                
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is not decontaminated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is not decontaminated; otherwise, <c>false</c>.
        /// </value>
        public bool IsNotDeContaminated
        {
            get
            {
                return _isNotDeContaminated;
            }
            set
            {
                if (_isNotDeContaminated != value)
                {
                    _isNotDeContaminated = value;
                    RaisePropertyChanged(() => IsNotDeContaminated);
                }

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is decontaminate not known.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is decontaminate not known; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeContaminateNotKnown
        {
            get
            {
                return _isDeContaminateNotKnown;
            }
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
        /// Gets the name of from operator.
        /// </summary>
        /// <value>
        /// The name of from operator.
        /// </value>
        public string FromOperator
        {
            get
            {
                return AuthorizationService.OperatorFullName;
            }
        }

        /// <summary>
        /// Gets from site location.
        /// </summary>
        /// <value>
        /// From site location.
        /// </value>
        public string FromSiteLocation
        {
            get 
            {
                return AuthorizationService.DefaultSiteLocation;
            }
        }

        /// <summary>
        /// Gets the default services address.
        /// </summary>
        /// <value>
        /// The default services address.
        /// </value>
        public string FromSiteLocationAddress
        {
            get { return AuthorizationService.DefaultSiteLocationAddress; }
        }

        /// <summary>
        /// Gets or sets the repair service location identifier.
        /// </summary>
        /// <value>
        /// The repair service location identifier.
        /// </value>
        public Guid? RepairServiceLocationId
        {
            get
            {
                return this.Model.RepairServiceLocationId;
            }
            set
            {
                // This writes through to the model, so the selection is saved with the
                // certificate.
                if (this.Model.RepairServiceLocationId != value)
                {
                    this.Model.RepairServiceLocationId = value;
                    RaisePropertyChanged(() => RepairServiceLocationId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the repair service location list.
        /// </summary>
        /// <value>
        /// The repair service location list.
        /// </value>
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
                    RaisePropertyChanged(() => RepairServiceLocationList);
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the decontamination reason is focused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the decontamination reason is focused; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeContaminationReasonFocused
        {
            get
            {
                return _isDeContaminationReasonFocused;
            }
            set
            {
                _isDeContaminationReasonFocused = value;
                RaisePropertyChanged(() => IsDeContaminationReasonFocused);
            }
        }

        /// <summary>
        /// Gets or sets the contamination reason.
        /// </summary>
        /// <value>
        /// The contamination reason.
        /// </value>
        public string ContaminationReason
        {
            get
            {
                return this.Model.ContaminationReason;
            }
            set
            {
                if (this.Model.ContaminationReason != value)
                {
                    this.Model.ContaminationReason = value;
                    RaisePropertyChanged(() => ContaminationReason);
                    // The remaining-character text depends on the reason, so it is refreshed with
                    // every edit.
                    RaisePropertyChanged(() => ContaminationMessageLength);
                }
            }
        }

        /// <summary>
        /// Gets or sets the decontamination reason.
        /// </summary>
        /// <value>
        /// The decontamination reason.
        /// </value>
        public string DecontaminationReason
        {
            get
            {
                return this.Model.DecontaminationReason;
            }
            set
            {
                if (this.Model.DecontaminationReason != value)
                {
                    this.Model.DecontaminationReason = value;
                    RaisePropertyChanged(() => DecontaminationReason);
                    // The remaining-character text depends on the reason, so it is refreshed with
                    // every edit.
                    RaisePropertyChanged(() => DeContaminationMessageLength);
                }
            }
        }

        /// <summary>
        /// Gets the decontamination message length.
        /// </summary>
        /// <value>
        /// The decontamination message length.
        /// </value>
        public string DeContaminationMessageLength
        {
            get
            {
                if (DecontaminationReason != null)
                {
                    // A 40-character reason gives "Remaining characters: 215/255". Text longer
                    // than 255 gives a negative count.
                    return "Remaining characters: " + (_messageLength - DecontaminationReason.Length).ToString()
                        + "/" + _messageLength.ToString();
                }

                // A null reason counts as empty, giving "255/255".
                return "Remaining characters: " + _messageLength.ToString() 
                    + "/" + _messageLength.ToString();
            }
        }

        /// <summary>
        /// Gets the contamination message length.
        /// </summary>
        /// <value>
        /// The contamination message length.
        /// </value>
        public string ContaminationMessageLength
        {
            get
            {
                if (ContaminationReason != null)
                {
                    // A 40-character reason gives "Remaining characters: 215/255". A null reason
                    // falls through to the full count below.
                    return "Remaining characters: " + (_messageLength - ContaminationReason.Length).ToString()
                        + "/" + _messageLength.ToString();
                }

                return "Remaining characters: " + _messageLength.ToString()
                    + "/" + _messageLength.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the contamination types.
        /// </summary>
        /// <value>
        /// The contamination types.
        /// </value>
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
                    RaisePropertyChanged(() => ContaminationTypes);
                }
            }
        }

        /// <summary>
        /// Gets or sets the contamination type ids.
        /// </summary>
        /// <value>
        /// The contamination type ids.
        /// </value>
        public List<Guid> ContaminationTypeIds
        {
            get
            {
                return this.Model.ContaminationTypeIds;
            }
            set
            {
                if (this.Model.ContaminationTypeIds != value)
                {
                    this.Model.ContaminationTypeIds = value;
                    RaisePropertyChanged(() => ContaminationTypeIds);
                    // Assigning a new list through this setter refreshes both the reason state and
                    // the "type selected" state.
                    RaisePropertyChanged(() => IsContaminationReasonEnabled);
                    RaisePropertyChanged(() => IsContaminationTypeSelected);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is contamination reason enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is contamination reason enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsContaminationReasonEnabled
        {
            get
            {
                // Both the selection and the lookup list must be present; otherwise the reason
                // stays disabled.
                if (ContaminationTypeIds != null && ContaminationTypeIds.Any() && ContaminationTypes != null)
                {
                    // The reason field is enabled only when the lookup list contains the "Other"
                    // contamination entry and that entry's id is among the selected ids. With no
                    // selection, or no lookups loaded, it is false.
                    var contamination = ContaminationTypes.FirstOrDefault(x => x.Name == LookupNameEnum.OtherContamination);
                    if (contamination != null)
                    {
                        if (ContaminationTypeIds.Contains(contamination.Id))
                        {
                            return true; 
                        }
                    }
                    
                }
                return false;
            }

        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PackDecontaminationViewModel" /> class.
        /// </summary>
        /// <param name="dataService">The lookups data service.</param>
        [ImportingConstructor]
        public PackDecontaminationViewModel(
            ILookupsDataService dataService
            )
        {
            // The validator and commands are created once per instance. The region does not keep
            // this view alive, so each navigation gets a fresh view model.
            Validator = new DecontaminationValidator();
            _dataService = dataService;
            // The print request must exist before any save completes, because DispatchSaveRequest
            // raises it.
            _decontaminationPrintOption = new InteractionRequest<Confirmation>();
            // The selection dialog reads ContaminationTypes, so it only has content once those
            // lookups have been set.
            _selectContaminationTypeCommand = new DelegateCommand(this.ShowContaminationType);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _clearMultiSelectCommand = new DelegateCommand<string>(ClearMultiSelection);
        }
       
        #region Select Location
        protected override void InitViewData()
        {
            base.InitViewData();
            AddAsyncInitAction(callback => _dataService.GetAllRepairServiceLocations(callback, false), GetSiteLocationsList);
            AddAsyncInitAction(callback => _dataService.GetAllContaminationTypes(callback, false), GetContaminationTypesList);
        }

        /// <summary>
        /// Called when [navigated to view].
        /// </summary>
        /// <param name="navigationContext"> The navigation context</param>
        /// <param name="callback">The callback.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Decontamination Certificate";
            // Error reporting is turned off for this screen before the model is created and
            // loaded.
            this.IsErrorReportingDisabled = true;
            // The lot number must be read before the pack request is dispatched, because the
            // asynchronous callback in CreateDecontaminationModel reads _lotNumber.
            _lotNumber = this.GetValueFromContext("LotNumber"); 
            // This resets the model and clears _packDetail so the previous pack's data is not
            // shown while the new one loads.
            CreateDefaultModel();
            // If the context carries no id, no request is sent and the empty default model stays
            // in place.
            GetPackDetail(GetIdFromContext(navigationContext));
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion

        /// <summary>
        /// Creates the model for view.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            this.Model = new DecontaminationDTO();
            _packDetail = null;
            // An empty property name refreshes all bindings after the model is swapped.
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Method to save the changes.
        /// </summary>
        public override void Save()
        {
            // This maps the radio-style flags to a nullable result. "Contaminated" wins over "not
            // contaminated", and if neither is set the result is null. The "not known" flag is
            // never read here; it only gets null because the other two are false.
            if (_isContaminated)
            {
                this.Model.IsContaminated = true;
            }
            else if (_isNotContaminated)
            {
                this.Model.IsContaminated = false;
            }
            else
            {
                // Null is saved as "not known" for contamination.
                this.Model.IsContaminated = null;
            }

            // This uses the same precedence as the contamination mapping: decontaminated, then not
            // decontaminated, then null for unknown.
            if (_isDeContaminated)
            {
                this.Model.IsDecontaminated = true;
            }
            else if (_isNotDeContaminated)
            {
                this.Model.IsDecontaminated = false;
            }
            else
            {
                // Null is saved as "not known" for decontamination.
                this.Model.IsDecontaminated = null;
            }

            // Dont Allow contamination reasons at present.
            this.Model.IsContaminationReasonRequired = false;

            base.Save();
        }

        /// <summary>
        /// Dispatches the save request.
        /// </summary>
        /// <param name="onSaved">The action to be executed on successful saving.</param>
        protected override void DispatchSaveRequest(Action<DecontaminationDTO> onSaved)
        {
            // Save completion is signalled through the print prompt rather than the onSaved
            // action.
            DataService.DispatchRequest<SaveDecontaminationRequest, DecontaminationResponse>
                (new SaveDecontaminationRequest
                {
                    Entity = this.Model
                },
                (response) =>
                {
                    // The print prompt is offered only after a successful save, using the id the
                    // server assigned.
                    if (response.IsSuccess)
                    {
                        RaisePrintOption(response.Entity.Id);
                    }
                });
        }

        

        /// <summary>
        /// Determines whether this instance [can save].
        /// </summary>
        /// <returns></returns>
        public override bool CanSave()
        {
            // Saving is gated only by the operator's permission, not by the form's contents.
            return AuthorizationService.HasPermission(PermissionEnum.SaveDecontaminateCert);
        }

        /// <summary>
        /// Called when [view model property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Every view model property change re-evaluates the save command's enabled state.
            this.SaveCommandCanExecuteChanged();
        }

        /// <summary>
        /// Method to validate a save action
        /// </summary>
        /// <returns>Whether it is validated or not</returns>
        protected override ValidationResult Validate()
        {
            // The whole model is validated with the "None" level name as the rule set.
            return Validator.Validate(Model, null, ValidationLevel.None.ToString());
        }

        private void GetPackDetail(Guid? id)
        {
            if (id.HasValue)
            {
                // The pack is fetched asynchronously; the model is rebuilt in the callback.
                DataService.DispatchRequest<GetPackForDecontaminationRequest, PackDecontaminationResponse>(
                    new GetPackForDecontaminationRequest
                    {
                        EntityId = id.Value
                    },
                    (response) =>
                    {
                        _packDetail = response.Entity;
                        if (_packDetail != null)
                        {
                            CreateDecontaminationModel(_packDetail);
                        }
                    });
            }
        }

        private void UpdateLabelFields()
        {
        }

        private void CreateDecontaminationModel(PackDecontaminationDTO pack)
        {
            // A lot number passed in through navigation overrides the one returned with the pack.
            // It must be integer text, or int.Parse throws.
            if(!string.IsNullOrEmpty(_lotNumber)) 
            { 
                // This writes to the pack object before it is copied into the model, so the
                // model's LotNumber picks up the override.
                _packDetail.LotNumber = int.Parse(_lotNumber);
            }
            // Assigning a new model replaces any user edits made before the pack response arrived.
            this.Model = new DecontaminationDTO
            {
                PackId = pack.PackId,
                IsAdhoc = false,
                LotNumber = pack.LotNumber,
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
            // An empty property name tells WPF to refresh every binding, because every
            // model-backed property changed at once.
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Shows the multi select.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="title">The title.</param>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    // This expects the dialog to return the same list type that
                    // ShowContaminationType passed in.
                    this.UpdateContaminationType((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }



        /// <summary>
        /// Clears the selection of the multi selection fields.
        /// </summary>
        /// <param name="fieldId">The field identifier.</param>
        private void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "ContaminationTypeIds":
                    // With no list yet there is nothing to clear, and no notification is sent.
                    if (this.Model.ContaminationTypeIds != null)
                    {
                        // Clearing the existing list keeps the same instance on the model, so only
                        // IsContaminationTypeSelected is raised here.
                        this.Model.ContaminationTypeIds.Clear();
                        RaisePropertyChanged(() => IsContaminationTypeSelected);
                    }
                    break;
            }
        }

        
        /// <summary>
        /// Shows the contamination type.
        /// </summary>
        private void ShowContaminationType()
        {
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            // Until _contaminationTypes has been loaded no dialog is shown.
            if (_contaminationTypes == null) return;
            content.AddRange(_contaminationTypes.Select(x => new SelectedItemViewModel(x)));

            if (this.Model != null && this.Model.ContaminationTypeIds != null)
            {
                // Types already on the model are pre-ticked, so reopening the dialog shows the
                // current choice.
                foreach (SelectedItemViewModel item in content.Where(x => Model.ContaminationTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            // The model is only updated if the user confirms the dialog.
            this.ShowMultiSelect(content, "Select Contamination Types");
        }

        /// <summary>
        /// Updates the contamination type.
        /// </summary>
        /// <param name="response">The response.</param>
        private void UpdateContaminationType(List<SelectedItemViewModel> response)
        {
            // A null response leaves the current selection unchanged.
            if (response != null)
            {
                // This replaces the list with a new instance and writes straight to the model,
                // bypassing the ContaminationTypeIds setter. The dependent properties are
                // therefore raised by hand below.
                Model.ContaminationTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsContaminationTypeSelected);
                RaisePropertyChanged(() => IsContaminationReasonEnabled);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is contamination type selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is contamination type selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsContaminationTypeSelected
        {
            get
            {
                // This assumes Model is never null. Model is created in CreateDefaultModel before
                // the view binds to it.
                return (Model.ContaminationTypeIds != null && Model.ContaminationTypeIds.Any());
            }
        }
        #region Decontamination Print Options

        /// <summary>
        /// The interaction with the decontamination print options view
        /// </summary>
        private readonly InteractionRequest<Confirmation> _decontaminationPrintOption;

        /// <summary>
        /// Gets the decontamination print options request.
        /// </summary>
        /// <value>The decontamination print options request.</value>
        public IInteractionRequest DecontaminationPrintOption
        {
            get { return _decontaminationPrintOption; }
        }
        #region Printing
        private DeconPrintOptionViewModel _printOption;
        /// <summary>
        /// Shows the print options for the saved decontamination certificate
        /// </summary>
        public void RaisePrintOption(Guid DecontaminationId)
        {
            // The print dialog defaults to one copy on the workstation's laser printer, chosen
            // from the laser outputs only.
            _printOption = new DeconPrintOptionViewModel
            {
                Copies = 1,
                Printers = PrinterService.LaserOutputs,
                SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter
            };
            _decontaminationPrintOption.Raise(new Confirmation
            {
                Title = "Decontamination Print Options",
                Content = _printOption
            }, (confirmation) =>
            {
                // Navigation goes back as soon as the print dialog closes, whether the user
                // confirmed or cancelled. Printing then runs after the screen has already been
                // left.
                base.GoBack();
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    // The edited options come back through the confirmation content and replace
                    // the defaults before printing.
                    _printOption = (DeconPrintOptionViewModel)confirmation.Content;
                    PrintDecontaminationCertificate(DecontaminationId);
                }
            });
        }

        private void PrintDecontaminationCertificate(Guid DecontaminationId)
        {
            // This prints the certificate for the id that was just saved, using whatever options
            // the dialog returned.
            PrintService.PrintDecontaminationCertificate(DecontaminationId, _printOption);
        }

        #endregion


        /// <summary>
        /// Sets the repair service location list.
        /// </summary>
        private void GetSiteLocationsList(IList<ForeignKeyItem> items)
        {
            // Locations are shown sorted by description.
            RepairServiceLocationList = new ObservableCollection<ForeignKeyItem>(items.OrderBy(x => x.Description));

            var defaultValue = RepairServiceLocationList.FirstOrDefault();
        }


        #endregion
        private void GetContaminationTypesList(IList<LookupHeaderDTO> items)
        {
            // Lookups keep the order they are given in. The view model holds its own collection,
            // not the caller's list.
            ContaminationTypes = new ObservableCollection<LookupHeaderDTO>(items);
        }
    }
}
